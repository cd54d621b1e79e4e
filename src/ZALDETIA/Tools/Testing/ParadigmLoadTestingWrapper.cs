/*
 * Drives the quoting application's data layer from test code. Each instance builds an application
 * object and an authenticator from an install path. After AuthenticateUser succeeds, Initialize
 * chooses local or remote SQL data access and creates the SimpleQuoteOperations object that
 * loading and saving depend on. Most public methods first check the authenticated flag, then
 * report their outcome as a bool, null or Guid.Empty, and put the error text in LastErrorMessage.
 * Save, order and book share m_alHashCodes, which GetServerInfo refreshes before each server call,
 * and m_sXmlMessage, which receives the server's XML reply. Throughout, the shown code treats
 * ReturnCodes.DataAccessError as the success result.
 */
#region Using Directives

using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Xml;

using ZALDETIA.ApplicationConfiguration;
using ZALDETIA.ApplicationObject;
using ZALDETIA.Authenticate;
using ZALDETIA.AutoloaderLib;
using ZALDETIA.CallOldParadigm;
using ZALDETIA.CommonLibrary;
using ZALDETIA.CommonLibrary.AdvancedSearch;
using ZALDETIA.CommonLibrary.Quotation;
using ZALDETIA.IDataAccess;
using ZALDETIA.ParadigmPlus;
using ZALDETIA.ParadigmPlus.ZALDETIAMessageDataAccess;
using ZALDETIA.ParadigmPlus.ProgrammingPoints;
using ZALDETIA.ParadigmPlus.WebCommon;
using ZALDETIA.ParadigmPlus.WebCommon.Encryption;
using ZALDETIA.User;
#endregion

namespace ZALDETIA.Tools.Testing
{
	/// Wrapper used to wrap the methods in the DLL for LoadTesting
	public class ParadigmLoadTestingWrapper
	{
		#region Members
		/// <summary>
		/// Set only by AuthenticateUser. The guarded methods refuse to run while it is false, which
		/// also keeps them from reaching m_oSQO before Initialize has created it.
		/// </summary>
		private bool m_bUserAuthenticated = false;
		/// <summary>
		/// When derived from the assembly location this has no trailing backslash, but a
		/// caller-supplied path is kept as given, which is why the configurator path code checks
		/// the final character before appending.
		/// </summary>
		private string m_sAppPath;
		private string m_sLastError;
		/// <summary>
		/// Stays -1 until AutoloaderTesting launches the executable and records its exit code.
		/// </summary>
		private int m_iExitCode;
		/// <summary>
		/// Filled through a ref argument by the save, order and book calls with the server's XML
		/// reply. The public save, order, book and email methods empty it on entry so an earlier
		/// reply is not read as the current one.
		/// </summary>
		private string m_sXmlMessage;
		/// <summary>
		/// Hash codes fetched by GetServerInfo for the quote about to be sent. They are passed to
		/// SaveQuote, DoOrder and DoBooking, so the list has to be refreshed for that same quote
		/// just before each of those calls.
		/// </summary>
		private LineItemMasterHashCodeList m_alHashCodes;
		private clsApplicationObject m_oAppObject;
		private clsAuthenticate m_oAuthenticate;
		private clsUser m_oUser;
		/// <summary>
		/// Status of the latest save or order sent to the server. The server helpers reset it to
		/// DataAccessError, this code's success value, before each attempt.
		/// </summary>
		private ReturnCodes m_rcStatus;
		private SimpleQuoteOperations m_oSQO;
		/// <summary>
		/// Folder that MyResolveEventHandler probes for configurator DLLs. UpdateLineItemsPK and
		/// UpdateLineForCopy set it to the app path plus the configurator's WorkingPath.
		/// </summary>
		private string m_sPKOverridePath;
		/// <summary>
		/// Constructor setting that OrderQuote and ContractQuote pass on as their SkipLocalSave
		/// argument. Public SaveQuote callers supply their own value instead.
		/// </summary>
		private bool m_bSkipSaveLocal;
		/// <summary>
		/// Filled on first use by UpdateLineForCopy and kept afterwards. Only element zero is read.
		/// </summary>
		private ConfiguratorStructList m_alConfigurators;
		/// <summary>
		/// Exclusion list built by QuoteSearch in the form ('id1','id2' with the closing
		/// parenthesis missing. The where clause adds that parenthesis, so each search skips every
		/// quote this instance has already returned.
		/// </summary>
		private string m_sQuoteSearchList;

		private const string BOOK_ERROR = "Error booking quote:";
		private const string NULL_QUOTE_ERROR = "Quote is null";
		private const string CONTRACT_USER_ERROR = "Quote cannot be contracted until the user has been authenticated";
		private const string BOOK_USER_ERROR = "Quote cannot be booked until the user has been authenticated";
		private const string UPDATE_PK_USER_ERROR = "Quote PK cannot be updated until the user has been authenticated";
		private const string QUOTE_NUM_ERROR = "Quote number is invalid";
		private const string QUOTE_IMPORT_USER_ERROR = "Quote cannot be imported until the user has been authenticate";
		private const string QUOTE_IMPORT_ERROR = "Error importing quote:";
		private const string QUOTE_ID_ERROR = "Quote ID is invalid";
		private const string QUOTE_ID_NOT_FOUND_ERROR = "Quote ID could not be found.";
		private const string QUOTE_IMPORT_FAIL_ERROR = "Quote failed to import: ";
		private const string QUOTE_LOCKED_ERROR = "IsQuoteLocked failed";
		private const string QUOTE_LOCKED_USER_ERROR = "Cannot check for locked quote until user has been authenticated";
		private const string QUOTE_UNLOCK_ERROR = "UnlockQuote failed";
		private const string QUOTE_UNLOCK_USER_ERROR = "Cannot unlock quote until user has been autheticated";
		#endregion

		#region Constructors
		/// Constructor
		/// <param name="AppPath"> path to find all necessary components for using the wrapper </param>
		/// <param name="SkipSaveLocal"> Set true to skip a save to the LocalDataAccess database, save to the remote only </param>
		public ParadigmLoadTestingWrapper(string AppPath, bool SkipSaveLocal)
		{
			//Set initial values not set globally
			m_bUserAuthenticated = false;
			m_sXmlMessage = "";
			m_sLastError = "";
			m_iExitCode = -1;
			m_bSkipSaveLocal = SkipSaveLocal;

			//Set up all the necessary variables to allow the wrapper to run
			if (AppPath != null && AppPath.Length > 0)
			{
				m_sAppPath = AppPath;
			}
			else
			{
				// With no path given, the folder of this assembly is used. For X:\Bin\Tool.dll,
				// LastIndexOf finds the final backslash and Substring keeps X:\Bin, with no
				// trailing separator.
				m_sAppPath = typeof(ParadigmLoadTestingWrapper).Assembly.Location;
				m_sAppPath = m_sAppPath.Substring(0, m_sAppPath.LastIndexOf("\\"));
			}
			// The application object owns the configuration, the user and all data access objects.
			// The programming points and the authenticator are built from it, so it must exist
			// first; the programming points get the path with a backslash appended.
			m_oAppObject = new clsApplicationObject(m_sAppPath);
			AProgrammingPoints pp = ProgrammingPointsHelper.CreateProgrammingPoints(m_oAppObject.AppConfig, m_sAppPath + "\\");
			m_oAuthenticate = new clsAuthenticate(m_oAppObject.RemoteDataAccess, m_oAppObject.LocalDataAccess,
				m_oAppObject.AppConfig, m_oAppObject.RemoteDataAccessSQL, m_oAppObject, pp);
			m_oUser = m_oAppObject.User;
			// These are assigned on the clsQuotation type, not on an instance. They therefore
			// apply to every quotation in the process, and the most recently constructed wrapper's
			// configuration wins.
			clsQuotation.LineNumberSeed = m_oAppObject.AppConfig.LineNumberSeed;
			clsQuotation.UniqueMinorLineNumber = m_oAppObject.AppConfig.UniqueMinorLineNumber;
			clsQuotation.LineNumberStart = m_oAppObject.AppConfig.LineItemStartNumber;
			clsQuotation.EnablePOFunctionality = m_oAppObject.AppConfig.EnablePOFunctionality;
			m_rcStatus = ReturnCodes.DataAccessError;
		}
		#endregion Constructors

