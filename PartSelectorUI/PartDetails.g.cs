#pragma warning disable 1591

namespace PartSelectorUI {
    
    
    /// <summary>
    /// PartDetails
    /// </summary>
    public partial class PartDetails : System.Windows.Controls.UserControl, System.Windows.Markup.IComponentConnector {
        
        
        #line 20 "..\..\..\PartSelectorUI\PartDetails.xaml"
        internal System.Windows.Controls.Grid gridPartDetails;
        
        #line default
        #line hidden
        
        
        #line 27 "..\..\..\PartSelectorUI\PartDetails.xaml"
        internal System.Windows.Controls.Image imagePart;
        
        #line default
        #line hidden
        
        
        #line 34 "..\..\..\PartSelectorUI\PartDetails.xaml"
        internal System.Windows.Controls.TextBlock textBlockNoImage;
        
        #line default
        #line hidden
        
        
        #line 91 "..\..\..\PartSelectorUI\PartDetails.xaml"
        internal System.Windows.Controls.TextBlock textBlockPartNumberLabel;
        
        #line default
        #line hidden
        
        
        #line 108 "..\..\..\PartSelectorUI\PartDetails.xaml"
        internal System.Windows.Controls.TextBlock textBlockPartNumber;
        
        #line default
        #line hidden
        
        
        #line 114 "..\..\..\PartSelectorUI\PartDetails.xaml"
        internal System.Windows.Controls.TextBlock textBlockDescriptionLabel;
        
        #line default
        #line hidden
        
        
        #line 131 "..\..\..\PartSelectorUI\PartDetails.xaml"
        internal System.Windows.Controls.TextBlock textBlockDescription;
        
        #line default
        #line hidden
        
        
        #line 137 "..\..\..\PartSelectorUI\PartDetails.xaml"
        internal System.Windows.Controls.TextBlock textBlockBrandLabel;
        
        #line default
        #line hidden
        
        
        #line 154 "..\..\..\PartSelectorUI\PartDetails.xaml"
        internal System.Windows.Controls.TextBlock textBlockBrand;
        
        #line default
        #line hidden
        
        
        #line 160 "..\..\..\PartSelectorUI\PartDetails.xaml"
        internal System.Windows.Controls.TextBlock textBlockCatalogLabel;
        
        #line default
        #line hidden
        
        
        #line 177 "..\..\..\PartSelectorUI\PartDetails.xaml"
        internal System.Windows.Controls.TextBlock textBlockCatalog;
        
        #line default
        #line hidden
        
        
        #line 183 "..\..\..\PartSelectorUI\PartDetails.xaml"
        internal System.Windows.Controls.TextBlock textBlockProductLabel;
        
        #line default
        #line hidden
        
        
        #line 200 "..\..\..\PartSelectorUI\PartDetails.xaml"
        internal System.Windows.Controls.TextBlock textBlockProduct;
        
        #line default
        #line hidden
        
        
        #line 206 "..\..\..\PartSelectorUI\PartDetails.xaml"
        internal System.Windows.Controls.TextBlock textBlockStyleShapeLabel;
        
        #line default
        #line hidden
        
        
        #line 223 "..\..\..\PartSelectorUI\PartDetails.xaml"
        internal System.Windows.Controls.TextBlock textBlockStyleShape;
        
        #line default
        #line hidden
        
        
        #line 229 "..\..\..\PartSelectorUI\PartDetails.xaml"
        internal System.Windows.Controls.TextBlock textBlockUOMLabel;
        
        #line default
        #line hidden
        
        
        #line 246 "..\..\..\PartSelectorUI\PartDetails.xaml"
        internal System.Windows.Controls.TextBlock textBlockUOM;
        
        #line default
        #line hidden
        
        
        #line 252 "..\..\..\PartSelectorUI\PartDetails.xaml"
        internal System.Windows.Controls.TextBlock textBlockLeadTimeLabel;
        
        #line default
        #line hidden
        
        
        #line 269 "..\..\..\PartSelectorUI\PartDetails.xaml"
        internal System.Windows.Controls.TextBlock textBlockLeadTime;
        
        #line default
        #line hidden
        
        
        #line 275 "..\..\..\PartSelectorUI\PartDetails.xaml"
        internal System.Windows.Controls.TextBlock textBlockAvailableDateLabel;
        
        #line default
        #line hidden
        
        
        #line 292 "..\..\..\PartSelectorUI\PartDetails.xaml"
        internal System.Windows.Controls.TextBlock textBlockAvailableDate;
        
        #line default
        #line hidden
        
        
        #line 298 "..\..\..\PartSelectorUI\PartDetails.xaml"
        internal System.Windows.Controls.TextBlock textBlockManufacturingDateLabel;
        
        #line default
        #line hidden
        
        
        #line 315 "..\..\..\PartSelectorUI\PartDetails.xaml"
        internal System.Windows.Controls.TextBlock textBlockManufacturingDate;
        
        #line default
        #line hidden
        
        
        #line 321 "..\..\..\PartSelectorUI\PartDetails.xaml"
        internal System.Windows.Controls.TextBlock textBlockObsoleteDateLabel;
        
        #line default
        #line hidden
        
        
        #line 338 "..\..\..\PartSelectorUI\PartDetails.xaml"
        internal System.Windows.Controls.TextBlock textBlockObsoleteDate;
        
        #line default
        #line hidden
        
        
        #line 344 "..\..\..\PartSelectorUI\PartDetails.xaml"
        internal System.Windows.Controls.TextBlock textBlockReplacementCodeLabel;
        
        #line default
        #line hidden
        
        
        #line 361 "..\..\..\PartSelectorUI\PartDetails.xaml"
        internal System.Windows.Controls.TextBlock textBlockReplacementCode;
        
