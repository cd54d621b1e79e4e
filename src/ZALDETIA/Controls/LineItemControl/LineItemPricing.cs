using System;
using System.Collections.Generic;
using ZALDETIA.CommonLibrary;
using ZALDETIA.CommonLibrary.Quotation;

namespace ZALDETIA.Controls.LineItemControl
{
    /// <summary>
    /// The prices one row of the line-item list shows. A line row shows its own unit and
    /// extended prices; a line-master row shows the sum over its lines, the unit price being the
    /// price of one unit of the master. Value-add sub lines and installation charges are kept
    /// apart (ValueAdd*, InstallCharges*). Calculated holds the numbers, Display the same values
    /// as currency text.
    /// </summary>
    public class LineItemPricing
    {
        /// <summary>
        /// The values of a row, by party (Ctr customer, Dlr dealer, Mfr manufacturer, TwoStep).
        /// </summary>
        public class PriceValues<T>
        {
            public T CtrPrice { get; set; }
            public T CtrExtdPrice { get; set; }
            public T CtrListPrice { get; set; }
            public T DlrPrice { get; set; }
            public T DlrExtdPrice { get; set; }
            public T DlrListPrice { get; set; }
            public T MfrPrice { get; set; }
            public T MfrExtdPrice { get; set; }
            public T MfrListPrice { get; set; }
            public T TwoStepPrice { get; set; }
            public T TwoStepExtdPrice { get; set; }
            public T ValueAddCustomerExtendedPrice { get; set; }
            public T ValueAddTwoStepExtendedPrice { get; set; }
            public T InstallChargesCustomerPrice { get; set; }
        }

        private clsLineItem m_oLineItem;
        private clsLineItemMaster m_oLineItemMaster;
        private LineItemControlSettings m_oSettings;

        public LineItemPricing(clsLineItem lineItem, clsLineItemMaster lineItemMaster, LineItemControlSettings settings)
        {
            m_oLineItem = lineItem;
            m_oLineItemMaster = lineItemMaster;
            m_oSettings = settings;
            Calculated = new PriceValues<double>();
            Display = new PriceValues<string>();
        }

        public PriceValues<double> Calculated { get; private set; }
        public PriceValues<string> Display { get; private set; }

        /// <summary>False while the row's line is a special-order unit whose pricing is not set.</summary>
        public bool LineItemPricingComplete { get; private set; }

        /// <summary>False while any line of the master is a special-order unit whose pricing is not set.</summary>
        public bool LineItemMasterPricingComplete { get; private set; }

        public void CalculatePrices()
        {
            var values = new PriceValues<double>();
            if (m_oLineItem != null)
            {
                AddLine(values, m_oLineItem, true, 1);
                LineItemPricingComplete = IsPricingComplete(m_oLineItem);
            }
            else
            {
                LineItemPricingComplete = true;
                if (m_oLineItemMaster != null && m_oLineItemMaster.LineItems != null)
                {
                    float masterQuantity = m_oLineItemMaster.Quantity;
                    foreach (clsLineItem li in m_oLineItemMaster.LineItems)
                    {
                        if (!li.Deleted)
                            AddLine(values, li, false, masterQuantity == 0 ? 0 : 1 / masterQuantity);
                    }
                }
            }

            LineItemMasterPricingComplete = true;
            if (m_oLineItemMaster != null && m_oLineItemMaster.LineItems != null)
            {
                foreach (clsLineItem li in m_oLineItemMaster.LineItems)
                {
                    if (!li.Deleted && !IsPricingComplete(li))
                        LineItemMasterPricingComplete = false;
                }
            }

            Calculated = values;
            Display = ToDisplay(values);
        }

        public void Dispose()
        {
            m_oLineItem = null;
            m_oLineItemMaster = null;
            m_oSettings = null;
        }

        private static bool IsPricingComplete(clsLineItem li)
        {
            return !(li.SpecialOrderUnit && !li.SpecialUnitPricingSet);
        }

        /// <summary>
        /// Adds a line's prices. Extended prices are summed as they are; a line row takes the
        /// line's unit prices; a master row sums the extended ones times unitShare (1 / master
        /// quantity), so the master's unit price is one unit of the master.
        /// </summary>
        private static void AddLine(PriceValues<double> v, clsLineItem li, bool line, float unitShare)
        {
            double ctrExtd = li.CustomerExtendedPrice;
            double dlrExtd = li.DealerExtendedPrice;
            double mfrExtd = li.ManufacturerExtendedPrice;
            double twoStepExtd = Pricing.ComputeExtendedPrice(li.Quantity, li.TwoStepPrice);

            v.CtrExtdPrice += ctrExtd;
            v.DlrExtdPrice += dlrExtd;
            v.MfrExtdPrice += mfrExtd;
            v.TwoStepExtdPrice += twoStepExtd;
            v.CtrPrice += line ? li.CustomerPrice : ctrExtd * unitShare;
            v.DlrPrice += line ? li.DealerPrice : dlrExtd * unitShare;
            v.MfrPrice += line ? li.ManufacturerPrice : mfrExtd * unitShare;
            v.TwoStepPrice += line ? li.TwoStepPrice : twoStepExtd * unitShare;
            v.CtrListPrice += line ? li.CustomerListPrice : Pricing.ComputeExtendedPrice(li.Quantity, li.CustomerListPrice) * unitShare;
            v.DlrListPrice += line ? li.ListPrice : Pricing.ComputeExtendedPrice(li.Quantity, li.ListPrice) * unitShare;
            v.MfrListPrice += line ? li.ListPrice : Pricing.ComputeExtendedPrice(li.Quantity, li.ListPrice) * unitShare;

            v.ValueAddCustomerExtendedPrice += li.CustomerExtendedPriceIncludingValueAdds() - ctrExtd;
            v.ValueAddTwoStepExtendedPrice += li.TwoStepExtendedPriceIncludingValueAdds();
            if (li.InstallationCharges != null)
            {
                foreach (Charge charge in li.InstallationCharges)
                {
                    if (!charge.Deleted)
                        v.InstallChargesCustomerPrice += charge.CustomerExtendedPrice;
                }
            }
        }

        private static PriceValues<string> ToDisplay(PriceValues<double> v)
        {
            return new PriceValues<string>
            {
                CtrPrice = v.CtrPrice.ToString("C"),
                CtrExtdPrice = v.CtrExtdPrice.ToString("C"),
                CtrListPrice = v.CtrListPrice.ToString("C"),
                DlrPrice = v.DlrPrice.ToString("C"),
                DlrExtdPrice = v.DlrExtdPrice.ToString("C"),
                DlrListPrice = v.DlrListPrice.ToString("C"),
                MfrPrice = v.MfrPrice.ToString("C"),
                MfrExtdPrice = v.MfrExtdPrice.ToString("C"),
                MfrListPrice = v.MfrListPrice.ToString("C"),
                TwoStepPrice = v.TwoStepPrice.ToString("C"),
                TwoStepExtdPrice = v.TwoStepExtdPrice.ToString("C"),
                ValueAddCustomerExtendedPrice = v.ValueAddCustomerExtendedPrice.ToString("C"),
                ValueAddTwoStepExtendedPrice = v.ValueAddTwoStepExtendedPrice.ToString("C"),
                InstallChargesCustomerPrice = v.InstallChargesCustomerPrice.ToString("C")
            };
        }
    }
}
