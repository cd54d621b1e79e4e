/*
 * Runs a WPF control where the user picks a quote, ticks its line items and enters release
 * quantities, and it reports whether any line is selected. A caller loads a quote collection
 * through UpdateQuoteInformation, and the chosen quote decides which lines the grid shows. Every
 * handler that changes a selection ends in LineItemSelectionChanged, which raises
 * OnLineItemSelectionChange with the selection state of the whole collection. ValidateSelections
 * checks the ticked lines and shows every problem in one message box. Most members read
 * m_oQuoteInformation, so UpdateQuoteInformation must run first.
 */
using AlviLin;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace PriroTor
{
    public partial class ReleaseControl : UserControl
    {
        /// <summary>
        /// Carries whether any line in the loaded collection is selected; it is raised after each
        /// selection change, and with false when new quotes are loaded.
        /// </summary>
        public delegate void LineItemSelectionChange(bool hasLineItemSelected);
        public event LineItemSelectionChange OnLineItemSelectionChange;

        /// <summary>
        /// Stays null until UpdateQuoteInformation sets it, so validation, HasLineItemSelected and
        /// the select buttons throw if they are used before then.
        /// </summary>
        private QuoteReleaseInformationCollection m_oQuoteInformation;

        private bool m_bSettingHeaderCheckBoxProgrammatically = false;

        public ReleaseControl()
        {
            InitializeComponent();
            // Each column keeps its default header unless the custom configuration gives a
            // non-empty replacement for that column.
            txtColAvailableQty.Header = "Available Qty";
            txtColReleaseQty.Header = "Release Qty";
            txtColUnitsToActivate.Header = "UnitsToActivate";
            if (!string.IsNullOrEmpty(VALDENORCustomConfiguration.AvailableQty))
            {
                txtColAvailableQty.Header = VALDENORCustomConfiguration.AvailableQty;
            }
            if (!string.IsNullOrEmpty(VALDENORCustomConfiguration.ReleaseQty))
            {
                txtColReleaseQty.Header = VALDENORCustomConfiguration.ReleaseQty;
            }
            if (!string.IsNullOrEmpty(VALDENORCustomConfiguration.UnitsToActivate))
            {
                txtColUnitsToActivate.Header = VALDENORCustomConfiguration.UnitsToActivate;
            }
        }

        public void UpdateQuoteInformation(QuoteReleaseInformationCollection quoteInformation)
        {
            m_oQuoteInformation = quoteInformation;
            lbQuoteSelection.ItemsSource = quoteInformation;
            // Clears the grid so that it shows no lines from a previous collection before a quote
            // is selected.
            dgAvailableLines.ItemsSource = null;
            // The first quote is selected only when the collection is non-empty; an empty
            // collection leaves the grid blank.
            if (quoteInformation.Count > 0)
            {
                lbQuoteSelection.SelectedItem = quoteInformation[0];
            }
            // Reports false even if the new collection already holds ticked lines.
            if (OnLineItemSelectionChange != null)
            {
                OnLineItemSelectionChange(false);
            }
        }

        public bool ValidateSelections()
        {
            bool hasSelectedLineItem = false;
            bool isValid = true;
            string validationMessage = string.Empty;

            // Only ticked lines are checked, and only in quotes that report selected lines.
            foreach (QuoteReleaseInformation info in m_oQuoteInformation)
            {
                if (info.HasSelectedLines)
                {
                    foreach (LineItemReleaseInformation line in info.LineItems)
                    {
                        if (line.IsSelected)
                        {
                            hasSelectedLineItem = true;
                            // A release quantity must be from 1 up to the available quantity. With
                            // 5 available, 0 or 6 fail and 5 passes. Each bad line adds one
                            // message line, and checking goes on.
                            if ((line.ReleaseQuantity <= 0) || line.ReleaseQuantity > line.AvailableQuantity)
                            {
                                validationMessage += string.Format(PriroTor.Resources.Strings.LineHasAnInvalidReleaseQuantityMessage, line.Number, info.QuoteNumber, line.ReleaseQuantity) + Environment.NewLine;
                                isValid = false;
                            }
                        }
                    }
                }
            }

            if (!hasSelectedLineItem)
            {
                validationMessage += PriroTor.Resources.Strings.AtLeastOneLineMustBeSelectedMessage + Environment.NewLine;
                isValid = false;
            }
            // All problems appear together in one box; the caller learns whether to proceed only
            // from the return value.
            if (!string.IsNullOrEmpty(validationMessage))
            {
                MessageBox.Show(PriroTor.Resources.Strings.HeadOfReleaseValidationMessage + Environment.NewLine + validationMessage, PriroTor.Resources.Strings.DelayedReleaseFormHeader);
            }

            return isValid;
        }

        public bool HasLineItemSelected()
        {
            return m_oQuoteInformation.HasSelectedLines;
        }

        private void lbQuoteSelection_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A null selection keeps the grid on its previous lines, but the event is still
            // raised.
            if (lbQuoteSelection.SelectedItem != null)
            {
                QuoteReleaseInformation selectedQuote = (QuoteReleaseInformation)lbQuoteSelection.SelectedItem;
                dgAvailableLines.ItemsSource = selectedQuote.LineItems;
            }
            LineItemSelectionChanged();            
        }   

        private void btnSelectAll_Click(object sender, RoutedEventArgs e)
        {
            m_oQuoteInformation.ToList().ForEach(x => 
            { x.LineItems.ToList().ForEach(y => 
                {
                    // Lines with nothing available are skipped, and lines that are already ticked
                    // stay ticked.
                    if (y.AvailableQuantity > 0)
                    {
                        y.IsSelected = true;
                    }
                });
            });
            LineItemSelectionChanged();
        }

        private void btnSelectNone_Click(object sender, RoutedEventArgs e)
        {
            // Unlike select-all, this clears every line, including lines with no available
            // quantity.
            m_oQuoteInformation.ToList().ForEach(x => { x.LineItems.ToList().ForEach(y => y.IsSelected = false); });
            LineItemSelectionChanged();
        }

        public QuoteReleaseInformationCollection QuoteInformation
        {
            get { return m_oQuoteInformation; }
        }

        private void btnSelectAllLines_Click(object sender, RoutedEventArgs e)
        {
            SelectAllLinesOnCurrentQuote(true);
        }

        private void btnSelectNoLines_Click(object sender, RoutedEventArgs e)
        {
            SelectAllLinesOnCurrentQuote(false);
        }

        private void lineItemCheckBox_Click(object sender, RoutedEventArgs e)
        {
            LineItemSelectionChanged();
        }

        private void tbReleaseQty_lostFocus(object sender, RoutedEventArgs e)
        {
            TextBox tb = (TextBox)sender;
            LineItemReleaseInformation li = (LineItemReleaseInformation)tb.DataContext;
            int releaseQuantity;
            // Text that is not a whole number leaves both quantities unchanged.
            if (!int.TryParse(tb.Text, out releaseQuantity))
            {
                return;
            }
            li.ReleaseQuantity = releaseQuantity;
            // For example, a release quantity of 3 with 4 child lines gives 12 units. The range is
            // checked only later, by ValidateSelections, and only for ticked lines.
            li.UnitsToActivate = li.ReleaseQuantity * li.ChildLines;
        }

        private void SelectAllLinesOnCurrentQuote(bool select)
        {
            QuoteReleaseInformation quoteInfo = (QuoteReleaseInformation)lbQuoteSelection.SelectedItem;
            if(quoteInfo != null)
            {
                quoteInfo.LineItems.ToList().ForEach(x =>
                {
                    // Lines with no available quantity keep their state whether selecting or
                    // clearing, so clearing here can leave such a line ticked.
                    if (x.AvailableQuantity > 0)
                    {
                        x.IsSelected = select;
                    }
                });
            }
            
            LineItemSelectionChanged();
        }

        private void LineItemSelectionChanged()
        {
            // The state is read from the whole collection, not only from the quote that is shown.
            bool hasLineItemSelected = HasLineItemSelected();
            if (OnLineItemSelectionChange != null)
            {
                OnLineItemSelectionChange(hasLineItemSelected);  
            }
        }
    }
}