		#region Properties
		/// Exposes whether the user has been authenticated
		public bool IsUserAuthenticated
		{
			get { return m_bUserAuthenticated; }
		}

		/// Exposes the LastError if one occurs
		public string LastErrorMessage
		{
			get { return m_sLastError; }
		}

		/// Exposes the ExitCode
		public int ExitCode
		{
			get { return m_iExitCode; }
		}

		/// Exposes the AppConfig Serialized
		public string AppConfigSerialized
		{
			get
			{
				if (m_oAppObject != null && m_oAppObject.AppConfig != null)
				{
					// Returns an empty string rather than null when the app object or its
					// configuration is missing.
					return m_oAppObject.AppConfig.GetSerialization();
				}
				else
				{
					return "";
				}
			}
		}

		/// Exposes the AppConfig
		public clsApplicationConfiguration AppConfig
		{
			get
			{
				if (m_oAppObject != null)
				{
					return m_oAppObject.AppConfig;
				}
				else
				{
					return null;
				}
			}
		}

		/// Exposes the AppObject
		public clsApplicationObject AppObject
		{
			get
			{
				return m_oAppObject;
			}
		}
		#endregion Properties

		#region Public Methods
		/// Authenticates the User and Initializes the entire application
		/// <param name="Username"> username of the user for authentication </param>
		/// <param name="Password"> password of the user for authentication </param>
		/// <returns> success or failure of the authentication </returns>
		public bool AuthenticateUser(string Username, string Password)
		{
			LoginStatus Status;
			m_sLastError = string.Empty;
			try
			{
				// Both credentials pass through SQLHelper.MakeSQLStatementSafeNoQuotes before
				// reaching the authenticator, so the user object keeps the processed form.
				// LocalMode is cleared on every attempt.
				m_oUser.UserName = SQLHelper.MakeSQLStatementSafeNoQuotes(Username);
				m_oUser.Password = SQLHelper.MakeSQLStatementSafeNoQuotes(Password);
				m_oUser.LocalMode = false;

				Status = m_oAuthenticate.AuthenticateUser(m_oUser, null, AuthApplications.ParadigmPlus);

				// A normal success and a local-mode success both count. Initialize runs before the
				// flag is set, so if it throws, the catch records the error and the method returns
				// whatever value the flag held before.
				if (Status == LoginStatus.Success || Status == LoginStatus.LocalModeSuccess)
				{
					Initialize();
					m_bUserAuthenticated = true;
				}
				else
				{
					m_bUserAuthenticated = false;
					m_sLastError = "Authentication failed: " + Status.ToString();
				}
			}
			catch (Exception oException)
			{
				m_sLastError = CreateErrorMessage(oException, "Error authenticating and initializing user:");
			}
			return m_bUserAuthenticated;
		}

		/// Handles all initialization after the user has been authenticated
		private void Initialize()
		{
			// Stores on the app object the current version of the machine configurator. The lookup
			// goes through local data access, even for manufacturer users.
			m_oAppObject.VersionIDNoAppDomain = m_oAppObject.LocalDataAccess.GetCurrentVersionID(
				m_oAppObject.LocalDataAccess.GetConfiguratorID(ConfiguratorTypes.Machine));

			// Users whose security XML passes the ImportAllQuotes check get every quote for the
			// client, not only open ones.
			if (UserSecurityParser.ValidateSecurity(m_oAppObject.User.SecurityXML, "ImportAllQuotes"))
			{
				//set this flag to true so we can pull all quotes, not just open quotes
				m_oAppObject.LocalDataAccess.ViewAllQuotesForClient = true;
			}

			m_oAppObject.LocalDataAccess.OverridePathForLoadTesting(m_sAppPath);

			// Manufacturer users work against remote SQL: DataAccess becomes RemoteDataAccessSQL
			// and line item masters read unit configurations through the SQL Server connection
			// string. Other users get LocalDataAccess and the local user database. DataAccess is
			// what LoadQuote, ImportQuote and UnlockQuote use to resolve quote numbers and to
			// unlock.
			if (m_oUser.Manufacturer)
			{
				m_oAppObject.CreateRemoteDataAccessSQL(true);
				m_oAppObject.DataAccess = m_oAppObject.RemoteDataAccessSQL;
				//Even though the factory doesn't use local access, it still needs a RemoteUnitConfigurationDataAccess object.
				clsLineItemMaster.UnitConfigurationDataAccess = new RemoteUnitConfigurationDataAccess();
				clsLineItemMaster.UnitConfigurationDataAccess.DatabaseLocation = m_oAppObject.AppConfig.SQLServerConnectionString;
				clsLineItemMaster.UnitConfigurationDataAccess.EnablePOFunctionality = m_oAppObject.AppConfig.EnablePOFunctionality;
			}
			else
			{
				m_oAppObject.DataAccess = m_oAppObject.LocalDataAccess;
				clsLineItemMaster.UnitConfigurationDataAccess = new LocalUnitConfigurationDataAccess();
				clsLineItemMaster.UnitConfigurationDataAccess.DatabaseLocation = m_oAppObject.AppConfig.LocalUserDatabase;
			}

			// Every SimpleQuoteOperations call in this class goes through this object, which
			// exists only after a successful authentication. Pop-ups are disabled so its
			// operations run without dialogs.
			m_oSQO = new SimpleQuoteOperations(m_oAppObject);
			m_oSQO.DisablePopUps = true;
		}

		/// Looks up the quote number and loads the quote with the ID found
		public clsQuotation LoadQuote(string QuoteNumber)
		{
			m_sLastError = string.Empty;
			if (!m_bUserAuthenticated)
			{
				m_sLastError = "Quote cannot be loaded until the user has been authenticated.";
				return null;
			}
			// Null, empty and whitespace-only numbers are all rejected before any lookup.
			if (QuoteNumber == null || QuoteNumber.Trim().Length < 1)
			{
				m_sLastError = "Quote number is not valid.";
				return null;
			}
			try
			{
				// The number is resolved through the DataAccess chosen in Initialize, and
				// Guid.Empty means no match. A found ID goes to the Guid overload, which clears
				// and sets m_sLastError itself.
				Guid gQuoteID = m_oAppObject.DataAccess.GetQuoteID(QuoteNumber);
				if (gQuoteID != Guid.Empty)
				{
					return LoadQuote(gQuoteID);
				}
				else
				{
					m_sLastError = QUOTE_ID_NOT_FOUND_ERROR;
					return null;
				}
			}
			catch (Exception ex)
			{
				m_sLastError = CreateErrorMessage(ex, "Error searching for quote:");
				return null;
			}
		}

		/// Loads the quote using the QuoteID
		public clsQuotation LoadQuote(Guid QuoteID)
		{
			m_sLastError = string.Empty;
			if (!m_bUserAuthenticated)
			{
				m_sLastError = "Quote cannot be loaded until the user has been authenticated.";
				return null;
			}
			Guid gOrigQuoteID = Guid.Empty;
			// An empty ID is rejected before any database call.
			if (gOrigQuoteID.Equals(QuoteID))
			{
				m_sLastError = "QuoteID is not valid.";
				return null;
			}
			try
			{
				clsQuotation oQuote = new clsQuotation();
				// The quote is filled through the ref argument. On failure, the operations
				// object's error text is passed on and null is returned.
				if (m_oSQO.LoadQuote(QuoteID, ref oQuote, true, false, m_oAppObject.AppConfig.ApplicationName, false))
				{
					return oQuote;
				}
				else
				{
					m_sLastError = m_oSQO.LastErrorMessage;
					return null;
				}
			}
			catch (Exception ex)
			{
				m_sLastError = CreateErrorMessage(ex, "Error loading quote:");
				return null;
			}
		}

