// Missing type of part 016 (the WPF configurator controls), written from its callers: the dialog of the mull button,
// where the user picks how to mull (the actions allowed), the unit to mull to or copy, and the sides (mulling sites).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using ZALDETIA.ApplicationObject;
using ZALDETIA.CommonLibrary.Quotation;
using ZALDETIA.Controls.RenderControl;
using ZALDETIA.ParadigmPlus.BusinessLogic;

namespace ZALDETIA.ParadigmPlus.UI
{
    /// <summary>Asks whether the mull can go ahead with what is chosen (LongCheck: the user accepted the dialog).</summary>
    public delegate bool CanMullUnitCheckHandler(bool LongCheck, bool MullAndCopy, AWindowset WindowsetToCopy, AWindow WindowToCopy, MullingSiteList SelectedMullingSites);

    /// <summary>
    /// A code-built WPF dialog whose DialogResult becomes true only through butOK_Click, once any
    /// CanMullUnitCheckEvent handler agrees; the choice is then read from ChosenMullingAction,
    /// SelectedWindowSet, SelectedWindow and SelectedSites, which read the controls live.
    /// </summary>
    public class FormChooseMullingOptions : System.Windows.Window
    {
        private readonly AWindowGroup m_oWindowGroup;
        private readonly ListBox lstActions = new ListBox();
        private readonly ComboBox cboWindowset = new ComboBox();
        private readonly ComboBox cboWindow = new ComboBox();
        private readonly StackPanel stackPanelSides = new StackPanel();

        public event CanMullUnitCheckHandler CanMullUnitCheckEvent;

        public FormChooseMullingOptions(AWindowGroup WindowGroup, ParadigmPlusAppConfig AppConfig, bool ShowInTaskbarOff, System.Drawing.Icon FormIcon, string Title,
            bool IncludeOptionToSelectWindow, List<Guid> WindowIDsSelected, bool ReadOnly, bool ForMullAssessment, clsQuotation Quote,
            clsApplicationObject AppObject, bool Modal, List<MullingActions> AllowedActions, ResourceDictionary Styles)
        {
            m_oWindowGroup = WindowGroup;
            this.Title = Title;
            // ShowInTaskbarOff is inverted here; ReadOnly below only disables OK, so a read-only
            // dialog can still be cancelled.
            ShowInTaskbar = !ShowInTaskbarOff;
            SizeToContent = SizeToContent.WidthAndHeight;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            if (Styles != null)
            {
                Resources.MergedDictionaries.Add(Styles);
            }

            // A null AllowedActions leaves the list empty and unselected, and ChosenMullingAction
            // then gives the enum's zero value.
            foreach (MullingActions eAction in AllowedActions ?? new List<MullingActions>())
            {
                lstActions.Items.Add(eAction);
            }
            lstActions.SelectedIndex = lstActions.Items.Count > 0 ? 0 : -1;

            foreach (AWindowset oWindowset in WindowGroup.WindowSets)
            {
                cboWindowset.Items.Add(oWindowset);
            }
            // The group's last windowset is preselected, or none when the group has no windowsets.
            cboWindowset.SelectedIndex = cboWindowset.Items.Count > 0 ? cboWindowset.Items.Count - 1 : -1;
            // The handler is attached after the preselection, so FillWindows runs explicitly once
            // below; each later windowset change refills the window list and reapplies
            // WindowIDsSelected.
            cboWindowset.SelectionChanged += (sender, e) => FillWindows(WindowIDsSelected);
            // When hidden, the window combo is still filled, but SelectedWindow then reports null.
            cboWindow.Visibility = IncludeOptionToSelectWindow ? Visibility.Visible : Visibility.Collapsed;
            FillWindows(WindowIDsSelected);

            foreach (MullingSides eSide in Enum.GetValues(typeof(MullingSides)))
            {
                // One unchecked box per MullingSides value; Tag holds the value so SelectedSites
                // casts it back instead of parsing the label.
                stackPanelSides.Children.Add(new CheckBox { Content = eSide.ToString(), Tag = eSide });
            }

            StackPanel oButtons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };
            Button butOK = new Button { Content = "OK", IsDefault = true, IsEnabled = !ReadOnly, MinWidth = 70 };
            // IsDefault and IsCancel let Enter press OK and Escape press Cancel; Cancel closes a
            // ShowDialog dialog with DialogResult false without asking the check.
            Button butCancel = new Button { Content = "Cancel", IsCancel = true, MinWidth = 70 };
            butOK.Click += butOK_Click;
            oButtons.Children.Add(butOK);
            oButtons.Children.Add(butCancel);

