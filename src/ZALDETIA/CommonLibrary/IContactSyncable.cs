namespace ZALDETIA.CommonLibrary
{
    /// <summary>
    /// Contacts that can be brought in step with the server's.
    /// </summary>
    public interface IContactSyncable
    {
        void PerformContactSync();
    }
}
