using System;
using System.Collections.Generic;

using ZALDETIA.ApplicationObject;
using ZALDETIA.CommonLibrary.Quotation;
using ZALDETIA.UpdatePK;

namespace ZALDETIA.PKTesting
{
    /// <summary>
    /// One product-knowledge test case as PKTestingWorker.exe runs it: the program state, the test
    /// settings and the quote go in serialized; each line of the quote is brought to the catalogue
    /// under test through the configurator, and the case passes when every line updates with no
    /// pricing change. The worker writes the object back with its results.
    /// </summary>
    [Serializable]
    public class PKTestThread
    {
        // The loaded state of the case the worker process runs (one case a process).
        public static clsApplicationObject _oAppObject;
        public static PkTestingClass _oPKTestingClass;
        public static clsQuotation _oQuote;

        public string oAppObjectXML;
        public string oPKTestingClassXML;
        public byte[] oQuoteBytes;

        /// <summary>One line per line item master of the quote: "Number|Result|Message".</summary>
        public List<string> oResultData;

        public bool bSuccess;

        /// <summary>Every line of the quote, not run yet.</summary>
        public List<string> GenerateDefaultResultData(PKTestThread TestThread)
        {
            List<string> lstResults = new List<string>();
            foreach (clsLineItemMaster oLIM in _oQuote.LineItemMasters)
            {
                lstResults.Add(oLIM.Number + "|NOTRUN|");
            }
            return lstResults;
        }

        public void ProcessTestCase()
        {
            this.bSuccess = true;
            for (int i = 0; i < _oQuote.LineItemMasters.Count; i++)
            {
                clsLineItemMaster oLIM = _oQuote.LineItemMasters[i];
                string sResult;
                try
                {
                    clsLineItemMaster oUpdated = oLIM.SmartClone(oLIM.Number, true);
                    string sChangesXml;
                    if (!UpdateLineItemsShared.RunConfiguratorForUpdateToLatestPK(ref oUpdated, out sChangesXml, _oQuote, _oAppObject, null,
                        _oPKTestingClass.KeepDealerPriceOverrides, _oPKTestingClass.KeepCustomerPriceOverrides, _oPKTestingClass.BrabeRenPath, false, ZALDETIA.CommonLibrary.WebConfiguratorContext.NotSpecified))
                    {
                        sResult = "FAIL|" + sChangesXml;
                    }
                    else
                    {
                        int nChanges = UpdateLineItemsShared.GetPricingChanges(_oAppObject, _oQuote, oLIM, oUpdated, new List<int>(), null).Count;
                        sResult = nChanges == 0 ? "PASS|" : "FAIL|" + nChanges + " pricing changes";
                    }
                }
                catch (Exception ex)
                {
                    sResult = "FAIL|" + ex.Message;
                }
                this.oResultData[i] = oLIM.Number + "|" + sResult;
                this.bSuccess &= sResult.StartsWith("PASS|");
            }
        }
    }
}
