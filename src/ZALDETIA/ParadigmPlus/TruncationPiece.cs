/*
 * Wraps a single line or arc prime, derives from it a pair of parallel primes at a chosen width,
 * and later moves the ends of that pair to fit intersections. SetOrigin, which the constructor
 * also calls, fixes the piece type, ID and group from the prime. SetWidth then builds Pair
 * according to the ExtendFrom setting, using PickPair and the reference point to choose a side,
 * and creates a fresh TruncationInfo from the pair's end points or angles. SetTruncationInfo
 * records moved end points or angles in that info without touching the primes, and Truncate
 * afterwards replaces the Pair primes with ones rebuilt from it. GetSerialization writes settings
 * and prime IDs as XML, and LoadSerialization restores them by looking the IDs up in prime lists
 * the caller supplies.
 */
using System;
using System.Text;
using System.Xml;

namespace ZALDETIA.ParadigmPlus
{
    #region public class TruncationPiece
    /// <summary>
    /// The m_tType value decides which origin field is read and which prime class every Pair entry
    /// is cast to, so an origin of one class must be paired only with primes of the same class, or
    /// the casts throw InvalidCastException.
    /// </summary>
    public class TruncationPiece
    {
        #region Declarations
        #region Enums
        /// <summary>
        /// Stored with each piece and written to XML as its integer value, so reordering these
        /// members would change how saved documents load.
        /// </summary>
        public enum ParentTypes { Default, Channel, Caming, Spacer };

        /// <summary>
        /// Empty means SetOrigin has not accepted a line or an arc. In that case most members
        /// return 0, an empty string or NaN, or do nothing. The value is saved as an integer, so
        /// member order matters for loading.
        /// </summary>
        public enum Type { Empty, Straight, Radius };

        /// <summary>
        /// Chooses which setting PickPair consults. Extend uses the piece's ExtendFrom value, and
        /// Remove maps the RemovePair value onto Inside or Outside.
        /// </summary>
        public enum PickType { Extend, Remove }
        #endregion

        private int SerializationVersion;

        //  what type of parent this piece serves
        private Guid m_oParentID;
        /// <summary>
        /// Not taken from the origin prime. It comes only from the constructor, the ParentType
        /// setter or the XML node, and GetClone copies it across explicitly.
        /// </summary>
        private TruncationPiece.ParentTypes m_eParentType;

        private Guid m_oID;
        /// <summary>
        /// Kept in step with m_sType by SetOrigin. Switches on this enum decide which origin field
        /// is read and what class the Pair entries are cast to.
        /// </summary>
        private Type m_tType;
        /// <summary>
        /// Full type name of the origin prime's class. SetTruncationInfo switches on this string
        /// rather than on m_tType, so the two must agree; an empty string makes SetTruncationInfo
        /// only raise the Cut flag.
        /// </summary>
        private String m_sType;
        /// <summary>
        /// A given SetOrigin call assigns only one of this field and m_alOriginArc, chosen by the
        /// prime's runtime class.
        /// </summary>
        private ZALDETIA.Controls.RenderControl.Primes.DrawLine m_alOriginLine;
        private ZALDETIA.Controls.RenderControl.Primes.DrawArc m_alOriginArc;

        //These are the main parallel prime pieces
        private System.Collections.ArrayList m_alPair;
        //These are pieces that will be used to fill the kerf
        private System.Collections.ArrayList m_alCouple;
        //Truncation info uses data gathered during extension calculation and stores them for major re-used
        private ZALDETIA.Controls.RenderControl.Primes.TruncationInfo m_oInfo;
        /// <summary>
        /// PickPair uses this point to tell the two Pair entries apart by their distance from it.
        /// The default constructor leaves it at (0,0).
        /// </summary>
        private System.Drawing.PointF m_oReferencePoint;

        /// <summary>
        /// In SetWidth this decides whether the pair is built around the origin (Center) or from
        /// the origin out to one side (Inside or Outside).
        /// </summary>
        private ExtendFrom m_eExtendFrom;

        /*
         * Removal pieces will need to be sent outside this class to generate
         * lost ace and reflow mask parts if required.
         */

        private RemovePair m_eRemovePair;
        /*
         * Width is used to determe how deep the thickness
         * should be extended.
         */
        private float m_fWidth;

        /// <summary>
        /// Copied from the origin prime by SetOrigin, then overwritten by the stored Group value
        /// when loading from XML.
        /// </summary>
        private int m_iGroup;
        #endregion

        // ------------------------------------------------------------------------

        #region Constructors
        public TruncationPiece(Guid ParentID, ParentTypes ParentType, Object oPrime, System.Drawing.PointF ReferencePoint, ExtendFrom Direction)
        {
            // The ID starts empty and SetOrigin replaces it with the origin prime's ID, so a piece
            // built without a prime keeps Guid.Empty.
            this.m_oID = Guid.Empty;
            this.m_oParentID = ParentID;
            this.m_tType = Type.Empty;
            this.m_sType = "";
            this.m_alPair = new System.Collections.ArrayList();
            this.m_alCouple = new System.Collections.ArrayList();
            this.m_oReferencePoint = ReferencePoint;
            this.m_eExtendFrom = Direction;
            this.m_eRemovePair = RemovePair.None;
            // An empty TruncationInfo is created so that SetTruncationInfo and Truncate have an
            // object to use even before SetWidth builds the real one from the pair geometry.
            this.m_oInfo = new ZALDETIA.Controls.RenderControl.Primes.TruncationInfo();

            this.m_eParentType = ParentType;

            // A null prime leaves the type as Empty. The piece can still get an origin later
            // through SetOrigin or LoadSerialization.
            if (oPrime == null)
                return;

            this.SetOrigin(oPrime);
        }

        /// <summary>
        /// Parameterless form used before LoadSerialization fills the fields: no parent, Default
        /// parent type, no origin, reference point (0,0) and Center extension.
        /// </summary>
        public TruncationPiece() :
            this(Guid.Empty, ParentTypes.Default, null, new System.Drawing.PointF(0, 0), ExtendFrom.Center)
        {
        }

        /// <summary>
        /// Same as the full constructor with ParentTypes.Default. GetClone uses this form and then
        /// sets ParentType itself.
        /// </summary>
        public TruncationPiece(Guid ParentID, Object oPrime, System.Drawing.PointF ReferencePoint, ExtendFrom Direction) :
            this(ParentID, ParentTypes.Default, oPrime, ReferencePoint, Direction)
        {
        }
        #endregion

        // -----------------------------------------------------------------------

        #region Additions to support glue up correction kerfing.
        public float X1
        {
            get
            {
                // The arc is checked before the line, so if both origin fields were ever assigned,
                // the arc's coordinates win. With neither assigned the result is NaN, which
                // compares false with any number.
                if (this.m_alOriginArc != null)
                    return this.m_alOriginArc.X1;
                else if (this.m_alOriginLine != null)
                    return this.m_alOriginLine.X1;
                else
                    return float.NaN;
            }
        }

        /// <summary>
        /// Same arc-first lookup as X1, for the start point's Y coordinate; NaN when no origin is
        /// set.
        /// </summary>
        public float Y1
        {
            get
            {
                if (this.m_alOriginArc != null)
                    return this.m_alOriginArc.Y1;
                else if (this.m_alOriginLine != null)
                    return this.m_alOriginLine.Y1;
                else
                    return float.NaN;
            }
        }

        /// <summary>
        /// End point X of the origin prime, using the same arc-first rule; NaN when no origin is
        /// set.
        /// </summary>
        public float X2
        {
            get
            {
                if (this.m_alOriginArc != null)
                    return this.m_alOriginArc.X2;
                else if (this.m_alOriginLine != null)
                    return this.m_alOriginLine.X2;
                else
                    return float.NaN;
            }
        }

        /// <summary>
        /// End point Y of the origin prime, using the same arc-first rule; NaN when no origin is
        /// set.
        /// </summary>
        public float Y2
        {
            get
            {
                if (this.m_alOriginArc != null)
                    return this.m_alOriginArc.Y2;
                else if (this.m_alOriginLine != null)
                    return this.m_alOriginLine.Y2;
                else
                    return float.NaN;
            }
        }


        /// <summary>
        /// Displays a bit more information on the piece to enable debugging and verification of the piece position/origin.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // An Empty piece returns an empty string. Otherwise the result is a type tag, a tab
            // and the two end points rounded to four decimals; for example, a line from (0,0) to
            // (10.123456,0) reads Line, a tab, then 0,0 to 10.1235,0.
            string result = "";
            if (this.m_tType == Type.Straight)  //Straight
                result = result + "Line\t" + Math.Round(this.m_alOriginLine.X1, 4).ToString() + "," + Math.Round(this.m_alOriginLine.Y1, 4).ToString() +
                    " to " + Math.Round(this.m_alOriginLine.X2, 4).ToString() + "," + Math.Round(this.m_alOriginLine.Y2, 4).ToString();
            else if (this.m_tType == Type.Radius)  //Radius
                result = result + "Arc\t" + Math.Round(this.m_alOriginArc.X1, 4).ToString() + "," + Math.Round(this.m_alOriginArc.Y1, 4).ToString() +
                     " to " + Math.Round(this.m_alOriginArc.X2, 4).ToString() + "," + Math.Round(this.m_alOriginArc.Y2, 4).ToString();

            return result;
        }

