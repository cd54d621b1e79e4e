/*
 * Caches display names for machines, clients, shipping methods, shipping zones and two-step
 * companies, keyed by Guid, so each ID is fetched from a backend at most once per instance. Each
 * getter first checks its own dictionary. On a miss it asks whichever data access object the
 * constructor supplied, trying the SQL one first, then stores the answer even when it is empty.
 * Nothing here removes or refreshes entries, so a name stays as first fetched for the object's
 * lifetime.
 */
using System;
using System.Collections.Generic;
using ZALDETIA.IDataAccess;
using ZALDETIA.RemoteDataAccess;

namespace ZALDETIA.ParadigmPlus.BraberenQuoteControls
{
    public class QuoteHistoryLookupCache
    {
        /// <summary>
        /// Each constructor sets exactly one of these two fields and leaves the other null; every
        /// getter tests the SQL field first.
        /// </summary>
        IRemoteDataAccess m_oDataAccess = null;
        ARemoteDataAccessSQL m_oDataAccessSQL = null;

        /// <summary>
        /// One dictionary per kind of name, so equal Guids in different categories never collide.
        /// </summary>
        Dictionary<Guid, string> m_alMachineNames = null;
        Dictionary<Guid, string> m_alClientNames = null;
        Dictionary<Guid, string> m_alShippingMethodNames = null;
        Dictionary<Guid, string> m_alShippingZoneNames = null;
        Dictionary<Guid, string> m_alTwoStepCompanyNames = null;

        public QuoteHistoryLookupCache(IRemoteDataAccess dataAccess)
        {
            m_oDataAccess = dataAccess;
            InitCaches();
        }

        public QuoteHistoryLookupCache(ARemoteDataAccessSQL dataAccess)
        {
            m_oDataAccessSQL = dataAccess;
            InitCaches();
        }

        /// <summary>
        /// Shared by both constructors; every getter dereferences these dictionaries without a null
        /// check, so they must exist before any lookup.
        /// </summary>
        private void InitCaches()
        {
            m_alMachineNames = new Dictionary<Guid, string>();
            m_alClientNames = new Dictionary<Guid, string>();
            m_alShippingMethodNames = new Dictionary<Guid, string>();
            m_alShippingZoneNames = new Dictionary<Guid, string>();
            m_alTwoStepCompanyNames = new Dictionary<Guid, string>();
        }

        public string GetMachineName(Guid machineID)
        {
            string sMachine;

            // The empty Guid and the web machine ID resolve to resource strings, are never added
            // to the cache, and never reach a backend.
            if (machineID == Guid.Empty)
            {
                sMachine = CommonLibraryResources.Strings.ServerMachineName;
            }
            else if (machineID == ZALDETIA.User.clsMachine.WEB_BRABEREN_MACHINE_ID)
            {
                sMachine = CommonLibraryResources.Strings.WebBraberenMachineName;
            }
            else if (!m_alMachineNames.TryGetValue(machineID, out sMachine))
            {
                if (m_oDataAccessSQL != null)
                {
                    sMachine = m_oDataAccessSQL.GetMachineName(machineID);
                }
                else if (m_oDataAccess != null)
                {
                    m_oDataAccess.GetMachineName(machineID, out sMachine);
                }
                else
                {
                    // With no backend, string.Empty is cached, so later calls for the same ID also
                    // return empty without retrying.
                    sMachine = string.Empty;
                }
                m_alMachineNames.Add(machineID, sMachine);
            }

            return sMachine;
        }

        public string GetClientName(Guid clientID)
        {
            // A cached empty string counts as a hit, so an ID that once resolved to nothing is not
            // looked up again.
            if (m_alClientNames.ContainsKey(clientID)) return m_alClientNames[clientID];

            var clientName = string.Empty;
            if (m_oDataAccessSQL != null)
            {
                clientName = m_oDataAccessSQL.GetClientName(clientID);
            }
            else if (m_oDataAccess != null)
            {
                m_oDataAccess.GetClientName(clientID, out clientName);
            }
            // The key was confirmed absent at the top of the method, so Add does not meet a
            // duplicate here.
            m_alClientNames.Add(clientID, clientName);
            
            return clientName;
        }

        public string GetShippingMethodName(Guid shippingMethodID)
        {
            // Same cache-then-backend pattern as GetClientName, with string.Empty when neither
            // backend is set.
            if (m_alShippingMethodNames.ContainsKey(shippingMethodID)) return m_alShippingMethodNames[shippingMethodID];

            var name = string.Empty;
            if (m_oDataAccessSQL != null)
            {
                name = m_oDataAccessSQL.GetShippingMethodName(shippingMethodID);
            }
            else if (m_oDataAccess != null)
            {
                m_oDataAccess.GetShippingMethodName(shippingMethodID, out name);
            }
            m_alShippingMethodNames.Add(shippingMethodID, name);

            return name;
        }

        public string GetShippingZoneName(Guid shippingZoneID)
        {
            // Same pattern, using its own dictionary for zone names.
            if (m_alShippingZoneNames.ContainsKey(shippingZoneID)) return m_alShippingZoneNames[shippingZoneID];

            var name = string.Empty;
            if (m_oDataAccessSQL != null)
            {
                name = m_oDataAccessSQL.GetShippingZoneName(shippingZoneID);
            }
            else if (m_oDataAccess != null)
            {
                m_oDataAccess.GetShippingZoneName(shippingZoneID, out name);
            }
            m_alShippingZoneNames.Add(shippingZoneID, name);

            return name;
        }

        public string GetTwoStepCompanyName(Guid companyID)
        {
            // Same pattern again; the first name fetched for a company ID is kept for the
            // instance's lifetime.
            if (m_alTwoStepCompanyNames.ContainsKey(companyID)) return m_alTwoStepCompanyNames[companyID];

            var name = string.Empty;
            if (m_oDataAccessSQL != null)
            {
                name = m_oDataAccessSQL.GetTwoStepCompanyName(companyID);
            }
            else if (m_oDataAccess != null)
            {
                m_oDataAccess.GetTwoStepCompanyName(companyID, out name);
            }
            m_alTwoStepCompanyNames.Add(companyID, name);

            return name;
        }
    }
}
