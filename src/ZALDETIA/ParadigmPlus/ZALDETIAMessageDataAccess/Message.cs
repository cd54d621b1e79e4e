namespace ZALDETIA.ParadigmPlus.ZALDETIAMessageDataAccess
{
    /// <summary>A message of the server to the program (its XML text), as an answer to a save or an order.</summary>
    public class Message
    {
        public string MessageText { get; set; }
    }
}
