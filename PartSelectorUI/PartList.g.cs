#pragma warning disable 1591

namespace PartSelectorUI {
    
    
    /// <summary>
    /// PartList
    /// </summary>
    public partial class PartList : System.Windows.Controls.UserControl, System.Windows.Markup.IComponentConnector, System.Windows.Markup.IStyleConnector {
        
        
        #line 98 "..\..\..\PartSelectorUI\PartList.xaml"
        internal System.Windows.FrameworkElement dummyElement;
        
        #line default
        #line hidden
        
        
        #line 102 "..\..\..\PartSelectorUI\PartList.xaml"
        internal System.Windows.Controls.DataGrid dataGridPartsList;
        
        #line default
        #line hidden
        
        
        #line 123 "..\..\..\PartSelectorUI\PartList.xaml"
        internal System.Windows.Controls.DataGridTemplateColumn columnImage;
        
        #line default
        #line hidden
        
        
        #line 149 "..\..\..\PartSelectorUI\PartList.xaml"
        internal System.Windows.Controls.DataGridTemplateColumn columnPartNumber;
        
        #line default
        #line hidden
        
        
        #line 176 "..\..\..\PartSelectorUI\PartList.xaml"
        internal System.Windows.Controls.DataGridTemplateColumn columnDescription;
        
        #line default
        #line hidden
        
        
        #line 290 "..\..\..\PartSelectorUI\PartList.xaml"
        internal System.Windows.Controls.DataGridTemplateColumn columnPrice;
        
        #line default
        #line hidden
        
        
        #line 322 "..\..\..\PartSelectorUI\PartList.xaml"
        internal System.Windows.Controls.DataGridTemplateColumn columnUOM;
        
        #line default
        #line hidden
        
        
        #line 351 "..\..\..\PartSelectorUI\PartList.xaml"
        internal System.Windows.Controls.DataGridTemplateColumn columnQuantity;
        
        #line default
        #line hidden
        
        
        #line 361 "..\..\..\PartSelectorUI\PartList.xaml"
        internal System.Windows.Controls.DataGridTemplateColumn columnCutLength;
        
        #line default
        #line hidden
        
        
        #line 387 "..\..\..\PartSelectorUI\PartList.xaml"
        internal System.Windows.Controls.DataGridTemplateColumn columnAdd;
        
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
            System.Uri resourceLocater = new System.Uri("/PartSelectorUI;component/partlist.xaml", System.UriKind.Relative);
            
            #line 1 "..\..\..\PartSelectorUI\PartList.xaml"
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
            
            #line 8 "..\..\..\PartSelectorUI\PartList.xaml"
            ((PartSelectorUI.PartList)(target)).Loaded += new System.Windows.RoutedEventHandler(this.UserControl_Loaded);
            
            #line default
            #line hidden
            return;
            case 2:
            this.dummyElement = ((System.Windows.FrameworkElement)(target));
            return;
            case 3:
            this.dataGridPartsList = ((System.Windows.Controls.DataGrid)(target));
            
            #line 104 "..\..\..\PartSelectorUI\PartList.xaml"
            this.dataGridPartsList.PreviewKeyDown += new System.Windows.Input.KeyEventHandler(this.dataGridPartsList_PreviewKeyDown);
            
            #line default
            #line hidden
            
            #line 105 "..\..\..\PartSelectorUI\PartList.xaml"
            this.dataGridPartsList.KeyUp += new System.Windows.Input.KeyEventHandler(this.dataGridPartsList_KeyUp);
            
            #line default
            #line hidden
            return;
            case 4:
            this.columnImage = ((System.Windows.Controls.DataGridTemplateColumn)(target));
            return;
            case 5:
            this.columnPartNumber = ((System.Windows.Controls.DataGridTemplateColumn)(target));
            return;
            case 6:
            this.columnDescription = ((System.Windows.Controls.DataGridTemplateColumn)(target));
            return;
            case 7:
            this.columnPrice = ((System.Windows.Controls.DataGridTemplateColumn)(target));
            return;
            case 8:
            this.columnUOM = ((System.Windows.Controls.DataGridTemplateColumn)(target));
            return;
            case 9:
            this.columnQuantity = ((System.Windows.Controls.DataGridTemplateColumn)(target));
            return;
            case 11:
            this.columnCutLength = ((System.Windows.Controls.DataGridTemplateColumn)(target));
            return;
            case 12:
            this.columnAdd = ((System.Windows.Controls.DataGridTemplateColumn)(target));
            return;
            }
            this._contentLoaded = true;
        }
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        void System.Windows.Markup.IStyleConnector.Connect(int connectionId, object target) {
            if ((connectionId == 10)) {
                
                #line 362 "..\..\..\PartSelectorUI\PartList.xaml"
                ((System.Windows.Controls.TextBox)(target)).KeyUp += new System.Windows.Input.KeyEventHandler(this.textBoxQuantity_KeyUp);
                
                #line default
                #line hidden
            }
        }
    }
}

#pragma warning restore 1591
