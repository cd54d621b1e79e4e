using System;
using ZALDETIA.CommonLibrary;

namespace ZALDETIA.RemoteDataAccess
{
    /// <summary>
    /// The program's calls to its server: connection check, password reset, contacts.
    /// </summary>
    public interface IRemoteDataAccess
    {
        bool HaveServerConnection(bool SecureService);
        ReturnCodes ResetPassword(string UserName, string Email);
        ReturnCodes GetContactLastUpdated(Guid ClientID, out DateTime LastUpdated);
        ReturnCodes AddContact(ClientsStruct Contact, Guid UserID);
        ReturnCodes GetContact(Guid ClientID, out ClientsStruct Contact);
        ReturnCodes DeleteContact(Guid ClientID);
    }
}
