#pragma warning disable 1591

namespace PartSelectorUI {
    
    
    /// <summary>
    /// PartsMainControl
    /// </summary>
    public partial class PartsMainControl : System.Windows.Controls.UserControl, System.Windows.Markup.IComponentConnector {
        
        
        #line 4 "..\..\..\PartSelectorUI\PartsMainControl.xaml"
        internal System.Windows.Controls.Grid gridMain;
        
        #line default
        #line hidden
        
        
        #line 29 "..\..\..\PartSelectorUI\PartsMainControl.xaml"
        internal System.Windows.Controls.Grid gridPartListFilter;
        
        #line default
        #line hidden
        
        
        #line 39 "..\..\..\PartSelectorUI\PartsMainControl.xaml"
        internal System.Windows.Controls.TextBox textBoxPartNumberFilter;
        
        #line default
        #line hidden
        
        
        #line 56 "..\..\..\PartSelectorUI\PartsMainControl.xaml"
        internal System.Windows.Controls.TextBlock textBlockPartNumberFilterWatermark;
        
        #line default
        #line hidden
        
        
        #line 73 "..\..\..\PartSelectorUI\PartsMainControl.xaml"
        internal System.Windows.Controls.TextBox textBoxPartDescriptionFilter;
        
        #line default
        #line hidden
        
        
        #line 90 "..\..\..\PartSelectorUI\PartsMainControl.xaml"
        internal System.Windows.Controls.TextBlock textBlockPartDescriptionFilterWatermark;
        
        #line default
        #line hidden
        
        
        #line 107 "..\..\..\PartSelectorUI\PartsMainControl.xaml"
        internal System.Windows.Controls.Button buttonFilter;
        
        #line default
        #line hidden
        
        
        #line 123 "..\..\..\PartSelectorUI\PartsMainControl.xaml"
        internal System.Windows.Controls.CheckBox checkBoxHidePrice;
        
        #line default
        #line hidden
        
        
        #line 139 "..\..\..\PartSelectorUI\PartsMainControl.xaml"
        internal System.Windows.Controls.Expander expanderFilterTree;
        
        #line default
        #line hidden
        
        
        #line 144 "..\..\..\PartSelectorUI\PartsMainControl.xaml"
        internal FilterPartsTree filterPartsTreeControl;
        
        #line default
        #line hidden
        
        
        #line 156 "..\..\..\PartSelectorUI\PartsMainControl.xaml"
        internal System.Windows.Controls.DockPanel dockPanelMiddle;
        
        #line default
        #line hidden
        
        
        #line 184 "..\..\..\PartSelectorUI\PartsMainControl.xaml"
        internal System.Windows.Controls.Expander expanderAddedParts;
        
        #line default
        #line hidden
        
        
        #line 199 "..\..\..\PartSelectorUI\PartsMainControl.xaml"
        internal System.Windows.Controls.TextBlock textBlockPartsAddedExpanderHeader;
        
        #line default
        #line hidden
        
        
        #line 203 "..\..\..\PartSelectorUI\PartsMainControl.xaml"
        internal PartsAdded partsAddedControl;
        
        #line default
        #line hidden
        
        
        #line 209 "..\..\..\PartSelectorUI\PartsMainControl.xaml"
        internal PartList partListControl;
        
        #line default
        #line hidden
        
        
        #line 215 "..\..\..\PartSelectorUI\PartsMainControl.xaml"
        internal System.Windows.Controls.Expander expanderDetails;
        
        #line default
        #line hidden
        
        
        #line 219 "..\..\..\PartSelectorUI\PartsMainControl.xaml"
        internal PartDetails partDetailsControl;
        
        #line default
        #line hidden
        
        
        #line 258 "..\..\..\PartSelectorUI\PartsMainControl.xaml"
        internal System.Windows.Controls.StackPanel stackPanelButtons;
        
