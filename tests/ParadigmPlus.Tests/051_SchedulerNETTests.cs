using System.Linq;
using System.Windows.Forms;
using ZALDETIA.SchedulerNET;
using ZALDETIA.View;
using Xunit;

namespace ParadigmPlus.Tests
{
    public class SchedulerNETTests
    {
        [Fact]
        public void AViewsFiltersBecomeTheConditionsOfTheBacklogQuery()
        {
            var view = new BaseView();
            view.SetDefinition("<View Name=\"Open\" Description=\"Open work\">" +
                "<Field BackendName=\"Color\" DBColumnName=\"Color\" DBTable=\"WorkOrders\">" +
                "<Filter Operator=\"=\" Value=\"White\"/><Filter Value=\"O'Neil\"/></Field>" +
                "<Field BackendName=\"Batch\" DBColumnName=\"Name\" DBTable=\"Batch\"/></View>");
            var dataAccess = new BaseDataAccess(new SchedulerConfiguration());

            string clause = null;
            dataAccess.GenerateFilterClause(view.Fields[0], "WO." + view.Fields[0].DBColumnName, ref clause);
            Assert.Equal("(WO.Color = 'White' OR WO.Color = 'O''Neil')", clause);

            dataAccess.GenerateFilterClause(view.Fields[1], "Batch.Name", ref clause);
            Assert.Equal("", clause);                    // a field without filters limits nothing
            Assert.Equal(ViewFieldDBTable.Batch, view.Fields[1].DBTable);
        }

        [Fact]
        public void TheInventoryWarningDialogBuildsWithItsToolbarImages()
        {
            using (var form = new FormShowInventoryWarning())
            {
                var buttons = form.Controls.OfType<Control>().SelectMany(Descendants).OfType<ToolStrip>()
                    .SelectMany(t => t.Items.OfType<ToolStripButton>()).ToList();
                Assert.NotEmpty(buttons);
                Assert.All(buttons.Where(b => b.Name.StartsWith("tsbtnCreate")), b => Assert.NotNull(b.Image));
            }
        }

        private static System.Collections.Generic.IEnumerable<Control> Descendants(Control c)
        {
            return new[] { c }.Concat(c.Controls.OfType<Control>().SelectMany(Descendants));
        }
    }
}
