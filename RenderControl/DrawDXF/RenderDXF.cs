/*
 * Turns prime containers into ASCII DXF text and reads ASCII DXF text back into one prime
 * container. Writing walks every container, its layers' primes, nested containers and children
 * recursively, puts the entity groups in one buffer and records each written layer's first colour.
 * It then wraps that buffer in a HEADER section, an optional LAYER table and the ENTITIES section.
 * Reading splits the input into (code, value) groups, finds the ENTITIES section and turns LINE,
 * POLYLINE, LWPOLYLINE and TEXT entities into DrawLine and DrawText primes, on layers made when
 * first used. The option properties are read while entities are written, so set them before
 * exporting.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Text;
using ZALDETIA.Controls.RenderControl.Primes;

namespace ZALDETIA.Controls.RenderControl.DrawDXF
{
    /// <summary>
    /// Writes prime containers as an ASCII DXF drawing (AutoCAD R12): lines, arcs, texts and dimension lines,
    /// each on the DXF layer of its layer name (or of its prime container's ID with PCasLayer).
    /// </summary>
    public class RenderDXF
    {
        /// <summary>
        /// The containers to write; this field is never null after construction. Items in it that
        /// are not PrimeContainer are skipped by DrawPrimesDXF.
        /// </summary>
        private readonly ArrayList m_alPrimeContainers;

        public RenderDXF() : this(new PrimeContainerList())
        {
        }

        public RenderDXF(ArrayList PrimeContainers)
        {
            // A null list is replaced by an empty PrimeContainerList, so exporting then yields a
            // file with no entities.
            m_alPrimeContainers = PrimeContainers ?? new PrimeContainerList();
            // Dimension lines are exported unless the caller turns them off; the other options
            // start false.
            ExportDimensionLine = true;
        }

        /// <summary>
        /// Writes a LAYER table with every layer's colour.
        /// </summary>
        public bool SaveLayerInfo { get; set; }

        /// <summary>
        /// When false, WritePrime writes nothing for a DrawDimensionLine, neither its line nor its
        /// text.
        /// </summary>
        public bool ExportDimensionLine { get; set; }

        /// <summary>
        /// Puts each entity on a layer named after its prime container's ID instead of its layer name.
        /// </summary>
        public bool PCasLayer { get; set; }

        /// <summary>
        /// Writes lines and arcs as LINE and ARC entities; otherwise each is written as a POLYLINE (arcs with
        /// a bulge).
        /// </summary>
        public bool ExportPolylineAsLineArcs { get; set; }

        /// <summary>
        /// The DXF of every layer.
        /// </summary>
        public string DrawPrimesDXF()
        {
            return DrawPrimesDXF(null);
        }

        /// <summary>
        /// The DXF of the layers LayerVisibility leaves visible (every layer when it is null).
        /// </summary>
        public string DrawPrimesDXF(ArrayList LayerVisibility)
        {
            // Entities are written first into their own buffer because that pass also fills
            // oLayers, and the LAYER table placed ahead of the entities needs it.
            StringBuilder oEntities = new StringBuilder();
            Dictionary<string, Color> oLayers = new Dictionary<string, Color>();
            foreach (object oItem in m_alPrimeContainers)
            {
                PrimeContainer oPC = oItem as PrimeContainer;
                if (oPC != null)
                    WriteContainer(oEntities, oLayers, oPC, LayerVisibility);
            }

            StringBuilder oDXF = new StringBuilder();
            Group(oDXF, 0, "SECTION"); Group(oDXF, 2, "HEADER");
            Group(oDXF, 9, "$ACADVER"); Group(oDXF, 1, "AC1009");
            Group(oDXF, 0, "ENDSEC");
            if (SaveLayerInfo)
            {
                Group(oDXF, 0, "SECTION"); Group(oDXF, 2, "TABLES");
                // Group 70 of the table holds the number of layer entries that follow.
                Group(oDXF, 0, "TABLE"); Group(oDXF, 2, "LAYER"); Group(oDXF, 70, oLayers.Count.ToString(CultureInfo.InvariantCulture));
                foreach (KeyValuePair<string, Color> oLayer in oLayers)
                {
                    // Each entry gives the layer name, flags 0, the nearest colour index and a
                    // continuous line type.
                    Group(oDXF, 0, "LAYER"); Group(oDXF, 2, oLayer.Key); Group(oDXF, 70, "0");
                    Group(oDXF, 62, GetColorIndex(oLayer.Value).ToString(CultureInfo.InvariantCulture)); Group(oDXF, 6, "CONTINUOUS");
                }
                Group(oDXF, 0, "ENDTAB");
                Group(oDXF, 0, "ENDSEC");
            }
            Group(oDXF, 0, "SECTION"); Group(oDXF, 2, "ENTITIES");
            oDXF.Append(oEntities);
            Group(oDXF, 0, "ENDSEC");
            Group(oDXF, 0, "EOF");
            return oDXF.ToString();
        }

        /// <summary>
        /// The VectorDraw export: the VectorDraw engine is not part of this program, so the file is written
        /// by this DXF writer, of the layers LayerVisibility leaves visible (every layer when it is null).
        /// </summary>
        public void DrawVdDXF(string FileName, ArrayList LayerVisibility)
        {
            // Overwrites FileName if it exists; the text is the same string DrawPrimesDXF returns.
            File.WriteAllText(FileName, DrawPrimesDXF(LayerVisibility));
        }

        /// <summary>
        /// Reads an ASCII DXF drawing: its LINE entities, the segments of its POLYLINE and LWPOLYLINE entities (as
        /// lines) and its TEXT entities, into one prime container with a layer for each DXF layer. Null when the
        /// drawing has no ENTITIES section.
        /// </summary>
        public ArrayList RenderDXFDrawing(TextReader Reader)
        {
            List<KeyValuePair<int, string>> oGroups = new List<KeyValuePair<int, string>>();
            string sCode;
            // Lines are read in pairs, a group code and then its value. Reading stops at the end
            // of input, at a code with no value line after it, or at a code that is not an
            // integer, and the groups read up to there are kept.
            while ((sCode = Reader.ReadLine()) != null)
            {
                string sValue = Reader.ReadLine();
                int iCode;
                if (sValue == null || !int.TryParse(sCode.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out iCode))
                    break;
                oGroups.Add(new KeyValuePair<int, string>(iCode, sValue.Trim()));
            }

            int iStart = -1;
            // Looks for a 2/ENTITIES group right after a SECTION value. If several match, the last
            // one wins, and the entities start at the group after it.
            for (int i = 1; i < oGroups.Count; i++)
                if (oGroups[i].Key == 2 && oGroups[i].Value == "ENTITIES" && oGroups[i - 1].Value == "SECTION")
                    iStart = i + 1;
            if (iStart < 0)
                return null;

            PrimeContainer oPC = new PrimeContainer();
            Dictionary<string, LayerContainer> oLayers = new Dictionary<string, LayerContainer>();
            int iIndex = iStart;
            // Each pass handles one entity, starting at its 0 group. The inner loops always
            // advance iIndex, so the walk ends at ENDSEC or at the end of the groups.
            while (iIndex < oGroups.Count && !(oGroups[iIndex].Key == 0 && oGroups[iIndex].Value == "ENDSEC"))
            {
                // one entity: its type group and the groups up to the next type group
                string sType = oGroups[iIndex].Value;
                List<KeyValuePair<int, string>> oEntity = new List<KeyValuePair<int, string>>();
                for (iIndex++; iIndex < oGroups.Count && oGroups[iIndex].Key != 0; iIndex++)
                    oEntity.Add(oGroups[iIndex]);

                // Types other than the four handled here are skipped together with their groups.
                // After a POLYLINE's vertices, its SEQEND group is left for the next pass, which
                // skips it as an unknown type.
                if (sType == "POLYLINE")
                {
                    // the vertices follow as VERTEX entities up to SEQEND
                    List<PointF> oVertices = new List<PointF>();
                    while (iIndex < oGroups.Count && oGroups[iIndex].Key == 0 && oGroups[iIndex].Value == "VERTEX")
                    {
                        List<KeyValuePair<int, string>> oVertex = new List<KeyValuePair<int, string>>();
                        for (iIndex++; iIndex < oGroups.Count && oGroups[iIndex].Key != 0; iIndex++)
                            oVertex.Add(oGroups[iIndex]);
                        // A vertex with no 10 or 20 group gets 0 for that coordinate.
                        oVertices.Add(new PointF(GroupNumber(oVertex, 10), GroupNumber(oVertex, 20)));
                    }
                    // Bit 1 of group 70 marks a closed polyline; a missing 70 reads as 0, so the
                    // polyline is open.
                    AddPolyline(oPC, oLayers, GroupText(oEntity, 8), oVertices, (GroupInt(oEntity, 70) & 1) == 1);
                }
                else if (sType == "LWPOLYLINE")
                {
                    List<PointF> oVertices = new List<PointF>();
                    // An LWPOLYLINE holds its vertices in the entity itself as repeated 10 and 20
                    // groups. The i-th x is paired with the i-th y, and an x or y without a
                    // partner is dropped.
                    List<float> oY = GroupNumbers(oEntity, 20);
                    List<float> oX = GroupNumbers(oEntity, 10);
                    for (int i = 0; i < oX.Count && i < oY.Count; i++)
                        oVertices.Add(new PointF(oX[i], oY[i]));
                    AddPolyline(oPC, oLayers, GroupText(oEntity, 8), oVertices, (GroupInt(oEntity, 70) & 1) == 1);
                }
                else if (sType == "LINE")
                {
                    // Imported lines get width 1 and white; no colour group of the entity is read.
                    GetLayer(oPC, oLayers, GroupText(oEntity, 8)).AddPrime(new DrawLine(GroupNumber(oEntity, 10), GroupNumber(oEntity, 20),
                        GroupNumber(oEntity, 11), GroupNumber(oEntity, 21), 1, Color.White, 0));
                }
                else if (sType == "TEXT")
                {
                    DrawText oText = new DrawText();
                    oText.X1 = GroupNumber(oEntity, 10);
                    oText.Y1 = GroupNumber(oEntity, 20);
                    oText.Size = GroupNumber(oEntity, 40);
                    oText.Angle = GroupNumber(oEntity, 50);
                    // A TEXT with no group 1 gets an empty string rather than null.
                    oText.TextToDraw = GroupText(oEntity, 1) ?? "";
                    GetLayer(oPC, oLayers, GroupText(oEntity, 8)).AddPrime(oText);
                }
            }

            ArrayList alPrimeContainers = new ArrayList();
            // Layers are made only when a prime is added, so an ENTITIES section with nothing
            // usable returns an empty list, not null.
            if (oLayers.Count > 0)
                alPrimeContainers.Add(oPC);
            return alPrimeContainers;
        }

        private static void AddPolyline(PrimeContainer PC, Dictionary<string, LayerContainer> Layers, string Layer, List<PointF> Vertices, bool Closed)
        {
            // Each pair of neighbouring vertices becomes one line, so n vertices give n-1 lines.
            // With fewer than two vertices nothing is added and no layer is made.
            for (int i = 1; i < Vertices.Count; i++)
                GetLayer(PC, Layers, Layer).AddPrime(new DrawLine(Vertices[i - 1].X, Vertices[i - 1].Y, Vertices[i].X, Vertices[i].Y, 1, Color.White, 0));
            // The last-to-first line is added only with three or more vertices, because with two
            // it would repeat the single segment.
            if (Closed && Vertices.Count > 2)
                GetLayer(PC, Layers, Layer).AddPrime(new DrawLine(Vertices[Vertices.Count - 1].X, Vertices[Vertices.Count - 1].Y, Vertices[0].X, Vertices[0].Y, 1, Color.White, 0));
        }

        private static LayerContainer GetLayer(PrimeContainer PC, Dictionary<string, LayerContainer> Layers, string Layer)
        {
            // An entity with no layer group, or an empty one, goes on layer 0, the same name
            // LayerName uses on export.
            string sLayer = string.IsNullOrEmpty(Layer) ? "0" : Layer;
            LayerContainer oLC;
            if (!Layers.TryGetValue(sLayer, out oLC))
            {
                oLC = new LayerContainer(sLayer);
                Layers.Add(sLayer, oLC);
                // A new layer is recorded both in the lookup and in the container, so each DXF
                // layer name yields one LayerContainer.
                PC.oLayers.Add(oLC);
            }
            return oLC;
        }

        /// <summary>
        /// Returns the first value with this code, or null when there is none.
        /// </summary>
        private static string GroupText(List<KeyValuePair<int, string>> Groups, int Code)
        {
            foreach (KeyValuePair<int, string> oGroup in Groups)
                if (oGroup.Key == Code)
                    return oGroup.Value;
            return null;
        }

        private static float GroupNumber(List<KeyValuePair<int, string>> Groups, int Code)
        {
            List<float> oValues = GroupNumbers(Groups, Code);
            // A missing group reads as 0. A value that is not an invariant-culture number makes
            // float.Parse throw.
            return oValues.Count > 0 ? oValues[0] : 0;
        }

        private static int GroupInt(List<KeyValuePair<int, string>> Groups, int Code)
        {
            // The cast truncates toward zero, so "1" and "1.0" both give 1.
            return (int)GroupNumber(Groups, Code);
        }

        private static List<float> GroupNumbers(List<KeyValuePair<int, string>> Groups, int Code)
        {
            List<float> oValues = new List<float>();
            foreach (KeyValuePair<int, string> oGroup in Groups)
                if (oGroup.Key == Code)
                    oValues.Add(float.Parse(oGroup.Value, NumberStyles.Float, CultureInfo.InvariantCulture));
            return oValues;
        }

        #region Entities

        private void WriteContainer(StringBuilder Out, Dictionary<string, Color> Layers, PrimeContainer PC, ArrayList LayerVisibility)
        {
            foreach (LayerContainer oLC in PC.oLayers)
            {
                // Visibility is looked up by the layer's own name, even when PCasLayer or
                // LayerName changes the name that is written.
                if (!IsLayerVisible(LayerVisibility, oLC.sLayerName))
                    continue;
                string sLayer = LayerName(PCasLayer ? PC.ID.ToString() : oLC.sLayerName);
                // Only the first colour met for a written name reaches the LAYER table. With
                // PCasLayer, every layer of one container shares the colour of its first visible
                // layer.
                if (!Layers.ContainsKey(sLayer))
                    Layers.Add(sLayer, oLC.color);
                foreach (object oPrime in oLC.oPrimes)
                {
                    // A prime that is itself a container is written with its own layers and names,
                    // not those of the current layer.
                    if (oPrime is PrimeContainer)
                        WriteContainer(Out, Layers, (PrimeContainer)oPrime, LayerVisibility);
                    else
                        WritePrime(Out, sLayer, oPrime);
                }
            }
            // Children are written after all of this container's layers, recursively to any depth.
            foreach (PrimeContainer oChild in PC.Children)
                WriteContainer(Out, Layers, oChild, LayerVisibility);
        }

        private void WritePrime(StringBuilder Out, string Layer, object Prime)
        {
            if (Prime is DrawLine)
            {
                DrawLine oLine = (DrawLine)Prime;
                if (ExportPolylineAsLineArcs)
                {
                    Entity(Out, "LINE", Layer, oLine.LineColor);
                    Point(Out, 10, oLine.X1, oLine.Y1);
                    Point(Out, 11, oLine.X2, oLine.Y2);
                }
                else
                    Polyline(Out, Layer, oLine.LineColor, oLine.X1, oLine.Y1, 0, oLine.X2, oLine.Y2);
            }
            else if (Prime is DrawArc)
            {
                DrawArc oArc = (DrawArc)Prime;
                // EndAngle is used as a signed sweep measured from StartAngleRaw.
                double dSweep = oArc.EndAngle;
                // A negative sweep starts the arc at its other end: StartAngleRaw 30 with sweep
                // -90 is written as 300 to 30, and with sweep 90 as 30 to 120. Otherwise the arc
                // becomes a two-vertex polyline with bulge tan(sweep/4), for example 1 for a
                // 180-degree sweep, and negative for negative sweeps.
                if (ExportPolylineAsLineArcs)
                {
                    // DXF arcs run counter-clockwise from the start to the end angle
                    double dFrom = dSweep >= 0 ? oArc.StartAngleRaw : oArc.StartAngleRaw + dSweep;
                    Entity(Out, "ARC", Layer, oArc.LineColor);
                    Point(Out, 10, oArc.CenterX, oArc.CenterY);
                    Group(Out, 40, Number(oArc.Radius));
                    Group(Out, 50, Number(Normalize(dFrom)));
                    Group(Out, 51, Number(Normalize(dFrom + Math.Abs(dSweep))));
                }
                else
                    Polyline(Out, Layer, oArc.LineColor, oArc.X1, oArc.Y1, Math.Tan(dSweep * Math.PI / 180.0 / 4.0), oArc.X2, oArc.Y2);
            }
            else if (Prime is DrawText)
                WriteText(Out, Layer, (DrawText)Prime);
            else if (Prime is DrawDimensionLine && ExportDimensionLine)
            {
                DrawDimensionLine oDim = (DrawDimensionLine)Prime;
                // A dimension line is always written as a plain LINE plus its text, whatever
                // ExportPolylineAsLineArcs says.
                Entity(Out, "LINE", Layer, oDim.LineColor);
                Point(Out, 10, oDim.X1, oDim.Y1);
                Point(Out, 11, oDim.X2, oDim.Y2);
                WriteText(Out, Layer, oDim.GetTextPrime());
            }
        }

        private static void WriteText(StringBuilder Out, string Layer, DrawText Text)
        {
            // Empty or null text writes no entity at all.
            if (string.IsNullOrEmpty(Text.TextToDraw))
                return;
            Entity(Out, "TEXT", Layer, Text.FontColor);
            Point(Out, 10, Text.X1, Text.Y1);
            Group(Out, 40, Number(Text.Size));
            // Line breaks become spaces because a group value must fit on one line of the file.
            Group(Out, 1, Text.TextToDraw.Replace("\r", " ").Replace("\n", " "));
            // Group 50 is written only when the angle is not zero.
            if (Text.Angle != 0)
                Group(Out, 50, Number(Text.Angle));
        }

        private static void Polyline(StringBuilder Out, string Layer, Color Color, float X1, float Y1, double Bulge, float X2, float Y2)
        {
            Entity(Out, "POLYLINE", Layer, Color);
            // Group 66 = 1 says VERTEX entities follow. The polyline's own 10 point is a zero
            // placeholder; the real points are on the two vertices.
            Group(Out, 66, "1");
            Point(Out, 10, 0, 0);
            Group(Out, 0, "VERTEX"); Group(Out, 8, Layer);
            Point(Out, 10, X1, Y1);
            // The bulge sits on the first vertex and bends the segment to the next one; a straight
            // line writes no bulge.
            if (Bulge != 0)
                Group(Out, 42, Number(Bulge));
            Group(Out, 0, "VERTEX"); Group(Out, 8, Layer);
            Point(Out, 10, X2, Y2);
            Group(Out, 0, "SEQEND"); Group(Out, 8, Layer);
        }

        private static void Entity(StringBuilder Out, string Type, string Layer, Color Color)
        {
            Group(Out, 0, Type);
            Group(Out, 8, Layer);
            // Every entity carries its layer and the nearest standard colour index.
            Group(Out, 62, GetColorIndex(Color).ToString(CultureInfo.InvariantCulture));
        }

        private static void Point(StringBuilder Out, int Code, double X, double Y)
        {
            Group(Out, Code, Number(X));
            // Writes x, y and a zero z under codes Code, Code+10 and Code+20: 10 gives 10, 20, 30
            // and 11 gives 11, 21, 31.
            Group(Out, Code + 10, Number(Y));
            Group(Out, Code + 20, "0.0");
        }

        private static void Group(StringBuilder Out, int Code, string Value)
        {
            // The code is right-aligned in three characters, so 0 becomes "  0", and each line
            // ends with CRLF.
            Out.Append(Code.ToString(CultureInfo.InvariantCulture).PadLeft(3)).Append("\r\n").Append(Value).Append("\r\n");
        }

        private static string Number(double Value)
        {
            // Gives at least one and at most six decimals in invariant culture: 2 gives "2.0" and
            // 1.2345678 gives "1.234568".
            return Value.ToString("0.0#####", CultureInfo.InvariantCulture);
        }

        private static double Normalize(double Angle)
        {
            // Maps any angle into [0, 360): -60 gives 300 and 400 gives 40. The second modulo
            // removes the added 360 when the input is not negative.
            return ((Angle % 360) + 360) % 360;
        }

        #endregion

        #region Layers and colours

        private static bool IsLayerVisible(ArrayList LayerVisibility, string LayerName)
        {
            // A null list, or a layer not named in it, counts as visible.
            if (LayerVisibility == null)
                return true;
            foreach (LayerTag oTag in LayerVisibility)
                if (oTag.sName == LayerName)
                    return oTag.fVisible;
            return true;
        }

        // DXF layer names hold no spaces or punctuation.
        private static string LayerName(string Name)
        {
            // Empty or null names fall back to layer 0.
            if (string.IsNullOrEmpty(Name))
                return "0";
            StringBuilder oName = new StringBuilder();
            foreach (char c in Name)
                oName.Append(char.IsLetterOrDigit(c) || c == '-' || c == '_' || c == '$' ? c : '_');
            return oName.ToString();
        }

        /// <summary>
        /// Slot i stands for DXF colour number i. Slot 0, black, is reported as 7.
        /// </summary>
        private static readonly Color[] s_oColorIndex = { Color.Black, Color.Red, Color.Yellow, Color.Lime, Color.Cyan, Color.Blue, Color.Magenta, Color.White };

        /// <summary>
        /// The nearest of the standard DXF colours 1 to 7 (white and black both are 7).
        /// </summary>
        private static int GetColorIndex(Color Color)
        {
            int iBest = 7, iBestDistance = int.MaxValue;
            for (int i = 0; i < s_oColorIndex.Length; i++)
            {
                // Squared RGB distance with alpha ignored; on a tie, strict less-than keeps the
                // earlier entry. (200,30,30) is 4825 from red, so it gives 1. Mid grey
                // (128,128,128) is 49152 from black and 48387 from white, so it gives 7 either
                // way.
                int iDistance = Square(Color.R - s_oColorIndex[i].R) + Square(Color.G - s_oColorIndex[i].G) + Square(Color.B - s_oColorIndex[i].B);
                if (iDistance < iBestDistance)
                {
                    iBestDistance = iDistance;
                    iBest = i == 0 ? 7 : i;
                }
            }
            return iBest;
        }

        private static int Square(int Value)
        {
            return Value * Value;
        }

        #endregion
    }
}
