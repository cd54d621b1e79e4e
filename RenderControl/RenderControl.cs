using System;
using System.Reflection;
using System.Drawing;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
using ZALDETIA.Controls.RenderControl.DrawDXF;
using ZALDETIA.Controls.RenderControl.Primes;
using ZALDETIA.ParadigmPlus.WebCommon.Encryption;

namespace ZALDETIA.Controls.RenderControl
{
    /// <summary>
    /// The RenderControl.
    /// </summary>
    public class RenderControl : System.Windows.Forms.UserControl, System.Windows.Forms.IMessageFilter
    {
        #region Private Fields

        private ArrayList oLayers;
        private PrimeContainerList oPrimeContainers;
        private float TotalWidth;
        private float TotalHeight;
        private double m_dZoom;
        private double m_dOffsetX;
        private double m_dOffsetY;
        private List<Guid> m_alHotID;
        private ArrayList alHotLCList;
        private System.ComponentModel.IContainer components;
        private float Margin;
        private bool fUseSmoothing;
        private PointF oPointOrigin;
        private bool fRemoveLeadingSpace;
        private bool fDisableHotSelect;
        private bool fWireOnly;
        private bool fBlackOnWhite;
        private bool fHideTextPrimes;
        private bool bHideDimensions;
        private bool bZoom;
        private bool bHotLayerSelectable;
        private bool bMultiSelect;
        private bool bCopyPrimeContainers;
        private bool bExportDXFLayerInfo;
        private bool bExportPolylineAsLineArcs;
        private bool bEnableDragDrop;
        private bool bExportDimensionLine;
        private string sDragDropTempFileName;
        private bool bPCasLayer;
        private const int WM_KEYDOWN = 256;
        private const int WM_KEYUP = 257;
        private float m_fRotationAngle;
        private bool m_bAllowRotation;
        private Point m_oPointMouseDown;
        private Point m_oPointMouseUp;
        private PointF m_oPointMouseReal;
        private bool bMiddleDown;
        private bool bLeftDown;
        private RenderParams m_oRenderParams;
        private Graphics m_oGraphics;
        private float fCloseTolerance;
        private LayerContainer oLCHot;
        private bool bMouseZoom;
        private bool bUseVD;
        private bool bZeroStartPoint;
        private bool bShowCursorPosition;
        private bool m_bGrilleCopyMirrorOptionVisible;
        private bool RefreshBuffer;
        private System.Windows.Forms.ContextMenu contextMenu1;
        private System.Windows.Forms.MenuItem menuItem1;
        private System.Windows.Forms.MenuItem menuItem2;
        private System.Windows.Forms.MenuItem menuItem3;
        private System.Windows.Forms.MenuItem menuItem4;
        private System.Windows.Forms.MenuItem menuItemSaveAsDXF;
        private System.Windows.Forms.MenuItem menuItemSaveAsImage;
        private System.Windows.Forms.MenuItem menuItemLayers;
        private System.Windows.Forms.MenuItem menuItem8;
        private System.Windows.Forms.MenuItem menuItem9;
        private System.Windows.Forms.MenuItem menuItemSmoothing;
        private System.Windows.Forms.MenuItem menuItemRotate;
        private System.Windows.Forms.MenuItem menuItemReset;
        private System.Windows.Forms.Button btnUp;
        private System.Windows.Forms.Button btnLeft;
        private System.Windows.Forms.Button btnRight;
        private System.Windows.Forms.Button btnReset;
        private System.Windows.Forms.Button btnZoomIn;
        private System.Windows.Forms.Button btnZoomOut;
        private System.Windows.Forms.MenuItem menuItemZoom;
        private System.Windows.Forms.ImageList imageList1;
        private System.Windows.Forms.Button btnDown;
        private System.Windows.Forms.Label lbX;
        private System.Windows.Forms.Label lbY;
        private Bitmap surface;
        private System.Windows.Forms.MenuItem menuItemCustomSeparator;
        private bool customDrawBlack;
        private string customBackgroundPath = "";
        private string customBackgroundStyle = "";
        private string customBackgroundColor = "";

        #endregion

        #region Constructor / Dispose

