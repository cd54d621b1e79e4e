/*
 * Routes every create, edit, load and delete of a ClientsStruct contact to the local store, to the
 * remote server, or to both, and shows the contact dialog when a caller asks for one. The route
 * depends on the UseServerContacts setting, the matching security check, whether the user is a
 * Manufacturer, and whether the network is available. Server writes use a last-updated timestamp
 * check: the write goes ahead only when the server reports MinValue or the same timestamp the
 * contact already holds. After the write, the new server timestamp is read back and stored
 * locally. The ApplicationObject must be assigned before any other member is used, because both
 * oAO and oDA come from it. ImportContacts sets a flag for its whole run that turns off
 * shared-database writes in Save and Edit.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Collections.Generic;
using System.Windows.Forms;

using ZALDETIA.ApplicationConfiguration;
using ZALDETIA.ApplicationObject;
using ZALDETIA.CommonLibrary;
using ZALDETIA.CommonLibrary.Quotation;
using ZALDETIA.LocalDataAccess;
using ZALDETIA.ParadigmPlus.ProgrammingPoints;
using ZALDETIA.ParadigmPlus.WebCommon;

namespace ZALDETIA.Contacts
{
	/// <summary>
	/// Each method dereferences oAO or oDA without a null check, so an instance built with a null
	/// application object needs ApplicationObject set before use.
	/// </summary>
	public class clsContacts : ZALDETIA.CommonLibrary.IContactSyncable
	{
		#region DATA MEMBERS
		/// <summary>
		/// Assigned only by the ApplicationObject setter from LocalDataAccess, so it stays null
		/// until then.
		/// </summary>
		private clsDataAccess		oDA;				// clsDataAccess
		private clsApplicationObject  oAO;			// clsApplicationObject
		/// <summary>
		/// Supplies the CustomLoadContact hook that Load calls first, and is passed into every
		/// frmContacts this class opens.
		/// </summary>
		private AProgrammingPoints  m_oProgrammingPoints;
        /// <summary>
        /// True only while ImportContacts runs. While it is set, every AddClient and EditClient
        /// call passes false as its shared-contacts argument, whatever EnableSharedContacts says.
        /// DeleteClient does not read it.
        /// </summary>
        private bool m_bIngoreSharedDatabase;
		#endregion

		#region PROPERTIES
        /// <summary>
        /// Passed unchanged as the location argument to every AddClient, EditClient and
        /// DeleteClient call. It defaults to an empty string.
        /// </summary>
        private string m_sContactSyncDBLocation = "";
        #region Nested type: GeneralFieldName

        /// <summary>
        /// Explicit values run Name 0, Address 1, Zip 2, City 3 and State 4.
        /// </summary>
        public enum GeneralFieldName
        {
            Name,
            Address,
            Zip,
            City,
            State,
            /// <summary>
            /// The explicit 6 leaves 5 unassigned, and the members after it continue from it: Fax
            /// 7, Email 8, MobilePhone 9.
            /// </summary>
            Phone = 6,
            Fax,
            Email,
            MobilePhone
        }

        #endregion

		#endregion
        #region CONSTRUCTORS / DISPOSAL / CLEANUP
		/// <summary>
		/// constructor
		/// </summary>
		/// <param name="programmingPoints"></param>
        /// <param name="applicationObject"></param>
		public clsContacts(AProgrammingPoints programmingPoints, clsApplicationObject applicationObject)
		{
			// When applicationObject is null, the setter is skipped and oAO and oDA stay null.
			m_oProgrammingPoints = programmingPoints;
            // If you pass in an AppObj, then use it instead.
            if (applicationObject != null)
                ApplicationObject = applicationObject;
		}

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="programmingPoints"></param>
        public clsContacts(ZALDETIA.ParadigmPlus.ProgrammingPoints.AProgrammingPoints programmingPoints): this(programmingPoints, null)
        { }
        /// <summary>
        /// deconstructor
        /// </summary>
        public void Dispose()
        {}
        #endregion
        #region PROPERTIES
        /// <summary>
        /// property
        /// </summary>
        public clsApplicationObject ApplicationObject
        {
            get
            {
                return this.oAO;
            }
            set
            {
                this.oAO = value;
                // Reads LocalDataAccess from the new value, so assigning null throws a
                // NullReferenceException rather than clearing both fields.
                this.oDA = oAO.LocalDataAccess;
            }
        }

        /// <summary>
        /// Location of the shared contact database.
        /// </summary>
        public string ContactSyncDBLocation
        {
            get
            {
                return m_sContactSyncDBLocation;
            }
            set
            {
                m_sContactSyncDBLocation = value;
            }
        }
		#endregion
		#region METHODS
        /// <summary>
		/// determines if a contact is in database by name
		/// </summary>
		/// <returns></returns>
		public  bool HaveContactName(string Name)
		{
			return this.oDA.HaveContactName(Name);
		}

		/// <summary>
		/// provides a contacts ID
		/// </summary>
		/// <returns></returns>
		public  Guid GetContactID(string Name)
		{
			return this.oDA.GetContactID(Name);
		}

        /// <summary>
        /// Returns the contact ID for the a
        /// contact imported from an integration
        /// </summary>
        /// <param name="integrationID"></param>
        /// <returns>Returns the contact ID.</returns>
        public List<System.Guid> GetContactIDListFromIntegration(string integrationID)
        {
            return this.oDA.GetContactIDListFromIntegration(integrationID);
        }

        /// <summary>
        /// Pushes locally stored contacts to the server. A contact whose server copy is newer is
        /// pulled down into the local store instead. Nothing is reported, and per-contact failures
        /// are skipped.
        /// </summary>
        public void PerformContactSync()
        {
            // Runs only for non-Manufacturer users with server contacts enabled, permitted by the
            // security check, and with the network up.
            if (!oAO.User.Manufacturer && oAO.AppConfig.UseServerContacts && oAO.User.ValidateSecurity("UseServerContacts") && oAO.NetworkIsAvailable)
            {
                ArrayList alContactsToSync = oDA.GetAllContactsForServerSync();
                foreach (ClientsStruct oCurClient in alContactsToSync)
                {
                    DateTime dtTempDate = DateTime.MinValue;
                    // When the timestamp query fails, this contact is left untouched and the loop
                    // moves on.
                    if (oAO.RemoteDataAccess.GetContactLastUpdated(oCurClient.ClientID, out dtTempDate) == ReturnCodes.OK)
                    {
                        //If the clientUpdate == DateTime.Minvalue, then it is nonexistent on the server.
                        if (dtTempDate == DateTime.MinValue || dtTempDate == oCurClient.LastServerUpdate)
                        {
                            // Reached when the server has no copy or still holds the timestamp
                            // last recorded locally, so the local data can overwrite it.
                            if (oAO.RemoteDataAccess.AddContact(oCurClient, oAO.User.UserID) == ReturnCodes.OK)
                            {
                                DateTime dtNewLastUpdateDate = DateTime.MinValue;
                                if (oAO.RemoteDataAccess.GetContactLastUpdated(oCurClient.ClientID, out dtNewLastUpdateDate) ==  ReturnCodes.OK)
                                {
                                    // The server's new timestamp is stored first and the contact
                                    // is then marked synced. A failed second query leaves both
                                    // unchanged, so the contact is picked up again on a later run.
                                    oAO.LocalDataAccess.UpdateContactLastServerUpdate(oCurClient.ClientID, dtNewLastUpdateDate);
                                    oAO.LocalDataAccess.SetContactAsSycned(oCurClient.ClientID);
                                }
                            }
                        }
                        else
                        {
                            // The server holds a newer timestamp, so the server copy wins. Load
                            // passes the same gates checked above, so it normally fetches from the
                            // server unless the CustomLoadContact hook supplies the contact.
                            ClientsStruct oCD = new ClientsStruct();
                            bool boolRet = Load(oCurClient.ClientID, ref oCD, false);
                            if (boolRet)
                            {
                                // Passing saveLocalOnly true skips the network branch in Save and
                                // stores the fetched copy locally with the true flag and its
                                // ClientID.
                                Save(ref oCD, false, true);
                            }
                        }
                    }
                }
            }
        }

		/// <summary>
		/// puts data into the database (Save as a new contact.)
		/// </summary>
		/// <returns></returns>
		/// <param name="oCD"></param>
		public  bool Save(ref ClientsStruct oCD, bool showUI, bool saveLocalOnly)
		{
			// Starts true and is cleared only in the non-Manufacturer network branch. Offline,
			// local-only and Manufacturer saves return true.
			bool success = true;
			
			// Without server contacts, the contact is added locally with the false flag and
			// Guid.Empty as the ID argument, and no ID is generated here.
			if(oAO.AppConfig.UseServerContacts && oAO.User.ValidateSecurity("UseServerContacts"))
			{
				// If the new ID for the contact is empty, generate a new guid.
				if(oCD.ClientID == Guid.Empty)
					oCD.ClientID = Guid.NewGuid();

				// Manufacturers write straight through RemoteDataAccessSQL and nothing is written
				// to the local store.
				if (oAO.User.Manufacturer)
				{
					DateTime dtServerLastUpdated = oAO.RemoteDataAccessSQL.GetContactLastUpdated(oCD.ClientID);
					// Example: the contact was loaded with LastServerUpdate T1. If the server
					// still reports T1, the write proceeds. If another user saved in the meantime
					// and the server reports T2, the mismatch blocks the write.
					if(dtServerLastUpdated == DateTime.MinValue || dtServerLastUpdated == oCD.LastServerUpdate)
						oAO.RemoteDataAccessSQL.AddContact(oCD, oAO.User.UserID);
					else
					{
						if (showUI)
							MessageBox.Show(ContactsResources.Strings.TheContactYouAreEditingHasBeenModifiedByAnotherUserYourChangesCannotBeSaved);
						
					}

				}
				else
				{
					// The server is tried only when online and saveLocalOnly is false. With
					// saveLocalOnly, the contact is added locally with the true flag and its ID.
					// When offline, it is added with the false flag.
					if(oAO.NetworkIsAvailable && !saveLocalOnly)
					{
						// Unknown is only a starting value, and the call below replaces it.
						ReturnCodes iReturn = ReturnCodes.Unknown;
						DateTime dtServerLastUpdated = DateTime.MinValue;
						iReturn = oAO.RemoteDataAccess.GetContactLastUpdated(oCD.ClientID, out dtServerLastUpdated);
					
						if(iReturn == ReturnCodes.OK)
						{
							//If the clientUpdate == DateTime.Minvalue, then it is nonexistent on the server.
							if(dtServerLastUpdated == DateTime.MinValue || dtServerLastUpdated == oCD.LastServerUpdate)
							{
								iReturn = oAO.RemoteDataAccess.AddContact(oCD, oAO.User.UserID);
								
								// This condition is true exactly when iReturn is not OK. showUI
								// decides only whether a message box appears.
								if(iReturn != ReturnCodes.OK && showUI || iReturn != ReturnCodes.OK)
								{
									if (showUI)
										MessageBox.Show(ContactsResources.Strings.AnErrorHasOccuredSavingTheContactTheServerReturnCodeIs + iReturn.ToString());
								
									success = false;
								}
								else
								{
									DateTime dtNewLastUpdateDate = DateTime.MinValue;
									// Reads back the timestamp the server assigned after the
									// write. Storing it in LastServerUpdate lets the next save
									// pass the comparison above.
									iReturn = oAO.RemoteDataAccess.GetContactLastUpdated(oCD.ClientID, out dtNewLastUpdateDate);
								
									if(iReturn != ReturnCodes.OK && showUI || iReturn != ReturnCodes.OK)
									{
										if (showUI)
											MessageBox.Show(ContactsResources.Strings.AnErrorHasOccuredSavingTheContactSLastServerUpdateTimestampTheServerReturnCodeIs + iReturn.ToString());
									
										success = false;
									}
									else
									{
										// Updated before AddClient so the local row holds the new
										// server timestamp.
										oCD.LastServerUpdate = dtNewLastUpdateDate;
										oDA.AddClient(ref oCD, !m_bIngoreSharedDatabase && oAO.AppConfig.EnableSharedContacts, m_sContactSyncDBLocation, true, oCD.ClientID, null, oAO.LocalDataEncryptionKey);
									}
								}
							}
							else
							{
								// The timestamps differ, so another save reached the server first
								// and the edit is rejected without touching either store.
								if(showUI)
									MessageBox.Show(ContactsResources.Strings.TheContactYouAreEditingHasBeenModifiedByAnotherUserYourChangesCannotBeSaved, ContactsResources.Strings.Sync);
								
								success = false;
							}
						}
						else
						{
							// The timestamp query itself failed. Nothing is written to the server
							// or to the local store.
							if(showUI)
								MessageBox.Show(ContactsResources.Strings.AnErrorHasOccuredSavingTheContactSLastServerUpdateTimestampTheServerReturnCodeIs + iReturn.ToString());
								
							success = false;
						}
					}
					else if (saveLocalOnly)
						oDA.AddClient(ref oCD, !m_bIngoreSharedDatabase && oAO.AppConfig.EnableSharedContacts, m_sContactSyncDBLocation, true, oCD.ClientID, null, oAO.LocalDataEncryptionKey);
					else
						oDA.AddClient(ref oCD, !m_bIngoreSharedDatabase && oAO.AppConfig.EnableSharedContacts, m_sContactSyncDBLocation, false, oCD.ClientID, null, oAO.LocalDataEncryptionKey);
				}
			}
			else
				oDA.AddClient(ref oCD, !m_bIngoreSharedDatabase && oAO.AppConfig.EnableSharedContacts, m_sContactSyncDBLocation, false, Guid.Empty, null, oAO.LocalDataEncryptionKey);

			return success;
		}

		/// <summary>
		/// puts data into the database (Save a changed data to a contact.)
		/// </summary>
		/// <returns></returns>
		/// <param name="oCD"></param>
        public bool Edit(ref ClientsStruct oCD, bool showUI, bool saveLocalOnly)
        {
            // Follows the same gates and timestamp check as Save, but never assigns a new
            // ClientID. Offline and non-server writes use EditClient instead of AddClient.
            bool success = true;

            if (oAO.AppConfig.UseServerContacts && oAO.User.ValidateSecurity("UseServerContacts"))
            {
                if (oAO.User.Manufacturer)
                {
                    // Manufacturers update the server only, and a conflict only shows a message
                    // when showUI is set.
                    DateTime dtServerLastUpdated = oAO.RemoteDataAccessSQL.GetContactLastUpdated(oCD.ClientID);
                    if (dtServerLastUpdated == DateTime.MinValue || dtServerLastUpdated == oCD.LastServerUpdate)
                        oAO.RemoteDataAccessSQL.AddContact(oCD, oAO.User.UserID);
                    else
                        if (showUI)
                            MessageBox.Show(ContactsResources.Strings.TheContactYouAreEditingHasBeenModifiedByAnotherUserYourChangesCannotBeSaved, ContactsResources.Strings.Sync);
                }
                else
                {
                    // When online, the server is written through AddContact and the local copy
                    // through AddClient with the true flag. When offline, only EditClient runs,
                    // with the false flag.
                    if (oAO.NetworkIsAvailable)
                    {
                        ReturnCodes iReturn = ReturnCodes.Unknown;
                        DateTime dtServerLastUpdated = DateTime.MinValue;
                        iReturn = oAO.RemoteDataAccess.GetContactLastUpdated(oCD.ClientID, out dtServerLastUpdated);

                        if (iReturn == ReturnCodes.OK)
                        {
                            //If the clientUpdate == DateTime.Minvalue, then it is nonexistent on the server.
                            if (dtServerLastUpdated == DateTime.MinValue || dtServerLastUpdated == oCD.LastServerUpdate)
                            {
                                // The same AddContact call used by Save also updates an existing
                                // server contact here.
                                iReturn = oAO.RemoteDataAccess.AddContact(oCD, oAO.User.UserID);

                                if (iReturn != ReturnCodes.OK && showUI || iReturn != ReturnCodes.OK)
                                {
                                    if (showUI)
                                        MessageBox.Show(ContactsResources.Strings.AnErrorHasOccuredSavingTheContactTheServerReturnCodeIs + iReturn.ToString());

                                    success = false;
                                }
                                else
                                {
                                    DateTime dtNewLastUpdateDate = DateTime.MinValue;
                                    iReturn = oAO.RemoteDataAccess.GetContactLastUpdated(oCD.ClientID, out dtNewLastUpdateDate);

                                    if (iReturn != ReturnCodes.OK && showUI || iReturn != ReturnCodes.OK)
                                    {
                                        if (showUI)
                                            MessageBox.Show(ContactsResources.Strings.AnErrorHasOccuredSavingTheContactSLastServerUpdateTimestampTheServerReturnCodeIs + iReturn.ToString());

                                        success = false;
                                    }
                                    else
                                    {
                                        // Stored before the local write so later edits compare
                                        // against the server's new timestamp.
                                        oCD.LastServerUpdate = dtNewLastUpdateDate;
                                        oDA.AddClient(ref oCD, !m_bIngoreSharedDatabase && oAO.AppConfig.EnableSharedContacts, m_sContactSyncDBLocation, true, oCD.ClientID, null, oAO.LocalDataEncryptionKey);
                                    }
                                }
                            }
                            else
                            {
                                if (showUI)
                                    MessageBox.Show(ContactsResources.Strings.TheContactYouAreEditingHasBeenModifiedByAnotherUserYourChangesCannotBeSaved);

                                success = false;
                            }
                        }
                        else
                        {
                            if (showUI)
                                MessageBox.Show(ContactsResources.Strings.AnErrorHasOccuredSavingTheContactSLastServerUpdateTimestampTheServerReturnCodeIs + iReturn.ToString());

                            success = false;
                        }
                    }
                    else
                        oDA.EditClient(ref oCD, !m_bIngoreSharedDatabase && oAO.AppConfig.EnableSharedContacts, m_sContactSyncDBLocation, false, null, oAO.LocalDataEncryptionKey);
                }
            }
            else
                oDA.EditClient(ref oCD, !m_bIngoreSharedDatabase && oAO.AppConfig.EnableSharedContacts, m_sContactSyncDBLocation, false, null, oAO.LocalDataEncryptionKey);

            return success;
        }

		/// <summary>
		/// Add. Adds a contact to contact database
		/// </summary>
		/// <returns></returns>
		/// <param name="icon">Icon for the new contact form</param>
		/// <param name="showErrors">
		/// Show error messages if data could not be savbed to contact database</param>
		/// <param name="defaultData">
		/// Pass in the data that you want to show up in the default contact form.
		/// Fields that are filled will be automatically populated (Ex. Name, phone, etc)</param>
		/// <returns>Returns Contact Value that user saved in field</returns>
		public Guid Add(Icon icon, bool showErrors, ClientsStruct defaultData)
		{
			// Passing an empty button name and width 0 keeps the form's default save button. The
			// next overload also shows the new-quote button.
			return this.Add(icon, showErrors, defaultData, string.Empty, 0);
		}

		public Guid Add(Icon icon, bool showErrors, ClientsStruct defaultData, string SaveButtonName, int SaveButtonWidth)
		{
			return this.Add(icon, showErrors, defaultData, SaveButtonName, SaveButtonWidth, true);
		}

		public Guid Add(Icon icon, bool showErrors, ClientsStruct defaultData, string SaveButtonName, int SaveButtonWidth, bool ShowNewQuoteButton)
		{
			// The two empty arguments, Guid.Empty for UseCustomerListPriceCodes and an empty
			// string, are the same ones every dialog in this class uses.
			using(frmContacts frmContacts = new frmContacts(icon, this.oDA, oAO.User, oAO.AppConfig.DiscountCodesVisible, oAO.UseCustomerListPriceCodes(Guid.Empty), string.Empty, oAO, m_oProgrammingPoints))
			{
				// The width is applied only together with a non-empty name. Otherwise
				// SaveButtonWidth is ignored.
				if(!string.IsNullOrEmpty(SaveButtonName))
				{
					frmContacts.SaveButtonName = SaveButtonName;
					frmContacts.SaveButtonWidth = SaveButtonWidth;
				}

				// Hiding the new-quote button also hides the save button.
				if(!ShowNewQuoteButton)
				{
					frmContacts.ShowSaveButton = false;
					frmContacts.ShowNewQuoteButton = false;
				}

				ClientsStruct ocdContact = new ClientsStruct(defaultData, false);
				frmContacts.ContactsData = ocdContact;

				// Any result other than Cancel counts as accepted. Save then runs with
				// saveLocalOnly false, so a server write is tried when server contacts are in use.
				if(frmContacts.ShowDialog() != DialogResult.Cancel)
				{
					ocdContact = frmContacts.ContactsData;
					if(this.Save(ref ocdContact, showErrors, false))
						return ocdContact.ClientID;
				}
			}

			// Returned both when the dialog is cancelled and when Save reports failure.
			return Guid.Empty;
		}
        
		/// <summary>
		/// Load. Retrieves a contact from the contact database
		/// </summary>
		/// <param name="ClientID"></param>
		/// <param name="oCD"></param>
		/// <param name="showUI"></param>
		/// <returns></returns>
		public bool Load(Guid ClientID, ref ClientsStruct oCD, bool showUI)
        {
            return Load(ClientID, ref oCD, showUI, null);
        }

		/// <summary>
		/// Load. Retrieves a contact from the contact database
		/// </summary>
		/// <param name="ClientID"></param>
		/// <param name="oCD"></param>
		/// <param name="showUI"></param>
		/// <param name="quote"></param>
		/// <returns></returns>
		public bool Load(Guid ClientID, ref ClientsStruct oCD, bool showUI, clsQuotation quote)
        {
			// Set to false only when the non-Manufacturer server fetch fails. Other paths report
			// success without checking their own result.
			bool bSuccess = true;
			CustomLoadContactParam oCustomLoadContactInfo = new CustomLoadContactParam(oAO, quote);
			// The programming-points hook runs first. If it sets Loaded, its ContactInfo replaces
			// oCD outright, and ClientID and every store are ignored.
			m_oProgrammingPoints.CustomLoadContact(oCustomLoadContactInfo);

			if(oCustomLoadContactInfo.Loaded)
				oCD = oCustomLoadContactInfo.ContactInfo;
			else
			{
				// The ID is set first because the local path passes only oCD to GetClientInfo.
				oCD.ClientID = ClientID;
				if(oAO.AppConfig.UseServerContacts && oAO.User.ValidateSecurity("UseServerContacts"))
				{
					#region Manufacturer
					if (oAO.User.Manufacturer)
					{
						// Replaces oCD with the server result without changing bSuccess.
						oCD = oAO.RemoteDataAccessSQL.GetContact(ClientID);
					}
					#endregion
					else if(oAO.NetworkIsAvailable)
					{
						// oCD is an out argument, so it is replaced whatever return code comes
						// back.
						ReturnCodes iRetStat = oAO.RemoteDataAccess.GetContact(ClientID, out oCD);
                    
						// True exactly when the status is not OK. showUI only controls the
						// message.
						if(iRetStat != ReturnCodes.OK && showUI || iRetStat != ReturnCodes.OK)
						{
							if (showUI)
								MessageBox.Show(ContactsResources.Strings.AnErrorHasOccuredLoadingTheContactTheServerReturnCodeIs + iRetStat.ToString());
						
							bSuccess = false;
						}
					}
					else
						oDA.GetClientInfo(ref oCD);
				}
				else
					oDA.GetClientInfo(ref oCD);
			}

			return(bSuccess);
		}

		public bool Edit(Guid ClientID, Icon icon, bool showUI, bool saveLocalOnly)
        {
            // Uses no custom button name, so the 64 width is not applied, and hides the new-quote
            // button.
            return Edit(ClientID, icon, showUI, string.Empty, saveLocalOnly, 64, false);
        }

		/// <summary>
		/// Edit. Retrieves a contact from the contact database and offers editing capabilities of that contact.
		/// After the user is finished, clicking on the save button will save the new data to contact database.
		/// </summary>
		/// <returns></returns>
		/// <param name="ClientID">GUID of the contact you want to edit</param>
		/// <param name="icon">Icon for the new contact form</param>
		/// <param name="showUI">Show error messages if data could not be savbed to contact database</param>
		/// <returns>True if form was succesfully opened and saved</returns>
		public bool Edit(Guid ClientID, Icon icon, bool showUI, string saveButtonName, bool saveLocalOnly, int SaveButtonWidth, bool ShowNewQuoteButton)
		{
			// Stays false on cancel, on a failed load, or when Edit reports failure.
			bool bSave = false;
			using(frmContacts frmContacts = new frmContacts(icon, this.oDA, oAO.User, oAO.AppConfig.DiscountCodesVisible, oAO.UseCustomerListPriceCodes(Guid.Empty), "", oAO, m_oProgrammingPoints))
			{
				// A null saveButtonName throws here, because Length is read directly.
				if(saveButtonName.Length > 0)
				{
					frmContacts.SaveButtonName = saveButtonName;
					frmContacts.SaveButtonWidth = SaveButtonWidth;
				}

				frmContacts.ShowNewQuoteButton = ShowNewQuoteButton;

				ClientsStruct ocdContact = new ClientsStruct();
				ocdContact.ClientID = ClientID;
				// When Load fails, the dialog is never shown and false is returned.
				if(this.Load(ClientID, ref ocdContact, showUI))
				{
					frmContacts.ContactsData = ocdContact;
					if(frmContacts.ShowDialog() != DialogResult.Cancel)
					{
						ocdContact = frmContacts.ContactsData;
						// Edit returns false only in the non-Manufacturer network branch, so true
						// does not always mean the server accepted the change.
						bSave = this.Edit(ref ocdContact, showUI, saveLocalOnly);
						// Read after every accepted dialog, whether or not the save succeeded. A
						// cancelled dialog leaves the previous value in place.
						this.CreateNewQuote = frmContacts.CreateNewQuote;
					}
				}
			}

			return bSave;
		}

        /// <summary>
        /// Shows the dialog and copies the edited data back into oCD only. Nothing is stored, so
        /// the caller must save it.
        /// </summary>
        public void Edit(ref ClientsStruct oCD, Icon icon)
        {
            using (frmContacts frmContacts = new frmContacts(icon, oDA, oAO.User, oAO.AppConfig.DiscountCodesVisible, this.oAO.UseCustomerListPriceCodes(System.Guid.Empty), "", oAO, m_oProgrammingPoints))
            {
                frmContacts.ContactsData = oCD;
                if (frmContacts.ShowDialog() != DialogResult.Cancel)
                    oCD = frmContacts.ContactsData;
            }
        }

		/// <summary>
		/// Delete. Deletes a contact from the contact database
		/// </summary>
		/// <returns></returns>
		public bool Delete(Guid ClientID, bool showUI)
		{
			// Returns false only when the server delete fails in the non-Manufacturer branch.
			bool success = true;

			if(oAO.AppConfig.UseServerContacts && oAO.User.ValidateSecurity("UseServerContacts"))
			{
				#region Manufacturer
				// Manufacturers delete on the server only. The local store is not touched.
				if (oAO.User.Manufacturer)
				{
					oAO.RemoteDataAccessSQL.DeleteContact(ClientID);
				}
				#endregion
				else if(oAO.NetworkIsAvailable)
				{
					ReturnCodes iReturn = ReturnCodes.Unknown;
					// The server delete runs first, and the local row is removed only after it
					// succeeds, so a failure leaves both copies in place.
					iReturn = oAO.RemoteDataAccess.DeleteContact(ClientID);
					
					if(iReturn != ReturnCodes.OK && showUI || iReturn != ReturnCodes.OK)
					{
						if (showUI)
							MessageBox.Show(ContactsResources.Strings.AnErrorHasOccuredSavingTheContactTheServerReturnCodeIs + iReturn.ToString());
						
						success = false;
					}
					else
						oDA.DeleteClient(ClientID, oAO.AppConfig.EnableSharedContacts, m_sContactSyncDBLocation);
				}
				else
					oDA.DeleteClient(ClientID, oAO.AppConfig.EnableSharedContacts, m_sContactSyncDBLocation);
			}
			else
				oDA.DeleteClient(ClientID, oAO.AppConfig.EnableSharedContacts, m_sContactSyncDBLocation);

			return success;
		}

        /// <summary>
        /// Imports the list of contact structures into the Paradigm
        /// database. The structure will use the enough of the fields
        /// to determine if contacts already exist and will automatically
        /// update existing contacts
        /// </summary>
        /// <param name="alContacts">A List of ClientsStruct contact structures</param>
        public void ImportContacts(ArrayList alContacts)
        {
            // Holds the button value from the last prompt. Only "update" and "create", compared in
            // lower case, lead to a write.
            string sResult = string.Empty;
            try
            {
                // Set inside the try so the finally block clears it even when a save or cast
                // throws.
                m_bIngoreSharedDatabase = true;
                for (int i = 0; i < alContacts.Count; i++)
                {
                    // An item that is not a ClientsStruct throws InvalidCastException, and the
                    // finally block still resets the flag.
                    ClientsStruct oContactInfo = (ClientsStruct)alContacts[i];
                    // Without an integration ID, duplicates are found only by matching ShipName.
                    if (string.IsNullOrEmpty(oContactInfo.IntegrationID))
                    {
                        if (HaveContactName(oContactInfo.ShipName))
                        {
                            sResult = ShowWarningMessage(string.Format(ContactsResources.Strings.AlreadyExistsWouldYouLikeToUpdateTheExistingContactIfYouChooseNoThisContactWillBeAddedAsANewContact, this.ApplicationObject.AppConfig.SystemNameContactSingular, oContactInfo.ShipName));
                            // On Update, GetContactID resolves the name to an ID, the stored
                            // contact is merged, and Edit writes it locally. MergeContact returns
                            // an empty ID when loading fails, which skips the write. Cancel skips
                            // the record.
                            if (sResult.ToLower() == "update")
                            {
                                oContactInfo.ClientID = GetContactID(oContactInfo.ShipName);
                                oContactInfo = MergeContact(oContactInfo);
                                if (oContactInfo.ClientID != Guid.Empty)
                                    Edit(ref oContactInfo, true, true);
                            }
                            else if (sResult.ToLower() == "create")
                                Save(ref oContactInfo, true, true);

                        }
                        else
                            Save(ref oContactInfo, true, true);
                    }
                    else
                    {
                        // With an integration ID, matching is by that ID first, and the name is
                        // checked only when nothing matches.
                        List<Guid> contactIDList = GetContactIDListFromIntegration(oContactInfo.IntegrationID);
                        if (contactIDList.Count == 0)
                        {
                            if (HaveContactName(oContactInfo.ShipName))
                            {
                                // This message is formatted without ShipName.
                                sResult = ShowWarningMessage(string.Format(ContactsResources.Strings.AContactAlreadyExistWithTheNameYouHaveEnteredWouldYouLikeToSaveAnAdditionalContactWithTheSameName, this.ApplicationObject.AppConfig.SystemNameContactSingular));
                                // Update opens the contact dialog and changes oContactInfo in
                                // memory only. Control then falls through to Save below, which
                                // adds it as a contact. Create also reaches Save. Anything else
                                // skips to the next record.
                                if (sResult.ToLower() == "update")
                                    Edit(ref oContactInfo, this.ApplicationObject.AppConfig.ApplicationIconActual);
                                else if (sResult.ToLower() != "create")
                                    continue;
                                
                            }
                            // Also reached directly when no contact has this name.
                            Save(ref oContactInfo, true, true);
                        }
                        else
                        {
                            // Example: two stored contacts share this integration ID. On Update,
                            // each is loaded, merged and edited in turn. On Create, one new
                            // contact is added. Any other choice skips the record.
                            sResult = ShowWarningMessage(string.Format(ContactsResources.Strings.AlreadyExistsWouldYouLikeToUpdateTheExistingContactIfYouChooseNoThisContactWillBeAddedAsANewContact,
                                this.ApplicationObject.AppConfig.SystemNameContactSingular, oContactInfo.ShipName));
                            if (sResult.ToLower() == "update")
                            {
                                foreach (Guid curContactID in contactIDList)
                                {
                                    // oContactInfo is reused, and only its ClientID changes on
                                    // each pass, so every merge copies the same imported fields.
                                    oContactInfo.ClientID = curContactID;
                                    ClientsStruct mergedContactInfo = MergeContact(oContactInfo);
                                    if (mergedContactInfo.ClientID != Guid.Empty)
                                        Edit(ref mergedContactInfo, true, true);
                                }
                            }
                            else if (sResult.ToLower() == "create")
                                Save(ref oContactInfo, true, true);
                        }
                    }
                }
            }
            finally
            {
                m_bIngoreSharedDatabase = false;
            }
        }

	    /// <summary>
        /// Shows a warning message with a list of options in regards
        /// to the import of contacts, if the contact name matches another
        /// contact name already in the system.
        /// </summary>
        /// <param name="message">Message to display on the warning.</param>
        /// <returns>Returns the value of the button clicked (Create, Update, Cancel)</returns>
	    private string ShowWarningMessage(string message)
        {
            // Builds a warning box with three buttons and returns the Value of the one the user
            // picks. No button is flagged as the cancel button.
            FENMEROMessageBox oBox = new FENMEROMessageBox();
            oBox.FormIcon = this.ApplicationObject.AppConfig.ApplicationIconActual;
            oBox.Icon = StandardMessageBoxIcons.Warning;
            oBox.Caption = ContactsResources.Strings.Import;
            oBox.Text = message;

            FENMEROMessageBoxButton oButton = new FENMEROMessageBoxButton();
            oButton.IsCancelButton = false;
            oButton.Text = string.Format(ContactsResources.Strings.UpdateContact, this.ApplicationObject.AppConfig.SystemNameContactSingular);
            // ImportContacts compares these values in lower case, so the case used here does not
            // matter to it.
            oButton.Value = "Update";
            oBox.AddButton(oButton);

            oButton = new FENMEROMessageBoxButton();
            oButton.IsCancelButton = false;
            oButton.Text = string.Format(ContactsResources.Strings.CreateNewContact, this.ApplicationObject.AppConfig.SystemNameContactSingular);
            oButton.Value = "Create";
            oBox.AddButton(oButton);

            oButton = new FENMEROMessageBoxButton();
            oButton.IsCancelButton = false;
            oButton.Text = ContactsResources.Strings.Cancel;
            oButton.Value = "Cancel";
            oBox.AddButton(oButton);

            return oBox.Show();
        }

        /// <summary>
        /// Returns the merged contact. Loads the contact found in the
        /// contact database and overwrites its general fields with the
        /// values of the specified structure.
        /// </summary>
        /// <param name="oCS">Contact structure whose values are copied onto the loaded contact</param>
        /// <returns>Merged Contact Structure</returns>
	    private ClientsStruct MergeContact(ClientsStruct oCS)
        {
            ClientsStruct oCSMerged = new ClientsStruct();
            // Starts from the stored contact and copies only the general and ship fields below.
            // Any other field keeps its loaded value.
            // If the stored contact cannot be loaded, an empty structure with an empty ID is
            // returned so the caller does not update the contact.
            if (!this.Load(oCS.ClientID, ref oCSMerged, false))
                return new ClientsStruct();
            // The IntegrationID is also copied, so the stored contact takes the imported record's
            // value.
            oCSMerged.IntegrationID = oCS.IntegrationID;
            oCSMerged.ShipName = oCS.ShipName;
            oCSMerged.ShipAddr2 = oCS.ShipAddr2;
            oCSMerged.ShipAddr1 = oCS.ShipAddr1;
            oCSMerged.ShipPhone = oCS.ShipPhone;
            oCSMerged.ShipCity = oCS.ShipCity;
            oCSMerged.ShipCountry = oCS.ShipCountry;
            oCSMerged.ShipState = oCS.ShipState;
            oCSMerged.ShipZip = oCS.ShipZip;
            oCSMerged.Lot = oCS.Lot;
            oCSMerged.ShipCounty = oCS.ShipCounty;
            oCSMerged.ShipMobilePhone = oCS.ShipMobilePhone;
            oCSMerged.ShipFax = oCS.ShipFax;
            oCSMerged.ShipCustomerInfo = oCS.ShipCustomerInfo;
            oCSMerged.ShipEmail = oCS.ShipEmail;
            return oCSMerged;
        }

        /// <summary>
        /// Set only by the seven-argument Edit from the dialog. It keeps its default of false until
        /// that method accepts a dialog.
        /// </summary>
        public bool CreateNewQuote { get; private set; }
		#endregion METHODS
	}
}