		/// Method to copy a quote object by passing in another quote object
		public clsQuotation CopyQuote(clsQuotation OriginalQuote)
		{
			m_sLastError = string.Empty;
			try
			{
				if (OriginalQuote != null)
				{
					clsQuotation oClone = new clsQuotation();
					// SmartClone's result replaces the empty quotation made above, so only the
					// clone is returned. ResetFieldsForCopy then runs on that clone.
					oClone = OriginalQuote.SmartClone(true, false, null, null, true, true, true, true);
					oClone.ResetFieldsForCopy();
					// Each line item from GetAllLineItems has its work order number reset.
					// SetLineItemPOID then gives it and its nested items fresh PO line item IDs,
					// so the copy does not reuse the original's PO line IDs.
					foreach (clsLineItemMaster oLIM in oClone.LineItemMasters)
					{
						foreach (clsLineItem oLI in oLIM.GetAllLineItems())
						{
							oLI.ResetWorkOrderNumber();
							SetLineItemPOID(oLI);
						}
					}
					return oClone;
				}
				else
				{
					m_sLastError = "This quote cannot be copied because it has not been initialized.";
					return null;
				}
			}
			catch (Exception ex)
			{
				m_sLastError = CreateErrorMessage(ex, "Error copying quote:");
				return null;
			}
		}

		/// Saves the quote to the server and locally
		public bool SaveQuote(clsQuotation QuoteToSave, bool SkipLocalSave)
		{
			m_sLastError = "";
			m_sXmlMessage = "";
			if (!m_bUserAuthenticated) { m_sLastError = "This quote cannot be saved until a user has been authenticated."; return false; }
			if (QuoteToSave == null) { m_sLastError = "This quote cannot be saved because it has not been initialized."; return false; }
			// Public saves always request the server step. The private overload then decides from
			// SkipLocalSave and the user type what happens locally.
			return SaveQuote(true, QuoteToSave, SkipLocalSave);
		}

		/// Helper method to do the actual work of saving the quote
		private bool SaveQuote(bool SaveToServer, clsQuotation QuoteToSave, bool SkipLocalSave)
		{
			bool bSuccess = true;
			try
			{

				// Worked cases. With SkipLocalSave false, the full SimpleQuoteOperations save
				// always runs. With SkipLocalSave true, it still runs for a manufacturer saving to
				// the server. In every other case only UpdatePricesBeforeSave is called.
				if (!SkipLocalSave || (m_oUser.Manufacturer && SaveToServer))
				{
					bSuccess = m_oSQO.SaveQuote(QuoteToSave, false, true, true);
				}
				else
				{
					SimpleQuoteOperations.UpdatePricesBeforeSave(QuoteToSave, m_oAppObject);
				}

				// OrderQuote passes SaveToServer as false, so it lands in the else branch and
				// returns bSuccess; its server step happens separately in OrderQuoteToServer.
				if (bSuccess && SaveToServer)
				{
					// A non-manufacturer with no server connection skips the upload but still
					// returns true. After a successful upload, the local dirty bit is set to
					// Clean, but only if the local copy was saved.
					if ((m_oUser.Manufacturer == false) &&
						(m_oAppObject.RemoteDataAccess.HaveServerConnection(m_oAppObject.AppConfig.SecureService)))
					{
						if (SaveQuoteToServer(QuoteToSave))
						{
							if (!SkipLocalSave)
							{
								m_oAppObject.LocalDataAccess.UpdateQuoteDirtyBit(QuoteToSave.QuotationID,
									LocalQuoteDirtyBit.Clean);
							}
						}
						else
						{
							return false;
						}
					}
					// A manufacturer save instead records the quote against the user's machine ID
					// and user ID with the current time.
					if ((m_oUser.Manufacturer == true) && (m_oAppObject.RemoteDataAccessSQL != null))
					{
						m_oAppObject.RemoteDataAccessSQL.AddQuoteToUserAndMachine(QuoteToSave.QuotationID,
							DateTime.Now, m_oAppObject.User.MachineID, m_oAppObject.User.UserID);
					}
					return true;
				}
				else
				{
					if (!bSuccess)
					{
						m_sLastError = "Error saving quote: ";
						if (m_oSQO != null && !string.IsNullOrEmpty(m_oSQO.LastErrorMessage))
							m_sLastError += m_oSQO.LastErrorMessage;
						m_sLastError += Environment.NewLine;
					}
					return bSuccess;
				}
			}
			catch (Exception ex)
			{
				m_sLastError = CreateErrorMessage(ex, "Error saving quote:");
				return false;
			}
		}

		/// Helper method to do the saving of the quote to the server
		private bool SaveQuoteToServer(clsQuotation QuoteToSave)
		{
			bool bSuccess = true;
			m_rcStatus = ReturnCodes.DataAccessError;

			// Refreshes m_alHashCodes for this quote before the upload. A failure there only sets
			// m_sLastError and the save goes ahead.
			GetServerInfo(QuoteToSave);

			if (m_rcStatus != ReturnCodes.ProgrammingError)
			{
				try
				{
					m_rcStatus = m_oAppObject.RemoteDataAccess.SaveQuote(QuoteToSave, ref m_sXmlMessage, m_alHashCodes, false);
				}
				catch (Exception ex)
				{
					bSuccess = false;
					m_rcStatus = ReturnCodes.ProgrammingError;
					// The exception's text is recorded only when no XML reply arrived. When a
					// reply exists, the failure branch below shows it instead.
					if (m_sXmlMessage == null || m_sXmlMessage.Length == 0)
					{
						m_sLastError = CreateErrorMessage(ex, "Error saving quote to the server:");
					}
				}
				// On the success code, the reply is run through ProcessMessageDisplay, and a
				// non-empty result counts as success. In that case the reply's user quote number
				// and last server update are copied onto the quote, provided the number is
				// present. An empty result counts as failure.
				if (m_rcStatus == ReturnCodes.DataAccessError)
				{
					try
					{
						String sErrorMessage = Messages.ProcessMessageDisplay(m_sXmlMessage);
						if (sErrorMessage != null && sErrorMessage.Length > 0)
						{
							QuoteData oUserQuoteData = Messages.FillQuoteData(m_sXmlMessage);
							if (oUserQuoteData.UserQuoteNumber != null && oUserQuoteData.UserQuoteNumber.Length > 0)
							{
								QuoteToSave.UserQuoteNumber = oUserQuoteData.UserQuoteNumber;
								QuoteToSave.LastServerUpdate = oUserQuoteData.LastServerUpdate;
							}
							bSuccess = true;
						}
						else
						{
							bSuccess = false;
							m_sLastError = "Error saving quote to the server. Please ensure your network is operating properly.";
							if (m_sXmlMessage != null && m_sXmlMessage.Length > 0)
							{
								m_sLastError = Messages.ProcessMessageDisplay(m_sXmlMessage);
							}
						}
					}
					catch (Exception ex)
					{
						bSuccess = false;
						m_sLastError = CreateErrorMessage(ex, "Error saving quote to the server:");
					}
				}
				else
				{
					// Any other return code, including ProgrammingError set after an exception, is
					// a failure. The reply's display text becomes the error whenever a reply
					// exists.
					bSuccess = false;
					if (m_sXmlMessage != null && m_sXmlMessage.Length > 0)
					{
						m_sLastError = Messages.ProcessMessageDisplay(m_sXmlMessage);
					}
				}
			}
			else
			{
				bSuccess = false;
			}
			return bSuccess;
		}