        /// <summary>
        /// Pieces of different types never match. For the same type the decision is left to the
        /// origin prime's ComparePointsTo, and any result of zero or more counts as a match. Two
        /// Empty pieces return false because neither branch runs. piece2 must not be null, since
        /// its methods are called directly.
        /// </summary>
        public bool IsSameOrigin(TruncationPiece piece2)
        {
            if (this.m_tType != piece2.GetPieceType())
                return false;

            bool result = false;

            Object oFirst, oSecond;
            this.GetOrigin(out oFirst);
            piece2.GetOrigin(out oSecond);

            if (this.m_tType == Type.Radius)
            {
                if (((ZALDETIA.Controls.RenderControl.Primes.DrawArc)oFirst).ComparePointsTo((ZALDETIA.Controls.RenderControl.Primes.DrawArc)oSecond) >= 0)
                    result = true;
            }
            else if (this.m_tType == Type.Straight)
                if (((ZALDETIA.Controls.RenderControl.Primes.DrawLine)oFirst).ComparePointsTo((ZALDETIA.Controls.RenderControl.Primes.DrawLine)oSecond) >= 0)
                    result = true;
            return result;
        }

        /// <summary>
        /// Each Pair entry is formatted inside its own try block, so a missing index or an entry of
        /// the wrong class just drops that part. A piece whose SetWidth has not run yields an empty
        /// string. Each part starts with a tab, for example a tab, then L1, 0,0.5 to 10,0.5, then a
        /// tab and the L2 part.
        /// </summary>
        public string PairToString()
        {
            string result = "";
            if (this.m_tType == Type.Straight)  //Straight
            {
                try
                {
                    ZALDETIA.Controls.RenderControl.Primes.DrawLine line = (ZALDETIA.Controls.RenderControl.Primes.DrawLine)this.m_alPair[0];
                    result = result + "\tL1, " + Math.Round(line.X1, 4).ToString() + "," + Math.Round(line.Y1, 4).ToString() +
                    " to " + Math.Round(line.X2, 4).ToString() + "," + Math.Round(line.Y2, 4).ToString();
                }
                catch { }
                try
                {
                    ZALDETIA.Controls.RenderControl.Primes.DrawLine line = (ZALDETIA.Controls.RenderControl.Primes.DrawLine)this.m_alPair[1];
                    result = result + "\tL2, " + Math.Round(line.X1, 4).ToString() + "," + Math.Round(line.Y1, 4).ToString() +
                    " to " + Math.Round(line.X2, 4).ToString() + "," + Math.Round(line.Y2, 4).ToString();
                }
                catch
                { }
            }
            else if (this.m_tType == Type.Radius)  //Radius
            {
                try
                {
                    ZALDETIA.Controls.RenderControl.Primes.DrawArc arc = (ZALDETIA.Controls.RenderControl.Primes.DrawArc)this.m_alPair[0];
                    result = result + "\tA1, " + Math.Round(arc.X1, 4).ToString() + "," + Math.Round(arc.Y1, 4).ToString() +
                    " to " + Math.Round(arc.X2, 4).ToString() + "," + Math.Round(arc.Y2, 4).ToString();
                }
                catch { }
                try
                {
                    ZALDETIA.Controls.RenderControl.Primes.DrawArc arc = (ZALDETIA.Controls.RenderControl.Primes.DrawArc)this.m_alPair[1];
                    result = result + "\tA2, " + Math.Round(arc.X1, 4).ToString() + "," + Math.Round(arc.Y1, 4).ToString() +
                    " to " + Math.Round(arc.X2, 4).ToString() + "," + Math.Round(arc.Y2, 4).ToString();
                }
                catch { }
            }

            return result;
        }

        /// <summary>
        /// Makes a copy of of TruncationPiece to use elsewhere.
        /// </summary>
        /// <returns></returns>
        public TruncationPiece GetClone()
        {
            // The clone is built from the same origin object, so the constructor's SetOrigin takes
            // its ID and Group again from that prime, not from this piece's fields. Any value set
            // through the ID or Group setters is therefore not carried over.
            Object o;
            this.GetOrigin(out o);
            TruncationPiece result = new TruncationPiece(this.m_oParentID, o, this.m_oReferencePoint, this.m_eExtendFrom);
            result.Extend = this.m_eExtendFrom;
            result.Remove = this.m_eRemovePair;
            result.Width = this.m_fWidth;

            result.ParentType = m_eParentType;

            // A null TruncationInfo leaves the clone with the empty one created by its
            // constructor. Otherwise the clone receives the result of Clone().
            if (this.m_oInfo != null)
                result.TInfo = this.m_oInfo.Clone();

            // Pair and Couple entries are duplicated through PrimeHelper.GetClone, keyed by each
            // entry's runtime type name, in the same order. Index 0 and 1 therefore keep their
            // meaning for PickPair and Truncate.
            for (int i = 0; i < this.m_alPair.Count; i++)
                result.Pair.Add(ZALDETIA.Controls.RenderControl.Primes.PrimeHelper.GetClone(this.m_alPair[i].GetType().ToString(), this.m_alPair[i]));

            for (int i = 0; i < this.m_alCouple.Count; i++)
                result.Couple.Add(ZALDETIA.Controls.RenderControl.Primes.PrimeHelper.GetClone(this.m_alCouple[i].GetType().ToString(), this.m_alCouple[i]));

            return result;
        }
        #endregion

        // -----------------------------------------------

        #region Properties
        #region ID Properties
        public Guid ID
        {
            get { return m_oID; }
            set { m_oID = value; }
        }

        public Guid ParentID
        {
            get { return m_oParentID; }
            set { m_oParentID = value; }
        }

        public ParentTypes ParentType
        {
            get { return m_eParentType; }
            set { m_eParentType = value; }
        }
        #endregion

        public System.Drawing.PointF ReferencePoint
        {
            get { return m_oReferencePoint; }
            set { m_oReferencePoint = value; }
        }

        /// <summary>
        /// Changing this does not rebuild the pair; SetWidth must be called again for the new value
        /// to take effect.
        /// </summary>
        public ExtendFrom Extend
        {
            get { return m_eExtendFrom; }
            set { m_eExtendFrom = value; }
        }

        public RemovePair Remove
        {
            get { return m_eRemovePair; }
            set { m_eRemovePair = value; }
        }

        /// <summary>
        /// Setting Width alone leaves Pair unchanged. SetWidth() with no argument rebuilds the pair
        /// from the stored value.
        /// </summary>
        public float Width
        {
            get { return m_fWidth; }
            set { m_fWidth = value; }
        }

        public int Group
        {
            get { return m_iGroup; }
            set { m_iGroup = value; }
        }

        /// <summary>
        /// SetWidth replaces this object whenever it builds at least two pair pieces, so a
        /// reference taken earlier no longer reflects the piece.
        /// </summary>
        public ZALDETIA.Controls.RenderControl.Primes.TruncationInfo TInfo
        {
            get { return this.m_oInfo; }
            set { this.m_oInfo = value; }
        }

        /// <summary>
        /// Length of the origin prime narrowed to float; 0 for an Empty piece.
        /// </summary>
        public float CenterLength
        {
            get
            {
                switch (this.m_tType)
                {
                    case Type.Straight: return (float)this.m_alOriginLine.Length;
                    case Type.Radius: return (float)this.m_alOriginArc.Length;
                    default: return 0;
                }
            }
        }

        /// <summary>
        /// Index 0 and 1 hold the two parallel pieces. After an Inside or Outside SetWidth, index 0
        /// is a copy of the origin and index 1 is the chosen offset. SetWidth assigns a new list,
        /// so a list obtained here earlier is not updated.
        /// </summary>
        public System.Collections.ArrayList Pair
        {
            get { return m_alPair; }
            set { m_alPair = value; }
        }
        /// <summary>
        /// AddCouples fills this list only with DrawLine connectors, and GetSerialization relies on
        /// that by casting every entry to DrawLine.
        /// </summary>
        public System.Collections.ArrayList Couple
        {
            get { return m_alCouple; }
            set { m_alCouple = value; }
        }

        /// <summary>
        /// Returns the shorter of the two pair lengths, or the second one on a tie; for example,
        /// lengths 9.5 and 10.5 give 9.5. Returns 0 when the pair list is empty or the piece is
        /// Empty.
        /// </summary>
        public float ShortLength
        {
            get
            {
                if (this.m_alPair.Count > 0)
                {
                    switch (this.m_tType)
                    {
                        case Type.Straight:
                            ZALDETIA.Controls.RenderControl.Primes.DrawLine line1 = (ZALDETIA.Controls.RenderControl.Primes.DrawLine)this.m_alPair[0];
                            ZALDETIA.Controls.RenderControl.Primes.DrawLine line2 = (ZALDETIA.Controls.RenderControl.Primes.DrawLine)this.m_alPair[1];
                            if (line1.Length < line2.Length)
                                return (float)line1.Length;
                            else
                                return (float)line2.Length;
                        case Type.Radius:
                            ZALDETIA.Controls.RenderControl.Primes.DrawArc arc1 = (ZALDETIA.Controls.RenderControl.Primes.DrawArc)this.m_alPair[0];
                            ZALDETIA.Controls.RenderControl.Primes.DrawArc arc2 = (ZALDETIA.Controls.RenderControl.Primes.DrawArc)this.m_alPair[1];
                            if (arc1.Length < arc2.Length)
                                return (float)arc1.Length;
                            else
                                return (float)arc2.Length;
                    }
                }
                return 0;
            }
        }

