/*
 * Feeds a sample BOM through a WorkOrder's BOMXml into WindowData.FillWindowData and
 * WindowGroupData.FillWindowGroupData, then checks the fields they set. Top-level BomItems carry
 * per-window values, and CommonBOMGroups carry group values such as the window set name, jamb
 * depth and overall sizes. A WorkOrder with no BOM leaves both objects at their defaults.
 */
using ZALDETIA.CommonLibrary.Scheduling;
using ZALDETIA.ParadigmPlus.IntegratedScheduler;
using Xunit;

namespace ParadigmPlus.Tests
{
    public class IntegratedSchedulerWindowDataTests
    {
        /// <summary>
        /// Frame Height has an empty value, and the Screen Retainer Sill item carries an MBOM part
        /// id beside its value.
        /// </summary>
        private const string Bom =
            "<BOM><BomItems>" +
            "<BomItem><Name v=\"Material\"/><Value v=\"Clad\"/></BomItem>" +
            "<BomItem><Name v=\"Frame Width\"/><Value v=\"36\"/></BomItem>" +
            "<BomItem><Name v=\"Frame Outside Radius\"/><Value v=\"18.5\"/></BomItem>" +
            "<BomItem><Name v=\"Frame Height\"/><Value v=\"\"/></BomItem>" +
            "<BomItem><Name v=\"Brickmould Left Side 1\"/><Value v=\"40\"/></BomItem>" +
            "<BomItem><Name v=\"Horizontal Bar 1\"/><Value v=\"12\"/></BomItem>" +
            "<BomItem><Name v=\"Screen Retainer Sill\"/><Value v=\"30\"/><MBOM><Part id=\"P-100\"/></MBOM></BomItem>" +
            "</BomItems><CommonBOMGroups>" +
            "<Group><Name v=\"WindowSet\"/><BomItems><I><Name v=\"Windowset Name\"/><Value v=\"Casement\"/></I></BomItems></Group>" +
            "<Group><Name v=\"Jamb\"/><BomItems><I><Name v=\"Jamb Depth\"/><Value v=\"4.5\"/></I></BomItems></Group>" +
            "<Group><Name v=\"Overall Dimensions\"/><BomItems><I><Name v=\"Overall Rough Opening\"/><Value v=\"37 x 49\"/></I>" +
            "<I><Name v=\"Overall Unit Size\"/><Value v=\"36 x 48\"/></I></BomItems></Group>" +
            "</CommonBOMGroups></BOM>";

        [Fact]
        public void WindowDataIsFilledFromTheWorkOrdersBom()
        {
            var data = new WindowData();
            data.FillWindowData(new WorkOrder { BOMXml = Bom });

            Assert.Equal("Clad", data.Material);
            Assert.Equal("37", data.framewidth);          // the radius line comes last and is doubled
            Assert.Equal("", data.frameheight);           // an empty value never sets a field
            // Numbered side and bar items are gathered into lists, one entry per item.
            Assert.Equal(new object[] { "40" }, data.alBrickmouldLeftSide.ToArray());
            Assert.Equal(new object[] { "12" }, data.alHBar.ToArray());
            Assert.Equal("30", data.BottomScreenRetainer);
            // The sill's part number comes from its MBOM Part id, not from its Value.
            Assert.Equal("P-100", data.bottomscreenretainerwidthpart);
            Assert.Equal("4.5", data.jambdepth);
        }

        [Fact]
        public void WindowGroupDataIsFilledFromTheBomsCommonGroups()
        {
            var group = new WindowGroupData();
            group.FillWindowGroupData(new WorkOrder { BOMXml = Bom });

            Assert.Equal("Casement", group.Category);
            Assert.Equal("4.5", group.JambDepth);
            Assert.Equal("37 x 49", group.OverallRoughOpeningSize);
            Assert.Equal("36 x 48", group.OverallUnitSize);
            // The BOM has no item for this field, so it stays at its empty default.
            Assert.Equal("", group.OSMWidth);
        }

        [Fact]
        public void AnEmptyBomLeavesWindowDataAtItsDefaults()
        {
            var data = new WindowData();
            data.FillWindowData(new WorkOrder());
            var group = new WindowGroupData();
            group.FillWindowGroupData(new WorkOrder());

            // Without a BOM, screen keeps its "false" string default and the text fields stay
            // empty.
            Assert.Equal("false", data.screen);
            Assert.Equal("", data.framewidth);
            Assert.Equal("", group.Category);
        }
    }
}