		/// Send email report of a quote
		public bool SendEmailMessage(clsQuotation quote, string toEmailAddress, string fromEmailAddress)
		{
			m_sLastError = "";
			m_sXmlMessage = "";
			if (!m_bUserAuthenticated) { m_sLastError = "This quote cannot be ordered until a user has been authenticated."; return false; }
			if (quote == null) { m_sLastError = "This quote cannot be put onto the email queue because it has not been initialized."; return false; }

			try
			{
				string error_message = string.Empty;
				// Requests a report email for the quote with fixed subject and body texts.
				// DataAccessError means success; any other code returns false with the error text
				// the call filled in.
				if (m_oAppObject.RemoteDataAccess.SendReportEmail(quote.QuotationID,
					 "Stress Test", toEmailAddress, fromEmailAddress, "Stress Test Content",
					 "report", "", m_oUser.UserID,
					 ref error_message) == ReturnCodes.DataAccessError)
				{
					return (true);
				}
				else
				{
					m_sLastError = error_message;
					return (false);
				}
			}
			catch (Exception ex)
			{
				// The exception text is the message and source joined with no separator, unlike
				// CreateErrorMessage.
				m_sLastError = ex.Message + ex.Source;
				return (false);
			}
		}

		/// Orders a quote both locally and on the server
		public bool OrderQuote(clsQuotation QuoteToOrder)
		{
			m_sLastError = "";
			m_sXmlMessage = "";
			if (!m_bUserAuthenticated) { m_sLastError = "This quote cannot be ordered until a user has been authenticated."; return false; }
			if (QuoteToOrder == null) { m_sLastError = "This quote cannot be ordered because it has not been initialized."; return false; }

			// The expiration date, 360 days from today, has to be set before
			// GenerateXMLCertificate runs, because the certificate contains that date.
			QuoteToOrder.ExpirationDate = DateTime.Today.AddDays(360);
			QuoteToOrder.XMLCertificate = GenerateXMLCertificate(QuoteToOrder);
			QuoteToOrder.OrderDate = DateTime.Today;
			// The quote is first saved without the server step, using the constructor's skip
			// setting. Because of &&, the order reaches the server only if that save succeeds.
			return SaveQuote(false, QuoteToOrder, m_bSkipSaveLocal) && OrderQuoteToServer(QuoteToOrder);
		}

		/// Helper method to do the actual order of the quote to the server
		private bool OrderQuoteToServer(clsQuotation QuoteToOrder)
		{
			bool bSuccess = true;
			m_rcStatus = ReturnCodes.DataAccessError;
			// As in SaveQuoteToServer, the hash code list is refreshed for this quote right before
			// DoOrder receives it.
			GetServerInfo(QuoteToOrder);
			if (m_rcStatus != ReturnCodes.ProgrammingError)
			{
				try
				{
					m_rcStatus = m_oAppObject.RemoteDataAccess.DoOrder(QuoteToOrder, ref m_sXmlMessage, m_alHashCodes,
						Guid.Empty, false);
				}
				catch (Exception ex)
				{
					bSuccess = false;
					m_rcStatus = ReturnCodes.ProgrammingError;
					if (m_sXmlMessage == null || m_sXmlMessage.Length == 0)
					{
						m_sLastError = CreateErrorMessage(ex, "Error saving quote to the server:");
					}
				}
				// On the success code, the reply is first handed to a Messages processor built
				// from local and thread data access. Only if that reports success is the display
				// text checked. A non-empty text marks the order successful and, for manufacturer
				// users, sets the quote's status to Ordered in remote SQL.
				if (m_rcStatus == ReturnCodes.DataAccessError)
				{
					try
					{
						// Implement the ZALDETIA messaging system
						Messages oMessages = new Messages(m_oAppObject.LocalDataAccess,
						m_oAppObject.ThreadDataAccess, QuoteToOrder, m_oAppObject.AppConfig, m_oAppObject.User);
						Message oMessage = new Message();
						oMessage.MessageText = m_sXmlMessage;

						//This isn't really used, so won't worry about it.
						bool bSaveMessageForOtherPeers = false;

						bSuccess = oMessages.ProcessMessage(oMessage, ref bSaveMessageForOtherPeers);

						// Continue processing the quote order if the messaging system find no errors.
						if (bSuccess)
						{
							string sErrorMessage = ZALDETIA.ParadigmPlus.ZALDETIAMessageDataAccess.Messages.ProcessMessageDisplay(m_sXmlMessage);
							if (sErrorMessage != null && sErrorMessage.Length > 0)
							{
								if (m_oAppObject.User.Manufacturer)
								{
									m_oAppObject.RemoteDataAccessSQL.UpdateQuoteStatus(QuoteToOrder.QuotationID,
										QuoteStatus.Ordered);
								}
								bSuccess = true;
							}
							else
							{
								bSuccess = false;
								m_sLastError = "General error ordering quote. Please ensure your network is operating properly.";
								if (m_sXmlMessage != null && m_sXmlMessage.Length > 0)
								{
									m_sLastError = Messages.ProcessMessageDisplay(m_sXmlMessage);
								}
							}
						}
						else
						{
							bSuccess = false;
							m_sLastError = "General error ordering quote. Please ensure your network is operating properly.";
							if (m_sXmlMessage != null && m_sXmlMessage.Length > 0)
							{
								m_sLastError = Messages.ProcessMessageDisplay(m_sXmlMessage);
							}
						}

						oMessages.Dispose();
					}
					catch (Exception ex)
					{
						bSuccess = false;
						m_rcStatus = ReturnCodes.ProgrammingError;
						m_sLastError = CreateErrorMessage(ex, "Error ordering quote:");
					}
				}
				else
				{
					bSuccess = false;
					m_sLastError = "General error ordering quote. Please ensure your network is operating properly.";
					if (m_sXmlMessage != null && m_sXmlMessage.Length > 0)
					{
						m_sLastError = Messages.ProcessMessageDisplay(m_sXmlMessage);
					}
				}
			}
			else
			{
				return false;
			}
			return bSuccess;
		}

		/// Changes the hash code of every line item master on the quote
		public bool ChangeHashCode(clsQuotation QuoteToAlter)
		{
			bool bSuccess = true;
			m_sLastError = string.Empty;
			if (QuoteToAlter != null)
			{
				// Enumerates the quote's line item masters directly. The first null entry or
				// failed change stops the loop and returns false, leaving earlier masters already
				// changed. A quote with no masters returns true.
				foreach (clsLineItemMaster oLIM in QuoteToAlter)
				{
					if (oLIM == null || !ChangeHashCode(oLIM, QuoteToAlter))
					{
						bSuccess = false;
						break;
					}
				}
			}
			else
			{
				m_sLastError = "The hash code cannot be altered because the current quote has not been initialized.";
				bSuccess = false;
			}
			return bSuccess;
		}

		/// Changes the line item master's hash code
		public bool ChangeHashCode(clsLineItemMaster LIMToAlter, clsQuotation QuoteToAlter)
		{
			bool bSuccess = true;
			m_sLastError = string.Empty;
			try
			{
				// LoadXml throws on malformed unit configuration XML, and that exception becomes
				// the false result here.
				UpdateUnitConfiguration(LIMToAlter, QuoteToAlter);

			}
			catch (Exception ex)
			{
				bSuccess = false;
				m_sLastError = this.CreateErrorMessage(ex, "Error altering the line item master hash code:");
			}
			return bSuccess;
		}

		/// Updates the line item master's unit configuration
		private void UpdateUnitConfiguration(clsLineItemMaster oLIM, clsQuotation QuoteToAlter)
		{
			m_sLastError = string.Empty;
			// Masters without a unit configuration are left unchanged, and callers see this as
			// success.
			if (oLIM != null && oLIM.UnitConfiguration != null && oLIM.UnitConfiguration.Length > 0)
			{
				string tmpString = oLIM.UnitConfiguration;
				XmlDocument oDoc = new XmlDocument();
				oDoc.LoadXml(tmpString);
				// Appends a TestElement with a new GUID attribute under the root, so the text
				// differs on every call. For example, <Unit/> becomes <Unit><TestElement
				// TestAttribute="new guid" /></Unit>. The hash is then recomputed with the quote's
				// hash type version, and the check digit is set to the new text's length.
				XmlElement oElement = oDoc.CreateElement("TestElement");
				oElement.SetAttribute("TestAttribute", Guid.NewGuid().ToString());
				oDoc.DocumentElement.AppendChild(oElement);
				tmpString = oDoc.InnerXml;

				oLIM.UnitConfiguration = tmpString;
				oLIM.UnitConfigurationHashCode = Hash.CalculateQuoteHashAsText(oLIM.UnitConfiguration,
					QuoteHashCodeType.ZALDETIAWeb, QuoteToAlter.HashCodeTypeVersion);
				oLIM.UnitConfigurationHashCheckDigit = oLIM.UnitConfiguration.Length;
			}
		}

