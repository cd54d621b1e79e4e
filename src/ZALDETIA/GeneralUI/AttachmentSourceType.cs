namespace ZALDETIA.GeneralUI
{
    /// <summary>
    /// What a group of attachments belongs to: every attachment, the quote itself, or one line.
    /// </summary>
    public enum AttachmentSourceType
    {
        All,
        Quote,
        Line
    }
}
