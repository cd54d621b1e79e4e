/*
 * Hooks into a quoting application's programming points to decide who services a quote, add custom
 * search-grid columns, adjust quotes after copy, alternate creation, open and creation, and limit
 * which ship dates can be picked. The field m_dNewQuoteFlag links several hooks. AfterNewQuote,
 * and AfterQuoteCopy when the client changes, add the quote ID to it. UpdateShippingZoneControl
 * reads it to choose between a default zone and the zone saved in the header. AfterDisplayQuote
 * removes the ID. Ship-date limits come from UpdateShipDateRestrictions, which raises the picker's
 * MinDate by the lead time that CalculateQuoteLeadTime builds up and that
 * GetLeadTimeWithExcudedDays pushes past excluded dates.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using ZALDETIA.ApplicationObject;
using ZALDETIA.CommonLibrary;
using ZALDETIA.CommonLibrary.Quotation;
using ZALDETIA.CommonLibrary.Scheduling;
using ZALDETIA.Controls.ZALDETIACalendarControl;
using ZALDETIA.ParadigmPlus.ProgrammingPoints;
using NorlaNex;
using AlviLin;
using TelreRex;
using ExcludedDates = ZALDETIA.Controls.ZALDETIACalendarControl.ExcludedDates;
using ShippingBranch = ZALDETIA.ParadigmPlus.baseMainControl.ShippingBranch;

namespace PeldaRo
{
	public partial class PeldaRo : AProgrammingPoints
	{
		/// <summary>
		/// When AppObject is null the result is returned without setting UserIdList. An empty
		/// QuoteID passes the caller's list through unchanged. Any other ID is sent to the remote
		/// database, using the configured SQL Server connection string.
		/// </summary>
		public override GetUsersToServiceQuoteResultsParameters GetUsersToServiceQuote(GetUsersToServiceQuoteParameters param)
		{
			GetUsersToServiceQuoteResultsParameters getUsersToServiceQuoteResultsParameters = new GetUsersToServiceQuoteResultsParameters();
			if (param.AppObject != null)
			{
				RemoteDataAccess remoteDataAccess = new RemoteDataAccess();
				if (param.QuoteID == Guid.Empty)
				{
					getUsersToServiceQuoteResultsParameters.UserIdList = param.UserIdList;
				}
				else
				{
					getUsersToServiceQuoteResultsParameters.UserIdList = remoteDataAccess.GetUsersToServiceQuote(param.AppObject.AppConfig.SQLServerConnectionString, param.QuoteID, param.UserIdList);
				}
			}
			return getUsersToServiceQuoteResultsParameters;
		}

		/// <summary>
		/// Only direct child elements are examined, because the cast skips text and comment nodes.
		/// Each child named CashDepositRule creates a new CashDepositRules object, so when there
		/// are several, only the last one is returned. The result is null when the element is null
		/// or has no such child.
		/// </summary>
		private CashDepositRules LoadCashDepositRules(XmlElement element)
		{
			CashDepositRules cashDepositRules = null;
			if (element != null)
			{
				foreach (object childNode in element.ChildNodes)
				{
					XmlElement xmlElement = childNode as XmlElement;
					if (xmlElement != null)
					{
						string name = xmlElement.Name;
						if (name == "CashDepositRule")
						{
							cashDepositRules = new CashDepositRules();
							cashDepositRules.LoadSerialization(xmlElement);
						}
					}
				}
			}
			return cashDepositRules;
		}

		/// <summary>
		/// Both custom columns start out hidden. TradeDay gets red, bold 14-point Verdana text.
		/// Later, ShowHideCustomColumnsBasedOnView toggles only TradeDay, so ServiceCommunity stays
		/// hidden.
		/// </summary>
		public override void ConfigureGridCustomColumns(DataGridView dgvSearchResults, bool standardView)
		{
			DataGridViewColumn dataGridViewColumn = DataGridViewHelper.MakeTextColumn("TradeDay", "Trade Day", standardView);
			dataGridViewColumn.DefaultCellStyle.ForeColor = System.Drawing.Color.Red;
			dataGridViewColumn.DefaultCellStyle.Font = new System.Drawing.Font("Verdana", 14f, System.Drawing.FontStyle.Bold);
			dgvSearchResults.Columns.Add(dataGridViewColumn);
			dgvSearchResults.Columns["TradeDay"].Visible = false;
			dgvSearchResults.Columns.Add(DataGridViewHelper.MakeTextColumn("ServiceCommunity", "Service Community", standardView));
			dgvSearchResults.Columns["ServiceCommunity"].Visible = false;
		}

		/// <summary>
		/// Reading searchColumn.Value throws when the nullable is null. Enum values other than the
		/// two custom columns return an empty string.
		/// </summary>
		public override string GetColumnNameForCustomSearchColumn(int? searchColumn)
		{
			string result = string.Empty;
			VALDENORResourceSchedulingSearchColumn valdeNorResourceSchedulingSearchColumn = (VALDENORResourceSchedulingSearchColumn)searchColumn.Value;
			switch (valdeNorResourceSchedulingSearchColumn)
			{
				case VALDENORResourceSchedulingSearchColumn.TradeDay:
					result = "TradeDay";
					break;
				case VALDENORResourceSchedulingSearchColumn.ServiceCommunity:
					result = "ServiceCommunity";
					break;
			}
			return result;
		}

		public override void ShowHideCustomColumnsBasedOnView(DataGridView dgvSearchResults, bool standardView)
		{
			dgvSearchResults.Columns["TradeDay"].Visible = standardView;
		}

		/// <summary>
		/// DataTable.Load merges the remote rows into the caller's SearchResults table rather than
		/// replacing that table.
		/// </summary>
		public override void RunResourceSchedulingSearch(RunResourceSchedulingSearchParameters param)
		{
			RemoteDataAccess remoteDataAccess = new RemoteDataAccess();
			DataTable serviceQuoteSearchResults = remoteDataAccess.GetServiceQuoteSearchResults(param.ResourceSchedulingConfig, param.Filters, param.CustomFilters);
			param.SearchResults.Load(serviceQuoteSearchResults.CreateDataReader());
		}

		/// <summary>
		/// The steps run in order so that each recalculation sees the fields copied before it.
		/// Segment, branch and the shippingbranch header value are copied first. Setup and minimum
		/// service charges come next, then trip charges, and the pricing key is updated last.
		/// </summary>
		public override bool AfterQuoteCopy(AfterQuoteCopyOrAlternateInfo param)
		{
			bool result = base.AfterQuoteCopy(param);
			foreach (clsLineItemMaster newLineMaster in param.NewQuote)
			{
				VALDENORShared.SetSKUEntryExtraFields(newLineMaster);
			}
			// Marking the copy as new makes the zone combo select the branch's default zone rather
			// than the copied header value. Dictionary.Add throws if the ID is already present.
			if (param.NewQuote.ClientID != param.SelectedQuote.ClientID)
			{
				m_dNewQuoteFlag.Add(param.NewQuote.QuotationID, true);
			}
			param.NewQuote.BusinessSegment = param.SelectedQuote.BusinessSegment;
			param.NewQuote.ShippingBranchID = param.SelectedQuote.ShippingBranchID;
			string quoteHeaderFieldValue = GetQuoteHeaderFieldValue(param.SelectedQuote.QuoteHeader.QuoteHeaderXML, "shippingbranch");
			VALDENORShared.UpdateQuoteHeaderFieldValue(param.NewQuote, "shippingbranch", quoteHeaderFieldValue);
			CalculateAdditionalLineSetupCharges(param.AppObject, param.NewQuote, null, null, null);
			CalculateMinimumServiceCharge(param.NewQuote, param.AppObject);
			// Trip-charge values are blanked only for a copy made for a different client, so that
			// CalculateFITripSetupCharges below works them out again.
			if (param.NewQuote != null && param.NewQuote.ClientID != param.SelectedQuote.ClientID && param.NewQuote.LineItemMasters != null)
			{
				foreach (clsLineItemMaster lineItemMaster in param.NewQuote.LineItemMasters)
				{
					if (lineItemMaster.LineItems != null)
					{
						foreach (clsLineItem lineItem in lineItemMaster.LineItems)
						{
							if (lineItem.ExtraDataClass != null && lineItem.ExtraDataClass.ExtraFields[TripChargeName] != null)
							{
								lineItem.ExtraDataClass.ExtraFields[TripChargeName].Value = string.Empty;
							}
						}
					}
				}
			}
			CalculateFITripSetupCharges(param.AppObject, param.NewQuote, null, null);
			UpdateQuoteBusinessSegment(param.AppObject, param.NewQuote);
			if (param.NewQuote.ClientID != param.SelectedQuote.ClientID)
			{
				VALDENORShared.UpdateCustomQuoteHeaderFieldValue(param.NewQuote, "LockoutStatus", "");
			}
			// The pricing key is updated on the source quote first, then on the new quote.
			UpdatePKForQuoteHeaderChange(param.SelectedQuote, param.AppObject);
			UpdatePKOnCopy(param.NewQuote, param.SelectedQuote, param.AppObject);
			return result;
		}

		/// <summary>
		/// A change of client or business segment always triggers a pricing-key update and
		/// setup-charge recalculation. Otherwise the update runs only when the out-of-date check
		/// reports the PricingOutOfDate bit. Other out-of-date reasons alone do not trigger it.
		/// </summary>
		private void UpdatePKOnCopy(clsQuotation newQuote, clsQuotation originalQuote, clsApplicationObject appObject)
		{
			if (newQuote.ClientID != originalQuote.ClientID || newQuote.BusinessSegment != originalQuote.BusinessSegment)
			{
				UpdatePKandRecalculateSetupCharges(appObject, newQuote, true);
			}
			else
			{
				LineItemsOutOfDateInfo lineItemsOutOfDateInfo = new LineItemsOutOfDateInfo(isAlternate: false, newQuote, checkAllLineItems: true, appObject, UpdateLocations.None);
				if (LineItemsOutOfDate(lineItemsOutOfDateInfo) && (lineItemsOutOfDateInfo.OutOfDateReason & OutOfDateReasons.PricingOutOfDate) == OutOfDateReasons.PricingOutOfDate)
				{
					UpdatePKandRecalculateSetupCharges(appObject, newQuote, true);
				}
			}
		}

		/// <summary>
		/// After the base alternate logic runs, extra fields are set on every line master. Freight,
		/// lockout and trip charges are then recalculated, and extra header field 5 is cleared on
		/// the alternate.
		/// </summary>
		public override bool AfterCreateAlternate(AfterQuoteCopyOrAlternateInfo Params)
		{
			bool result = base.AfterCreateAlternate(Params);
			foreach (clsLineItemMaster lineItemMaster in Params.NewQuote.LineItemMasters)
			{
				SetExtraFields(lineItemMaster);
			}
			CalculateFreightCharge(Params.NewQuote, Params.AppObject);
			CalculateLockoutCharge(Params.NewQuote, Params.AppObject);
			CalculateFITripSetupCharges(Params.AppObject, Params.NewQuote, null, null);
			Params.NewQuote.ExtraFields[5] = string.Empty;
			return result;
		}

		/// <summary>
		/// Replaces the attribute display form with the custom one, carrying over all parameters
		/// plus AllowEditLineItem, and returns true.
		/// </summary>
		public override bool BeforeAttributeDisplay(BeforeAttributeDisplayFormInfo info, BeforeAttributeDisplayParams param)
		{
			VALDENORFormAttributeDisplay iAttributeDisplay = new VALDENORFormAttributeDisplay(param.Icon, param.Quote, param.AppObject, param.GetAll, param.ShowNonVisible, param.Attribute, param.Config, param.AlInconsistencCols, param.SharedAppFolderForTerminalServices, param.ProcessPreferences, param.SignOffMode)
			{
				AllowEditLineItem = param.AllowEditLineItem
			};
			info.IAttributeDisplay = iAttributeDisplay;
			return true;
		}

		public override bool AfterQuoteOpen(clsQuotation oQuote, clsApplicationObject oAppObject)
		{
			bool result = base.AfterQuoteOpen(oQuote, oAppObject);
			// A quote that is neither ordered nor locked out and has expired opens read-only
			// with a message.
			if (result && oQuote.Status != QuoteStatus.Ordered && oQuote.Status != QuoteStatus.Lockout && GetQuoteExpiration(oQuote) == QuoteExpirationFlag.Expired)
			{
				oQuote.ReadOnly = true;
				MessageBox.Show(Strings.QuoteExpirationMessage, "Quote Open");
			}
			// The tax3 and tax4 values are parsed with the invariant culture, so a stored value of
			// "0.075" reads the same on any machine.
			if (!string.IsNullOrEmpty(oQuote.QuoteHeader.QuoteHeaderXML))
			{
				XmlDocument xmlDocument = new XmlDocument();
				xmlDocument.LoadXml(oQuote.QuoteHeader.QuoteHeaderXML);
				IFormatProvider provider = CultureInfo.InvariantCulture;
				XmlNode tax3Node = xmlDocument.SelectSingleNode("QuoteHeaderXML/QuoteHeaderData/QuoteHeader/tax3");
				if (tax3Node != null)
				{
					XmlNode tax3Value = tax3Node.Attributes.GetNamedItem("Value");
					oQuote.Tax3 = Convert.ToDouble(tax3Value.Value, provider);
				}
				XmlNode tax4Node = xmlDocument.SelectSingleNode("QuoteHeaderXML/QuoteHeaderData/QuoteHeader/tax4");
				if (tax4Node != null)
				{
					XmlNode tax4Value = tax4Node.Attributes.GetNamedItem("Value");
					oQuote.Tax4 = Convert.ToDouble(tax4Value.Value, provider);
				}
			}
			CalculateAdditionalLineSetupCharges(oAppObject, oQuote, null, null, null);
			// For percent-markup clients, each setup charge's customer price is rebuilt from the
			// dealer price. For example, a dealer price of 100 with a MarkupPct of 0.25 gives 125.
			// Other markup types leave the customer prices as they are.
			foreach (SetupCharge setupCharge in oQuote.SetupCharges)
			{
				if (oAppObject.DataAccess.GetClientMarkupType(oQuote.ClientID) == MarkupTypes.Percent)
				{
					setupCharge.CustomerPrice = setupCharge.DealerPrice * (1.0 + setupCharge.MarkupPct);
				}
			}
			return result;
		}

		public override bool AfterNewQuote(NewQuoteInfo newQuoteInfo)
		{
			bool result = base.AfterNewQuote(newQuoteInfo);
			// Registers the quote as new so that the first header load picks the default shipping
			// zone.
			m_dNewQuoteFlag.Add(newQuoteInfo.NewQuote.QuotationID, true);
			return result;
		}

		public override bool AfterDisplayQuote(DisplayQuoteInfo Param)
		{
			bool result = base.AfterDisplayQuote(Param);
			// Clearing the flag after the first display means later header loads select the zone
			// stored in the quote header.
			if (m_dNewQuoteFlag.ContainsKey(Param.Quote.QuotationID))
			{
				m_dNewQuoteFlag.Remove(Param.Quote.QuotationID);
			}
			return result;
		}

		public override void AfterQuoteHeaderLoaded(AfterQuoteHeaderLoadedParam param)
		{
			// The hook does nothing unless all four combo boxes are present. txtLeadTime and
			// dtShipDate are read without a check.
			if (!param.Fields.ContainsKey("comboShippingZone") || !param.Fields.ContainsKey("comboBranch") || !param.Fields.ContainsKey("comboBusinessSegment") || !param.Fields.ContainsKey("comboSalesPerson"))
			{
				return;
			}
			ComboBox comboShippingZone = param.Fields["comboShippingZone"] as ComboBox;
			ComboBox comboBranch = param.Fields["comboBranch"] as ComboBox;
			ComboBox comboBusinessSegment = param.Fields["comboBusinessSegment"] as ComboBox;
			ComboBox comboSalesPerson = param.Fields["comboSalesPerson"] as ComboBox;
			m_LeadTimeTextBox = (param.Fields["txtLeadTime"] as TextBox);
			DatePicker datePicker = param.Fields["dtShipDate"] as DatePicker;
			// When offline, all seven weekdays are excluded, so no ship date can be picked.
			if (!param.AppObject.NetworkIsAvailable)
			{
				datePicker.ExcludedDays.ExcludedDaysoftheWeek.Add(DayOfWeek.Sunday);
				datePicker.ExcludedDays.ExcludedDaysoftheWeek.Add(DayOfWeek.Monday);
				datePicker.ExcludedDays.ExcludedDaysoftheWeek.Add(DayOfWeek.Tuesday);
				datePicker.ExcludedDays.ExcludedDaysoftheWeek.Add(DayOfWeek.Wednesday);
				datePicker.ExcludedDays.ExcludedDaysoftheWeek.Add(DayOfWeek.Thursday);
				datePicker.ExcludedDays.ExcludedDaysoftheWeek.Add(DayOfWeek.Friday);
				datePicker.ExcludedDays.ExcludedDaysoftheWeek.Add(DayOfWeek.Saturday);
			}
			UpdateShipDateRestrictions(param.AppObject, param.Quote, datePicker.ExcludedDays);
			SalesRep salesRep = comboSalesPerson.SelectedItem as SalesRep;
			Guid salesRepId = salesRep?.SalesRepID ?? Guid.Empty;
			Guid defaultShippingZoneID = Guid.Empty;
			// The branch control runs first because the zone list is built from the branch it
			// selects. It also supplies, through its out parameter, the default zone ID used for
			// new quotes.
			UpdateShippingBranchControl(param.AppObject, param.Quote, comboBranch, salesRepId, out defaultShippingZoneID);
			UpdateBusinessSegmentControl(param.AppObject, param.Quote, comboBusinessSegment, salesRepId);
			UpdateShippingZoneControl(param.AppObject, param.Quote, comboBranch, comboShippingZone, defaultShippingZoneID);
		}

		public override void AfterSetShipDateRestrictions(AfterSetShipDateRestrictionsParameters param)
		{
			// This applies the same offline exclusion as the header load, for when the
			// restrictions are set again later.
			if (!param.AppObject.NetworkIsAvailable)
			{
				param.ExcludedDays.ExcludedDaysoftheWeek.Add(DayOfWeek.Sunday);
				param.ExcludedDays.ExcludedDaysoftheWeek.Add(DayOfWeek.Monday);
				param.ExcludedDays.ExcludedDaysoftheWeek.Add(DayOfWeek.Tuesday);
				param.ExcludedDays.ExcludedDaysoftheWeek.Add(DayOfWeek.Wednesday);
				param.ExcludedDays.ExcludedDaysoftheWeek.Add(DayOfWeek.Thursday);
				param.ExcludedDays.ExcludedDaysoftheWeek.Add(DayOfWeek.Friday);
				param.ExcludedDays.ExcludedDaysoftheWeek.Add(DayOfWeek.Saturday);
			}
			UpdateShipDateRestrictions(param.AppObject, param.Quote, param.ExcludedDays);
		}

		public override bool AfterQuoteUpdatePK(BeforeAndAfterQuoteUpdatePKInfo param)
		{
			bool result = base.AfterQuoteUpdatePK(param);
			// When online, the lead time is refreshed from the web API only if the configuration
			// enables it. When offline, the quote is flagged with a LeadTimeWarning header value
			// instead. RefreshQuote is set on both paths.
			if (param.AppObject.NetworkIsAvailable)
			{
				if (VALDENORCustomConfiguration.VALDENOR_UseAPILeadTime)
				{
					CallWebAPIForLeadTime(param.Quote, param.AppObject);
				}
			}
			else
			{
				param.Quote.SetSpecialHeaderData("LeadTimeWarning", "yes");
			}
			base.RefreshQuote = true;
			return result;
		}

		public override bool BeforeQuoteOpen(clsQuotation oQuote, clsApplicationObject oAppObject)
		{
			// The lead time is fetched before the base open logic, which lets that logic see the
			// fetched lead times.
			if (oAppObject.NetworkIsAvailable && VALDENORCustomConfiguration.VALDENOR_UseAPILeadTime)
			{
				CallWebAPIForLeadTime(oQuote, oAppObject);
			}
			return base.BeforeQuoteOpen(oQuote, oAppObject);
		}

		/// <summary>
		/// This acts only when lead-time ship-date restriction is enabled. MinDate is first reset
		/// to today. When every line's lead time is known, the earliest date becomes today plus the
		/// quote's lead time. For a business-only child or an alternate, it moves to the parent's
		/// ship date if that date is later. MinDate is raised only when that date is past today. If
		/// lead times are incomplete, the ship date is locked instead. When they are complete, the
		/// lock is left as it is.
		/// </summary>
		private void UpdateShipDateRestrictions(clsApplicationObject appObject, clsQuotation quote, ExcludedDates excludedDates)
		{
			if (appObject.AppConfig.ShipDateRestrictionOnLeadTimes)
			{
				excludedDates.MinDate = DateTime.Today;
				bool leadTimesComplete = false;
				if (quote.LeadTimesComplete())
				{
					leadTimesComplete = true;
					int quoteLeadTime = CalculateQuoteLeadTime(appObject, quote, excludedDates);
					DateTime minValue = DateTime.Today.AddDays(quoteLeadTime);
					if (quote.ChildType == ChildQuoteTypes.BusinessOnly || quote.IsAlternateQuote)
					{
						DateTime parentQuoteShipDate = GetParentQuoteShipDate(appObject, quote);
						if (parentQuoteShipDate > minValue)
						{
							minValue = parentQuoteShipDate;
						}
					}
					if (minValue > excludedDates.MinDate)
					{
						excludedDates.MinDate = minValue;
						return;
					}
				}
				if (!leadTimesComplete)
				{
					quote.ShipDateLocked = true;
				}
			}
		}

		/// <summary>
		/// The result is built in four parts. First comes the longest line lead time, which is the
		/// last key of the sorted list, stretched past excluded dates. Then come the zone's days to
		/// branch, then the wait until an allowed delivery weekday, then days to site minus one.
		/// Each part starts counting where the previous one ended. With no line lead times the
		/// result is 0. With no lead-time variable for the zone, only the line lead time counts.
		/// </summary>
		private int CalculateQuoteLeadTime(clsApplicationObject appObject, clsQuotation quote, ExcludedDates ExcludedDays)
		{
			int leadTimeDays = 0;
			SortedList<int, List<Guid>> sortedList = new SortedList<int, List<Guid>>();
			foreach (clsLineItemMaster lineItemMaster in quote.LineItemMasters)
			{
				ShipDateExclusionsStatic.GetLeadTimeDaysToLineItems(lineItemMaster, sortedList);
			}
			if (sortedList.Count > 0)
			{
				int key = sortedList.Keys[sortedList.Count - 1];
				leadTimeDays = GetLeadTimeWithExcudedDays(key, DateTime.Today, ExcludedDays);
				LeadTimeVariable leadTimeVariable = null;
				// Manufacturer users read the zone's lead-time variable from the remote SQL
				// Server. Other users read it from local data.
				if (appObject.User.Manufacturer)
				{
					RemoteDataAccess remoteDataAccess = new RemoteDataAccess();
					leadTimeVariable = remoteDataAccess.GetLeadTimeVariable(appObject.AppConfig.SQLServerConnectionString, quote.ShippingZoneID);
				}
				else
				{
					LocalDataAccess localDataAccess = new LocalDataAccess();
					leadTimeVariable = localDataAccess.GetLeadTimeVariable(appObject.AppConfig, quote.ShippingZoneID);
				}
				if (leadTimeVariable != null)
				{
					leadTimeDays += GetLeadTimeWithExcudedDays(leadTimeVariable.DaysToBranch, DateTime.Today.AddDays(leadTimeDays), ExcludedDays);
					// This is the weekday of the last counted day, because day 1 of leadTimeDays
					// falls on today.
					DayOfWeek dayOfWeek = DateTime.Today.AddDays(leadTimeDays - 1).DayOfWeek;
					List<DayOfWeek> deliveryDays = new List<DayOfWeek>();
					if (leadTimeVariable.Sunday)
					{
						deliveryDays.Add(DayOfWeek.Sunday);
					}
					if (leadTimeVariable.Monday)
					{
						deliveryDays.Add(DayOfWeek.Monday);
					}
					if (leadTimeVariable.Tuesday)
					{
						deliveryDays.Add(DayOfWeek.Tuesday);
					}
					if (leadTimeVariable.Wednesday)
					{
						deliveryDays.Add(DayOfWeek.Wednesday);
					}
					if (leadTimeVariable.Thursday)
					{
						deliveryDays.Add(DayOfWeek.Thursday);
					}
					if (leadTimeVariable.Friday)
					{
						deliveryDays.Add(DayOfWeek.Friday);
					}
					if (leadTimeVariable.Saturday)
					{
						deliveryDays.Add(DayOfWeek.Saturday);
					}
					List<int> waitDays = new List<int>();
					// When the zone allows no weekday at all, waitDays stays empty and no
					// delivery-day wait is added.
					if (!deliveryDays.Contains(dayOfWeek))
					{
						// The current weekday is not in the list, so each wait is between 1 and 6
						// days. For example, with Thursday as the current day and Tuesday and
						// Friday allowed, Friday gives 1 and Tuesday gives 7 - (4 - 2) = 5. The
						// minimum, 1, is added.
						foreach (DayOfWeek item in deliveryDays)
						{
							if (item > dayOfWeek)
							{
								waitDays.Add(item - dayOfWeek);
							}
							else
							{
								waitDays.Add(7 - (dayOfWeek - item));
							}
						}
					}
					if (waitDays.Count > 0)
					{
						leadTimeDays += waitDays.Min();
					}
					leadTimeDays += GetLeadTimeWithExcudedDays(leadTimeVariable.DaysToSite - 1, DateTime.Today.AddDays(leadTimeDays), ExcludedDays);
				}
			}
			return leadTimeDays;
		}

		/// <summary>
		/// Builds an exclusion set from all stored excluded dates up to the configured maximum
		/// number of days from now, added in date order. The ship date is valid when it falls on or
		/// after today plus the lead time computed with that set.
		/// </summary>
		private bool ValidateShipDate(clsApplicationObject appObject, clsQuotation quote)
		{
			bool result = false;
			ExcludedDatesList allExcludedDates = appObject.DataAccess.GetAllExcludedDates();
			DateTime dtMaxDate = DateTime.Now.AddDays(appObject.AppConfig.ShipDateRestrictionMaxShipDateFromTodayDays);
			ExcludedDates excludedDates = new ExcludedDates();
			foreach (DateTime item in from x in from x in allExcludedDates.Select((ZALDETIA.CommonLibrary.ExcludedDates x) => x.ExcludedDay)
				where x <= dtMaxDate
				select x
				orderby x
				select x)
			{
				excludedDates.Add(item);
			}
			if (quote.ShipDate >= DateTime.Today.AddDays(CalculateQuoteLeadTime(appObject, quote, excludedDates)))
			{
				result = true;
			}
			return result;
		}

		/// <summary>
		/// Only the first parent relationship is used, and the parent is loaded without its lines.
		/// An alternate takes the parent's ship date only when the parent is ordered. A
		/// business-only child always takes it. Otherwise MinValue is returned, which never beats
		/// the lead-time date.
		/// </summary>
		private DateTime GetParentQuoteShipDate(clsApplicationObject appObject, clsQuotation quote)
		{
			DateTime result = DateTime.MinValue;
			if (quote.ParentQuotes != null && quote.ParentQuotes.Count > 0)
			{
				clsQuotation parentQuote = new clsQuotation();
				parentQuote.QuotationID = ((QuoteRelationShip)quote.ParentQuotes[0]).ParentID;
				appObject.DataAccess.LoadQuoteWithoutLineInformation(ref parentQuote);
				if (quote.IsAlternateQuote && parentQuote.Status == QuoteStatus.Ordered)
				{
					result = parentQuote.ShipDate;
				}
				else if (quote.ChildType == ChildQuoteTypes.BusinessOnly)
				{
					result = parentQuote.ShipDate;
				}
			}
			return result;
		}

		/// <summary>
		/// Returns the calendar span needed to count leadTime days that are not excluded. For
		/// example, with leadTime 3 starting on a Friday and Saturday and Sunday excluded: i=0
		/// checks Friday. i=1 hits Saturday, finds a two-day run and adds 2, so the day counted is
		/// Monday. i=2 lands on Tuesday. The result is 3 + 2 = 5. A leadTime of zero or less
		/// returns leadTime unchanged.
		/// </summary>
		private int GetLeadTimeWithExcudedDays(int leadTime, DateTime startDate, ExcludedDates excludedDays)
		{
			int skippedDays = 0;
			for (int i = 0; i < leadTime; i++)
			{
				// skippedDays holds the days skipped so far, so each later day is checked after
				// the earlier gaps.
				DateTime day = startDate.AddDays(i + skippedDays);
				if (excludedDays.Contains(day))
				{
					// The loop measures the whole run of consecutive excluded dates, so the day
					// counted after the jump is known not to be excluded.
					int runLength = 1;
					while (true)
					{
						DateTime nextDay = day.AddDays(runLength);
						if (!excludedDays.Contains(nextDay))
						{
							break;
						}
						runLength++;
					}
					skippedDays += runLength;
				}
			}
			return leadTime + skippedDays;
		}

		/// <summary>
		/// Every line item of the CashGame configurator type gets the configured part production
		/// lead time. Its line master is given the same value.
		/// </summary>
		private void SetPartProductionLeadTime(clsLineItemMaster lim)
		{
			foreach (clsLineItem lineItem in lim)
			{
				if (lineItem.ConfiguratorType == ConfiguratorTypes.CashGame)
				{
					lineItem.LeadTime = VALDENORCustomConfiguration.PartProductionLeadTime;
					lim.LeadTime = VALDENORCustomConfiguration.PartProductionLeadTime;
				}
			}
		}

		/// <summary>
		/// Overload for callers with no default zone. Passing Guid.Empty means a new quote gets no
		/// zone preselected.
		/// </summary>
		private void UpdateShippingZoneControl(clsApplicationObject appObject, clsQuotation oQuote, ComboBox comboBranch, ComboBox comboShippingZone)
		{
			UpdateShippingZoneControl(appObject, oQuote, comboBranch, comboShippingZone, Guid.Empty);
		}

		/// <summary>
		/// The zone combo is always cleared and kept in m_oShippingZoneControl. It is refilled only
		/// when a branch is selected. Manufacturer users load zones from the remote database,
		/// others from local data.
		/// </summary>
		private void UpdateShippingZoneControl(clsApplicationObject appObject, clsQuotation oQuote, ComboBox comboBranch, ComboBox comboShippingZone, Guid defaultShippingZoneID)
		{
			comboShippingZone.Items.Clear();
			m_oShippingZoneControl = comboShippingZone;
			if (comboBranch.SelectedItem != null)
			{
				bool isNewQuote = false;
				if (m_dNewQuoteFlag.ContainsKey(oQuote.QuotationID))
				{
					isNewQuote = true;
				}
				LocalDataAccess localDataAccess = new LocalDataAccess();
				RemoteDataAccess remoteDataAccess = new RemoteDataAccess();
				localDataAccess.StandardLocalDataAccess = appObject.LocalDataAccess;
				string branchID = ((ShippingBranch)comboBranch.SelectedItem).ID.ToString();
				List<ShippingZone> shippingZones = (!appObject.User.Manufacturer) 
					? localDataAccess.GetShippingZones(appObject.AppConfig, branchID) 
					: remoteDataAccess.GetShippingZones(appObject.AppConfig.SQLServerConnectionString, branchID);
				bool canEnterNonStandardZone = appObject.User.ValidateSecurity("VALDENOR_CanEnterNonStandardShipZone");
				string quoteHeaderFieldValue = GetQuoteHeaderFieldValue(oQuote.QuoteHeader.QuoteHeaderXML, "shippingzone");
				ShippingZone shippingZone = null;
				foreach (ShippingZone item in shippingZones)
				{
					// A zone named non-standard, in any letter case, is hidden unless the user
					// holds the VALDENOR_CanEnterNonStandardShipZone right.
					if (!canEnterNonStandardZone && item.Name.ToLower() == "non-standard")
					{
						continue;
					}
					// An existing quote selects the zone whose name matches the header's
					// shippingzone value, ignoring case. A new quote selects the zone whose ID
					// equals the default. If several zones match, the last one wins. If none
					// match, nothing is selected.
					if ((!isNewQuote && !string.IsNullOrEmpty(quoteHeaderFieldValue) && item.Name.ToString().ToLower() == quoteHeaderFieldValue.ToLower()) || (isNewQuote && defaultShippingZoneID != Guid.Empty && item.ShippingZoneID == defaultShippingZoneID))
					{
						shippingZone = item;
					}
					comboShippingZone.Items.Add(item);
				}
				if (shippingZone != null)
				{
					comboShippingZone.SelectedItem = shippingZone;
				}
			}
		}

		/// <summary>
		/// Zones for the branch are always read from the remote database and sorted by name with
		/// string.CompareTo when there are at least two. A null list is passed back unchanged, and
		/// the method always returns true.
		/// </summary>
		public override bool CustomFilterShippingZones(CustomFilterShippingZonesParameters param)
		{
			RemoteDataAccess remoteDataAccess = new RemoteDataAccess();
			Guid shippingBranchID = param.ShippingBranchID;
			ShippingZoneList shippingZones = remoteDataAccess.GetShippingZones(param.SQLServerConnectionString, shippingBranchID.ToString());
			if (shippingZones != null && shippingZones.Count() >= 2)
			{
				shippingZones.Sort((ShippingZone zone1, ShippingZone zone2) => zone1.Name.CompareTo(zone2.Name));
			}
			param.ShippingZoneList = shippingZones;
			return true;
		}
	}
}