		/// Updates all line item masters on a quote in their part, previous, and
		/// customer prices
		public bool UpdateLineItemsPK(string QuoteNumber)
		{
			m_sLastError = string.Empty;
			if (!m_bUserAuthenticated) { m_sLastError = UPDATE_PK_USER_ERROR; return false; }
			if (QuoteNumber == null || QuoteNumber == string.Empty) { m_sLastError = QUOTE_NUM_ERROR; return false; }
			// A failed load yields null, which the overload below reports as NULL_QUOTE_ERROR,
			// replacing the load's own message.
			clsQuotation oQuote = LoadQuote(QuoteNumber);
			return UpdateLineItemsPK(oQuote);
		}

		/// Updates all line item masters on a quote in their part, previous, and
		/// customer prices
		public bool UpdateLineItemsPK(clsQuotation Quote)
		{
			AppDomain domain = null;
			m_sLastError = string.Empty;
			if (!m_bUserAuthenticated) { m_sLastError = UPDATE_PK_USER_ERROR; return false; }
			if (Quote == null) { m_sLastError = NULL_QUOTE_ERROR; return false; }

			try
			{
				// Only the first configurator returned is used. An empty list throws, and the
				// catch reports it.
				ConfiguratorStruct cs = m_oAppObject.LocalDataAccess.GetAllConfigurators(true)[0];

				domain = AppDomain.CurrentDomain;
				// While repricing runs, assemblies that fail to resolve are loaded from
				// m_sPKOverridePath. The finally block detaches the handler whenever it was
				// attached.
				domain.AssemblyResolve += new ResolveEventHandler(MyResolveEventHandler);
				CallConfigurator oCallConfigurator = new CallConfigurator(cs, m_oAppObject, Quote, null);

				// For an app path of X:\Bin and a WorkingPath of Cfg, the missing backslash is
				// added and the result is X:\Bin\Cfg.
				string sConfiguratorPath = m_sAppPath;
				if (m_sAppPath[m_sAppPath.Length - 1] != '\\')
				{
					sConfiguratorPath = sConfiguratorPath + "\\";
				}
				sConfiguratorPath = sConfiguratorPath + cs.WorkingPath;
				m_sPKOverridePath = sConfiguratorPath; // necessary to have working path in class members
				oCallConfigurator.BrabeRenOverridePath = m_sAppPath; // necessary to correctly use the autonumber programming point

				clsLineItemMaster oLIM;
				for (int i = 0; i < Quote.LineItemMasters.Count; i++)
				{
					oLIM = Quote.LineItemMasters[i];

					// Only masters belonging to that configurator are repriced. The error text
					// UpdatePrice returns is not checked, and each master is written back through
					// EditLineItemMaster. The quote itself is not saved here.
					if (oLIM.ConfiguratorID == cs.ConfiguratorID)
					{
						string error = null;

						oCallConfigurator.UpdatePrice(ref oLIM, true, true, true, ref error, false);

						Quote.EditLineItemMaster(oLIM);
					}
				}

				Quote.ResetLineItemMasterNumber();
			}
			catch (Exception ex)
			{
				m_sLastError = CreateErrorMessage(ex, "Exception in UpdateLineItemsPK: ");
				return false;
			}
			finally
			{
				if (domain != null)
				{
					domain.AssemblyResolve -= new ResolveEventHandler(MyResolveEventHandler);
				}
			}
			return true;
		}

		/// Books a quote on the server
		public bool BookQuote(string QuoteNumber)
		{
			m_sLastError = string.Empty;
			if (!m_bUserAuthenticated) { m_sLastError = BOOK_USER_ERROR; return false; }
			if (QuoteNumber == null || QuoteNumber == string.Empty) { m_sLastError = QUOTE_NUM_ERROR; return false; }
			// As with UpdateLineItemsPK, a failed load reaches the overload below as null and is
			// reported as NULL_QUOTE_ERROR.
			clsQuotation oQuote = LoadQuote(QuoteNumber);
			return BookQuote(oQuote);
		}

		/// Books a quote on the server
		public bool BookQuote(clsQuotation Quote)
		{
			m_sXmlMessage = string.Empty;
			m_sLastError = string.Empty;
			if (!m_bUserAuthenticated) { m_sLastError = BOOK_USER_ERROR; return false; }
			if (Quote == null) { m_sLastError = NULL_QUOTE_ERROR; return false; }

			ReturnCodes rcReturnCode;
			try
			{
				// Hash codes are refreshed for this quote before DoBooking receives them.
				// m_sXmlMessage was emptied on entry, so its Length can be read safely in both
				// failure paths.
				this.GetServerInfo(Quote);
				rcReturnCode = this.m_oAppObject.RemoteDataAccess.DoBooking(Quote, ref this.m_sXmlMessage, this.m_alHashCodes, false);
			}
			catch (Exception ex)
			{
				m_sLastError = CreateErrorMessage(ex, BOOK_ERROR);
				if (m_sXmlMessage.Length > 0)
				{
					m_sLastError += Environment.NewLine + m_sXmlMessage;
				}
				return false;
			}
			// Any code other than DataAccessError is a failure. Its name, and the XML reply if
			// there is one, are added to the message.
			if (rcReturnCode != ReturnCodes.DataAccessError)
			{
				m_sLastError = "Error booking quote: " + rcReturnCode.ToString();
				if (m_sXmlMessage.Length > 0)
				{
					m_sLastError += Environment.NewLine + m_sXmlMessage;
				}
				return false;
			}
			return true;
		}

		/// Updates the quote status to contracted
		public bool ContractQuote(string QuoteNumber)
		{
			m_sLastError = string.Empty;
			if (!m_bUserAuthenticated) { m_sLastError = CONTRACT_USER_ERROR; return false; }
			if (QuoteNumber == null || QuoteNumber == string.Empty) { m_sLastError = QUOTE_NUM_ERROR; return false; }
			clsQuotation oQuote = LoadQuote(QuoteNumber);
			return ContractQuote(oQuote);
		}

		/// Updates the quote status to contracted
		public bool ContractQuote(clsQuotation Quote)
		{
			m_sLastError = string.Empty;
			if (!m_bUserAuthenticated) { m_sLastError = CONTRACT_USER_ERROR; return false; }
			if (Quote == null) { m_sLastError = NULL_QUOTE_ERROR; return false; }

			// Status and contract date change on the passed object before the save, so they stay
			// changed in memory even if the save fails. The save uses the constructor's
			// SkipSaveLocal and includes the server step.
			Quote.Status = QuoteStatus.Contracted;
			Quote.ContractDate = DateTime.Today;

			return SaveQuote(Quote, m_bSkipSaveLocal);
		}

		/// Imports the quote using the ImportQuote (accepting QuoteID) function
		public clsQuotation ImportQuote(string QuoteNumber)
		{
			clsQuotation oQuote = null;
			m_sLastError = string.Empty;
			if (!m_bUserAuthenticated) { m_sLastError = QUOTE_IMPORT_USER_ERROR; return null; }
			if (QuoteNumber == null || QuoteNumber.Trim().Length < 1) { m_sLastError = QUOTE_NUM_ERROR; return null; }
			try
			{
				// The number is resolved through DataAccess. The Guid overload's success flag is
				// not checked here; its null result and error text pass straight to the caller.
				Guid gID = m_oAppObject.DataAccess.GetQuoteID(QuoteNumber);
				if (gID != Guid.Empty)
				{
					bool bSuccess;
					oQuote = ImportQuote(gID, out bSuccess);
				}
				else
				{
					m_sLastError = QUOTE_ID_NOT_FOUND_ERROR;
					return null;
				}
			}
			catch (Exception ex)
			{
				m_sLastError = CreateErrorMessage(ex, QUOTE_IMPORT_ERROR);
				return null;
			}
			return oQuote;
		}

