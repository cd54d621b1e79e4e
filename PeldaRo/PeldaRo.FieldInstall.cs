/*
 * Extends the partial programming-points class with quote-editing hooks. It filters the shipping
 * branches offered for a client, and it drives a custom integration button that opens a SKU entry
 * dialog. It also keeps line-item extra-field slots and custom setup charges in step with the
 * name-value data stored on each line item. The line-item helpers copy that data into numbered
 * ExtraFields slots, and their quote-level wrappers loop over every line item master unless a skip
 * flag is set. Two business-segment routines share the same lookup and fallback rules, and one of
 * them also binds a combo box.
 */
using ZALDETIA.ApplicationObject;


using ZALDETIA.CommonLibrary;



using ZALDETIA.CommonLibrary.NameValue;

using ZALDETIA.CommonLibrary.Quotation;

using ZALDETIA.ParadigmPlus.ProgrammingPoints;

using ZALDETIA.ParadigmPlus.WebCommon;

using AlviLin;

using TelreRex;


using System;


using System.Collections.Generic;

using System.Drawing;

using System.IO;

using System.Linq;

using System.Linq.Expressions;



using System.Windows.Forms;
namespace PeldaRo
{
   public partial class PeldaRo : AProgrammingPoints
   {
      /// <summary>
      /// Custom filter client's shipping branches when binding shipping branch control
      /// </summary>
      /// <param name="param"></param>
      /// <returns></returns>
      public override bool CustomFilterShippingBranches(CustomFilterShippingBranchesParameters param)
      {
         // The list is replaced up front, so a caller gets an empty list rather than stale data
         // when the client ID is empty or the client has no sales people.
         param.ShippingBranchList = new ShippingBranchList();
         if (param.ClientID != Guid.Empty)
         {
            // The client record is read only to learn which sales rep is the client's own, so that
            // rep's default branch can be flagged below.
            ClientData oClient = param.RemoteDataAccess.GetClientData(param.ClientID);

            SalesRepList oSalesReps = param.RemoteDataAccess.GetSalesPeople(param.ClientID);
            if (oSalesReps != null && oSalesReps.Count > 0)
            {
               ShippingBranch oClientSalesRepDefaultShippingBranch = null;
               RemoteDataAccess oRemoteDataAccess = new RemoteDataAccess();

               // Keyed by branch ID so a branch served by several sales reps appears once; the
               // first rep that returns a branch supplies the object that is kept.
               Dictionary<Guid, ShippingBranch> dShippingBranches = new Dictionary<Guid, ShippingBranch>();

               foreach (SalesRep oSalesRep in oSalesReps)
               {
                  ShippingBranchList oSalesRepShippingBranches = oRemoteDataAccess.GetShippingBranches(param.SQLServerConnectionString, oSalesRep.SalesRepID);
                  if (oSalesRepShippingBranches != null && oSalesRepShippingBranches.Count > 0)
                  {
                     foreach (ShippingBranch oSalesRepShippingBranch in oSalesRepShippingBranches)
                     {
                        // This check must run before Default is cleared below, because it reads
                        // the flag as the data source set it. Only the client's own sales rep can
                        // supply the default branch.
                        if (oSalesRep.SalesRepID == oClient.SalesRepID && oSalesRepShippingBranch.Default)
                        {
                           oClientSalesRepDefaultShippingBranch = oSalesRepShippingBranch;
                        }

                        if (!dShippingBranches.ContainsKey(oSalesRepShippingBranch.ShippingBranchID))
                        {
                           // Every kept branch starts as non-default so at most one branch ends up
                           // flagged, even when several reps each have their own default.
                           oSalesRepShippingBranch.Default = false;
                           dShippingBranches.Add(oSalesRepShippingBranch.ShippingBranchID, oSalesRepShippingBranch);
                        }
                     }
                  }
               }

               if (oClientSalesRepDefaultShippingBranch != null)
               {
                  // The flag is set through a lookup by ID, because the default branch may be a
                  // duplicate whose first copy came from another rep; the stored copy is the one
                  // that reaches the list.
                  dShippingBranches[oClientSalesRepDefaultShippingBranch.ShippingBranchID].Default = true;
               }

               foreach (Guid oShippingBranchID in dShippingBranches.Keys)
               {
                  param.ShippingBranchList.Add(dShippingBranches[oShippingBranchID]);
               }
            }
         }
         // Always reports true, whether or not any branches were found.
         return true;
      }

