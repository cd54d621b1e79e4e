/*
 * Holds delayed-release search results in an observable collection, and carries the criteria of a
 * delayed-release search, where every criterion but the service type starts out null.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using ZALDETIA.ApplicationConfiguration;
using ZALDETIA.ApplicationObject;
using ZALDETIA.CommonLibrary;
using ZALDETIA.IDataAccess;
using ZALDETIA.User;
using ZALDETIA.ParadigmPlus.WebCommon;

namespace AlviLin
{
    public class DelayedReleaseSearchResultCollection : ObservableCollection<DelayedReleaseSearchResult>
    {
        public DelayedReleaseSearchResultCollection() : base() { }

        /// <summary>
        /// Copies the items one by one in enumeration order; a null inList throws when the foreach
        /// enumerates it.
        /// </summary>
        public DelayedReleaseSearchResultCollection(IEnumerable<DelayedReleaseSearchResult> inList)
        {
            foreach (DelayedReleaseSearchResult item in inList)
            {
                this.Add(item);
            }
        }
    }

    public class DelayedReleaseSearchParameters
    {
        public ServiceTypeSetting ServiceType;
        public Guid? ClientID;
        public String Address;
        public String City;
        public String State;
        public String PostalCode;
        public String QuoteNum;

        /// <summary>
        /// ServiceType is the only value the constructor requires; the other criteria are set on
        /// the fields afterwards.
        /// </summary>
        public DelayedReleaseSearchParameters(ServiceTypeSetting serviceType)
        {
            ServiceType = serviceType;
            ClientID = null;
            Address = null;
            City = null;
            PostalCode = null;
            QuoteNum = null;
        }
    }
}