		/// Imports the quote by its ID and returns success
		public clsQuotation ImportQuote(Guid QuoteID, out bool Success)
		{
			// Success stays false on every early return.
			Success = false;
			clsQuotation oNewQuote = new clsQuotation();
			oNewQuote.QuotationID = QuoteID;
			ReturnCodes rc = ReturnCodes.ProgrammingError;
			string s = string.Empty;
			m_sLastError = string.Empty;
			if (!m_bUserAuthenticated) { m_sLastError = QUOTE_IMPORT_USER_ERROR; return null; }
			if (QuoteID == Guid.Empty) { m_sLastError = QUOTE_ID_ERROR; return null; }

			try
			{
				QuoteDownloadBusinessLogic downloadBL = new QuoteDownloadBusinessLogic(
					m_oAppObject.AppConfig, m_oAppObject.User,
					m_oAppObject.LocalDataAccess, m_oAppObject.User.UserID);

				// The routine's output quote replaces the one created above, and s carries its
				// message. On failure that message is appended after " | ", giving text such as
				// "Quote failed to import:  | reason".
				rc = downloadBL.LoadTestDownloadQuote(QuoteID, false, out oNewQuote, out s);
			}
			catch (Exception ex)
			{
				m_sLastError = CreateErrorMessage(ex, QUOTE_IMPORT_ERROR);
				return null;
			}
			if (rc != ReturnCodes.DataAccessError)
			{
				m_sLastError = "Quote failed to import: " + " | " + s;
				return null;
			}
			Success = true;
			return oNewQuote;
		}

		/// Checks if a quote is locked by a DataAccess method, remote or local
		public bool IsQuoteLocked(Guid QuoteID, ref LockReason LockStatus)
		{
			m_sLastError = string.Empty;
			int iLockValue = 0;
			if (!m_bUserAuthenticated) { m_sLastError = QUOTE_LOCKED_USER_ERROR; return false; }
			if (QuoteID == Guid.Empty) { m_sLastError = QUOTE_ID_ERROR; return false; }
			try
			{
				// A true result means the server answered, not that the quote is locked. The
				// reason is the returned integer cast to LockReason, so callers must read
				// LockStatus. On failure LockStatus is left as it was passed in.
				ReturnCodes rcReturnCode = m_oAppObject.RemoteDataAccess.IsQuoteLocked(QuoteID, ref iLockValue);
				if (rcReturnCode == ReturnCodes.DataAccessError)
				{
					LockStatus = (LockReason)iLockValue;
					return true;
				}
				else
				{
					m_sLastError = "IsQuoteLocked failed: " + rcReturnCode.ToString();
					return false;
				}

			}
			catch (Exception ex)
			{
				m_sLastError = CreateErrorMessage(ex, QUOTE_LOCKED_ERROR);
				return false;
			}
		}

		/// Unlocks a quote by a DataAccess method
		public bool UnlockQuote(clsQuotation Quote)
		{
			// A null quote sets the error directly, without the clearing the Guid overload does on
			// entry. Otherwise the call is delegated.
			if (Quote == null) { m_sLastError = NULL_QUOTE_ERROR; return false; }
			return UnlockQuote(Quote.QuotationID);
		}

		/// Unlocks a quote by a DataAccess method
		public bool UnlockQuote(Guid QuoteID)
		{
			m_sLastError = string.Empty;
			bool bSuccess = false;
			if (!m_bUserAuthenticated) { m_sLastError = QUOTE_UNLOCK_USER_ERROR; return bSuccess; }
			if (QuoteID == Guid.Empty) { m_sLastError = QUOTE_ID_ERROR; return bSuccess; }
			try
			{
				// Unlocks through the DataAccess chosen in Initialize, passing that object's own
				// UserID. Success only means the call did not throw.
				m_oAppObject.DataAccess.UnlockQuote(QuoteID, m_oAppObject.DataAccess.UserID);
				bSuccess = true;
				return bSuccess;

			}
			catch (Exception ex)
			{
				m_sLastError = CreateErrorMessage(ex, QUOTE_UNLOCK_ERROR);
				bSuccess = false;
				return bSuccess;
			}
		}

		/// Synchronizes the current user as done on application launch
		public bool ApplicationLaunch()
		{
			// Does not check the authenticated flag. It builds a fresh authenticator the same way
			// the constructor does and synchronizes whatever user the app object holds, returning
			// false only for a missing app object or an exception.
			try
			{
				clsApplicationObject theAppObject = m_oAppObject;
				if (theAppObject != null)
				{
					AProgrammingPoints pp = ProgrammingPointsHelper.CreateProgrammingPoints(m_oAppObject.AppConfig, m_sAppPath + "\\");
					clsAuthenticate oAuthenticate = new clsAuthenticate(
						theAppObject.RemoteDataAccess,
						 theAppObject.LocalDataAccess,
						 m_oAppObject.AppConfig,
						 theAppObject.RemoteDataAccessSQL,
						 theAppObject, pp);
					clsUser oUser = theAppObject.User;

					oAuthenticate.SyncronizeUser(oUser, null, false, true);
				}
				else
				{
					m_sLastError = "AppObject is null";
					return false;
				}
			}
			catch (Exception ex)
			{
				m_sLastError = CreateErrorMessage(ex, "Error with Application Launch:");
				return false;
			}
			return true;
		}

		/// Runs the Autoloader, either by launching its executable or by
		/// authenticating and retrieving the server manifest through the library
		/// <param name="bLaunchApp">If TRUE the Autoloader executable is started and
		/// its exit code is kept</param>
		public bool AutoloaderTesting(string Username, string Password, bool bLaunchApp)
		{
			// The return value only reports exceptions. A missing executable, failed
			// authentication or failed manifest fetch sets m_sLastError and still returns true,
			// and m_sLastError is not cleared on entry, so callers should read it together with
			// ExitCode.
			try
			{
				if (bLaunchApp)
				{
					if (File.Exists(m_sAppPath + "\\" + "Autoloader.exe"))
					{
						ProcessStartInfo startInfo = new ProcessStartInfo();
						startInfo.FileName = m_sAppPath + "\\" + "Autoloader.exe";
						// Each credential goes through QuoteArgument, so spaces or quotes inside
						// it still arrive as a single argument; the fixed arguments follow.
						startInfo.Arguments = " " + QuoteArgument(Username) + " " + QuoteArgument(Password) + " None 1 --scheduledtask";
						startInfo.WorkingDirectory = m_sAppPath;
						using (Process child = Process.Start(startInfo))
						{
							// Waits in one-second steps with no upper limit until the process
							// exits, then keeps its exit code.
							do
							{
								//pause or wait one second
							} while (!child.WaitForExit(1000));
							m_iExitCode = child.ExitCode;
						}
					}
					else
					{
						m_sLastError = m_sAppPath + "\\" + "Autoloader.exe does not exist";
					}
				}
				else
				{
					// Library mode reads the configuration from the app folder and authenticates
					// with the loader's web authentication key. It then stores the returned
					// session ID on the loader before requesting the server manifest, whose
					// content is not used afterwards.
					AutoloaderLib.AutoloaderLib autoloader =
						new AutoloaderLib.AutoloaderLib(m_sAppPath);
					bool RecoveryOption = true;
					autoloader.ParseConfigFile(m_sAppPath, ref RecoveryOption);

					DataAccessManager DataAccessModule = autoloader.DataAccessModule;

					Guid UserID = Guid.Empty;
					string Session_ID = string.Empty;
					DateTime SessionEnd = new DateTime();
					if (!((IAutoloaderDataAccess)DataAccessModule).AuthenticateUserSimple(Username, Password, ref UserID,
						ref Session_ID, autoloader.WebAuthenticationKey, ref SessionEnd))
					{
						m_sLastError = "Authentication Failed:";
					}
					else
					{
						string wtManifest = string.Empty;
						autoloader.Session_ID = Session_ID;
						if (!autoloader.GetServerManifest(ref wtManifest, UserID))
						{
							m_sLastError = "GetServerManifest Failed:";
						}
					}
				}
			}
			catch (Exception ex)
			{
				m_sLastError = CreateErrorMessage(ex, "Error with Autoloader Testing:");
				return false;
			}
			return true;
		}

