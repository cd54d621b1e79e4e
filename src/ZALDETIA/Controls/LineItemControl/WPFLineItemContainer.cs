/*
 * Shows a quote's line masters and line items as ListView rows below a separate header control.
 * Initialize must run first: it stores the settings and shared resources that DisplayLineItems
 * then uses to rebuild LineItemCollection from Settings.Quote. Selections, whether made by the
 * user or by SelectLineItemMaster, go out through LineItemSelectionChanged. RefreshLineItemMaster
 * recomputes one master's prices and redraws the list.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using ZALDETIA.CommonLibrary.Quotation;
using ZALDETIA.ParadigmPlus.ProgrammingPoints;

namespace ZALDETIA.Controls.LineItemControl
{
    /// <summary>
    /// The line-item list of a quote (WPF): a row per line master and, when a master has several
    /// line items, a row per line item, with the columns of LineItemDisplayData.
    /// </summary>
    public class WPFLineItemContainer : UserControl
    {
        private readonly ListView m_oList;
        private readonly WPFLineItemHeaderControl m_oHeader = new WPFLineItemHeaderControl();

        public event LineItemSelectedEventHandler LineItemSelectionChanged;

        public WPFLineItemContainer()
        {
            LineItemCollection = new LineItemDisplayDataCollection();
            GridView oView = new GridView();
            // Each column reads the row's property of the same name through a binding, so renaming
            // a row property means changing the string here too.
            foreach (string sColumn in new[] { "LineNumber", "Quantity", "Description", "CustomerPrice", "CustomerExtended" })
                oView.Columns.Add(new GridViewColumn { Header = sColumn, DisplayMemberBinding = new Binding(sColumn) });
            // ItemsSource is the observable collection itself, so adding or clearing rows updates
            // the list with no further call.
            m_oList = new ListView { View = oView, ItemsSource = LineItemCollection, SelectionMode = SelectionMode.Single };
            m_oList.SelectionChanged += (s, e) =>
            {
                // An empty selection passes two nulls to the handlers.
                LineItemDisplayData oRow = SelectedLineItem;
                if (LineItemSelectionChanged != null)
                    LineItemSelectionChanged(oRow != null ? oRow.LineItemMaster : null, oRow != null ? oRow.LineItem : null);
            };
            // the column headers are the header control's, above the rows
            oView.ColumnHeaderContainerStyle = new Style(typeof(GridViewColumnHeader)) { Setters = { new Setter(UIElement.VisibilityProperty, Visibility.Collapsed) } };
            // The list, added last, fills the space below the docked header.
            DockPanel oPanel = new DockPanel();
            DockPanel.SetDock(m_oHeader, Dock.Top);
            oPanel.Children.Add(m_oHeader);
            oPanel.Children.Add(m_oList);
            Content = oPanel;
        }

        public LineItemControlSettings Settings { get; private set; }
        public LineItemControlSharedResources SharedResources { get; private set; }
        public LineItemDisplayDataCollection LineItemCollection { get; private set; }
        public bool ShowHideListPrice { get; set; }
        public bool DragNDropInside { get; private set; }

        /// <summary>The selected row; null without a selection.</summary>
        public LineItemDisplayData SelectedLineItem
        {
            get { return m_oList.SelectedItem as LineItemDisplayData; }
        }

        /// <summary>Takes the screen's settings; the rows are built by DisplayLineItems.</summary>
        public void Initialize(LineItemControlSettings Settings, bool DragNDropInside, bool UseTwoStepPrice, bool AllowDrop)
        {
            this.Settings = Settings;
            this.DragNDropInside = DragNDropInside;
            // This can only turn list prices off, so ShowHideListPrice must be set before this
            // call; if it is false, it clears a true setting.
            Settings.ListPriceVisible &= ShowHideListPrice;
            // A new shared-resources object is made on each call, so every row built afterwards
            // shares one fresh PK cache.
            SharedResources = new LineItemControlSharedResources(Settings, Resources);
            m_oUseTwoStepPrice = UseTwoStepPrice;
            this.AllowDrop = AllowDrop;
            m_oHeader.Initialize(Settings, Resources);
        }

        private bool m_oUseTwoStepPrice;

        /// <summary>Builds the rows of the quote of the settings again.</summary>
        public void DisplayLineItems()
        {
            // Old rows are disposed before clearing; clearing drops the selection, which can raise
            // LineItemSelectionChanged with nulls.
            foreach (LineItemDisplayData oOld in LineItemCollection)
                oOld.Dispose();
            LineItemCollection.Clear();
            if (Settings == null || Settings.Quote == null)
                return;
            // Two-step is taken from the quote's type, not from the user.
            bool bTwoStepUser = Settings.Quote.QuoteType == QuoteTypes.TwoStep;
            foreach (clsLineItemMaster oLIM in Settings.Quote.LineItemMasters)
            {
                // Example: a master with three line items gives a master row without a line plus
                // three line rows; with one item, or with ShowFirstLIOnly set, it gives one master
                // row carrying the first item.
                bool bChildRows = oLIM.LineItemCount() > 1 && !Settings.ShowFirstLIOnly;
                clsLineItem oFirst = oLIM.LineItems.Count > 0 ? oLIM.LineItems[0] : null;
                LineItemCollection.Add(NewRow(oLIM, bChildRows ? null : oFirst, LineItemDisplayType.LineMaster, bTwoStepUser));
                if (bChildRows)
                    foreach (clsLineItem oLI in oLIM.LineItems)
                        LineItemCollection.Add(NewRow(oLIM, oLI, LineItemDisplayType.Line, bTwoStepUser));
            }
        }

        private LineItemDisplayData NewRow(clsLineItemMaster LIM, clsLineItem LI, LineItemDisplayType Type, bool TwoStepUser)
        {
            return new LineItemDisplayData(LIM, LI, Type, m_oUseTwoStepPrice, TwoStepUser, new LineItemStyle(), SharedResources, AllowDrop);
        }

        /// <summary>Selects the master row of the line master; null clears the selection.</summary>
        public void SelectLineItemMaster(clsLineItemMaster LineItemMaster)
        {
            // A master that is not shown clears the selection; setting SelectedItem also raises
            // LineItemSelectionChanged.
            m_oList.SelectedItem = LineItemMaster == null ? null : LineItemCollection.FindLineItemMaster(LineItemMaster.LineItemMasterID);
        }

        /// <summary>Works out the prices and texts of the line master's rows again.</summary>
        public void RefreshLineItemMaster(Guid LineItemMasterID)
        {
            // Both the master row and its line rows match the ID.
            foreach (LineItemDisplayData oRow in LineItemCollection)
                if (oRow.LineItemMaster.LineItemMasterID == LineItemMasterID)
                    oRow.CalculatePrices();
            // Re-reads the bound values of every row so the recomputed prices show.
            m_oList.Items.Refresh();
        }
    }
}
