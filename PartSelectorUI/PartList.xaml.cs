using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;


using Solvotia.Parts.Library;

namespace PartSelectorUI
{
    /// <summary>
    /// Interaction logic for PartList.xaml
    /// </summary>
    ///
    public partial class PartList : UserControl
    {
        // Declare the event raised to the parent control when editing of a row is done
        public static readonly RoutedEvent TextBoxQuantityKeyUpEvent =
            EventManager.RegisterRoutedEvent("TextBoxQuantityKeyUpEvent", RoutingStrategy.Bubble,
                typeof(RoutedPropertyChangedEventArgs<Object>), typeof(PartList));

        /// <summary>
        /// The event Handler
        /// </summary>
        public event RoutedEventHandler TextBoxQuantityKeyUp

        {
            // Handlers go onto this control's routed event, so they also receive the event when it
            // bubbles up from inside the control.
            add { AddHandler(TextBoxQuantityKeyUpEvent, value); }
            remove { RemoveHandler(TextBoxQuantityKeyUpEvent, value); }
        }

        /// <summary>
        /// PartList constructor calls InitializeComponent and set controls initial states and text
        /// </summary>
        public PartList()
        {
            InitializeComponent();
            columnCutLength.Header = PartSelectorUI.resources.Strings.CutLength;
            columnPartNumber.Header = PartSelectorUI.resources.Strings.PartNumberAbbr;
            columnDescription.Header = PartSelectorUI.resources.Strings.Description;
            columnPrice.Header = PartSelectorUI.resources.Strings.Price;
            columnQuantity.Header = PartSelectorUI.resources.Strings.QuantityAbbr;
        }

        /// <summary>
        /// Callback event handler to take care of item such as the header's style
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            object objectResource;

            // Header styles are looked up on Loaded rather than in the constructor, so that styles
            // defined by the hosting window or application can be found. A missing key leaves that
            // column with its default header style.
            if ((objectResource = TryFindResource("PartsPartListImageHeader")) != null)
            {
                columnImage.HeaderStyle = (Style)objectResource;
            }
            if ((objectResource = TryFindResource("PartsPartListPartNumberHeader")) != null)
            {
                columnPartNumber.HeaderStyle = (Style)objectResource;
            }
            if ((objectResource = TryFindResource("PartsPartListDescriptionHeader")) != null)
            {
                columnDescription.HeaderStyle = (Style)objectResource;
            }
            if ((objectResource = TryFindResource("PartsPartListPriceHeader")) != null)
            {
                columnPrice.HeaderStyle = (Style)objectResource;
            }
            if ((objectResource = TryFindResource("PartsPartListCutLengthHeader")) != null)
            {
                columnCutLength.HeaderStyle = (Style)objectResource;
            }
            if ((objectResource = TryFindResource("PartsPartListQuantityHeader")) != null)
            {
                columnQuantity.HeaderStyle = (Style)objectResource;
            }
            if ((objectResource = TryFindResource("PartsPartListAddHeader")) != null)
            {
                columnAdd.HeaderStyle = (Style)objectResource;
            }
        }

        /// <summary>
        /// Raise the event to the parent item containing this object after the quantity text box has been edited
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void textBoxQuantity_KeyUp(object sender, KeyEventArgs e)
        {
            // This handler is wired from the quantity cell template. It acts only when Return is
            // released.
            if ((e.Key == Key.Return) || (e.Key == Key.Return))
            {
                // Setup the routed event args and have it raise the event
                // For the main window to take care of beginning to edit the next item.
                RoutedEventArgs eventArguments = new RoutedEventArgs(TextBoxQuantityKeyUpEvent, this);
                // The event is raised from the PartList rather than from the text box. It bubbles
                // to the parent, which moves focus back to the part number filter.
                RaiseEvent(eventArguments);
            }
        }

        /// <summary>
        /// Handle key down event in the datagrid
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dataGridPartsList_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Return is swallowed in every column except quantity and cut length, so the grid does
            // not step to the next row there. In those two columns Return reaches the cell as
            // usual.
            if ((e.Key == Key.Return) || (e.Key == Key.Return))
            {
                DataGrid dataGrid = (DataGrid)e.Source;
                if ((dataGrid == null) || ((dataGrid.CurrentColumn != columnQuantity) && (dataGrid.CurrentColumn != columnCutLength)))
                {
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// Handle key press event in the datagrid row add button
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dataGridPartsList_KeyUp(object sender, KeyEventArgs e)
        {
            // Return outside the quantity and cut length columns adds the current row's part to
            // the selection. DataContext must be a PartSelectorMainContext and the current item a
            // PartViewModel, or the casts throw.
            if ((e.Key == Key.Return) || (e.Key == Key.Return))
            {
                DataGrid dataGrid = (DataGrid)e.Source;
                if ((dataGrid == null) || ((dataGrid.CurrentColumn != columnQuantity) && (dataGrid.CurrentColumn != columnCutLength)))
                {
                    if (dataGrid.CurrentItem != null)
                    {
                        PartViewModel selectedPart = (PartViewModel)dataGrid.CurrentItem;
                        ((PartSelectorMainContext)DataContext).AddPart(selectedPart);
                        // The key is marked handled so it stops here. The same event as a quantity
                        // edit is then raised, so the parent returns focus to the filter for the
                        // next search.
                        e.Handled = true;

                        // Setup the routed event args and have it raise the event
                        // For the main window to take care of beginning to edit the next item.
                        RoutedEventArgs eventArguments = new RoutedEventArgs(TextBoxQuantityKeyUpEvent, this);
                        RaiseEvent(eventArguments);
                    }
                }
            }
        }
    }
}