      public override bool CustomIntegrationButtonVisible(clsApplicationObject AppObject)
      {
         // The button is shown only to users who hold this security right.
         return AppObject.User.ValidateSecurity(
            "MTN_CanAccessSKUOrderEntry"
         );
      }

      public override Image CustomIntegrationButtonImage(clsApplicationObject AppObject)
      {
         // Starts from the base image so the button still has an icon when the custom file is
         // absent.
         Image oCustomIntegrationButtonImage = base.CustomIntegrationButtonImage(AppObject);

         // Resolved against the application path, so the icon is looked for in an images folder
         // beside the application.
         string sPK3ImagePath = Path.Combine(AppObject.AppPath, @"images\SKUButton.ico");
         if (File.Exists(sPK3ImagePath))
         {
            oCustomIntegrationButtonImage = Image.FromFile(sPK3ImagePath);
         }

         return oCustomIntegrationButtonImage;
      }

      public override bool CustomIntegrationButtonEnabled(clsApplicationObject appObject, clsQuotation quote)
      {
         // Worked cases: a null quote, a lost quote or a read-only quote stays disabled. An
         // ordered quote needs the ReOrderQuote right. Any quote that passes those checks is
         // enabled only if its allowed brands include the configured brand ID.
         bool bEnabled = false;
         if (quote != null && quote.Status != QuoteStatus.Lost && !quote.ReadOnly)
         {
            if (quote.Status != QuoteStatus.Ordered || appObject.User.ValidateSecurity("ReOrderQuote"))
            {
               if (quote.BrandsAllowed.Contains(VALDENORCustomConfiguration.MittenBrandID))
               {
                  bEnabled = true;
               }
            }
         }
         return bEnabled;
      }

      public override string CustomIntegrationButtonCaption(clsApplicationObject AppObject, clsQuotation Quote)
      {
         // Caption and tooltip both return the same configured label.
         return VALDENORCustomConfiguration.SKUButtonLabel;
      }

      public override string CustomIntegrationButtonToolTip(clsApplicationObject AppObject, clsQuotation Quote)
      {
         return VALDENORCustomConfiguration.SKUButtonLabel;
      }

      public override void RunCustomIntegration(RunCustomIntegrationData data)
      {
         // Checks whether the quote's line items are out of date before the dialog opens, so SKU
         // entry never works on stale line items.
         LineItemsOutOfDateInfo oLineItemsOutOfDate = new LineItemsOutOfDateInfo(false, data.Quote, false, data.AppObject, UpdateLocations.RunCustomIntegration);
         if (LineItemsOutOfDate(oLineItemsOutOfDate))
         {
            MessageBox.Show(global::PeldaRo.Strings.PKOutOfDate, VALDENORCustomConfiguration.SKUButtonLabel);
            return;
         }

         // Slot 0 of the quote's extra fields is saved here and written back after the dialog
         // closes, whatever the dialog result, so the SKU form cannot leave its own value in that
         // slot.
         object _ExtraField = data.Quote.ExtraFields[0];
         SKUQuickOrderEntry.FormSKUEntry oSKUEntry = new SKUQuickOrderEntry.FormSKUEntry(data.AppObject, data.Quote, this);
         oSKUEntry.StartPosition = FormStartPosition.CenterParent;
         if (oSKUEntry.ShowDialog() == DialogResult.OK)
         {
            // Only an OK result marks the quote for a full update and asks for a refresh; a
            // cancelled dialog leaves the quote's dirty state untouched.
            data.QuoteDirtyStatus = DirtyStatus.FullUpdate;
            RefreshQuote = true;
         }
         data.Quote.ExtraFields[0] = _ExtraField;
      }

