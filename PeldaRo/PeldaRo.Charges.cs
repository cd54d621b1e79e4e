/*
 * Validates quote header data and calculates the lockout, freight and minimum service charges that
 * a partial programming-point class stores back on a quotation. Validators show a message box and
 * return false on the first failure. Charge calculators read rates through remote SQL data access
 * for manufacturer users and through local data access for other users. They write results into
 * fixed quote.ExtraFields slots: 8 holds the lockout charge and 4 holds the freight charge. The
 * charge methods and GetQuoteExpiration read VALDENORCustomConfiguration, which
 * BeforeLaunchBraberen loads from the application's custom XML.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using System.Text.RegularExpressions;

using ZALDETIA.ParadigmPlus.ProgrammingPoints;
using ZALDETIA.CommonLibrary.Quotation;
using AlviLin;
using ZALDETIA.ApplicationObject;
using ZALDETIA.CommonLibrary;
using ZALDETIA.CommonLibrary.Preferences;
using ZALDETIA.CommonLibrary.Quotation.QuoteLineItem;
using SollaLio;



namespace PeldaRo
{
	public partial class PeldaRo : AProgrammingPoints
	{
		/// <summary>
		/// Builds a preference record from the XML node that matches the question under the given
		/// header. It returns null when no node is found, the node has no Value attribute, or the
		/// question has answers and none matches.
		/// </summary>
		clsPreferences GeneratePreferencesWithQuestion(XmlDocument xdoc,//
		      clsPrefQuestion question,//
		      PreferenceGroup oGroup,//
		      clsPrefHeader oHeader)
		{
			clsPreferences oPreferences = null;
			XmlNode oNode = GetXmlNodeByPrefQuestion(xdoc, oHeader, question);
			if (oNode != null && oNode.Attributes["Value"] != null)
			{
				if(question.Answers != null && question.Answers.Count > 0)
				{
					// An answer matches when either its Name or its Value equals the attribute
					// text exactly, so "Yes" matches an answer named "Yes" or one whose value is
					// "Yes". The first match wins.
					clsPrefAnswer oAnswer = (question.Answers.Where(a => a.Name.Equals(oNode.Attributes["Value"].Value) || a.Value.Equals(oNode.Attributes["Value"].Value)).FirstOrDefault());
					if(oAnswer != null)
					{
						oPreferences = new clsPreferences();
						oPreferences.Name = question.Name;
						oPreferences.BackendGroupName = oGroup.BackendName;
						oPreferences.BrandID = oGroup.BrandID;
						oPreferences.GroupName = oGroup.GroupName;
						oPreferences.HeaderName = oHeader.Name;
						oPreferences.AnswerName = oAnswer.Name;
						oPreferences.AnswerValue = oAnswer.Value;
					}
				}
				else
				{
					// Free-form questions with no predefined answers store the raw attribute text
					// as both the answer name and the answer value.
					oPreferences = new clsPreferences();
					oPreferences.Name = question.Name;
					oPreferences.BackendGroupName = oGroup.BackendName;
					oPreferences.BrandID = oGroup.BrandID;
					oPreferences.GroupName = oGroup.GroupName;
					oPreferences.HeaderName = oHeader.Name;
					oPreferences.AnswerName = oNode.Attributes["Value"].Value;
					oPreferences.AnswerValue = oNode.Attributes["Value"].Value;
				}
			}
			return oPreferences;
		}
		
		/// <summary>
		/// Returns true when the quote does not ship to a jobsite. Otherwise the result stays false
		/// unless the ship state passes the state-text lookup.
		/// </summary>
		bool IsValidateClientState(clsQuotation quote, clsApplicationObject oAppObject)
		{
			bool bValid = true;
			string sShipToJobsite = AlviLin.VALDENORShared.GetCustomQuoteHeaderFieldValue(quote.QuoteHeader.QuoteHeaderXML, "ShipToJobsite");
			// Any non-empty value other than "no" (any casing) counts as shipping to a jobsite and
			// triggers the state check.
			if (!string.IsNullOrEmpty(sShipToJobsite) && sShipToJobsite.ToLower() != "no")
			{
				bValid = false;
				// With no application object or user, the quote fails validation because bValid
				// was already set to false.
				if(oAppObject != null && oAppObject.User != null)
				{
					string sValue = quote.clientinfo.ShipState;
					// A ship state of "EXEMPT" (any casing) skips the lookup and therefore leaves
					// the quote invalid.
					if(sValue.ToUpper() != "EXEMPT")
					{
						if (oAppObject.User.Manufacturer)
						    bValid = new TelreRex.RemoteDataAccess().ValidateStateText(oAppObject.AppConfig.SQLServerConnectionString, sValue);
						else
						    bValid = new TelreRex.LocalDataAccess().ValidateStateText(oAppObject.AppConfig, sValue);
					}
				}
			}
			return bValid;
		}
		
		/// <summary>
		/// Checks the tax exempt number in ExtraFields[1] and the federal tax number in
		/// ExtraFields[2]. It stops at the first invalid value and shows an error. Empty values and
		/// a null ExtraFields pass.
		/// </summary>
		bool ValidateExtraFields(clsQuotation quote)
		{
            if (quote.ExtraFields != null)
            {
                string sTaxExemptNumber = quote.ExtraFields[1].ToString();
                string sFederalTaxNumber = quote.ExtraFields[2].ToString();
                string industryDesignationDetail = quote.ExtraFields[3].ToString();

                // Allows only ASCII letters, digits and hyphens, so "AB-123" matches while "AB
                // 123" or "AB_123" does not. The star lets an empty string match, but empty values
                // are skipped before the regex runs.
                Regex r = new Regex(@"^[a-zA-Z0-9-]*$");

                if (!string.IsNullOrEmpty(sTaxExemptNumber))
                {
                    bool bIsMatch = r.IsMatch(sTaxExemptNumber);                  
                    if (bIsMatch)
                    {
                        // The character test runs before the length test, so "AB 1234567890123"
                        // reports the special-character error rather than the length error.
                        if (sTaxExemptNumber.Length > 12)
                        {
                            MessageBox.Show("The tax exempt number cannot exceed 12 characters.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);                           
                            return false;
                        }
                                   
                    }
                    else
                    {
                        MessageBox.Show("The tax exempt number cannot contain spaces or special characters.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);                       
                        return false;
                    }
                }
                if (!string.IsNullOrEmpty(sFederalTaxNumber))
                {
                    bool bIsMatch = r.IsMatch(sFederalTaxNumber);
                    if (bIsMatch)
                    {
                        if (sFederalTaxNumber.Length > 12)
                        {
                            MessageBox.Show("The federal tax number cannot exceed 12 characters.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);                          
                            return false;
                        }

                    }
                    else
                    {
                        MessageBox.Show("The federal tax number cannot contain spaces or special characters.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);                       
                        return false;
                    }
                }                               
            }		
            return true;
		}
		
		/// <summary>
		/// Only quotes with a shipping zone named "non-standard" (case-insensitive) need a manually
		/// entered freight charge. Every other quote passes.
		/// </summary>
		bool ValidateFreightCharge(clsQuotation quote, clsApplicationObject appObject)
		{
			if (quote.ShippingZoneID != Guid.Empty)
            {
                double dFreightCharge = 0;
                ZALDETIA.CommonLibrary.ShippingZone shippingZone = GetShippingZone(quote, appObject);

                if (shippingZone != null && !string.IsNullOrEmpty(shippingZone.Name) && shippingZone.Name.ToLower() == "non-standard")
                {
                    string sFreightCharge = GetCustomQuoteHeaderInnerFieldValue(quote, "NonStandardFreightCharge");
                    if (!string.IsNullOrEmpty(sFreightCharge))
                    {
                        // Zero passes because only unparseable or negative values are rejected.
                        // Parsing uses the current culture's number format.
                        if (!double.TryParse(sFreightCharge, out dFreightCharge) || dFreightCharge < 0)
                        {
                            MessageBox.Show("The freight charge you entered is not valid. Please enter a positive dollar amount.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            return false;
                        }
                    }
                    else
                    {
                        MessageBox.Show("A freight charge must be entered to save this quote.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;
                    }
                }
            }
            return true;
		}
		
		/// <summary>
		/// Decides whether a line item master may be cancelled. Only users who hold the named
		/// security right are restricted.
		/// </summary>
		bool CanCancelLine(clsLineItemMaster oLIM, ZALDETIA.User.clsUser User)
		{
			bool bCanCancelLine = true;
			if (User.ValidateSecurity("VALDENOR_CannotCancelAfterManufacturingRelease"))
            {
                // A line is tolerated only if it is New or Planned and has a set expected release
                // date earlier than tomorrow's midnight, that is, today or before. Any other line,
                // including one with no date or a future date, blocks cancellation and ends the
                // loop.
                foreach (clsLineItem oLineItem in oLIM.LineItems)
                {
                    if (oLineItem.ManufacturingStatus == ManufacturingStatus.New || oLineItem.ManufacturingStatus == ManufacturingStatus.Planned)
                    {
                        // DateTime.MinValue marks an unset release date. Such a line falls through
                        // to the blocking branch.
                        if (oLineItem.ExpectedReleaseToManufacturingDate != DateTime.MinValue && oLineItem.ExpectedReleaseToManufacturingDate < DateTime.Today.AddDays(1))
                        {
                            continue;
                        }
                    }
                    bCanCancelLine = false;
                    break;
                }
            }
            return bCanCancelLine;
		}
		
		/// <summary>
		/// Applies the same per-line rule as CanCancelLine, but across every master in the quote. A
		/// single blocking line anywhere forbids adding a new line.
		/// </summary>
		bool CanAddNewLine(clsQuotation oQuote, clsApplicationObject oAppObject)
		{
			bool bCanAddLine = true;
            if (oAppObject.User.ValidateSecurity("VALDENOR_CannotAddLineAfterManufacturingRelease"))
            {
                foreach (clsLineItemMaster lim in oQuote.LineItemMasters)
                {
                    foreach (clsLineItem oLineItem in lim.LineItems)
                    {
                        if (oLineItem.ManufacturingStatus == ManufacturingStatus.New || oLineItem.ManufacturingStatus == ManufacturingStatus.Planned)
                        {
                            if (oLineItem.ExpectedReleaseToManufacturingDate != DateTime.MinValue && oLineItem.ExpectedReleaseToManufacturingDate < DateTime.Today.AddDays(1))
                            {
                                continue;
                            }
                        }
                        bCanAddLine = false;
                        break;
                    }
                    // The inner break only leaves the current master's loop, so this check stops
                    // the scan of the remaining masters.
                    if (!bCanAddLine) break;
                }
            }
            return bCanAddLine;
		}
		
		/// <summary>
		/// Classifies a quote's age and caches the flag in m_dctQuotesToExpiration by QuotationID.
		/// This method never recomputes an entry it has already stored.
		/// </summary>
		QuoteExpirationFlag GetQuoteExpiration(clsQuotation quote)
		{
			if (!m_dctQuotesToExpiration.ContainsKey(quote.QuotationID))
            {
                if (VALDENORCustomConfiguration.QuoteExpiration.HasValue)
                {
                    DateTime dtCreateDate = quote.CreationDate;
                    // With a 30-day QuoteExpiration, a quote created exactly 30 days ago gives
                    // CreationDate+30 equal to today, so the <= test marks it Expired. Any younger
                    // quote is flagged ExpireSoon.
                    if (dtCreateDate.AddDays(VALDENORCustomConfiguration.QuoteExpiration.Value) <= DateTime.Today)
                    {
                        m_dctQuotesToExpiration.Add(quote.QuotationID, QuoteExpirationFlag.Expired);
                    }
                    else
                        m_dctQuotesToExpiration.Add(quote.QuotationID, QuoteExpirationFlag.ExpireSoon);
                }
                else
                    m_dctQuotesToExpiration.Add(quote.QuotationID, QuoteExpirationFlag.Unspecified);
            }
            return m_dctQuotesToExpiration[quote.QuotationID];
		}
		
		/// <summary>
		/// Computes the lockout charge as the share of the adjusted dealer subtotal that the
		/// lockout rate contributes to the combined rate. It stores the result as text in
		/// ExtraFields[8], and 0 is stored whenever any step finds nothing.
		/// </summary>
		void CalculateLockoutCharge(clsQuotation quote, clsApplicationObject appObject)
		{
			double dLockoutCharge = 0;
            double dInternalLockoutRate = 0;
			if (quote.ShippingZoneID != Guid.Empty)
			{
				// Clears the slot before the lookups. The final assignment below overwrites it in
				// every path when ExtraFields exists.
				quote.ExtraFields[8] = string.Empty;
				string sLockoutStatus = AlviLin.VALDENORShared.GetCustomQuoteHeaderFieldValue(quote.QuoteHeader.QuoteHeaderXML, "LockoutStatus");

				if (appObject.User.Manufacturer)
					dInternalLockoutRate = new TelreRex.RemoteDataAccess().GetLockoutChargeRate(appObject.AppConfig.SQLServerConnectionString, quote.BusinessSegment, sLockoutStatus, quote.ShippingZoneID);
				else
					dInternalLockoutRate = new TelreRex.LocalDataAccess().GetLockoutChargeRate(appObject.AppConfig, quote.BusinessSegment, sLockoutStatus, quote.ShippingZoneID);

				// A zero rate, or no custom freight charge for the quote's zone, leaves
				// dLockoutCharge at 0.
				if (dInternalLockoutRate != 0)
				{
					if (m_FreightCharge == null)
						m_FreightCharge = new FreightCharge(appObject);
					var fc = (from f in m_FreightCharge.CustomFreightCharges where f.ShippingZoneID == quote.ShippingZoneID select f).FirstOrDefault();
					if (fc != null)
					{
                        QuotePricingParams pricingparams = m_oAppObject.GetQuotePricingParams(quote);
                        double itemSubtotal = Pricing.GetQuoteTotals(quote, pricingparams).DealerSubTotal;
                        foreach (clsLineItemMaster lim in quote.LineItemMasters)
                        {
                            foreach (clsLineItem li in lim.LineItems)
                            {
                                //item configurator
                                if (li.ConfiguratorType == ConfiguratorTypes.ItemConfigurator)
                                {
                                    // ExtraFields[7] on item-configurator lines is read as
                                    // comma-separated flags. When the first flag is "false", that
                                    // line's dealer price is excluded from the lockout base. For
                                    // example, "false,true" is excluded here but kept for freight.
                                    if (li.ExtraFields[7].ToString().Length > 0 && li.ExtraFields[7].ToString().Contains(","))
                                    {
                                        string[] sParts = li.ExtraFields[7].ToString().Split(',');
                                        if (sParts.Length > 0 && sParts[0].ToString().ToLower() == "false")
                                        {
                                            itemSubtotal -= li.DealerPrice;
                                        }
                                    }
                                }
                            }
                        }
						// Example: subtotal 1000, setup charges 100, lockout rate 5 and multiplier
						// 10 give 900 * 5 / (5 + 10 + 100) = 39.1304…, which rounds to 39.13.
						dLockoutCharge = (itemSubtotal - quote.SetupCharges.GetDealerPrice()) * (dInternalLockoutRate/(dInternalLockoutRate + fc.Multiplier + 100));
						dLockoutCharge = Math.Round(dLockoutCharge, 2);						
                        quote.ExtraFields[8] = dLockoutCharge.ToString();
					}
				}
			}
			
			if (quote.ExtraFields != null)
				quote.ExtraFields[8] = Convert.ToString(dLockoutCharge);
		}
		
		 /// <summary>
		 /// Reports whether any master in the quote has a ScopeOfSupply line, which this file
		 /// treats as a service line.
		 /// </summary>
		 bool ContainServiceLine(clsQuotation quote)
        {
            foreach (clsLineItemMaster oLim in quote.LineItemMasters)
            {
                if (ContainServiceLine(oLim))
                {
                    return true;
                }
            }
            return false;
        }
		
		/// <summary>
		/// Returns on the first ScopeOfSupply line found in the master.
		/// </summary>
		bool ContainServiceLine(clsLineItemMaster oLim)
        {
            foreach (clsLineItem li in oLim.LineItems)
            {
                if (li.ConfiguratorType == ConfiguratorTypes.ScopeOfSupply)
                {
                    return true;
                }
            }
            return false;
        }
		
		/// <summary>
		/// Sums the touch-time values of the service lines across all masters in the quote.
		/// </summary>
		private float CalculateServiceLineTotalCost(clsQuotation quote, clsApplicationObject appObject)
        {
            float fTotal = 0;
            foreach (clsLineItemMaster oLim in quote.LineItemMasters)
            {
                fTotal += CalculateServiceLineTotalCost(oLim, appObject);
            }
            return fTotal;
        }
        
        /// <summary>
        /// Only ScopeOfSupply lines contribute, and other configurator types add nothing.
        /// </summary>
        private float CalculateServiceLineTotalCost(clsLineItemMaster oLim, clsApplicationObject appObject)
        {
        	float fTotal = 0;
            foreach (clsLineItem oLineItem in oLim.LineItems)
            {
	            if (oLineItem.ConfiguratorType == ConfiguratorTypes.ScopeOfSupply)
	            {
                  fTotal += CalculateTouchTimesValues(oLineItem, appObject);
	            }
            }
            return fTotal;
        }
        
        /// <summary>
        /// Prices each touch time on a line. A minimum charge is built from the per-interval rate,
        /// and extra time beyond the cutoff is billed at that same rate. The result is scaled by
        /// the touch-time quantity and, when flagged, by the line quantity.
        /// </summary>
        float CalculateTouchTimesValues(clsLineItem oLineItem, clsApplicationObject oAppObject)
        {
        	float fRate = 0;
            float fLineTotalRate = 0;
            int iLaborLicense = oAppObject.GetUserLicense(LicensedModules.Labor.ToString());
            foreach (LineItemTouchTime oLITouchTime in oLineItem.TouchTimes)
            {
                TouchTimeRelationshipList TouchTimeRelationships = oAppObject.DataAccess.GetTouchTimeRelationships(oLITouchTime.ComponentID, oLITouchTime.ServiceID, oLITouchTime.ProblemID, 0);
                // The rate type is mapped to TouchTimeRateType by its name, ignoring case, then
                // passed as an int along with the crew size and the labor license.
                TouchTimePricingList TouchTimePricing = oAppObject.DataAccess.GetTouchTimePricing((int?)oLITouchTime.CrewSize, Convert.ToInt32(Enum.Parse(typeof(TouchTimeRateType), oLITouchTime.RateType.ToString(), true)), iLaborLicense);
                int iTouchTimeValue = 0;
                if (TouchTimeRelationships.Count > 0)
                {
                    // Only the first relationship is used. With none, the time stays 0, so only
                    // the minimum charge applies.
                    iTouchTimeValue = oAppObject.DataAccess.GetTouchTime(TouchTimeRelationships[0].TouchTimeID).Time;
                }
                // A no-charge touch time gives 0. When no pricing is found, fRate keeps the value
                // from the previous touch time, because it is declared outside the loop.
                if (oLITouchTime.NoCharge)
                {
                    fRate = 0;
                }
                else if (TouchTimePricing.Count > 0)
                {
                    // Example: Rate 60, Interval 60, MinChargeFactor 30 and MinChargeCutoff 30
                    // give a base of 60 / 60 * 30 = 30. A time of 45 adds (60 / 60) * 15, for 45
                    // in total.
                    fRate = TouchTimePricing[0].Rate / TouchTimePricing[0].Interval * TouchTimePricing[0].MinChargeFactor;
                    int iInterval = iTouchTimeValue - TouchTimePricing[0].MinChargeCutoff;
                    if (iInterval > 0)
                    {
                        fRate = fRate + ((TouchTimePricing[0].Rate / TouchTimePricing[0].Interval) * iInterval);
                    }
                }
                // Continuing the example, quantity 2 gives 90, and MultiplyByLineQty with a line
                // quantity of 3 gives 270.
                float fItemTotalRate = fRate * oLITouchTime.Quantity;

                if (oLITouchTime.MultiplyByLineQty)
                    fItemTotalRate = fItemTotalRate * oLineItem.Quantity;

                fLineTotalRate += fItemTotalRate;
            }
            return fLineTotalRate;
        }
        
        /// <summary>
        /// Recalculates the minimum service charge before calling the base handler, because
        /// touch-time totals can depend on line quantity.
        /// </summary>
        public override bool AfterLIMQuantityChange(clsQuotation oQuote, clsLineItemMaster oSelectedLIM, clsApplicationObject oAppObject, float oldQty)
	   {
	   	CalculateMinimumServiceCharge(oQuote, oAppObject);
			return base.AfterLIMQuantityChange(oQuote, oSelectedLIM, oAppObject, oldQty);
	   }
        
        /// <summary>
        /// Recalculates the charge from the quote's own masters only, passing no extra master.
        /// </summary>
        private void CalculateMinimumServiceCharge(clsQuotation quote, clsApplicationObject appObject)
        {
            CalculateMinimumServiceCharge(quote, appObject, null);
        }
		
        /// <summary>
        /// Keeps a "Minimum Service Charge" setup charge on the quote equal to the catalog price
        /// minus the service-line cost. The charge is removed when the feature is off, the catalog
        /// entry is missing, there is no service cost, or the cost already meets the minimum.
        /// </summary>
        private void CalculateMinimumServiceCharge(clsQuotation quote, clsApplicationObject appObject, clsLineItemMaster newLIM)
        {
            double dMinSetupCharge = 0;
            double dServiceLineCost = 0;
            double dMSC = 0;
            bool bAddMinSetupCharge = true;
            CustomSetupCharge minSetupCharge = null;
            if (VALDENORCustomConfiguration.EnableMinimumServiceCharge)
            {
                CustomSetupChargeList allSetupCharges = appObject.DataAccess.GetCustomSetupCharges(false, false, new List<CustomSetupChargeType> { CustomSetupChargeType.Setup });
                // The catalog lookup needs the exact name "Minimum Service Charge", while the
                // matching against quote setup charges below ignores case.
                minSetupCharge = (allSetupCharges.Where(x => x.Name == "Minimum Service Charge").FirstOrDefault());
                if (minSetupCharge == null)
                {
                    bAddMinSetupCharge = false;
                }
                else
                {
                    dMSC = minSetupCharge.DealerPrice;
                    if (ContainServiceLine(quote))
                    {
                        dServiceLineCost += CalculateServiceLineTotalCost(quote, appObject);
                    }
                    // A master passed in separately has its service cost added to the total from
                    // the quote's own masters.
                    if (newLIM != null && ContainServiceLine(newLIM))
                    {
                        dServiceLineCost += CalculateServiceLineTotalCost(newLIM, appObject);
                    }
                    // With no service cost, dMinSetupCharge stays 0 and the charge is dropped. For
                    // example, a minimum of 150 with 100 of service gives 50, while 200 of service
                    // gives -50 and removes it.
                    if (dServiceLineCost > 0)
                    {
                        dMinSetupCharge = dMSC - dServiceLineCost;
                    }
                    if (dMinSetupCharge <= 0)
                    {
                        bAddMinSetupCharge = false;
                    }
                }
            }
            else
                bAddMinSetupCharge = false;

            if (bAddMinSetupCharge)
            {
                SetupCharge setupCharge = null;
                // Reuses an existing setup charge with the same name (any casing) so the quote
                // never gains a second copy.
                foreach (ZALDETIA.CommonLibrary.Quotation.SetupCharge sc in quote.SetupCharges)
                {
                    if (sc.Name.ToLower() == "minimum service charge")
                    {
                        setupCharge = sc;
                        break;
                    }
                }
                if (setupCharge == null)
                {         
                    setupCharge = new SetupCharge();
                    setupCharge.Name = minSetupCharge.Name;
                    setupCharge.Description = minSetupCharge.Description;
                    setupCharge.CustomSetupChargeType = CustomSetupChargeType.Setup;
                    quote.SetupCharges.Add(setupCharge);
                }
                // Customer, dealer and list prices all take the same shortfall amount, and the tax
                // price is then recomputed for that charge.
                setupCharge.CustomerPrice = dMinSetupCharge;
                setupCharge.DealerPrice = dMinSetupCharge;
                setupCharge.ListPrice = dMinSetupCharge;
                setupCharge.Custom = true;
                AlviLin.VALDENORShared.UpdateSetupChargeTaxPrice(quote, setupCharge, m_oAppObject);
            }
            else
            {
                // Removes only the first matching charge. The break exits right after Remove, so
                // the enumeration does not continue over the changed collection.
                foreach (ZALDETIA.CommonLibrary.Quotation.SetupCharge sc in quote.SetupCharges)
                {
                    if (sc.Name.ToLower() == "minimum service charge")
                    {
                        quote.SetupCharges.Remove(sc);
                        break;
                    }
                }
            }
        }
        
        /// <summary>
        /// Computes the freight charge for standard zones as the multiplier's share of the adjusted
        /// dealer subtotal. For a non-standard zone, or a zone with no name, it uses the
        /// user-entered NonStandardFreightCharge instead. The result is stored as text in
        /// ExtraFields[4].
        /// </summary>
        void CalculateFreightCharge(clsQuotation quote, clsApplicationObject appObject)
		{
			double dFreightCharge = 0;
            double dInternalFreightRate = 0;
			if (quote.ShippingZoneID != Guid.Empty)
			{
				quote.ExtraFields[4] = string.Empty;
				string sLockoutStatus = AlviLin.VALDENORShared.GetCustomQuoteHeaderFieldValue(quote.QuoteHeader.QuoteHeaderXML, "LockoutStatus");

				// The rate comes from the same GetLockoutChargeRate lookup that
				// CalculateLockoutCharge uses. Here it only enters the denominator.
				if (appObject.User.Manufacturer)
					dInternalFreightRate = new TelreRex.RemoteDataAccess().GetLockoutChargeRate(appObject.AppConfig.SQLServerConnectionString, quote.BusinessSegment, sLockoutStatus, quote.ShippingZoneID);
				else
					dInternalFreightRate = new TelreRex.LocalDataAccess().GetLockoutChargeRate(appObject.AppConfig, quote.BusinessSegment, sLockoutStatus, quote.ShippingZoneID);

                ZALDETIA.CommonLibrary.ShippingZone shippingZone = GetShippingZone(quote, appObject);
                if (shippingZone != null && !string.IsNullOrEmpty(shippingZone.Name) && shippingZone.Name.ToLower() != "non-standard")
                {
                    if (m_FreightCharge == null)
                        m_FreightCharge = new FreightCharge(appObject);
                    var fc = (from f in m_FreightCharge.CustomFreightCharges where f.ShippingZoneID == quote.ShippingZoneID select f).FirstOrDefault();
                    if (fc != null)
                    {
                        QuotePricingParams pricingparams = m_oAppObject.GetQuotePricingParams(quote);
                        double itemSubtotal = Pricing.GetQuoteTotals(quote, pricingparams).DealerSubTotal;
                        foreach (clsLineItemMaster lim in quote.LineItemMasters)
                        {
                            foreach (clsLineItem li in lim.LineItems)
                            {
                                //item configurator
                                if (li.ConfiguratorType == ConfiguratorTypes.ItemConfigurator)
                                {
                                    // Uses the second comma-separated flag of ExtraFields[7]:
                                    // "true,false" excludes the line's dealer price from the
                                    // freight base.
                                    if (li.ExtraFields[7].ToString().Length > 0 && li.ExtraFields[7].ToString().Contains(","))
                                    {
                                        string[] sParts = li.ExtraFields[7].ToString().Split(',');
                                        if (sParts.Length > 0 && sParts[1].ToString().ToLower() == "false")
                                        {
                                            itemSubtotal -= li.DealerPrice;
                                        }
                                    }
                                }
                            }
                        }
                        // Example: subtotal 1000, setup charges 100, rate 5 and multiplier 10 give
                        // 900 * 10 / (5 + 10 + 100) = 78.2608…, which rounds to 78.26.
                        dFreightCharge = (itemSubtotal - quote.SetupCharges.GetDealerPrice()) * (fc.Multiplier / (dInternalFreightRate + fc.Multiplier + 100));
                        dFreightCharge = Math.Round(dFreightCharge, 2);
                        quote.ExtraFields[4] = dFreightCharge.ToString();
                    }
                }
                else
                {
                    string sExtraFreightCharge = GetCustomQuoteHeaderInnerFieldValue(quote, "NonStandardFreightCharge");
                    // An empty or unparseable entry leaves dFreightCharge at 0, because TryParse
                    // sets its out value to 0 when it fails.
                    double.TryParse(sExtraFreightCharge, out dFreightCharge);
                }
			}
			
			if (quote.ExtraFields != null)
				quote.ExtraFields[4] = Convert.ToString(dFreightCharge);
		}
		
        /// <summary>
        /// Returns the zone for quote.ShippingZoneID, or null when the local list has no match.
        /// Manufacturer users look it up through remote SQL access, and other users filter the
        /// local list.
        /// </summary>
        private ZALDETIA.CommonLibrary.ShippingZone GetShippingZone(ZALDETIA.CommonLibrary.Quotation.clsQuotation quote,clsApplicationObject appObject)
        {
            ZALDETIA.CommonLibrary.ShippingZone shippingZone;
            if (appObject.User.Manufacturer)
                shippingZone = appObject.RemoteDataAccessSQL.GetShippingZone(quote.ShippingZoneID);
            else
                shippingZone = (from sz in appObject.LocalDataAccess.GetShippingZoneList() where  sz.ShippingZoneID == quote.ShippingZoneID select sz).FirstOrDefault();

            return shippingZone;
        }
		
		/// <summary>
		/// Runs the base launch handling first, then loads the custom configuration from the
		/// application's custom XML. GetQuoteExpiration and CalculateMinimumServiceCharge read the
		/// values it loads.
		/// </summary>
		public override void BeforeLaunchBraberen(BeforeLaunchBraberenInfo launchInfo)
		{
			base.BeforeLaunchBraberen(launchInfo);
			VALDENORCustomConfiguration.LoadConfiguration(launchInfo.AppObject.AppConfig.CustomXML);
		}
	}
}
