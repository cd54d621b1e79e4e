/*
 * Runs two special-order flows. In the first, the special-order form is filled through its private
 * tab control and OK handler, and the test checks which lines receive the typed instructions. In
 * the second, a two-line drawing is written to DXF text, parsed back into prime containers, stored
 * on a line item as a stream and read back to check that the layer name and coordinates survive.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;
using ZALDETIA.CommonLibrary;
using ZALDETIA.CommonLibrary.Quotation;
using ZALDETIA.Controls.RenderControl.DrawDXF;
using ZALDETIA.Controls.RenderControl.Primes;
using ZALDETIA.ParadigmPlus;

namespace ParadigmPlus.Tests
{
    public class SpecialOrderTests
    {
        /// <summary>
        /// The document starts as "" so that a line the form never writes to can be checked against
        /// its starting value.
        /// </summary>
        private static clsLineItem Line(int number, bool specialOrder)
        {
            return new clsLineItem { LineItemID = Guid.NewGuid(), Number = number, ConfiguratorType = ConfiguratorTypes.Standard, SpecialOrderUnit = specialOrder, SpecialOrderChangesDocument = "" };
        }

        /// <summary>
        /// Reads a private instance field by name, which is how the test reaches the form's tab
        /// control.
        /// </summary>
        private static T Field<T>(object o, string name) =>
            (T)o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(o);

        // Job: enter special-order instructions. Tabs are made for the special-order lines (children of a
        // line numbered 0 included); OK writes each tab's text back to its line and closes with OK.
        [Fact]
        public void InstructionsAreEnteredPerSpecialOrderLineAndSavedOnOK()
        {
            var lm = new clsLineItemMaster();
            // The group line is numbered 0 and is not special order itself, but its child is, so
            // the child must still get a tab while the plain line gets none.
            clsLineItem special = Line(1, true), plain = Line(2, false), group = Line(0, false), child = Line(3, true);
            group.LineItems.Add(child);
            lm.AddLineItem(special); lm.AddLineItem(plain); lm.AddLineItem(group);

            using (var form = new FormSpecialOrder(null, lm, new ParadigmPlusAppConfig()))
            {
                form.Initialize();
                var tabs = Field<TabControl>(form, "tcMain").TabPages.Cast<TabPage>().ToList();
                Assert.Equal(new[] { "Line 1", "Line 3" }, tabs.Select(t => t.Text));

                ((SpecialOrderControl)tabs[0].Controls[0]).Document = "Raise sill 2in";
                ((SpecialOrderControl)tabs[1].Controls[0]).Document = "Bronze hardware";
                // Calls the private OK handler directly with a null sender, so no button click or
                // message loop is needed.
                typeof(FormSpecialOrder).GetMethod("butOK_Click", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(form, new object[] { null, EventArgs.Empty });

                Assert.Equal(DialogResult.OK, form.DialogResult);
                Assert.Equal("Raise sill 2in", special.SpecialOrderChangesDocument);
                Assert.Equal("Bronze hardware", child.SpecialOrderChangesDocument);
                // The line without special order keeps its empty document after OK.
                Assert.Equal("", plain.SpecialOrderChangesDocument);
            }
        }

        // Job: import a DXF drawing. The file's entities are read into prime containers, which are stored
        // on the line as a stream that the line-item display reads back.
        [Fact]
        public void DxfDrawingIsReadIntoPrimesAndStoredAsStream()
        {
            var pc = new PrimeContainer();
            var layer = new LayerContainer("Frame");
            layer.AddPrime(new DrawLine(0, 0, 36, 0, 1, System.Drawing.Color.White, 0));
            layer.AddPrime(new DrawLine(36, 0, 36, 48, 1, System.Drawing.Color.White, 0));
            pc.oLayers.Add(layer);
            // Writes the container to DXF text, exporting polylines as separate lines and arcs.
            string dxf = new RenderDXF(new ArrayList { pc }) { ExportPolylineAsLineArcs = true }.DrawPrimesDXF();

            // Parses the text again into a list of prime containers.
            ArrayList read = new RenderDXF().RenderDXFDrawing(new StringReader(dxf));
            var line = new clsLineItem();
            // The line item stores the drawing only in this stream form.
            line.SpecialUnitDrawing = new PrimeConverter().ConvertPrimeToStream(read);
            var back = (PrimeContainer)new PrimeConverter().ConvertStreamToPrimes(line.SpecialUnitDrawing)[0];

            var lines = ((LayerContainer)back.oLayers[0]).oPrimes.Cast<DrawLine>().ToList();
            Assert.Equal("Frame", ((LayerContainer)back.oLayers[0]).sLayerName);
            Assert.Equal(2, lines.Count);
            // The second line runs from (36, 0) to (36, 48), so its end Y of 48 shows that the
            // coordinates survive both conversions.
            Assert.Equal(48f, lines[1].Y2);
            // A DXF holding only the end-of-file marker has no entities, and reading it gives null
            // instead of an empty list.
            Assert.Null(new RenderDXF().RenderDXFDrawing(new StringReader("0\nEOF\n")));
        }
    }
}
