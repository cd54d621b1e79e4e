/*
 * Tests how AttributeDisplayData turns the answers stored in a line's unit configuration into
 * attribute rows, and which columns it reports as inconsistent across a quote's lines. Three
 * helpers build the input as XML text. Question makes one question element, UnitConfiguration
 * nests any number of them under a single window, and Master wraps that configuration in a line
 * master with one menu-configurator line item. The tests then inspect either the serialized output
 * or the list of inconsistent columns.
 */
using System;
using System.Collections.Generic;
using ZALDETIA.CommonLibrary;
using ZALDETIA.CommonLibrary.Quotation;
using Xunit;

namespace ParadigmPlus.Tests
{
    public class AttributeDisplayDataTests
    {
        /// <summary>A unit configuration with one window answering the questions given (name, answer, extra flags).</summary>
        internal static string UnitConfiguration(params string[] Questions)
        {
            // The questions are joined in the order given, with no separator; with no arguments
            // the questions element is empty.
            return "<windowgroup><windowsets><windowset><windows><window><questiongroups><questiongroup><questions>"
                + string.Concat(Questions) + "</questions></questiongroup></questiongroups></window></windows></windowset></windowsets></windowgroup>";
        }

        internal static string Question(string Name, string Answer, string Flags = "")
        {
            // Name and Answer go into the attribute values unescaped, and Flags is appended as it
            // stands after the answer element.
            return "<question><displayname Value=\"" + Name + "\"/><answername Value=\"" + Answer + "\"/>" + Flags + "</question>";
        }

        internal static clsLineItemMaster Master(int Number, string UnitConfiguration)
        {
            // A new ConfiguratorID on each call, so no two masters built here share one.
            clsLineItemMaster oMaster = new clsLineItemMaster(Number) { NumberForDisplay = Number, UnitConfiguration = UnitConfiguration, ConfiguratorID = Guid.NewGuid() };
            // The line item is number 1, so a master numbered 3 gives the row number "3-1" checked
            // below.
            oMaster.AddLineItem(new clsLineItem { Number = 1, Description = "Unit " + Number, ConfiguratorType = ConfiguratorTypes.MenuConfigurator });
            return oMaster;
        }

        [Fact]
        public void TheAttributeHistoryOfALineHoldsTheAnswersMarkedForTheAttributeDisplay()
        {
            clsLineItemMaster oMaster = Master(3, UnitConfiguration(Question("Colour", "White"),
                Question("Internal code", "X1", "<includeinattributedisplay Value=\"False\"/>")));

            AttributeDisplayData oData = new AttributeDisplayData(oMaster, oMaster.GetConfiguratorID(ConfiguratorTypes.MenuConfigurator), false, false);
            string sXml = oData.GetSerialization(true);

            Assert.StartsWith("<AttributeDisplayData>", sXml);
            Assert.Contains("<Row LineNumber=\"3-1\"", sXml);
            Assert.Contains("<Attribute DisplayName=\"Colour\" AnswerName=\"White\" />", sXml);
            // The second question carries includeinattributedisplay False, so neither its name nor
            // its answer may appear.
            Assert.DoesNotContain("Internal code", sXml);
        }

        [Fact]
        public void ASavedSettingDecidesWhetherAColumnIsCheckedForConsistency()
        {
            clsQuotation oQuote = new clsQuotation();
            string sFlag = "<checkconsistency Value=\"True\"/>";
            oQuote.LineItemMasters.Add(Master(1, UnitConfiguration(Question("Colour", "White", sFlag), Question("Glass", "Clear"))));
            oQuote.LineItemMasters.Add(Master(2, UnitConfiguration(Question("Colour", "Tan", sFlag), Question("Glass", "Tinted"))));
            AttributeDisplayData oData = new AttributeDisplayData(oQuote, Guid.Empty, false, true, false, false, false, false, false, false);

            // With no saved settings, the checkconsistency flags in the configurations decide:
            // Colour is flagged and differs (White, Tan), while Glass also differs (Clear, Tinted)
            // but is not flagged.
            Assert.Equal(new List<string> { "Colour" }, oData.GetInconsistentCols(new List<AttributeConfigSetting>()));
            List<AttributeConfigSetting> alSettings = new List<AttributeConfigSetting>
            {
                new AttributeConfigSetting { Name = "Colour", CheckConsistency = false },
                new AttributeConfigSetting { Name = "Glass", CheckConsistency = true }
            };
            // Saved settings take precedence over the flags: Colour is switched off and Glass on,
            // so only Glass is reported.
            Assert.Equal(new List<string> { "Glass" }, oData.GetInconsistentCols(alSettings));
        }
    }
}