      /// <summary>
      /// SKE setup charges lost while opening quote from SKC Quote Manager
      /// </summary>
      /// <param name="Param"></param>
      /// <returns></returns>
      public override bool AfterGlobalChangesBeforeRefresh(GlobalChangesInfo Param)
      {
         // The base handling runs first, and the SKU entry extra fields are then set again on each
         // line item master the global change touched.
         base.AfterGlobalChangesBeforeRefresh(Param);

         // A null affected list is skipped, and the method still returns true.
         if (Param.AffectedLineItemMaster != null)
         {
            foreach (clsLineItemMaster oLineItemMaster in Param.AffectedLineItemMaster)
            {
               VALDENORShared.SetSKUEntryExtraFields(oLineItemMaster);
            }
         }

         return true;
      }

      #region "Private Methods"
      private void UpdateBusinessSegmentControl(clsApplicationObject appObject, clsQuotation oQuote, ComboBox cbxBusinessSegment, Guid salesRepID)
      {
         // The combo is emptied first, so an early return leaves it blank while the quote's
         // business segment is left as it was.
         cbxBusinessSegment.Items.Clear();

         // Returns early only when all three hold: the user lacks the view-all right, is not a
         // manufacturer, and no sales rep is known.
         if (!appObject.User.ValidateSecurity("VALDENOR_CanViewAllBusinessSegments")
             && !appObject.User.Manufacturer
             && salesRepID == Guid.Empty)
         {
            return;
         }

         bool bNewQuote = false;
         // Only quotes recorded in the new-quote dictionary may fall back to the sales rep's
         // default segment further down.
         if (m_dNewQuoteFlag.ContainsKey(oQuote.QuotationID))
         {
            bNewQuote = true;
         }

         LocalDataAccess oLocalDataAccess = new LocalDataAccess();
         RemoteDataAccess oRemoteDataAccess = new RemoteDataAccess();

         oLocalDataAccess.StandardLocalDataAccess = appObject.LocalDataAccess;

         //Fetch Business Segments
         BusinessSegmentList oBusinessSegments;

         BusinessSegment oDefaultBusinessSegment = null;

         // Manufacturers read the segment list from the remote SQL Server source and users with
         // the view-all right read it locally; both pass Guid.Empty instead of a rep ID. Any other
         // user gets the local list for the given sales rep.
         if (appObject.User.Manufacturer)
         {
            oBusinessSegments = oRemoteDataAccess.GetBusinessSegments(appObject.AppConfig.SQLServerConnectionString, Guid.Empty);
         }
         else if (appObject.User.ValidateSecurity("VALDENOR_CanViewAllBusinessSegments"))
         {
            oBusinessSegments = oLocalDataAccess.GetBusinessSegments(appObject.AppConfig, Guid.Empty);
         }
         else
         {
            oBusinessSegments = oLocalDataAccess.GetBusinessSegments(appObject.AppConfig, salesRepID);
         }

         // A default segment is looked up only when a sales rep is known; otherwise it stays null
         // and the default fallback cannot match.
         if (salesRepID != Guid.Empty)
         {
            if (appObject.User.Manufacturer)
            {
               oDefaultBusinessSegment = oRemoteDataAccess.GetDefaultBusinessSegment(appObject.AppConfig.SQLServerConnectionString, salesRepID);
            }
            else
            {
               oDefaultBusinessSegment = oLocalDataAccess.GetDefaultBusinessSegment(appObject.AppConfig, salesRepID);
            }
         }

         // A quote with no segment (0) is first given the chance to take the client's default,
         // before matching against the list.
         if (oQuote.BusinessSegment == 0)
         {
            SetClientDefaultBusinessSegmentToQuote(appObject, oQuote);
         }

         //Bind Business Segments to control
         BusinessSegment oBusinessSegmentToSelect = null;
         // Every segment is added to the combo; the loop does not break on a match, so with
         // duplicate IDs the last matching item is the one selected.
         foreach (BusinessSegment oItem in oBusinessSegments)
         {
            cbxBusinessSegment.Items.Add(oItem);
            if (oQuote.BusinessSegment > 0 && oQuote.BusinessSegment == oItem.ID)
            {
               oBusinessSegmentToSelect = oItem;
            }
         }

         //Check to see if the default BusinessSegment is available in the business segments
         if (oBusinessSegmentToSelect == null && bNewQuote)
         {
            foreach (BusinessSegment oItem in oBusinessSegments)
            {
               if (oDefaultBusinessSegment != null && oDefaultBusinessSegment.ID == oItem.ID)
               {
                  oBusinessSegmentToSelect = oItem;
                  break;
               }
            }
         }

         // When nothing matches, both the combo selection and the quote's segment are cleared, so
         // the quote never keeps a segment the user cannot pick.
         if (oBusinessSegmentToSelect == null)
         {
            cbxBusinessSegment.SelectedItem = null;

            oQuote.BusinessSegment = 0;

            return;
         }

         cbxBusinessSegment.SelectedItem = oBusinessSegmentToSelect;
         oQuote.BusinessSegment = oBusinessSegmentToSelect.ID;
      }

