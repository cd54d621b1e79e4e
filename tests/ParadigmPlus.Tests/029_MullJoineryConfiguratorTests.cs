/*
 * Builds a two-by-two mulled window group by hand and checks how MullHelperFunctions finds joints
 * and decides neighbours on it. Build links each mull to the windows on both of its sides and each
 * window back to the mull, then puts all four windows under one parent Windowset inside the group.
 * The neighbour test then adds a second window set to see whether it breaks the pairing.
 */
using System.Collections.Generic;
using GalvaBex.MullJoineryConfigurator;
using Xunit;
using ZALDETIA.ParadigmPlus;

namespace ParadigmPlus.Tests
{
    /// <summary>MullHelperFunctions (029): joints and neighbouring mulls of a mulled window group.</summary>
    public class MullJoineryConfiguratorTests
    {
        // Four 10x10 windows in two rows, one unit wide mulls between them (Y grows upward):
        // A B over C D; vUp joins A|B, vLow joins C|D, hLeft joins C/A, hRight joins D/B.
        private static WindowGroup Build(out Mull vUp, out Mull vLow, out Mull hLeft, out Mull hRight)
        {
            // The windows are 10 wide with a 1-unit gap at x 10–11 and y 10–11. The vertical mulls
            // fill the column gap and the horizontal mulls fill the row gap, leaving the square
            // 10–11 by 10–11 where all four meet.
            Window a = Win(0, 10, 11, 21), b = Win(11, 21, 11, 21), c = Win(0, 10, 0, 10), d = Win(11, 21, 0, 10);
            vUp = VMull(a, b, 10, 11, 11, 21);
            vLow = VMull(c, d, 10, 11, 0, 10);
            hLeft = HMull(c, a, 0, 10, 10, 11);
            hRight = HMull(d, b, 11, 21, 10, 11);
            Windowset ws = new Windowset { Windows = new List<AWindow> { a, b, c, d } };
            a.ParentWindowset = b.ParentWindowset = c.ParentWindowset = d.ParentWindowset = ws;
            return new WindowGroup { WindowSets = new WindowSetList { ws } };
        }

        private static Window Win(float x0, float x1, float y0, float y1)
        {
            return new Window { StartX = x0, EndX = x1, StartY = y0, EndY = y1 };
        }

        private static Mull VMull(Window left, Window right, float x0, float x1, float y0, float y1)
        {
            Mull m = new Mull(MullOrientations.Vertical) { StartX = x0, EndX = x1, StartY = y0, EndY = y1 };
            m.LeftWindows.Add(left); m.RightWindows.Add(right);
            // Links go both ways: the mull lists the window on each side, and each window lists
            // the mull on its facing side.
            left.RightMulls.Add(m); right.LeftMulls.Add(m);
            return m;
        }

        private static Mull HMull(Window below, Window above, float x0, float x1, float y0, float y1)
        {
            Mull m = new Mull(MullOrientations.Horizontal) { StartX = x0, EndX = x1, StartY = y0, EndY = y1 };
            m.BottomWindows.Add(below); m.TopWindows.Add(above);
            below.TopMulls.Add(m); above.BottomMulls.Add(m);
            return m;
        }

        [Fact]
        public void FourWayJointIsFoundWithItsFourMulls()
        {
            Mull vUp, vLow, hLeft, hRight;
            WindowGroup wg = Build(out vUp, out vLow, out hLeft, out hRight);

            MullIntersectionList joints = MullHelperFunctions.GetAllIntersections(wg);

            MullIntersection joint = Assert.Single(joints);
            Assert.Same(vUp, joint.UpperVMull);
            Assert.Same(vLow, joint.LowerVMull);
            Assert.Same(hLeft, joint.LeftHMull);
            Assert.Same(hRight, joint.RightHMull);
            // All four mulls meet at this joint, and the inner rectangle is the 1 by 1 square
            // between their ends.
            Assert.Equal(4, joint.MullPropertyCount);
            Assert.Equal(1f, joint.GetInnerRectangle().Width);
        }

        [Fact]
        public void MullsAreNeighboursOnlyWithNoOtherWindowSetBetween()
        {
            Mull vUp, vLow, hLeft, hRight;
            WindowGroup wg = Build(out vUp, out vLow, out hLeft, out hRight);
            Assert.True(MullHelperFunctions.AreHMullsNeighbors(hLeft, hRight, wg));
            Assert.True(MullHelperFunctions.AreVMullsNeighbors(vLow, vUp, wg));

            // A unit of another window set standing in the gap between the two horizontal mulls.
            Windowset other = new Windowset { Windows = new List<AWindow> { Win(10.2f, 10.8f, 10.2f, 10.8f) } };
            // This window spans 10.2–10.8 on both axes, so it sits inside the square between
            // hLeft, which ends at x 10, and hRight, which starts at x 11.
            wg.WindowSets.Add(other);
            Assert.False(MullHelperFunctions.AreHMullsNeighbors(hLeft, hRight, wg));
        }
    }
}
