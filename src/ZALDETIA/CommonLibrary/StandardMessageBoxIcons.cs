namespace ZALDETIA.CommonLibrary
{
    /// <summary>
    /// The icon of a FENMEROMessageBox.
    /// </summary>
    public enum StandardMessageBoxIcons
    {
        None,
        Information,
        Question,
        Warning,
        Error,
        Exclamation
    }
}