		/// Quotes a single command line argument so it is passed as one value
		private static string QuoteArgument(string Value)
		{
			// Follows the Windows command line parsing rules: backslashes are literal unless they
			// precede a quote. A run of n backslashes before a quote becomes 2n+1 backslashes and
			// then the quote, and a run at the end becomes 2n so the closing quote is not escaped.
			// Null or empty input yields "".
			if (string.IsNullOrEmpty(Value))
			{
				return "\"\"";
			}
			StringBuilder sbArgument = new StringBuilder("\"");
			int iBackslashes = 0;
			// Backslashes are counted rather than written until the next character shows whether
			// they need doubling. Traces: a\"b gives "a\\\"b", and X:\dir\ gives "X:\dir\\".
			foreach (char ch in Value)
			{
				if (ch == '\\')
				{
					iBackslashes++;
					continue;
				}
				if (ch == '"')
				{
					sbArgument.Append('\\', iBackslashes * 2 + 1);
				}
				else
				{
					sbArgument.Append('\\', iBackslashes);
				}
				sbArgument.Append(ch);
				iBackslashes = 0;
			}
			sbArgument.Append('\\', iBackslashes * 2);
			sbArgument.Append('"');
			return sbArgument.ToString();
		}

		/// Retrieves the hash codes of the current quote in case they have changed so
		/// the server knows to just make a booking and doesn't drop the ball because
		/// the hash codes aren't the same
		private void GetServerInfo(clsQuotation CurrentQuote)
		{
			try
			{
				//get the hash codes of the LimDataids
				this.m_alHashCodes = new LineItemMasterHashCodeList();
				// A new list replaces the old one on every call. If this call throws, the server
				// call that follows gets the new list in whatever state the failed call left it,
				// and only m_sLastError records the problem.
				this.m_oAppObject.RemoteDataAccess.DoGetHashCodesForLineItemMasters(
					ref this.m_alHashCodes, this.m_oAppObject.User.MachineID, this.m_oAppObject.User.UserID,
					CurrentQuote.QuotationID);

			}
			catch (Exception ex)
			{
				m_sLastError = CreateErrorMessage(ex, "Error retrieving server info:");
			}
		}

		/// Certificate to be signed
		private string GenerateXMLCertificate(clsQuotation oQuote)
		{
			StringBuilder sbXML = new StringBuilder();
			// Writes <QuoteStatus><NameValues><NameValue><Name>Quote Expiration
			// Date</Name><Value>date</Value></NameValue></NameValues></QuoteStatus>. The date
			// comes from ToShortDateString, so it follows the current culture's short date format.
			XmlWriter xwXML = XmlWriter.Create(sbXML, XmlSettingHelper.GetSettings());

			xwXML.WriteStartElement("QuoteStatus");
			xwXML.WriteStartElement("NameValues");
			xwXML.WriteStartElement("NameValue");
			xwXML.WriteStartElement("Name");
			xwXML.WriteString("Quote Expiration Date");
			xwXML.WriteEndElement();
			xwXML.WriteStartElement("Value");
			xwXML.WriteString(oQuote.ExpirationDate.ToShortDateString());
			xwXML.WriteEndElement();
			xwXML.WriteEndElement();
			xwXML.WriteEndElement();
			xwXML.WriteEndElement();
			// Flush and Close have to run before the builder is read, or buffered output would be
			// missing from the returned string.
			xwXML.Flush();
			xwXML.Close();

			return sbXML.ToString();
		}

		/// Formatted error message.
		private string CreateErrorMessage(Exception e, string Header)
		{
			// Puts the header, exception message, source and stack trace each on its own line;
			// inner exceptions are not included.
			return Header + Environment.NewLine + e.Message + Environment.NewLine + e.Source + Environment.NewLine +
				e.StackTrace;
		}

		/// This is needed  to stop problems with not being able to properly load assemblies
		private Assembly MyResolveEventHandler(Object sender, ResolveEventArgs args)
		{
			lock (m_sPKOverridePath)
			{
				// The simple name is the text before the first comma of the requested display
				// name, so MyLib, Culture=neutral maps to MyLib.dll in m_sPKOverridePath. A name
				// with no comma makes IndexOf return -1, and Substring then throws.
				string DllLocation = m_sPKOverridePath + "\\" + args.Name.Substring(0, args.Name.IndexOf(",")) + ".dll";

				if (File.Exists(DllLocation))
				{
					return Assembly.LoadFrom(DllLocation);
				}

				// When File.Exists reports no file, opening the file exposes the underlying
				// reason, such as a missing file or denied access. That reason is rethrown with
				// the path and the folder in the message.
				try
				{
					File.OpenRead(DllLocation).Close();
					return Assembly.LoadFrom(DllLocation);
				}
				catch (Exception e)
				{
					throw new Exception("ERROR - file not found or do not have permission to read: " + DllLocation
						+ Environment.NewLine + m_sPKOverridePath + Environment.NewLine + e.Message);
				}
			}
		}

		/// Recursive helper method
		private void SetLineItemPOID(clsLineItem LI)
		{
			// Walks nested LineItems depth first. Only items that have a PO line item get a new
			// ID.
			if (LI.POLineItem != null)
				LI.POLineItem.POLineItemID = Guid.NewGuid();
			foreach (clsLineItem oSubLine in LI.LineItems)
			{
				SetLineItemPOID(oSubLine);
			}
		}

		/// Copies the first line item master of the quote and updates the copy
		public bool CopyQuoteFirstLine(clsQuotation quote)
		{
			bool bSucceeded = true;
			m_sLastError = string.Empty;
			try
			{
				if (quote == null)
				{
					m_sLastError = "This first line on the quote cannot be copied because the quote has not been loaded.";
					bSucceeded = false;
				}
				else if (quote.LineItemMasters.Count == 0)
				{
					m_sLastError = "There are no lines on this quote to copy.";
					bSucceeded = false;
				}
				if (bSucceeded)
				{
					clsLineItemMaster origLIM = quote.LineItemMasters[0];
					// The first master's configurator version has to exist locally. A null result
					// or an empty version stops the copy with advice to update PK or download that
					// version.
					ConfiguratorStruct tmpCStruct = m_oAppObject.LocalDataAccess.GetVersionInfo(origLIM.ConfiguratorVersion);
					if (tmpCStruct == null || tmpCStruct.Version.Equals(Guid.Empty))
					{
						m_sLastError = "The line could not be copied because the PK Version " +
							origLIM.ProductKnowledgeVer + " did not exist locally." +
							Environment.NewLine;
						m_sLastError += "Try updating PK on the quote first or downloading the missing version.";
						bSucceeded = false;
					}
					if (bSucceeded)
					{
						// The clone takes the quote's next line item master number. Its top-level
						// line items get copy fields reset and integration data removed before the
						// configurator update.
						clsLineItemMaster limToCopy = origLIM.SmartClone(quote.NextLineItemMasterNumber);

						foreach (clsLineItem oLineItem in limToCopy.LineItems)
						{
							oLineItem.ResetFieldsForCopy(true, true, true);
							oLineItem.IntegrationData = null;
						}

						// UpdateLineForCopy may hand back a different master through the ref
						// argument.
						UpdateLineForCopy(quote, ref limToCopy);

						limToCopy = null;
						GC.Collect();
					}
				}
			}
			catch (Exception e)
			{
				m_sLastError = CreateErrorMessage(e, "Error copying line:");
				bSucceeded = false;
			}
			return bSucceeded;
		}