      private void UpdateQuoteBusinessSegment(clsApplicationObject appObject, clsQuotation quote)
      {
         LocalDataAccess oLocalDataAccess = new LocalDataAccess();
         RemoteDataAccess oRemoteDataAccess = new RemoteDataAccess();

         oLocalDataAccess.StandardLocalDataAccess = appObject.LocalDataAccess;

         //Get quote's sales rep
         string sSalesRepID = GetQuoteHeaderFieldValue(quote.QuoteHeader.QuoteHeaderXML, "salespersonID");
         // Defaults to Guid.Empty when the header has no sales person ID; a malformed value makes
         // the Guid constructor throw.
         Guid oQuotesSalesRepID = new Guid();

         if (!string.IsNullOrEmpty(sSalesRepID))
         {
            oQuotesSalesRepID = new Guid(sSalesRepID);
         }

         //Fetch business segments
         BusinessSegmentList oBusinessSegments;

         BusinessSegment oDefaultBusinessSegment = null;

         // Segment list and default lookups follow the same three-way rules as
         // UpdateBusinessSegmentControl, with the rep taken from the quote header instead of a
         // parameter.
         if (appObject.User.Manufacturer)
         {
            oBusinessSegments = oRemoteDataAccess.GetBusinessSegments(appObject.AppConfig.SQLServerConnectionString, Guid.Empty);
         }
         else if (appObject.User.ValidateSecurity("VALDENOR_CanViewAllBusinessSegments"))
         {
            oBusinessSegments = oLocalDataAccess.GetBusinessSegments(appObject.AppConfig, Guid.Empty);
         }
         else
         {
            oBusinessSegments = oLocalDataAccess.GetBusinessSegments(appObject.AppConfig, oQuotesSalesRepID);
         }

         if (oQuotesSalesRepID != Guid.Empty)
         {
            if (appObject.User.Manufacturer)
            {
               oDefaultBusinessSegment = oRemoteDataAccess.GetDefaultBusinessSegment(appObject.AppConfig.SQLServerConnectionString, oQuotesSalesRepID);
            }
            else
            {
               oDefaultBusinessSegment = oLocalDataAccess.GetDefaultBusinessSegment(appObject.AppConfig, oQuotesSalesRepID);
            }
         }

         // A quote with no segment (0) is first given the chance to take the client's default,
         // before matching against the list.
         if (quote.BusinessSegment == 0)
         {
            SetClientDefaultBusinessSegmentToQuote(appObject, quote);
         }

         BusinessSegment oBusinessSegmentToSelect = null;
         foreach (BusinessSegment oItem in oBusinessSegments)
         {
            if (quote.BusinessSegment > 0 && quote.BusinessSegment == oItem.ID)
            {
               oBusinessSegmentToSelect = oItem;
            }
         }

         //Check to see if the default BusinessSegment is available in the quote's business segment
         if (oBusinessSegmentToSelect == null)
         {
            foreach (BusinessSegment oItem in oBusinessSegments)
            {
               if (oDefaultBusinessSegment != null && oDefaultBusinessSegment.ID == oItem.ID)
               {
                  oBusinessSegmentToSelect = oItem;
                  break;
               }
            }
         }

         // With no match, the quote's segment is reset to 0 rather than kept.
         if (oBusinessSegmentToSelect == null)
         {
            quote.BusinessSegment = 0;

            return;
         }

         quote.BusinessSegment = oBusinessSegmentToSelect.ID;
      }

