// Part of part 016's configurator dialogs (StackingRules, UnitInformation, CustomGrilleBars): their OK and Cancel buttons.
using System.Windows.Forms;

namespace ZALDETIA.ParadigmPlus.UI
{
    internal static class DialogButtons
    {
        /// <summary>Puts OK and Cancel at the bottom of the dialog (Enter and Escape press them) and gives the OK button.</summary>
        public static Button AddOKCancel(Form Dialog)
        {
            FlowLayoutPanel oButtons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 36 };
            Button butCancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            Button butOK = new Button { Text = "OK", DialogResult = DialogResult.OK };
            oButtons.Controls.Add(butCancel);
            oButtons.Controls.Add(butOK);
            Dialog.AcceptButton = butOK;
            Dialog.CancelButton = butCancel;
            Dialog.Controls.Add(oButtons);
            return butOK;
        }
    }
}