        /// <summary>
        /// Mirror of ShortLength: lengths 9.5 and 10.5 give 10.5, and a tie gives the second
        /// entry's length.
        /// </summary>
        public float LongLength
        {
            get
            {
                if (this.m_alPair.Count > 0)
                {
                    switch (this.m_tType)
                    {
                        case Type.Straight:
                            ZALDETIA.Controls.RenderControl.Primes.DrawLine line1 = (ZALDETIA.Controls.RenderControl.Primes.DrawLine)this.m_alPair[0];
                            ZALDETIA.Controls.RenderControl.Primes.DrawLine line2 = (ZALDETIA.Controls.RenderControl.Primes.DrawLine)this.m_alPair[1];
                            if (line1.Length > line2.Length)
                                return (float)line1.Length;
                            else
                                return (float)line2.Length;
                        case Type.Radius:
                            ZALDETIA.Controls.RenderControl.Primes.DrawArc arc1 = (ZALDETIA.Controls.RenderControl.Primes.DrawArc)this.m_alPair[0];
                            ZALDETIA.Controls.RenderControl.Primes.DrawArc arc2 = (ZALDETIA.Controls.RenderControl.Primes.DrawArc)this.m_alPair[1];
                            if (arc1.Length > arc2.Length)
                                return (float)arc1.Length;
                            else
                                return (float)arc2.Length;
                    }
                }
                return 0;
            }
        }
        #endregion

        // -----------------------------------------------

        #region TruncationInfo Functions
        private float GetAngleAtDistance(int whichPair, double distance)
        {
            // Converts an arc length into the degrees it spans on the selected pair arc, using
            // half the bounding Height as the radius: angle = 360 times distance divided by 2π r.
            // For r = 10 and distance 3.1416 this gives 18 degrees.
            float radius = (((ZALDETIA.Controls.RenderControl.Primes.DrawArc)this.m_alPair[whichPair]).Height / 2.0f);
            return (float)Convert.ToSingle((360 * distance) / (2 * Math.PI * radius));
        }

        /// <summary>
        /// Finds the direction from TheOtherEnd towards TruncatedEnd and moves IntersectPoint back
        /// along it by distance, towards the other end. Example: truncated end (10,0), other end
        /// (0,0), intersect (8,0) and distance 2 give angle 0, move (2,0) and the new point (6,0).
        /// A negative distance moves the point the other way, past the intersection.
        /// </summary>
        private System.Drawing.PointF GetPointAtDistance(System.Drawing.PointF TruncatedEnd, System.Drawing.PointF TheOtherEnd, System.Drawing.PointF IntersectPoint, double distance)
        {
            float dist_x = TruncatedEnd.X - TheOtherEnd.X;
            // Atan2 handles vertical segments and every quadrant. When both ends coincide it
            // returns 0, so the shift is applied along the X axis only.
            double rad_a = Math.Atan2(TruncatedEnd.Y - TheOtherEnd.Y, dist_x);
            float move_x = Convert.ToSingle(distance * Math.Cos(rad_a));
            float move_y = Convert.ToSingle(distance * Math.Sin(rad_a));

            System.Drawing.PointF new_point = IntersectPoint;
            new_point.X = IntersectPoint.X - move_x;
            new_point.Y = IntersectPoint.Y - move_y;

            return new_point;
        }

        #region SetTruncationInfo
        /// <summary>
        /// Shorthand that neither fixes the arc side from WhichPoint nor allows lengthening. Only
        /// cuts that shorten a line, or that pass the arc span test, are kept.
        /// </summary>
        public void SetTruncationInfo(int WhichPair, int WhichPoint, System.Drawing.PointF IntersectPoint, float IntersectAngle, double distance)
        {
            this.SetTruncationInfo(false, false, WhichPair, WhichPoint, IntersectPoint, IntersectAngle, distance);
        }

        /// <summary>
        /// Variant that lets the caller fix the arc side through WhichPoint but still forbids
        /// lengthening.
        /// </summary>
        public void SetTruncationInfo(bool UsePassedArcPoint, int WhichPair, int WhichPoint, System.Drawing.PointF IntersectPoint, float IntersectAngle, double distance)
        {
            this.SetTruncationInfo(UsePassedArcPoint, false, WhichPair, WhichPoint, IntersectPoint, IntersectAngle, distance);
        }

        /// <summary>
        /// Records one intersection in the TruncationInfo without touching the Pair primes;
        /// Truncate applies it later. WhichPair selects pair piece 0 or 1, and WhichPoint selects
        /// its end 0 or 1. For lines the end is moved distance back from IntersectPoint. For arcs
        /// the end angle is set to IntersectAngle plus or minus distance converted to degrees.
        /// </summary>
        public void SetTruncationInfo(bool UsePassedArcPoint, bool CanExtend, int WhichPair, int WhichPoint, System.Drawing.PointF IntersectPoint, float IntersectAngle, double distance)
        {
            // Cut is raised before any test, so even a call that moves no end makes the next
            // Truncate rebuild the pair from the stored info.
            this.m_oInfo.Cut = true;

            switch (this.m_sType)
            {
                case "ZALDETIA.Controls.RenderControl.Primes.DrawLine":
                    //TruncatedEnd stands for the end we intersected with our original connecting line, meaning this end needs to be truncated in order to accomadate the full connecting line.
                    int TheOtherEnd = Math.Abs(WhichPoint - 1);

                    // The new end is placed distance short of the intersection, measured back
                    // towards the fixed end. TheOtherEnd maps WhichPoint 0 to 1 and 1 to 0.
                    System.Drawing.PointF new_point = this.GetPointAtDistance(this.m_oInfo.LinePoints[WhichPair, WhichPoint], this.m_oInfo.LinePoints[WhichPair, TheOtherEnd], IntersectPoint, distance);

                    // Both lengths are measured from the fixed end, so comparing them tells
                    // whether the move shortens or lengthens the piece. With the example from
                    // GetPointAtDistance, the length drops from 10 to 6.
                    double ori_length = Math.Sqrt(Math.Pow(this.m_oInfo.LinePoints[WhichPair, WhichPoint].X - this.m_oInfo.LinePoints[WhichPair, TheOtherEnd].X, 2) + Math.Pow(this.m_oInfo.LinePoints[WhichPair, WhichPoint].Y - this.m_oInfo.LinePoints[WhichPair, TheOtherEnd].Y, 2));
                    double new_length = Math.Sqrt(Math.Pow(new_point.X - this.m_oInfo.LinePoints[WhichPair, TheOtherEnd].X, 2) + Math.Pow(new_point.Y - this.m_oInfo.LinePoints[WhichPair, TheOtherEnd].Y, 2));

                    // Without CanExtend, a move is kept only when it strictly shortens the line,
                    // so an equal length is ignored. With CanExtend, every call overwrites the
                    // end; this differs from the arc branch, which keeps only the first extension.
                    if (CanExtend || (new_length < ori_length))
                    {
                        this.m_oInfo.CutPoints[WhichPair, WhichPoint] = true;
                        this.m_oInfo.LinePoints[WhichPair, WhichPoint] = new_point;
                    }

                    break;

                case "ZALDETIA.Controls.RenderControl.Primes.DrawArc":

                    // Converts distance into degrees on the chosen pair arc. newAngle1 lies that
                    // many degrees past IntersectAngle and newAngle2 that many before it; with
                    // IntersectAngle 45 and 18 degrees, newAngle1 is 63 and newAngle2 is 27.
                    float truncatedAngleDistance360 = this.GetAngleAtDistance(WhichPair, distance);
                    float newAngle1 = IntersectAngle + truncatedAngleDistance360;
                    float newAngle2 = IntersectAngle - truncatedAngleDistance360;

                    float intersectAngle = IntersectAngle;
                    float startAngle = this.m_oInfo.ArcAngles[WhichPair, 0];
                    float endAngle = this.m_oInfo.ArcAngles[WhichPair, 1];

                    // All angles are reduced with the % operator, which keeps the sign: 370
                    // becomes 10, but -30 stays -30. The comparisons that follow work on these
                    // reduced values.
                    IntersectAngle = IntersectAngle % 360;
                    newAngle1 = newAngle1 % 360;
                    newAngle2 = newAngle2 % 360;
                    startAngle = startAngle % 360;
                    endAngle = endAngle % 360;
                    intersectAngle = intersectAngle % 360;

                    bool isLeftArc = false;
                    bool isRightArc = false;

                    // Without CanExtend the cut is dropped, after Cut was already raised, by a
                    // span test. When start is not above end, the method stops if newAngle2 >
                    // endAngle or newAngle1 < startAngle; for example, start 0, end 90 and
                    // intersect 45 plus or minus 18 give 63 and 27, so it continues. When start is
                    // above end, it stops only if both tests hold together.
                    if (!CanExtend)
                    {
                        if (startAngle > endAngle)
                        {
                            if (newAngle2 > endAngle && startAngle > newAngle1)
                                return;
                        }
                        else
                        {
                            if (newAngle2 > endAngle || startAngle > newAngle1)
                                return;
                        }
                    }

                    // With UsePassedArcPoint the side comes straight from WhichPoint: 0 updates
                    // the start angle at index 0, and any other value updates the end angle at
                    // index 1.
                    if (UsePassedArcPoint)
                    {
                        //If the Arcpoint is point 0 in arcangles, then it is our left arc, if it is point1 then it should be our right arc.
                        if (WhichPoint == 0)
                            isLeftArc = true;
                        else
                            isRightArc = true;
                    }
                    else
                    {
                        // Otherwise the intersection goes to whichever end it is angularly nearer.
                        // When one angle is 180 or above and the other is below, the distance
                        // through 0 degrees is also tried and the smaller one kept. Example: start
                        // 350, end 90, intersect 10 give left = min(340, 20) = 20 and right = |90
                        // - 10| = 80, so the start side is cut.
                        float leftDistance;
                        if (startAngle >= 180 && intersectAngle < 180)
                        {
                            leftDistance = Math.Min(Math.Abs(startAngle - intersectAngle), Math.Abs((360 + intersectAngle) - startAngle));
                        }
                        else if (intersectAngle >= 180 && startAngle < 180)
                        {
                            leftDistance = Math.Min(Math.Abs(startAngle - intersectAngle), Math.Abs((360 + startAngle) - intersectAngle));
                        }
                        else
                        {
                            leftDistance = Math.Abs(startAngle - intersectAngle);
                        }

                        float rightDistance;
                        if (endAngle >= 180 && intersectAngle < 180)
                        {
                            rightDistance = Math.Min(Math.Abs(endAngle - intersectAngle), Math.Abs((360 + intersectAngle) - endAngle));
                        }
                        else if (intersectAngle >= 180 && endAngle < 180)
                        {
                            rightDistance = Math.Min(Math.Abs(endAngle - intersectAngle), Math.Abs((360 + endAngle) - intersectAngle));
                        }
                        else
                        {
                            rightDistance = Math.Abs(endAngle - intersectAngle);
                        }

                        // A tie between the two distances goes to the end side.
                        if (leftDistance < rightDistance)
                            isLeftArc = true;
                        else
                            isRightArc = true;

                    }

                    // With CanExtend, an end already marked in CutPoints is left alone, so the
                    // first extension for each end wins. Without CanExtend, each call overwrites
                    // the angle. The start end receives newAngle1 and the end side receives
                    // newAngle2.
                    if ((isLeftArc && CanExtend && this.m_oInfo.CutPoints[WhichPair, 0] == false) || (isLeftArc && CanExtend == false))
                    {
                        this.m_oInfo.CutPoints[WhichPair, 0] = true;
                        this.m_oInfo.ArcAngles[WhichPair, 0] = newAngle1;
                    }
                    if ((isRightArc && CanExtend && this.m_oInfo.CutPoints[WhichPair, 1] == false) || (isRightArc && CanExtend == false))
                    {
                        this.m_oInfo.CutPoints[WhichPair, 1] = true;
                        this.m_oInfo.ArcAngles[WhichPair, 1] = newAngle2;
                    }
                    break;
                // Any other type name, including an empty one, leaves only the Cut flag raised.
                default:
                    return;
            }
        }
        #endregion

