/*
 * Draws lists of prime containers onto a GDI+ Graphics. ProcessPrimeContainers measures the
 * containers and collects their layer names, and RenderHelper.CalculateScale turns that extent
 * into a RenderParams. DrawOnMe then clears the canvas, turns it about the drawing's centre when
 * needed, and hands over to the static DrawMe. DrawMe packs its per-call settings into a DrawPass
 * that the recursive DrawContainer carries through containers, layers, nested containers and
 * children. It fills glass layers first and then draws each prime in a colour chosen from hot
 * state, colour mode and opacity. The instance properties are read on each call, so they must be
 * set before drawing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using ZALDETIA.Controls.RenderControl.Primes;

namespace ZALDETIA.Controls.RenderControl
{
    /// <summary>
    /// Draws prime containers onto a Graphics: the RenderControl's painting, image export and any caller
    /// that needs a drawing without a control.
    /// </summary>
    public class RenderDrawing
    {
        /// <summary>
        /// Starts with no hidden layers, a 10-pixel margin and no zoom. PrimeContainers stays null
        /// until set, and the drawing code then behaves as for an empty list.
        /// </summary>
        public RenderDrawing()
        {
            LayerVisibility = new ArrayList();
            Margin = 10;
            Zoom = 1;
        }

        #region Properties

        /// <summary>
        /// The prime containers to draw.
        /// </summary>
        public ArrayList PrimeContainers { get; set; }

        /// <summary>
        /// LayerTag settings; layers named here as not visible are not drawn.
        /// </summary>
        public ArrayList LayerVisibility { get; set; }

        public bool BlackOnWhite { get; set; }
        /// <summary>
        /// Hides dimension lines both from the measured extent and from what is drawn.
        /// </summary>
        public bool HideDimensions { get; set; }
        /// <summary>
        /// Hides text primes both from the measured extent and from what is drawn.
        /// </summary>
        public bool HideTextPrimes { get; set; }
        public bool WireOnly { get; set; }
        /// <summary>
        /// When set, the fitted extent starts at the drawing's own lower left corner instead of
        /// reaching back to (0, 0); see ProcessPrimeContainers.
        /// </summary>
        public bool RemoveLeadingSpace { get; set; }
        /// <summary>
        /// Blank pixels kept on each side when fitting, and again when shrinking a turned drawing.
        /// </summary>
        public int Margin { get; set; }
        /// <summary>
        /// Multiplies the fitted scale about the canvas centre: 1 fits the whole drawing inside the
        /// margins, 2 shows it twice as large.
        /// </summary>
        public double Zoom { get; set; }
        /// <summary>
        /// Pixel shifts added to the centred position. OffsetX moves the drawing right; OffsetY is
        /// added to the bottom margin, so a positive value moves it up.
        /// </summary>
        public double OffsetX { get; set; }
        public double OffsetY { get; set; }

        #endregion

        #region Drawing

        /// <summary>
        /// Draws the prime containers scaled to fit Width x Height, on white when BlackOnWhite is set and on
        /// black otherwise.
        /// </summary>
        public void DrawOnMe(Graphics g, int Width, int Height, bool BlackOnWhite, bool WireOnly)
        {
            float fWidth, fHeight;
            PointF oOrigin;
            ArrayList alLayers;
            // Only the extent and origin are used; the returned list and layer tags are dropped.
            // With ZeroStartPoint true and RemoveLeadingSpace off, limits X 5..25, Y 3..13 give
            // origin (0, 0) and a 25 x 13 extent. With RemoveLeadingSpace on, they give origin (5,
            // 3) and 20 x 10.
            ProcessPrimeContainers(PrimeContainers, false, true, HideDimensions, HideTextPrimes, false, RemoveLeadingSpace,
                out fWidth, out fHeight, out oOrigin, out alLayers);
            // Smoothing is always on for this overload.
            RenderParams rp = new RenderHelper().CalculateScale(fWidth, fHeight, Width, Height, Margin, oOrigin, BlackOnWhite, WireOnly, true, Zoom, OffsetX, OffsetY);
            // The background follows the colour mode here; callers of the other overload choose it
            // themselves.
            rp.BackgroundColor = BlackOnWhite ? Color.White : Color.Black;
            DrawOnMe(g, Width, Height, BlackOnWhite, WireOnly, rp.BackgroundColor, null, rp);
        }

        /// <summary>
        /// Clears to BackgroundColor and draws the prime containers with the scale of rp. When every
        /// container is turned by the same angle, the drawing is turned clockwise by it about its centre and
        /// shrunk where needed to stay on the canvas.
        /// </summary>
        public void DrawOnMe(Graphics g, int Width, int Height, bool BlackOnWhite, bool WireOnly, Color BackgroundColor, List<Guid> HotIDs, RenderParams rp)
        {
            // AsList keeps the caller's list when it already is a PrimeContainerList; otherwise it
            // copies only the PrimeContainer items.
            PrimeContainerList oPCs = AsList(PrimeContainers);
            g.Clear(BackgroundColor);
            // The colour mode and wire-only flag passed in replace whatever rp carried, because
            // DrawMe, FillGlass and GetDrawColor read them from rp.
            rp.BlackOnWhite = BlackOnWhite;
            rp.WireOnly = WireOnly;

            // The transforms below are undone by the Restore at the end, so the caller's Graphics
            // keeps its transform.
            GraphicsState oState = g.Save();
            float fAngle = 0f;
            // The drawing is turned only when all containers share one non-zero angle; mixed
            // angles draw everything unturned.
            if (CalculateRotationAngle(oPCs, ref fAngle))
            {
                // The centre of the visible extent, mapped to pixels, is the pivot of the turn.
                RectangleF oLimits = GetLimits(oPCs, HideDimensions, HideTextPrimes);
                PointF oCenter = rp.ToScreen(oLimits.X + oLimits.Width / 2f, oLimits.Y + oLimits.Height / 2f);
                double dRad = fAngle * Math.PI / 180.0;
                float fW = oLimits.Width * rp.PixelsPerUnitOfMeasurment, fH = oLimits.Height * rp.PixelsPerUnitOfMeasurment;
                // Pixel size of the bounding box of the turned extent. For example, 200 x 100
                // pixels at 45 degrees gives 141.4 + 70.7 = 212.1 each way.
                float fTurnedW = (float)(Math.Abs(fW * Math.Cos(dRad)) + Math.Abs(fH * Math.Sin(dRad)));
                float fTurnedH = (float)(Math.Abs(fW * Math.Sin(dRad)) + Math.Abs(fH * Math.Cos(dRad)));
                // Factor that fits the turned box inside the margins and never enlarges. With that
                // 212.1 box, a 200 x 200 canvas and margin 10, 180 / 212.1 gives about 0.85. A
                // side of zero counts as ratio 1.
                float fShrink = Math.Min(1f, Math.Min(fTurnedW > 0 ? (Width - 2f * Margin) / fTurnedW : 1f, fTurnedH > 0 ? (Height - 2f * Margin) / fTurnedH : 1f));
                // GDI+ prepends each transform, so a point goes through them in reverse order. It
                // is moved so the pivot is at 0, scaled, turned clockwise by fAngle, then moved
                // back.
                g.TranslateTransform(oCenter.X, oCenter.Y);
                g.RotateTransform(fAngle);
                // A margin wider than half the canvas makes fShrink zero or negative, and scaling
                // is then skipped.
                if (fShrink > 0)
                    g.ScaleTransform(fShrink, fShrink);
                g.TranslateTransform(-oCenter.X, -oCenter.Y);
            }

            LayerContainer oHotLayer;
            // Hot layer selection is off here, so the hot layer output is not used.
            DrawMe(g, oPCs, LayerVisibility, rp, HotIDs ?? new List<Guid>(), out oHotLayer, false, HideTextPrimes, HideDimensions, false, null);
            g.Restore(oState);
        }

        /// <summary>
        /// Draws the prime containers with the scale and colours of rp. Containers and layers whose IDs are
        /// in HotIDs (layers only when HotLayerSelectable is set), and the layers of HotLayers, are drawn in
        /// the hot colour; while anything is hot the rest is drawn with the not-hot opacity. HotLayer is set
        /// to the first layer made hot by its own ID.
        /// </summary>
        public static void DrawMe(Graphics g, PrimeContainerList PrimeContainers, ArrayList LayerVisibility, RenderParams rp, List<Guid> HotIDs, out LayerContainer HotLayer,
            bool HotLayerSelectable, bool HideTextPrimes, bool HideDimensions, bool MultiSelect, ArrayList HotLayers)
        {
            // DrawPass carries the settings, and the hot layer found, through the recursion as a
            // single argument.
            DrawPass oPass = new DrawPass();
            oPass.Graphics = g;
            oPass.Params = rp;
            oPass.LayerVisibility = LayerVisibility ?? new ArrayList();
            oPass.HotIDs = HotIDs ?? new List<Guid>();
            oPass.HotLayerSelectable = HotLayerSelectable;
            oPass.HideTextPrimes = HideTextPrimes;
            oPass.HideDimensions = HideDimensions;
            // without multi-select only the first hot layer of the list counts
            oPass.HotLayers = new ArrayList();
            if (HotLayers != null)
            {
                foreach (object oLayer in HotLayers)
                {
                    oPass.HotLayers.Add(oLayer);
                    if (!MultiSelect)
                        break;
                }
            }
            // IDs equal to Guid.Empty do not count, so a list of only empty IDs draws everything
            // at full opacity. AnyHot only records that something was asked to be hot; it does not
            // check that any drawn item matches.
            oPass.AnyHot = oPass.HotLayers.Count > 0 || oPass.HotIDs.Exists(delegate (Guid id) { return id != Guid.Empty; });

            g.SmoothingMode = rp.Smoothing ? SmoothingMode.AntiAlias : SmoothingMode.None;
            if (PrimeContainers != null)
            {
                // The foreach casts every entry to PrimeContainer.
                foreach (PrimeContainer oPC in PrimeContainers)
                    DrawContainer(oPass, oPC, false);
            }
            // Stays null when HotLayerSelectable is off or no layer ID is in HotIDs.
            HotLayer = oPass.HotLayer;
        }

        /// <summary>
        /// State of one DrawMe call, shared by every DrawContainer step; only HotLayer is written
        /// during the walk.
        /// </summary>
        private class DrawPass
        {
            public Graphics Graphics;
            public RenderParams Params;
            public ArrayList LayerVisibility;
            public List<Guid> HotIDs;
            public ArrayList HotLayers;
            public bool HotLayerSelectable, HideTextPrimes, HideDimensions, AnyHot;
            public LayerContainer HotLayer;
        }

        private static void DrawContainer(DrawPass Pass, PrimeContainer PC, bool ParentHot)
        {
            // Hot state flows downward: a hot parent makes this container and everything in it
            // hot.
            bool bHot = ParentHot || Pass.HotIDs.Contains(PC.ID);
            foreach (LayerContainer oLC in PC.oLayers)
            {
                // A hidden layer skips its primes and also the containers nested in it.
                if (!IsLayerVisible(Pass.LayerVisibility, oLC.sLayerName))
                    continue;

                // A layer is hot when its container is, or when it is in HotLayers. Its own ID
                // counts only when HotLayerSelectable is set.
                bool bLayerHot = bHot || Pass.HotLayers.Contains(oLC);
                if (Pass.HotLayerSelectable && Pass.HotIDs.Contains(oLC.oLayerID))
                {
                    bLayerHot = true;
                    // Only the first matching layer in drawing order is reported.
                    if (Pass.HotLayer == null)
                        Pass.HotLayer = oLC;
                }

                // Glass is filled before the layer's primes, so lines are drawn over the fill;
                // wire-only views skip fills.
                if (!Pass.Params.WireOnly && RenderControl.IsGlassLayer(oLC))
                    FillGlass(Pass, oLC, bLayerHot);

                foreach (object oPrime in oLC.oPrimes)
                {
                    if (oPrime is PrimeContainer)
                    {
                        // Nested containers inherit the layer's hot state, which may be hotter
                        // than the container's.
                        DrawContainer(Pass, (PrimeContainer)oPrime, bLayerHot);
                        continue;
                    }
                    // Hidden text and dimension primes are skipped, and any item that is not
                    // IDrawItems is passed over too.
                    if ((Pass.HideTextPrimes && oPrime is DrawText) || (Pass.HideDimensions && oPrime is DrawDimensionLine))
                        continue;
                    IDrawItems oItem = oPrime as IDrawItems;
                    if (oItem != null)
                        oItem.Draw(Pass.Graphics, Pass.Params, GetDrawColor(Pass, GetPrimeColor(oPrime), bLayerHot));
                }
            }
            // Children are drawn after all layers and inherit the container's hot state, not a
            // layer's.
            foreach (PrimeContainer oChild in PC.Children)
                DrawContainer(Pass, oChild, bHot);
        }

        private static void FillGlass(DrawPass Pass, LayerContainer LC, bool Hot)
        {
            RenderParams rp = Pass.Params;
            // Nothing is filled when fills are off, unless the layer is hot and hot fills are on.
            if (rp.WindowFillOption == WindowFillOptions.None && !(Hot && rp.WindowFillWithHotColor))
                return;
            // The outline needs at least three points to enclose an area.
            PointF[] oOutline = PrimeHelper.GetOutline(LC.oPrimes, 0.01f);
            if (oOutline.Length < 3)
                return;
            // Points are mapped to pixels in place.
            for (int i = 0; i < oOutline.Length; i++)
                oOutline[i] = rp.ToScreen(oOutline[i].X, oOutline[i].Y);

            RectangleF oBounds = PrimeHelper.RecalculateLimitsPrimes(LC.oPrimes);
            // Drawing Y grows upward. So the largest Y of the bounds (RectangleF.Bottom) maps to
            // the highest pixel, oTop, and the smallest to oBottom.
            PointF oTop = rp.ToScreen(oBounds.Left, oBounds.Bottom), oBottom = rp.ToScreen(oBounds.Left, oBounds.Top);
            // While anything is hot, non-hot glass fades to NotHotOpacity.
            byte bAlpha = (Pass.AnyHot && !Hot) ? rp.NotHotOpacity : (byte)255;
            Brush oBrush;
            // The hot colour wins. Otherwise, a layer taller than 1 pixel gets a vertical
            // gradient: inner colour at the top to outer colour at the bottom, reaching 1 pixel
            // past each end. Anything else, Solid included, gets the plain inner colour.
            if (Hot && rp.WindowFillWithHotColor)
                oBrush = new SolidBrush(Color.FromArgb(bAlpha, rp.HotColor));
            else if (rp.WindowFillOption == WindowFillOptions.LinearGradient && oBottom.Y - oTop.Y > 1)
                oBrush = new LinearGradientBrush(new PointF(oTop.X, oTop.Y - 1), new PointF(oTop.X, oBottom.Y + 1),
                    Color.FromArgb(bAlpha, rp.WindowFillInnerColor), Color.FromArgb(bAlpha, rp.WindowFillOuterColor));
            else
                oBrush = new SolidBrush(Color.FromArgb(bAlpha, rp.WindowFillInnerColor));
            // using disposes whichever brush was made, after the fill.
            using (oBrush)
                Pass.Graphics.FillPolygon(oBrush, oOutline);
        }

        /// <summary>
        /// Unknown prime types report white, which GetDrawColor then treats like a white line.
        /// </summary>
        private static Color GetPrimeColor(object Prime)
        {
            if (Prime is DrawLine) return ((DrawLine)Prime).LineColor;
            if (Prime is DrawArc) return ((DrawArc)Prime).LineColor;
            if (Prime is DrawText) return ((DrawText)Prime).FontColor;
            if (Prime is DrawDimensionLine) return ((DrawDimensionLine)Prime).LineColor;
            return Color.White;
        }

        private static Color GetDrawColor(DrawPass Pass, Color PrimeColor, bool Hot)
        {
            RenderParams rp = Pass.Params;
            // Hot primes use the hot colour at full opacity.
            if (Hot)
                return rp.HotColor;
            Color oColor = PrimeColor;
            // Black-on-white forces black. Otherwise pure white becomes LineColorInsteadOfWhite.
            // The test uses ToArgb because Color equality also compares names, so Color.White and
            // an unnamed white would differ.
            if (rp.BlackOnWhite)
                oColor = Color.Black;
            else if (oColor.ToArgb() == Color.White.ToArgb())
                oColor = rp.LineColorInsteadOfWhite;
            // NotHotOpacity replaces the colour's alpha; it does not multiply it.
            return Pass.AnyHot ? Color.FromArgb(rp.NotHotOpacity, oColor) : oColor;
        }

        private static bool IsLayerVisible(ArrayList LayerVisibility, string LayerName)
        {
            // The first tag with the name decides, and a layer with no tag is visible. The foreach
            // casts every entry to LayerTag.
            foreach (LayerTag oTag in LayerVisibility)
                if (oTag.sName == LayerName)
                    return oTag.fVisible;
            return true;
        }

        #endregion

        #region Preparing

        /// <summary>
        /// Takes the prime containers of a list (copies of them when CopyPrimeContainers is set) and works out
        /// the extent of the drawing: Origin is its lower left corner, or (0, 0) when ZeroStartPoint is set
        /// and the drawing lies right of and above it, unless RemoveLeadingSpace is set. Hidden dimensions and
        /// texts do not count. Layers gets one visible LayerTag per layer name. With SkipEmptyContainers set,
        /// containers with nothing to draw are left out.
        /// </summary>
        public static PrimeContainerList ProcessPrimeContainers(ArrayList PrimeContainers, bool CopyPrimeContainers, bool ZeroStartPoint, bool HideDimensions, bool HideTextPrimes,
            bool SkipEmptyContainers, bool RemoveLeadingSpace, out float TotalWidth, out float TotalHeight, out PointF Origin, out ArrayList Layers)
        {
            PrimeContainerList oResult = new PrimeContainerList();
            Layers = new ArrayList();
            List<string> lLayerNames = new List<string>();

            if (PrimeContainers != null)
            {
                // Entries that are not PrimeContainer are dropped.
                foreach (object oItem in PrimeContainers)
                {
                    PrimeContainer oPC = oItem as PrimeContainer;
                    if (oPC == null)
                        continue;
                    // IsEmpty means zero or negative width or height, so a container holding one
                    // horizontal line also counts as empty here.
                    if (SkipEmptyContainers && oPC.GetLimits(HideDimensions, HideTextPrimes).IsEmpty)
                        continue;
                    // Layer names are read from the original container either way.
                    oResult.Add(CopyPrimeContainers ? oPC.SmartClone() : oPC);
                    AddLayerNames(oPC, lLayerNames);
                }
            }
            // Names keep the order in which they were first met, and each tag starts visible.
            foreach (string sName in lLayerNames)
                Layers.Add(new LayerTag(sName, true));

            // fBottom takes RectangleF.Top, the smallest Y, which is the bottom in drawing
            // coordinates.
            RectangleF oLimits = GetLimits(oResult, HideDimensions, HideTextPrimes);
            float fLeft = oLimits.Left, fBottom = oLimits.Top;
            // A drawing reaching below or left of 0 keeps its real minimum: limits X -4..6 give
            // origin X -4 and width 10.
            if (ZeroStartPoint && !RemoveLeadingSpace)
            {
                fLeft = Math.Min(0f, fLeft);
                fBottom = Math.Min(0f, fBottom);
            }
            Origin = new PointF(fLeft, fBottom);
            // With no containers the limits are empty, giving origin (0, 0) and zero width and
            // height.
            TotalWidth = oLimits.Right - fLeft;
            TotalHeight = oLimits.Bottom - fBottom;
            return oResult;
        }

        private static void AddLayerNames(PrimeContainer PC, List<string> Names)
        {
            // Recurses through containers nested in layers and through children, adding each name
            // once.
            foreach (LayerContainer oLC in PC.oLayers)
            {
                if (!Names.Contains(oLC.sLayerName))
                    Names.Add(oLC.sLayerName);
                foreach (object oPrime in oLC.oPrimes)
                    if (oPrime is PrimeContainer)
                        AddLayerNames((PrimeContainer)oPrime, Names);
            }
            foreach (PrimeContainer oChild in PC.Children)
                AddLayerNames(oChild, Names);
        }

        private static RectangleF GetLimits(IEnumerable PrimeContainers, bool HideDimensions, bool HideTextPrimes)
        {
            RectangleF oLimits = RectangleF.Empty;
            bool bFirst = true;
            foreach (PrimeContainer oPC in PrimeContainers)
            {
                RectangleF oRect = oPC.GetLimits(HideDimensions, HideTextPrimes);
                // Only rectangles of zero size at (0, 0) are skipped; a flat rectangle elsewhere
                // still joins the union.
                if (oRect.IsEmpty && oRect.Location.IsEmpty)
                    continue;
                // The first kept rectangle seeds the union, so the empty start never pulls the
                // limits to (0, 0).
                oLimits = bFirst ? oRect : RectangleF.Union(oLimits, oRect);
                bFirst = false;
            }
            return oLimits;
        }

        /// <summary>
        /// True when every container is turned by the same angle and that angle is not 0; Angle is then set to
        /// it, otherwise to 0.
        /// </summary>
        public static bool CalculateRotationAngle(PrimeContainerList PrimeContainers, ref float Angle)
        {
            Angle = 0f;
            if (PrimeContainers == null || PrimeContainers.Count == 0)
                return false;
            // Angles are compared with exact float equality, so 90 and 90.0001 count as different
            // and stop the turn.
            float fAngle = ((PrimeContainer)PrimeContainers[0]).RotationAngle;
            foreach (PrimeContainer oPC in PrimeContainers)
                if (oPC.RotationAngle != fAngle)
                    return false;
            if (fAngle == 0f)
                return false;
            Angle = fAngle;
            return true;
        }

        private static PrimeContainerList AsList(ArrayList PrimeContainers)
        {
            // A list that already has the right type is returned as the same instance, not a copy.
            PrimeContainerList oList = PrimeContainers as PrimeContainerList;
            if (oList == null)
            {
                oList = new PrimeContainerList();
                if (PrimeContainers != null)
                    foreach (object oItem in PrimeContainers)
                        if (oItem is PrimeContainer)
                            oList.Add(oItem);
            }
            return oList;
        }

        #endregion
    }
}