      private bool CalculateAdditionalLineSetupCharges(clsApplicationObject appObject, clsQuotation quote, clsLineItemMaster newLIM = null, clsLineItemMaster deletedLIM = null, QuoteShippingInfo shippingInfo = null)
      {
         bool result = true;
         
         // A newly added master's extra-field slots are filled before the charge calculations run,
         // so they see current values for it.
         if (newLIM != null)
         {
            SetFieldInstallAndLockoutExtraFields(newLIM);
            SetExtraFields(newLIM);
         }
         // The non-short-circuit & makes both calculations run even when one of them returns
         // false; the result is true only if both return true.
         return result & CalculateFieldInstallCharge(appObject, quote, newLIM, deletedLIM, shippingInfo)
             & CalculatePackagedScreenCharges(appObject, quote, newLIM, deletedLIM);
      }

      private void CalculateFITripSetupCharges(clsApplicationObject appObject, clsQuotation quote, clsLineItemMaster oNewLIM = null, clsLineItemMaster deletedLIM = null)
      {
         // Lockout service types are excluded, so only field-install and trip service types
         // produce charges here.
         List<ServiceTypeSetting> serviceTypesInPK = VALDENORShared.GetAllActiveServiceTypes(quote, oNewLIM)
            .Where(s => !s.IsLockout).ToList();

         //identify custom setup charges to be removed
         List<SetupCharge> customChargesToRemove = new List<SetupCharge>();

         // Setup charges with CustomSetupChargeID -1 are the ones this method creates. Any of them
         // whose name no longer matches an active service type is gathered and then removed in a
         // separate loop, because the list cannot change while it is being enumerated.
         foreach (SetupCharge oSetupCharge in quote.SetupCharges)
         {
            if (oSetupCharge.CustomSetupChargeID == -1 && !serviceTypesInPK.Any(s => s.SetupChargeName == oSetupCharge.Name))
            {
               customChargesToRemove.Add(oSetupCharge);
            }
         }

         //remove them
         foreach (SetupCharge oSetupCharge in customChargesToRemove)
         {
            quote.SetupCharges.Remove(oSetupCharge);
         }


         //add new custom setup charges
         List<string> addedNew = new List<string>();
         foreach (ServiceTypeSetting oSetting in serviceTypesInPK)
         {
            if (!string.IsNullOrEmpty(oSetting.SetupChargeName) && !addedNew.Contains(oSetting.SetupChargeName))
            {
               // The custom setup charges are fetched again for each distinct charge name, and the
               // first entry whose name matches the setting's charge name is used.
               CustomSetupCharge oCSC = appObject.DataAccess.GetCustomSetupCharges(false, false, new List<CustomSetupChargeType> { CustomSetupChargeType.FledgedDealerPayment }).FirstOrDefault(x => x.Name == oSetting.SetupChargeName);

               // A non-trip setting without a priced custom charge gets its existing generated
               // charge removed. Past this test, a non-trip setting is sure to have a non-null
               // custom charge with a DealerPrice above zero.
               if ((oCSC == null || oCSC.DealerPrice <= 0) && !oSetting.IsTripCharge)
               {
                  if (quote.SetupCharges.HasCharge(oSetting.SetupChargeName))
                  {
                     foreach (SetupCharge oSetupCharge in quote.SetupCharges)
                     {
                        if (oSetupCharge.CustomSetupChargeID == -1 && oSetupCharge.Name == oSetting.SetupChargeName)
                        {
                           quote.SetupCharges.Remove(oSetupCharge);
                           // The loop stops right after Remove, so enumeration never continues
                           // over the changed collection.
                           break;
                        }
                     }
                  }
               }
               else
               {
                  SetupCharge tempSetupCharge = new SetupCharge();
                  bool editMode = false;
                  // An existing generated charge with the same name is edited in place; only when
                  // none exists is the new object added at the end.
                  foreach (SetupCharge oSetupCharge in quote.SetupCharges)
                  {
                     if (oSetupCharge.CustomSetupChargeID == -1 && oSetupCharge.Name == oSetting.SetupChargeName)
                     {
                        tempSetupCharge = oSetupCharge;
                        editMode = true;
                        break;
                     }
                  }

                  if (oSetting.IsTripCharge)
                  {
                     bool found = false;
                     float tripCharge = 0;
                     float payment = 0;
                     // Takes the first line item, on any master except the one being deleted,
                     // whose trip-charge extra field splits on ':' into exactly two floats. For
                     // example, "150:120" gives a customer and list price of 150 and a dealer
                     // price of 120.
                     foreach (clsLineItemMaster oLIM in quote.LineItemMasters)
                     {
                        if (oLIM.LineItems != null && oLIM != deletedLIM)
                        {
                           foreach (clsLineItem oLI in oLIM.LineItems)
                           {
                              if (oLI.ExtraDataClass.ExtraFields[TripChargeName] != null)
                              {
                                 string[] values = oLI.ExtraDataClass.ExtraFields[TripChargeName].Value.Split(':');
                                 if (values != null && values.Count() == 2 && float.TryParse(values[0], out tripCharge) && float.TryParse(values[1], out payment))
                                 {
                                    found = true;
                                    break;
                                 }
                              }
                           }
                           if (found)
                           {
                              // Resetting found before breaking leaves the outer loop at the first
                              // match instead of letting later masters override it.
                              found = false;
                              break;
                           }
                        }
                     }

                     tempSetupCharge.CustomerPrice = tripCharge;
                     tempSetupCharge.ListPrice = tripCharge;

                     // The tax price is updated at this point, before DealerPrice is set and
                     // before any markup recalculation.
                     VALDENORShared.UpdateSetupChargeTaxPrice(quote, tempSetupCharge, m_oAppObject);

                     tempSetupCharge.DealerPrice = payment;
                     // For clients whose markup is a percentage from the dealer price, the
                     // customer price is rebuilt from the dealer price. For example, a dealer
                     // price of 120 with a MarkupPct of 0.25 gives 150.
                     if (appObject.DataAccess.GetClientMarkupType(quote.ClientID) == MarkupTypes.PercentageFromDealer)
                     {
                        tempSetupCharge.CustomerPrice = tempSetupCharge.DealerPrice * (1 + tempSetupCharge.MarkupPct);
                     }
                  }
                  else
                  {
                     DateTime dEffectiveDate = GetDiscountEffectiveDate(new GetDiscountEffectiveDateParams(appObject, quote));
                     // Only the discount named exactly "Client Discount" that applies at the
                     // quote's discount effective date is used.
                     DiscountInfo oClientDiscount = appObject.DataAccess.GetDiscountsForClient(quote.ClientID, dEffectiveDate).Cast<DiscountInfo>().FirstOrDefault(d => d.Name == "Client Discount");

                     float clientDiscount = 0;
                     if (oClientDiscount != null)
                        clientDiscount = (float)oCSC.DealerPrice * oClientDiscount.Value;

                     tempSetupCharge.CustomerPrice = oCSC.DealerPrice;
                     tempSetupCharge.ListPrice = oCSC.DealerPrice;

                     MarkupTypes markupType = appObject.DataAccess.GetClientMarkupType(quote.ClientID);

                     // As in the trip branch, the tax price is updated before the discounted
                     // DealerPrice and the markup are applied.
                     VALDENORShared.UpdateSetupChargeTaxPrice(quote, tempSetupCharge, m_oAppObject);
                     tempSetupCharge.DealerPrice = oCSC.DealerPrice - clientDiscount;
                     if (markupType == MarkupTypes.PercentageFromDealer)
                     {
                        tempSetupCharge.CustomerPrice = tempSetupCharge.DealerPrice * (1 + tempSetupCharge.MarkupPct);
                     }
                  }

                  tempSetupCharge.Name = oSetting.SetupChargeName;
                  // A service code of FI in any letter case gets a "Field Install " prefix on the
                  // description; any other code uses the bare charge name.
                  if (oSetting.Code.ToUpper() == "FI")
                  {
                     tempSetupCharge.Description = "Field Install " + oSetting.SetupChargeName;
                  }
                  else
                  {
                     tempSetupCharge.Description = oSetting.SetupChargeName;
                  }

                  // The -1 ID marks the charge as generated here, which is how the removal and
                  // edit loops above recognise it on later runs.
                  tempSetupCharge.CustomSetupChargeID = -1;
                  tempSetupCharge.Custom = true;

                  if (!editMode)
                  {
                     quote.SetupCharges.Add(tempSetupCharge);
                  }
               }
               // The name is recorded whether the charge was removed, edited or added, so later
               // settings with the same name are skipped.
               addedNew.Add(oSetting.SetupChargeName);
            }
         }
      }