        #endregion

        // -----------------------------------------------

        #region Miscellaneous functions
        /// <summary>
        /// This function uses the TruncationInfo stored in this instance to decide how to truncate the two
        /// pairs of primes.
        /// </summary>
        public void Truncate()
        {
            //If there are no cut flags don't do anything.
            if (this.m_oInfo.Cut == false)
                return;

            // Needs at least two Pair entries of the origin's class; an Empty piece does nothing.
            // New prime objects replace the old ones and copy only line width, colour and style
            // from them. Cut is not cleared here, so a repeated call rebuilds the same geometry
            // again.
            switch (this.m_tType)
            {
                case Type.Straight:
                    ZALDETIA.Controls.RenderControl.Primes.DrawLine Line1Left = (ZALDETIA.Controls.RenderControl.Primes.DrawLine)this.m_alPair[0];
                    this.m_alPair[0] = new ZALDETIA.Controls.RenderControl.Primes.DrawLine(this.m_oInfo.Line1Point1.X, this.m_oInfo.Line1Point1.Y, this.m_oInfo.Line1Point2.X, this.m_oInfo.Line1Point2.Y, Line1Left.LineWidth, Line1Left.LineColor, Line1Left.LineStyle);

                    ZALDETIA.Controls.RenderControl.Primes.DrawLine Line2Right = (ZALDETIA.Controls.RenderControl.Primes.DrawLine)this.m_alPair[1];
                    this.m_alPair[1] = new ZALDETIA.Controls.RenderControl.Primes.DrawLine(this.m_oInfo.Line2Point1.X, this.m_oInfo.Line2Point1.Y, this.m_oInfo.Line2Point2.X, this.m_oInfo.Line2Point2.Y, Line2Right.LineWidth, Line2Right.LineColor, Line2Right.LineStyle);
                    return;
                case Type.Radius:
                    ZALDETIA.Controls.RenderControl.Primes.DrawArc arc1L = (ZALDETIA.Controls.RenderControl.Primes.DrawArc)this.m_alPair[0];
                    // Arcs keep the old center and take half the old Height as the radius; only
                    // the start and end angles come from the info. RectF is recomputed with
                    // GetArcBounds so the bounds match the new angles.
                    ZALDETIA.Controls.RenderControl.Primes.DrawArc newArc1 = new ZALDETIA.Controls.RenderControl.Primes.DrawArc(arc1L.CenterX, arc1L.CenterY, arc1L.Height / 2.0f, this.m_oInfo.Arc1StartAngle, this.m_oInfo.Arc1EndAngle, arc1L.LineWidth, arc1L.LineColor, arc1L.LineStyle);
                    newArc1.RectF = new ZALDETIA.Controls.RenderControl.Primes.PrimeHelper().GetArcBounds(newArc1);
                    this.m_alPair[0] = newArc1;

                    ZALDETIA.Controls.RenderControl.Primes.DrawArc arc2R = (ZALDETIA.Controls.RenderControl.Primes.DrawArc)this.m_alPair[1];
                    ZALDETIA.Controls.RenderControl.Primes.DrawArc newArc2 = new ZALDETIA.Controls.RenderControl.Primes.DrawArc(arc2R.CenterX, arc2R.CenterY, arc2R.Height / 2.0f, this.m_oInfo.Arc2StartAngle, this.m_oInfo.Arc2EndAngle, arc2R.LineWidth, arc2R.LineColor, arc2R.LineStyle);
                    newArc2.RectF = new ZALDETIA.Controls.RenderControl.Primes.PrimeHelper().GetArcBounds(newArc2);
                    this.m_alPair[1] = newArc2;
                    return;
            }
        }

        /*
         * AddCouples serves the purpose of adding 2 more matching prime pieces to fill between the
         * inner and outer fill pieces.  An inside kerf is used when the extension pieces are pulled in
         * versus space is needed to fill between the pieces.
         */
        public void AddCouples(int WhichEnd)
        {

            // Earlier couples are always discarded first, so a call with an unknown WhichEnd or
            // too few pair pieces leaves Couple empty.
            this.m_alCouple.Clear();

            if (this.m_alPair.Count < 2)
                return;

            switch (this.m_tType)
            {
                case Type.Straight:
                    ZALDETIA.Controls.RenderControl.Primes.DrawLine line1, line2;
                    line1 = (ZALDETIA.Controls.RenderControl.Primes.DrawLine)this.m_alPair[0];
                    line2 = (ZALDETIA.Controls.RenderControl.Primes.DrawLine)this.m_alPair[1];
                    // WhichEnd 0 joins both ends, 1 joins only the start points (X1,Y1), and 2
                    // joins only the end points (X2,Y2). Connectors run from pair piece 0 to piece
                    // 1 and take piece 0's width, colour and style. For example, lines
                    // (0,0.5)-(10,0.5) and (0,-0.5)-(10,-0.5) with WhichEnd 1 give one connector,
                    // (0,0.5)-(0,-0.5).
                    switch (WhichEnd)
                    {
                        case 0:
                            this.m_alCouple.Add(new ZALDETIA.Controls.RenderControl.Primes.DrawLine(line1.X1, line1.Y1, line2.X1, line2.Y1,
                                line1.LineWidth, line1.LineColor, line1.LineStyle));
                            this.m_alCouple.Add(new ZALDETIA.Controls.RenderControl.Primes.DrawLine(line1.X2, line1.Y2, line2.X2, line2.Y2,
                                line1.LineWidth, line1.LineColor, line1.LineStyle));
                            return;
                        case 1:
                            this.m_alCouple.Add(new ZALDETIA.Controls.RenderControl.Primes.DrawLine(line1.X1, line1.Y1, line2.X1, line2.Y1,
                                line1.LineWidth, line1.LineColor, line1.LineStyle));
                            return;
                        case 2:
                            this.m_alCouple.Add(new ZALDETIA.Controls.RenderControl.Primes.DrawLine(line1.X2, line1.Y2, line2.X2, line2.Y2,
                                line1.LineWidth, line1.LineColor, line1.LineStyle));
                            return;
                        default: return;
                    }
                // Arc pairs are also joined with straight DrawLine connectors between their end
                // points, not with arcs, which keeps every Couple entry a DrawLine.
                case Type.Radius:
                    ZALDETIA.Controls.RenderControl.Primes.DrawArc arc1, arc2;
                    arc1 = (ZALDETIA.Controls.RenderControl.Primes.DrawArc)this.m_alPair[0];
                    arc2 = (ZALDETIA.Controls.RenderControl.Primes.DrawArc)this.m_alPair[1];
                    switch (WhichEnd)
                    {
                        case 0:
                            this.m_alCouple.Add(new ZALDETIA.Controls.RenderControl.Primes.DrawLine(arc1.X1, arc1.Y1, arc2.X1, arc2.Y1,
                                arc1.LineWidth, arc1.LineColor, arc1.LineStyle));
                            this.m_alCouple.Add(new ZALDETIA.Controls.RenderControl.Primes.DrawLine(arc1.X2, arc1.Y2, arc2.X2, arc2.Y2,
                                arc1.LineWidth, arc1.LineColor, arc1.LineStyle));
                            return;
                        case 1:
                            this.m_alCouple.Add(new ZALDETIA.Controls.RenderControl.Primes.DrawLine(arc1.X1, arc1.Y1, arc2.X1, arc2.Y1,
                                arc1.LineWidth, arc1.LineColor, arc1.LineStyle));
                            return;
                        case 2:
                            this.m_alCouple.Add(new ZALDETIA.Controls.RenderControl.Primes.DrawLine(arc1.X2, arc1.Y2, arc2.X2, arc2.Y2,
                                arc1.LineWidth, arc1.LineColor, arc1.LineStyle));
                            return;
                        default: return;
                    }
                default:
                    return;
            }
        }

