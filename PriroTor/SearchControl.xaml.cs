/*
 * A WPF control for finding quotes that have service charges, dropping those with no remaining
 * quantity, and letting the user pick rows and fill in per-row details before a release. A
 * constructor or Initialize fills the service-type and client combos, and choosing a service type
 * enables Search. Search stores its results in m_oResults and binds them to the grid. Select All,
 * Select None and the row checkboxes raise the two public events so the host can react, and the
 * host then reads ValidateSelections, SelectedResults, SelectedQuoteIDs and ServiceType.
 * m_oResults is null until the first search or reset, and the selection members need it to be set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ZALDETIA.CommonLibrary.NameValue;
using ZALDETIA.ApplicationObject;
using AlviLin;
using TelreRex;

namespace PriroTor
{
    /// <summary>
    /// Interaction logic for SearchControl.xaml
    /// </summary>
    public partial class SearchControl : UserControl
    {
        /// <summary>
        /// Raised after Select All, Select None or a row checkbox click, with true when at least
        /// one row is selected.
        /// </summary>
        public delegate void QuoteSelectionChange(bool hasQuoteSelected);
        public event QuoteSelectionChange OnQuoteSelectionChange;

        /// <summary>
        /// Raised with whether m_sSelectedServiceComm holds a value.
        /// </summary>
        public delegate void ServiceCommunitySelected(bool IsServiceCommunitySelected);
        public event ServiceCommunitySelected OnServiceCommunitySelection;



        clsApplicationObject m_oAppObject;
        /// <summary>
        /// The result set currently shown in dgResults, shared by validation, selection,
        /// select-all/none and the community drop-down.
        /// </summary>
        DelayedReleaseSearchResultCollection m_oResults;
        /// <summary>
        /// The community chosen most recently in any row's combo. Select None and ResetForm leave
        /// it unchanged.
        /// </summary>
        public ServiceCommunity m_sSelectedServiceComm;
        /// <summary>
        /// The service type used by the last search; it stays null until Search is clicked.
        /// </summary>
        ServiceTypeSetting m_oServiceType;

        /// <summary>
        /// Columns are located by display index, so reordering the grid columns in XAML means
        /// updating these two constants.
        /// </summary>
        const int DateRequestedDisplayIndex = 1;
        const int NotesDisplayIndex = 7;

        /// <summary>
        /// Leaves m_oAppObject unset, so Initialize must run before anything that reaches the
        /// application object.
        /// </summary>
        public SearchControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// LoadServiceTypes appends without clearing, so calling Initialize afterwards lists each
        /// service type a second time.
        /// </summary>
        public SearchControl(clsApplicationObject AppObject)
        {
            InitializeComponent();
            m_oAppObject = AppObject;
            this.LoadServiceTypes();
            LoadClientsForUser();
        }

        public void Initialize(clsApplicationObject AppObject)
        {
            m_oAppObject = AppObject;
            // Only the first note config is read, so the list must have at least one entry. A
            // limit of zero or less leaves the notes editor unbounded.
            if (m_oAppObject.AppConfig.QuoteNoteConfigs[0].MaxCharactersForGeneralNotes > 0)
            {
                Style oStyle = new Style(typeof(TextBox));
                oStyle.Setters.Add(new Setter(TextBox.MaxLengthProperty,
                                                 m_oAppObject.AppConfig.QuoteNoteConfigs[0].MaxCharactersForGeneralNotes));
                // The cast requires the column at NotesDisplayIndex to be a DataGridTextColumn.
                // The style applies only to the TextBox shown while a cell is being edited.
                System.Windows.Controls.DataGridTextColumn notesColumn = (System.Windows.Controls.DataGridTextColumn)dgResults.ColumnFromDisplayIndex(NotesDisplayIndex);
                notesColumn.EditingElementStyle = oStyle;
            }

            LoadServiceTypes();
            LoadClientsForUser();
        }

        /// <summary>
        /// Search also calls this after filtering. results must not be null, because Count is read
        /// straight away.
        /// </summary>
        public void UpdateSearchResults(DelayedReleaseSearchResultCollection results)
        {

            dgResults.ItemsSource = results;
            m_oResults = results;

            if (m_oResults.Count == 0)
            {
                lblNoResults.Visibility = Visibility.Visible;
            }
            else
            {
                lblNoResults.Visibility = Visibility.Hidden;
            }

        }

        /// <summary>
        /// Builds a single message and shows it once. An empty or missing result set and having
        /// nothing selected are checked in turn, and each rules out the later checks. Missing dates
        /// and missing communities are both gathered. For example, selected Q1 with no date and Q2
        /// with no community list Q1 and then Q2 under their headings, and the method returns
        /// false.
        /// </summary>
        public bool ValidateSelections()
        {
            bool isValid = true;
            string message = string.Empty;

            if (m_oResults == null ||  m_oResults.Count == 0)
            {
                message = "You must search and select quotes before continuing";
                isValid = false;
            }
            else if (m_oResults.Where(x => x.IsSelected == true).Count() == 0)
            {
                message = "You must select at least one record to release";
                isValid = false;
            }
            else
            {
                // Quote numbers are collected one per line, and only for rows that are selected.
                string nullQHValue = string.Empty;
                string nullServiceComm = string.Empty;
                foreach (DelayedReleaseSearchResult oRow in m_oResults)
                {
                    if (oRow.IsSelected)
                    {
                        if (oRow.RequestedDate == null)
                        {
                            nullQHValue += oRow.QuoteNumber + Environment.NewLine;
                        }
                    }

                    if (oRow.IsSelected && oRow.ServiceCommunity == null)
                    {
                        nullServiceComm = nullServiceComm + oRow.QuoteNumber + Environment.NewLine;
                    }
                }
                if (!string.IsNullOrEmpty(nullQHValue))
                {
                    message = "The following quotes are missing a requested date: " + Environment.NewLine + nullQHValue;
                    isValid = false;
                }
                if (!string.IsNullOrEmpty(nullServiceComm))
                {
                    // Appends after any date list. When only communities are missing, the message
                    // begins with a blank line.
                    message = message + Environment.NewLine + "The following quotes are missing a Service Community: " + Environment.NewLine + nullServiceComm;
                    isValid = false;
                }
            }
            if (!string.IsNullOrEmpty(message))
            {
                MessageBox.Show(message, PriroTor.Resources.Strings.DelayedReleaseFormHeader);
            }
            return isValid;
        }

        /// <summary>
        /// Reads SelectedResults, which needs m_oResults to be set, so call this after a search or
        /// reset.
        /// </summary>
        public bool HasQuoteSelected()
        {
            return (SelectedResults.Count > 0);
        }

        public bool IsServiceCommunitySelected()
        {
            return m_sSelectedServiceComm != null ;
        }

        /// <summary>
        /// Built afresh on every read by filtering m_oResults for rows marked IsSelected.
        /// </summary>
        public DelayedReleaseSearchResultCollection SelectedResults
        {
            get
            {
                return new DelayedReleaseSearchResultCollection(m_oResults.Where(x => x.IsSelected == true));
            }
        }

        /// <summary>
        /// IDs follow the order of the grid rows.
        /// </summary>
        public List<Guid> SelectedQuoteIDs
        {
            get
            {
                List<Guid> quoteIDList = new List<Guid>();
                foreach (DelayedReleaseSearchResult oResult in SelectedResults)
                {
                    quoteIDList.Add(oResult.QuoteID);
                }
                return quoteIDList;
            }
        }

        public ServiceTypeSetting ServiceType
        {
            get
            {
                return m_oServiceType;
            }
        }


        /// <summary>
        /// Search stays enabled only while a service type is chosen. ResetForm sets the index to -1
        /// and so disables it again.
        /// </summary>
        void cbServiceType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (this.cbServiceType.SelectedIndex > -1)
            {
                this.btnSearch.IsEnabled = true;
            }
            else
            {
                this.btnSearch.IsEnabled = false;
            }
        }

        void btnSearch_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Cursor = Cursors.Wait;

                DelayedReleaseSearchResultCollection results;

                // Safe to cast, because the button is disabled when nothing is selected.
                ServiceTypeSetting oServiceType = (ServiceTypeSetting)cbServiceType.SelectedValue;
                
                DelayedReleaseSearchParameters oParameters = new DelayedReleaseSearchParameters(oServiceType);
                m_oServiceType = oParameters.ServiceType;
                
                // Index 0 is the blank entry added by LoadClientsForUser, so skipping it and any
                // Guid.Empty means no client filter.
                if (cbClient.SelectedIndex > 0)
                {
                    NameGUID oSelectedClient = (NameGUID)cbClient.SelectedValue;
                    if (oSelectedClient.ID != Guid.Empty)
                    {
                        oParameters.ClientID = oSelectedClient.ID;
                    }
                }

                // Text boxes are passed as they are, including empty strings.
                oParameters.Address = this.tbSoldToAddress.Text;
                oParameters.City = this.tbSoldToCity.Text;
                oParameters.State = this.tbSoldToProvince.Text;
                oParameters.PostalCode = this.tbSoldToPostalCode.Text;
                oParameters.QuoteNum = this.tbQuoteNum.Text;

                RemoteDataAccess oDataAccess = new RemoteDataAccess();

                results = oDataAccess.SearchForServiceCharges(m_oAppObject.AppConfig.SQLServerConnectionString, oParameters);

                //Only return Quotes with remaining Quantity
                if (results.Count > 0)
                {
                    // Collects every returned quote ID so that the available quantities come back
                    // in one call.
                    List<Guid> oQuotesIDs = new List<Guid>();

                    foreach (DelayedReleaseSearchResult oResult in results)
                    {
                        oQuotesIDs.Add(oResult.QuoteID);
                    }

                    // method returns the total available quantity of the best quote line for each of the passed in quotes.
                    Dictionary<Guid, double> oQuoteInfo = oDataAccess.GetQuotesAvailableQuantity(m_oAppObject.AppConfig.SQLServerConnectionString,
                                                                    oQuotesIDs, oParameters.ServiceType.ID, oServiceType.Code);

                    // Walks backwards so that RemoveAt shifts only rows already checked. With five
                    // rows, removing index 3 leaves indices 0 to 2 still to visit. Quotes missing
                    // from the dictionary are kept.
                    for (int i = results.Count - 1 ; i >= 0; i--)
                    {
                        if (oQuoteInfo.ContainsKey(results[i].QuoteID) && oQuoteInfo[results[i].QuoteID] <= 0)
                        {
                            results.RemoveAt(i);
                        }
                    }
                }

                this.UpdateSearchResults(results);
                
                
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // Restores the cursor whether the search succeeded or threw.
                Cursor = Cursors.Arrow;
            }
        }

        /// <summary>
        /// Ticks every row and then raises both events so the host refreshes its state.
        /// </summary>
        void btnSelectAll_Click(object sender, RoutedEventArgs e)
        {
            if (m_oResults != null)
            {
                foreach (DelayedReleaseSearchResult oResult in m_oResults)
                {
                    oResult.IsSelected = true;
                }
                QuoteSelectionChanged();
                ServiceCommunitySelection();
            }
        }

        /// <summary>
        /// Clears every row's selection and raises both events, but m_sSelectedServiceComm keeps
        /// its value.
        /// </summary>
        void btnSelectNone_Click(object sender, RoutedEventArgs e)
        {
            if (m_oResults != null)
            {
                foreach (DelayedReleaseSearchResult oResult in m_oResults)
                {
                    oResult.IsSelected = false;
                }
                QuoteSelectionChanged();
                ServiceCommunitySelection();
            }
        }

        /// <summary>
        /// The requested date and notes can be edited only on selected rows. Other columns are
        /// unaffected.
        /// </summary>
        void dgResults_BeginningEdit(object sender, System.Windows.Controls.DataGridBeginningEditEventArgs e)
        {
            if (e.Column.DisplayIndex == DateRequestedDisplayIndex || e.Column.DisplayIndex == NotesDisplayIndex)
            {
                if (e.Row.Item != null && e.Row.Item is DelayedReleaseSearchResult)
                {
                    DelayedReleaseSearchResult originalRowValue = (DelayedReleaseSearchResult)e.Row.Item;
                    if (!originalRowValue.IsSelected)
                    {
                        e.Cancel = true;
                    }
                }
            }
        }

        void btnClear_Click(object sender, RoutedEventArgs e)
        {
            // Clears the inputs and results without raising either event.
            ResetForm();
        }

        /// <summary>
        /// Fired by each row's checkbox, whose binding has already updated IsSelected.
        /// </summary>
        void chkQuote_Click(object sender, RoutedEventArgs e)
        {
            QuoteSelectionChanged();
            ServiceCommunitySelection();
        }

        /// <summary>
        /// If the call returns null, the existing items are left as they are. Otherwise the list is
        /// rebuilt with a blank Guid.Empty entry first, meaning any client.
        /// </summary>
        private void LoadClientsForUser()
        {
            NameGUIDList lstrClients = this.m_oAppObject.RemoteDataAccessSQL.GetClientsForUser(this.m_oAppObject.User.UserID, this.m_oAppObject.User.Manufacturer, false);

            if (lstrClients != null)
            {
                cbClient.Items.Clear();
                
                NameGUID oEmpty = new NameGUID();
                oEmpty.ID = Guid.Empty;
                oEmpty.Name = string.Empty;
                cbClient.Items.Add(oEmpty);

                foreach (NameGUID oItem in lstrClients)
                {
                    cbClient.Items.Add(oItem);
                }
            }
        }

        private void LoadServiceTypes()
        {
            // Items are ServiceTypeSetting objects, so the combo shows their Name property.
            cbServiceType.DisplayMemberPath = "Name";

            foreach (ServiceTypeSetting oItem in VALDENORCustomConfiguration.ServiceTypeSettings)
            {
                // Only types that are both active and flagged for this form are offered.
                if (oItem.IsActive && oItem.DisplayInDelayedReleaseForm)
                {
                    cbServiceType.Items.Add(oItem);
                }
            }
        }

        /// <summary>
        /// m_oResults becomes an empty collection, so HasQuoteSelected then returns false instead
        /// of reaching a null. The grid is bound to a separate empty collection.
        /// </summary>
        private void ResetForm()
        {
            cbServiceType.SelectedIndex = -1;
            cbClient.SelectedIndex = -1;

            tbSoldToAddress.Text = string.Empty;
            tbSoldToCity.Text = string.Empty;
            tbSoldToProvince.Text = string.Empty;
            tbSoldToPostalCode.Text = string.Empty;
            tbQuoteNum.Text = string.Empty;

            lblNoResults.Visibility = Visibility.Hidden;

            m_oResults = new DelayedReleaseSearchResultCollection();
            dgResults.ItemsSource = new DelayedReleaseSearchResultCollection();
        }

        /// <summary>
        /// Checks for subscribers so that raising the event with no handlers does nothing.
        /// </summary>
        private void QuoteSelectionChanged()
        {
            bool hasSelectedQuote = this.HasQuoteSelected();
            if (this.OnQuoteSelectionChange != null)
                this.OnQuoteSelectionChange(hasSelectedQuote);
        }

        private void ServiceCommunitySelection()
        {
            bool hasCommunitySelected = this.IsServiceCommunitySelected();
            if (this.OnServiceCommunitySelection != null)
                this.OnServiceCommunitySelection(hasCommunitySelected);
        }

        /// <summary>
        /// Each grid row has its own community combo, whose DataContext is that row, so the choice
        /// is written onto the row and also recorded control-wide.
        /// </summary>
        private void cbServiceComm_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox senderControl = (ComboBox)sender;
            if (senderControl.SelectedItem != null)
            {
                ServiceCommunity sc = (ServiceCommunity)senderControl.SelectedItem;
                ((DelayedReleaseSearchResult)(senderControl.DataContext)).ServiceCommunity = sc;
                this.m_sSelectedServiceComm = sc;
                ServiceCommunitySelection();
            }
        }

        /// <summary>
        /// Copies the edited text onto the bound row when the box loses focus, so a value is stored
        /// only after focus moves away.
        /// </summary>
        private void tbQuoteName_lostFocus(object sender, RoutedEventArgs e)
        {
            TextBox senderControl = (TextBox)sender;
            string strNewQuoteName = senderControl.Text.ToString();
             ((DelayedReleaseSearchResult)(senderControl.DataContext)).NewQuoteName = strNewQuoteName;
        }

        /// <summary>
        /// Loads a row's service communities on first opening, when its list is still empty. Later
        /// openings reuse the stored list.
        /// </summary>
        private void cbServiceComm_DropDownOpened(object sender, EventArgs e)
        {
            try
            {
                ComboBox senderControl = (ComboBox)sender;
                DelayedReleaseSearchResult oQuoteInfo = (DelayedReleaseSearchResult)(senderControl.DataContext);

                // Matches the row in m_oResults by QuoteID, because the combo's DataContext is the
                // bound row.
                foreach (DelayedReleaseSearchResult oResult in m_oResults)
                {
                    if (oResult.QuoteID == oQuoteInfo.QuoteID)
                    {
                        if (oResult.ServiceCommunities.Count <= 0)
                        {
                            //Grab the list of Service Communities available for the selected quotes
                            List<ServiceCommunity> oServiceCommunities = RemoteDataAccess.GetServiceCommunities(m_oAppObject.AppConfig.SQLServerConnectionString, oResult.QuoteID);
                            oResult.ServiceCommunities = oServiceCommunities; 
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // Sets the cursor back to the arrow even if the lookup throws.
                Cursor = Cursors.Arrow;
            }

        }
    }
}
