/*
 * Keeps the line items of a quote offered for delayed release in an observable collection, so
 * bound views see additions and removals.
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
    public class LineItemReleaseInformationCollection : ObservableCollection<LineItemReleaseInformation>
    {
        public LineItemReleaseInformationCollection() { }

        public LineItemReleaseInformationCollection(IEnumerable<LineItemReleaseInformation> inList) : this()
        {
            // Adds the items one at a time in the given order, and each addition raises its own
            // change notification.
            foreach (LineItemReleaseInformation item in inList) { this.Add(item); }
        }
    }
}