        /// <summary>
        /// Returns the direction from StartPoint to EndPoint in radians, from 0 up to but not
        /// including 2π, using Math.Atan plus a quadrant correction. Towards (-1,1) gives -π/4 + π
        /// = 3π/4, towards (1,-1) gives -π/4 + 2π = 7π/4, and straight down the Y axis gives 3π/2.
        /// Equal points give 0/0, so the result is NaN.
        /// </summary>
        public double CalculateVectorDirection(System.Drawing.PointF StartPoint, System.Drawing.PointF EndPoint)
        {
            double Result = 0;
            double delta_x = EndPoint.X - StartPoint.X;
            double delta_y = EndPoint.Y - StartPoint.Y;

            if (delta_x < 0 && delta_y >= 0)
                Result = Math.Atan(delta_y / delta_x) + Math.PI;
            else if (delta_x < 0 && delta_y < 0)
                Result = Math.Atan(delta_y / delta_x) + Math.PI;
            else if (delta_x >= 0 && delta_y < 0)
                Result = Math.Atan(delta_y / delta_x) + 2 * Math.PI;
            else
                Result = Math.Atan(delta_y / delta_x);

            return Result;
        }

        /// <summary>
        /// Uses the sign of the cross product of (EndPoint - StartPoint) and (TestPoint -
        /// StartPoint): positive returns 0, negative returns 1, and a magnitude under 0.001 returns
        /// -1. For example, start (0,0), end (10,0) and test (5,1) give 10·1 - 5·0 = 10, so the
        /// result is 0. Marked obsolete with a warning only, so calls still compile.
        /// </summary>
        [Obsolete("This method is no longer used.  It's functionality may be out of date.")]
        public int IsPointLeftOrRightOfLine(System.Drawing.PointF StartPoint, System.Drawing.PointF EndPoint, System.Drawing.PointF TestPoint)
        {
            if (Math.Abs(0 - ((EndPoint.X - StartPoint.X) * (TestPoint.Y - StartPoint.Y) - (TestPoint.X - StartPoint.X) * (EndPoint.Y - StartPoint.Y))) >= 0.001)
            {
                if (((EndPoint.X - StartPoint.X) * (TestPoint.Y - StartPoint.Y) - (TestPoint.X - StartPoint.X) * (EndPoint.Y - StartPoint.Y)) > 0)
                {
                    return 0;
                }
                if (((EndPoint.X - StartPoint.X) * (TestPoint.Y - StartPoint.Y) - (TestPoint.X - StartPoint.X) * (EndPoint.Y - StartPoint.Y)) < 0)
                {
                    return 1;
                }
            }
            return -1;  //Should be on the line.
        }

        /// <summary>
        /// Obsolete with a warning. A straight piece comes back as a plain clone. An arc piece
        /// comes back as a brand new piece around an arc with the origin's start and end raw angles
        /// swapped, so the clone's pair, width, remove setting and info are discarded in that case.
        /// </summary>
        [Obsolete("This method is no longer used.  It's functionality may be out of date.")]
        public TruncationPiece GenerateReversePiece()
        {
            TruncationPiece New = this.GetClone();
            switch (this.m_tType)
            {
                case Type.Straight:
                    break;
                case Type.Radius:
                    ZALDETIA.Controls.RenderControl.Primes.DrawArc newArc;
                    newArc = new ZALDETIA.Controls.RenderControl.Primes.DrawArc(this.m_alOriginArc.CenterX,
                        this.m_alOriginArc.CenterY, this.m_alOriginArc.Radius, (float)this.m_alOriginArc.EndAngleRaw, (float)this.m_alOriginArc.StartAngleRaw,
                        this.m_alOriginArc.LineWidth, this.m_alOriginArc.LineColor, this.m_alOriginArc.LineStyle);

                    // The raw angles are assigned again after construction from the origin's own
                    // values, not from the float-cast values passed to the constructor.
                    newArc.StartAngleRaw = this.m_alOriginArc.EndAngleRaw;
                    newArc.EndAngleRaw = this.m_alOriginArc.StartAngleRaw;
                    New = new TruncationPiece(this.ParentID, this.ParentType, newArc, this.ReferencePoint, this.Extend);
                    break;
            }
            return New;
        }

        public System.Collections.ArrayList GetInnerToCenterLine()
        {

            // Builds two straight connectors from pair piece 0's start and end points to the
            // origin's start and end points, styled like pair piece 0. An Empty piece returns an
            // empty list; otherwise Pair must hold at least one piece of the origin's class.
            System.Collections.ArrayList al = new System.Collections.ArrayList();

            switch (this.m_tType)
            {
                case Type.Straight:
                    {
                        ZALDETIA.Controls.RenderControl.Primes.DrawLine pair = (ZALDETIA.Controls.RenderControl.Primes.DrawLine)this.m_alPair[0];
                        ZALDETIA.Controls.RenderControl.Primes.DrawLine mid = this.m_alOriginLine;

                        al.Add(new ZALDETIA.Controls.RenderControl.Primes.DrawLine(pair.X1, pair.Y1, mid.X1, mid.Y1, pair.LineWidth,
                            pair.LineColor, pair.LineStyle));

                        al.Add(new ZALDETIA.Controls.RenderControl.Primes.DrawLine(pair.X2, pair.Y2, mid.X2, mid.Y2, pair.LineWidth,
                            pair.LineColor, pair.LineStyle));

                        break;
                    }
                case Type.Radius:
                    {
                        ZALDETIA.Controls.RenderControl.Primes.DrawArc pair = (ZALDETIA.Controls.RenderControl.Primes.DrawArc)this.m_alPair[0];
                        ZALDETIA.Controls.RenderControl.Primes.DrawArc mid = this.m_alOriginArc;

                        al.Add(new ZALDETIA.Controls.RenderControl.Primes.DrawLine(pair.X1, pair.Y1, mid.X1, mid.Y1, pair.LineWidth,
                            pair.LineColor, pair.LineStyle));

                        al.Add(new ZALDETIA.Controls.RenderControl.Primes.DrawLine(pair.X2, pair.Y2, mid.X2, mid.Y2, pair.LineWidth,
                            pair.LineColor, pair.LineStyle));

                        break;
                    }
            }

            return al;
        }

        #region TruncationPiece.PickPair
        /// <summary>
        /// Maps the piece's settings onto an index into Pair. Extend passes the stored ExtendFrom
        /// through, so a Center piece gets 0 from the inner overload. Remove maps Inside and
        /// Outside to the matching ExtendFrom, and any other RemovePair value gives -1.
        /// </summary>
        public int PickPair(PickType type)
        {
            switch (type)
            {
                case PickType.Extend: return PickPair(this.m_eExtendFrom);
                case PickType.Remove:
                    switch (this.m_eRemovePair)
                    {
                        case RemovePair.Inside: return PickPair(ExtendFrom.Inside);
                        case RemovePair.Outside: return PickPair(ExtendFrom.Outside);
                    }
                    break;
            }
            return -1;
        }

        /// <summary>
        /// Uses the stored reference point, so the result follows whatever ReferencePoint holds at
        /// the time of the call.
        /// </summary>
        private int PickPair(ExtendFrom TheOne)
        {
            return this.PickPair(TheOne, m_oReferencePoint);
        }

