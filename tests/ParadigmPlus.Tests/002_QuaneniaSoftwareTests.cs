/*
 * Exercises the TabStripPanel control on a real shown form: selection and bound pages, keyboard
 * moves, hover selection, the scroll and close buttons of the DocumentList style, drag-and-drop
 * reordering, the designer's About verb and the licence nag. Protected handlers such as
 * OnMouseDown, ProcessDialogKey, OnPaint and OnDragDrop are reached through reflection by Call
 * instead of real input, and Field reads private button rectangles by name, so renaming those
 * members breaks these tests. PointOn finds where a tab lies by hit-testing, and Click replays a
 * click there.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using QuaneniaSoftware.Controls;
using Xunit;

namespace ParadigmPlus.Tests
{
    // WinForms under Mono: run with xvfb-run -a. No licence file is deployed, so the first live
    // strip shows the About dialog; Strip() closes it and reports that it was shown.
    public class QuaneniaSoftwareTests
    {
        private static TabStripPanel Strip(out bool nagShown)
        {
            bool shown = false;
            // Ticks are only handled while a message loop runs, so shown can only become true if
            // the constructor pumps messages, as a modal About dialog does; the timer is started
            // first so that it is already running while the constructor runs.
            var closer = new System.Windows.Forms.Timer { Interval = 50 };
            closer.Tick += (s, e) => CloseAbout(ref shown);
            closer.Start();
            var strip = new TabStripPanel();
            closer.Stop();
            closer.Dispose();
            // Copied from a local because a lambda cannot capture an out parameter.
            nagShown = shown;
            return strip;
        }

        private static void CloseAbout(ref bool shown)
        {
            // Forms are matched by type name, and the loop returns at the first match, so at most
            // one form is closed per tick.
            foreach (Form f in Application.OpenForms)
                if (f.GetType().Name == "AboutControlForm") { shown = true; f.Close(); return; }
        }

        // A shown 300x30 form holding the strip (docked at the top) with tabs A, B, C.
        private static Form Host(TabStripPanelStyle style, out TabStripPanel strip, int width = 300)
        {
            // The nag flag is discarded here; only the licence test looks at it.
            strip = Strip(out _);
            strip.Style = style;
            strip.Alignment = TabStripPanelAlignment.Top;
            strip.Dock = DockStyle.Top;
            var form = new Form { ClientSize = new Size(width, 120), StartPosition = FormStartPosition.Manual, Location = new Point(10, 10) };
            form.Controls.Add(strip);
            // The first tab added becomes selected, so each test starts on Alpha at index 0.
            strip.Items.AddRange(new[] { new TabStripPanelItem("Alpha"), new TabStripPanelItem("Beta"), new TabStripPanelItem("Gamma") });
            form.Show();
            Application.DoEvents();
            return form;
        }

        private static object Call(TabStripPanel strip, string method, params object[] args)
        {
            // Called directly rather than through the message queue, so the effects are visible as
            // soon as the call returns.
            return typeof(TabStripPanel).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(strip, args);
        }

        private static T Field<T>(TabStripPanel strip, string name)
        {
            return (T)typeof(TabStripPanel).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(strip);
        }

        private static Point PointOn(TabStripPanel strip, int index)
        {
            // Scans every x on the strip's middle row, keeps the first and last x whose hit test
            // gives the index, and returns their midpoint; for a tab hit from x 60 to 119 that is
            // (60 + 119) / 2 = 89. The assert fails when the tab is not on that row.
            int y = strip.Height / 2, first = -1, last = -1;
            for (int x = 0; x < strip.Width; x++)
                if (strip.HitTest(new Point(x, y)) == index) { if (first == -1) first = x; last = x; }
            Assert.NotEqual(-1, first);
            return new Point((first + last) / 2, y);
        }

        private static void Click(TabStripPanel strip, Point p)
        {
            // Replays the sequence of a real click: move to the point, left press, left release.
            Call(strip, "OnMouseMove", new MouseEventArgs(MouseButtons.None, 0, p.X, p.Y, 0));
            Call(strip, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, p.X, p.Y, 0));
            Call(strip, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, p.X, p.Y, 0));
        }

        [Fact]
        public void TabsShowTheirBoundPageAndClickSelects()
        {
            using (var form = Host(TabStripPanelStyle.Normal, out var strip))
            {
                var page1 = new Panel();
                var page2 = new Panel();
                form.Controls.Add(page1);
                form.Controls.Add(page2);
                strip.Items.Clear();
                int selected = 0;
                strip.AfterSelect += (s, e) => selected++;
                strip.Items.Add(new TabStripPanelItem("One", -1, page1));
                strip.Items.Add(new TabStripPanelItem("Two", -1, page2));
                // Adding the first bound tab selects it and shows its page, while the second page
                // stays hidden.
                Assert.Equal(0, strip.SelectedIndex);
                Assert.True(page1.Visible);
                Assert.False(page2.Visible);

                Click(strip, PointOn(strip, 1));
                Assert.Equal(1, strip.SelectedIndex);
                Assert.False(page1.Visible);
                Assert.True(page2.Visible);
                // Two events: the automatic selection of One when it was added, and the click on
                // Two.
                Assert.Equal(2, selected);

                strip.Items.RemoveAt(1);
                // Removing the selected tab moves the selection to the remaining tab and shows its
                // page again.
                Assert.Equal(0, strip.SelectedIndex);
                Assert.True(page1.Visible);
            }
        }

        [Fact]
        public void ArrowKeysMoveSelectionWithoutWrapping()
        {
            using (var form = Host(TabStripPanelStyle.Normal, out var strip))
            {
                Assert.True((bool)Call(strip, "ProcessDialogKey", Keys.Right));
                Assert.Equal(1, strip.SelectedIndex);
                // Whether or not Down moves the selection, the following Right must end on the
                // last tab, 2, and not wrap to 0.
                Call(strip, "ProcessDialogKey", Keys.Down);
                Call(strip, "ProcessDialogKey", Keys.Right);
                Assert.Equal(2, strip.SelectedIndex);
                Call(strip, "ProcessDialogKey", Keys.Up);
                Assert.Equal(1, strip.SelectedIndex);
            }
        }

        [Fact]
        public void PagesOfTabsAddedBesideTheSelectedOneStayHidden()
        {
            using (var form = Host(TabStripPanelStyle.Normal, out var strip))
            {
                var pages = Enumerable.Range(0, 4).Select(i => new Panel()).ToArray();
                foreach (var page in pages) form.Controls.Add(page);
                strip.Items.Insert(0, new TabStripPanelItem("Before", -1, pages[0]));
                strip.Items.AddRange(new[] { new TabStripPanelItem("Appended", -1, pages[1]) });
                // Inserting in front shifts the selected Alpha to index 1 and keeps it selected,
                // so the new tab's page stays hidden, as does the appended tab's page.
                Assert.Equal(1, strip.SelectedIndex);
                Assert.False(pages[0].Visible);
                Assert.False(pages[1].Visible);

                strip.Items.Clear();
                strip.Items.AddRange(new[] { new TabStripPanelItem("One", -1, pages[2]), new TabStripPanelItem("Two", -1, pages[3]) });
                Assert.True(pages[2].Visible);
                Assert.False(pages[3].Visible);
            }
        }

        [Fact]
        public void HoverStyleWithAnImageListPaintsTabsThatHaveNoImage()
        {
            using (var form = Host(TabStripPanelStyle.Hover, out var strip))
            using (var images = new ImageList())
            using (var bitmap = new Bitmap(300, 60))
            using (var g = Graphics.FromImage(bitmap))
            {
                // The list holds an image while no tab refers to one; painting into an off-screen
                // bitmap passes if OnPaint throws nothing.
                images.Images.Add(new Bitmap(16, 16));
                strip.ImageList = images;
                Call(strip, "OnPaint", new PaintEventArgs(g, strip.ClientRectangle));
            }
        }

        [Fact]
        public void HoverStyleSelectsTheTabUnderTheRestingPointer()
        {
            using (var form = Host(TabStripPanelStyle.Hover, out var strip))
            {
                Point p = PointOn(strip, 2);
                // Places the system cursor on the same point as the replayed move, so both agree
                // on where the pointer rests.
                Cursor.Position = strip.PointToScreen(p);
                Call(strip, "OnMouseMove", new MouseEventArgs(MouseButtons.None, 0, p.X, p.Y, 0));
                // Hover selection is not immediate: right after the move the selection is still 0,
                // and the loop pumps messages for at most 100 × 20 ms = 2 s until tab 2 is
                // selected.
                Assert.Equal(0, strip.SelectedIndex);
                for (int i = 0; i < 100 && strip.SelectedIndex != 2; i++) { Application.DoEvents(); Thread.Sleep(20); }
                Assert.Equal(2, strip.SelectedIndex);
            }
        }

        [Fact]
        public void DocumentListScrollsWithArrowButtonsAndRaisesClose()
        {
            using (var form = Host(TabStripPanelStyle.DocumentList, out var strip, 120))
            {
                // Seven tabs (Alpha, Beta, Gamma, Tab 0 to 3) on a 120-wide strip; the probe at x
                // 10 starts on tab 0.
                for (int i = 0; i < 4; i++) strip.Items.Add(new TabStripPanelItem("Tab " + i));
                Point probe = new Point(10, strip.Height / 2);
                Assert.Equal(0, strip.HitTest(probe));

                Rectangle right = Field<Rectangle>(strip, "rightButtonBounds");
                // Clicking 7 pixels inside the right button scrolls tab 0 away from the probe
                // without changing the selection; the left button scrolls it back.
                Click(strip, new Point(right.X + 7, right.Y + 7));
                Assert.NotEqual(0, strip.HitTest(probe));
                Assert.Equal(0, strip.SelectedIndex);

                Rectangle left = Field<Rectangle>(strip, "leftButtonBounds");
                Click(strip, new Point(left.X + 7, left.Y + 7));
                Assert.Equal(0, strip.HitTest(probe));

                int closes = 0;
                strip.CloseButtonClick += (s, e) => closes++;
                Rectangle close = Field<Rectangle>(strip, "closeButtonBounds");
                Click(strip, new Point(close.X + 7, close.Y + 7));
                Assert.Equal(1, closes);
            }
        }

        [Fact]
        public void DraggingATabOntoAnotherMovesIt()
        {
            using (var form = Host(TabStripPanelStyle.Normal, out var strip))
            {
                strip.AllowDrop = true;
                strip.AutoDragDrop = true;
                TabStripPanelItem alpha = strip.Items[0];
                Point from = PointOn(strip, 0), to = strip.PointToScreen(PointOn(strip, 2));
                Call(strip, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, from.X, from.Y, 0));

                // DragEventArgs take screen coordinates, hence PointToScreen above; key state 1
                // means the left button is held during the drag, and 0 at the drop.
                var over = new DragEventArgs(new DataObject(alpha), 1, to.X, to.Y, DragDropEffects.Move, DragDropEffects.None);
                Call(strip, "OnDragOver", over);
                Assert.Equal(DragDropEffects.Move, over.Effect);

                Call(strip, "OnDragDrop", new DragEventArgs(new DataObject(alpha), 0, to.X, to.Y, DragDropEffects.Move, DragDropEffects.Move));
                // Alpha lands where Gamma was and the others move left; the selection follows
                // Alpha to index 2.
                Assert.Equal(new[] { "Beta", "Gamma", "Alpha" }, new[] { strip.Items[0].Text, strip.Items[1].Text, strip.Items[2].Text });
                Assert.Equal(2, strip.SelectedIndex);
            }
        }

        [Fact]
        public void DesignerAboutVerbShowsTheAboutDialog()
        {
            using (var strip = Strip(out _))
            {
                IDesigner designer = TypeDescriptor.CreateDesigner(strip, typeof(IDesigner));
                DesignerVerb about = Assert.Single(designer.Verbs.Cast<DesignerVerb>());
                Assert.Equal("About", about.Text);

                bool shown = false;
                var closer = new System.Windows.Forms.Timer { Interval = 50 };
                closer.Tick += (s, e) => CloseAbout(ref shown);
                closer.Start();
                // Invoking the verb opens the About dialog; the same timer as in Strip closes it
                // and records that it appeared.
                about.Invoke();
                closer.Dispose();
                Assert.True(shown);
            }
        }

        [Fact]
        public void WithoutALicenceFileTheCheckRefusesAndTheFirstStripNags()
        {
            Assert.Throws<LicenseException>(() => LicenseManager.Validate(typeof(TabStripPanel)));

            using (var first = Strip(out bool firstNag))
            using (var second = Strip(out bool secondNag))
            {
                // Only the first of two strips created back to back shows the dialog, and the
                // unlicensed strip still works.
                Assert.True(firstNag);
                Assert.False(secondNag);
                first.Items.Add(new TabStripPanelItem("Works"));
                Assert.Equal(0, first.SelectedIndex);
            }
        }
    }
}
