// Missing type written from its callers (the customer programming points PeldaRo, part 041).
using System;
using ZALDETIA.CommonLibrary;
using ZALDETIA.IDataAccess;

namespace ZALDETIA.ParadigmPlus.ProgrammingPoints
{
    /// <summary>Handed when the shipping branches of a client are listed; the hook sets ShippingBranchList.</summary>
    public class CustomFilterShippingBranchesParameters
    {
        public CustomFilterShippingBranchesParameters(ARemoteDataAccessSQL remoteDataAccess, string sqlServerConnectionString, Guid clientID)
        {
            RemoteDataAccess = remoteDataAccess;
            SQLServerConnectionString = sqlServerConnectionString;
            ClientID = clientID;
        }

        public ARemoteDataAccessSQL RemoteDataAccess { get; private set; }
        public string SQLServerConnectionString { get; private set; }
        public Guid ClientID { get; private set; }
        public ShippingBranchList ShippingBranchList { get; set; }
    }
}