        /// <summary>
        /// With fewer than two pair pieces the answer is 0 for any side. Otherwise result is first
        /// found as the index that counts as inside. Inside then returns it, Outside returns the
        /// other index, and any other ExtendFrom value returns 0.
        /// </summary>
        public int PickPair(ExtendFrom TheOne, System.Drawing.PointF ReferencePoint)
        {
            /*Picks the Inside/Outside Pair of a Truncation piece*/
            /*Assumes there are only two prime pieces aka a Pair!*/
            //Return: Index of pair array list that meets the criteria.

            if (m_alPair.Count < 2)
                return 0;

            int result = -1;
            int intResult = 0;
            System.Collections.ArrayList alPair = this.m_alPair;

            switch (this.m_tType)
            {
                case Type.Radius:
                    {
                        // For arcs, each piece's start point is rotated about its center by half
                        // its EndAngle, and the distance from the reference point to that rotated
                        // point is compared. The piece with the largest distance becomes result,
                        // and the first one wins a tie because the test is a strict greater-than.
                        double LongestRadialDistance = -1;

                        for (int x = 0; x < alPair.Count; x++)
                        {

                            ZALDETIA.Controls.RenderControl.Primes.DrawArc arcZ = (ZALDETIA.Controls.RenderControl.Primes.DrawArc)alPair[x];

                            System.Drawing.PointF ArcPlusEndPointRotateToHalfAngle = new System.Drawing.PointF(arcZ.X1, arcZ.Y1);
                            ZALDETIA.Controls.RenderControl.Primes.PrimeHelper.Rotate(ref ArcPlusEndPointRotateToHalfAngle, (float)((arcZ.EndAngle) / 2), new System.Drawing.PointF(arcZ.CenterX, arcZ.CenterY));

                            double DistanceReferencePointToGlueLineStart = ZALDETIA.Controls.RenderControl.Primes.PrimeHelper.GetDistanceBetweenPoints(ReferencePoint, ArcPlusEndPointRotateToHalfAngle);

                            if (DistanceReferencePointToGlueLineStart > LongestRadialDistance)
                            {
                                LongestRadialDistance = DistanceReferencePointToGlueLineStart;
                                result = x;
                            }
                        }

                        break;
                    }
                case Type.Straight:
                    {
                        // For lines, a piece whose midpoint lies on the origin line within 0.04
                        // wins outright, and piece 1 wins if both do. This is how piece 0, the
                        // origin copy after an Inside or Outside SetWidth, gets chosen.
                        ZALDETIA.Controls.RenderControl.Primes.DrawLine lineZ = (ZALDETIA.Controls.RenderControl.Primes.DrawLine)alPair[0];

                        float MidX1 = (lineZ.X1 + lineZ.X2) / 2.0f;
                        float MidY1 = (lineZ.Y1 + lineZ.Y2) / 2.0f;
                        bool inline = ZALDETIA.Controls.RenderControl.Primes.PrimeHelper.IsPointOnLine(this.m_alOriginLine, new System.Drawing.PointF(MidX1, MidY1), 0.04f);

                        if (inline)
                            result = 0;

                        lineZ = (ZALDETIA.Controls.RenderControl.Primes.DrawLine)alPair[1];

                        float MidX2 = (lineZ.X1 + lineZ.X2) / 2.0f;
                        float MidY2 = (lineZ.Y1 + lineZ.Y2) / 2.0f;
                        inline = ZALDETIA.Controls.RenderControl.Primes.PrimeHelper.IsPointOnLine(this.m_alOriginLine, new System.Drawing.PointF(MidX2, MidY2), 0.04f);

                        if (inline)
                            result = 1;

                        // When neither midpoint is on the origin, the piece whose midpoint is
                        // farther from the reference point is taken, piece 0 on a tie. Example:
                        // midpoints (0,1) and (0,-1) with reference (0,5) give distances 4 and 6,
                        // so result is 1, Inside gives 1 and Outside gives 0.
                        if (result == -1)
                        {
                            double MidDist1 = Math.Sqrt(Math.Pow(MidX1 - ReferencePoint.X, 2) + Math.Pow(MidY1 - ReferencePoint.Y, 2));
                            double MidDist2 = Math.Sqrt(Math.Pow(MidX2 - ReferencePoint.X, 2) + Math.Pow(MidY2 - ReferencePoint.Y, 2));

                            result = 1;
                            if (MidDist1 >= MidDist2)
                                result = 0;
                        }

                        break;
                    }
            }

            // Outside flips the index with |result - 1|, turning 0 into 1 and 1 into 0.
            if (TheOne == ExtendFrom.Outside)
                intResult = Math.Abs(result - 1);
            else if (TheOne == ExtendFrom.Inside)
                intResult = result;

            return intResult;
        }
        #endregion

        /// <summary>
        /// Obsolete as an error, so any call from other code fails to compile. It maps PickType
        /// onto the ExtendFrom overload the same way PickPair does, and returns -1 when RemovePair
        /// selects neither side.
        /// </summary>
        [Obsolete("This method is no longer used.  It's functionality may be out of date.", true)]
        public int SortedPickPair(PickType Type)
        {
            switch (Type)
            {
                case PickType.Extend: return SortedPickPair(this.m_eExtendFrom);
                case PickType.Remove:
                    switch (this.m_eRemovePair)
                    {
                        case RemovePair.Inside: return SortedPickPair(ExtendFrom.Inside);
                        case RemovePair.Outside: return SortedPickPair(ExtendFrom.Outside);
                    }
                    break;
            }
            return -1;
        }

        /// <summary>
        /// Returns the first pair index on the requested side, or 0 if none qualifies. Lines are
        /// tested with IsPointLeftOrRightOfLine on each piece's start point against the origin's
        /// ends. Arcs compare their radii with the origin's, and the comparison is inverted when
        /// the origin's raw end angle is not greater than its start angle.
        /// </summary>
        [Obsolete("This method is no longer used.  It's functionality may be out of date.", true)]
        public int SortedPickPair(ExtendFrom ExtensionType)
        {
            int result = 0;
            switch (this.m_tType)
            {
                case Type.Straight:
                    for (int z = 0; z < this.m_alPair.Count; z++)
                    {
                        ZALDETIA.Controls.RenderControl.Primes.DrawLine thisLine = (ZALDETIA.Controls.RenderControl.Primes.DrawLine)this.m_alPair[z];
                        System.Drawing.PointF middle = new System.Drawing.PointF(thisLine.X1, thisLine.Y1);
                        if (ExtensionType == ExtendFrom.Outside && IsPointLeftOrRightOfLine(new System.Drawing.PointF(X1, Y1), new System.Drawing.PointF(X2, Y2), middle) == 1)
                            return z;
                        else if (ExtensionType == ExtendFrom.Inside && IsPointLeftOrRightOfLine(new System.Drawing.PointF(X1, Y1), new System.Drawing.PointF(X2, Y2), middle) == 0)
                            return z;
                    }
                    break;
                case Type.Radius:
                    for (int z = 0; z < this.m_alPair.Count; z++)
                    {
                        if (this.m_alOriginArc.EndAngleRaw - this.m_alOriginArc.StartAngleRaw > 0)
                        {
                            if (ExtensionType == ExtendFrom.Outside && ((ZALDETIA.Controls.RenderControl.Primes.DrawArc)this.m_alPair[z]).Radius > this.m_alOriginArc.Radius)
                                return z;
                            else if (ExtensionType == ExtendFrom.Inside && ((ZALDETIA.Controls.RenderControl.Primes.DrawArc)this.m_alPair[z]).Radius < this.m_alOriginArc.Radius)
                                return z;
                        }
                        else
                        {
                            if (ExtensionType == ExtendFrom.Outside && ((ZALDETIA.Controls.RenderControl.Primes.DrawArc)this.m_alPair[z]).Radius < this.m_alOriginArc.Radius)
                                return z;
                            else if (ExtensionType == ExtendFrom.Inside && ((ZALDETIA.Controls.RenderControl.Primes.DrawArc)this.m_alPair[z]).Radius > this.m_alOriginArc.Radius)
                                return z;
                        }
                    }
                    break;
            }
            return result;
        }

        /// <summary>
        /// Rebuilds the pair with the width already stored, for example after Extend or the origin
        /// has changed.
        /// </summary>
        public void SetWidth()
        {
            this.SetWidth(this.m_fWidth);
        }

