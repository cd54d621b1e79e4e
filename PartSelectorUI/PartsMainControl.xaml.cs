using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace PartSelectorUI
{
    /// <summary>
    /// Interaction logic for PartsMainControl.xaml
    /// </summary>
    public partial class PartsMainControl : UserControl
    {
        /// <summary>
        /// This is set only through Initialize. Until then it is null, and Accept and Cancel do
        /// nothing.
        /// </summary>
        private MainWindow _parentWindow;

        /// <summary>
        /// PartsMainControl constructor calls InitializeComponent and set controls initial states and text
        /// </summary>
        public PartsMainControl()
        {
            InitializeComponent();
            buttonAccept.Content = PartSelectorUI.resources.Strings.Accept;
            buttonCancel.Content = PartSelectorUI.resources.Strings.Cancel;
            textBlockPartNumberFilterWatermark.Text = PartSelectorUI.resources.Strings.PartNumber;
            textBlockPartDescriptionFilterWatermark.Text = PartSelectorUI.resources.Strings.Description;
            buttonFilter.Content = PartSelectorUI.resources.Strings.Search;
            // Subscribing through the CLR event adds a routed handler on the part list, so this
            // handler catches its bubbling event.
            partListControl.TextBoxQuantityKeyUp += PartListControl_TextBoxQuantityKeyUp;
        }

        /// <summary>
        /// Event raised from PartList's quantity edit box -  should have the keyboard focus 
        /// Deal with the focus being set via the filter text boxses after a record has been added to
        /// the parts added list
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="routedEventArgs"></param>
        private void PartListControl_TextBoxQuantityKeyUp(Object sender, RoutedEventArgs routedEventArgs)
        {
            // Focus goes back to the part number filter after a part is added or a quantity is
            // entered, so the next search can start from the keyboard.
            textBoxPartNumberFilter.Focus();
        }

        /// <summary>
        /// Public method to initialize this user control and give it access to the parent window's user controls
        /// </summary>
        /// <param name="parentWindow"></param>
        public void Initialize(MainWindow parentWindow)
        {
            _parentWindow = parentWindow;
        }

        /// <summary>
        /// method to close the main window.
        /// </summary>
        private void CloseMainWindow(Boolean dialogResult)
        {
            if (_parentWindow != null)
            {
                // DialogResult is set before Close. Setting it closes a window opened with
                // ShowDialog, and throws InvalidOperationException for one opened with Show, so
                // the parent is expected to be modal.
                _parentWindow.DialogResult = dialogResult;
                _parentWindow.Close();
            }
        }

        /// <summary>
        /// Button click event to accept what has been selected on the screen
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void buttonAccept_Click(object sender, RoutedEventArgs e)
        {
            CloseMainWindow(true);
        }

        /// <summary>
        /// Button click event to cancel selections
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void buttonCancel_Click(object sender, RoutedEventArgs e)
        {
            CloseMainWindow(false);
        }

        /// <summary>
        /// Test if the filter text box has focus and the key pressed is the RETURN key,
        /// then move the keyboard focus to the first row of the parts list
        /// and set the datagrid selected index to 0.
        /// Note that this is needed because the DataGrid loses its ability to track
        /// the selected index once the the parts list is refreshed when the focus is set to something else.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void textBoxPartDescriptionFilter_KeyUp(object sender, KeyEventArgs e)
        {
            // Only Return reacts here; other keys leave focus in the filter box. Both filter boxes
            // repeat the same steps, so a change to one belongs in the other as well.
            if (e.Key == Key.Return)
            {

                if (partListControl.dataGridPartsList.HasItems)
                {
                    DataGridCell dataGridCell;
                    // Index 5 counts from the grid's first column in XAML order, so reordering the
                    // columns changes which cell receives focus. GetCell returns null when no
                    // container can be produced, and then the cell steps are skipped.
                    dataGridCell = partListControl.dataGridPartsList.GetCell(0, 5);
                    if (dataGridCell != null)
                    {
                        // Try this to see if first parts list record receives focus
                        dataGridCell.Focusable = false;
                        dataGridCell.Focusable = true;
                        // Focusing the cell makes it the grid's current cell, which BeginEdit then
                        // opens. MoveFocus steps from the cell into its editing control.
                        dataGridCell.Focus();

                        // Toggle edit state of the quantity - helps it to start at begining but selects all text.
                        partListControl.dataGridPartsList.BeginEdit();
                        (Keyboard.FocusedElement as UIElement).MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                    }

                }

                // The first row is selected on every Return, whether or not a cell could be
                // focused.
                partListControl.dataGridPartsList.SelectedIndex = 0;  // Seeing if this works to allow moving to the next control on the request
            }
        }

        /// <summary>
        /// Test if the filter text box has focus and the key pressed is the RETURN key,
        /// then move the keyboard focus to the first row of the parts list
        /// and set the datagrid selected index to 0.
        /// Note that this is needed because the DataGrid loses its ability to track
        /// the selected index once the the parts list is refreshed when the focus is set to something else.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void textBoxPartNumberFilter_KeyUp(object sender, KeyEventArgs e)
        {
            // These are the same steps as the description filter, and the two should be kept in
            // step.
            if (e.Key == Key.Return)
            {
                if (partListControl.dataGridPartsList.HasItems)
                {
                    DataGridCell dataGridCell;
                    dataGridCell = partListControl.dataGridPartsList.GetCell(0, 5);
                    if (dataGridCell != null)
                    {
                        // Try this to see if first parts list record receives focus
                        dataGridCell.Focusable = false;
                        dataGridCell.Focusable = true;
                        dataGridCell.Focus();

                        // Toggle edit state of the quantity - helps it to start at begining but selects all text.
                        partListControl.dataGridPartsList.BeginEdit();
                        (Keyboard.FocusedElement as UIElement).MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                    }

                }

                partListControl.dataGridPartsList.SelectedIndex = 0;  // Seeing if this works to allow moving to the next control on the request
            }
        }
    }
}
