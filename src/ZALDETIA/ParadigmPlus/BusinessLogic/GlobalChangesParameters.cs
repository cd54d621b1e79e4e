// Missing type of the configurator engine and business logic (parts 011/012/019), written from its callers.
using System;
using System.Collections.Generic;
using ZALDETIA.CommonLibrary;
using ZALDETIA.ParadigmPlus;
using ZALDETIA.ParadigmPlus.Data;

namespace ZALDETIA.ParadigmPlus.BusinessLogic
{
    /// <summary>Parameters of a global changes run.</summary>
    public class GlobalChangesParameters
    {
        // The parameters go to the configurator as text and come back the same way; the objects they hold
        // (line, changes, results) stay in this process under the key the text names.
        private static readonly System.Collections.Concurrent.ConcurrentDictionary<Guid, GlobalChangesParameters> s_oPending = new System.Collections.Concurrent.ConcurrentDictionary<Guid, GlobalChangesParameters>();

        public GlobalChangesParameters()
        {
        }

        /// <summary>The changes to make on the lines of LIM (all of its lines when LineIDs is empty).</summary>
        public GlobalChangesParameters(ZALDETIA.CommonLibrary.Quotation.clsLineItemMaster LIM, GlobalChangeList GlobalChanges, List<Guid> LineIDs, StopTypeEnum UnansweredStopType,
            bool DoSideEffects, bool DoUpdateLinesLogic, bool ForAssessment, int WindowSetID, int BrandID, int LCID, bool IsProductChange)
            : this()
        {
            this.LIM = LIM;
            this.GlobalChanges = GlobalChanges;
            this.LineIDs = LineIDs;
            this.UnansweredStopType = UnansweredStopType;
            this.DoSideEffects = DoSideEffects;
            this.DoUpdateLinesLogic = DoUpdateLinesLogic;
            this.ForAssessment = ForAssessment;
            this.IsProductChange = IsProductChange;
        }

        public GlobalChangesParameters(string Serialization)
        {
            LoadSerialization(Serialization);
        }

        public ZALDETIA.CommonLibrary.Quotation.clsLineItemMaster LIM { get; set; }
        public GlobalChangeList GlobalChanges { get; set; }
        /// <summary>The lines (line item IDs) of LIM the changes are applied to.</summary>
        public List<Guid> LineIDs { get; set; }
        public StopTypeEnum UnansweredStopType { get; set; }
        /// <summary>Apply the changes (false: only find what they would change).</summary>
        public bool DoSideEffects { get; set; }
        public bool DoUpdateLinesLogic { get; set; }
        public bool ForAssessment { get; set; }
        public bool IsProductChange { get; set; }
        public GlobalChangesResultInfoList Results { get; set; }
        public bool WasSuccessful { get; set; }
        public bool MadeAnyChanges { get; set; }
        public string PKUpdateMessages { get; set; }

        public string GetSerialization()
        {
            Guid gKey = Guid.NewGuid();
            s_oPending[gKey] = (GlobalChangesParameters)MemberwiseClone();
            return new System.Xml.Linq.XElement("GlobalChangesParameters", new System.Xml.Linq.XAttribute("Key", gKey)).ToString();
        }

        public void LoadSerialization(string Serialization)
        {
            GlobalChangesParameters oSource;
            if (!s_oPending.TryRemove((Guid)System.Xml.Linq.XElement.Parse(Serialization).Attribute("Key"), out oSource))
            {
                return;
            }
            foreach (System.Reflection.PropertyInfo oProperty in typeof(GlobalChangesParameters).GetProperties())
            {
                oProperty.SetValue(this, oProperty.GetValue(oSource));
            }
        }
    }
}
