/*
 * Builds the header row of a WPF line-item grid from a settings object and a style dictionary.
 * Initialize stores both and calls CreateColumns. CreateColumns decides each column's visibility
 * from the view (Full or Lite) and the pricing flags, and adds a ColumnDefinition for each visible
 * column plus a splitter column for most of them. It then restores saved pixel widths clamped to
 * the style's limits, computes grid and price-grid indices, and places styled header borders,
 * labels and GridSplitters. Widths are written back to the user's Full or Lite preferences when a
 * splitter is released, on refresh and on Dispose.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ZALDETIA.CommonLibrary;
using ZALDETIA.CommonLibrary.Quotation;
using ZALDETIA.ParadigmPlus.ProgrammingPoints;

namespace ZALDETIA.Controls.LineItemControl
{
    /// <summary>
    /// Interaction logic for WPFLineItemHeaderControl.xaml
    /// </summary>
    public partial class WPFLineItemHeaderControl : UserControl
    {
        #region variables

        /// <summary>
        /// Style dictionary passed to Initialize; every header, splitter and column definition
        /// style lookup reads it, and Dispose sets it to null, so CreateColumns needs Initialize to
        /// have run first.
        /// </summary>
        private ResourceDictionary m_oStyles;

        /// <summary>
        /// used for thread locking, to prevent multiple instances of this control from being created simultaneously
        /// </summary>
        private static object WPFLineItemHeaderControlLock = new object();
        #endregion variables

        #region initialization

        public WPFLineItemHeaderControl()
        {
            // The lock object is static, so InitializeComponent runs for one instance at a time
            // across all threads; the control stays empty until Initialize is called.
            lock (WPFLineItemHeaderControlLock)
            {
                InitializeComponent();
            }
        }

        /// <summary>
        /// Dispose, RefreshColumnData and the style helpers dereference Settings and pass
        /// m_oStyles, so this must be called first; CreateColumns runs at once using the view
        /// currently held in the settings.
        /// </summary>
        public void Initialize(LineItemControlSettings settings, ResourceDictionary styles)
        {
            this.Settings = settings;
            m_oStyles = styles;
            CreateColumns();
        }

        /// <summary>
        /// Saves widths under the current view (ClearColumns calls SaveColumnSizes) before removing
        /// definitions and children, then empties ColumnList and drops Settings and styles;
        /// afterwards a splitter release saves nothing because its handler checks Settings, and
        /// building again needs a new Initialize.
        /// </summary>
        public void Dispose()
        {
            ClearColumns(this.Settings.LineItemControlView);
            this.ColumnList.Clear();
            this.Settings = null;
            m_oStyles = null;
        }

        /// <summary>
        /// Widths are stored under previousView while CreateColumns reads the view now in Settings,
        /// so a caller switching from Full to Lite sets the new view first and passes Full here;
        /// the old widths then land in the Full preferences before the Lite columns are built.
        /// </summary>
        public void RefreshColumnData(LineItemControlViews previousView)
        {
            ClearColumns(previousView);
            CreateColumns();
        }

        /// <summary>
        /// removes the column definitions of the header grid
        /// </summary>
        public void RemoveColumn()
        {
            // Only the definitions go; header children, ColumnList and stored preferences are
            // untouched, and unlike ClearColumns no width is saved first.
            LineItemGridHeaders.ColumnDefinitions.Clear();
        }
        #endregion initialization

        #region properties

        /// <summary>
        /// ref to the settings
        /// </summary>
        public LineItemControlSettings Settings { get; private set; }

        /// <summary>
        /// the list of display columns
        /// </summary>
        public WPFLineItemDisplayColumnList ColumnList { get; set; }

        #endregion properties

        #region private methods

        private void ClearColumns(LineItemControlViews previousView)
        {
            // when an item view is being cleared, first save the column sizes
            SaveColumnSizes(previousView);

            LineItemGridHeaders.ColumnDefinitions.Clear();
            // Children holds the header borders and splitters, so both collections are emptied
            // before CreateColumns adds new ones for the next build.
            LineItemGridHeaders.Children.Clear();
        }

        /// <summary>
        /// Writes the current width of each savable column into the Full or Lite preference set
        /// chosen by previousView; columns without a definition, Auto or star widths and widths of
        /// zero are skipped, so only fixed pixel widths are stored, and nothing happens when
        /// AppObject, its preferences or ColumnList is null.
        /// </summary>
        private void SaveColumnSizes(LineItemControlViews previousView)
        {
            if ((this.Settings.AppObject != null) && (this.Settings.AppObject.User.ApplicationPreferences != null) && (ColumnList != null))
            {
                // Every column in the list is visited, visible or not; a column given no
                // ColumnDefinition in the current build is skipped by the null check below.
                foreach (WPFLineItemDisplayColumn column in ColumnList.Values)
                {
                    if (column.Column != null)
                    {
                        if (AllowSavingSolumnSize(column))
                        {
                            if (!column.Column.Width.IsAuto)
                            {
                                if (!column.Column.Width.IsStar)
                                {
                                    if (column.Column.Width.Value > 0)
                                    {
                                        // Any view other than Full, Lite included, saves into the
                                        // Lite set.
                                        if (previousView == LineItemControlViews.Full)
                                        {
                                            // The width goes in as WPF reports it in
                                            // device-independent pixels, keyed by the column's
                                            // type.
                                            this.Settings.AppObject.User.ApplicationPreferences.LineItemControlColumnsFull.SetWidthForColumn(column.LineItemDisplayColumn, column.Column.Width.Value);
                                        }
                                        else
                                        {
                                            this.Settings.AppObject.User.ApplicationPreferences.LineItemControlColumnsLite.SetWidthForColumn(column.LineItemDisplayColumn, column.Column.Width.Value);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        #endregion private methods

        #region public methods

        /// <summary>
        /// builds the column headers
        /// </summary>
        public void CreateColumns()
        {
            // A new list replaces the previous one on every build, so Visible flags, definitions
            // and indices from an earlier build don't carry over; SaveColumnSizes must run before
            // this, as ClearColumns does, to read the old widths.
            ColumnList = new WPFLineItemDisplayColumnList(true);

            // initialize the visible columns
            foreach (WPFLineItemDisplayColumn column in ColumnList.Values)
            {
                // Every column is flagged here before the loop below reads ColumnList.Visible;
                // IsColumnVisible throws for a column type it does not list, which aborts the
                // whole build.
                if (IsColumnVisible(column.LineItemDisplayColumn))
                {
                    column.Visible = true;
                }
                else
                {
                    column.Visible = false;
                }
            }

            // CREATE THE COLUMNS

            foreach (WPFLineItemDisplayColumn displayColumn in ColumnList.Visible.Values)
            {
                // Each visible column gets a definition named "col" plus the enum name, for
                // example colPrice, stored on the display column so SaveColumnSizes can read its
                // width later.
                ColumnDefinition column = new ColumnDefinition();
                column.Name = "col" + displayColumn.LineItemDisplayColumn;
                displayColumn.Column = column;
                this.LineItemGridHeaders.ColumnDefinitions.Add(column);

                // The style is applied before the saved width is checked because the tests below
                // read the Width, MinWidth and MaxWidth the style set; a definition without a
                // styled width keeps WPF's default of one star and so gets no saved width.
                ApplyColumnDefStyle(displayColumn);

                #region set width values for the data column

                // Saved widths are restored only when Settings and AppObject exist; the Full and
                // Lite branches are identical apart from which preference set they read.
                if ((this.Settings != null) && (this.Settings.AppObject != null))
                {
                    if (this.Settings.LineItemControlView == LineItemControlViews.Full)
                    {
                        // if the column is in the full line item prefs
                        if (this.Settings.AppObject.User.ApplicationPreferences.LineItemControlColumnsFull.ContainsKey(displayColumn.LineItemDisplayColumn))
                        {
                            // Only columns that may save a size take a stored one, and only when
                            // the styled width is a fixed pixel value; an Auto or star width from
                            // the style wins over the preference.
                            if (AllowSavingSolumnSize(displayColumn))
                            {
                                //if the column did not get a width value applied from the style, then apply the value from the columns
                                if (!displayColumn.Column.Width.IsAuto)
                                {
                                    if (!displayColumn.Column.Width.IsStar)
                                    {
                                        if (this.Settings.AppObject.User.ApplicationPreferences.LineItemControlColumnsFull[displayColumn.LineItemDisplayColumn].Width > 0)
                                        {
                                            // The stored width is clamped to the style's limits.
                                            // With MinWidth 40 and MaxWidth 200: 120 is used as
                                            // is; 250 fails the first test and becomes 200; 20
                                            // passes the first test, fails the second and becomes
                                            // 40. A limit of 0 counts as none, and WPF's default
                                            // MaxWidth of infinity passes the first test.
                                            double width = this.Settings.AppObject.User.ApplicationPreferences.LineItemControlColumnsFull[displayColumn.LineItemDisplayColumn].Width;
                                            if (
                                                (displayColumn.Column.MaxWidth == 0)
                                                || (displayColumn.Column.MaxWidth > 0) && (displayColumn.Column.MaxWidth >= width)
                                            )
                                            {
                                                if (
                                                    (displayColumn.Column.MinWidth == 0)
                                                    || (displayColumn.Column.MinWidth > 0) && (displayColumn.Column.MinWidth <= width)
                                                )
                                                {
                                                    // A stored width within both limits is used exactly,
                                                    // as a pixel GridLength.
                                                    displayColumn.Column.Width = new GridLength(width);
                                                }
                                                else
                                                {
                                                    // Reached only when the width is below a positive
                                                    // MinWidth, since the maximum test already passed,
                                                    // so the else-if branch is the one that sets the
                                                    // width.
                                                    if ((displayColumn.Column.MaxWidth > 0) && (width > displayColumn.Column.MaxWidth))
                                                    {
                                                        displayColumn.Column.Width = new GridLength(displayColumn.Column.MaxWidth);
                                                    }
                                                    else if ((displayColumn.Column.MinWidth > 0) && (width < displayColumn.Column.MinWidth))
                                                    {
                                                        displayColumn.Column.Width = new GridLength(displayColumn.Column.MinWidth);
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                // Reached only when the width exceeds a positive
                                                // MaxWidth, so the first branch applies and the
                                                // column takes MaxWidth.
                                                if ((displayColumn.Column.MaxWidth > 0) && (width > displayColumn.Column.MaxWidth))
                                                {
                                                    displayColumn.Column.Width = new GridLength(displayColumn.Column.MaxWidth);
                                                }
                                                else if ((displayColumn.Column.MinWidth > 0) && (width < displayColumn.Column.MinWidth))
                                                {
                                                    displayColumn.Column.Width = new GridLength(displayColumn.Column.MinWidth);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // if the column is in the lite line item prefs
                        if (this.Settings.AppObject.User.ApplicationPreferences.LineItemControlColumnsLite.ContainsKey(displayColumn.LineItemDisplayColumn))
                        {
                            if (AllowSavingSolumnSize(displayColumn))
                            {
                                //if the column did not get a width value applied from the style, then apply the value from the columns
                                if (!displayColumn.Column.Width.IsAuto)
                                {
                                    if (!displayColumn.Column.Width.IsStar)
                                    {
                                        if (this.Settings.AppObject.User.ApplicationPreferences.LineItemControlColumnsLite[displayColumn.LineItemDisplayColumn].Width > 0)
                                        {
                                            // Same clamping as the Full branch, reading the Lite
                                            // preference set; a stored 250 with MaxWidth 200 again
                                            // becomes 200.
                                            double width = this.Settings.AppObject.User.ApplicationPreferences.LineItemControlColumnsLite[displayColumn.LineItemDisplayColumn].Width;
                                            if (
                                                (displayColumn.Column.MaxWidth == 0)
                                                || (displayColumn.Column.MaxWidth > 0) && (displayColumn.Column.MaxWidth >= width)
                                            )
                                            {
                                                if (
                                                    (displayColumn.Column.MinWidth == 0)
                                                    || (displayColumn.Column.MinWidth > 0) && (displayColumn.Column.MinWidth <= width)
                                                )
                                                {
                                                    displayColumn.Column.Width = new GridLength(width);
                                                }
                                                else
                                                {
                                                    if ((displayColumn.Column.MaxWidth > 0) && (width > displayColumn.Column.MaxWidth))
                                                    {
                                                        displayColumn.Column.Width = new GridLength(displayColumn.Column.MaxWidth);
                                                    }
                                                    else if ((displayColumn.Column.MinWidth > 0) && (width < displayColumn.Column.MinWidth))
                                                    {
                                                        displayColumn.Column.Width = new GridLength(displayColumn.Column.MinWidth);
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                if ((displayColumn.Column.MaxWidth > 0) && (width > displayColumn.Column.MaxWidth))
                                                {
                                                    displayColumn.Column.Width = new GridLength(displayColumn.Column.MaxWidth);
                                                }
                                                else if ((displayColumn.Column.MinWidth > 0) && (width < displayColumn.Column.MinWidth))
                                                {
                                                    displayColumn.Column.Width = new GridLength(displayColumn.Column.MinWidth);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                #endregion set width values for the data column

                // if the column warrants splitters
                if (AllowColumnSplitter(displayColumn))
                {
                    // create the splitter column
                    column = new ColumnDefinition();
                    // Splitter definitions are named after their column with a splitter suffix,
                    // for example colPricesplitter, and added straight after that column's own
                    // definition, so each splitter sits to the right of its column.
                    column.Name = "col" + displayColumn.LineItemDisplayColumn.ToString() + "splitter";
                    displayColumn.SplitterColumn = column;
                    this.LineItemGridHeaders.ColumnDefinitions.Add(column);

                    // Every splitter column takes its style from the Block1Splitter keys, varied
                    // by the owning column's type.
                    ApplyColumnDefStyleForSplitter(displayColumn);
                }
            }

            //determine the display index for each column
            int startIndex = 0;
            // Indices run over every column in list order: a visible column takes the next index
            // and its splitter the one after. Example: Selection visible without splitter gets 0,
            // LineNumber gets 1 and its splitter 2, Quantity 3 and its splitter 4. Grid.SetColumn
            // below uses these numbers, so they match the definitions added above only while
            // Values and Visible.Values list the visible columns in the same order.
            foreach (WPFLineItemDisplayColumn column in ColumnList.Values)
            {
                if (column.Visible)
                {
                    column.DisplayIndex = startIndex;
                    startIndex++;

                    if (column.SplitterColumn != null)
                    {
                        column.SplitterDisplayIndex = startIndex;
                        startIndex++;
                    }
                }
                else if (column.LineItemDisplayColumn == LineItemDisplayColumns.PromotionIcon)
                {
                    // Unlike other hidden columns, which get -1, a hidden PromotionIcon takes
                    // index 1 and a hidden RejectedIcon index 2; these can coincide with indices
                    // given to visible columns in the same pass.
                    column.DisplayIndex = 1; //promotion icon needs to show right away
                }
                else if ((column.LineItemDisplayColumn == LineItemDisplayColumns.RejectedIcon))
                {
                    column.DisplayIndex = 2; //reject icon needs to show right away
                }
                else
                {
                    column.DisplayIndex = -1;
                }
            }

            // CREATE THE HEADERS
            foreach (WPFLineItemDisplayColumn displayColumn in ColumnList.Visible.Values)
            {
                #region create header

                // Label and tooltip come from the two switches below; icon and control columns get
                // empty strings, and QCReport gets an empty label with a null tooltip.
                string label = GetColumnText(displayColumn.LineItemDisplayColumn);
                string toolTip = CreateColumnHeaderToolTip(displayColumn.LineItemDisplayColumn);

                // build the border
                Border headerHolder = CreateColumnHeaderBorder(displayColumn.LineItemDisplayColumn);
                // Labelled columns get a styled TextBlock and icon or control columns get null;
                // the is-test below is false for null, so those borders stay empty.
                FrameworkElement columnHeaderData = CreateColumnHeaderData(displayColumn.LineItemDisplayColumn, label, toolTip);

                //build any additional column elements
                if (columnHeaderData is UIElement)
                {
                    headerHolder.Child = columnHeaderData;
                }

                // set the default position
                Grid.SetColumn(headerHolder, displayColumn.DisplayIndex);
                Grid.SetRow(headerHolder, 0);

                // Children holds only these borders and splitters, which is what ClearColumns
                // empties before the next build.
                LineItemGridHeaders.Children.Add(headerHolder);

                #endregion create header

                // if the column has a splitter
                if (displayColumn.SplitterColumn != null)
                {
                    // create the grid splitter
                    GridSplitter splitter = CreateColumnGridSplitter(displayColumn.LineItemDisplayColumn);
                    // The splitter sits in the splitter column placed right after its data column;
                    // releasing the mouse on it saves all widths.
                    Grid.SetColumn(splitter, displayColumn.SplitterDisplayIndex);
                    Grid.SetRow(splitter, 0);

                    LineItemGridHeaders.Children.Add(splitter);
                }
            }

            //determine the display index for each column - NOW WORK WITH PRICE GRID IN MIND
            //only the pricing columns get an index for the price grid
            int startIndexForPriceGrid = 0;
            // Only QCReport, Price, ListPrice and ExtendedPrice are numbered for the price grid,
            // counting from 0 in list order with each splitter taking the next number; every other
            // column gets -1 and keeps its splitter price-grid index unchanged. Example: with
            // Price then ExtendedPrice visible, Price is 0, its splitter 1, ExtendedPrice 2 and
            // its splitter 3, since AllowColumnSplitter gives all four types a splitter.
            foreach (WPFLineItemDisplayColumn column in ColumnList.Visible.Values)
            {
                if ((column.LineItemDisplayColumn == LineItemDisplayColumns.QCReport)
                    || (column.LineItemDisplayColumn == LineItemDisplayColumns.Price)
                    || (column.LineItemDisplayColumn == LineItemDisplayColumns.ListPrice)
                    || (column.LineItemDisplayColumn == LineItemDisplayColumns.ExtendedPrice)
                )
                {
                    if (column.Visible)
                    {
                        column.DisplayIndexForPriceGrid = startIndexForPriceGrid;
                        startIndexForPriceGrid++;

                        if (column.SplitterColumn != null)
                        {
                            column.SplitterDisplayIndexForPriceGrid = startIndexForPriceGrid;
                            startIndexForPriceGrid++;
                        }
                    }
                    else
                    {
                        column.DisplayIndexForPriceGrid = -1;
                    }
                }
                else
                {
                    column.DisplayIndexForPriceGrid = -1;
                }
            }
        }

        #endregion public methods

        #region private methods

        private GridSplitter CreateColumnGridSplitter(LineItemDisplayColumns type)
        {
            // Four key names for a header GridSplitter are passed: base and custom, each in a
            // general form and one for this column type, all for the current view; how they
            // combine is left to StyleHelper.GetStyle. The border, text block and column
            // definition styles follow the same pattern.
            GridSplitter gs = new GridSplitter()
            {
                Style = StyleHelper.GetStyle(m_oStyles,
                StyleHelper.CreateStyleKeyName(StyleHelper.StyleTypes.Base, StyleHelper.StyleTargets.GridSplitter, StyleHelper.StyleLocations.Header, this.Settings.LineItemControlView),
                StyleHelper.CreateStyleKeyName(StyleHelper.StyleTypes.Base, StyleHelper.StyleTargets.GridSplitter, StyleHelper.StyleLocations.Header, type, this.Settings.LineItemControlView),
                StyleHelper.CreateStyleKeyName(StyleHelper.StyleTypes.Custom, StyleHelper.StyleTargets.GridSplitter, StyleHelper.StyleLocations.Header, this.Settings.LineItemControlView),
                StyleHelper.CreateStyleKeyName(StyleHelper.StyleTypes.Custom, StyleHelper.StyleTargets.GridSplitter, StyleHelper.StyleLocations.Header, type, this.Settings.LineItemControlView))
            };

            // Each splitter gets its own handler, and the preview event fires on release whether
            // or not a drag took place, saving every column's width under the current view.
            gs.PreviewMouseLeftButtonUp += new MouseButtonEventHandler(gs_PreviewMouseLeftButtonUp);

            return gs;
        }

        void gs_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Settings is null after Dispose, so a release arriving then saves nothing.
            if ((this.Settings != null))
            {
                SaveColumnSizes(this.Settings.LineItemControlView);
            }
        }

        /// <summary>
        /// Every visible column gets one of these borders as its header cell, even when it carries
        /// no text.
        /// </summary>
        private Border CreateColumnHeaderBorder(LineItemDisplayColumns type)
        {
            return new Border()
            {
                Style = StyleHelper.GetStyle(m_oStyles,
                StyleHelper.CreateStyleKeyName(StyleHelper.StyleTypes.Base, StyleHelper.StyleTargets.Border, StyleHelper.StyleLocations.Header, this.Settings.LineItemControlView),
                StyleHelper.CreateStyleKeyName(StyleHelper.StyleTypes.Base, StyleHelper.StyleTargets.Border, StyleHelper.StyleLocations.Header, type, this.Settings.LineItemControlView),
                StyleHelper.CreateStyleKeyName(StyleHelper.StyleTypes.Custom, StyleHelper.StyleTargets.Border, StyleHelper.StyleLocations.Header, this.Settings.LineItemControlView),
                StyleHelper.CreateStyleKeyName(StyleHelper.StyleTypes.Custom, StyleHelper.StyleTargets.Border, StyleHelper.StyleLocations.Header, type, this.Settings.LineItemControlView))
            };
        }

        /// <summary>
        /// Text and tooltip are set after the style by CreateColumnHeaderData, so as local values
        /// they override any text the style sets.
        /// </summary>
        private TextBlock CreateColumnHeaderTextBlock(LineItemDisplayColumns type)
        {
            return new TextBlock()
            {
                Style = StyleHelper.GetStyle(m_oStyles,
                StyleHelper.CreateStyleKeyName(StyleHelper.StyleTypes.Base, StyleHelper.StyleTargets.TextBlock, StyleHelper.StyleLocations.Header, this.Settings.LineItemControlView),
                StyleHelper.CreateStyleKeyName(StyleHelper.StyleTypes.Base, StyleHelper.StyleTargets.TextBlock, StyleHelper.StyleLocations.Header, type, this.Settings.LineItemControlView),
                StyleHelper.CreateStyleKeyName(StyleHelper.StyleTypes.Custom, StyleHelper.StyleTargets.TextBlock, StyleHelper.StyleLocations.Header, this.Settings.LineItemControlView),
                StyleHelper.CreateStyleKeyName(StyleHelper.StyleTypes.Custom, StyleHelper.StyleTargets.TextBlock, StyleHelper.StyleLocations.Header, type, this.Settings.LineItemControlView))
            };
        }

        /// <summary>
        /// apply the column style from the setting
        /// </summary>
        /// <param name="column"></param>
        private void ApplyColumnDefStyle(WPFLineItemDisplayColumn column)
        {
            // The style may set Width, MinWidth and MaxWidth, which CreateColumns then uses to
            // decide whether and how a saved width is applied.
            column.Column.Style = StyleHelper.GetStyle(m_oStyles,
                StyleHelper.CreateStyleKeyName(StyleHelper.StyleTypes.Base, StyleHelper.StyleTargets.ColumnDefinition, StyleHelper.StyleLocations.Header, this.Settings.LineItemControlView),
                StyleHelper.CreateStyleKeyName(StyleHelper.StyleTypes.Base, StyleHelper.StyleTargets.ColumnDefinition, StyleHelper.StyleLocations.Header, column.LineItemDisplayColumn, this.Settings.LineItemControlView),
                StyleHelper.CreateStyleKeyName(StyleHelper.StyleTypes.Custom, StyleHelper.StyleTargets.ColumnDefinition, StyleHelper.StyleLocations.Header, this.Settings.LineItemControlView),
                StyleHelper.CreateStyleKeyName(StyleHelper.StyleTypes.Custom, StyleHelper.StyleTargets.ColumnDefinition, StyleHelper.StyleLocations.Header, column.LineItemDisplayColumn, this.Settings.LineItemControlView));
        }

        /// <summary>
        /// Splitter definitions look up the Block1Splitter keys and, in the per-type keys, also the
        /// owning column's type, so one shared splitter style can be varied per column;
        /// IsColumnVisible returns false for Block1Splitter itself.
        /// </summary>
        private void ApplyColumnDefStyleForSplitter(WPFLineItemDisplayColumn column)
        {
            // all splitter columns use the splitter style
            column.SplitterColumn.Style = StyleHelper.GetStyle(m_oStyles,
                StyleHelper.CreateStyleKeyName(StyleHelper.StyleTypes.Base, StyleHelper.StyleTargets.ColumnDefinition, StyleHelper.StyleLocations.Header, LineItemDisplayColumns.Block1Splitter, this.Settings.LineItemControlView),
                StyleHelper.CreateStyleKeyName(StyleHelper.StyleTypes.Base, StyleHelper.StyleTargets.ColumnDefinition, StyleHelper.StyleLocations.Header, LineItemDisplayColumns.Block1Splitter, column.LineItemDisplayColumn, this.Settings.LineItemControlView),
                StyleHelper.CreateStyleKeyName(StyleHelper.StyleTypes.Custom, StyleHelper.StyleTargets.ColumnDefinition, StyleHelper.StyleLocations.Header, LineItemDisplayColumns.Block1Splitter, this.Settings.LineItemControlView),
                StyleHelper.CreateStyleKeyName(StyleHelper.StyleTypes.Custom, StyleHelper.StyleTargets.ColumnDefinition, StyleHelper.StyleLocations.Header, LineItemDisplayColumns.Block1Splitter, column.LineItemDisplayColumn, this.Settings.LineItemControlView));
        }

        /// <summary>
        /// Returns the hover text for a header; icon and control columns get the empty string and
        /// QCReport gets null. Any type not listed, Block2Splitter and Block3Splitter among them,
        /// throws, so a new column type needs a case here, in CreateColumnHeaderData, GetColumnText
        /// and IsColumnVisible.
        /// </summary>
        private string CreateColumnHeaderToolTip(LineItemDisplayColumns type)
        {
            string toolTip = string.Empty;
            switch (type)
            {
                case LineItemDisplayColumns.Comment: //so we can use something else besides this for comments
                    // With Settings and AppObject present the configured CommentRoomFieldTitle is
                    // used; the resource string serves only when either is missing.
                    if ((this.Settings != null) && (this.Settings.AppObject != null))
                    {
                        toolTip = this.Settings.AppObject.AppConfig.CommentRoomFieldTitle;
                    }
                    else
                    {
                        toolTip = LineItemControlResources.Strings.CommentRoom;   //"CommentRoom";
                    }
                    break;
                case LineItemDisplayColumns.Description:
                    toolTip = LineItemControlResources.Strings.Description;   //"Description";
                    break;
                case LineItemDisplayColumns.ExtendedPrice:
                    toolTip = LineItemControlResources.Strings.ExtendedPrice;   //"ExtendedPrice";
                    break;
                case LineItemDisplayColumns.Image:
                    toolTip = LineItemControlResources.Strings.Image;   //"Image";
                    break;
                case LineItemDisplayColumns.LeadTime:
                    toolTip = LineItemControlResources.Strings.LeadTime;   //"LeadTime";
                    break;
                case LineItemDisplayColumns.LineNumber:
                    toolTip = LineItemControlResources.Strings.LineNumber;   //"LineNumber";
                    break;
                case LineItemDisplayColumns.ListPrice:
                    toolTip = LineItemControlResources.Strings.ListPrice;   //"ListPrice";
                    break;
                case LineItemDisplayColumns.PKNumber:
                    toolTip = LineItemControlResources.Strings.PKNumber;   //"PKNumber";
                    break;
                case LineItemDisplayColumns.Price:
                    toolTip = LineItemControlResources.Strings.Price;   //"Price";
                    break;
                case LineItemDisplayColumns.QCReport:
                    toolTip = null;
                    break;
                case LineItemDisplayColumns.Quantity:
                    toolTip = LineItemControlResources.Strings.Quantity;   //"Quantity";
                    break;
                case LineItemDisplayColumns.PKShortDescription:
                    toolTip = LineItemControlResources.Strings.Message;   //"Message";
                    break;
                case LineItemDisplayColumns.SpecIcon:
                    toolTip = LineItemControlResources.Strings.Icons;   //"Icons";
                    break;
                case LineItemDisplayColumns.Promotion:
                    toolTip = LineItemControlResources.Strings.Promotion;
                    break;
                case LineItemDisplayColumns.Rejected:
                    toolTip = LineItemControlResources.Strings.Reject;
                    break;
                case LineItemDisplayColumns.SKUIdentifier:
                    toolTip = LineItemControlResources.Strings.SKUIdentifier;
                    break;
                case LineItemDisplayColumns.Selection:
                case LineItemDisplayColumns.Expander:
                case LineItemDisplayColumns.BrandIcon:
                case LineItemDisplayColumns.Block1Splitter:
                case LineItemDisplayColumns.Remove:
                case LineItemDisplayColumns.RejectedIcon:
                case LineItemDisplayColumns.PromotionIcon:
                    break;
                default:
                    throw new Exception("unhandled type of : " + type.ToString());

            }
            return toolTip;
        }

        /// <summary>
        /// Labelled column types get a header-styled TextBlock carrying the label and tooltip; icon
        /// and control columns return null so their border stays empty, and unlisted types throw as
        /// in CreateColumnHeaderToolTip.
        /// </summary>
        private FrameworkElement CreateColumnHeaderData(LineItemDisplayColumns type, string label, string toolTip)
        {
            FrameworkElement ret =  null;
            switch (type)
            {
                case LineItemDisplayColumns.Comment:
                case LineItemDisplayColumns.Description:
                case LineItemDisplayColumns.ExtendedPrice:
                case LineItemDisplayColumns.Image:
                case LineItemDisplayColumns.LeadTime:
                case LineItemDisplayColumns.LineNumber:
                case LineItemDisplayColumns.ListPrice:
                case LineItemDisplayColumns.PKNumber:
                case LineItemDisplayColumns.Price:
                case LineItemDisplayColumns.QCReport:
                case LineItemDisplayColumns.Quantity:
                case LineItemDisplayColumns.PKShortDescription:
                case LineItemDisplayColumns.SpecIcon:
                case LineItemDisplayColumns.Promotion:
                case LineItemDisplayColumns.Rejected:
                case LineItemDisplayColumns.SKUIdentifier:
                    TextBlock tb = CreateColumnHeaderTextBlock(type);
                    tb.Text = label;
                    // A null toolTip, as for QCReport, leaves the TextBlock without a tooltip.
                    tb.ToolTip = toolTip;
                    ret = tb;
                    break;
                case LineItemDisplayColumns.Selection:
                case LineItemDisplayColumns.Expander:
                case LineItemDisplayColumns.BrandIcon:
                case LineItemDisplayColumns.Block1Splitter:
                case LineItemDisplayColumns.Remove:
                case LineItemDisplayColumns.RejectedIcon:
                case LineItemDisplayColumns.PromotionIcon:
                    break;
                default:
                    throw new Exception("unhandled type of : " + type.ToString());

            }
            return ret;
        }


        /// <summary>
        /// gets the header label for a column
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        private string GetColumnText(LineItemDisplayColumns type)
        {
            string label = string.Empty;
            switch (type)
            {
                case LineItemDisplayColumns.Comment: //so we can use something else besides this for comments
                    if ((this.Settings != null) && (this.Settings.AppObject != null))
                    {
                        label = this.Settings.AppObject.AppConfig.CommentRoomFieldTitle;
                    }
                    else
                    {
                        label = LineItemControlResources.Strings.CommentRoom;   //"CommentRoom";
                    }
                    // Same source as the tooltip, but when comments are shown on the master row
                    // the label is cut to its first 50 characters; a 72-character configured title
                    // keeps characters 0 to 49. Without Settings or AppObject there is no cut.
                    if ((this.Settings != null) && (this.Settings.AppObject != null) && (this.Settings.AppObject.AppConfig.DisplayCommentOnMaster))
                    {
                        if (label.Length > 50)
                        {
                            label = label.Substring(0, 50);
                        }
                    }
                    break;
                case LineItemDisplayColumns.Description:
                    label = LineItemControlResources.Strings.Description;   //"Description";
                    break;
                case LineItemDisplayColumns.ExtendedPrice:
                    // With promotional customer pricing the extended and unit price headers switch
                    // to their Total and Unit Price strings; IsColumnVisible hides ListPrice and
                    // QCReport in that mode.
                    if (this.Settings != null && this.Settings.ShowPromotionalCustomerPricing)
                    {
                        label = LineItemControlResources.Strings.Total;   //"Total" 
                    }
                    else
                    {
                        label = LineItemControlResources.Strings.Extended;   //"Extended";
                    }
                    break;
                case LineItemDisplayColumns.Image:
                    label = LineItemControlResources.Strings.Image;   //"Image";
                    break;
                case LineItemDisplayColumns.LeadTime:
                    // The header shows the short LT string while the tooltip carries the full
                    // LeadTime text; Quantity likewise pairs the short Qty label with a full
                    // tooltip.
                    label = LineItemControlResources.Strings.LT;   //"LT";
                    break;
                case LineItemDisplayColumns.LineNumber:
                    label = LineItemControlResources.Strings.LineNumber;   //"LineNumber";
                    break;
                case LineItemDisplayColumns.ListPrice:
                    label = LineItemControlResources.Strings.List;   //"List";
                    break;
                case LineItemDisplayColumns.PKNumber:
                    label = LineItemControlResources.Strings.PKNumber;   //"PKNumber";
                    break;
                case LineItemDisplayColumns.Price:
                    if (this.Settings != null && this.Settings.ShowPromotionalCustomerPricing)
                    {
                        label = LineItemControlResources.Strings.UnitPrice;   //"Unit Price"
                    }
                    else
                    {
                        label = LineItemControlResources.Strings.Price;   //"Price"
                    }
                    break;
                case LineItemDisplayColumns.QCReport:
                    // QCReport has no header text; its cell keeps only the border and an untitled
                    // TextBlock.
                    label = string.Empty;
                    break;
                case LineItemDisplayColumns.Quantity:
                    label = LineItemControlResources.Strings.Qty;   //"Qty";
                    break;
                case LineItemDisplayColumns.PKShortDescription:
                    label = LineItemControlResources.Strings.Message;   //"Message";
                    break;
                case LineItemDisplayColumns.SpecIcon:
                    label = LineItemControlResources.Strings.Icons;   //"Icons";
                    break;
                case LineItemDisplayColumns.Promotion:
                    label = LineItemControlResources.Strings.Promotion;
                    break;
                case LineItemDisplayColumns.Rejected:
                    label = LineItemControlResources.Strings.Reject;
                    break;
                case LineItemDisplayColumns.SKUIdentifier:
                    label = LineItemControlResources.Strings.SKUIdentifier;
                    break;
                case LineItemDisplayColumns.Selection:
                case LineItemDisplayColumns.Expander:
                case LineItemDisplayColumns.BrandIcon:
                case LineItemDisplayColumns.Block1Splitter:
                case LineItemDisplayColumns.Remove:
                case LineItemDisplayColumns.RejectedIcon:
                case LineItemDisplayColumns.PromotionIcon:
                    break;
                default:
                    throw new Exception("unhandled type of : " + type.ToString());

            }
            return label;
        }

        /// <summary>
        /// Starts from visible and lets each column type turn it off; types in the last group of
        /// cases always stay visible, and an unlisted type throws. With Settings null most cases
        /// keep true, while PKShortDescription, SpecIcon, Promotion, Rejected, SKUIdentifier and
        /// BrandIcon become false.
        /// </summary>
        private bool IsColumnVisible(LineItemDisplayColumns type)
        {
            bool ret = true;
            switch (type)
            {
                case LineItemDisplayColumns.Comment:
                    if (this.Settings != null)
                    {
                        // CommentVisible decides alone unless comments display on the master and
                        // the quote has masters; then at least one line item must also have a real
                        // Room value.
                        ret = Settings.CommentVisible;
                        // Check to see if Comment is displayed on Master
                        if (
                            (Settings.AppObject.AppConfig.DisplayCommentOnMaster) 
                            && (this.Settings.Quote.LineItemMasters.Count > 0)
                        )
                        {
                            bool hasValidCommentValues = false;
                            foreach (clsLineItemMaster lim in this.Settings.Quote.LineItemMasters)
                            {
                                foreach (clsLineItem li in lim)
                                {
                                    // A room counts when non-empty and, compared in lower case,
                                    // neither none assigned nor unanswered. Example: rooms that
                                    // are empty, None Assigned or UNANSWERED leave the column
                                    // hidden; one item with Kitchen shows it.
                                    if (
                                        (!string.IsNullOrEmpty(li.Room)) 
                                        && (li.Room.ToLower() != "None Assigned".ToLower())
                                        && (li.Room.ToLower() != "unanswered")
                                    )
                                    {
                                        hasValidCommentValues = true;
                                    }
                                }
                            }
                            ret = ret && hasValidCommentValues;
                        }
                    }
                    break;
                case LineItemDisplayColumns.ExtendedPrice:
                    if (this.Settings != null)
                    {
                        // In the Lite view the column is hidden whenever the customer price is off
                        // or HideCustomerPrice is true for the quote's client, even if dealer or
                        // manufacturer prices are visible; the Full view skips this test.
                        if ((this.Settings != null) && (this.Settings.LineItemControlView == LineItemControlViews.Lite))
                        {
                            // if this is the Lite View and our setting is to display a customer pricing option
                            // that is highest than the Customer, then check that CustomerPrice is visible and the
                            // customer price can be shown
                            if (!this.Settings.CustomerPriceVisible)
                            {
                                ret = false;
                            }
                            else if (this.Settings.AppObject.HideCustomerPrice(Settings.Quote.ClientID, true))
                            {
                                ret = false;
                            }
                        }
                        if (ret)
                        {
                            // At least one price must then be showable: dealer, customer when not
                            // hidden for the client, or manufacturer. Example: Full view with only
                            // ManufacturerPriceVisible shows the column; Full view with only a
                            // customer price hidden for the client does not.
                            if (
                                (this.Settings.DealerPriceVisible)
                                || (
                                    (this.Settings.CustomerPriceVisible)
                                    && (!this.Settings.AppObject.HideCustomerPrice(Settings.Quote.ClientID, true))
                                   )
                                || (this.Settings.ManufacturerPriceVisible)
                            )
                            {
                                ret = true;
                            }
                            else
                            {
                                ret = false;
                            }
                        }
                    }
                    break;
                case LineItemDisplayColumns.LeadTime:
                    if (this.Settings != null)
                    {
                        ret = Settings.LeadTimeVisible;
                    }
                    break;
                case LineItemDisplayColumns.ListPrice:
                    if (this.Settings != null)
                    {
                        if ((this.Settings != null) && (this.Settings.LineItemControlView == LineItemControlViews.Lite))
                        {
                            // if this is the Lite View and our setting is to display a customer pricing option
                            // that is highest than the Customer, then check that CustomerPrice is visible and the
                            // customer price can be shown
                            if (!this.Settings.CustomerPriceVisible)
                            {
                                ret = false;
                            }
                            else if (this.Settings.AppObject.HideCustomerPrice(Settings.Quote.ClientID, true))
                            {
                                ret = false;
                            }
                        }
                        // The same any-price rule as Price, written as one negated condition: no
                        // dealer price, no showable customer price and no manufacturer price hides
                        // the list price.
                        if ((this.Settings != null) && (this.Settings.DealerPriceVisible == false) && (this.Settings.CustomerPriceVisible == false || this.Settings.AppObject.HideCustomerPrice(Settings.Quote.ClientID, true)) && (this.Settings.ManufacturerPriceVisible == false))
                        {
                            ret = false;
                        }
                        // Promotional pricing wins over ListPriceVisible, and ListPriceVisible
                        // decides only when the earlier tests left the column visible.
                        if (this.Settings.ShowPromotionalCustomerPricing)
                        {
                            ret = false;
                        }
                        else if (ret)
                        {
                            ret = Settings.ListPriceVisible;
                        }
                    }
                    break;
                case LineItemDisplayColumns.PKNumber:
                    if (this.Settings != null)
                    {
                        // The PK number appears only in the Full view and only when
                        // PKVersionVisible is set.
                        ret = (Settings.PKVersionVisible && (this.Settings.LineItemControlView == LineItemControlViews.Full));
                    }
                    break;
                case LineItemDisplayColumns.Price:
                    if (this.Settings != null)
                    {
                        // Same rules as ExtendedPrice, so the Price and ExtendedPrice columns show
                        // or hide together.
                        if ((this.Settings != null) && (this.Settings.LineItemControlView == LineItemControlViews.Lite))
                        {
                            // if this is the Lite View and our setting is to display a customer pricing option
                            // that is highest than the Customer, then check that CustomerPrice is visible and the
                            // customer price can be shown
                            if (!this.Settings.CustomerPriceVisible)
                            {
                                ret = false;
                            }
                            else if (this.Settings.AppObject.HideCustomerPrice(Settings.Quote.ClientID, true))
                            {
                                ret = false;
                            }
                        }
                        if (ret)
                        {
                            if (
                                (this.Settings.DealerPriceVisible)
                                || (
                                    (this.Settings.CustomerPriceVisible)
                                    && (!this.Settings.AppObject.HideCustomerPrice(Settings.Quote.ClientID, true))
                                   )
                                || (this.Settings.ManufacturerPriceVisible)
                            )
                            {
                                ret = true;
                            }
                            else
                            {
                                ret = false;
                            }
                        }
                    }
                    break;
                case LineItemDisplayColumns.QCReport:
                    if (this.Settings != null)
                    {
                        // QCReport adds two switches to the price rules: promotional pricing and
                        // the HidePricingColumn setting each hide it. The empty true branch below
                        // keeps ret as the Lite test left it, so a Lite result of false is not
                        // undone.
                        if ((this.Settings != null) && (this.Settings.LineItemControlView == LineItemControlViews.Lite))
                        {
                            // if this is the Lite View and our setting is to display a customer pricing option
                            // that is highest than the Customer, then check that CustomerPrice is visible and the
                            // customer price can be shown
                            if (!this.Settings.CustomerPriceVisible)
                            {
                                ret = false;
                            }
                            else if (this.Settings.AppObject.HideCustomerPrice(Settings.Quote.ClientID, true))
                            {
                                ret = false;
                            }
                        }
                        // if the Price is not visible, then there is no extended price either
                        if (
                            (this.Settings.DealerPriceVisible)
                            || (
                                (this.Settings.CustomerPriceVisible)
                                && (!this.Settings.AppObject.HideCustomerPrice(Settings.Quote.ClientID, true))
                               )
                            || (this.Settings.ManufacturerPriceVisible)
                        )
                        {

                        }
                        else
                        {
                            // Without any showable price the report column hides as well, matching
                            // Price and ExtendedPrice.
                            ret = false;
                        }

                        if (this.Settings.ShowPromotionalCustomerPricing)
                        {
                            ret = false;
                        }

                        if (this.Settings.AppObject != null && this.Settings.AppObject.AppConfig.HidePricingColumn)
                        {
                            ret = false;
                        }
                    }
                    break;
                case LineItemDisplayColumns.PKShortDescription:
                    // Shown only in the Lite view and only when configuration turns on the PK
                    // message there.
                    if (
                        (this.Settings != null)
                        && (this.Settings.AppObject != null)
                        && (this.Settings.AppObject.AppConfig.ShowPKMessageInLiteLineItemView)
                        && (this.Settings.LineItemControlView == LineItemControlViews.Lite)
                    )
                    {
                        ret = true;
                    }
                    else
                    {
                        ret = false;
                    }
                    break;
                case LineItemDisplayColumns.SpecIcon:
                    if (this.Settings != null)
                    {
                        // Lite view only, and only when extra icons or the remake icon are
                        // enabled.
                        if (((this.Settings.ShowExtraIcons) || this.Settings.ShowRemakeIcon) && (this.Settings.LineItemControlView == LineItemControlViews.Lite))
                        {
                            ret = true;
                        }
                        else
                        {
                            ret = false;
                        }
                    }
                    else
                    {
                        ret = false;
                    }
                    break;
                case LineItemDisplayColumns.Block1Splitter:
                // Block splitter types never get their own visible column; splitters are added per
                // column through AllowColumnSplitter instead.
                case LineItemDisplayColumns.Block2Splitter:
                case LineItemDisplayColumns.Block3Splitter:
                    ret = false;
                    break;
                case LineItemDisplayColumns.Expander:
                    // Hidden when only the first line item is shown; otherwise it stays visible.
                    if (this.Settings != null && this.Settings.ShowFirstLIOnly)
                    {
                        ret = false;
                    }
                    break;
                case LineItemDisplayColumns.Promotion:
                    if (this.Settings != null && this.Settings.ShowPromotionalCustomerPricing)
                    {
                        ret = true;
                    }
                    else
                    {
                        ret = false;
                    }
                    break;
                case LineItemDisplayColumns.Rejected:
                    if (this.Settings != null && this.Settings.ShowRejectedColumn)
                    {
                        ret = true;
                    }
                    else
                    {
                        ret = false;
                    }
                    break;
                case LineItemDisplayColumns.BrandIcon:
                    ret = false;
                    // Needs both ShowPublishVersion and ShowBrandsIcon, plus either brand icons
                    // already collected on Settings or a brand with an image among the quote's
                    // masters; the || means GetBrandIconColumnVisible, which loads all brands,
                    // runs only when the collected icon count is zero.
                    if (this.Settings != null && this.Settings.AppObject.AppConfig.ShowPublishVersion)
                    {
                        if (this.Settings.AppObject.AppConfig.ShowBrandsIcon && ((this.Settings.LineItemMasterBrandIcons.Count > 0) || ((GetBrandIconColumnVisible()) == true)))
                        {
                            ret = true;
                        }
                    }
                    break;
                case LineItemDisplayColumns.SKUIdentifier:
                    if (this.Settings != null && this.Settings.ShowSKUIdentifierColumn)
                    {
                        ret = true;
                    }
                    else
                    {
                        ret = false;
                    }
                    break;
                // These columns are shown in every view and setting.
                case LineItemDisplayColumns.Selection:
                case LineItemDisplayColumns.LineNumber:
                case LineItemDisplayColumns.Quantity:
                case LineItemDisplayColumns.Image:
                case LineItemDisplayColumns.Description:
                case LineItemDisplayColumns.Remove:
                case LineItemDisplayColumns.RejectedIcon:
                case LineItemDisplayColumns.PromotionIcon:
                    break;
                default:
                    throw new Exception("unhandled type of : " + type.ToString());
            }
            return ret;
        }

        /// <summary>
        /// determine if the Brand Icon column should be visible
        /// </summary>
        /// <returns></returns>
        private bool GetBrandIconColumnVisible()
        {
            // Collects the BrandID of every master, then walks the full brand list and stops at
            // the first brand that has a ProductTreeImageLocation and matches one of those IDs.
            // Example: masters with brands 3 and 7, where only brand 7 has an image location,
            // return true. No quote or no masters returns false without loading brands.
            bool ret = false;
            if (this.Settings != null && this.Settings.Quote != null && this.Settings.Quote.LineItemMasters.Count > 0)
            {
                // The brand list is loaded anew each time this runs, which is at most once per
                // CreateColumns build.
                CommonLibrary.Brands.CPBrandList brandList = this.Settings.AppObject.DataAccess.GetAllBrands(true);
                List<int> brands = new List<int>();
                foreach (clsLineItemMaster lim in this.Settings.Quote.LineItemMasters)
                {
                    brands.Add(lim.BrandID);
                }
                foreach (CommonLibrary.Brands.CPBrand brand in brandList)
                {
                    if (!string.IsNullOrEmpty(brand.ProductTreeImageLocation))
                    {
                        // Masters sharing a brand add its ID more than once, which doesn't change
                        // the Contains result.
                        if(brands.Contains(brand.BrandID))
                        {
                            ret = true;
                            break;
                        }
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// The same five types are excluded here and in AllowSavingSolumnSize, so every column that
        /// can save a width also has a splitter to resize it; changing one list without the other
        /// breaks that pairing.
        /// </summary>
        private bool AllowColumnSplitter(WPFLineItemDisplayColumn column)
        {
            switch (column.LineItemDisplayColumn)
            {
                // columns that do not require a splitter
                case LineItemDisplayColumns.Selection:
                case LineItemDisplayColumns.Expander:
                case LineItemDisplayColumns.Remove:
                case LineItemDisplayColumns.RejectedIcon:
                case LineItemDisplayColumns.PromotionIcon:
                    return false;
                default:
                    return true;
            }
        }

        /// <summary>
        /// for now this determins which columns will save their size for the next time the PK Grid is load - Most, but not all columns
        /// get this treatment
        /// </summary>
        /// <param name="column"></param>
        /// <returns></returns>
        private bool AllowSavingSolumnSize(WPFLineItemDisplayColumn column)
        {
            // Excluded columns keep their styled width on every build and are never written to
            // preferences.
            switch (column.LineItemDisplayColumn)
            {
                // columns that do not save their size
                case LineItemDisplayColumns.Selection:
                case LineItemDisplayColumns.Expander:
                case LineItemDisplayColumns.Remove:
                case LineItemDisplayColumns.RejectedIcon:
                case LineItemDisplayColumns.PromotionIcon:
                    return false;
                default:
                    return true;
            }
        }
        #endregion private methods
    }
}
