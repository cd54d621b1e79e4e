// The search result row itself; DelayedReleaseSearchResultCollection.cs (first commit) holds its collection and the search parameters.
using System;
using System.Collections.Generic;

namespace AlviLin
{
    /// <summary>
    /// One quote found by the delayed-release search (filled by TelreRex.SharedDataAccess).
    /// </summary>
    public class DelayedReleaseSearchResult
    {
        public DelayedReleaseSearchResult()
        {
            ServiceCommunities = new List<ServiceCommunity>();
        }

        public Guid QuoteID { get; set; }
        public string QuoteNumber { get; set; }
        public string QuoteName { get; set; }
        public string NewQuoteName { get; set; }
        public string ProjectName { get; set; }
        public string ClientName { get; set; }
        public string SoldToAddress1 { get; set; }
        public string SoldToAddress2 { get; set; }
        public string SoldToCity { get; set; }
        public string SoldToState { get; set; }
        public string SoldToPostalCode { get; set; }
        public string JobInfoAddress1 { get; set; }
        public string JobInfoAddress2 { get; set; }
        public string JobInfoCity { get; set; }
        public string JobInfoState { get; set; }
        public string JobInfoPostalCode { get; set; }
        public string QuoteNotes { get; set; }
        public bool IsSelected { get; set; }
        public DateTime? RequestedDate { get; set; }
        public ServiceCommunity ServiceCommunity { get; set; }
        public List<ServiceCommunity> ServiceCommunities { get; set; }

        /// <summary>The address shown for the row: the job site's when the search matched it, else the sold-to.</summary>
        public string Address { get; private set; }
        public string City { get; private set; }
        public string State { get; private set; }
        public string PostalCode { get; private set; }

        public string QuoteDisplayName
        {
            get { return string.IsNullOrEmpty(QuoteName) ? QuoteNumber : QuoteNumber + " - " + QuoteName; }
        }

        /// <summary>
        /// Picks the address to show: the job site address when the search's address criteria
        /// match it and not the sold-to address; otherwise the sold-to address.
        /// </summary>
        public void SetAddress(DelayedReleaseSearchParameters parametersUsed)
        {
            bool useJobInfo = parametersUsed != null
                && Matches(parametersUsed, JobInfoAddress1, JobInfoCity, JobInfoState, JobInfoPostalCode)
                && !Matches(parametersUsed, SoldToAddress1, SoldToCity, SoldToState, SoldToPostalCode);

            Address = useJobInfo ? JobInfoAddress1 : SoldToAddress1;
            City = useJobInfo ? JobInfoCity : SoldToCity;
            State = useJobInfo ? JobInfoState : SoldToState;
            PostalCode = useJobInfo ? JobInfoPostalCode : SoldToPostalCode;
        }

        private static bool Matches(DelayedReleaseSearchParameters p, string address, string city, string state, string postalCode)
        {
            bool anyCriterion = !string.IsNullOrEmpty(p.Address) || !string.IsNullOrEmpty(p.City) || !string.IsNullOrEmpty(p.State) || !string.IsNullOrEmpty(p.PostalCode);
            return anyCriterion
                && Contains(address, p.Address) && Contains(city, p.City) && Contains(state, p.State) && Contains(postalCode, p.PostalCode);
        }

        private static bool Contains(string value, string criterion)
        {
            return string.IsNullOrEmpty(criterion)
                || (value != null && value.IndexOf(criterion, StringComparison.OrdinalIgnoreCase) >= 0);
        }
    }
}