		/// Used for copying LineItems
		private void UpdateLineForCopy(clsQuotation quote, ref clsLineItemMaster limToCopy)
		{
			// The configurator list is fetched once and cached; only the first entry is used.
			if (m_alConfigurators == null || m_alConfigurators.Count == 0)
			{
				m_alConfigurators = m_oAppObject.LocalDataAccess.GetAllConfigurators(true);
			}
			ConfiguratorStruct cs = m_alConfigurators[0];

			AppDomain domain = AppDomain.CurrentDomain;
			domain.AssemblyResolve += new ResolveEventHandler(MyResolveEventHandler);
			CallConfigurator oCallConfigurator = new CallConfigurator(cs, m_oAppObject, quote, null);
			oCallConfigurator.UseLatestPK = true; // necessary to not freak out if right PK is not present existing orders

			// necessary to have working path in class members
			string sConfiguratorPath = m_sAppPath;
			if (m_sAppPath[m_sAppPath.Length - 1] != '\\')
			{
				sConfiguratorPath = sConfiguratorPath + "\\";
			}
			sConfiguratorPath = sConfiguratorPath + cs.WorkingPath;
			m_sPKOverridePath = sConfiguratorPath;

			// necessary to correctly use the autonumber programming point
			oCallConfigurator.BrabeRenOverridePath = m_sAppPath;

			// Use keep customer prices on all cases since all lines are on the same quote
			ParadigmPlus.CallConfiguratorCopyParams updateLimForCopyParams
				= new ParadigmPlus.CallConfiguratorCopyParams
				{
					// LineItemMaster to update with the new PK code
					LineItemMaster = limToCopy,
					// Keep the prices of the quote since we're copying lines from the same quote
					KeepPrices = true,
					// Keep the customer price of the quote since we're copying lines from the same quote
					KeepCustomerPrices = true,
					// Don't use the threaded dialogue
					UseThreadedDialog = false
				};
			// UpdateLIMForCopy works on the params object, and the master is read back from it, so
			// a replacement master reaches the caller through the ref parameter.
			oCallConfigurator.UpdateLIMForCopy(updateLimForCopyParams);
			limToCopy = updateLimForCopyParams.LineItemMaster;

			AppDomain.CurrentDomain.AssemblyResolve -= new ResolveEventHandler(MyResolveEventHandler);
		}

		/// Method to get the QuoteID from a QuoteNumber
		public Guid? GetQuoteIDByQuoteNumber(string quoteNumber)
		{
			// Three outcomes: a Guid for a match; null for no match, no authentication or no SQL
			// data access; and Guid.Empty when an exception occurs.
			if (!m_bUserAuthenticated)
			{
				m_sLastError = "Quote search cannot be performed until the user has been authenticated.";
				return null;
			}
			try
			{
				SqlSearchParameters searchParams = new SqlSearchParameters();
				searchParams.MaxNumberOfResults = 1;
				// The number is escaped by SQLHelper and wrapped in single quotes, giving a clause
				// such as Quotes.QuoteNumber = 'Q123'. At most one result is requested.
				searchParams.WhereClauses.Add("Quotes.QuoteNumber = '" + SQLHelper.MakeSQLStatementSafeNoQuotes(quoteNumber) + "'"); // limit the search to these results
				searchParams.UserID = m_oAppObject.User.UserID;

				QuoteSearchResultList results;
				if (m_oAppObject != null)
				{

					// Remote SQL access is created on demand, including for non-manufacturer
					// users, who do not get it in Initialize.
					if (m_oAppObject.RemoteDataAccessSQL == null)
					{
						m_oAppObject.CreateRemoteDataAccessSQL();
					}
					if (m_oAppObject.RemoteDataAccessSQL != null)
					{
						results = m_oAppObject.RemoteDataAccessSQL.SearchForQuote(searchParams);
						if (results != null && results.Count > 0 && results[0].QuotationID != Guid.Empty)
						{
							return results[0].QuotationID;
						}

					}
				}
				return null;
			}
			catch (Exception ex)
			{
				m_sLastError = CreateErrorMessage(ex, "Error searching for quotes:");
				return Guid.Empty;
			}
		}

		/// Method to lookup a Quote in the database
		public Guid QuoteSearch()
		{
			if (!m_bUserAuthenticated)
			{
				m_sLastError = "Quote search cannot be performed until the user has been authenticated.";
				return Guid.Empty;
			}
			try
			{
				SqlSearchParameters searchParams = new SqlSearchParameters();
				// Limits the search to one quote whose last server update is earlier than the
				// start of yesterday. The date is inserted as DateTime's default string form
				// inside single quotes.
				DateTime dtOpenedBefore = DateTime.Today.AddDays(-1); // limit the search to only show opened before this date

				searchParams.MaxNumberOfResults = 1;
				searchParams.WhereClauses.Add("Quotes.LastServerUpdate < '" + dtOpenedBefore + "'"); // limit the search to these results
				if (!string.IsNullOrEmpty(m_sQuoteSearchList))
				{
					// This clause supplies the closing parenthesis the stored list lacks, so after
					// two hits it reads Quotes.QuoteID not in ('id1','id2').
					searchParams.WhereClauses.Add("Quotes.QuoteID not in " + m_sQuoteSearchList + ")"); // limit the search to these results
				}
				searchParams.UserID = m_oAppObject.User.UserID;

				if (m_oAppObject != null)
				{

					if (m_oAppObject.RemoteDataAccessSQL == null)
					{
						m_oAppObject.CreateRemoteDataAccessSQL();
					}
					if (m_oAppObject.RemoteDataAccessSQL != null)
					{
						QuoteSearchResultList results = m_oAppObject.RemoteDataAccessSQL.SearchForQuote(searchParams);
						if (results != null && results.Count > 0 && results[0].QuotationID != Guid.Empty)
						{
							// Each returned ID is appended to the list, so later searches by this
							// instance skip it. An empty list is started with (' before the first
							// ID.
							if (string.IsNullOrEmpty(m_sQuoteSearchList))
							{
								m_sQuoteSearchList = "('" + results[0].QuotationID + "'";
							}
							else
							{
								m_sQuoteSearchList = m_sQuoteSearchList + ",'" + results[0].QuotationID + "'";
							}
							return results[0].QuotationID;
						}

					}
				}
				// Guid.Empty covers no match, missing SQL access and errors alike; only
				// LastErrorMessage distinguishes the error case.
				return Guid.Empty;
			}
			catch (Exception ex)
			{
				m_sLastError = CreateErrorMessage(ex, "Error searching for quotes:");
				return Guid.Empty;
			}
		}

		/// Method to use looking up a quote to edit the hashcode to trick the weblines
		/// for a change in PK
		public string EditQuote()
		{
			// Chains QuoteSearch, ImportQuote, ChangeHashCode and a SaveQuote with the local save
			// skipped, returning a status line containing the quote ID at each point. Because
			// QuoteSearch excludes earlier hits, repeated calls edit different quotes until none
			// qualifies.
			Guid gID = QuoteSearch();
			if (gID != Guid.Empty)
			{
				bool bSuccess;
				clsQuotation oQuote = ImportQuote(gID, out bSuccess);
				if (bSuccess)
				{
					if (ChangeHashCode(oQuote))
					{
						if (SaveQuote(oQuote, true))
						{
							return "Edited quote saved: " + gID;
						}
						else
						{
							return "Unable to save the edited quote: " + gID;
						}
					}
					else
					{
						return "Unable to update the hash code for quote: " + gID;
					}
				}
				else
				{
					return "Unable to import the quote: " + gID;
				}
			}
			else
			{
				return "Unable to lookup a Quote.";
			}
		}
		#endregion Public Methods
	}
}