        public RenderControl()
        {
            InitializeComponent();
            this.SetStyle(ControlStyles.ResizeRedraw, true);

            m_alHotID = new List<Guid>();
            RefreshBuffer = true;
            Margin = 10f;
            bZeroStartPoint = true;
            sDragDropTempFileName = "";
            fWireOnly = false;
            fBlackOnWhite = false;
            fRemoveLeadingSpace = false;
            fDisableHotSelect = false;
            fHideTextPrimes = false;
            bHideDimensions = false;
            bZoom = false;
            bMouseZoom = false;
            bShowCursorPosition = false;
            oPointOrigin = new PointF(0f, 0f);
            m_oPointMouseDown = new Point(0, 0);
            m_oPointMouseUp = new Point(0, 0);
            m_oPointMouseReal = new PointF(0f, 0f);
            oLayers = new ArrayList();
            fUseSmoothing = true;
            menuItemSmoothing.Checked = fUseSmoothing;
            m_dZoom = 1;
            m_fRotationAngle = 0f;
            m_bAllowRotation = true;
            bUseVD = false;
            bMiddleDown = false;
            bHotLayerSelectable = false;
            bMultiSelect = false;
            bCopyPrimeContainers = true;
            bExportDXFLayerInfo = false;
            bEnableDragDrop = true;
            bExportDimensionLine = true;
            bPCasLayer = false;
            fCloseTolerance = 0.1f;
            alHotLCList = new ArrayList();

            LoadCustomBackgroundSettingsFromFile();

            HotColor = Color.Red;
            NotHotOpacity = 255;
            WindowFillOption = WindowFillOptions.LinearGradient;
            WindowFillInnerColor = Color.White;
            WindowFillOuterColor = Color.Blue;
            FallbackBackgroundColor = Color.Black;
            WindowFillWithHotColor = true;
            LineColorInsteadOfWhite = Color.White;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                contextMenu1.Popup -= contextMenu1_Popup;
                menuItemSaveAsDXF.Click -= menuItemSaveAsDXF_Click;
                menuItemSaveAsImage.Click -= menuItemSaveAsImage_Click;
                menuItemLayers.Click -= menuItemLayers_Click;
                menuItemRotate.Click -= menuItemRotate_Click;
                menuItemSmoothing.Click -= menuItemSmoothing_Click;
                menuItemZoom.Click -= menuItemZoom_Click;
                menuItemReset.Click -= menuItemReset_Click;
                btnUp.Click -= btnUp_Click;
                btnLeft.Click -= btnLeft_Click;
                btnRight.Click -= btnRight_Click;
                btnDown.Click -= btnDown_Click;
                btnReset.Click -= btnReset_Click;
                btnZoomIn.Click -= btnZoomIn_Click;
                btnZoomOut.Click -= btnZoomOut_Click;
                this.Load -= RenderControl_Load;
                this.MouseUp -= RenderControl_MouseUp;
                this.DoubleClick -= RenderControl_DoubleClick;
                this.MouseMove -= RenderControl_MouseMove;
                this.MouseWheel -= RenderControl_MouseWheel;
                this.MouseDown -= RenderControl_MouseDown;

                // Subscribers are detached so the control's delegates no longer hold references to
                // them after disposal.
                if (BeforeDXFGeneration != null)
                {
                    foreach (Delegate d in BeforeDXFGeneration.GetInvocationList())
                        BeforeDXFGeneration -= (DXFGenerationHandler)d;
                }
                if (OnSelectedImage != null)
                {
                    foreach (Delegate d in OnSelectedImage.GetInvocationList())
                        OnSelectedImage -= (OnSelectedImageHandler)d;
                }
                if (OnSelectedImages != null)
                {
                    foreach (Delegate d in OnSelectedImages.GetInvocationList())
                        OnSelectedImages -= (OnSelectedImagesHandler)d;
                }
                if (OnDoubleClick != null)
                {
                    foreach (Delegate d in OnDoubleClick.GetInvocationList())
                        OnDoubleClick -= (OnDoubleClickHandler)d;
                }

                Application.RemoveMessageFilter(this);

                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Delegates

        /// <summary>
        /// Called before a window or layer is selected/unselected.
        /// </summary>
        /// <param name="LatestSelection">The Guid of the layer/window that was just selected.</param>
        /// <param name="WasSelected">True if the selected item was previously selected; false if something had to be newly selected.</param>
        /// <param name="CtrlClick">True if the control LEFT MOUSE button key had been pressed.</param>
        /// <param name="AdditionalItemsToSelect">[out] Any additional items that should be selected. Ignored unless the selected layer/window/whatever is newly added to the selection.</param>
        /// <returns>True if the operation should be allowed to continue. False to cancel.</returns>
        public delegate bool BeforeSelectedOrUnselectedImageHandler(Guid LatestSelection, bool WasSelected, bool CtrlClick, out List<Guid> AdditionalItemsToSelect);

        /// <summary>
        /// Called when a DXF generation is started or complete.
        /// </summary>
        /// <param name="param">The generation parameters.</param>
        public delegate void DXFGenerationHandler(DXFGenerationInfo param);


        /// <summary>
        /// Called when a Single image is selected
        /// </summary>
        /// <param name="o">The currently selected object.</param>
        public delegate void OnSelectedImageHandler(object o);

        /// <summary>
        /// Called when multiple images are selected.
        /// </summary>
        /// <param name="Ids">The selected images.</param>
        /// <param name="LatestSelection">The latest selected image.</param>
        public delegate void OnSelectedImagesHandler(List<Guid> Ids, Guid LatestSelection);


        /// <summary>
        /// Called when the item is rotated.
        /// </summary>
        /// <param name="RotationAngle">The new rotation angle, in Degrees clockwise.</param>
        public delegate void OnImageRotationHandler(float RotationAngle);


        /// <summary>
        /// Called when the control is double-clicked.
        /// </summary>
        /// <param name="X">The X coordinate of the location where the user double-clicked.</param>
        /// <param name="Y">The Y coordinate of the location where the user double-clicked.</param>
        public delegate void OnDoubleClickHandler(float X, float Y);

        #endregion

        #region Public Events

        /// <summary>
        /// Called when a SINGLE window/layer item is selected/unselected.
        /// To cancel selection/unselection, return FALSE;
        /// </summary>
        public event BeforeSelectedOrUnselectedImageHandler BeforeSelectedOrUnselectedImage;

        /// <summary>
        /// Called when the DXF is about to be generated, with information regarding how it should be generated.
        /// </summary>
        public event DXFGenerationHandler BeforeDXFGeneration;

        /// <summary>
        /// Called when the DXF generation is complete.
        /// </summary>
        public event DXFGenerationHandler AfterDXFGeneration;

        /// <summary>
        /// Called when the user selects a new image.
        /// </summary>
        public event OnSelectedImageHandler OnSelectedImage;

        /// <summary>
        /// Called when the user selects a new image.
        /// </summary>
        public event OnSelectedImagesHandler OnSelectedImages;

        /// <summary>
        /// Updates the form when the rotation changes because of a selection operation.
        /// </summary>
        public event OnImageRotationHandler OnImageRotation;

        /// <summary>
        /// Called when the render control is double-clicked.
        /// </summary>
        public event OnDoubleClickHandler OnDoubleClick;

        /// <summary>
        /// Occurs when the custom menu items collection has been reloaded.
        /// </summary>
        public event EventHandler CustomMenuItemsReloaded;

        /// <summary>
        /// Occurs when one of the custom menu items is clicked.
        /// </summary>
        public event EventHandler<CustomMenuItemClickedEventArgs> CustomMenuItemClicked;

        /// <summary>
        /// Occurs when the value of the GrilleCopyMirrorOptionVisible property is changed.
        /// </summary>
        public event EventHandler GrilleCopyMirrorOptionVisibilityChanged;
        #endregion

        #region Public Properties
        /// <summary>
        /// Sets the custom background image.
        /// </summary>
        public string CustomBackgroundImage
        {
            set
            {
                SetCustomBackgroundImageSettings(value, true);
                RefreshBuffer = true;
            }
        }

        private void SetCustomBackgroundImageSettings(string Settings, bool DefaultToFileSettings)
        {
            // Background settings come from the file name, such as ..._Style_Color_DrawBlack.ext.
            // Fewer than four underscore fields leaves the current settings unchanged.
            if (!string.IsNullOrEmpty(Settings))
            {
                //redo the directory notation
                if (!Settings.StartsWith(@".\"))
                {
                    // The path is normalized to start with ".\", so it always contains a backslash
                    // for the split below.
                    Settings = (Settings.StartsWith(@"\")) ? "." + Settings : @".\" + Settings;
                }

                //the signature determines format as well
                if (string.IsNullOrEmpty(Settings.Trim()) || !Settings.Contains(@"\")) { return; }
                string[] sigSplit = Settings.Split('\\');
                if (sigSplit.Length == 0) { return; }
                string sig = sigSplit[sigSplit.Length - 1];

                //settings from name
                string[] sigSettings = sig.Split('_');
                if (sigSettings.Length >= 4)
                {
                    //prep settings
                    customBackgroundPath = Settings;
                    customBackgroundStyle = sigSettings[1];
                    customBackgroundColor = sigSettings[2];
                    string[] s = sigSettings[3].Split('.');
                    if (s.Length == 0) { return; }
                    // Throws FormatException unless the fourth field is "True" or "False"; that
                    // field is case-insensitive. From the file loader the exception is caught, but
                    // from the CustomBackgroundImage setter it propagates.
                    customDrawBlack = Boolean.Parse(s[0]);
                }
            }
            else
            {
                // An empty value reloads the first matching file from the Images folder. The file
                // loader passes false, so an empty result clears the settings instead of
                // recursing.
                if (DefaultToFileSettings)
                {
                    LoadCustomBackgroundSettingsFromFile();
                }
                else
                {
                    customBackgroundPath = string.Empty;
                    customBackgroundStyle = string.Empty;
                    customBackgroundColor = string.Empty;
                    customDrawBlack = false;
                }
            }
        }

        private void LoadCustomBackgroundSettingsFromFile()
        {
            try
            {
                string[] files = new string[] { };
                string sImagePath = @".\Images\";
                if (System.IO.Directory.Exists(sImagePath))
                {
                    // Only the first match is used, in whatever order the file system returns it.
                    files = System.IO.Directory.GetFiles(sImagePath, "CustomRenderBackground*");
                }
                if (files.Length > 0)
                {
                    SetCustomBackgroundImageSettings(files[0], false);
                }
            }
            catch { }
        }


        /// <summary>
        /// Shows the cursor position.
        /// </summary>
        public bool ShowCursorPosition
        {
            get { return bShowCursorPosition; }
            set
            {
                bShowCursorPosition = value;
                lbX.Visible = bShowCursorPosition;
                lbY.Visible = bShowCursorPosition;
            }
        }

        public bool ZeroStartPoint
        {
            get { return bZeroStartPoint; }
            set { bZeroStartPoint = value; }
        }

        public bool UseVectorDrawLib
        {
            get { return bUseVD; }
            set { bUseVD = value; }
        }

        public PointF PointOrigin
        {
            get { return oPointOrigin; }
        }

        /// <summary>
        /// Export the dxf file: PCAs as layers except the standard layers stored in RenderControlParams when True, 
        /// When false, PC Id or Name as Layer
        /// </summary>
        public bool PCasLayer
        {
            get { return bPCasLayer; }
            set { bPCasLayer = value; }
        }
        /// <summary>
        /// Export polyline and arc as lines and arcs in DXF
        /// </summary>
        public bool ExportPolylineAsLineArcs
        {
            get { return bExportPolylineAsLineArcs; }
            set { bExportPolylineAsLineArcs = value; }

        }
        /// <summary>
        /// Save layer info after the prime container info
        /// </summary>
        public bool ExportDXFLayerInfo
        {
            get { return bExportDXFLayerInfo; }
            set { bExportDXFLayerInfo = value; }

        }
        /// <summary>
        /// If true, when mouse move out of the render control bound, the dragdrop event will generate.
        /// </summary>
        public bool EnableDragDrop
        {
            get { return bEnableDragDrop; }
            set { bEnableDragDrop = value; }

        }
        /// <summary>
        /// Export dimension line when generating the dxf.
        /// </summary>
        public bool ExportDimensionLine
        {
            get { return bExportDimensionLine; }
            set { bExportDimensionLine = value; }

        }
  
        public RenderParams RenderControlParams
        {
            get { return m_oRenderParams; }
        }
      
        public Graphics RenderControlGraphics
        {
            get { return m_oGraphics; }
        }
        public string DragDropTempFileName
        {
            get { return sDragDropTempFileName; }
            set { sDragDropTempFileName = value; }
        }
        public float CloseTolerance
        {
            get { return fCloseTolerance; }
            set { fCloseTolerance = value; }

        }

        public double Zoom
        {
            get { return m_dZoom; }
            set
            {
                //We care About Zoom
                m_dZoom = value;
                this.Invalidate();
            }
        }

        public double OffsetX
        {
            get { return m_dOffsetX; }
            set
            {
                //We care About X
                m_dOffsetX = value;
                this.Invalidate();
            }
        }


        public double OffsetY
        {
            get { return m_dOffsetY; }
            set
            {
                //We care About Y
                m_dOffsetY = value;
                this.Invalidate();
            }
        }
        /// <summary>
        /// Sets whether or not to hide all the text primes.
        /// </summary>
        public bool HideTextPrimes
        {
            get { return fHideTextPrimes; }
            set
            {
                fHideTextPrimes = value;
                this.Invalidate();
            }
        }
        /// <summary>
        /// Sets whether or not to hide all the dimensions.
        /// </summary>
        public bool HideDimensions
        {
            get { return bHideDimensions; }
            set
            {
                bHideDimensions = value;
                this.Invalidate();
            }
        }
        /// <summary>
        /// Determines whether the margin buffer between controls and the image is reduced.
        /// </summary>
        public bool RemoveLeadingSpace
        {
            get { return fRemoveLeadingSpace; }
            set
            {
                fRemoveLeadingSpace = value;
                this.Invalidate();
            }
        }
        /// <summary>
        /// Sets whether the hot/selected item should be highlighted.  This option is useful for quickly reviewing windows for installation and single Prime Containers as the hot items
        /// are drawn in red only.  By turnning this option off, the hot windows are shown in yellow only.
        /// </summary>
        public bool DisableHotSelect
        {
            get { return fDisableHotSelect; }
            set
            {
                fDisableHotSelect = value;
                this.Invalidate();
            }
        }
        /// <summary>
        /// If true, only the hot layer can be selected. The current selected item should be selected in addition to layer selection.
        /// </summary>
        public bool HotLayerSelectable
        {
            get { return bHotLayerSelectable; }
            set
            {
                bHotLayerSelectable = value;
                this.Invalidate();
            }

        }
        /// <summary>
        /// Copy the prime container when generate the dxf or bitmap. 
        /// </summary>
        public bool CopyPrimeContainers
        {
            get { return bCopyPrimeContainers; }
            set
            {
                bCopyPrimeContainers = value;
            }
        }
        /// <summary>
        /// Enables MultiSelect.
        /// </summary>
        public bool MultiSelect
        {
            get { return bMultiSelect; }
            set
            {
                bMultiSelect = value;
            }
        }
        /// <summary>
        /// Retrieves the HotLCList.
        /// </summary>
        public ArrayList HotLCList
        {
            get
            {
                return alHotLCList;
            }
        }
        /// <summary>
        /// Sets the HotLCList.
        /// </summary>
        /// <param name="HotLCList">The new HofLCList.</param>
        public void SetHotLCList(ArrayList HotLCList)
        {
            alHotLCList = HotLCList;
        }
        /// <summary>
        /// Retrieves the current layer visibility settings.
        /// </summary>
        public ArrayList LayersVisibility
        {
            get { return oLayers; }
        }

        /// <summary>
        /// Sets the layer visibility.
        /// </summary>
        /// <param name="LayersVisibility">An ArrayList of type LayerTag</param>
        public void SetLayersVisibility(ArrayList LayersVisibility)
        {
            oLayers = LayersVisibility;
        }

        /// <summary>
        /// Sets if only wires should be drawn or all details.  If not set, all details will be drawn.
        /// </summary>
        /// 
        public bool WireOnly
        {
            get { return fWireOnly; }
            set { fWireOnly = value; }
        }
        /// <summary>
        /// Sets if black on white (TRUE) or white on black (FALSE) should be drawn.
        /// </summary>
        public bool BlackOnWhite
        {
            get { return fBlackOnWhite; }
            set { fBlackOnWhite = value; }
        }
        /// <summary>
        /// Sets the hot/selected image as specified by the image ID (MBR_Rel_Elev_ID or 
        /// PC_ID).  This is useful when a selection is made before the prime container
        /// of interest is placed on the RenderControl.
        /// </summary>
        public Guid SelectedImageID
        {
            get
            {
                if (m_alHotID.Count > 0)
                    return m_alHotID[0];
                else
                    return System.Guid.Empty;
            }

            // Replaces the whole selection with this single ID and clears the hot layers.
            set
            {
                m_alHotID.Clear();
                m_alHotID.Add(value);

                alHotLCList.Clear();

                this.Invalidate();
            }
        }
        public List<Guid> SelectedImageIDs
        {
            get { return m_alHotID; }
        }

        public void SetActiveImageItems(List<Guid> WindowIDS)
        {
            m_alHotID.Clear();
            //make sure some all in the given list that doesn't already ecist are added
            foreach (System.Guid sGuid in WindowIDS)
                if (!m_alHotID.Contains(sGuid))
                    m_alHotID.Add(sGuid);

            alHotLCList.Clear();

            this.Invalidate();
        }
        /// <summary>
        /// Returns true if the image has been rotated at least once.
        /// </summary>
        public bool ImageRotated
        {
            get { return (m_fRotationAngle != 0f); }
        }

        /// <summary>
        /// If false, prevents the image from being rotated. Default is true.
        /// </summary>
        public bool AllowRotation
        {
            get { return m_bAllowRotation; }
            set { m_bAllowRotation = value; }
        }

        /// <summary>
        /// The RGB color of hot pieces when in focus mode.
        /// </summary>
        [Browsable(false)]
        public Color HotColor { get; set; }

        /// <summary>
        /// Sets the opacity of pieces that are NOT hot when in focus mode.
        /// </summary>
        [Browsable(false)]
        public byte NotHotOpacity { get; set; }

        /// <summary>
        /// Specifies how the glass regions are to be filled in.
        /// </summary>
        [Browsable(false)]
        public WindowFillOptions WindowFillOption { get; set; }

        /// <summary>
        /// Specifies the primary glass color.
        /// </summary>
        [Browsable(false)]
        public Color WindowFillInnerColor { get; set; }

        /// <summary>
        /// Specifies the secondary glass color.
        /// </summary>
        [Browsable(false)]
        public Color WindowFillOuterColor { get; set; }

        /// <summary>
        /// If true, hot windows use the HotColor; if false, windows use the WindowFillInnerColor and WindowFillOuterColor (if applicable).
        /// </summary>
        [Browsable(false)]
        public bool WindowFillWithHotColor { get; set; }

        /// <summary>
        /// What color should be use when using the Drawing primes, instead of the hard-coded white color.
        /// </summary>
        [Browsable(false)]
        public Color LineColorInsteadOfWhite { get; set; }

        /// <summary>
        /// What color should be used as the background if there is no custom background.
        /// </summary>
        public Color FallbackBackgroundColor { get; set; }

        /// <summary>
        /// If true, the background color and black-on-white setting of the custom background are ignored and the fallback background color is used.
        /// </summary>
        [Browsable(false)]
        public bool SkipDuplicateCustomBackgroundSettings { get; set; }
        #endregion

        #region Public Methods

        /// <summary>
        /// Resets the current rotation of the item by the specified amount.
        /// </summary>
        /// <param name="Angle"></param>
        public void SetRotationAngle(float Angle)
        {
            // The angle is stored only when containers exist. With none loaded, the call just
            // repaints.
            if (this.oPrimeContainers != null)
            {
                foreach (Primes.PrimeContainer oPC in PrimeContainers)
                {
                    oPC.RotationAngle = Angle;
                }
                m_fRotationAngle = Angle;
            }

            this.Invalidate();
        }


        public ArrayList PrimeContainers
        {
            get
            {
                return this.oPrimeContainers;
            }
            set
            {
                alHotLCList = new ArrayList();

                if (value != null)
                {
                    // Processes the containers once, optionally copying them, and outputs the
                    // total size, origin and layer list. Assigning this replaces any visibility
                    // set earlier with SetLayersVisibility.
                    oPrimeContainers = RenderDrawing.ProcessPrimeContainers(value, this.bCopyPrimeContainers,
                        bZeroStartPoint, HideDimensions, HideTextPrimes, false, RemoveLeadingSpace,
                        out TotalWidth, out TotalHeight, out this.oPointOrigin, out oLayers);

                    //check all new values to see if any should use a different rotation angle
                    //this depends on CalculateRotationAngle returning TRUE if a congruent angle can be found for all items
                    float fNewAngle = 0f;
                    // If all containers agree on an angle, it is adopted and reported. Otherwise a
                    // positive current angle is reset to 0 on every container.
                    if (RenderDrawing.CalculateRotationAngle(oPrimeContainers, ref fNewAngle))
                    {
                        if (this.m_fRotationAngle != fNewAngle)
                        {
                            //set caches
                            this.m_fRotationAngle = fNewAngle;

                            if (OnImageRotation != null)
                                OnImageRotation(fNewAngle);

                            this.Invalidate();
                        }
                    }
                    else
                    {
                        //if the rotation angle is already > 0
                        if (this.m_fRotationAngle > 0)
                        {
                            //set caches
                            SetRotationAngle(fNewAngle);

                            if (OnImageRotation != null)
                                OnImageRotation(fNewAngle);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sets whether the Copy/Mirror Grille option appears in the context menu (highlighting a grille or divider will show the context
        /// menu with this option, and users can right click to create copies/mirror images of a grille or divider).
        /// </summary>
        [DefaultValue(false)]
        public bool GrilleCopyMirrorOptionVisible
        {
            get { return m_bGrilleCopyMirrorOptionVisible; }
            set
            {
                if (m_bGrilleCopyMirrorOptionVisible != value)
                {
                    m_bGrilleCopyMirrorOptionVisible = value;
                    OnGrilleCopyMirrorOptionVisibilityChanged();
                }
            }
        }

        /// <summary>
        /// Sets the user defined layer visibility of the layer with the name sLayerName.
        /// </summary>
        /// <param name="sLayerName">The name of the layer of interest.</param>
        /// <param name="visible">True=visible; false=invisible</param>
        /// <returns>True if the layer is found; false otherwise.</returns>
        public bool SetLayerVisibility(string sLayerName, bool visible)
        {
            bool fLayerFound = false;

            foreach (LayerTag lt in this.oLayers)
            {
                if (lt.sName == sLayerName)
                {
                    lt.fVisible = visible;
                    fLayerFound = true;
                    break;
                }
            }

            return fLayerFound;
        }

        public float CalulatedWidth
        {
            get
            {
                return TotalWidth;
            }
        }
        public float CalculatedHeight
        {
            get
            {
                return TotalHeight;
            }
        }

        /// <summary>
        /// Refreshes the RenderControl.
        /// </summary>
        /// <returns>True if the redraw succeeds; false otherwise.</returns>
        public bool Redraw()
        {
            this.Invalidate();

            return true;
        }


        /// <summary>
        /// Gets the collection of custom menu items.
        /// </summary>
        protected List<MenuItem> CustomMenuItems { get { return m_oCustomMenuItems; } }
        List<MenuItem> m_oCustomMenuItems = new List<MenuItem>();

        /// <summary>
        /// Gets the menu items.
        /// </summary>
        /// <returns></returns>
        public MenuItem[] GetCustomMenuItems()
        {
            return CustomMenuItems.ToArray();
        }

        #endregion

        #region Protected Methods

        private void CleanBuffers()
        {
            if (surface != null)
            {
                surface.Dispose();
                surface = null;
            }

        }

        private bool Redraw(Graphics grph)
        {
            //we need a valid buffer
            if (grph == null) return false;

            //check to see if we need to refresh the back buffer (e.g., boundaries have changed, etc...)
            if (RefreshBuffer || surface==null)
            {
                //clean old buffers
                CleanBuffers();

                //we need this information to create new buffers
                int Width = Math.Max(1, this.Width);
                int Height = Math.Max(1, this.Height);

                if (!String.IsNullOrEmpty(customBackgroundPath))
                {
                    Bitmap bkg = new Bitmap(Width, Height);

                    //paint the background
                    try
                    {
                        if (File.Exists(customBackgroundPath))
                        {
                            // On a load failure, or a missing file, a blank bitmap of the
                            // control's size is used, so drawing continues without an image.
                            using (Image objImage = FENMEROEncryptedHelper.LoadImage(customBackgroundPath))
                            {
                                if (objImage != null)
                                {
                                    Bitmap loaded = new Bitmap(objImage);
                                    bkg.Dispose();
                                    bkg = loaded;
                                }
                            }
                        }
                    }
                    catch
                    {
                        bkg.Dispose();
                        bkg = new Bitmap(Width, Height);
                    }

                    // Normalizing to 96 DPI makes the pixel-based placements below match the
                    // image's pixel size.
                    bkg.SetResolution(96, 96);

                    //instantiate buffers
                    surface = new Bitmap(Width, Height);
                    Graphics buff = Graphics.FromImage(surface);

                    //render
                    try
                    {
                        // The background color comes from the file name's color field unless
                        // SkipDuplicateCustomBackgroundSettings is set. The chosen color is stored
                        // so the render params and later paints reuse it.
                        Color sBackgroundColor = SkipDuplicateCustomBackgroundSettings ? FallbackBackgroundColor : System.Drawing.ColorTranslator.FromHtml(customBackgroundColor);
                        buff.Clear(sBackgroundColor);
                        FallbackBackgroundColor = sBackgroundColor;
                    }
                    catch
                    {
                        // An unparsable color string falls back to the existing fallback color.
                        buff.Clear(FallbackBackgroundColor);
                    }

                    string s = customBackgroundStyle;
                    switch (s)
                    {
                        case "AnchorTopRight":
                            buff.DrawImage(bkg, Width - bkg.Width, 0);
                            break;
                        case "AnchorBottomLeft":
                            buff.DrawImage(bkg, 0, Height - bkg.Height);
                            break;
                        case "AnchorBottomRight":
                            buff.DrawImage(bkg, Width - bkg.Width, Height - bkg.Height);
                            break;
                        case "Center":
                            buff.DrawImage(bkg, (Width - bkg.Width) / 2, (Height - bkg.Height) / 2);
                            break;
                        case "Scale":
                            {
                                int x = 0;
                                int y = 0;
                                float scale = 0;

                                // Fits the image inside the control while keeping its aspect
                                // ratio, centered on the longer spare axis. Example: a 400x200
                                // control and a 100x100 image give scale 2, a 200x200 image, x =
                                // 100.
                                float nScaleW = ((float)Width / (float)bkg.Width);
                                float nScaleH = ((float)Height / (float)bkg.Height);

                                if (nScaleH < nScaleW)
                                {
                                    scale = nScaleH;
                                    x = System.Convert.ToInt16((Width - (bkg.Width * scale)) / 2);
                                }
                                else
                                {
                                    scale = nScaleW;
                                    y = System.Convert.ToInt16((Height - (bkg.Height * scale)) / 2);
                                }

                                int nNewW = (int)(bkg.Width * scale);
                                int nNewH = (int)(bkg.Height * scale);

                                buff.DrawImage(bkg, new Rectangle(x, y, nNewW, nNewH), new Rectangle(0, 0, bkg.Width, bkg.Height), GraphicsUnit.Pixel);
                            }
                            break;
                        case "Stretch":
                            buff.DrawImage(bkg, 0, 0, Width, Height);
                            break;
                        default:
                            buff.DrawImage(bkg, 0, 0);
                            break;
                    }
                    buff.Dispose();
                    bkg.Dispose();
                }
                else
                {
                    surface = new Bitmap(Width, Height);
                    Graphics buff = Graphics.FromImage(surface);
                    buff.Clear(FallbackBackgroundColor);
                    buff.Dispose();
                }

                using (Graphics grph2 = Graphics.FromImage(surface))
                {
                    // Black-on-white comes from the background file name unless
                    // SkipDuplicateCustomBackgroundSettings is set. This overwrites any value set
                    // through BlackOnWhite.
                    this.fBlackOnWhite = (SkipDuplicateCustomBackgroundSettings) ? false : customDrawBlack;

                    //prepare child controls
                    //Redraw the render control image on the form.
                    if (this.oPrimeContainers != null)
                    {
                        float fNewAngle = 0f;
                        // The rotation angle is recomputed on every rebuild. When the containers
                        // agree on an angle, the rotated path via RenderDrawing.DrawOnMe is used
                        // instead of the hot-aware DrawMe.
                        bool bUpdateAngle = RenderDrawing.CalculateRotationAngle(oPrimeContainers, ref fNewAngle);
                        m_fRotationAngle = fNewAngle;
                        // Figure out the scaling.
                        RenderParams rp = new RenderHelper().CalculateScale(this.TotalWidth, this.TotalHeight, this.Width, this.Height, Convert.ToInt32(this.Margin), this.oPointOrigin,
                            this.fBlackOnWhite, this.fWireOnly, this.menuItemSmoothing.Checked, this.m_dZoom, this.m_dOffsetX, this.m_dOffsetY);
                        rp.HotColor = HotColor;
                        rp.NotHotOpacity = NotHotOpacity;
                        rp.WindowFillOption = WindowFillOption;
                        rp.WindowFillInnerColor = WindowFillInnerColor;
                        rp.WindowFillOuterColor = WindowFillOuterColor;
                        rp.WindowFillWithHotColor = WindowFillWithHotColor;
                        rp.BackgroundColor = this.FallbackBackgroundColor;
                        rp.LineColorInsteadOfWhite = LineColorInsteadOfWhite;
                        m_oRenderParams = rp;
                        // This Graphics is disposed when the using block ends, so
                        // RenderControlGraphics is valid only during this rebuild.
                        m_oGraphics = grph2;
                        if (bUpdateAngle)
                        {
                            //we need a new Render Drawing
                            RenderDrawing rd = new RenderDrawing();
                            rd.RemoveLeadingSpace = this.fRemoveLeadingSpace;
                            rd.PrimeContainers = this.oPrimeContainers;
                            rd.LayerVisibility = this.oLayers;
                            rd.BlackOnWhite = false;
                            rd.HideDimensions = this.bHideDimensions;
                            rd.HideTextPrimes = this.fHideTextPrimes;
                            rd.WireOnly = this.fWireOnly;
                            rd.Margin = (int)Margin;
                            rd.Zoom = this.m_dZoom;
                            rd.OffsetX = this.m_dOffsetX;
                            rd.OffsetY = this.m_dOffsetY;
                            Bitmap objTemp = new Bitmap(Width, Height);
                            Graphics gTemp = Graphics.FromImage(objTemp);
                            // The rotated path draws onto a transparent layer composed over the
                            // background. It draws with no hot selection.
                            rd.DrawOnMe(gTemp, surface.Width, surface.Height, this.fBlackOnWhite, rd.WireOnly, Color.Transparent, null, rp);
                            grph2.DrawImage(objTemp, 0, 0);
                            gTemp.Dispose();
                            objTemp.Dispose();
                        }
                        else
                        {
                            // DrawMe also reports the hot layer through oLCHot, which MouseUp uses
                            // for Ctrl multi-select.
                            RenderDrawing.DrawMe(grph2, this.oPrimeContainers, this.oLayers, rp
                                , this.m_alHotID, out oLCHot, this.bHotLayerSelectable, this.HideTextPrimes, this.HideDimensions, this.bMultiSelect, this.alHotLCList);
                        }
                    }
                }
            }

            return true;
        }

        public static bool HasLayer(List<PrimeContainer> alPrimes, LayerContainer oLC)
        {
            bool blnFound = false;

            foreach (PrimeContainer pGroup in alPrimes)
            {
                if (pGroup.oLayers.Contains(oLC))
                {
                    blnFound = true;
                    break;
                }
            }

            return blnFound;
        }

        public static bool HasPrime(List<PrimeContainer> alPrimes, IDrawItems prime)
        {
            bool Found = false;

            foreach (Primes.PrimeContainer pc in alPrimes)
            {
                if (pc.oPrimes.Contains(prime))
                {
                    Found = true;
                    break;
                }
            }

            return Found;
        }
        /// <summary>
        /// Check whether the prime should be hided. 
        /// </summary>
        /// <param name="prime"></param>
        /// <returns></returns>
        private bool HidePrime(Primes.IDrawItems prime)
        {
            // Text is hidden only by HideTextPrimes, and dimension lines only by HideDimensions.
            return (fHideTextPrimes && prime is Primes.DrawText)
                || (this.bHideDimensions && prime is Primes.DrawDimensionLine);
        }

        /// <summary>
        /// Returns TRUE if the current selection is the glass layer of a window.
        /// </summary>
        /// <param name="oLC">The selected layer.</param>
        /// <returns>True if the selected object is a glass layer; false otherwise.</returns>
        public static bool IsGlassLayer(LayerContainer oLC)
        {
            // Glass layers are recognized only by these three exact names.
            return (oLC.sLayerName == "Glass") || (oLC.sLayerName == "Top Glass") || (oLC.sLayerName == "Bottom Glass");
        }

        #region Merged GrilleEditor stuff

        private RenderControlCustomMenuItem[] GetCustomMenuOptions()
        {
            List<RenderControlCustomMenuItem> oMenuItems = new List<RenderControlCustomMenuItem>();

            //grilles and dividers
            if (GrilleCopyMirrorOptionVisible && (SelectedImageID !=  System.Guid.Empty) && (SelectedImageIDs.Count == 1))
            {
                oMenuItems.Add(new RenderControlCustomMenuItem("CopyMirrorGrille", "Copy/Mirror Grille...", RenderControlCustomMenuItemStandardActions.CopyMirrorGrilles));
            }

            return oMenuItems.ToArray();
        }

        private void ReloadCustomMenuItems()
        {
            ReloadCustomMenuItems(GetCustomMenuOptions());
        }

        private void ReloadCustomMenuItems(RenderControlCustomMenuItem[] SourceMenuItems)
        {
            // Old custom items are unhooked, removed from the menu and disposed before the new
            // ones are added, so handlers and items do not accumulate.
            foreach (MenuItem mnu in CustomMenuItems)
            {
                mnu.Click -= CustomMenuItem_Click;
                contextMenu1.MenuItems.Remove(mnu);
                mnu.Dispose();
            }
            CustomMenuItems.Clear();

            foreach (RenderControlCustomMenuItem LoadedMenuItem in SourceMenuItems)
            {
                MenuItem oNewMenuItem = new MenuItem();
                oNewMenuItem.Name = LoadedMenuItem.ID;
                oNewMenuItem.Text = LoadedMenuItem.Name;
                oNewMenuItem.Tag = LoadedMenuItem;
                oNewMenuItem.Click += CustomMenuItem_Click;

                CustomMenuItems.Add(oNewMenuItem);
                contextMenu1.MenuItems.Add(oNewMenuItem);
            }
            if (CustomMenuItems.Count > 0)
                menuItemCustomSeparator.Visible = true;
            else
            {
                menuItemCustomSeparator.Visible = false;
            }

            OnCustomMenuItemsReloaded();
        }
        #endregion

        #region Auto Generated Stuff

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RenderControl));
            this.contextMenu1 = new System.Windows.Forms.ContextMenu();
            this.menuItemSaveAsDXF = new System.Windows.Forms.MenuItem();
            this.menuItemSaveAsImage = new System.Windows.Forms.MenuItem();
            this.menuItem8 = new System.Windows.Forms.MenuItem();
            this.menuItemLayers = new System.Windows.Forms.MenuItem();
            this.menuItem9 = new System.Windows.Forms.MenuItem();
            this.menuItemRotate = new System.Windows.Forms.MenuItem();
            this.menuItemSmoothing = new System.Windows.Forms.MenuItem();
            this.menuItemZoom = new System.Windows.Forms.MenuItem();
            this.menuItemReset = new System.Windows.Forms.MenuItem();
            this.menuItemCustomSeparator = new System.Windows.Forms.MenuItem();
            this.menuItem1 = new System.Windows.Forms.MenuItem();
            this.menuItem2 = new System.Windows.Forms.MenuItem();
            this.menuItem3 = new System.Windows.Forms.MenuItem();
            this.menuItem4 = new System.Windows.Forms.MenuItem();
            this.btnUp = new System.Windows.Forms.Button();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.btnLeft = new System.Windows.Forms.Button();
            this.btnRight = new System.Windows.Forms.Button();
            this.btnDown = new System.Windows.Forms.Button();
            this.btnReset = new System.Windows.Forms.Button();
            this.btnZoomIn = new System.Windows.Forms.Button();
            this.btnZoomOut = new System.Windows.Forms.Button();
            this.lbX = new System.Windows.Forms.Label();
            this.lbY = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // contextMenu1
            // 
            this.contextMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItemSaveAsDXF,
            this.menuItemSaveAsImage,
            this.menuItem8,
            this.menuItemLayers,
            this.menuItem9,
            this.menuItemRotate,
            this.menuItemSmoothing,
            this.menuItemZoom,
            this.menuItemReset,
            this.menuItemCustomSeparator});
            this.contextMenu1.Popup += new System.EventHandler(this.contextMenu1_Popup);
            // 
            // menuItemSaveAsDXF
            // 
            this.menuItemSaveAsDXF.Index = 0;
            resources.ApplyResources(this.menuItemSaveAsDXF, "menuItemSaveAsDXF");
            this.menuItemSaveAsDXF.Click += new System.EventHandler(this.menuItemSaveAsDXF_Click);
            // 
            // menuItemSaveAsImage
            // 
            this.menuItemSaveAsImage.Index = 1;
            resources.ApplyResources(this.menuItemSaveAsImage, "menuItemSaveAsImage");
            this.menuItemSaveAsImage.Click += new System.EventHandler(this.menuItemSaveAsImage_Click);
            // 
            // menuItem8
            // 
            this.menuItem8.Index = 2;
            resources.ApplyResources(this.menuItem8, "menuItem8");
            // 
            // menuItemLayers
            // 
            this.menuItemLayers.Index = 3;
            resources.ApplyResources(this.menuItemLayers, "menuItemLayers");
            this.menuItemLayers.Click += new System.EventHandler(this.menuItemLayers_Click);
            // 
            // menuItem9
            // 
            this.menuItem9.Index = 4;
            resources.ApplyResources(this.menuItem9, "menuItem9");
            // 
            // menuItemRotate
            // 
            this.menuItemRotate.Index = 5;
            resources.ApplyResources(this.menuItemRotate, "menuItemRotate");
            this.menuItemRotate.Click += new System.EventHandler(this.menuItemRotate_Click);
            // 
            // menuItemSmoothing
            // 
            this.menuItemSmoothing.Index = 6;
            resources.ApplyResources(this.menuItemSmoothing, "menuItemSmoothing");
            this.menuItemSmoothing.Click += new System.EventHandler(this.menuItemSmoothing_Click);
            // 
            // menuItemZoom
            // 
            this.menuItemZoom.Index = 7;
            resources.ApplyResources(this.menuItemZoom, "menuItemZoom");
            this.menuItemZoom.Click += new System.EventHandler(this.menuItemZoom_Click);
            // 
            // menuItemReset
            // 
            this.menuItemReset.Index = 8;
            resources.ApplyResources(this.menuItemReset, "menuItemReset");
            this.menuItemReset.Click += new System.EventHandler(this.menuItemReset_Click);
            // 
            // menuItemCustomSeparator
            // 
            this.menuItemCustomSeparator.Index = 9;
            resources.ApplyResources(this.menuItemCustomSeparator, "menuItemCustomSeparator");
            // 
            // menuItem1
            // 
            this.menuItem1.Index = -1;
            resources.ApplyResources(this.menuItem1, "menuItem1");
            // 
            // menuItem2
            // 
            this.menuItem2.Index = -1;
            resources.ApplyResources(this.menuItem2, "menuItem2");
            // 
            // menuItem3
            // 
            this.menuItem3.Index = -1;
            resources.ApplyResources(this.menuItem3, "menuItem3");
            // 
            // menuItem4
            // 
            this.menuItem4.Index = -1;
            resources.ApplyResources(this.menuItem4, "menuItem4");
            // 
            // btnUp
            // 
            resources.ApplyResources(this.btnUp, "btnUp");
            this.btnUp.BackColor = System.Drawing.SystemColors.Control;
            this.btnUp.ImageList = this.imageList1;
            this.btnUp.Name = "btnUp";
            this.btnUp.UseVisualStyleBackColor = false;
            this.btnUp.Click += new System.EventHandler(this.btnUp_Click);
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "");
            this.imageList1.Images.SetKeyName(1, "");
            this.imageList1.Images.SetKeyName(2, "");
            this.imageList1.Images.SetKeyName(3, "");
            this.imageList1.Images.SetKeyName(4, "");
            // 
            // btnLeft
            // 
            resources.ApplyResources(this.btnLeft, "btnLeft");
            this.btnLeft.BackColor = System.Drawing.SystemColors.Control;
            this.btnLeft.ImageList = this.imageList1;
            this.btnLeft.Name = "btnLeft";
            this.btnLeft.UseVisualStyleBackColor = false;
            this.btnLeft.Click += new System.EventHandler(this.btnLeft_Click);
            // 
            // btnRight
            // 
            resources.ApplyResources(this.btnRight, "btnRight");
            this.btnRight.BackColor = System.Drawing.SystemColors.Control;
            this.btnRight.ImageList = this.imageList1;
            this.btnRight.Name = "btnRight";
            this.btnRight.UseVisualStyleBackColor = false;
            this.btnRight.Click += new System.EventHandler(this.btnRight_Click);
            // 
            // btnDown
            // 
            resources.ApplyResources(this.btnDown, "btnDown");
            this.btnDown.BackColor = System.Drawing.SystemColors.Control;
            this.btnDown.ImageList = this.imageList1;
            this.btnDown.Name = "btnDown";
            this.btnDown.UseVisualStyleBackColor = false;
            this.btnDown.Click += new System.EventHandler(this.btnDown_Click);
            // 
            // btnReset
            // 
            resources.ApplyResources(this.btnReset, "btnReset");
            this.btnReset.BackColor = System.Drawing.SystemColors.Control;
            this.btnReset.ImageList = this.imageList1;
            this.btnReset.Name = "btnReset";
            this.btnReset.UseVisualStyleBackColor = false;
            this.btnReset.Click += new System.EventHandler(this.btnReset_Click);
            // 
            // btnZoomIn
            // 
            resources.ApplyResources(this.btnZoomIn, "btnZoomIn");
            this.btnZoomIn.BackColor = System.Drawing.SystemColors.Control;
            this.btnZoomIn.Name = "btnZoomIn";
            this.btnZoomIn.UseVisualStyleBackColor = false;
            this.btnZoomIn.Click += new System.EventHandler(this.btnZoomIn_Click);
            // 
            // btnZoomOut
            // 
            resources.ApplyResources(this.btnZoomOut, "btnZoomOut");
            this.btnZoomOut.BackColor = System.Drawing.SystemColors.Control;
            this.btnZoomOut.Name = "btnZoomOut";
            this.btnZoomOut.UseVisualStyleBackColor = false;
            this.btnZoomOut.Click += new System.EventHandler(this.btnZoomOut_Click);
            // 
            // lbX
            // 
            resources.ApplyResources(this.lbX, "lbX");
            this.lbX.BackColor = System.Drawing.Color.Black;
            this.lbX.ForeColor = System.Drawing.Color.Silver;
            this.lbX.Name = "lbX";
            // 
            // lbY
            // 
            resources.ApplyResources(this.lbY, "lbY");
            this.lbY.BackColor = System.Drawing.Color.Black;
            this.lbY.ForeColor = System.Drawing.Color.Silver;
            this.lbY.Name = "lbY";
            // 
            // RenderControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Black;
            this.ContextMenu = this.contextMenu1;
            this.Controls.Add(this.lbY);
            this.Controls.Add(this.lbX);
            this.Controls.Add(this.btnZoomOut);
            this.Controls.Add(this.btnZoomIn);
            this.Controls.Add(this.btnReset);
            this.Controls.Add(this.btnDown);
            this.Controls.Add(this.btnRight);
            this.Controls.Add(this.btnLeft);
            this.Controls.Add(this.btnUp);
            this.Name = "RenderControl";
            this.Load += new System.EventHandler(this.RenderControl_Load);
            this.DoubleClick += new System.EventHandler(this.RenderControl_DoubleClick);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.RenderControl_MouseDown);
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.RenderControl_MouseMove);
            this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.RenderControl_MouseUp);
            this.MouseWheel += new System.Windows.Forms.MouseEventHandler(this.RenderControl_MouseWheel);
            this.ResumeLayout(false);

        }
        #endregion


        #region Paint
        /// <summary>
        /// The background is left unpainted because OnPaint covers the whole control with the back
        /// buffer.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs pe)
        {
            // Do nothing, else repaints the background each time which causes the much hated flickr
        }

        protected override void OnPaint(PaintEventArgs pe)
        {
            Redraw(pe.Graphics);

            // Redraw always sets surface unless the Graphics is null, so this draws the current
            // buffer.
            pe.Graphics.DrawImage(surface, 0, 0);
        }
        #endregion

        /// <summary>
        /// Called when this render control is initially loaded. Registers the IMessageFilter to intercept keydown events.
        /// </summary>
        /// <param name="sender">The RenderControl.</param>
        /// <param name="e">The EventArgs.</param>
        private void RenderControl_Load(object sender, EventArgs e)
        {
            // The filter is registered on Load and removed in Dispose, so keyboard panning works
            // while the control exists.
            Application.AddMessageFilter(this);
        }

        /// <summary>
        /// Called when the render control is double clicked.
        /// </summary>
        /// <param name="sender">The Render Control.</param>
        /// <param name="e">The EventArgs.</param>
        private void RenderControl_DoubleClick(object sender, System.EventArgs e)
        {
            try
            {
                // The double-click reports the last coordinates shown in the labels. A label that
                // cannot be parsed, such as before any mouse move, is silently ignored.
                float X = float.Parse(lbX.Text);
                float Y = float.Parse(lbY.Text);
                if (OnDoubleClick != null)
                {
                    this.OnDoubleClick(X, Y);
                }
            }
            catch { }
        }

        /// <summary>
        /// Called when the scroll wheel is spun on the RenderControl. Used to update the zoom level of the image.
        /// </summary>
        /// <param name="sender">The RenderControl.</param>
        /// <param name="e">The MouseEventArgs.</param>
        private void RenderControl_MouseWheel(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (bZoom && e.X < this.Width && e.Y < this.Height)
            {
                // One standard wheel notch (Delta 120) changes zoom by 12%. Outside mouse-zoom
                // mode the minimum is 0.5.
                double d = e.Delta * 0.001;
                if (bMouseZoom)
                {
                    ZoomHelper(1 + d, e.X, e.Y);
                }
                else
                {
                    Zoom *= (1 + d);
                    if (Zoom < 0.5)
                        Zoom = 0.5;
                }
            }
        }

        /// <summary>
        /// Called when the mouse is moved over the RenderControl.Used to update the real cursor position of the DXF Drawing.
        /// </summary>
        /// <param name="sender">The RenderControl.</param>
        /// <param name="e">The MouseEventArgs.</param>
        private void RenderControl_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (bMiddleDown && bZoom)
            {
                // Pans relative to where the middle button went down, starting from the offset
                // saved at the last release. Y is subtracted because drawing Y points up while
                // screen Y points down.
                OffsetX = m_oPointMouseUp.X + (e.X - m_oPointMouseDown.X);
                OffsetY = m_oPointMouseUp.Y - (e.Y - m_oPointMouseDown.Y);
            }
            RenderParams rp = m_oRenderParams;
            if (rp != null)
            {
                if (e.X < this.Width && e.Y < this.Height)
                {
                    UpdateMouserealPos(rp, e.X, e.Y);
                    lbX.Text = m_oPointMouseReal.X.ToString();
                    lbY.Text = m_oPointMouseReal.Y.ToString();
                }
            }
        }
        private void UpdateMouserealPos(RenderParams oRP, float X, float Y)
        {
            m_oPointMouseReal.X = oPointOrigin.X + (X - oRP.MarginPixelsSide) / oRP.PixelsPerUnitOfMeasurment;
            // Converts a control pixel position into drawing units, with Y flipped so drawing Y
            // grows upward. Example: with origin (0,0), MarginPixelsSide 10 and 2 pixels per unit,
            // X = 30 gives 10 units.
            m_oPointMouseReal.Y = oPointOrigin.Y - ((Y - oRP.TotalCanvasHeight + oRP.MarginPixelsTop) / oRP.PixelsPerUnitOfMeasurment);
        }
        /// <summary>
        /// Called when the mouse is released over the RenderControl.  Used to generate the DXF and initiate the drag and drop operation.
        /// </summary>
        /// <param name="sender">The RenderControl.</param>
        /// <param name="e">The MouseEventArgs.</param>
        private void RenderControl_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (e.Button == System.Windows.Forms.MouseButtons.Middle && bZoom)
            {
                // Stores the finished pan as the new base for the next drag, using the same sign
                // rule as in MouseMove.
                m_oPointMouseUp = new Point(m_oPointMouseUp.X + (e.X - m_oPointMouseDown.X), m_oPointMouseUp.Y - (e.Y - m_oPointMouseDown.Y));
                bMiddleDown = false;
            }

            if (bEnableDragDrop == true && this.bLeftDown)
            {
                // A left-button release at or beyond any edge of the control counts as dragging
                // the drawing out. This exports a DXF to a temporary file and starts a file
                // drag-drop.
                if (e.X >= this.Width || e.Y >= this.Height || e.X <= 0 || e.Y <= 0)
                {
                    try
                    {
                        RenderDXF dxfGenerator = new RenderDXF(this.oPrimeContainers);
                        dxfGenerator.SaveLayerInfo = this.bExportDXFLayerInfo;
                        dxfGenerator.ExportDimensionLine = this.bExportDimensionLine;
                        dxfGenerator.PCasLayer = this.bPCasLayer;
                        dxfGenerator.ExportPolylineAsLineArcs = this.bExportPolylineAsLineArcs;

                        //create a temp file
                        string sAsmDir = Assembly.GetAssembly(typeof(RenderControl)).Location;
                        // The temporary DXF is written next to this assembly, not to the current
                        // directory. An empty DragDropTempFileName falls back to "dragdrop.dxf".
                        sAsmDir = sAsmDir.Substring(0, sAsmDir.LastIndexOf(@"\"));
                        if (sDragDropTempFileName.Length <= 0)
                            sDragDropTempFileName = "dragdrop.dxf";
                        string fileName = sAsmDir + @"\" + sDragDropTempFileName;

                        string[] fileNames = { fileName };

                        if (bUseVD)
                        {
                            dxfGenerator.ExportPolylineAsLineArcs = false;
                            dxfGenerator.SaveLayerInfo = false;
                            // Holding Shift exports every layer, ignoring the current visibility
                            // settings.
                            if ((System.Windows.Forms.Control.ModifierKeys & System.Windows.Forms.Keys.Shift) != 0)
                            {// Check for the Shift key
                                dxfGenerator.DrawVdDXF(fileName, null);
                            }
                            else
                            {
                                dxfGenerator.DrawVdDXF(fileName, this.oLayers);
                            }
                        }
                        else
                        {
                            string sValue = "";
                            if ((System.Windows.Forms.Control.ModifierKeys & System.Windows.Forms.Keys.Shift) != 0)
                            {// Check for the Shift key
                                sValue = dxfGenerator.DrawPrimesDXF();
                            }
                            else
                            {
                                sValue = dxfGenerator.DrawPrimesDXF(this.oLayers);
                            }
                            System.IO.FileInfo fiDXF = new System.IO.FileInfo(fileName);
                            System.IO.StreamWriter sw = fiDXF.CreateText();
                            sw.Write(sValue);
                            sw.Close();
                        }
                        DataObject file = new DataObject(DataFormats.FileDrop, fileNames);
                        this.DoDragDrop(file, DragDropEffects.All);
                    }
                    catch
                    {
                        // Any failure here, including a locked temporary file, is reported with
                        // this single message.
                        MessageBox.Show(RenderControlResources.Strings.PleaseCloseTheExportedDrawingOrSaveItToANewLocation);
                    }
                }
            }

            RenderParams rp = m_oRenderParams;
            // Selection runs only after a left press, with a render already done, inside the
            // control, with hot select enabled and with no positive rotation. Hit testing assumes
            // an unrotated layout.
            if (this.bLeftDown && e.X < this.Width && e.Y < this.Height && rp != null
                && !this.fDisableHotSelect && m_fRotationAngle <= 0)
            {
                //check if selection changed
                HashSet<Guid> oOldHotIDS = new HashSet<Guid>(m_alHotID);

                if (bMultiSelect)
                {
                    // Without Ctrl, a multi-select click starts a fresh selection. With Ctrl, the
                    // previously hot layer is moved into the layer list first so it stays
                    // selected.
                    if ((System.Windows.Forms.Control.ModifierKeys & System.Windows.Forms.Keys.Control) == 0)
                    {
                        //clear everything
                        this.alHotLCList.Clear();
                        this.m_alHotID.Clear();
                    }
                    else
                    {
                        if (this.m_alHotID.Count > 0 && this.oLCHot != null && alHotLCList.Count <= 0)
                            this.alHotLCList.Add(oLCHot);
                    }
                }

                //user is selecting not a computer. Turn hot spot on!
                PrimeContainer oPC = null;
                LayerContainer oLC = null;
                PrimeContainer oParentPC = null;
                Guid OID = Guid.Empty;

                //convert the mouse position to drawing coordinates
                float nUnitNeg = 1 / rp.PixelsPerUnitOfMeasurment;
                // Mouse pixel to drawing coordinates, measured from the bottom of the control
                // because drawing Y points up.
                float dx = (e.X - rp.MarginPixelsSide) * nUnitNeg;
                float dy = ((this.Height - e.Y - rp.MarginPixelsTop)) * nUnitNeg;
                dx += rp.Origin.X;
                dy += rp.Origin.Y;

                if (this.oPrimeContainers != null)
                {
                    if (!bHotLayerSelectable)
                    {
                        // Without layer selection, the best-matching prime container is the hit
                        // and its ID is selected.
                        oPC = this.oPrimeContainers.FindBestMatch(new PointF(dx, dy), true);
                        if (oPC != null)
                            OID = oPC.ID;
                    }
                    else
                    {
                        oLC = null;

                        //if a hot layer has been selected, see if it is also selection one of its own primes
                        oPC = this.oPrimeContainers.FindBestMatch(new PointF(dx, dy), true);

                        if (oPC != null)
                        {
                            foreach (LayerContainer layCont in oPC.oLayers)
                            {
                                bool blnVisible = true;
                                foreach (LayerTag lay in oLayers)
                                {
                                    if (lay.sName == layCont.sLayerName)
                                    {
                                        blnVisible = lay.fVisible;
                                        break;
                                    }
                                }
                                // Only layers that are visible, or have no LayerTag at all, can be
                                // hit. The test uses the raw pixel point plus fCloseTolerance.
                                if (blnVisible && PrimeHelper.IsPointOnPrimes(new PointF(e.X, e.Y)
                                    , layCont.oPrimes, rp, fCloseTolerance))
                                {
                                    OID = layCont.oLayerID;
                                    oParentPC = oPC;
                                    oLC = layCont;
                                    break;
                                }
                            }
                        }

                        // If the best-matching container had no hit layer, every selectable
                        // container is searched. The inner break leaves only the layer loop, so a
                        // later container can overwrite an earlier hit.
                        if (oLC == null)
                        {
                            oLC = null;
                            foreach (PrimeContainer pTempPC in this.oPrimeContainers)
                            {
                                if (pTempPC.Selectable)
                                {
                                    foreach (LayerContainer layCont in pTempPC.oLayers)
                                    {
                                        bool blnVisible = true;
                                        foreach (LayerTag lay in oLayers)
                                        {
                                            if (lay.sName == layCont.sLayerName)
                                            {
                                                blnVisible = lay.fVisible;
                                                break;
                                            }
                                        }
                                        if (blnVisible && PrimeHelper.IsPointOnPrimes(new PointF(e.X, e.Y)
                                            , layCont.oPrimes, rp, fCloseTolerance))
                                        {
                                            OID = layCont.oLayerID;
                                            oParentPC = pTempPC;
                                            oLC = layCont;
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                        //otherwise, if they're holding down control go through the list and see if a 
                        //hot layer already exists.  If so, remove it.  Otherwise, add it.
                        if (bMultiSelect && oLC != null)
                        {
                            bool HasRoomForLayer = false;
                            // Ctrl-clicking a layer that is already hot removes it and clears OID.
                            // Otherwise the layer is appended to the hot layer list.
                            for (int iN = 0; iN < this.alHotLCList.Count; iN++)
                            {
                                if (((LayerContainer)alHotLCList[iN]).oLayerID.Equals(oLC.oLayerID))
                                {
                                    this.alHotLCList.RemoveAt(iN);
                                    OID = Guid.Empty;
                                    HasRoomForLayer = true;
                                    break;
                                }
                            }

                            if (!HasRoomForLayer)
                                this.alHotLCList.Add(oLC);
                        }
                    }
                }



                bool blnWasSelected = m_alHotID.Contains(OID);

                //normal processing
                bool fProceed = true;
                List<Guid> AdditionalGUIDs = null;
                // A subscriber can cancel the change or add extra IDs. The extra IDs are used only
                // when the item is newly selected.
                if (BeforeSelectedOrUnselectedImage != null)
                {
                    fProceed = this.BeforeSelectedOrUnselectedImage(OID, blnWasSelected, (System.Windows.Forms.Control.ModifierKeys & System.Windows.Forms.Keys.Control) != 0, out AdditionalGUIDs);
                }

                if (fProceed)
                {
                    if (!blnWasSelected)
                    {
                        if (this.MultiSelect)
                        {
                            if (AdditionalGUIDs != null)
                                foreach (Guid ThisItem in AdditionalGUIDs)
                                    if (!m_alHotID.Contains(ThisItem))
                                        m_alHotID.Add(ThisItem);

                            this.m_alHotID.Add(OID);
                            if (oPC != null)
                            {
                                // Selecting a container in multi-select also selects all its child
                                // container IDs, skipping duplicates.
                                foreach (Guid PCPrimeContainerChild in PrimeContainer.GetPrimeContainerIDs(oPC.Children))
                                {
                                    if (!this.m_alHotID.Contains(PCPrimeContainerChild))
                                    {
                                        this.m_alHotID.Add(PCPrimeContainerChild);
                                    }
                                }
                            }
                            else if (oLC != null)
                            {
                                foreach (Guid PCPrimeContainerChild in PrimeContainer.GetPrimeContainerIDs(oLC.oPrimes))
                                {
                                    if (!this.m_alHotID.Contains(PCPrimeContainerChild))
                                    {
                                        this.m_alHotID.Add(PCPrimeContainerChild);
                                    }
                                }
                            }
                        }
                        else
                        {
                            this.m_alHotID.Clear();
                            this.m_alHotID.Add(OID);

                            if (AdditionalGUIDs != null)
                                foreach (Guid ThisItem in AdditionalGUIDs)
                                    if (!m_alHotID.Contains(ThisItem))
                                        m_alHotID.Add(ThisItem);
                        }
                    }
                    else
                    {
                        //remove this prime container from multiselect list.
                        if (MultiSelect)
                        {
                            // In multi-select, an item is deselected only if its parent container
                            // is not itself selected. This keeps children of a selected parent
                            // selected.
                            if (oPC != null && this.oPrimeContainers != null)
                            {
                                PrimeContainer oParentTempPC = PrimeContainerList.FindParentPrimeContainer(oPC, this.oPrimeContainers);
                                if (oParentTempPC != null)
                                {
                                    if (!this.m_alHotID.Contains(oParentTempPC.ID))
                                        this.m_alHotID.Remove(OID);
                                }
                                else
                                    this.m_alHotID.Remove(OID);
                            }
                            else if (oLC != null && this.oPrimeContainers != null)
                            {
                                //find the parentPrimeContainer of this layer
                                if (oParentPC != null)
                                {
                                    if (!this.m_alHotID.Contains(oParentPC.ID))
                                        this.m_alHotID.Remove(OID);
                                }
                                else
                                    this.m_alHotID.Remove(OID);
                            }
                        }
                    }

                    // In single-select, events fire only when the set of selected IDs actually
                    // changed. In multi-select they always fire.
                    if (this.MultiSelect || !oOldHotIDS.SetEquals(m_alHotID))
                    {
                        this.Invalidate();

                        if (OnSelectedImage != null)
                        {
                            OnSelectedImage(this);
                        }

                        // Subscribers receive a copy, so they cannot modify the live selection
                        // list.
                        List<Guid> FindParentPrimeContainerListstr = new List<Guid>();
                        FindParentPrimeContainerListstr.AddRange(m_alHotID);
                        if (this.OnSelectedImages != null)
                        {
                            OnSelectedImages(FindParentPrimeContainerListstr, OID);
                        }
                    }

                }
            }

            if (e.Button == System.Windows.Forms.MouseButtons.Left)
            {
                this.bLeftDown = false;
            }
        }

        /// <summary>
        /// Called when the mouse is pressed on the RenderControl.
        /// </summary>
        /// <param name="sender">The RenderControl.</param>
        /// <param name="e">The MouseEventArgs.</param>
        private void RenderControl_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            //mouse down is handled here
            if (e.Button == System.Windows.Forms.MouseButtons.Middle && bZoom)
            {
                bMiddleDown = true;
                m_oPointMouseDown = new Point(e.X, e.Y);
                return;
            }
            else if (e.Button == System.Windows.Forms.MouseButtons.Left)
            {
                this.bLeftDown = true;
            }
        }

        /// <summary>
        /// Called when the context menu for the RenderControl is opened.
        /// </summary>
        /// <param name="sender">The RenderControl.</param>
        /// <param name="e">The EventArgs.</param>
        private void contextMenu1_Popup(object sender, System.EventArgs e)
        {
            // DXF export is disabled while the view is rotated by a positive angle.
            if (this.m_fRotationAngle > 0)
                menuItemSaveAsDXF.Enabled = false;
            else
                menuItemSaveAsDXF.Enabled = true;

            //only display the rotation menu if both the control and
            //all of the loaded primes allow for rotation off by default
            if (IsRotationAllowed())
                menuItemRotate.Visible = true;
            else
                menuItemRotate.Visible = false;

            // Custom items are rebuilt each time the menu opens, so they reflect the current
            // selection.
            ReloadCustomMenuItems();
        }

        /// <summary>
        /// Called when the Layers menu item is clicked.  Opens the FormLayers to specify which layers are visible.
        /// </summary>
        /// <param name="sender">The RenderControl.</param>
        /// <param name="e">The EventArgs.</param>
        private void menuItemLayers_Click(object sender, System.EventArgs e)
        {
            FormLayers frmlYer = new FormLayers(ref this.oLayers);
            frmlYer.LayersChanged += new FormLayers.LayersChangedHandler(this.Invalidate);

            frmlYer.ShowDialog();

            this.Invalidate();
        }

        /// <summary>
        /// Called when the Image menu item is clicked.  Saves an image as a BMP, JPG, PNG, or TIF.
        /// </summary>
        /// <param name="sender">The RenderControl.</param>
        /// <param name="e">The EventArgs.</param>
        private void menuItemSaveAsImage_Click(object sender, System.EventArgs e)
        {
            if (this.oPrimeContainers != null)
            {
                // Images are always exported at 256x256 pixels, whatever the control's size.
                Bitmap bmpImage = new Bitmap(256, 256);
                string currentDirectory = System.IO.Directory.GetCurrentDirectory();

                FormImageOptions dlgImage = new FormImageOptions();
                dlgImage.BlackAndWhite = this.fBlackOnWhite;
                dlgImage.DimensionLines = !this.bHideDimensions;
                dlgImage.Initialize();
                if (dlgImage.ShowDialog() == DialogResult.OK)
                {
                    SaveFileDialog saveDlg = new SaveFileDialog();
                    saveDlg.InitialDirectory = ".";
                    saveDlg.Filter = "BMP files (*.bmp)|*.bmp|JPG files (*.jpg)|*.jpg|PNG files (*.png)|*.png|TIFF files (*.tif)|*.tif|All files (*.*)|*.*";
                    saveDlg.FilterIndex = 1;
                    saveDlg.OverwritePrompt = true;

                    if (saveDlg.ShowDialog() == DialogResult.OK)
                    {
                        using (Graphics grph = Graphics.FromImage(bmpImage))
                        {
                            RenderDrawing rd = new RenderDrawing();
                            rd.RemoveLeadingSpace = this.fRemoveLeadingSpace;
                            rd.PrimeContainers = this.oPrimeContainers;
                            rd.BlackOnWhite = this.fBlackOnWhite;
                            rd.HideDimensions = !dlgImage.DimensionLines;
                            rd.HideTextPrimes = this.fHideTextPrimes;
                            rd.WireOnly = dlgImage.BlackAndWhite;
                            rd.Margin = 20;
                            rd.LayerVisibility = this.oLayers;
                            rd.DrawOnMe(grph, bmpImage.Width, bmpImage.Height, true, rd.WireOnly);


                            switch (saveDlg.FilterIndex)
                            {
                                default: break;
                                case 1:
                                    bmpImage.Save(saveDlg.FileName, System.Drawing.Imaging.ImageFormat.Bmp);
                                    break;
                                case 2:
                                    bmpImage.Save(saveDlg.FileName, System.Drawing.Imaging.ImageFormat.Jpeg);
                                    break;
                                case 3:
                                    bmpImage.Save(saveDlg.FileName, System.Drawing.Imaging.ImageFormat.Png);
                                    break;
                                case 4:
                                    bmpImage.Save(saveDlg.FileName, System.Drawing.Imaging.ImageFormat.Tiff);
                                    break;
                                case 5:
                                    bmpImage.Save(saveDlg.FileName, System.Drawing.Imaging.ImageFormat.Bmp);
                                    break;
                            }
                        }
                    }
                }

                // Restores the current directory, which the save dialog may have changed.
                System.IO.Directory.SetCurrentDirectory(currentDirectory);
            }
        }

        /// <summary>
        /// Called when the DXF menu item is clicked.  Saves a DXF representation of the window assembly to a file.
        /// </summary>
        /// <param name="sender">The RenderControl.</param>
        /// <param name="e">The EventArgs.</param>
        private void menuItemSaveAsDXF_Click(object sender, System.EventArgs e)
        {
            try
            {
                if (this.oPrimeContainers != null)
                {
                    DXFGenerationInfo oDXFGenerationParams = new DXFGenerationInfo();
                    //alert others that DXF generation is about to occur
                    if (BeforeDXFGeneration != null)
                    {
                        oDXFGenerationParams.PrimeContainers = this.oPrimeContainers;
                        oDXFGenerationParams.VisibilityLayers = this.oLayers;
                        BeforeDXFGeneration(oDXFGenerationParams);
                    }

                    // A BeforeDXFGeneration subscriber can do its own export and set
                    // SkipStandardDXFGeneration. AfterDXFGeneration is raised either way.
                    if (!oDXFGenerationParams.SkipStandardDXFGeneration)
                    {
                        string currentDirectory = System.IO.Directory.GetCurrentDirectory();
                        SaveFileDialog saveDlg = new SaveFileDialog();
                        saveDlg.InitialDirectory = ".";
                        saveDlg.Filter = "DXF files (*.dxf)|*.dxf|All files (*.*)|*.*";
                        saveDlg.FilterIndex = 1;
                        saveDlg.OverwritePrompt = true;
                        if (saveDlg.ShowDialog() == DialogResult.OK)
                        {
                            if (bUseVD)
                            {
                                RenderDXF dxfGenerator = new RenderDXF(this.oPrimeContainers);
                                dxfGenerator.PCasLayer = this.bPCasLayer;
                                dxfGenerator.DrawVdDXF(saveDlg.FileName, this.oLayers);
                            }
                            else
                            {
                                System.IO.Stream sw = null;
                                if ((sw = saveDlg.OpenFile()) != null)
                                {
                                    RenderDXF dxfGenerator = new RenderDXF(this.oPrimeContainers);
                                    dxfGenerator.SaveLayerInfo = this.bExportDXFLayerInfo;
                                    dxfGenerator.ExportDimensionLine = this.bExportDimensionLine;
                                    dxfGenerator.PCasLayer = this.bPCasLayer;
                                    dxfGenerator.ExportPolylineAsLineArcs = this.bExportPolylineAsLineArcs;
                                    bool bVisible = true;

                                    // Visibility is passed to the exporter only when some layer is
                                    // hidden.
                                    for (int iA = 0; iA < this.oLayers.Count; iA++)
                                    {
                                        if (!((LayerTag)oLayers[iA]).fVisible) { bVisible = false; break; }
                                    }

                                    string sValue = "";
                                    if (bVisible)
                                    {
                                        sValue = dxfGenerator.DrawPrimesDXF();
                                    }
                                    else
                                    {
                                        sValue = dxfGenerator.DrawPrimesDXF(this.oLayers);
                                    }

                                    System.IO.StreamWriter oStreamWriter = new System.IO.StreamWriter(sw);

                                    oStreamWriter.Write(sValue);
                                    oStreamWriter.Close();
                                    sw.Close();
                                }
                            }
                        }
                        // The save dialog can change the process's current directory, and relative
                        // paths such as the Images folder depend on it, so it is restored.
                        System.IO.Directory.SetCurrentDirectory(currentDirectory);
                    }

                    //alert others generation is complete
                    if (AfterDXFGeneration != null)
                    {
                        AfterDXFGeneration(oDXFGenerationParams);
                    }
                }
            }
            catch
            {
                MessageBox.Show(RenderControlResources.Strings.ErrorSavingDXFFileCheckIfTheFileIsCurrentlyOpened);
            }
        }

        /// <summary>
        /// Called when the Smoothing context menu item is clicked.
        /// </summary>
        /// <param name="sender">The RenderControl.</param>
        /// <param name="e">The EventArgs.</param>
        private void menuItemSmoothing_Click(object sender, System.EventArgs e)
        {
            this.fUseSmoothing = !this.fUseSmoothing;
            this.menuItemSmoothing.Checked = this.fUseSmoothing;
            this.Invalidate();
        }
        private bool IsRotationAllowed()
        {
            bool fRotationAllowed = false;

            if (m_bAllowRotation && this.oPrimeContainers != null)
            {
                fRotationAllowed = true;
                // Rotation is offered only if every loaded container allows it.
                foreach (Primes.PrimeContainer oPC in this.PrimeContainers)
                    fRotationAllowed = fRotationAllowed && oPC.AllowRotation;
            }
            return fRotationAllowed;
        }
        /// <summary>
        /// Calculates the valid rotation angles based on all primes being loaded into the 
        /// rendercontrol.  Each prime container will "vote" on validity.
        /// </summary>
        /// <returns></returns>
        private ArrayList CalculateValidRotationAngles()
        {
            ArrayList alValidAngles = new ArrayList();

            if (this.oPrimeContainers != null)
                foreach (Primes.PrimeContainer oPC in PrimeContainers)
                {
                    foreach (float fAngle in oPC.ValidRotationAngles)
                    {
                        if (!alValidAngles.Contains(fAngle))
                            alValidAngles.Add(fAngle);
                    }
                }

            // The angles are merged without duplicates and sorted ascending for the dialog.
            alValidAngles.Sort();
            return alValidAngles;
        }

        /// <summary>
        /// Called when the Rotate context menu item is clicked.  Rotates the current window the 
        /// specified amount.
        /// </summary>
        /// <param name="sender">The RenderControl.</param>
        /// <param name="e">The EventArgs.</param>
        private void menuItemRotate_Click(object sender, System.EventArgs e)
        {
            //show user GUI
            FormRotationAngle objRot = new FormRotationAngle();
            objRot.ValidRotationAngles = CalculateValidRotationAngles();
            objRot.RotationAngle = this.m_fRotationAngle;
            objRot.ShowDialog(this);

            //if user pressed OK
            if (objRot.DialogResult == DialogResult.OK)
            {
                float fNewRotationAngle = objRot.RotationAngle;

                SetRotationAngle(fNewRotationAngle);

                //update on form
                if (OnImageRotation != null)
                    OnImageRotation(fNewRotationAngle);
            }
        }

        /// <summary>
        /// Resets the image to its original size and position.
        /// </summary>
        public void ResetImage()
        {
            this.Zoom = 1;
            this.OffsetX = 0;
            this.OffsetY = 0;
            m_oPointMouseDown = new Point(0, 0);
            m_oPointMouseUp = new Point(0, 0);
        }

        /// <summary>
        /// Called when the Reset context menu item is clicked.  
        /// </summary>
        /// <param name="sender">The RenderControl.</param>
        /// <param name="e">The EventArgs.</param>
        private void menuItemReset_Click(object sender, System.EventArgs e)
        {
            ResetImage();
        }

        /// <summary>
        /// Called when the Up button is clicked. Moves image up.
        /// </summary>
        /// <param name="sender">The RenderControl.</param>
        /// <param name="e">The EventArgs.</param>
        private void btnUp_Click(object sender, EventArgs e)
        {
            this.OffsetY += 10;
        }

        /// <summary>
        /// Called when the Left button is clicked. Moves image left.
        /// </summary>
        /// <param name="sender">The RenderControl.</param>
        /// <param name="e">The EventArgs.</param>
        private void btnLeft_Click(object sender, EventArgs e)
        {
            this.OffsetX -= 10;
        }

        /// <summary>
        /// Called when the Right button is clicked. Moves image right.
        /// </summary>
        /// <param name="sender">The RenderControl.</param>
        /// <param name="e">The EventArgs.</param>
        private void btnRight_Click(object sender, EventArgs e)
        {
            this.OffsetX += 10;
        }

        /// <summary>
        /// Called when the Down button is clicked. Moves image down.
        /// </summary>
        /// <param name="sender">The RenderControl.</param>
        /// <param name="e">The EventArgs.</param>
        private void btnDown_Click(object sender, EventArgs e)
        {
            this.OffsetY -= 10;
        }

        /// <summary>
        /// Called when the ZoomIn button is clicked. Zooms in on the image.
        /// </summary>
        /// <param name="sender">The RenderControl.</param>
        /// <param name="e">The EventArgs.</param>
        private void btnZoomIn_Click(object sender, EventArgs e)
        {
            if (bMouseZoom)
                ZoomHelper(1.15, this.Width / 2, this.Height / 2);
            else
                Zoom *= 1.05;
        }

        /// <summary>
        /// Called when the ZoomOut button is clicked. Zooms out on the image.
        /// </summary>
        /// <param name="sender">The RenderControl.</param>
        /// <param name="e">The EventArgs.</param>
        private void btnZoomOut_Click(object sender, EventArgs e)
        {
            if (bMouseZoom)
                ZoomHelper(0.85, this.Width / 2, this.Height / 2);
            else
            {
                Zoom *= 0.95;
                //check for min zoom
                if (Zoom < 0.4)
                    Zoom = 0.4;
            }
        }

        /// <summary>
        /// Called when the Reset button is clicked.  Resets the image to its original position.
        /// </summary>
        /// <param name="sender">The RenderControl.</param>
        /// <param name="e">The EventArgs.</param>
        private void btnReset_Click(object sender, EventArgs e)
        {
            ResetImage();
        }

        /// <summary>
        /// Called when the Zoom menu item is clicked.  Toggles zoom mode on or off.
        /// </summary>
        /// <param name="sender">The RenderControl.</param>
        /// <param name="e">The EventArgs.</param>
        private void menuItemZoom_Click(object sender, EventArgs e)
        {
            bZoom = !bZoom;
            menuItemZoom.Checked = bZoom;
            menuItemReset.Visible = bZoom;
            btnUp.Visible = bZoom;
            btnLeft.Visible = bZoom;
            btnRight.Visible = bZoom;
            btnDown.Visible = bZoom;
            btnReset.Visible = bZoom;
            btnZoomIn.Visible = bZoom;
            btnZoomOut.Visible = bZoom;
        }

        public bool PreFilterMessage(ref Message m)
        {
            // This is the best palce where we can intercept the Keydown event
            if (bZoom)
            {
                if ((System.Windows.Forms.Control.ModifierKeys & System.Windows.Forms.Keys.Shift) != 0)
                {
                    // The low word of WParam holds the virtual key code. Keys act only in zoom
                    // mode with Shift held.
                    Keys KeyCode = (Keys)((int)(m.WParam.ToInt64() & 0xFFFF));
                    if (m.Msg == WM_KEYDOWN && KeyCode == System.Windows.Forms.Keys.Subtract)
                    {
                        if (bMouseZoom)
                            ZoomHelper(0.85, this.Width / 2, this.Height / 2);
                        else
                        {
                            Zoom *= 0.95;
                            if (Zoom < 0.5)
                                Zoom = 0.5;
                        }
                    }
                    else if (m.Msg == WM_KEYDOWN && KeyCode == System.Windows.Forms.Keys.Add)
                    {
                        if (bMouseZoom)
                            ZoomHelper(1.15, this.Width / 2, this.Height / 2);
                        else
                            Zoom *= 1.05;
                    }
                    else if (m.Msg == WM_KEYDOWN && KeyCode == System.Windows.Forms.Keys.Up)
                    {
                        OffsetY += 5;
                    }
                    else if (m.Msg == WM_KEYDOWN && KeyCode == System.Windows.Forms.Keys.Down)
                    {
                        OffsetY -= 5;
                    }
                    else if (m.Msg == WM_KEYDOWN && KeyCode == System.Windows.Forms.Keys.Left)
                    {
                        OffsetX -= 5;
                    }
                    else if (m.Msg == WM_KEYDOWN && KeyCode == System.Windows.Forms.Keys.Right)
                    {
                        OffsetX += 5;
                    }
                }
            }
            // Returning false lets every message continue to its normal target.
            return false;
        }
        private void ZoomHelper(double dZoomMultiplier, float X, float Y)
        {
            RenderParams rp = m_oRenderParams;
            // Captures the drawing position under the cursor before the zoom changes, so the
            // offsets can then be shifted to keep that point under the cursor afterwards.
            float oldX = (X - rp.MarginPixelsSide) / rp.PixelsPerUnitOfMeasurment;
            float oldY = -(Y - rp.TotalCanvasHeight + rp.MarginPixelsTop) / rp.PixelsPerUnitOfMeasurment;

            Zoom *= dZoomMultiplier;
            // Results below 0.6 snap to 0.5 and skip the offset correction, so zooming out near
            // the minimum does not keep the cursor point fixed.
            if (Zoom < 0.6)
                Zoom = 0.5;
            else
            {
                // Recomputes the scale with the new zoom so the same pixel can be mapped back to
                // drawing units at the new magnification.
                RenderParams trp = new RenderHelper().CalculateScale(this.TotalWidth, this.TotalHeight, this.Width, this.Height, Convert.ToInt32(this.Margin), this.oPointOrigin,
                            this.fBlackOnWhite, this.fWireOnly, this.menuItemSmoothing.Checked, this.m_dZoom, this.m_dOffsetX, this.m_dOffsetY);

                UpdateMouserealPos(trp, X, Y);

                // The drawing position that moved under the cursor, converted back to pixels, is
                // added to the stored pan. This keeps the point under the cursor fixed while
                // zooming.
                OffsetX = m_oPointMouseUp.X + (m_oPointMouseReal.X - oldX) * trp.PixelsPerUnitOfMeasurment;
                OffsetY = m_oPointMouseUp.Y - ((-1 * (m_oPointMouseReal.Y - oldY)) * trp.PixelsPerUnitOfMeasurment);
                // The new offsets become the pan base that the next middle-button drag builds on.
                // Without this, the next drag would jump back to the pre-zoom pan.
                m_oPointMouseUp.X = (int)OffsetX;
                m_oPointMouseUp.Y = (int)OffsetY;
            }
        }
        #endregion

        #region Custom Region
        private void CustomMenuItem_Click(object sender, EventArgs e)
        {
            MenuItem sender_CustomMenuItem = (sender as MenuItem);
            if ((sender_CustomMenuItem != null) && (sender_CustomMenuItem.Tag != null))
                OnCustomMenuItemClicked(sender_CustomMenuItem.Tag as RenderControlCustomMenuItem);
        }
        #endregion

        #region Event Handler Raisers
        /// <summary>
        /// Raises the CustomMenuItemsReloaded event.
        /// </summary>
        protected virtual void OnCustomMenuItemsReloaded()
        {
            if (CustomMenuItemsReloaded != null)
                CustomMenuItemsReloaded(this, new EventArgs());
        }

        /// <summary>
        /// Raises the CustomMenuItemClicked event.
        /// </summary>
        /// <param name="CustomMenuItem">The clicked menu item.</param>
        protected virtual void OnCustomMenuItemClicked(RenderControlCustomMenuItem CustomMenuItem)
        {
            if (CustomMenuItemClicked != null)
                CustomMenuItemClicked(this, new CustomMenuItemClickedEventArgs(CustomMenuItem));
        }

        protected virtual void OnGrilleCopyMirrorOptionVisibilityChanged()
        {
            if (GrilleCopyMirrorOptionVisibilityChanged != null)
                GrilleCopyMirrorOptionVisibilityChanged(this, new EventArgs());
        }
        #endregion
    }
}
