/*
 * Builds a record of a product's identifiers and its glazing, frame, door and extra-code answers
 * from a dictionary keyed by NFRCFields, and gives that record value-based equality and hashing.
 * The constructor walks each dictionary entry once and switches on the key to fill the matching
 * property. Identifier fields copy the entry's Value as it is, numeric fields parse it, and coded
 * fields choose between the entry's ID and its Value. Every setter is private and only the
 * constructor assigns them, which is what lets GetHashCode compute its result once and cache it in
 * m_iHashCode. Equals and GetHashCode both read every public property through reflection, so a
 * property added later joins comparison and hashing without further code.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using ZALDETIA.CommonLibrary;

namespace ZALDETIA.ParadigmPlus.Data
{
    /// <summary>
    /// IEquatable lets hash-based collections compare instances by content rather than by
    /// reference. The typed Equals, the object Equals override and GetHashCode must stay consistent
    /// with one another: any two instances the Equals methods call equal must produce the same
    /// hash.
    /// </summary>
    internal class NFRCQuestionSet : IEquatable<NFRCQuestionSet>
    {
        /// <summary>
        /// Caches the hash after the first GetHashCode call. The value 0 means "not computed yet",
        /// and it is kept in a field rather than a property so that reflection over public
        /// properties skips it in both Equals and the hash itself.
        /// </summary>
        int m_iHashCode = 0;
        #region Properties
        /// <summary xml:lang="en-us">Product's identifier</summary>
        public string CPDNumber { get; private set; }

        /// <summary xml:lang="en-us">Product line name</summary>
        public string CPDProductLine { get; private set; }

        /// <summary>
        /// Set only when the matching entry has an empty ID and a non-empty Value. When the entry
        /// has an ID, the ID goes to CPDManufacturerIdentifierID and this property stays null.
        /// </summary>
        public string CPDManufacturerIdentifier { get; private set; }

        /// <summary>
        /// Receives the CPDManufacturerIdentifier entry's ID whenever that ID is non-empty. In that
        /// case the entry's Value is not stored anywhere.
        /// </summary>
        public string CPDManufacturerIdentifierID { get; private set; }

        /// <summary>
        /// Filled only from a non-empty Value when the CPDIACode entry carries no ID; otherwise it
        /// remains null.
        /// </summary>
        public string CPDIACode { get; private set; }

        /// <summary>
        /// Holds the CPDIACode entry's ID when one is present, which takes priority over the Value.
        /// </summary>
        public string CPDIACodeID { get; private set; }

        /// <summary xml:lang="en-us">Product line number</summary>
        public string CPDProductLineNumber { get; private set; }

        /// <summary xml:lang="en-us">Product number</summary>
        public string CPDProductNumber { get; private set; }

        /// <summary xml:lang="en-us">Product index</summary>
        public string CPDProductIndex { get; private set; }

        /// <summary xml:lang="en-us">product row's group identifier</summary>
        public string GRPID { get; private set; }

        /// <summary>
        /// Copied from the entry's Value as it is, so a null or empty Value is stored unchanged
        /// instead of being skipped.
        /// </summary>
        public string ManufacturerProductCode { get; private set; }
        
        /// <summary xml:lang="en-us">Balance layer (NFRCFields.Pane1)</summary>
        public int Pane1 { get; private set; }

        /// <summary xml:lang="en-us">Outside (exterior) surface (NFRCFields.Pane2)</summary>
        public int Pane2 { get; private set; }

        /// <summary xml:lang="en-us">#3 pane (NFRCFields.Pane3)</summary>
        public int Pane3 { get; private set; }

        /// <summary xml:lang="en-us">#4 pane (NFRCFields.Pane4)</summary>
        public int Pane4 { get; private set; }

        /// <summary xml:lang="en-us">#5 pane (NFRCFields.Pane5)</summary>
        public int Pane5 { get; private set; }

        /// <summary xml:lang="en-us">#6 pane (NFRCFields.Pane6)</summary>
        public int Pane6 { get; private set; }

        /// <summary xml:lang="en-us">#7 pane (NFRCFields.Pane7)</summary>
        public int Pane7 { get; private set; }

        /// <summary xml:lang="en-us">#8 pane (NFRCFields.Pane8)</summary>
        public int Pane8 { get; private set; }

        /// <summary xml:lang="en-us">Outside pane's thickness in inches (NFRCFields.PaneThickness1)</summary>
        public decimal PaneThickness1 { get; private set; }

        /// <summary xml:lang="en-us">Balance layer's thickness in inches (NFRCFields.PaneThickness2)</summary>
        public decimal PaneThickness2 { get; private set; }

        /// <summary xml:lang="en-us">#3 layer's thickness in inches (NFRCFields.PaneThickness3)</summary>
        public decimal PaneThickness3 { get; private set; }

        /// <summary xml:lang="en-us">#4 layer's thickness in inches (NFRCFields.PaneThickness4)</summary>
        public decimal PaneThickness4 { get; private set; }

        /// <summary xml:lang="en-us">#5 layer's thickness in inches (NFRCFields.PaneThickness5)</summary>
        public decimal PaneThickness5 { get; private set; }

        /// <summary xml:lang="en-us">#6 layer's thickness in inches (NFRCFields.PaneThickness6)</summary>
        public decimal PaneThickness6 { get; private set; }

        /// <summary xml:lang="en-us">#7 layer's thickness in inches (NFRCFields.PaneThickness7)</summary>
        public decimal PaneThickness7 { get; private set; }

        /// <summary xml:lang="en-us">#8 layer's thickness in inches (NFRCFields.PaneThickness8)</summary>
        public decimal PaneThickness8 { get; private set; }

        /// <summary xml:lang="en-us">Air gap 1 thickness in inches (NFRCFields.GapWidth1)</summary>
        public decimal GapWidth1 { get; private set; }

        /// <summary xml:lang="en-us">Air gap 2 thickness in inches (NFRCFields.GapWidth2)</summary>
        public decimal GapWidth2 { get; private set; }

        /// <summary xml:lang="en-us">Air gap 3 thickness in inches (NFRCFields.GapWidth3)</summary>
        public decimal GapWidth3 { get; private set; }

        /// <summary xml:lang="en-us">Air gap 4 thickness in inches (NFRCFields.GapWidth4)</summary>
        public decimal GapWidth4 { get; private set; }

        /// <summary xml:lang="en-us">Air gap 5 thickness in inches (NFRCFields.GapWidth5)</summary>
        public decimal GapWidth5 { get; private set; }

        /// <summary xml:lang="en-us">Air gap 6 thickness in inches (NFRCFields.GapWidth6)</summary>
        public decimal GapWidth6 { get; private set; }

        /// <summary xml:lang="en-us">Air gap 7 thickness in inches (NFRCFields.GapWidth7)</summary>
        public decimal GapWidth7 { get; private set; }

        /// <summary xml:lang="en-us">Air gap 1 fill gas (NFRCFields.GapFill1)</summary>
        public string GapFill1 { get; private set; }

        public string GapFill1ID { get; private set; }

        /// <summary xml:lang="en-us">Air gap 2 fill gas (NFRCFields.GapFill2)</summary>
        public string GapFill2 { get; private set; }

        public string GapFill2ID { get; private set; }

        /// <summary xml:lang="en-us">Air gap 3 fill gas (NFRCFields.GapFill3)</summary>
        public string GapFill3 { get; private set; }

        public string GapFill3ID { get; private set; }

        /// <summary xml:lang="en-us">Air gap 4 fill gas (NFRCFields.GapFill4)</summary>
        public string GapFill4 { get; private set; }

        public string GapFill4ID { get; private set; }

        /// <summary xml:lang="en-us">Air gap 5 fill gas (NFRCFields.GapFill5)</summary>
        public string GapFill5 { get; private set; }

        public string GapFill5ID { get; private set; }

        /// <summary xml:lang="en-us">Air gap 6 fill gas (NFRCFields.GapFill6)</summary>
        public string GapFill6 { get; private set; }

        public string GapFill6ID { get; private set; }

        /// <summary xml:lang="en-us">Air gap 7 fill gas (NFRCFields.GapFill7)</summary>
        public string GapFill7 { get; private set; }

        public string GapFill7ID { get; private set; }

        /// <summary xml:lang="en-us">Air gap 1 fill gas percentage (NFRCFields.GapFillPct1)</summary>
        public string GapFillPct1 { get; private set; }

        public string GapFillPct1ID { get; private set; }

        /// <summary xml:lang="en-us">Air gap 2 fill gas percentage (NFRCFields.GapFillPct2)</summary>
        public string GapFillPct2 { get; private set; }

        public string GapFillPct2ID { get; private set; }

        /// <summary xml:lang="en-us">Air gap 3 fill gas percentage (NFRCFields.GapFillPct3)</summary>
        public string GapFillPct3 { get; private set; }

        public string GapFillPct3ID { get; private set; }

        /// <summary xml:lang="en-us">Air gap 4 fill gas percentage (NFRCFields.GapFillPct4)</summary>
        public string GapFillPct4 { get; private set; }

        public string GapFillPct4ID { get; private set; }

        /// <summary xml:lang="en-us">Air gap 5 fill gas percentage (NFRCFields.GapFillPct5)</summary>
        public string GapFillPct5 { get; private set; }

        public string GapFillPct5ID { get; private set; }

        /// <summary xml:lang="en-us">Air gap 6 fill gas percentage (NFRCFields.GapFillPct6)</summary>
        public string GapFillPct6 { get; private set; }

        public string GapFillPct6ID { get; private set; }

        /// <summary xml:lang="en-us">Air gap 7 fill gas percentage (NFRCFields.GapFillPct7)</summary>
        public string GapFillPct7 { get; private set; }

        public string GapFillPct7ID { get; private set; }

        /// <summary xml:lang="en-us">Layer 1 surface emissivity</summary>
        public decimal EmissivitySurface1 { get; private set; }

        /// <summary xml:lang="en-us">Layer 2 surface emissivity</summary>
        public decimal EmissivitySurface2 { get; private set; }

        /// <summary xml:lang="en-us">Gas layer 1 / layer 3 surface emissivity</summary>
        public decimal EmissivitySurface3 { get; private set; }

        /// <summary xml:lang="en-us">Layer 3 surface 2 emissivity</summary>
        public decimal EmissivitySurface4 { get; private set; }

        /// <summary xml:lang="en-us">Gas layer 2 / layer 4 surface emissivity</summary>
        public decimal EmissivitySurface5 { get; private set; }

        /// <summary xml:lang="en-us">Layer 4 surface 2 emissivity</summary>
        public decimal EmissivitySurface6 { get; private set; }

        /// <summary xml:lang="en-us">Gas layer 3 / layer 5 surface emissivity</summary>
        public decimal EmissivitySurface7 { get; private set; }

        /// <summary xml:lang="en-us">Layer 5 surface 2 emissivity</summary>
        public decimal EmissivitySurface8 { get; private set; }

        /// <summary xml:lang="en-us">Gas layer 4 / layer 6 surface 1 emissivity</summary>
        public decimal EmissivitySurface9 { get; private set; }

        /// <summary xml:lang="en-us">Layer 6 surface 2 emissivity</summary>
        public decimal EmissivitySurface10 { get; private set; }

        /// <summary xml:lang="en-us">Gas layer 5 / layer 7 surface emissivity</summary>
        public decimal EmissivitySurface11 { get; private set; }

        /// <summary xml:lang="en-us">Layer 7 surface 2 emissivity</summary>
        public decimal EmissivitySurface12 { get; private set; }

        /// <summary xml:lang="en-us">Gas layer 6 / layer 8 surface emissivity</summary>
        public decimal EmissivitySurface13 { get; private set; }

        /// <summary xml:lang="en-us">Layer 8 surface 2 emissivity</summary>
        public decimal EmissivitySurface14 { get; private set; }

        /// <summary xml:lang="en-us">Gas layer 7 / layer 9 surface emissivity</summary>
        public decimal EmissivitySurface15 { get; private set; }

        /// <summary xml:lang="en-us">Layer 9 surface 2 emissivity</summary>
        public decimal EmissivitySurface16 { get; private set; }
        
        /// <summary xml:lang="en-us">Layer 1 tint code (NFRCFields.TintCode)</summary>
        public string TintCode { get; private set; }

        /// <summary>
        /// Receives the TintCode entry's ID when it is non-empty; TintCode itself then stays null,
        /// so at most one of the pair is set.
        /// </summary>
        public string TintCodeID { get; private set; }

        /// <summary xml:lang="en-us">Internal spacer code (NFRCFields.SpacerCode)</summary>
        public string SpacerCode { get; private set; }

        /// <summary>
        /// Same ID-first rule as TintCodeID: a non-empty ID lands here and SpacerCode is left
        /// unset.
        /// </summary>
        public string SpacerCodeID { get; private set; }

        /// <summary xml:lang="en-us">Divider code (NFRCFields.GridCode)</summary>
        public string GridCode { get; private set; }

        /// <summary>
        /// Gets the GridCode entry's ID when present; GridCode is filled only when this ID is
        /// empty.
        /// </summary>
        public string GridCodeID { get; private set; }

        /// <summary xml:lang="en-us">Divider's center-of-glass width (NFRCFields.GridSize)</summary>
        public decimal GridSize { get; private set; }

        /// <summary xml:lang="en-us">Edge-of-glass to rough opening emissivity (NFRCFields.FrameEmissivity)</summary>
        public decimal FrameEmissivity { get; private set; }

        /// <summary xml:lang="en-us">Edge-of-glass to rough opening visible absorptance (NFRCFields.FrameAbsorptance)</summary>
        public decimal FrameAbsorptance { get; private set; }

        /// <summary xml:lang="en-us">Frame code (NFRCFields.FrameCode)</summary>
        public string FrameCode { get; private set; }

        /// <summary>
        /// Holds the FrameCode entry's ID when non-empty, in which case FrameCode stays null.
        /// </summary>
        public string FrameCodeID { get; private set; }

        /// <summary xml:lang="en-us">Sash type code (NFRCFields.SashCode)</summary>
        public string SashCode { get; private set; }

        public string SashCodeID { get; private set; }

        /// <summary xml:lang="en-us">Door description (NFRCFields.DoorDescription)</summary>
        public string DoorDescription { get; private set; }

        /// <summary>
        /// Each door property and its ID partner are mutually exclusive after construction: a
        /// non-empty ID fills the ID property, otherwise a non-empty Value fills the plain one, and
        /// if both are empty neither is set.
        /// </summary>
        public string DoorDescriptionID { get; private set; }

        /// <summary xml:lang="en-us">Door core fill (NFRCFields.DoorCoreFill)</summary>
        public string DoorCoreFill { get; private set; }

        public string DoorCoreFillID { get; private set; }

        /// <summary xml:lang="en-us">Substructure material (NFRCFields.DoorSubstructure)</summary>
        public string DoorSubstructure { get; private set; }

        public string DoorSubstructureID { get; private set; }

        /// <summary xml:lang="en-us">Skin material (NFRCFields.DoorSkinMaterial)</summary>
        public string DoorSkinMaterial { get; private set; }

        public string DoorSkinMaterialID { get; private set; }

        /// <summary xml:lang="en-us">Panel material (NFRCFields.DoorPanelMaterial)</summary>
        public string DoorPanelMaterial { get; private set; }

        public string DoorPanelMaterialID { get; private set; }

        /// <summary>
        /// Twelve ExtraCode/ExtraCodeID pairs follow the same coded-field rule as the frame and
        /// door fields. The ID property is set when the entry has a non-empty ID; otherwise the
        /// plain property is set from a non-empty Value; never both.
        /// </summary>
        public string ExtraCode1 { get; private set; }
        public string ExtraCode1ID { get; private set; }
        public string ExtraCode2 { get; private set; }
        public string ExtraCode2ID { get; private set; }
        public string ExtraCode3 { get; private set; }
        public string ExtraCode3ID { get; private set; }
        public string ExtraCode4 { get; private set; }
        public string ExtraCode4ID { get; private set; }
        public string ExtraCode5 { get; private set; }
        public string ExtraCode5ID { get; private set; }
        public string ExtraCode6 { get; private set; }
        public string ExtraCode6ID { get; private set; }
        public string ExtraCode7 { get; private set; }
        public string ExtraCode7ID { get; private set; }
        public string ExtraCode8 { get; private set; }
        public string ExtraCode8ID { get; private set; }
        public string ExtraCode9 { get; private set; }
        public string ExtraCode9ID { get; private set; }
        public string ExtraCode10 { get; private set; }
        public string ExtraCode10ID { get; private set; }
        public string ExtraCode11 { get; private set; }
        public string ExtraCode11ID { get; private set; }
        public string ExtraCode12 { get; private set; }
        public string ExtraCode12ID { get; private set; }
        #endregion

        /// <summary>
        /// Any field missing from dFieldMappings keeps its default: null for strings, 0 for int and
        /// decimal properties. Because the argument is a Dictionary, each field appears at most
        /// once, so no property is written twice. A null dictionary makes the foreach throw, and a
        /// parse failure in any numeric case throws out of the constructor, so no instance is
        /// produced.
        /// </summary>
        public NFRCQuestionSet(Dictionary<NFRCFields, NFRCFieldInfo> dFieldMappings)
        {
            // Assign values to properties from passed dictionary

            foreach (KeyValuePair<NFRCFields, NFRCFieldInfo> kvp in dFieldMappings)
            {
                // Each entry pairs a field key with an NFRCFieldInfo that may carry an ID, a
                // Value, or both; which one matters depends on the field's case below.
                NFRCFields oField = kvp.Key;
                NFRCFieldInfo oFieldInfo = kvp.Value;
                string sID = oFieldInfo.ID;
                string sValue = oFieldInfo.Value;
                // These two flags drive every coded case. String.IsNullOrEmpty treats null and ""
                // alike, so a coded property is never overwritten by an empty source, and an ID
                // always wins over a Value.
                bool bIDNotEmpty = !String.IsNullOrEmpty(sID);
                bool bValueNotEmpty = !String.IsNullOrEmpty(sValue);

                // There is no default branch, so a key without a case here is ignored.
                switch (oField)
                {
                    #region CDP Data
                    // Identifier cases copy Value directly with no emptiness check, unlike the
                    // coded cases, so null or "" is stored as given.
                    case NFRCFields.CPDNumber:
                        this.CPDNumber = sValue;
                        break;
                    case NFRCFields.CPDProductLine:
                        this.CPDProductLine = sValue;
                        break;
                    case NFRCFields.CPDManufacturerIdentifier:
                        // Worked cases: ID "7" with Value "X" sets CPDManufacturerIdentifierID to
                        // "7" and leaves CPDManufacturerIdentifier null. ID "" with Value "X" sets
                        // CPDManufacturerIdentifier to "X" and leaves the ID property null. Both
                        // empty sets neither.
                        if (bIDNotEmpty)
                        {
                            this.CPDManufacturerIdentifierID = sID;
                        }
                        else if (bValueNotEmpty)
                        {
                            this.CPDManufacturerIdentifier = sValue;
                        }
                        break;
                    // Same ID-first split as the manufacturer identifier: the ID property or the
                    // plain property, never both.
                    case NFRCFields.CPDIACode:
                        if (bIDNotEmpty)
                        {
                            this.CPDIACodeID = sID;
                        }
                        else if (bValueNotEmpty)
                        {
                            this.CPDIACode = sValue;
                        }
                        break;
                    case NFRCFields.CPDProductLineNumber:
                        this.CPDProductLineNumber = sValue;
                        break;
                    case NFRCFields.CPDProductNumber:
                        this.CPDProductNumber = sValue;
                        break;
                    case NFRCFields.CPDProductIndex:
                        this.CPDProductIndex = sValue;
                        break;
                    case NFRCFields.GRPID:
                        this.GRPID = sValue;
                        break;
                    #endregion

                    case NFRCFields.ManufacturerProductCode:
                        this.ManufacturerProductCode = sValue;
                        break;
                    #region Pane Data
                    // Glass panes
                    case NFRCFields.Pane1:
                        // Convert.ToInt32(string) parses with the current culture. A null Value
                        // yields 0, an empty or non-integer Value throws FormatException, and a
                        // number outside the int range throws OverflowException. Any of these
                        // aborts construction.
                        this.Pane1 = Convert.ToInt32(sValue);
                        break;
                    case NFRCFields.Pane2:
                        this.Pane2 = Convert.ToInt32(sValue);
                        break;
                    case NFRCFields.Pane3:
                        this.Pane3 = Convert.ToInt32(sValue);
                        break;
                    case NFRCFields.Pane4:
                        this.Pane4 = Convert.ToInt32(sValue);
                        break;
                    case NFRCFields.Pane5:
                        this.Pane5 = Convert.ToInt32(sValue);
                        break;
                    case NFRCFields.Pane6:
                        this.Pane6 = Convert.ToInt32(sValue);
                        break;
                    case NFRCFields.Pane7:
                        this.Pane7 = Convert.ToInt32(sValue);
                        break;
                    case NFRCFields.Pane8:
                        this.Pane8 = Convert.ToInt32(sValue);
                        break;
                    case NFRCFields.PaneThickness1:
                        // Decimals are parsed with the invariant culture, so a period is the
                        // decimal separator whatever the machine's regional settings: "0.125"
                        // becomes 0.125m. A null Value yields 0, while an empty or malformed Value
                        // throws FormatException.
                        this.PaneThickness1 = Convert.ToDecimal(sValue, System.Globalization.CultureInfo.InvariantCulture);
                        break;
                    case NFRCFields.PaneThickness2:
                        this.PaneThickness2 = Convert.ToDecimal(sValue, System.Globalization.CultureInfo.InvariantCulture);
                        break;
                    case NFRCFields.PaneThickness3:
                        this.PaneThickness3 = Convert.ToDecimal(sValue, System.Globalization.CultureInfo.InvariantCulture);
                        break;
                    case NFRCFields.PaneThickness4:
                        this.PaneThickness4 = Convert.ToDecimal(sValue, System.Globalization.CultureInfo.InvariantCulture);
                        break;
                    case NFRCFields.PaneThickness5:
                        this.PaneThickness5 = Convert.ToDecimal(sValue, System.Globalization.CultureInfo.InvariantCulture);
                        break;
                    case NFRCFields.PaneThickness6:
                        this.PaneThickness6 = Convert.ToDecimal(sValue, System.Globalization.CultureInfo.InvariantCulture);
                        break;
                    case NFRCFields.PaneThickness7:
                        this.PaneThickness7 = Convert.ToDecimal(sValue, System.Globalization.CultureInfo.InvariantCulture);
                        break;
                    case NFRCFields.PaneThickness8:
                        this.PaneThickness8 = Convert.ToDecimal(sValue, System.Globalization.CultureInfo.InvariantCulture);
                        break;
                    // Gap widths use the same invariant-culture decimal parse as the pane
                    // thicknesses, with the same null-to-0 and empty-throws behavior.
                    case NFRCFields.GapWidth1:
                        this.GapWidth1 = Convert.ToDecimal(sValue, System.Globalization.CultureInfo.InvariantCulture);
                        break;
                    case NFRCFields.GapWidth2:
                        this.GapWidth2 = Convert.ToDecimal(sValue, System.Globalization.CultureInfo.InvariantCulture);
                        break;
                    case NFRCFields.GapWidth3:
                        this.GapWidth3 = Convert.ToDecimal(sValue, System.Globalization.CultureInfo.InvariantCulture);
                        break;
                    case NFRCFields.GapWidth4:
                        this.GapWidth4 = Convert.ToDecimal(sValue, System.Globalization.CultureInfo.InvariantCulture);
                        break;
                    case NFRCFields.GapWidth5:
                        this.GapWidth5 = Convert.ToDecimal(sValue, System.Globalization.CultureInfo.InvariantCulture);
                        break;
                    case NFRCFields.GapWidth6:
                        this.GapWidth6 = Convert.ToDecimal(sValue, System.Globalization.CultureInfo.InvariantCulture);
                        break;
                    case NFRCFields.GapWidth7:
                        this.GapWidth7 = Convert.ToDecimal(sValue, System.Globalization.CultureInfo.InvariantCulture);
                        break;
                    // Unlike the other coded fields, the gap-fill cases store either source in the
                    // same property. A non-empty ID goes into GapFill1, otherwise a non-empty
                    // Value does, so GapFill1 holds the ID when one was supplied and the Value
                    // otherwise.
                    case NFRCFields.GapFill1:
                        if (bIDNotEmpty)
                        {
                            this.GapFill1 = sID;
                        }
                        else if (bValueNotEmpty)
                        {
                            this.GapFill1 = sValue;
                        }
                        break;
                    case NFRCFields.GapFill2:
                        if (bIDNotEmpty)
                        {
                            this.GapFill2 = sID;
                        }
                        else if (bValueNotEmpty)
                        {
                            this.GapFill2 = sValue;
                        }
                        break;
                    case NFRCFields.GapFill3:
                        if (bIDNotEmpty)
                        {
                            this.GapFill3 = sID;
                        }
                        else if (bValueNotEmpty)
                        {
                            this.GapFill3 = sValue;
                        }
                        break;
                    case NFRCFields.GapFill4:
                        if (bIDNotEmpty)
                        {
                            this.GapFill4 = sID;
                        }
                        else if (bValueNotEmpty)
                        {
                            this.GapFill4 = sValue;
                        }
                        break;
                    case NFRCFields.GapFill5:
                        if (bIDNotEmpty)
                        {
                            this.GapFill5 = sID;
                        }
                        else if (bValueNotEmpty)
                        {
                            this.GapFill5 = sValue;
                        }
                        break;
                    case NFRCFields.GapFill6:
                        if (bIDNotEmpty)
                        {
                            this.GapFill6 = sID;
                        }
                        else if (bValueNotEmpty)
                        {
                            this.GapFill6 = sValue;
                        }
                        break;
                    case NFRCFields.GapFill7:
                        if (bIDNotEmpty)
                        {
                            this.GapFill7 = sID;
                        }
                        else if (bValueNotEmpty)
                        {
                            this.GapFill7 = sValue;
                        }
                        break;
                    // Fill percentages stay text and follow the same ID-first rule into a single
                    // property. No numeric parse happens here, so any string, numeric or not, is
                    // accepted.
                    case NFRCFields.GapFillPct1:
                        if (bIDNotEmpty)
                        {
                            this.GapFillPct1 = sID;
                        }
                        else if (bValueNotEmpty)
                        {
                            this.GapFillPct1 = sValue;
                        }
                        break;
                    case NFRCFields.GapFillPct2:
                        if (bIDNotEmpty)
                        {
                            this.GapFillPct2 = sID;
                        }
                        else if (bValueNotEmpty)
                        {
                            this.GapFillPct2 = sValue;
                        }
                        break;
                    case NFRCFields.GapFillPct3:
                        if (bIDNotEmpty)
                        {
                            this.GapFillPct3 = sID;
                        }
                        else if (bValueNotEmpty)
                        {
                            this.GapFillPct3 = sValue;
                        }
                        break;
                    case NFRCFields.GapFillPct4:
                        if (bIDNotEmpty)
                        {
                            this.GapFillPct4 = sID;
                        }
                        else if (bValueNotEmpty)
                        {
                            this.GapFillPct4 = sValue;
                        }
                        break;
                    case NFRCFields.GapFillPct5:
                        if (bIDNotEmpty)
                        {
                            this.GapFillPct5 = sID;
                        }
                        else if (bValueNotEmpty)
                        {
                            this.GapFillPct5 = sValue;
                        }
                        break;
                    case NFRCFields.GapFillPct6:
                        if (bIDNotEmpty)
                        {
                            this.GapFillPct6 = sID;
                        }
                        else if (bValueNotEmpty)
                        {
                            this.GapFillPct6 = sValue;
                        }
                        break;
                    case NFRCFields.GapFillPct7:
                        if (bIDNotEmpty)
                        {
                            this.GapFillPct7 = sID;
                        }
                        else if (bValueNotEmpty)
                        {
                            this.GapFillPct7 = sValue;
                        }
                        break;
                    #endregion
                    #region Emmissivity
                    // Surface emissivities are parsed like the thicknesses, so "0.84" becomes
                    // 0.84m on any culture. An empty Value throws, and a key left out of the
                    // dictionary leaves the surface at 0.
                    case NFRCFields.EmissivitySurface1:
                        EmissivitySurface1 = Convert.ToDecimal(sValue, System.Globalization.CultureInfo.InvariantCulture);
                        break;
                    case NFRCFields.EmissivitySurface2:
                        EmissivitySurface2 = Convert.ToDecimal(sValue, System.Globalization.CultureInfo.InvariantCulture);
                        break;
                    case NFRCFields.EmissivitySurface3:
                        EmissivitySurface3 = Convert.ToDecimal(sValue, System.Globalization.CultureInfo.InvariantCulture);
                        break;
                    case NFRCFields.EmissivitySurface4:
                        EmissivitySurface4 = Convert.ToDecimal(sValue, System.Globalization.CultureInfo.InvariantCulture);
                        break;
                    case NFRCFields.EmissivitySurface5:
                        EmissivitySurface5 = Convert.ToDecimal(sValue, System.Globalization.CultureInfo.InvariantCulture);
                        break;
                    case NFRCFields.EmissivitySurface6:
                        EmissivitySurface6 = Convert.ToDecimal(sValue, System.Globalization.CultureInfo.InvariantCulture);
                        break;
                    case NFRCFields.EmissivitySurface7:
                        EmissivitySurface7 = Convert.ToDecimal(sValue, System.Globalization.CultureInfo.InvariantCulture);
                        break;
                    case NFRCFields.EmissivitySurface8:
                        EmissivitySurface8 = Convert.ToDecimal(sValue, System.Globalization.CultureInfo.InvariantCulture);
                        break;
                    case NFRCFields.EmissivitySurface9:
                        EmissivitySurface9 = Convert.ToDecimal(sValue, System.Globalization.CultureInfo.InvariantCulture);
                        break;
                    case NFRCFields.EmissivitySurface10:
                        EmissivitySurface10 = Convert.ToDecimal(sValue, System.Globalization.CultureInfo.InvariantCulture);
                        break;
                    case NFRCFields.EmissivitySurface11:
                        EmissivitySurface11 = Convert.ToDecimal(sValue, System.Globalization.CultureInfo.InvariantCulture);
                        break;
                    case NFRCFields.EmissivitySurface12:
                        EmissivitySurface12 = Convert.ToDecimal(sValue, System.Globalization.CultureInfo.InvariantCulture);
                        break;
                    case NFRCFields.EmissivitySurface13:
                        EmissivitySurface13 = Convert.ToDecimal(sValue, System.Globalization.CultureInfo.InvariantCulture);
                        break;
                    case NFRCFields.EmissivitySurface14:
                       
                        EmissivitySurface14 = Convert.ToDecimal(sValue, System.Globalization.CultureInfo.InvariantCulture);
                        break;
                    case NFRCFields.EmissivitySurface15:
                        EmissivitySurface15 = Convert.ToDecimal(sValue, System.Globalization.CultureInfo.InvariantCulture);
                        break;
                    case NFRCFields.EmissivitySurface16:
                        this.EmissivitySurface16 = Convert.ToDecimal(sValue, System.Globalization.CultureInfo.InvariantCulture);
                        break;
                    #endregion
                    #region Product Specific
                    // Product-specific coded fields go back to the two-property split: a non-empty
                    // ID fills the ...ID property, otherwise a non-empty Value fills the plain
                    // one.
                    case NFRCFields.TintCode:
                        if (bIDNotEmpty)
                        {
                            this.TintCodeID = sID;
                        }
                        else if (bValueNotEmpty)
                        {
                            this.TintCode = sValue;
                        }
                        break;
                    case NFRCFields.SpacerCode:
                        if (bIDNotEmpty)
                        {
                            this.SpacerCodeID = sID;
                        }
                        else if (bValueNotEmpty)
                        {
                            this.SpacerCode = sValue;
                        }
                        break;
                    case NFRCFields.GridCode:
                        if (bIDNotEmpty)
                        {
                            this.GridCodeID = sID;
                        }
                        else if (bValueNotEmpty)
                        {
                            this.GridCode = sValue;
                        }
                        break;
                    // The grid size and the two frame optical values are plain decimals and share
                    // the invariant-culture parse used for panes and gaps.
                    case NFRCFields.GridSize:
                        this.GridSize = Convert.ToDecimal(sValue, System.Globalization.CultureInfo.InvariantCulture);
                        break;
                    case NFRCFields.FrameEmissivity:
                        this.FrameEmissivity = Convert.ToDecimal(sValue, System.Globalization.CultureInfo.InvariantCulture);
                        break;
                    case NFRCFields.FrameAbsorptance:
                        this.FrameAbsorptance = Convert.ToDecimal(sValue, System.Globalization.CultureInfo.InvariantCulture);
                        break;
                    case NFRCFields.FrameCode:
                        if (bIDNotEmpty)
                        {
                            this.FrameCodeID = sID;
                        }
                        else if (bValueNotEmpty)
                        {
                            this.FrameCode = sValue;
                        }
                        break;
                    case NFRCFields.SashCode:
                        if (bIDNotEmpty)
                        {
                            this.SashCodeID = sID;
                        }
                        else if (bValueNotEmpty)
                        {
                            this.SashCode = sValue;
                        }
                        break;
                    case NFRCFields.DoorDescription:
                        if (bIDNotEmpty)
                        {
                            this.DoorDescriptionID = sID;
                        }
                        else if (bValueNotEmpty)
                        {
                            this.DoorDescription = sValue;
                        }
                        break;
                    case NFRCFields.DoorCoreFill:
                        if (bIDNotEmpty)
                        {
                            this.DoorCoreFillID = sID;
                        }
                        else if (bValueNotEmpty)
                        {
                            this.DoorCoreFill = sValue;
                        }
                        break;
                    case NFRCFields.DoorSubstructure:
                        if (bIDNotEmpty)
                        {
                            this.DoorSubstructureID = sID;
                        }
                        else if (bValueNotEmpty)
                        {
                            this.DoorSubstructure = sValue;
                        }
                        break;
                    case NFRCFields.DoorSkinMaterial:
                        if (bIDNotEmpty)
                        {
                            this.DoorSkinMaterialID = sID;
                        }
                        else if (bValueNotEmpty)
                        {
                            this.DoorSkinMaterial = sValue;
                        }
                        break;
                    case NFRCFields.DoorPanelMaterial:
                        if (bIDNotEmpty)
                        {
                            this.DoorPanelMaterialID = sID;
                        }
                        else if (bValueNotEmpty)
                        {
                            this.DoorPanelMaterial = sValue;
                        }
                        break;
                    #endregion
                    #region Extra codes
                    // Extra codes follow the same ID-first split as the frame and door fields, one
                    // case per pair.
                    case NFRCFields.ExtraCode1:
                        if (bIDNotEmpty)
                        {
                            this.ExtraCode1ID = sID;
                        }
                        else if (bValueNotEmpty)
                        {
                            this.ExtraCode1 = sValue;
                        }
                        break;
                    case NFRCFields.ExtraCode2:
                        if (bIDNotEmpty)
                        {
                            this.ExtraCode2ID = sID;
                        }
                        else if (bValueNotEmpty)
                        {
                            this.ExtraCode2 = sValue;
                        }
                        break;
                    case NFRCFields.ExtraCode3:
                        if (bIDNotEmpty)
                        {
                            this.ExtraCode3ID = sID;
                        }
                        else if (bValueNotEmpty)
                        {
                            this.ExtraCode3 = sValue;
                        }
                        break;
                    case NFRCFields.ExtraCode4:
                        if (bIDNotEmpty)
                        {
                            this.ExtraCode4ID = sID;
                        }
                        else if (bValueNotEmpty)
                        {
                            this.ExtraCode4 = sValue;
                        }
                        break;
                    case NFRCFields.ExtraCode5:
                        if (bIDNotEmpty)
                        {
                            this.ExtraCode5ID = sID;
                        }
                        else if (bValueNotEmpty)
                        {
                            this.ExtraCode5 = sValue;
                        }
                        break;
                    case NFRCFields.ExtraCode6:
                        if (bIDNotEmpty)
                        {
                            this.ExtraCode6ID = sID;
                        }
                        else if (bValueNotEmpty)
                        {
                            this.ExtraCode6 = sValue;
                        }
                        break;
                    case NFRCFields.ExtraCode7:
                        if (bIDNotEmpty)
                        {
                            this.ExtraCode7ID = sID;
                        }
                        else if (bValueNotEmpty)
                        {
                            this.ExtraCode7 = sValue;
                        }
                        break;
                    case NFRCFields.ExtraCode8:
                        if (bIDNotEmpty)
                        {
                            this.ExtraCode8ID = sID;
                        }
                        else if (bValueNotEmpty)
                        {
                            this.ExtraCode8 = sValue;
                        }
                        break;
                    case NFRCFields.ExtraCode9:
                        if (bIDNotEmpty)
                        {
                            this.ExtraCode9ID = sID;
                        }
                        else if (bValueNotEmpty)
                        {
                            this.ExtraCode9 = sValue;
                        }
                        break;
                    case NFRCFields.ExtraCode10:
                        if (bIDNotEmpty)
                        {
                            this.ExtraCode10ID = sID;
                        }
                        else if (bValueNotEmpty)
                        {
                            this.ExtraCode10 = sValue;
                        }
                        break;
                    case NFRCFields.ExtraCode11:
                        if (bIDNotEmpty)
                        {
                            this.ExtraCode11ID = sID;
                        }
                        else if (bValueNotEmpty)
                        {
                            this.ExtraCode11 = sValue;
                        }
                        break;
                    case NFRCFields.ExtraCode12:
                        if (bIDNotEmpty)
                        {
                            this.ExtraCode12ID = sID;
                        }
                        else if (bValueNotEmpty)
                        {
                            this.ExtraCode12 = sValue;
                        }
                        break;
                        #endregion
                }
            }
        }
        /// <summary>
        /// Returns an empty string for every instance, so string concatenation, Convert.ToString or
        /// a debugger display of a question set shows no identifying text; callers must read the
        /// properties instead.
        /// </summary>
        public override string ToString()
        {
            return "";
        }

        #region IEquatable<NFRC> Members
        /// <summary>
        /// Compares every public property of the two instances, both halves of each ID/Value pair
        /// included, and returns false at the first difference. OtherNFRC must not be null, because
        /// reading an instance property through reflection with a null target throws. Passing the
        /// same instance returns true after checking every property.
        /// </summary>
        public bool Equals(NFRCQuestionSet OtherNFRC)
        {
            // Properties are taken from this instance's runtime type and then read from OtherNFRC.
            // The properties are declared on this class, so the lookup works for any
            // NFRCQuestionSet argument.
            foreach (PropertyInfo prop in this.GetType().GetProperties())
            {
                object thisValue = prop.GetValue(this, null);
                object thatValue = prop.GetValue(OtherNFRC, null);

                // Values come back boxed, so != compares references. It is false only when both
                // sides are null or are the same object, such as the same string instance, and
                // true for any two boxed numbers even when they are equal. The Equals call below
                // then decides by value.
                if (thisValue != thatValue)
                {
                    // Here 1.0m and 1.00m compare equal because decimal equality ignores scale. A
                    // null on this side against a value on the other returns false, and a value
                    // against null fails in Equals.
                    if (thisValue == null || !thisValue.Equals(thatValue)) return false;
                }
            }
            // Reached only when every property matched, by reference or by value.
            return true;
        }
        #endregion

        /// <summary>
        /// The hash is built from the text of every public property, with decimals represented by
        /// their value-based hash so trailing zeros do not matter, and then cached. It can be
        /// computed only once because the properties have private setters assigned only in the
        /// constructor.
        /// </summary>
        public override int GetHashCode()
        {
            // 0 doubles as the "not computed" marker, so if the string hash itself comes out as 0
            // the loop simply runs again on each call and returns the same 0.
            if (m_iHashCode == 0)
            {
                // Values are concatenated without separators, and null contributes "" through
                // Convert.ToString. Different property splits can therefore produce the same
                // source text; that only adds hash collisions, which Equals then resolves.
                string strHashSource = "";
                foreach (PropertyInfo prop in this.GetType().GetProperties())
                {
                    object oValue = prop.GetValue(this, null);
                    // Example: 0.5m and 0.50m are equal, so they share a decimal hash code and
                    // contribute the same text, whereas their ToString forms "0.5" and "0.50"
                    // would differ. Ints and strings contribute their normal text.
                    strHashSource += (oValue is decimal) ? ((decimal)oValue).GetHashCode().ToString() : Convert.ToString(oValue);
                }

                // Instances that Equals reports equal build identical source strings and so get
                // identical hashes, which Dictionary and HashSet depend on.
                m_iHashCode = strHashSource.GetHashCode();
            }

            // The cached value is returned on every later call without reading the properties
            // again.
            return m_iHashCode;
        }

        /// <summary>
        /// Only an object whose exact type is NFRCQuestionSet gets the content comparison. Null,
        /// other types and any derived type fall through to object.Equals, which is reference
        /// equality, so a derived instance equals only itself.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj != null && obj.GetType() == typeof(NFRCQuestionSet))
            {
                // The cast is safe because the type was checked exactly above, and the non-null
                // check keeps the reflection in the typed Equals from running on a null target.
                return this.Equals((NFRCQuestionSet)obj);
            }
            else
            {
                return base.Equals(obj);
            }
        }
    }
}