        #line default
        #line hidden
        
        
        #line 367 "..\..\..\PartSelectorUI\PartDetails.xaml"
        internal System.Windows.Controls.TextBlock textBlockCutLengthLabel;
        
        #line default
        #line hidden
        
        
        #line 384 "..\..\..\PartSelectorUI\PartDetails.xaml"
        internal System.Windows.Controls.Grid gridCutLength;
        
        #line default
        #line hidden
        
        
        #line 391 "..\..\..\PartSelectorUI\PartDetails.xaml"
        internal System.Windows.Controls.TextBlock textBlockCutLength;
        
        #line default
        #line hidden
        
        
        #line 399 "..\..\..\PartSelectorUI\PartDetails.xaml"
        internal System.Windows.Controls.TextBox textBoxCutLength;
        
        #line default
        #line hidden
        
        
        #line 411 "..\..\..\PartSelectorUI\PartDetails.xaml"
        internal System.Windows.Controls.TextBlock textBlockCutLengthUOM;
        
        #line default
        #line hidden
        
        
        #line 423 "..\..\..\PartSelectorUI\PartDetails.xaml"
        internal System.Windows.Controls.TextBlock textBlockPriceLabel;
        
        #line default
        #line hidden
        
        
        #line 440 "..\..\..\PartSelectorUI\PartDetails.xaml"
        internal System.Windows.Controls.DockPanel dockPanelPrice;
        
        #line default
        #line hidden
        
        
        #line 447 "..\..\..\PartSelectorUI\PartDetails.xaml"
        internal System.Windows.Controls.TextBlock textBlockPrice;
        
        #line default
        #line hidden
        
        
        #line 460 "..\..\..\PartSelectorUI\PartDetails.xaml"
        internal System.Windows.Controls.TextBlock textBlockPriceFormula;
        
        #line default
        #line hidden
        
        
        #line 467 "..\..\..\PartSelectorUI\PartDetails.xaml"
        internal System.Windows.Controls.TextBlock textBlockQuantityLabel;
        
        #line default
        #line hidden
        
        
        #line 484 "..\..\..\PartSelectorUI\PartDetails.xaml"
        internal System.Windows.Controls.Grid gridQuantity;
        
        #line default
        #line hidden
        
        
        #line 490 "..\..\..\PartSelectorUI\PartDetails.xaml"
        internal System.Windows.Controls.TextBlock textBlockQuantity;
        
        #line default
        #line hidden
        
        
        #line 504 "..\..\..\PartSelectorUI\PartDetails.xaml"
        internal System.Windows.Controls.TextBox textBoxQuantity;
        
        #line default
        #line hidden
        
        private bool _contentLoaded;

        /// <summary>
        /// InitializeComponent
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        public void InitializeComponent() {
            if (_contentLoaded) {
                return;
            }
            _contentLoaded = true;
            System.Uri resourceLocater = new System.Uri("/PartSelectorUI;component/partdetails.xaml", System.UriKind.Relative);
            
            #line 1 "..\..\..\PartSelectorUI\PartDetails.xaml"
            System.Windows.Application.LoadComponent(this, resourceLocater);
            
            #line default
            #line hidden
        }
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target) {
            switch (connectionId)
            {
            case 1:
            this.gridPartDetails = ((System.Windows.Controls.Grid)(target));
            return;
            case 2:
            this.imagePart = ((System.Windows.Controls.Image)(target));
            return;
            case 3:
            this.textBlockNoImage = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 4:
            this.textBlockPartNumberLabel = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 5:
            this.textBlockPartNumber = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 6:
            this.textBlockDescriptionLabel = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 7:
            this.textBlockDescription = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 8:
            this.textBlockBrandLabel = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 9:
            this.textBlockBrand = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 10:
            this.textBlockCatalogLabel = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 11:
            this.textBlockCatalog = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 12:
            this.textBlockProductLabel = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 13:
            this.textBlockProduct = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 14:
            this.textBlockStyleShapeLabel = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 15:
            this.textBlockStyleShape = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 16:
            this.textBlockUOMLabel = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 17:
            this.textBlockUOM = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 18:
            this.textBlockLeadTimeLabel = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 19:
            this.textBlockLeadTime = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 20:
            this.textBlockAvailableDateLabel = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 21:
            this.textBlockAvailableDate = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 22:
            this.textBlockManufacturingDateLabel = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 23:
            this.textBlockManufacturingDate = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 24:
            this.textBlockObsoleteDateLabel = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 25:
            this.textBlockObsoleteDate = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 26:
            this.textBlockReplacementCodeLabel = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 27:
            this.textBlockReplacementCode = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 28:
            this.textBlockCutLengthLabel = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 29:
            this.gridCutLength = ((System.Windows.Controls.Grid)(target));
            return;
            case 30:
            this.textBlockCutLength = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 31:
            this.textBoxCutLength = ((System.Windows.Controls.TextBox)(target));
            return;
            case 32:
            this.textBlockCutLengthUOM = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 33:
            this.textBlockPriceLabel = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 34:
            this.dockPanelPrice = ((System.Windows.Controls.DockPanel)(target));
            return;
            case 35:
            this.textBlockPrice = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 36:
            this.textBlockPriceFormula = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 37:
            this.textBlockQuantityLabel = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 38:
            this.gridQuantity = ((System.Windows.Controls.Grid)(target));
            return;
            case 39:
            this.textBlockQuantity = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 40:
            this.textBoxQuantity = ((System.Windows.Controls.TextBox)(target));
            return;
            }
            this._contentLoaded = true;
        }
    }
}

#pragma warning restore 1591
