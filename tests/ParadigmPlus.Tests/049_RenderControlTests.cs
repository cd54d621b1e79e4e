/*
 * Drives the WinForms RenderControl through code alone, using a 20 x 10 window drawing with a
 * Frame layer and a Glass layer. TestRenderControl fixes the control's size and glass fill,
 * renders with DrawToBitmap, and raises mouse events and private menu handlers directly. Pixels
 * are checked at points worked out from the 10-pixels-a-unit mapping, and DXF output is checked by
 * counting entity markers with Count. Menu handlers that open modal dialogs are answered by
 * Answer, which has to be started before the handler runs because the handler waits until its
 * dialog closes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;
using ZALDETIA.Controls.RenderControl;
using ZALDETIA.Controls.RenderControl.DrawDXF;
using ZALDETIA.Controls.RenderControl.Primes;

namespace ParadigmPlus.Tests
{
    public class RenderControlTests
    {
        // A 20 x 10 window: its frame and its glass (2..18 x 2..8). In the 220 x 120 control it is drawn at
        // 10 pixels a unit: drawing (x, y) lands on pixel (10 + 10x, 110 - 10y).
        private static PrimeContainer Window(out LayerContainer Glass)
        {
            var pc = new PrimeContainer();
            var frame = new LayerContainer("Frame");
            Glass = new LayerContainer("Glass");
            foreach (var l in Rect(0, 0, 20, 10)) frame.AddPrime(l);
            foreach (var l in Rect(2, 2, 18, 8)) Glass.AddPrime(l);
            pc.oLayers.Add(frame);
            pc.oLayers.Add(Glass);
            return pc;
        }

        private static DrawLine[] Rect(float x1, float y1, float x2, float y2) => new[]
        {
            new DrawLine(x1, y1, x2, y1, 0.1f, Color.White, 0), new DrawLine(x2, y1, x2, y2, 0.1f, Color.White, 0),
            new DrawLine(x2, y2, x1, y2, 0.1f, Color.White, 0), new DrawLine(x1, y2, x1, y1, 0.1f, Color.White, 0),
        };

        private class TestRenderControl : RenderControl
        {
            /// <summary>
            /// The blue glass fill lets pixel checks tell the glass apart from the black background
            /// and from the red a selected drawing is drawn in.
            /// </summary>
            public TestRenderControl() { Size = new Size(220, 120); WindowFillOption = WindowFillOptions.Solid; WindowFillInnerColor = Color.Blue; }
            /// <summary>
            /// DrawToBitmap paints the whole control into a new bitmap, so pixels can be read
            /// without a screen.
            /// </summary>
            public Bitmap Render() { var b = new Bitmap(Width, Height); DrawToBitmap(b, new Rectangle(0, 0, Width, Height)); return b; }
            /// <summary>
            /// A click raises both the press and the release at the same point, so logic acting on
            /// either event sees a complete click.
            /// </summary>
            public void Click(int x, int y) { OnMouseDown(new MouseEventArgs(MouseButtons.Left, 1, x, y, 0)); OnMouseUp(new MouseEventArgs(MouseButtons.Left, 1, x, y, 0)); }
            public void Mouse(MouseButtons b, bool down, int x, int y) { var e = new MouseEventArgs(b, 1, x, y, 0); if (down) OnMouseDown(e); else OnMouseUp(e); }
            public void Move(MouseButtons b, int x, int y) => OnMouseMove(new MouseEventArgs(b, 0, x, y, 0));
            /// <summary>
            /// The wheel event is raised at (100, 60), near the control's middle. A delta of 120 is
            /// one standard wheel notch.
            /// </summary>
            public void Wheel(int delta) => OnMouseWheel(new MouseEventArgs(MouseButtons.None, 0, 100, 60, delta));
            /// <summary>
            /// The menu handlers are non-public instance methods of RenderControl, found by name
            /// through reflection and called with the control as sender. A misspelled name makes
            /// GetMethod return null and Invoke throw NullReferenceException.
            /// </summary>
            public void Menu(string handler) => typeof(RenderControl).GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(this, new object[] { this, EventArgs.Empty });
        }

        private static TestRenderControl Control(out PrimeContainer pc)
        {
            var rc = new TestRenderControl();
            // The glass layer is discarded; tests that need the drawing get it through pc.
            pc = Window(out _);
            rc.PrimeContainers = new ArrayList { pc };
            return rc;
        }

        /// <summary>
        /// Colours are compared by ARGB because Color.Equals also compares names, so the named
        /// Color.Blue never equals an unnamed pixel colour with the same ARGB.
        /// </summary>
        private static bool Is(Color c, Color expected) => c.ToArgb() == expected.ToArgb();

        // Answers the next dialog of type T once it is shown (the menus open their dialogs modally).
        private static void Answer<T>(Action<T> answer, Func<T, bool> which = null) where T : Form
        {
            // This Timer is the WinForms one, which ticks on the UI thread. The modal dialog keeps
            // that thread's message loop running, so a tick can find the dialog while the menu
            // handler is still waiting on it.
            var timer = new Timer { Interval = 20 };
            timer.Tick += (s, e) =>
            {
                var form = Application.OpenForms.OfType<T>().FirstOrDefault(f => which == null || which(f));
                // Polling continues until a matching form exists and is visible. The timer is
                // stopped before answer runs so the answer is not repeated on a later tick.
                if (form == null || !form.Visible) return;
                timer.Stop();
                answer(form);
            };
            timer.Start();
        }

        // Answers the next save dialog with the file name.
        private static void AnswerSave(string fileName) => Answer<Form>(f =>
        {
            // The save dialog is recognised by its Save button, and the file name goes into its
            // first editable combo box, skipping any drop-down list.
            f.Controls.OfType<ComboBox>().First(c => c.DropDownStyle != ComboBoxStyle.DropDownList).Text = fileName;
            f.Controls.OfType<Button>().First(b => b.Text == "Save").PerformClick();
        }, f => f.Controls.OfType<Button>().Any(b => b.Text == "Save"));

        /// <summary>
        /// The GUID prefix keeps repeated or parallel runs from using the same temp file.
        /// </summary>
        private static string TempFile(string name) => System.IO.Path.Combine(System.IO.Path.GetTempPath(), Guid.NewGuid().ToString("N") + name);

        private static TControl Child<TControl>(Control parent) where TControl : Control => parent.Controls.OfType<TControl>().First();

        [Fact]
        public void Draw_WindowDrawing_FrameLinesGlassFillAndBackground()
        {
            using (var rc = Control(out _))
            using (var bmp = rc.Render())
            {
                // The drawing's size comes from the frame rectangle, 20 by 10 units.
                Assert.Equal(20f, rc.CalulatedWidth);
                Assert.Equal(10f, rc.CalculatedHeight);
                // Pixel (110, 60) is drawing point (10, 5), and (110, 15) is (10, 9.5), above the
                // glass top at 8 and below the frame top at 10.
                Assert.True(Is(bmp.GetPixel(110, 60), Color.Blue));           // inside the glass
                Assert.True(Is(bmp.GetPixel(110, 15), Color.Black));          // between frame and glass
                // The frame's bottom edge at y 0 maps to row 110. Row 109 is checked as well
                // because a 0.1-unit line can land on either row.
                Assert.True(Math.Max(bmp.GetPixel(110, 109).GetBrightness(), bmp.GetPixel(110, 110).GetBrightness()) > 0.4f);   // the frame's bottom line
            }
        }

        [Fact]
        public void Select_ClickOnWindow_SelectsItAndDrawsItHot()
        {
            using (var rc = Control(out var pc))
            {
                rc.Render();
                List<Guid> reported = null;
                rc.OnSelectedImages += (ids, latest) => reported = ids;
                // The click at drawing point (10, 5) must report a list holding only this
                // container's ID and make it the selected image.
                rc.Click(110, 60);
                Assert.Equal(new[] { pc.ID }, reported);
                Assert.Equal(pc.ID, rc.SelectedImageID);
                using (var bmp = rc.Render())
                    Assert.True(Is(bmp.GetPixel(110, 60), Color.Red));
            }
        }

        [Fact]
        public void ExportDxf_MenuWritesTheDrawingToTheChosenFile()
        {
            string file = TempFile(".dxf");
            using (var rc = Control(out _))
            {
                AnswerSave(file);
                rc.Menu("menuItemSaveAsDXF_Click");
            }
            string dxf = System.IO.File.ReadAllText(file);
            System.IO.File.Delete(file);
            Assert.StartsWith("  0\r\nSECTION", dxf);
            // The two rectangles hold eight lines, and the standard export writes them as eight
            // POLYLINE entities.
            Assert.Equal(8, Count(dxf, "\r\nPOLYLINE\r\n"));
            Assert.EndsWith("EOF\r\n", dxf);
        }

        [Fact]
        public void ExportImage_MenuSavesTheDrawingBlackOnWhite()
        {
            string file = TempFile(".bmp");
            using (var rc = Control(out _))
            {
                // Both answers are queued before the handler runs: the image options dialog is
                // accepted with its defaults, then the save dialog receives the file name.
                Answer<FormImageOptions>(f => f.AcceptButton.PerformClick());
                AnswerSave(file);
                rc.Menu("menuItemSaveAsImage_Click");
            }
            using (var bmp = new Bitmap(file))
            {
                // Column 128 is the middle of the 256-pixel width. Rows 182 and 181 are both
                // accepted so a line rounding onto either row passes.
                Assert.Equal(256, bmp.Width);
                Assert.True(Is(bmp.GetPixel(5, 5), Color.White));
                // 10.8 pixels a unit, bottom frame line at pixel row 182
                Assert.True(bmp.GetPixel(128, 182).GetBrightness() < 0.5f || bmp.GetPixel(128, 181).GetBrightness() < 0.5f);
            }
            System.IO.File.Delete(file);
        }

        [Fact]
        public void ExportDxf_SubscriberCanDoItsOwnExport()
        {
            using (var rc = Control(out _))
            {
                string dxf = null;
                bool after = false;
                // Setting SkipStandardDXFGeneration lets the subscriber produce the DXF from the
                // event's containers and visibility layers. The test answers no save dialog, yet
                // AfterDXFGeneration is still raised.
                rc.BeforeDXFGeneration += info =>
                {
                    info.SkipStandardDXFGeneration = true;
                    // With ExportPolylineAsLineArcs each of the eight lines becomes a LINE entity,
                    // and SaveLayerInfo writes LAYER entries; the Glass entry is checked below.
                    dxf = new RenderDXF(info.PrimeContainers) { ExportPolylineAsLineArcs = true, SaveLayerInfo = true }.DrawPrimesDXF(info.VisibilityLayers);
                };
                rc.AfterDXFGeneration += info => after = true;
                rc.Menu("menuItemSaveAsDXF_Click");
                Assert.True(after);
                Assert.Equal(8, Count(dxf, "\r\nLINE\r\n"));
                Assert.Contains("\r\nLAYER\r\n  2\r\nGlass\r\n", dxf);
            }
        }

        [Fact]
        public void Layers_HiddenLayerIsLeftOutOfTheDxf_UnknownLayerIsNotFound()
        {
            using (var rc = Control(out var pc))
            {
                // LayersVisibility holds one LayerTag per layer, in the order the layers were
                // added.
                Assert.Equal(new[] { "Frame", "Glass" }, ((IEnumerable)rc.LayersVisibility).Cast<LayerTag>().Select(t => t.sName));
                // SetLayerVisibility reports whether a layer of that name exists. With Glass
                // hidden, the DXF built from the control's visibility list keeps only the frame's
                // four lines.
                Assert.True(rc.SetLayerVisibility("Glass", false));
                Assert.False(rc.SetLayerVisibility("Sash", false));
                string dxf = new RenderDXF(new ArrayList { pc }) { ExportPolylineAsLineArcs = true }.DrawPrimesDXF(rc.LayersVisibility);
                Assert.Equal(4, Count(dxf, "\r\nLINE\r\n"));
            }
        }

        [Fact]
        public void Layers_MenuDialogHidesTheGlass()
        {
            using (var rc = Control(out _))
            {
                // Item 1 is Glass, so unticking it and closing the dialog hides the glass. The
                // glass point then shows the black background instead of the blue fill.
                Answer<FormLayers>(f => { Child<CheckedListBox>(f).SetItemChecked(1, false); f.Close(); });
                rc.Menu("menuItemLayers_Click");
                Assert.False(((LayerTag)rc.LayersVisibility[1]).fVisible);
                using (var bmp = rc.Render())
                    Assert.True(Is(bmp.GetPixel(110, 60), Color.Black));
            }
        }

        [Fact]
        public void Rotate_MenuDialogOffersTheValidAnglesAndTurns()
        {
            using (var rc = Control(out var pc))
            {
                // Every container gets 90 as a valid angle. The dialog lists 0 first and then 90,
                // both as text.
                foreach (PrimeContainer c in rc.PrimeContainers) c.ValidRotationAngles.Add(90f);
                float reported = -1;
                rc.OnImageRotation += a => reported = a;
                object[] offered = null;
                // SelectedIndex 1 picks 90, and the dialog's button confirms it.
                Answer<FormRotationAngle>(f => { var combo = Child<ComboBox>(f); offered = combo.Items.Cast<object>().ToArray(); combo.SelectedIndex = 1; Child<Button>(f).PerformClick(); });
                rc.Menu("menuItemRotate_Click");
                Assert.Equal(new object[] { "0", "90" }, offered);
                Assert.Equal(90f, reported);
                Assert.True(rc.ImageRotated);
            }
        }

        [Fact]
        public void Rotate_TurnsTheDrawingAndStopsSelection()
        {
            using (var rc = Control(out var pc))
            {
                // Before turning, pixel (110, 25) is drawing point (10, 8.5), in the gap above the
                // glass.
                using (var bmp = rc.Render()) Assert.True(Is(bmp.GetPixel(110, 25), Color.Black));
                float reported = -1;
                rc.OnImageRotation += a => reported = a;
                rc.SetRotationAngle(90f);
                Assert.True(rc.ImageRotated);
                Assert.Equal(90f, ((PrimeContainer)rc.PrimeContainers[0]).RotationAngle);
                // turned upright and halved to fit: the glass now covers the middle column
                using (var bmp = rc.Render())
                {
                    Assert.True(Is(bmp.GetPixel(110, 25), Color.Blue));
                    Assert.True(Is(bmp.GetPixel(30, 60), Color.Black));
                }
                // While the image is rotated, a click on the drawing selects nothing.
                rc.Click(110, 60);
                Assert.Empty(rc.SelectedImageIDs);

                // containers turned by different angles turn the control back to 0
                pc.RotationAngle = 90f;
                // The first container sits at 90 and the new window at 0. These mixed angles clear
                // ImageRotated and raise OnImageRotation with 0.
                rc.PrimeContainers = new ArrayList { pc, Window(out _) };
                Assert.False(rc.ImageRotated);
                Assert.Equal(0f, reported);
            }
        }

        [Fact]
        public void ZoomAndPan_WheelZoomsAndMiddleDragPans_ResetRestores()
        {
            using (var rc = Control(out _))
            {
                rc.Render();
                rc.Menu("menuItemZoom_Click");
                // The zoom menu handler runs before the wheel event, and one notch of 120 then
                // gives a zoom of 1.12.
                rc.Wheel(120);
                Assert.Equal(1.12, rc.Zoom, 6);
                // Dragging with the middle button from (50, 50) to (70, 40) gives OffsetX 20 for
                // the move right and OffsetY 10 for the 10-pixel move up.
                rc.Mouse(MouseButtons.Middle, true, 50, 50);
                rc.Move(MouseButtons.Middle, 70, 40);
                rc.Mouse(MouseButtons.Middle, false, 70, 40);
                Assert.Equal(20, rc.OffsetX);
                Assert.Equal(10, rc.OffsetY);
                rc.Render();
                // 10 pixels a unit times 1.12 is 11.2, so the 20-unit drawing is 224 pixels wide.
                // The side margin is (220 - 224) / 2 = -2 plus the 20-pixel pan, which is 18.
                Assert.Equal(11.2f, rc.RenderControlParams.PixelsPerUnitOfMeasurment, 3);
                Assert.Equal((220 - 20 * 11.2f) / 2 + 20, rc.RenderControlParams.MarginPixelsSide, 3);

                // ResetImage brings back 10 pixels a unit and the 10-pixel side margin, (220 -
                // 200) / 2, so the pan is cleared too.
                rc.ResetImage();
                rc.Render();
                Assert.Equal(10f, rc.RenderControlParams.PixelsPerUnitOfMeasurment, 3);
                Assert.Equal(10f, rc.RenderControlParams.MarginPixelsSide, 3);
            }
        }

        [Fact]
        public void Select_CancelledBySubscriber_LeavesSelectionAlone()
        {
            using (var rc = Control(out _))
            {
                rc.Render();
                bool raised = false;
                // Returning false from BeforeSelectedOrUnselectedImage cancels the click's
                // selection, and OnSelectedImages is then not raised.
                rc.BeforeSelectedOrUnselectedImage += (Guid id, bool was, bool ctrl, out List<Guid> more) => { more = null; return false; };
                rc.OnSelectedImages += (ids, latest) => raised = true;
                rc.Click(110, 60);
                Assert.Empty(rc.SelectedImageIDs);
                Assert.False(raised);
            }
        }

        [Fact]
        public void Select_MultiSelectOfParent_AddsItsChildren()
        {
            using (var rc = new TestRenderControl { MultiSelect = true })
            {
                var parent = Window(out _);
                var child = new PrimeContainer();
                var sash = new LayerContainer("Sash");
                foreach (var l in Rect(1, 1, 19, 9)) sash.AddPrime(l);
                child.oLayers.Add(sash);
                // The child is not selectable itself and lies inside the parent. With MultiSelect,
                // a click on the parent still adds the child after the parent.
                child.Selectable = false;
                parent.Children.Add(child);
                rc.PrimeContainers = new ArrayList { parent };
                rc.Render();
                rc.Click(110, 60);
                Assert.Equal(new[] { parent.ID, child.ID }, rc.SelectedImageIDs);
            }
        }

        [Fact]
        public void CustomBackground_ColourComesFromTheFileName_BadFlagThrows()
        {
            using (var rc = Control(out _))
            {
                // The #00FF00 part of the file name sets the background colour, which shows as
                // Lime at a point between the glass and the frame.
                rc.CustomBackgroundImage = @"Images\CustomRenderBackground_Center_#00FF00_False.png";
                using (var bmp = rc.Render())
                    Assert.True(Is(bmp.GetPixel(110, 15), Color.Lime));
                // False is accepted as the name's last part, while Maybe makes the setter throw
                // FormatException.
                Assert.Throws<FormatException>(() => rc.CustomBackgroundImage = @"Images\CustomRenderBackground_Center_#00FF00_Maybe.png");
            }
        }

        [Fact]
        public void Dxf_ArcsRunCounterClockwise_DimensionsOnlyWhenAsked()
        {
            var pc = new PrimeContainer();
            var lc = new LayerContainer("Glass Top");
            // The arc runs clockwise from 90° to 0° around the origin with radius 5.
            lc.AddPrime(new DrawArc(0, 0, 5, 90, 0, 0f, Color.Red, 0));      // clockwise quarter
            lc.AddPrime(new DrawDimensionLine(0, -1, 5, -1, Color.Yellow, 0.5f));
            pc.oLayers.Add(lc);
            var dxf = new RenderDXF(new ArrayList { pc }) { ExportPolylineAsLineArcs = true };
            string text = dxf.DrawPrimesDXF();
            // The arc is written counter-clockwise from 0° to 90° with radius 5. The layer name's
            // space becomes an underscore, and red is written as colour 1.
            Assert.Contains("ARC\r\n  8\r\nGlass_Top\r\n 62\r\n1\r\n 10\r\n0.0\r\n 20\r\n0.0\r\n 30\r\n0.0\r\n 40\r\n5.0\r\n 50\r\n0.0\r\n 51\r\n90.0\r\n", text);
            // Group code 1 carries the dimension text, the 5-unit length of the dimension line.
            Assert.Contains("\r\n  1\r\n5\r\n", text);
            dxf.ExportDimensionLine = false;
            // With ExportDimensionLine off, no TEXT entity is written at all.
            Assert.DoesNotContain("TEXT", dxf.DrawPrimesDXF());
            dxf.ExportPolylineAsLineArcs = false;   // as a polyline with a bulge of -tan(22.5°)
            // 22.5° is a quarter of the arc's 90°, and the negative sign marks the clockwise
            // direction.
            Assert.Contains(" 42\r\n-0.414214\r\n", dxf.DrawPrimesDXF());
        }

        private static int Count(string text, string what)
        {
            int n = 0;
            // Each search restarts one character after the last match, so overlapping matches
            // would also be counted.
            for (int i = text.IndexOf(what); i >= 0; i = text.IndexOf(what, i + 1)) n++;
            return n;
        }
    }
}
