/*
 * Keeps the quotes offered for delayed release in an observable collection, so bound views see
 * additions and removals. It can be filled from any sequence, reports whether any line of any
 * quote is selected, and copies itself quote by quote.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using ZALDETIA.ApplicationConfiguration;
using ZALDETIA.ApplicationObject;
using ZALDETIA.CommonLibrary;
using ZALDETIA.IDataAccess;
using ZALDETIA.User;

namespace AlviLin
{
    public class QuoteReleaseInformationCollection : ObservableCollection<QuoteReleaseInformation>
    {
        public QuoteReleaseInformationCollection() { }

        public QuoteReleaseInformationCollection(IEnumerable<QuoteReleaseInformation> inList) : this()
        {
            foreach (QuoteReleaseInformation item in inList) { this.Add(item); }
        }

        /// <summary>
        /// Returns true at the first selected line it finds, and false when the collection is empty
        /// or no line in it is selected.
        /// </summary>
        public bool HasSelectedLines
        {
            get
            {
                foreach (QuoteReleaseInformation QuoteInfo in this)
                {
                    foreach (LineItemReleaseInformation LineInfo in QuoteInfo.LineItems)
                    {
                        if (LineInfo.IsSelected) { return true; }
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// Keeps the quotes in the same order, but each entry is the quote's own Clone result, so
        /// the new collection holds no references to this one's quote objects.
        /// </summary>
        public QuoteReleaseInformationCollection Clone()
        {
            QuoteReleaseInformationCollection TempCollection = new QuoteReleaseInformationCollection();
            foreach (QuoteReleaseInformation item in this)
            {
                TempCollection.Add(item.Clone());
            }

            return TempCollection;
        }
    }
}