            StackPanel oContent = new StackPanel { Margin = new Thickness(8) };
            oContent.Children.Add(lstActions);
            oContent.Children.Add(cboWindowset);
            oContent.Children.Add(cboWindow);
            oContent.Children.Add(stackPanelSides);
            oContent.Children.Add(oButtons);
            Content = oContent;
        }

        public MullingActions ChosenMullingAction
        {
            get { return lstActions.SelectedItem is MullingActions ? (MullingActions)lstActions.SelectedItem : default(MullingActions); }
        }

        public AWindowset SelectedWindowSet
        {
            get { return cboWindowset.SelectedItem as AWindowset; }
        }

        public AWindow SelectedWindow
        {
            get { return cboWindow.Visibility == Visibility.Visible ? cboWindow.SelectedItem as AWindow : null; }
        }

        /// <summary>The checked sides of the chosen windowset (the sites a unit is mulled at).</summary>
        public MullingSiteList SelectedSites
        {
            get
            {
                // A new list is built on every read, so it reflects the boxes checked at that
                // moment; no windowset or no windows gives an empty list.
                MullingSiteList lSites = new MullingSiteList();
                AWindowset oWindowset = SelectedWindowSet;
                if (oWindowset == null || oWindowset.Windows == null || oWindowset.Windows.Count == 0)
                {
                    return lSites;
                }
                // All sites share one box: the smallest StartX and StartY and largest EndX and
                // EndY of the windows, so windows spanning 0..30 and 30..60 across, 0..40 up, give
                // 0..60 by 0..40.
                ZALDETIARectangleF oBounds = ZALDETIARectangleF.FromLBRT(oWindowset.Windows.Min(w => w.StartX), oWindowset.Windows.Min(w => w.StartY),
                    oWindowset.Windows.Max(w => w.EndX), oWindowset.Windows.Max(w => w.EndY));
                // IsChecked is nullable, so == true skips both unchecked and indeterminate boxes.
                foreach (CheckBox oSide in stackPanelSides.Children.OfType<CheckBox>().Where(c => c.IsChecked == true))
                {
                    lSites.Add(new MullingSite((MullingSides)oSide.Tag, oWindowset, oBounds));
                }
                return lSites;
            }
        }

        /// <summary>Lets go of the group's units once the dialog is done with.</summary>
        public void CleanUp()
        {
            // Clearing the items drops the combos' hold on the group's windowsets and windows.
            cboWindowset.Items.Clear();
            cboWindow.Items.Clear();
        }

        private void FillWindows(List<Guid> WindowIDsSelected)
        {
            // Cleared first so windows of an earlier windowset don't linger; if several windows
            // match WindowIDsSelected the last match stays selected, and with none the first
            // window is taken.
            cboWindow.Items.Clear();
            AWindowset oWindowset = SelectedWindowSet;
            if (oWindowset == null || oWindowset.Windows == null)
            {
                return;
            }
            foreach (AWindow oWindow in oWindowset.Windows)
            {
                cboWindow.Items.Add(oWindow);
                if (WindowIDsSelected != null && WindowIDsSelected.Contains(oWindow.ID))
                {
                    cboWindow.SelectedItem = oWindow;
                }
            }
            if (cboWindow.SelectedIndex < 0 && cboWindow.Items.Count > 0)
            {
                cboWindow.SelectedIndex = 0;
            }
        }

        private void butOK_Click(object sender, RoutedEventArgs e)
        {
            // Copying the event to a local keeps the null test and the call on the same handler
            // list.
            CanMullUnitCheckHandler oCheck = CanMullUnitCheckEvent;
            // Only MullCopyWindowset counts as mull-and-copy.
            bool bMullAndCopy = ChosenMullingAction == MullingActions.MullCopyWindowset;
            // LongCheck is true because the user pressed OK; a false answer keeps the dialog open
            // with its choices, and with no handler OK always goes through.
            if (oCheck != null && !oCheck(true, bMullAndCopy, SelectedWindowSet, SelectedWindow, SelectedSites))
            {
                return;
            }
            // Setting DialogResult closes the window and makes ShowDialog return true; WPF throws
            // InvalidOperationException if the window was not opened with ShowDialog.
            DialogResult = true;
        }
    }
}