        #line default
        #line hidden
        
        
        #line 264 "..\..\..\PartSelectorUI\PartsMainControl.xaml"
        internal System.Windows.Controls.Button buttonAccept;
        
        #line default
        #line hidden
        
        
        #line 273 "..\..\..\PartSelectorUI\PartsMainControl.xaml"
        internal System.Windows.Controls.Button buttonCancel;
        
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
            System.Uri resourceLocater = new System.Uri("/PartSelectorUI;component/partsmaincontrol.xaml", System.UriKind.Relative);
            
            #line 1 "..\..\..\PartSelectorUI\PartsMainControl.xaml"
            System.Windows.Application.LoadComponent(this, resourceLocater);
            
            #line default
            #line hidden
        }
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        internal System.Delegate _CreateDelegate(System.Type delegateType, string handler) {
            return System.Delegate.CreateDelegate(delegateType, this, handler);
        }
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target) {
            switch (connectionId)
            {
            case 1:
            this.gridMain = ((System.Windows.Controls.Grid)(target));
            return;
            case 2:
            this.gridPartListFilter = ((System.Windows.Controls.Grid)(target));
            return;
            case 3:
            this.textBoxPartNumberFilter = ((System.Windows.Controls.TextBox)(target));
            
            #line 47 "..\..\..\PartSelectorUI\PartsMainControl.xaml"
            this.textBoxPartNumberFilter.KeyUp += new System.Windows.Input.KeyEventHandler(this.textBoxPartNumberFilter_KeyUp);
            
            #line default
            #line hidden
            return;
            case 4:
            this.textBlockPartNumberFilterWatermark = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 5:
            this.textBoxPartDescriptionFilter = ((System.Windows.Controls.TextBox)(target));
            
            #line 81 "..\..\..\PartSelectorUI\PartsMainControl.xaml"
            this.textBoxPartDescriptionFilter.KeyUp += new System.Windows.Input.KeyEventHandler(this.textBoxPartDescriptionFilter_KeyUp);
            
            #line default
            #line hidden
            return;
            case 6:
            this.textBlockPartDescriptionFilterWatermark = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 7:
            this.buttonFilter = ((System.Windows.Controls.Button)(target));
            return;
            case 8:
            this.checkBoxHidePrice = ((System.Windows.Controls.CheckBox)(target));
            return;
            case 9:
            this.expanderFilterTree = ((System.Windows.Controls.Expander)(target));
            return;
            case 10:
            this.filterPartsTreeControl = ((FilterPartsTree)(target));
            return;
            case 11:
            this.dockPanelMiddle = ((System.Windows.Controls.DockPanel)(target));
            return;
            case 12:
            this.expanderAddedParts = ((System.Windows.Controls.Expander)(target));
            return;
            case 13:
            this.textBlockPartsAddedExpanderHeader = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 14:
            this.partsAddedControl = ((PartsAdded)(target));
            return;
            case 15:
            this.partListControl = ((PartList)(target));
            return;
            case 16:
            this.expanderDetails = ((System.Windows.Controls.Expander)(target));
            return;
            case 17:
            this.partDetailsControl = ((PartDetails)(target));
            return;
            case 18:
            this.stackPanelButtons = ((System.Windows.Controls.StackPanel)(target));
            return;
            case 19:
            this.buttonAccept = ((System.Windows.Controls.Button)(target));
            
            #line 264 "..\..\..\PartSelectorUI\PartsMainControl.xaml"
            this.buttonAccept.Click += new System.Windows.RoutedEventHandler(this.buttonAccept_Click);
            
            #line default
            #line hidden
            return;
            case 20:
            this.buttonCancel = ((System.Windows.Controls.Button)(target));
            
            #line 273 "..\..\..\PartSelectorUI\PartsMainControl.xaml"
            this.buttonCancel.Click += new System.Windows.RoutedEventHandler(this.buttonCancel_Click);
            
            #line default
            #line hidden
            return;
            }
            this._contentLoaded = true;
        }
    }
}

#pragma warning restore 1591
