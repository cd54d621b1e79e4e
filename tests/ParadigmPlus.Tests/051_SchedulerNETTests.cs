/*
 * Drives the view-setup dialog (FormSetupView) and the inventory warning form through their
 * WinForms controls, found by name. A recording data access subclass captures what the dialog
 * hands to SaveView. With it the edit test checks that OK stores the very view object it was
 * given, that the saved definition parses back to the edited view, and that the filter clause
 * built from it groups each field's filters. The cancel test checks that closing without OK leaves
 * both the view and the store untouched, and the last test walks the whole control tree to reach
 * the toolbar buttons.
 */
using System.Linq;
using System.Windows.Forms;
using ZALDETIA.SchedulerNET;
using ZALDETIA.User;
using ZALDETIA.View;
using Xunit;

namespace ParadigmPlus.Tests
{
    public class SchedulerNETTests
    {
        /// <summary>The data access as FormSetupView reaches it: the view it is asked to store.</summary>
        private class RecordingDataAccess : BaseDataAccess
        {
            public RecordingDataAccess() : base(new SchedulerConfiguration()) { }
            public IView SavedView;
            public string SavedDefinition;
            public ViewTypes SavedType;

            /// <summary>
            /// Records instead of storing: the view, its definition as text and the view type
            /// passed in.
            /// </summary>
            public override void SaveView(IView View, clsUser User, ViewTypes ViewType)
            {
                SavedView = View;
                // The definition is captured at save time, so later changes to the view object do
                // not alter what the test reads back.
                SavedDefinition = View.GetDefinition();
                SavedType = ViewType;
            }
        }

        private static BaseView StoredView()
        {
            // the view as GetViewByID gives it to the backlog report's Edit
            var view = new BaseView();
            // One field, Color on WorkOrders, carrying one "=" filter on White; the tests add to
            // this or remove it.
            view.SetDefinition("<View Name=\"Open\" Description=\"Open work\">" +
                "<Field BackendName=\"Color\" DBColumnName=\"Color\" DBTable=\"WorkOrders\"><Filter Operator=\"=\" Value=\"White\"/></Field></View>");
            // The ID is checked after OK to show that saving keeps the view's identity.
            view.ID = 12;
            return view;
        }

        // Job: the backlog report's Edit View (btnEdit_Click) edits the view and OK stores it through the data access.
        [Fact]
        public void EditViewStoresTheEditedViewThroughTheDataAccess()
        {
            BaseView view = StoredView();
            var dataAccess = new RecordingDataAccess();
            using (var dlg = new FormSetupView(view, dataAccess, new clsUser(), false, ViewTypes.RealTime))
            {
                dlg.Text = "Edit View - " + view.Name;
                // Shown without blocking, so the test can fill in the controls and then press OK
                // itself.
                dlg.Show();
                FormTesting.Field<TextBox>(dlg, "txtName").Text = "Open light";
                // the first field is selected: a second filter on it
                FormTesting.Field<ComboBox>(dlg, "cboOperator").SelectedItem = "<>";
                // The apostrophe checks quoting: the expected clause doubles it to 'O''Neil'.
                FormTesting.Field<TextBox>(dlg, "txtValue").Text = "O'Neil";
                FormTesting.Field<Button>(dlg, "btnAddFilter").PerformClick();
                // a new field on the batch
                FormTesting.Field<Button>(dlg, "btnAddField").PerformClick();
                FormTesting.Field<TextBox>(dlg, "txtBackendName").Text = "Batch";
                FormTesting.Field<TextBox>(dlg, "txtDBColumnName").Text = "Name";
                FormTesting.Field<ComboBox>(dlg, "cboDBTable").SelectedItem = ViewFieldDBTable.Batch;
                FormTesting.Field<ComboBox>(dlg, "cboOperator").SelectedItem = "LIKE";
                FormTesting.Field<TextBox>(dlg, "txtValue").Text = "B%";
                FormTesting.Field<Button>(dlg, "btnAddFilter").PerformClick();
                FormTesting.Field<Button>(dlg, "btnOK").PerformClick();
                Assert.Equal(DialogResult.OK, dlg.DialogResult);
            }

            // Assert.Same: the dialog saves the object it was handed, not a new one.
            Assert.Same(view, dataAccess.SavedView);
            Assert.Equal(ViewTypes.RealTime, dataAccess.SavedType);
            Assert.Equal(12, view.ID);
            // the stored definition reads back as the edited view
            var stored = new BaseView();
            // Parsing the saved text into a fresh view checks the serialized definition rather
            // than the live object.
            stored.SetDefinition(dataAccess.SavedDefinition);
            Assert.Equal("Open light", stored.Name);
            Assert.Equal("Open work", stored.Description);
            Assert.Equal(new[] { "Color", "Batch" }, stored.Fields.Select(f => f.BackendName));
            Assert.Equal(ViewFieldDBTable.Batch, stored.Fields[1].DBTable);

            // the backlog query takes its conditions from it, field after field on one clause
            string clause = "";
            // Trace: the first field has two filters, = White from StoredView and <> O'Neil from
            // the dialog, joined by OR in one group led by " AND "; the empty ViewField adds
            // nothing; the second field adds " AND (Batch.Name LIKE 'B%')".
            dataAccess.GenerateFilterClause(stored.Fields[0], "WO." + stored.Fields[0].DBColumnName, ref clause);
            dataAccess.GenerateFilterClause(new ViewField(), "WO.Style", ref clause);     // a field without filters limits nothing
            dataAccess.GenerateFilterClause(stored.Fields[1], "Batch." + stored.Fields[1].DBColumnName, ref clause);
            Assert.Equal(" AND (WO.Color = 'White' OR WO.Color <> 'O''Neil') AND (Batch.Name LIKE 'B%')", clause);
        }

        [Fact]
        public void CancellingEditViewLeavesTheViewAsItWasAndStoresNothing()
        {
            BaseView view = StoredView();
            var dataAccess = new RecordingDataAccess();
            using (var dlg = new FormSetupView(view, dataAccess, new clsUser(), false, ViewTypes.RealTime))
            {
                dlg.Show();
                FormTesting.Field<TextBox>(dlg, "txtName").Text = "Changed";
                // Removes the selected field, the only one, and the dialog is then closed without
                // OK.
                FormTesting.Field<Button>(dlg, "btnRemoveField").PerformClick();
                dlg.Close();
            }

            Assert.Null(dataAccess.SavedView);
            Assert.Equal("Open", view.Name);
            // The inner Single requires one field and the outer one requires exactly one filter on
            // it, as StoredView made it.
            Assert.Single(Assert.Single(view.Fields).Filters);
        }

        [Fact]
        public void TheInventoryWarningDialogBuildsWithItsToolbarImages()
        {
            using (var form = new FormShowInventoryWarning())
            {
                // Descendants flattens nested containers, so tool strips inside panels are found
                // too.
                var buttons = form.Controls.OfType<Control>().SelectMany(Descendants).OfType<ToolStrip>()
                    .SelectMany(t => t.Items.OfType<ToolStripButton>()).ToList();
                Assert.NotEmpty(buttons);
                // Only buttons whose names start with tsbtnCreate must have an image; the others
                // are only counted.
                Assert.All(buttons.Where(b => b.Name.StartsWith("tsbtnCreate")), b => Assert.NotNull(b.Image));
            }
        }

        private static System.Collections.Generic.IEnumerable<Control> Descendants(Control c)
        {
            // Yields the control itself first, then each child's subtree in turn, depth first.
            return new[] { c }.Concat(c.Controls.OfType<Control>().SelectMany(Descendants));
        }
    }
}
