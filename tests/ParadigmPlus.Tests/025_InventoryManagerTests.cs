/*
 * Checks the item-master label XML that InventoryBusinessLogic.GetItemMasterLabelXml builds: the
 * item's fields, its locations with their matching sub-locations, its vendors, and which unset
 * values are left out. Each check builds the item afresh from Item() and parses the returned
 * string with XElement.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using ZALDETIA.InventoryManager;
using ZALDETIA.InventoryManager.CommonLibrary;
using Xunit;

namespace ParadigmPlus.Tests
{
    public class InventoryManagerTests
    {
        private static InventoryItem Item()
        {
            // Item 42 has two branches, only the first with stock and marked default, plus one
            // vendor, and SuggestedOrderDate is DateTime.MinValue as the unset date.
            var item = new InventoryItem { ItemID = 42, Code = "GLS-100", Description = "Glass unit", GroupName = "Glass", SuggestedOrderDate = DateTime.MinValue };
            item.ItemLocations.Add(new ItemLocation { BranchID = 1, Branch = "Main", QuantityOnHand = 5, DefaultLocation = true });
            item.ItemLocations.Add(new ItemLocation { BranchID = 2, Branch = "North" });
            item.VendorParts.Add(new VendorPart { VendorName = "Acme", VendorPartNumber = "A-1" });
            return item;
        }

        [Fact]
        public void ItemMasterLabelXmlHoldsTheItemItsLocationsAndVendors()
        {
            // Sub-locations match a location when LocationID equals the branch's BranchID: 7 and 8
            // belong to branch 1, and 9, with LocationID 3, matches neither branch.
            var subLocations = new List<SubLocationForItem>
            {
                new SubLocationForItem { ID = 7, LocationID = 1, Name = "Bin A" },
                new SubLocationForItem { ID = 8, LocationID = 1, Name = "Bin B" },
                new SubLocationForItem { ID = 9, LocationID = 3, Name = "Elsewhere" },
            };

            XElement label = XElement.Parse(InventoryBusinessLogic.GetItemMasterLabelXml(Item(), subLocations));

            Assert.Equal("ItemMaster", label.Name.LocalName);
            Assert.Equal("42", (string)label.Element("ItemID"));
            Assert.Equal("GLS-100", (string)label.Element("Code"));
            var locations = label.Element("Locations").Elements("Location").ToList();
            Assert.Equal(new[] { "Main", "North" }, locations.Select(l => (string)l.Element("Name")));
            // each location gets only its own sub-locations; one matching no location is left out
            Assert.Equal(new[] { "Bin A", "Bin B" }, locations[0].Element("SubLocations").Elements("SubLocation").Select(s => (string)s.Element("Name")));
            Assert.Empty(locations[1].Element("SubLocations").Elements());
            Assert.Equal("Acme", (string)label.Element("Vendors").Element("Vendor").Element("Name"));
        }

        [Fact]
        public void UnsetDatesAndCostsAreLeftOutOfTheLabel()
        {
            XElement label = XElement.Parse(InventoryBusinessLogic.GetItemMasterLabelXml(Item(), new List<SubLocationForItem>()));

            // A missing element casts to a null string, so Equal with "" shows the unset
            // SuggestedOrderDate is written as an empty element, while the unset values below have
            // no element at all.
            Assert.Equal("", (string)label.Element("SuggestedOrderDate"));
            Assert.Null(label.Element("ObsoleteDate"));
            Assert.Null(label.Element("ReplacementItemMasterID"));
            Assert.Null(label.Element("CostingCutoffDate"));
            Assert.Null(label.Element("CostingNoLotTemporaryCost"));

            var item = Item();
            // Once ReplacementItemMasterID has a value, its element appears in the label.
            item.ReplacementItemMasterID = 43;
            label = XElement.Parse(InventoryBusinessLogic.GetItemMasterLabelXml(item, new List<SubLocationForItem>()));
            Assert.Equal("43", (string)label.Element("ReplacementItemMasterID"));
        }
    }
}