      private bool CalculateFieldInstallCharge(clsApplicationObject appObject, clsQuotation quote, clsLineItemMaster newLIM, clsLineItemMaster deletedLIM, QuoteShippingInfo shippingInfo)
      {
         bool result = true;

         try
         {
            // Fills the field-install and lockout slots on every master of the quote. The skip
            // flag is cleared in the finally block, so later quote-level calls are not suppressed
            // even if this one throws.
            SetFieldInstallAndLockoutExtraFields(quote);

            this.m_bSkipFieldInstallAndLockoutExtraFieldSetting = true;
         }
         catch (Exception ex)
         {
            throw ex;
         }
         finally
         {
            this.m_bSkipFieldInstallAndLockoutExtraFieldSetting = false;
         }

         // This calculation always returns true when it does not throw.
         return result;
      }

      /// <summary>
      /// Set ExtraFields
      /// </summary>
      /// <param name="quote"></param>
      private void SetPackagedScreenExtraFields(clsQuotation quote)
      {
         // Does nothing while the packaged-screen skip flag is set or when the quote has no line
         // item masters.
         if (!m_bSkipPackagedScreenExtraFieldSetting && quote != null && quote.LineItemMasters != null && quote.LineItemMasters.Count > 0)
         {
            // For each clsLineItemMaster
            foreach (clsLineItemMaster oLineItemMaster in quote.LineItemMasters)
            {
               // Set quote custom fields
               SetExtraFields(oLineItemMaster);
            }
         }
      }