        /// <summary>
        /// Stores the width and replaces Pair with a new list before anything else. An Empty piece
        /// or a zero-length origin therefore returns with an empty Pair and the old TruncationInfo
        /// still in place.
        /// </summary>
        public void SetWidth(float width)
        {/*This is used when the incoming prime arrives and is to be directly Extended to the width specified*/
            this.m_fWidth = width;
            this.m_alPair = new System.Collections.ArrayList();
            ExtendFrom ExtensionType;

            switch (this.m_tType)
            {
                case Type.Straight:
                    if (this.m_alOriginLine == null || this.m_alOriginLine.Length == 0)
                        return;
                    ExtensionType = this.m_eExtendFrom;
                    switch (ExtensionType)
                    {
                        case ExtendFrom.Inside: break;
                        case ExtendFrom.Outside: break;
                        // Center passes half the width to GetThicknessPairFromCenter, while Inside
                        // and Outside below pass the full width.
                        case ExtendFrom.Center:
                            ZALDETIA.Controls.RenderControl.Primes.PrimeHelper.GetThicknessPairFromCenter(this.m_alOriginLine, width / 2, ref this.m_alPair); break;
                    }
                    if (ExtensionType == ExtendFrom.Inside || ExtensionType == ExtendFrom.Outside)//inside or outside
                    {
                        // Both offset pieces are built first so that PickPair can choose one; that
                        // call uses ReferencePoint, so the point must be set before SetWidth. The
                        // chosen piece moves to index 1, and index 0 is then overwritten with a
                        // fresh line on the origin's coordinates.
                        ZALDETIA.Controls.RenderControl.Primes.PrimeHelper.GetThicknessPairFromCenter(this.m_alOriginLine, width, ref this.m_alPair);
                        int WhichPair = this.PickPair(PickType.Extend);
                        if (this.m_alPair.Count > 1)
                            this.m_alPair[1] = this.m_alPair[WhichPair];
                        if (this.m_alPair.Count > 0)
                        {
                            ZALDETIA.Controls.RenderControl.Primes.DrawLine base_line = this.m_alOriginLine;
                            this.m_alPair[0] = new ZALDETIA.Controls.RenderControl.Primes.DrawLine(base_line.X1, base_line.Y1, base_line.X2, base_line.Y2,
                                base_line.LineWidth, base_line.LineColor, base_line.LineStyle);
                        }
                    }
                    // A new TruncationInfo is built from the final end points, discarding any cuts
                    // recorded on the previous one. It is replaced only when two pieces exist.
                    if (this.m_alPair.Count > 1)
                    {
                        ZALDETIA.Controls.RenderControl.Primes.DrawLine line1 = (ZALDETIA.Controls.RenderControl.Primes.DrawLine)this.m_alPair[0];
                        ZALDETIA.Controls.RenderControl.Primes.DrawLine line2 = (ZALDETIA.Controls.RenderControl.Primes.DrawLine)this.m_alPair[1];

                        this.m_oInfo = new ZALDETIA.Controls.RenderControl.Primes.TruncationInfo(new System.Drawing.PointF(line1.X1, line1.Y1), new System.Drawing.PointF(line1.X2, line1.Y2),
                        new System.Drawing.PointF(line2.X1, line2.Y1), new System.Drawing.PointF(line2.X2, line2.Y2));
                    }
                    break;
                case Type.Radius:
                    if (this.m_alOriginArc == null || this.m_alOriginArc.Length == 0)
                        return;
                    ExtensionType = this.m_eExtendFrom;
                    switch (ExtensionType)
                    {
                        case ExtendFrom.Inside: break;
                        case ExtendFrom.Outside: break;
                        case ExtendFrom.Center: ZALDETIA.Controls.RenderControl.Primes.PrimeHelper.GetThicknessPairFromCenter(this.m_alOriginArc, width / 2, ref this.m_alPair); break;
                    }
                    if (ExtensionType == ExtendFrom.Inside || ExtensionType == ExtendFrom.Outside)//inside or outside
                    {
                        ZALDETIA.Controls.RenderControl.Primes.PrimeHelper.GetThicknessPairFromCenter(this.m_alOriginArc, width, ref this.m_alPair);
                        int WhichPair = this.PickPair(PickType.Extend);
                        if (this.m_alPair.Count > 1)
                            this.m_alPair[1] = this.m_alPair[WhichPair];
                        if (this.m_alPair.Count > 0)
                        {
                            ZALDETIA.Controls.RenderControl.Primes.DrawArc base_arc = this.m_alOriginArc;
                            // The origin arc copy is rebuilt with radius Height / 2 and the raw
                            // angles, and its bounds are recomputed with GetArcBounds, as Truncate
                            // does.
                            ZALDETIA.Controls.RenderControl.Primes.DrawArc newArc = new ZALDETIA.Controls.RenderControl.Primes.DrawArc(base_arc.CenterX, base_arc.CenterY, base_arc.Height / 2.0f, base_arc.StartAngleRaw, base_arc.EndAngleRaw,
                                                            base_arc.LineWidth, base_arc.LineColor, base_arc.LineStyle);
                            newArc.RectF = new ZALDETIA.Controls.RenderControl.Primes.PrimeHelper().GetArcBounds(newArc);
                            this.m_alPair[0] = newArc;
                        }
                    }
                    if (this.m_alPair.Count > 1)
                    {
                        ZALDETIA.Controls.RenderControl.Primes.DrawArc arc1 = (ZALDETIA.Controls.RenderControl.Primes.DrawArc)this.m_alPair[0];
                        ZALDETIA.Controls.RenderControl.Primes.DrawArc arc2 = (ZALDETIA.Controls.RenderControl.Primes.DrawArc)this.m_alPair[1];
                        // The arc form of TruncationInfo takes the four raw start and end angles
                        // of both pieces instead of end points.
                        this.m_oInfo = new ZALDETIA.Controls.RenderControl.Primes.TruncationInfo(arc1.StartAngleRaw, arc1.EndAngleRaw,
                            arc2.StartAngleRaw, arc2.EndAngleRaw);
                    }
                    break;
            }
        }

        /// <summary>
        /// Accepts only a DrawLine or a DrawArc; null or any other object leaves every field
        /// unchanged. Besides the origin, it sets the type enum and type string together and takes
        /// the piece's ID and Group from the prime, so both follow the prime rather than earlier
        /// setter values.
        /// </summary>
        public void SetOrigin(Object oPrime)
        {
            if (oPrime == null)
                return;
            if (oPrime is ZALDETIA.Controls.RenderControl.Primes.DrawLine)
            {
                this.m_tType = Type.Straight;
                this.m_sType = "ZALDETIA.Controls.RenderControl.Primes.DrawLine";
                this.m_alOriginLine = new ZALDETIA.Controls.RenderControl.Primes.DrawLine();
                this.m_alOriginLine = (ZALDETIA.Controls.RenderControl.Primes.DrawLine)oPrime;
                this.m_iGroup = ((ZALDETIA.Controls.RenderControl.Primes.DrawLine)oPrime).Group;
                this.m_oID = ((ZALDETIA.Controls.RenderControl.Primes.DrawLine)oPrime).ID;
            }
            else if (oPrime is ZALDETIA.Controls.RenderControl.Primes.DrawArc)
            {
                this.m_tType = Type.Radius;
                this.m_sType = "ZALDETIA.Controls.RenderControl.Primes.DrawArc";
                this.m_alOriginArc = new ZALDETIA.Controls.RenderControl.Primes.DrawArc();
                this.m_alOriginArc = (ZALDETIA.Controls.RenderControl.Primes.DrawArc)oPrime;
                this.m_iGroup = ((ZALDETIA.Controls.RenderControl.Primes.DrawArc)oPrime).Group;
                this.m_oID = ((ZALDETIA.Controls.RenderControl.Primes.DrawArc)oPrime).ID;
            }
        }

        public Type GetPieceType()
        {
            return m_tType;
        }

        /// <summary>
        /// Returns the stored type string. After LoadSerialization this is the sType node's value,
        /// unless a matching origin prime was found and SetOrigin set it again.
        /// </summary>
        public string GetPieceTypeS()
        {
            return this.m_sType;
        }

        /// <summary>
        /// Hands back the origin prime through oPrime and returns its type string; an Empty piece
        /// yields null and an empty string. GetClone and IsSameOrigin use this to reach the origin
        /// without checking the type themselves.
        /// </summary>
        public String GetOrigin(out Object oPrime)
        {
            oPrime = null;
            switch (this.m_tType)
            {
                case Type.Straight:
                    oPrime = this.m_alOriginLine;
                    return this.m_sType;
                case Type.Radius:
                    oPrime = this.m_alOriginArc;
                    return this.m_sType;
            }
            return "";
        }
        #endregion

        // -------------------------------------------

        #region xml Serialization and Deserialization Functions

        public String GetSerialization()
        {
            System.Text.StringBuilder sb = new StringBuilder();
            // Writes into the StringBuilder with settings from XmlSettingHelper. Flush and Close
            // at the end make sure all output has reached sb before it is returned.
            XmlWriter writer = XmlWriter.Create(sb, ZALDETIA.CommonLibrary.XmlSettingHelper.GetSettings());

            writer.WriteStartElement("TruncationPiece");
            writer.WriteAttributeString("Version", this.SerializationVersion.ToString());
            //Set a uniform format provider type
            System.IFormatProvider format = System.Globalization.CultureInfo.InvariantCulture;

            // Guids, enums and the group are written with plain ToString, and enums as their
            // integer values, so LoadSerialization casts them back after int.Parse.
            writer.WriteStartElement("ParentID");
            writer.WriteAttributeString("Value", this.m_oParentID.ToString());
            writer.WriteEndElement();

            writer.WriteStartElement("ID");
            writer.WriteAttributeString("Value", this.m_oID.ToString());
            writer.WriteEndElement();

            writer.WriteStartElement("ParentType");
            writer.WriteAttributeString("Value", ((int)this.m_eParentType).ToString());
            writer.WriteEndElement();

            writer.WriteStartElement("tType");
            writer.WriteAttributeString("Value", ((int)this.m_tType).ToString());
            writer.WriteEndElement();

            writer.WriteStartElement("sType");
            writer.WriteAttributeString("Value", this.m_sType.ToString());
            writer.WriteEndElement();

            // Pair and Couple keep only prime IDs, not geometry. LoadSerialization resolves them
            // against a supplied prime list, so the primes themselves must be saved with the same
            // IDs. Pair children are named by type, and an Empty piece writes an empty Pair
            // element.
            writer.WriteStartElement("Pair");
            for (int i = 0; i < this.m_alPair.Count; i++)
            {
                switch (this.m_tType)
                {
                    case Type.Straight:
                        writer.WriteStartElement("primeStraight");
                        writer.WriteAttributeString("Value", ((ZALDETIA.Controls.RenderControl.Primes.DrawLine)this.m_alPair[i]).ID.ToString());
                        writer.WriteEndElement();
                        break;
                    case Type.Radius:
                        writer.WriteStartElement("primeRadius");
                        writer.WriteAttributeString("Value", ((ZALDETIA.Controls.RenderControl.Primes.DrawArc)this.m_alPair[i]).ID.ToString());
                        writer.WriteEndElement();
                        break;
                }
            }
            writer.WriteEndElement();

            writer.WriteStartElement("Couple");
            for (int i = 0; i < this.m_alCouple.Count; i++)
            {
                // Every couple is cast to DrawLine, which matches AddCouples always adding
                // DrawLine connectors.
                writer.WriteStartElement("prime");
                writer.WriteAttributeString("Value", ((ZALDETIA.Controls.RenderControl.Primes.DrawLine)this.m_alCouple[i]).ID.ToString());

                writer.WriteEndElement();
            }
            writer.WriteEndElement();

            // Floating point values use the invariant culture. No CultureInfo attribute is
            // written, so the loader also uses invariant for these values.
            writer.WriteStartElement("ReferencePointX");
            writer.WriteAttributeString("Value", this.m_oReferencePoint.X.ToString(format));
            writer.WriteEndElement();

            writer.WriteStartElement("ReferencePointY");
            writer.WriteAttributeString("Value", this.m_oReferencePoint.Y.ToString(format));
            writer.WriteEndElement();

            writer.WriteStartElement("Width");
            writer.WriteAttributeString("Value", this.m_fWidth.ToString(format));
            writer.WriteEndElement();

            writer.WriteStartElement("Group");
            writer.WriteAttributeString("Value", this.m_iGroup.ToString());
            writer.WriteEndElement();

            writer.WriteStartElement("ExtendFrom");
            writer.WriteAttributeString("Value", ((int)this.m_eExtendFrom).ToString());
            writer.WriteEndElement();

            writer.WriteStartElement("RemovePair");
            writer.WriteAttributeString("Value", ((int)this.m_eRemovePair).ToString());
            writer.WriteEndElement();

            // Closes the TruncationPiece root element.
            writer.WriteEndElement();
            writer.Flush();
            writer.Close();

            return sb.ToString();
        }

