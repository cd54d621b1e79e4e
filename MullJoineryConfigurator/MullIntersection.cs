/*
 * Models one junction where up to four mull segments meet among up to four windows: a horizontal
 * mull on the left and right, and a vertical mull above and below. Callers set the four corner
 * windows, then call FillMullsFromWindows to derive the mulls from the edges those windows share.
 * A window filling two corners leaves the mull between them null, which is how T-junctions are
 * represented. The rectangle, type-filter and orientation methods all read these eight properties,
 * and MullIntersectionList adds a lookup by the upper windows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZALDETIA.ParadigmPlus;
using ZALDETIA.CommonLibrary;
using ZALDETIA.Controls.RenderControl;

namespace GalvaBex.MullJoineryConfigurator
{
    public class MullIntersection
    {
        /// <summary>
        /// Grid position, used here only to build IntersectionID; both values start at 0.
        /// </summary>
        public int RowPosition;
        public int ColumnPosition;
        string m_IntersectionDelimiter;
        /// <summary>
        /// Example: row 2 and column 3 with the default delimiter give "2::3".
        /// </summary>
        public string IntersectionID { get { return String.Format("{0}{1}{2}", RowPosition.ToString(), IntersectionIDDelimiter, ColumnPosition.ToString()); } }
        public string IntersectionIDDelimiter
        {
            get 
            {
                // A null or empty delimiter, including one passed to the constructor, falls back
                // to the two-colon default.
                if (String.IsNullOrEmpty(m_IntersectionDelimiter))
                {
                    return "::";
                }
                return m_IntersectionDelimiter; 
            }
            set { m_IntersectionDelimiter = value; }
        }

        public MullIntersection()
        {

        }

        public MullIntersection(string intersectionDelimiter)
        {
            m_IntersectionDelimiter = intersectionDelimiter;
        }

        #region Mull Data
        MullTypes m_eFillType;
        public MullTypes MullTypeForFill { get { return m_eFillType; } set { m_eFillType = value; } }
        Mull m_LeftHMull;
        public Mull LeftHMull { get { return m_LeftHMull; } set { m_LeftHMull = value; } }
        Mull m_RightHMull;
        public Mull RightHMull { get { return m_RightHMull; } set { m_RightHMull = value; } }
        Mull m_LowerVMull;
        public Mull LowerVMull { get { return m_LowerVMull; } set { m_LowerVMull = value; } }
        Mull m_UpperVMull;
        public Mull UpperVMull { get { return m_UpperVMull; } set { m_UpperVMull = value; } }
        #endregion

        #region Window Data
        AWindow m_UpperLeftWindow;
        public AWindow UpperLeftWindow { get { return m_UpperLeftWindow; } set { m_UpperLeftWindow = value; } }
        AWindow m_UpperRightWindow;
        public AWindow UpperRightWindow { get { return m_UpperRightWindow; } set { m_UpperRightWindow = value; } }
        AWindow m_LowerRightWindow;
        public AWindow LowerRightWindow { get { return m_LowerRightWindow; } set { m_LowerRightWindow = value; } }
        AWindow m_LowerLeftWindow;
        public AWindow LowerLeftWindow { get { return m_LowerLeftWindow; } set { m_LowerLeftWindow = value; } }
        #endregion

        /// <summary>
        /// Collects the non-null mulls whose MullType equals the argument, in the order left,
        /// right, upper, lower. GetMullsNotOfType returns the complement over the same non-null
        /// mulls.
        /// </summary>
        public MullList GetMullsOfType(MullTypes MullType)
        {            
            MullList eMulls = new MullList(4);
            if (LeftHMull != null && LeftHMull.MullType == MullType) { eMulls.Add(LeftHMull); }
            if (RightHMull != null && RightHMull.MullType == MullType) { eMulls.Add(RightHMull); }
            if (UpperVMull != null && UpperVMull.MullType == MullType) { eMulls.Add(UpperVMull); }
            if (LowerVMull != null && LowerVMull.MullType == MullType) { eMulls.Add(LowerVMull); }
            return eMulls;
        }
        public MullList GetMullsNotOfType(MullTypes MullType)
        {            
            MullList eMulls = new MullList(4);
            if (LeftHMull != null && LeftHMull.MullType != MullType) { eMulls.Add(LeftHMull); }
            if (RightHMull != null && RightHMull.MullType != MullType) { eMulls.Add(RightHMull); }
            if (UpperVMull != null && UpperVMull.MullType != MullType) { eMulls.Add(UpperVMull); }
            if (LowerVMull != null && LowerVMull.MullType != MullType) { eMulls.Add(LowerVMull); }
            return eMulls;
        }
        /// <summary>
        /// True when the same mull object, compared with ==, sits on both sides, meaning the
        /// horizontal run passes straight through the junction.
        /// </summary>
        public bool HMullContinues()
        {
            return LeftHMull == RightHMull;
        }
        public bool VMullContinues()
        {
            return LowerVMull == UpperVMull;
        }
        /// <summary>
        /// How many of the four mull slots are set, from 0 to 4. GetAllIntersections requires 4 for
        /// a full cross and more than 2 for a T-junction.
        /// </summary>
        public int MullPropertyCount
        {
            get
            {
                int iCount = 0;
                if (UpperVMull != null) { iCount++; }
                if (LowerVMull != null) { iCount++; }
                if (LeftHMull != null) { iCount++; }
                if (RightHMull != null) { iCount++; }
                return iCount;
            }
        }
        /// <summary>
        /// Fills each empty mull slot from the mulls shared by the two windows on either side of
        /// it. A slot is left alone when it is already set or when its two windows are the same.
        /// When several mulls are shared, the one nearest the junction wins: lowest StartY for
        /// upper vertical, highest EndY for lower vertical, highest EndX for left horizontal,
        /// lowest StartX for right horizontal. Example: shared upper mulls starting at Y 40 and Y
        /// 20 give the one starting at 20. All four windows must be set before the call.
        /// </summary>
        public void FillMullsFromWindows()
        {
            if (UpperVMull == null && UpperLeftWindow != UpperRightWindow)
            {
                MullList IntersectingMulls = UpperLeftWindow.RightMulls.SetIntersection(UpperRightWindow.LeftMulls);
                if (IntersectingMulls.Count > 0)
                {
                    UpperVMull = IntersectingMulls[0];
                    for (int ii = 1; ii <= IntersectingMulls.Count - 1; ii++)
                    {
                        if (IntersectingMulls[ii].StartY < UpperVMull.StartY)
                        {
                            UpperVMull = IntersectingMulls[ii];
                        }
                    }
                }
            }
            if (LowerVMull == null && LowerLeftWindow != LowerRightWindow)
            {
                MullList IntersectingMulls = LowerLeftWindow.RightMulls.SetIntersection(LowerRightWindow.LeftMulls);
                if (IntersectingMulls.Count > 0)
                {
                    LowerVMull = IntersectingMulls[0];
                    for (int ii = 1; ii <= IntersectingMulls.Count - 1; ii++)
                    {
                        if (IntersectingMulls[ii].EndY > LowerVMull.EndY)
                        {
                            LowerVMull = IntersectingMulls[ii];
                        }
                    }
                }
            }
            if (LeftHMull == null && LowerLeftWindow != UpperLeftWindow)
            {
                MullList IntersectingMulls = LowerLeftWindow.TopMulls.SetIntersection(UpperLeftWindow.BottomMulls);
                if (IntersectingMulls.Count > 0)
                {
                    LeftHMull = IntersectingMulls[0];
                    for (int ii = 1; ii <= IntersectingMulls.Count - 1; ii++)
                    {
                        if (IntersectingMulls[ii].EndX > LeftHMull.EndX)
                        {
                            LeftHMull = IntersectingMulls[ii];
                        }
                    }
                }
            }
            if (RightHMull == null && LowerRightWindow != UpperRightWindow)
            {
                MullList IntersectingMulls = LowerRightWindow.TopMulls.SetIntersection(UpperRightWindow.BottomMulls);
                if (IntersectingMulls.Count > 0)
                {
                    RightHMull = IntersectingMulls[0];
                    for (int ii = 1; ii <= IntersectingMulls.Count - 1; ii++)
                    {
                        if (IntersectingMulls[ii].StartX < RightHMull.StartX)
                        {
                            RightHMull = IntersectingMulls[ii];
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Bounds of the opening around the junction: the bottom comes from the lower windows' EndY
        /// and the top from the upper windows' StartY. Where a vertical mull is missing, the width
        /// comes from the windows in the other row; with both present, Min and Max take the wider
        /// gap. Example: a lower-left window ending at X 30 and an upper-left one ending at 31 give
        /// a left edge of 30. The height is built the same way from the horizontal mulls.
        /// </summary>
        public ZALDETIARectangleF GetOuterRectangle()
        {
            float OuterLeft = 0;
            float OuterRight = 0;
            float OuterTop = 0;
            float OuterBottom = 0;
            if (UpperVMull == null)
            {
                OuterLeft = LowerLeftWindow.EndX;
                OuterRight = LowerRightWindow.StartX;
            }
            else if (LowerVMull == null)
            {
                OuterLeft = UpperLeftWindow.EndX;
                OuterRight = UpperRightWindow.StartX;
            }
            else
            {
                OuterLeft = Math.Min(LowerLeftWindow.EndX, UpperLeftWindow.EndX);
                OuterRight = Math.Max(LowerRightWindow.StartX, UpperRightWindow.StartX);
            }
            if (LeftHMull == null)
            {
                OuterBottom = LowerRightWindow.EndY;
                OuterTop = UpperRightWindow.StartY;
            }
            else if (RightHMull == null)
            {
                OuterBottom = LowerLeftWindow.EndY;
                OuterTop = UpperLeftWindow.StartY;
            }
            else
            {
                OuterBottom = Math.Min(LowerLeftWindow.EndY, LowerRightWindow.EndY);
                OuterTop = Math.Max(UpperLeftWindow.StartY, UpperRightWindow.StartY);
            }
            return ZALDETIARectangleF.FromLBRT(OuterLeft, OuterBottom, OuterRight, OuterTop);
        }

        /// <summary>
        /// Tightest box at the junction. With all four mulls present, it takes the inner edge of
        /// each pair of windows; otherwise it falls back to GetOuterRectangle.
        /// </summary>
        public ZALDETIARectangleF GetInnerRectangle()
        {
            if (UpperVMull == null || LowerVMull == null || LeftHMull == null || RightHMull == null)
            {
                return GetOuterRectangle();
            }

            float fLeft = Math.Max(LowerLeftWindow.EndX, UpperLeftWindow.EndX);
            float fRight = Math.Min(LowerRightWindow.StartX, UpperRightWindow.StartX);
            float fBottom = Math.Max(LowerLeftWindow.EndY, LowerRightWindow.EndY);
            float fTop = Math.Min(UpperLeftWindow.StartY, UpperRightWindow.StartY);

            // When the upper windows' bottoms line up within five decimals, the width comes from
            // the lower vertical mull's X span. Otherwise, when the lower windows' tops line up,
            // it comes from the upper vertical mull. The height is chosen the same way from the
            // horizontal mulls when a column's edges line up.
            if (GeneralMath.EqualWithinFiveDecimals(UpperLeftWindow.StartY, UpperRightWindow.StartY))
            {
                fLeft = LowerVMull.StartX;
                fRight = LowerVMull.EndX;
            }
            else if (GeneralMath.EqualWithinFiveDecimals(LowerLeftWindow.EndY, LowerRightWindow.EndY))
            {
                fLeft = UpperVMull.StartX;
                fRight = UpperVMull.EndX;
            }

            if (GeneralMath.EqualWithinFiveDecimals(LowerLeftWindow.EndX, UpperLeftWindow.EndX))
            {
                fBottom = RightHMull.StartY;
                fTop = RightHMull.EndY;
            }
            else if (GeneralMath.EqualWithinFiveDecimals(LowerRightWindow.StartX, UpperRightWindow.StartX))
            {
                fBottom = LeftHMull.StartY;
                fTop = LeftHMull.EndY;
            }
            return ZALDETIARectangleF.FromLBRT(fLeft, fBottom, fRight, fTop);
        }
        /// <summary>
        /// Less-or-equal that also accepts values equal within five decimals.
        /// </summary>
        bool LessThanOrEqual(float LeftVal, float RightVal)
        {
            return LeftVal <= RightVal || GeneralMath.EqualWithinFiveDecimals(LeftVal, RightVal);
        }

        /// <summary>
        /// Horizontal gives left then right, and vertical gives lower then upper, skipping nulls;
        /// any other orientation value gives an empty list.
        /// </summary>
        public MullList FindMullsByOrientation(MullOrientations mullOrientation)
        {
            MullList foundMulls = new MullList(2);
            if (mullOrientation == MullOrientations.Horizontal)
            {
                if (this.LeftHMull != null)
                {
                    foundMulls.Add(LeftHMull);
                }
                if (this.RightHMull != null)
                {
                    foundMulls.Add(RightHMull);
                }
            }
            else if (mullOrientation == MullOrientations.Vertical)
            {
                if (this.LowerVMull != null)
                {
                    foundMulls.Add(LowerVMull);
                }
                if (this.UpperVMull != null)
                {
                    foundMulls.Add(UpperVMull);
                }
            }
            return foundMulls;
        }
    }

    public class MullIntersectionList : List<MullIntersection>
    {
        public MullIntersectionList()
            : base()
        {
        }
        public MullIntersectionList(int capacity)
            : base(capacity)
        {
        }
        public MullIntersectionList(IEnumerable<MullIntersection> collection)
            : base(collection)
        {
        }
        /// <summary>
        /// Returns the first intersection whose upper-left and upper-right windows both match by
        /// ==, or null if none does. For a junction under a window that spans both top slots, pass
        /// that window twice.
        /// </summary>
        public MullIntersection FindByUpperWindows(AWindow UpperLeftWindow, AWindow UpperRightWindow)
        {
            foreach (MullIntersection eIntersection in this)
            {
                if (eIntersection.UpperLeftWindow == UpperLeftWindow & eIntersection.UpperRightWindow == UpperRightWindow)
                {
                    return eIntersection;
                }
            }
            return null;
        }
    }

    /// <summary>
    /// Pairs one mull with a list of intersections and holds no logic of its own.
    /// </summary>
    public class MullToIntersections
    {
        public Mull SourceMull;
        public MullIntersectionList SourceMullIntersctions;

        public MullToIntersections(Mull mull, MullIntersectionList mullIntersections)
        {
            SourceMull = mull;
            SourceMullIntersctions = mullIntersections;
        }
    }
}