      private void SetExtraFields(clsLineItemMaster lim)
      {
         if (lim != null && lim.LineItems != null && lim.LineItems.Count > 0)
         {
            bool isAnyPKGeneratedLine = false;
            foreach (clsLineItem oLineItem in lim.LineItems)
            {
               // The three slots are blanked first, so a value removed from the item's extra data
               // does not linger from an earlier run.
               oLineItem.ExtraFields[enumLineItemExtraFields.PackagedScreenQuantity] = string.Empty;
               oLineItem.ExtraFields[enumLineItemExtraFields.HandleQuantity] = string.Empty;
               oLineItem.ExtraFields[7] = string.Empty;

               if (oLineItem.ExtraDataClass != null && oLineItem.ExtraDataClass.ExtraFields != null && oLineItem.ExtraDataClass.ExtraFields.Count > 0)
               {
                  foreach (clsNameValue oExtraField in oLineItem.ExtraDataClass.ExtraFields)
                  {
                     // Names are lowercased before they are compared with the constants. If a name
                     // appears more than once, the last pair wins.
                     switch (oExtraField.Name.ToLower())
                     {
                        case PackagedScreenCountName:
                           oLineItem.ExtraFields[enumLineItemExtraFields.PackagedScreenQuantity] = oExtraField.Value;
                           break;
                        case HandlesSetupChargeCountName:
                           oLineItem.ExtraFields[enumLineItemExtraFields.HandleQuantity] = oExtraField.Value;
                           break;

                        case FIELD_LOCKOUT_FREIGHT_CHARGE_NAME:
                           // PK-generated lines never take the lockout freight value from their
                           // own data; they get it from a sibling line in the sync step below.
                           if (!oLineItem.IsPKGenerated)
                           {
                              oLineItem.ExtraFields[7] = oExtraField.Value;
                           }
                           break;

                        default:
                           break;
                     }
                  }
               }

               if (oLineItem.IsPKGenerated)
               {
                  isAnyPKGeneratedLine = true;
               }
            }
            // Syncing is needed only when a master holds more than one line and at least one of
            // them is PK-generated.
            if (lim.LineItems.Count > 1 && isAnyPKGeneratedLine)
            {
               SyncExtraFieldForPKGeneratedLine(lim);
            }
         }
      }