        /// <summary>
        /// Fills this piece from one TruncationPiece element. The origin is looked up by ID in
        /// alOriginPrimes, and pair and couple entries in alPrimes; IDs with no match are skipped
        /// silently. Returns an empty string on success, or the exception text after logging it,
        /// with every field read up to the failure already changed.
        /// </summary>
        public String LoadSerialization(System.Xml.XmlNode truncationpiecenode, System.Collections.ArrayList alOriginPrimes, System.Collections.ArrayList alPrimes)
        {
            try
            {
                System.Xml.XmlNode temp;

                /*Use the culture info stored with the document if it exists.
                 * The default will always be the invariant type. This allows for
                 * values that need to be surtain a specific culture type to
                 * be loaded/saved from/to document, while allowing the applcation
                 * to run in any other culture environment.
                 */
                System.IFormatProvider format = System.Globalization.CultureInfo.InvariantCulture; //the default

                // An optional CultureInfo attribute on the node replaces the invariant culture,
                // and it applies only to Width and the reference point coordinates.
                if (truncationpiecenode.Attributes != null)
                {
                    temp = truncationpiecenode.Attributes.GetNamedItem("CultureInfo");
                    if (temp != null)
                    {
                        format = new System.Globalization.CultureInfo(temp.Value, true);
                    }
                }

                temp = truncationpiecenode.SelectSingleNode("ParentID");
                this.m_oParentID = new Guid(ZALDETIA.Controls.RenderControl.Primes.MyUtility.GetAttrValue(temp, 0));

                temp = truncationpiecenode.SelectSingleNode("ID");
                this.m_oID = new Guid(ZALDETIA.Controls.RenderControl.Primes.MyUtility.GetAttrValue(temp, 0));

                // ParentType is the only node tested for absence, so a document without it keeps
                // the current parent type.
                temp = truncationpiecenode.SelectSingleNode("ParentType");
                if (temp != null)
                {
                    this.m_eParentType = (ParentTypes)int.Parse(ZALDETIA.Controls.RenderControl.Primes.MyUtility.GetAttrValue(temp, 0));
                }

                // The type enum and string are read from the document first; a matching origin
                // prime found below sets them again from the prime.
                temp = truncationpiecenode.SelectSingleNode("tType");
                this.m_tType = (Type)int.Parse(ZALDETIA.Controls.RenderControl.Primes.MyUtility.GetAttrValue(temp, 0));

                temp = truncationpiecenode.SelectSingleNode("sType");
                this.m_sType = ZALDETIA.Controls.RenderControl.Primes.MyUtility.GetAttrValue(temp, 0);

                Guid prId;

                // A prime's class is judged by the end of its type name, and the first prime whose
                // ID equals the stored ID becomes the origin. If none matches, the origin fields
                // are left as they were.
                for (int i = 0; i < alOriginPrimes.Count; i++)
                {
                    string prime_type = alOriginPrimes[i].GetType().ToString();

                    if (prime_type.EndsWith("DrawArc"))
                    {

                        prId = ((ZALDETIA.Controls.RenderControl.Primes.DrawArc)alOriginPrimes[i]).ID;
                        if (prId.Equals(this.m_oID))
                        {
                            this.SetOrigin(alOriginPrimes[i]);
                            break;
                        }
                    }
                    else if (prime_type.EndsWith("DrawLine"))
                    {
                        prId = ((ZALDETIA.Controls.RenderControl.Primes.DrawLine)alOriginPrimes[i]).ID;
                        if (prId.Equals(this.m_oID))
                        {
                            this.SetOrigin(alOriginPrimes[i]);
                            break;
                        }
                    }
                }

                // Stored pair IDs are matched against alPrimes in document order and appended to
                // the current list, which is not cleared first; Guid.Empty entries are skipped.
                temp = truncationpiecenode.SelectSingleNode("Pair");
                foreach (System.Xml.XmlNode node in temp.ChildNodes)
                {
                    Guid prId1 = new Guid(ZALDETIA.Controls.RenderControl.Primes.MyUtility.GetAttrValue(node, 0));

                    if (prId1 != Guid.Empty)
                    {
                        for (int j = 0; j < alPrimes.Count; j++)
                        {
                            string prime_type = alPrimes[j].GetType().ToString();

                            if (prime_type.EndsWith("DrawArc"))
                            {
                                prId = ((ZALDETIA.Controls.RenderControl.Primes.DrawArc)alPrimes[j]).ID;
                                if (prId.Equals(prId1))
                                {
                                    this.m_alPair.Add(alPrimes[j]);
                                    break;
                                }
                            }
                            else if (prime_type.EndsWith("DrawLine"))
                            {

                                prId = ((ZALDETIA.Controls.RenderControl.Primes.DrawLine)alPrimes[j]).ID;
                                if (prId.Equals(prId1))
                                {
                                    this.m_alPair.Add(alPrimes[j]);
                                    break;
                                }
                            }
                        }
                    }
                }

                // Couples are resolved the same way and accept either arcs or lines from alPrimes.
                temp = truncationpiecenode.SelectSingleNode("Couple");
                foreach (System.Xml.XmlNode node in temp.ChildNodes)
                {
                    Guid prId2 = new Guid(ZALDETIA.Controls.RenderControl.Primes.MyUtility.GetAttrValue(node, 0));

                    if (prId2 != System.Guid.Empty)
                    {
                        for (int j = 0; j < alPrimes.Count; j++)
                        {
                            string prime_type = alPrimes[j].GetType().ToString();

                            if (prime_type.EndsWith("DrawArc"))
                            {
                                prId = ((ZALDETIA.Controls.RenderControl.Primes.DrawArc)alPrimes[j]).ID;
                                if (prId.Equals(prId2))
                                {
                                    this.m_alCouple.Add(alPrimes[j]);
                                    break;
                                }
                            }
                            else if (prime_type.EndsWith("DrawLine"))
                            {
                                prId = ((ZALDETIA.Controls.RenderControl.Primes.DrawLine)alPrimes[j]).ID;
                                if (prId.Equals(prId2))
                                {
                                    this.m_alCouple.Add(alPrimes[j]);
                                    break;
                                }
                            }
                        }
                    }
                }

                // TruncationInfo is not saved, so a fresh empty one is created and earlier cut
                // data is not restored.
                this.m_oInfo = new ZALDETIA.Controls.RenderControl.Primes.TruncationInfo();

                temp = truncationpiecenode.SelectSingleNode("Width");
                this.m_fWidth = Convert.ToSingle(ZALDETIA.Controls.RenderControl.Primes.MyUtility.GetAttrValue(temp, 0), format);

                temp = truncationpiecenode.SelectSingleNode("ReferencePointX");
                float rpX = Convert.ToSingle(ZALDETIA.Controls.RenderControl.Primes.MyUtility.GetAttrValue(temp, 0), format);

                temp = truncationpiecenode.SelectSingleNode("ReferencePointY");
                float rpY = Convert.ToSingle(ZALDETIA.Controls.RenderControl.Primes.MyUtility.GetAttrValue(temp, 0), format);

                this.ReferencePoint = new System.Drawing.PointF(rpX, rpY);

                // Group is read after the origin is resolved, so the stored value overrides the
                // Group that SetOrigin took from the origin prime.
                temp = truncationpiecenode.SelectSingleNode("Group");
                this.m_iGroup = int.Parse(ZALDETIA.Controls.RenderControl.Primes.MyUtility.GetAttrValue(temp, 0));

                temp = truncationpiecenode.SelectSingleNode("ExtendFrom");
                this.m_eExtendFrom = (ExtendFrom)int.Parse(ZALDETIA.Controls.RenderControl.Primes.MyUtility.GetAttrValue(temp, 0));

                temp = truncationpiecenode.SelectSingleNode("RemovePair");
                this.m_eRemovePair = (RemovePair)int.Parse(ZALDETIA.Controls.RenderControl.Primes.MyUtility.GetAttrValue(temp, 0));
            }
            catch (Exception ex)
            {
                // Any failure, such as a malformed Guid or number, is logged and returned as text
                // rather than thrown.
                SGFunctions.Log(ex.ToString());
                return ex.ToString();
            }
            return "";
        }
        #endregion    
    };
    #endregion
}
