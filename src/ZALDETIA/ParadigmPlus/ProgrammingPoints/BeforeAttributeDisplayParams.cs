// Missing type written from its callers (the customer programming points PeldaRo, part 041).
using System.Collections.Generic;
using System.Drawing;
using ZALDETIA.ApplicationObject;
using ZALDETIA.CommonLibrary;
using ZALDETIA.CommonLibrary.Quotation;

namespace ZALDETIA.ParadigmPlus.ProgrammingPoints
{
    /// <summary>What the attribute display of a quote is opened with; handed to BeforeAttributeDisplay.</summary>
    public class BeforeAttributeDisplayParams : BaseQuoteProgrammingPointParams
    {
        /// <summary>
        /// The application object and quote go to the base class, which exposes them as AppObject
        /// and Quote; every other argument is stored as given, with no checks, so a null passes
        /// straight through to the programming point.
        /// </summary>
        public BeforeAttributeDisplayParams(clsApplicationObject appObject, clsQuotation quote, Icon icon, bool getAll, bool showNonVisible,
            AttributeDisplayData attribute, AttributeDisplayConfig config, List<string> alInconsistencCols, bool sharedAppFolderForTerminalServices,
            bool processPreferences, bool signOffMode, bool allowEditLineItem)
            : base(appObject, quote)
        {
            Icon = icon;
            GetAll = getAll;
            ShowNonVisible = showNonVisible;
            Attribute = attribute;
            Config = config;
            // Only the reference is stored, so the programming point sees the caller's own list:
            // items it adds or removes show up for the caller, even though the property itself
            // cannot be reassigned.
            AlInconsistencCols = alInconsistencCols;
            SharedAppFolderForTerminalServices = sharedAppFolderForTerminalServices;
            ProcessPreferences = processPreferences;
            SignOffMode = signOffMode;
            AllowEditLineItem = allowEditLineItem;
        }

        /// <summary>
        /// The setters are private, so a programming point can read these values but cannot replace
        /// them.
        /// </summary>
        public Icon Icon { get; private set; }
        public bool GetAll { get; private set; }
        public bool ShowNonVisible { get; private set; }
        public AttributeDisplayData Attribute { get; private set; }
        public AttributeDisplayConfig Config { get; private set; }
        public List<string> AlInconsistencCols { get; private set; }
        public bool SharedAppFolderForTerminalServices { get; private set; }
        public bool ProcessPreferences { get; private set; }
        public bool SignOffMode { get; private set; }
        public bool AllowEditLineItem { get; private set; }
    }
}