      private void SyncExtraFieldForPKGeneratedLine(clsLineItemMaster lim)
      {
         // Stays empty when every line on the master is PK-generated, so those lines end up with
         // an empty slot 7.
         string temp = string.Empty;

         // Find out correct setting of FIELD_LOCKOUT_FREIGHT_CHARGE_NAME to be shared with PK generated line
         foreach (clsLineItem oLineItem in lim.LineItems)
         {
            // The first non-generated line is the source. Slot 7 was already set to a string by
            // SetExtraFields, so ToString sees a value there.
            if (!oLineItem.IsPKGenerated)
            {
               temp = oLineItem.ExtraFields[7].ToString();
               break;
            }
         }

         // Every PK-generated line is overwritten with the source value, so all lines on the
         // master agree on slot 7.
         foreach (clsLineItem oLineItem in lim.LineItems)
         {
            if (oLineItem.IsPKGenerated)
            {
               oLineItem.ExtraFields[7] = temp;
            }
         }

      }

      private void SetFieldInstallAndLockoutExtraFields(clsQuotation quote)
      {
         // Enhanced Lockout and Field Install additional line extra fields.
         if (!m_bSkipFieldInstallAndLockoutExtraFieldSetting)
         {
            // The quote-level version does nothing while the field-install skip flag is set or
            // when the quote has no masters; the master-level overload below has no such guard.
            if (quote != null && quote.LineItemMasters != null && quote.LineItemMasters.Count > 0)
            {
               // For each clsLineItemMaster
               foreach (clsLineItemMaster oLineItemMaster in quote.LineItemMasters)
               {
                  // Set quote custom fields
                  SetFieldInstallAndLockoutExtraFields(oLineItemMaster);
               }
            }
         }
      }
      /// <summary>
      /// Helper method to set field install and lockout extra fields.
      /// It can be called from inventory before SetCustomFields which would call
      /// SetFieldInstallAndLockoutExtraFields(quote)
      /// </summary>
      /// <param name="lim"></param>
      private void SetFieldInstallAndLockoutExtraFields(clsLineItemMaster lim)
      {
         // Slots 2, 3 and 4 are blanked on every line before mapping, so lines without matching
         // data end up with empty slots.
         if (lim != null && lim.LineItems != null && lim.LineItems.Count > 0)
         {
            // For each clsLineItem
            foreach (clsLineItem oLineItem in lim.LineItems)
            {
               // Initialize
               oLineItem.ExtraFields[2] = string.Empty;
               oLineItem.ExtraFields[3] = string.Empty;
               oLineItem.ExtraFields[4] = string.Empty;

               // Set clsLineItem custom fields
               if (oLineItem.ExtraDataClass != null && oLineItem.ExtraDataClass.ExtraFields != null && oLineItem.ExtraDataClass.ExtraFields.Count > 0)
               {
                  // Each slot accepts two alternative names; if both appear, the later pair in the
                  // list wins. Slot 2 receives the field-install flag, slot 4 the lockout flag and
                  // slot 3 the parent ID.
                  foreach (clsNameValue oExtraField in oLineItem.ExtraDataClass.ExtraFields)
                  {
                     // Map ExtraFieldsDataClass.ExtraFields to clsLineItem.ExtraFields
                     switch (oExtraField.Name.ToLower())
                     {
                        case "fieldinstallflag":
                        case "hasfieldinstalladditionalline":
                           oLineItem.ExtraFields[2] = oExtraField.Value;
                           break;

                        case "lockoutflag":
                        case "hasenhancedlockoutadditionalline":
                           oLineItem.ExtraFields[4] = oExtraField.Value;
                           break;

                        case "fieldinstallandlockoutlineparentid":
                           oLineItem.ExtraFields[3] = oExtraField.Value;
                           break;
                     }
                  }
               }
            }
         }
      }

      private void UpdateShippingBranchControl(clsApplicationObject appObject, clsQuotation oQuote, ComboBox cbxShippingBranch, Guid salesRepID)
      {
         Guid noShippingBranchForSalesRep;
         // Forwards to the overload with an out parameter and discards the ID it returns.
         UpdateShippingBranchControl(appObject, oQuote, cbxShippingBranch, salesRepID, out noShippingBranchForSalesRep);
      }

      #endregion
   }
}
