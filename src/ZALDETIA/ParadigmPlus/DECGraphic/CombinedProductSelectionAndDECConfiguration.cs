// Missing type of part 016 (the WPF configurator controls), written from its callers.
using System;
using ZALDETIA.CommonLibrary;
using ZALDETIA.ApplicationObject;
using ZALDETIA.ParadigmPlus.BusinessLogic;
using ZALDETIA.ParadigmPlus.Data;

namespace ZALDETIA.ParadigmPlus.DECGraphic
{
    /// <summary>What a configuring session hands the configurator screens: data access, settings, the application objects.</summary>
    public class CombinedProductSelectionAndDECConfiguration
    {
        /// <summary>The settings of the configurator (the brand's program settings).</summary>
        public ParadigmPlusAppConfig ConfiguratorAppConfig { get; set; }
        /// <summary>The data access of every brand of the session.</summary>
        public MultiBrandDataAccess AllDataAccess { get; set; }
        /// <summary>The data access of the brand the session started with.</summary>
        public IAppDataAccess MainDataAccess { get; set; }
        public ConfiguratorAppObject ConfiguratorAppObject { get; set; }
        /// <summary>The host program's application object (null when the configurator runs alone).</summary>
        public clsApplicationObject BraberenApplicationObject { get; set; }
        public System.Drawing.Icon FormIcon { get; set; }
        public AWindowGroup WindowGroup { get; set; }
        public bool Debug { get; set; }
        public bool ReadOnly { get; set; }
        public bool AddingStandard { get; set; }
        public bool AddingWindowSetStandard { get; set; }
        public int TokenID { get; set; }
        public string Token { get; set; }
        public int MainBrandId { get; set; }
        public bool UsingProductList { get; set; }
        public bool CanAddParts { get; set; }
        /// <summary>The signed-in user (its security settings hide menu items and buttons).</summary>
        public ZALDETIA.User.clsUser User { get; set; }
        public ZALDETIA.ApplicationConfiguration.clsApplicationConfiguration BraberenAppConfig { get; set; }
        public ZALDETIA.ParadigmPlus.ProgrammingPoints.AProgrammingPoints ProgrammingPoints { get; set; }
        public ZALDETIA.CommonLibrary.Quotation.clsQuotation Quote { get; set; }
        public UserConfigurationChangeManager UserConfigurationChanges { get; set; }
        public ZALDETIA.CommonLibrary.ParadigmPerformanceList ParadigmPerformanceList { get; set; }
        public ManufacturerMeasurementTypes DisplayMeasurementType { get; set; }
        public bool NoClientStockUnits { get; set; }
        public bool ScreensRequired { get; set; }
        public bool SpecialOrderUnitByDefault { get; set; }
        public ProductListSelections ProductListSelections { get; set; }
        /// <summary>The takeoff (measured openings) the session configures from; null when it has none.</summary>
        public TouchQuoteParameters TouchQuoteParameters { get; set; }
        /// <summary>Messages of a failed product change, shown on the next entry into DEC mode.</summary>
        public LimitationList ChangeProductFailureMessages { get; set; }
        public ZALDETIA.PartsConfigurator.Data.IDataAccess PartsDA { get; set; }

        /// <summary>Raised around a DXF export of the unit drawing, so the host can adjust the drawing.</summary>
        public event ZALDETIA.Controls.RenderControl.RenderControl.DXFGenerationHandler BeforeDXFGeneration;
        public event ZALDETIA.Controls.RenderControl.RenderControl.DXFGenerationHandler AfterDXFGeneration;

        public void DrawingRenderControl_BeforeDXFGeneration(ZALDETIA.Controls.RenderControl.DrawDXF.DXFGenerationInfo param)
        {
            BeforeDXFGeneration?.Invoke(param);
        }

        public void DrawingRenderControl_AfterDXFGeneration(ZALDETIA.Controls.RenderControl.DrawDXF.DXFGenerationInfo param)
        {
            AfterDXFGeneration?.Invoke(param);
        }
    }
}
