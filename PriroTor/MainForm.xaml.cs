/*
 * Runs a two-page WPF window for the delayed release of quotes. On the search page the user picks
 * quotes; Next locks each one exclusively for the current user, loads its release information and
 * per-line unit counts, and switches to the release page. On the release page, Release asks for
 * confirmation and opens a service-order dialog on a copy of the release data; if that dialog
 * succeeds, the window records the created quote IDs and closes. The quotes this window has locked
 * are held in m_lockedQuotes, and Back, Cancel, a successful release, the Window_Closing handler
 * and a repeated Next all unlock them. The Next and Release buttons are enabled or disabled by
 * selection events that the two child controls raise.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Input;
using ZALDETIA.CommonLibrary;
using ZALDETIA.ApplicationObject;
using AlviLin;
using TelreRex;

namespace PriroTor
{
    public partial class MainForm : System.Windows.Window
    {
        #region Attributes

        private CommonParameters m_oCommonParameters;
        /// <summary>
        /// Set only when the constructor gets non-null parameters. Supplies the SQL connection
        /// string, the remote data access used to lock and unlock quotes, and the user ID those
        /// locks are held under.
        /// </summary>
        private clsApplicationObject m_oAppObject;
        private QuoteReleaseInformationCollection m_oQuoteCollection;
        /// <summary>
        /// Created on first read of IDsOfQuotesCreated and filled only after the service-order
        /// dialog returns true.
        /// </summary>
        private List<Guid> m_lIDsOfQuotesCreated;
        /// <summary>
        /// The quotes this window currently holds locks on. It is null until the first Next, and
        /// quotes that failed to lock are removed from it.
        /// </summary>
        private List<DelayedReleaseSearchResult> m_lockedQuotes;

        #endregion

        #region Events

        #endregion

        #region Constructors

        /// <summary>
        /// The search control is initialised with the application object only when commonParameters
        /// is non-null. The Next button listens to two events, quote selection and
        /// service-community selection, so whichever event fires last decides whether Next is
        /// enabled.
        /// </summary>
        public MainForm(CommonParameters commonParameters)
        {
            InitializeComponent();
            m_oCommonParameters = commonParameters;

            if (commonParameters != null)
            {
                m_oAppObject = commonParameters.AppObject;
                valdenorSearchControl.Initialize(m_oAppObject);
            }

            this.Title = PriroTor.Resources.Strings.DelayedReleaseFormHeader;
            this.valdenorSearchControl.OnQuoteSelectionChange += new SearchControl.QuoteSelectionChange(OnQuoteSelectionChange);
            this.valdenorReleaseControl.OnLineItemSelectionChange += new ReleaseControl.LineItemSelectionChange(OnLineItemSelectionChange);
            this.valdenorSearchControl.OnServiceCommunitySelection += OnServiceCommunitySelection;
        }


        #endregion

        #region Private Properties
        #endregion

        #region Public Properties

        /// <summary>
        /// Never returns null. The list is created on demand, so it reads as empty when no release
        /// has completed.
        /// </summary>
        public List<Guid> IDsOfQuotesCreated
        {
            get
            {
                if (this.m_lIDsOfQuotesCreated == null)
                {
                    this.m_lIDsOfQuotesCreated = new List<Guid>();
                }
                return this.m_lIDsOfQuotesCreated;
            }
        }
        #endregion

        #region Public Methods
        #endregion

        #region Private Methods
        #endregion

        #region  Event Handlers

        /// <summary>
        /// Does nothing unless the search control's ValidateSelections returns true.
        /// </summary>
        private void btnNext_Click(object sender, RoutedEventArgs e)
        {
            if (this.valdenorSearchControl.ValidateSelections())
            {
                string sError = string.Empty;
                bool bChangeControl = false;
                try
                {
                    this.Cursor = Cursors.Wait;
                    var quoteIds = this.valdenorSearchControl.SelectedQuoteIDs;
                    List<DelayedReleaseSearchResult> unlockedQuotes;

                    // Copy the selection before locking so quotes that fail to lock can be
                    // removed. Only the quotes left in this list are unlocked on Back, Cancel,
                    // Close or Release. Quotes still locked by an earlier Next are unlocked first.
                    UnlockAllQuotes(m_lockedQuotes);
                    m_lockedQuotes = this.valdenorSearchControl.SelectedResults.ToList();
                    // If any quote fails to lock, the window stays on the search page and shows
                    // the error. The quotes that did lock stay locked, held in m_lockedQuotes,
                    // until Next, Back, Cancel or Close.
                    if (!LockAllQuotes(this.valdenorSearchControl.SelectedResults, out unlockedQuotes))
                    {
                        // The message lists the display name of each quote that failed to lock,
                        // one per line.
                        StringBuilder sb = new StringBuilder();
                        sb.AppendLine("The following quotes were unable to be locked. They will not be able to be released.");
                        foreach (DelayedReleaseSearchResult dr in unlockedQuotes)
                        {
                            sb.AppendLine(dr.QuoteDisplayName);
                            // The failed quotes leave the tracked list because this window does
                            // not hold their locks, so later unlock calls skip them.
                            m_lockedQuotes.Remove(dr);
                        }
                        sError = sb.ToString();
                    }

                    if (String.IsNullOrEmpty(sError))
                    {
                        // For example, two locked quotes produce "id1,id2": one comma-separated
                        // string of GUIDs, sent in a single query.
                        string sQuoteIds = String.Join(",", Array.ConvertAll(m_lockedQuotes.ToArray(), x => x.QuoteID.ToString()));
                        RemoteDataAccess da = new RemoteDataAccess();
                        // This call uses the service type's ID, while GetUnitsToActivate below
                        // uses its Code.
                        QuoteReleaseInformationCollection infos = da.GetQuoteReleaseInformation(m_oAppObject.AppConfig.SQLServerConnectionString, sQuoteIds, this.valdenorSearchControl.ServiceType.ID);
                        // Each locked search result is matched to its release information by
                        // QuoteID. An info with no matching result keeps the values loaded from
                        // the database.
                        foreach (DelayedReleaseSearchResult drsResult in m_lockedQuotes)
                        {
                            foreach (QuoteReleaseInformation info in infos)
                            {
                                if (drsResult.QuoteID == info.QuoteID)
                                {
                                    foreach (LineItemReleaseInformation li in info.LineItems)
                                    {
                                        Guid masterID = li.LineItemMasterID; //li_id
                                        int childSublines = da.GetUnitsToActivate(this.m_oAppObject.AppConfig.SQLServerConnectionString, info.QuoteID.ToString(), masterID, li.LineItemID, this.valdenorSearchControl.ServiceType.Code);
                                        li.ChildLines = childSublines;
                                        // For example, a ReleaseQuantity of 3 with 4 child
                                        // sublines gives UnitsToActivate = 12.
                                        li.UnitsToActivate = li.ReleaseQuantity * childSublines;
                                    }
                                    info.ServiceCommunity = drsResult.ServiceCommunity;
                                    // NewQuoteName is set only when the name in the search result
                                    // differs from the stored one, so an unchanged name leaves it
                                    // unset.
                                    if (info.QuoteName != drsResult.QuoteName)
                                    {
                                        info.NewQuoteName = drsResult.QuoteName;
                                    }
                                    info.RequestedDate = drsResult.RequestedDate;
                                    info.Note = drsResult.QuoteNotes;
                                    // Stops at the first info whose QuoteID matches this search
                                    // result.
                                    break;
                                }
                            }
                        }
                        this.valdenorReleaseControl.UpdateQuoteInformation(infos);

                        // The page switch is deferred until after the finally block has restored
                        // the cursor.
                        bChangeControl = true;
                    }
                    else
                    {
                        //display any error
                        ZALDETIABox.Show(sError, PriroTor.Resources.Strings.DelayedReleaseFormHeader);
                    }
                }
                catch
                {
                    // On any exception, every selected quote is unlocked before the exception is
                    // rethrown, so the window keeps no locks after a failed load.
                    UnlockAllQuotes(this.valdenorSearchControl.SelectedResults.ToList());
                    throw;
                }
                finally
                {
                    this.Cursor = Cursors.Arrow;
                }

                if (bChangeControl)
                {
                    ChangeControls(true);
                }
            }
        }

        /// <summary>
        /// Releases the locks taken by Next before returning to the search page, so the next Next
        /// starts with no locks held.
        /// </summary>
        private void btnBack_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                this.Cursor = Cursors.Wait;
                UnlockAllQuotes(m_lockedQuotes);
                ChangeControls(false);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                this.Cursor = Cursors.Arrow;
            }
        }

        /// <summary>
        /// Unlocks the tracked quotes first, because closing the window ends this flow.
        /// </summary>
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            UnlockAllQuotes(m_lockedQuotes);
            this.Close();
        }

        private void btnRelease_Click(object sender, RoutedEventArgs e)
        {
            if (this.valdenorReleaseControl.ValidateSelections())
            {
                // Answering No returns to the release page with the locks still held.
                MessageBoxResult res = MessageBox.Show(PriroTor.Resources.Strings.TheReleaseProcessCannotBeStoppedOnceItBeginsDoYouWantTProceedWithTheRelese, PriroTor.Resources.Strings.DelayedReleaseFormHeader, MessageBoxButton.YesNo, MessageBoxImage.Question);
                if (res == MessageBoxResult.No)
                {
                    return;
                }
                

                // The dialog gets a clone, so its changes do not alter the data shown in the
                // release control.
                QuoteReleaseInformationCollection quote = this.valdenorReleaseControl.QuoteInformation.Clone();
                CreateServiceOrderForm fm = new CreateServiceOrderForm(this.m_oCommonParameters, quote, this.valdenorSearchControl.ServiceType);
                fm.ShowDialog();
                // DialogResult is nullable, and only an explicit true counts as success. In any
                // other case this window stays open and keeps its locks.
                if (fm.DialogResult.HasValue && fm.DialogResult.Value)
                {
                    this.IDsOfQuotesCreated.AddRange(fm.IDsOfQuotesCreated);
                    UnlockAllQuotes(m_lockedQuotes);
                    this.Close();
                }
            }
        }

        /// <summary>
        /// Unlocks whatever is still tracked when the window closes.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            UnlockAllQuotes(m_lockedQuotes);
        }

        #endregion
        #region Utilities

        /// <summary>
        /// Passing true shows the release page, and Release is enabled only if a line item is
        /// already selected there. Passing false shows the search page and disables Release.
        /// </summary>
        private void ChangeControls(bool toReleaseControl)
        {
            if (toReleaseControl)
            {
                this.valdenorReleaseControl.Visibility = Visibility.Visible;
                this.valdenorSearchControl.Visibility = Visibility.Hidden;
                this.btnBack.Visibility = Visibility.Visible;
                this.btnNext.Visibility = Visibility.Hidden;
                this.btnRelease.IsEnabled = this.valdenorReleaseControl.HasLineItemSelected();
            }
            else
            {
                this.valdenorReleaseControl.Visibility = Visibility.Hidden;
                this.valdenorSearchControl.Visibility = Visibility.Visible;
                this.btnBack.Visibility = Visibility.Hidden;
                this.btnNext.Visibility = Visibility.Visible;
                this.btnRelease.IsEnabled = false;
            }
            
        }

        /// <summary>
        /// Tries to lock every quote, even after one fails. It returns true only if all of them
        /// locked, and the out list collects the quotes that did not.
        /// </summary>
        private bool LockAllQuotes(DelayedReleaseSearchResultCollection oQuotes, out List<DelayedReleaseSearchResult> unlockedQuotes)
        {
            bool bRes = true;
            unlockedQuotes = new List<DelayedReleaseSearchResult>();
            foreach (DelayedReleaseSearchResult oQuote in oQuotes)
            {
                if (m_oAppObject.RemoteDataAccessSQL.LockQuoteExclusive(oQuote.QuoteID, m_oAppObject.User.UserID) == false)
                {
                    bRes = false;
                    unlockedQuotes.Add(oQuote);
                }
            }
            return bRes;
        }

        /// <summary>
        /// A null or empty list is ignored. Otherwise each quote is unlocked under the current
        /// user's ID.
        /// </summary>
        private void UnlockAllQuotes(List<DelayedReleaseSearchResult> quotesToUnlock)
        {
            if (null != quotesToUnlock && quotesToUnlock.Count > 0)
            {
                foreach (DelayedReleaseSearchResult oQuote in quotesToUnlock)
                {
                    m_oAppObject.RemoteDataAccessSQL.UnlockQuote(oQuote.QuoteID, m_oAppObject.User.UserID);
                }
            }
        }

        #endregion

        #region  Event Handler
        /// <summary>
        /// Raised by the search control when its quote selection changes.
        /// </summary>
        private void OnQuoteSelectionChange(bool hasQuoteSelected)
        {
           this. btnNext.IsEnabled = hasQuoteSelected;
        }

        /// <summary>
        /// Raised by the release control, so Release follows whether any line item is selected.
        /// </summary>
        private void OnLineItemSelectionChange(bool hasLineItemSelected)
        {
            this.btnRelease.IsEnabled = hasLineItemSelected;
        }

        /// <summary>
        /// Writes to the same Next button as OnQuoteSelectionChange, so whichever of the two events
        /// fires last sets its state.
        /// </summary>
        private void OnServiceCommunitySelection(bool IsServiceCommSelected)
        {
            this.btnNext.IsEnabled = IsServiceCommSelected;
        }
        #endregion

    }
}
