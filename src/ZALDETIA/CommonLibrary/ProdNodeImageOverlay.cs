namespace ZALDETIA.CommonLibrary
{
    /// <summary>
    /// An overlay image on a product tree node. DuplicateProductNodeException names the overlay
    /// (its ToString text) when the same node is added twice; nothing else of it is used here.
    /// </summary>
    public class ProdNodeImageOverlay
    {
    }
}
