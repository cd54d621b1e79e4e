/*
 * Finds the points in a window group where mulls between neighboring windows meet, and decides
 * whether two mull segments on opposite sides of such a point belong together. GetAllIntersections
 * walks every window and pairs it with windows mulled on two adjacent sides. For each window
 * arrangement it recognizes, it builds a MullIntersection and lets FillMullsFromWindows pick the
 * mulls. It keeps the candidate only when AreHMullsNeighbors or AreVMullsNeighbors accepts the
 * mull pair. Those two checks share one pattern: the end windows are shared or mulled, no third
 * mull lies between the pair, and no unrelated window set sits in the gap. MullsWithinWindowSet
 * supplies the one exception to that last test.
 */
using System;
using System.Linq;
using ZALDETIA.ParadigmPlus;
using ZALDETIA.CommonLibrary;

namespace GalvaBex.MullJoineryConfigurator
{
    public class MullHelperFunctions
    {
        /// <summary>
        /// Returns a new list on each call, so an empty group or a group with no mulled windows
        /// gives an empty list. Each window is tried in three corner roles, depending on which
        /// sides it has neighbors on: upper-left (below and right), lower-right (above and left)
        /// and lower-left (above and right). The upper-left role covers three arrangements, and
        /// each of the other roles covers one.
        /// </summary>
        public static MullIntersectionList GetAllIntersections(ZALDETIA.ParadigmPlus.AWindowGroup WG)
        {
            MullIntersectionList eIntersections = new MullIntersectionList();
            foreach (AWindow eWindow in WG.GetAllWindows())
            {
                WindowList lMulledRightWindows = eWindow.GetWindowsMulledToRight();
                WindowList lMulledLeftWindows = eWindow.GetWindowsMulledToLeft();
                WindowList lMulledTopWindows = eWindow.GetWindowsMulledToTop();
                WindowList lMulledBottomWindows = eWindow.GetWindowsMulledToBottom();
                // Window as upper-left corner: it needs neighbors both below and to its right.
                if (lMulledBottomWindows.Count != 0 && lMulledRightWindows.Count != 0)
                {
                    AWindow Top = eWindow;
                    WindowList lRightWindows = lMulledRightWindows;
                    WindowList lBottomWindows = lMulledBottomWindows;
                    // First arrangement: a window under a right neighbor that is also under
                    // eWindow spans beneath both upper windows, so the same window fills both
                    // lower slots.
                    foreach (AWindow eRightWindow in lRightWindows)
                    {
                        foreach (AWindow eRightBottomWindow in eRightWindow.GetWindowsMulledToBottom())
                        {
                            if (lBottomWindows.Contains(eRightBottomWindow))
                            {
                                MullIntersection eIntersection = new MullIntersection();
                                eIntersection.UpperLeftWindow = Top;
                                eIntersection.UpperRightWindow = eRightWindow;
                                eIntersection.LowerLeftWindow = eRightBottomWindow;
                                // Equal lower windows leave LowerVMull null in
                                // FillMullsFromWindows, so at most three mulls are found. The
                                // count test then means exactly three, and only the horizontal
                                // pair is checked.
                                eIntersection.LowerRightWindow = eRightBottomWindow;
                                eIntersection.FillMullsFromWindows();
                                if (eIntersection.MullPropertyCount > 2 && AreHMullsNeighbors(eIntersection.LeftHMull, eIntersection.RightHMull, WG))
                                {
                                    eIntersections.Add(eIntersection);
                                    // The break leaves only the loop over eRightWindow's lower
                                    // neighbors, skipping the cross test below for the rest of
                                    // them; the next right neighbor is still examined.
                                    break;
                                }
                            }
                            // Second arrangement, a full cross: a window under eRightWindow whose
                            // left neighbor is one of eWindow's lower windows closes a ring of
                            // four distinct windows.
                            WindowList lLeftWindows = eRightBottomWindow.GetWindowsMulledToLeft();
                            foreach (AWindow LeftWindow in lBottomWindows)
                            {
                                if (lLeftWindows.Contains(LeftWindow))
                                {
                                    MullIntersection eIntersection = new MullIntersection();
                                    eIntersection.UpperLeftWindow = Top;
                                    eIntersection.UpperRightWindow = eRightWindow;
                                    eIntersection.LowerLeftWindow = LeftWindow;
                                    eIntersection.LowerRightWindow = eRightBottomWindow;
                                    eIntersection.FillMullsFromWindows();
                                    // All four mulls must be found, and both the horizontal and
                                    // the vertical pair must pass their neighbor checks.
                                    if (eIntersection.MullPropertyCount == 4 && AreHMullsNeighbors(eIntersection.LeftHMull, eIntersection.RightHMull, WG) && AreVMullsNeighbors(eIntersection.LowerVMull, eIntersection.UpperVMull, WG))
                                    {
                                        // The vertical sides must line up: one continuous mull, X
                                        // spans that overlap, or start X values equal within five
                                        // decimals. Example: a lower mull spanning X 10 to 11 and
                                        // an upper mull spanning X 10.5 to 11.5 overlap and pass.
                                        if (eIntersection.VMullContinues() || (eIntersection.LowerVMull.OverlapsX(eIntersection.UpperVMull.StartX, eIntersection.UpperVMull.EndX) || GeneralMath.EqualWithinFiveDecimals(eIntersection.LowerVMull.StartX, eIntersection.UpperVMull.StartX)))
                                        {
                                            // The same alignment test for the horizontal sides,
                                            // using Y.
                                            if (eIntersection.HMullContinues() || (eIntersection.LeftHMull.OverlapsY(eIntersection.RightHMull.StartY, eIntersection.RightHMull.EndY) || GeneralMath.EqualWithinFiveDecimals(eIntersection.LeftHMull.StartY, eIntersection.RightHMull.StartY)))
                                            {
                                                eIntersections.Add(eIntersection);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    // Third arrangement: a window below eWindow whose right neighbor is also to
                    // eWindow's right sits beside both left windows. It fills both right slots, so
                    // RightHMull stays null and only the vertical pair is checked.
                    foreach (AWindow eBottomWindow in lBottomWindows)
                    {
                        foreach (AWindow eBottomRightWindow in eBottomWindow.GetWindowsMulledToRight())
                        {
                            if (lRightWindows.Contains(eBottomRightWindow))
                            {
                                MullIntersection eIntersection = new MullIntersection();
                                eIntersection.UpperLeftWindow = Top;
                                eIntersection.UpperRightWindow = eBottomRightWindow;
                                eIntersection.LowerLeftWindow = eBottomWindow;
                                eIntersection.LowerRightWindow = eBottomRightWindow;
                                eIntersection.FillMullsFromWindows();
                                if (eIntersection.MullPropertyCount > 2 && AreVMullsNeighbors(eIntersection.LowerVMull, eIntersection.UpperVMull, WG))
                                {
                                    eIntersections.Add(eIntersection);
                                    break;
                                }
                            }
                        }
                    }
                }
                // Window as lower-right corner, needing neighbors above and to its left. A window
                // left of an upper neighbor that is also left of eWindow spans both left slots, so
                // LeftHMull stays null and only the vertical pair is checked.
                if (lMulledTopWindows.Count != 0 && lMulledLeftWindows.Count != 0)
                {
                    AWindow Bottom = eWindow;
                    WindowList lTopWindows = lMulledTopWindows;
                    WindowList lLeftWindows = lMulledLeftWindows;
                    foreach (AWindow eTopWindow in lTopWindows)
                    {
                        foreach (AWindow eTopLeftWindow in eTopWindow.GetWindowsMulledToLeft())
                        {
                            if (lLeftWindows.Contains(eTopLeftWindow))
                            {
                                MullIntersection eIntersection = new MullIntersection();
                                eIntersection.UpperLeftWindow = eTopLeftWindow;
                                eIntersection.UpperRightWindow = eTopWindow;
                                eIntersection.LowerLeftWindow = eTopLeftWindow;
                                eIntersection.LowerRightWindow = Bottom;
                                eIntersection.FillMullsFromWindows();
                                if (eIntersection.MullPropertyCount > 2 && AreVMullsNeighbors(eIntersection.LowerVMull, eIntersection.UpperVMull, WG))
                                {
                                    eIntersections.Add(eIntersection);
                                    break;
                                }
                            }
                        }
                    }
                }
                // Window as lower-left corner, needing neighbors above and to its right. A window
                // above a right neighbor that is also above eWindow spans both upper slots, so
                // UpperVMull stays null and only the horizontal pair is checked.
                if (lMulledTopWindows.Count != 0 && lMulledRightWindows.Count != 0)
                {
                    AWindow Left = eWindow;
                    WindowList lTopWindows = lMulledTopWindows;
                    foreach (AWindow eRightWindow in lMulledRightWindows)
                    {
                        foreach (AWindow eRightTopWindow in eRightWindow.GetWindowsMulledToTop())
                        {
                            if (lTopWindows.Contains(eRightTopWindow))
                            {
                                MullIntersection eIntersection = new MullIntersection();
                                eIntersection.UpperLeftWindow = eRightTopWindow;
                                eIntersection.UpperRightWindow = eRightTopWindow;
                                eIntersection.LowerLeftWindow = Left;
                                eIntersection.LowerRightWindow = eRightWindow;
                                eIntersection.FillMullsFromWindows();
                                if (eIntersection.MullPropertyCount > 2 && AreHMullsNeighbors(eIntersection.LeftHMull, eIntersection.RightHMull, WG))
                                {
                                    eIntersections.Add(eIntersection);
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            return eIntersections;
        }
        /// <summary>
        /// Decides whether two horizontal mull segments, LeftMull to the left of RightMull, join
        /// across one junction. Both ends must agree: the top windows must be shared or vertically
        /// mulled, and so must the bottom windows; failing either returns false without further
        /// tests. Next, the pair is rejected if some other mull lies strictly between
        /// LeftMull.StartX and RightMull.EndX. The mulls checked are those on the top of a window
        /// under either mull, or on the bottom of a window over either mull.
        /// </summary>
        public static bool AreHMullsNeighbors(Mull LeftMull, Mull RightMull, AWindowGroup WG)
        {
            bool bRetVal = LeftMull.SharesTopWindow(RightMull) || LeftMull.AreTopWindowsVerticallyMulled(RightMull);
            if (bRetVal)
            {
                bRetVal = LeftMull.SharesBottomWindow(RightMull) || LeftMull.AreBottomWindowsVerticallyMulled(RightMull);
                if (bRetVal)
                {
                    foreach (IMulled eIMulled in LeftMull.BottomWindows)
                    {
                        foreach (Mull eMull in eIMulled.TopMulls)
                        {
                            // The & operator binds tighter than &&, so this reads as (neither of
                            // the pair) && (StartX and EndX strictly inside the pair's span).
                            if (eMull != LeftMull & eMull != RightMull && LeftMull.StartX < eMull.StartX & eMull.EndX < RightMull.EndX)
                            {
                                return false;
                            }
                        }
                    }
                    foreach (IMulled eIMulled in RightMull.BottomWindows)
                    {
                        foreach (Mull eMull in eIMulled.TopMulls)
                        {
                            if (eMull != LeftMull & eMull != RightMull && LeftMull.StartX < eMull.StartX & eMull.EndX < RightMull.EndX)
                            {
                                return false;
                            }
                        }
                    }
                    foreach (IMulled eIMulled in LeftMull.TopWindows)
                    {
                        foreach (Mull eMull in eIMulled.BottomMulls)
                        {
                            if (eMull != LeftMull & eMull != RightMull && LeftMull.StartX < eMull.StartX & eMull.EndX < RightMull.EndX)
                            {
                                return false;
                            }
                        }
                    }
                    foreach (IMulled eIMulled in RightMull.TopWindows)
                    {
                        foreach (Mull eMull in eIMulled.BottomMulls)
                        {
                            if (eMull != LeftMull & eMull != RightMull && LeftMull.StartX < eMull.StartX & eMull.EndX < RightMull.EndX)
                            {
                                return false;
                            }
                        }
                    }
                    // The gap between the two mulls, shrunk by 0.00001 on each side so that window
                    // sets that only touch its edges do not count. Example: LeftMull.EndX 10 and
                    // RightMull.StartX 10.5 give X 10.00001 to 10.49999. When the mulls touch,
                    // UpperX falls below LowerX and the window-set scan is skipped.
                    float LowerX = LeftMull.EndX + .00001f;
                    float UpperX = RightMull.StartX - .00001f;
                    float LowerY = Math.Min(LeftMull.StartY, RightMull.StartY) + .00001f;
                    float UpperY = Math.Max(LeftMull.EndY, RightMull.EndY) - .00001f;
                    if (UpperX > LowerX && UpperY > LowerY)
                    {
                        foreach (AWindowset eWindowset in WG.WindowSets)
                        {
                            // A window set lying in the gap blocks the join, unless it borders one
                            // of the two mulls or contains every window around both of them.
                            if (eWindowset.OverlapsX(LowerX, UpperX) && eWindowset.OverlapsY(LowerY, UpperY)
                                && !LeftMull.BottomWindowSets.Contains(eWindowset)
                                && !LeftMull.TopWindowSets.Contains(eWindowset)
                                && !RightMull.BottomWindowSets.Contains(eWindowset)
                                && !RightMull.TopWindowSets.Contains(eWindowset)
                                && !MullsWithinWindowSet(eWindowset, LeftMull, RightMull))
                            {
                                return false;
                            }
                        }
                    }
                }
            }
            // Reaches true only when every earlier test passed.
            return bRetVal;
        }
        /// <summary>
        /// Vertical counterpart of AreHMullsNeighbors, with the axes swapped. LowerMull sits below
        /// UpperMull, and their left and right windows must each be shared or horizontally mulled.
        /// No other mull facing those windows may lie strictly between LowerMull.StartY and
        /// UpperMull.EndY. No unrelated window set may sit in the gap between LowerMull.EndY and
        /// UpperMull.StartY.
        /// </summary>
        public static bool AreVMullsNeighbors(Mull LowerMull, Mull UpperMull, AWindowGroup WG)
        {
            bool bRetVal = LowerMull.SharesLeftWindow(UpperMull) || LowerMull.AreLeftWindowsHorizontallyMulled(UpperMull);
            if (bRetVal)
            {
                bRetVal = LowerMull.SharesRightWindow(UpperMull) || LowerMull.AreRightWindowsHorizontallyMulled(UpperMull);
                if (bRetVal)
                {
                    foreach (IMulled eIMulled in LowerMull.LeftWindows)
                    {
                        foreach (Mull eMull in eIMulled.RightMulls)
                        {
                            if (eMull != LowerMull & eMull != UpperMull && LowerMull.StartY < eMull.StartY & eMull.EndY < UpperMull.EndY)
                            {
                                return false;
                            }
                        }
                    }
                    foreach (IMulled eIMulled in UpperMull.LeftWindows)
                    {
                        foreach (Mull eMull in eIMulled.RightMulls)
                        {
                            if (eMull != LowerMull & eMull != UpperMull && LowerMull.StartY < eMull.StartY & eMull.EndY < UpperMull.EndY)
                            {
                                return false;
                            }
                        }
                    }
                    foreach (IMulled eIMulled in LowerMull.RightWindows)
                    {
                        foreach (Mull eMull in eIMulled.LeftMulls)
                        {
                            if (eMull != LowerMull & eMull != UpperMull && LowerMull.StartY < eMull.StartY & eMull.EndY < UpperMull.EndY)
                            {
                                return false;
                            }
                        }
                    }
                    foreach (IMulled eIMulled in UpperMull.RightWindows)
                    {
                        foreach (Mull eMull in eIMulled.LeftMulls)
                        {
                            if (eMull != LowerMull & eMull != UpperMull && LowerMull.StartY < eMull.StartY & eMull.EndY < UpperMull.EndY)
                            {
                                return false;
                            }
                        }
                    }
                    // The gap between the mulls in Y, taken across the combined X width of both,
                    // with the same 0.00001 inset as the horizontal check.
                    float LowerY = LowerMull.EndY + .00001f;
                    float UpperY = UpperMull.StartY - .00001f;
                    float LowerX = Math.Min(LowerMull.StartX, UpperMull.StartX) + .00001f;
                    float UpperX = Math.Max(LowerMull.EndX, UpperMull.EndX) - .00001f;
                    if (UpperX > LowerX && UpperY > LowerY)
                    {
                        foreach (AWindowset eWindowset in WG.WindowSets)
                        {
                            if (eWindowset.OverlapsY(LowerY, UpperY) && eWindowset.OverlapsX(LowerX, UpperX) 
                                && !LowerMull.LeftWindowSets.Contains(eWindowset)
                                & !LowerMull.RightWindowSets.Contains(eWindowset)
                                && !UpperMull.LeftWindowSets.Contains(eWindowset)
                                & !UpperMull.RightWindowSets.Contains(eWindowset)
                                && !MullsWithinWindowSet(eWindowset, LowerMull, UpperMull))
                            {
                                return false;
                            }
                        }
                    }
                }
            }
            return bRetVal;
        }
        /// <summary>
        /// Returns true only when every window on any side of either mull belongs to
        /// sourceWindowset; AddRangeUnique merges repeats first. The neighbor checks use this to
        /// allow a window set that wraps both mulls to sit in the gap. With no windows on any side,
        /// the loop does nothing and the result is true.
        /// </summary>
        public static bool MullsWithinWindowSet(AWindowset sourceWindowset, Mull firstMull, Mull secondMull)
        {
            MulledList lWindows = new MulledList();
            lWindows.AddRangeUnique(firstMull.TopWindows);
            lWindows.AddRangeUnique(firstMull.BottomWindows);
            lWindows.AddRangeUnique(secondMull.TopWindows);
            lWindows.AddRangeUnique(secondMull.BottomWindows);
            lWindows.AddRangeUnique(firstMull.LeftWindows);
            lWindows.AddRangeUnique(firstMull.RightWindows);
            lWindows.AddRangeUnique(secondMull.LeftWindows);
            lWindows.AddRangeUnique(secondMull.RightWindows);
            foreach (IMulled I in lWindows)
            {
                AWindow eWindow = (AWindow)I;
                if (!sourceWindowset.Windows.Contains(eWindow))
                {
                    return false;
                }
            }
            return true;
        }
    }
}
