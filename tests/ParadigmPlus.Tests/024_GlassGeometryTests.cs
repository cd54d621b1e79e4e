/*
 * Checks glass-outline geometry from SGFunctions, DrawArc and TruncationPiece: area and perimeter,
 * inward offset, part-number placement, arc sweep direction, point-in-polygon and point-on-line
 * tests, truncation pieces with their XML round trip, and fraction parsing. Most tests start from
 * ArchGlass, which builds a fresh outline on each call, so no test sees another's changes.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Linq;
using System.Xml;
using Xunit;
using ZALDETIA.Controls.RenderControl.Primes;
using ZALDETIA.ParadigmPlus;

namespace ParadigmPlus.Tests
{
    public class GlassGeometryTests
    {
        private static DrawLine Line(float x1, float y1, float x2, float y2) => new DrawLine(x1, y1, x2, y2, 0.1f, Color.White, 0);

        // 10 wide, straight sides 5 high, a half circle on top
        private static LayerContainer ArchGlass()
        {
            var lc = new LayerContainer("Glass");
            // The primes run anticlockwise from the origin: the bottom edge, the right side up to
            // y 5, the half circle centred at (5, 5) with radius 5 from 0 to 180 degrees ending at
            // (0, 5), then the left side back down, so the outline closes.
            lc.AddPrime(Line(0, 0, 10, 0));
            lc.AddPrime(Line(10, 0, 10, 5));
            lc.AddPrime(new DrawArc(5, 5, 5, 0, 180, 0.1f, Color.White, 0));
            lc.AddPrime(Line(0, 5, 0, 0));
            return lc;
        }

        [Fact]
        public void GlassMeasures_AreaAndPerimeterOfArchTop()
        {
            float area = 0, perimeter = 0;
            var primes = ArchGlass().oPrimes;
            // Perimeter: the bottom 10 and two sides of 5 make 20, and the half circle adds π·5 ≈
            // 15.708. Area: the 10 by 5 box is 50 and the half disc is π·25/2 ≈ 39.27, about 89.27
            // in all.
            SGFunctions.CalcArea(ref area, primes);
            SGFunctions.CalcPerimeter(ref perimeter, primes);
            Assert.Equal(20 + 5 * Math.PI, perimeter, 3);
            Assert.Equal(50 + Math.PI * 12.5, area, 1.0);   // scanline estimate, within a unit
        }

        [Fact]
        public void GlassOffset_ShrinksTheOutlineInward()
        {
            // An inward offset of 1 turns radius 5 into 4 and moves the bottom edge up to y 1,
            // spanning x 1 to 9 for a length of 8; four primes remain.
            var primes = SGFunctions.GenerateFinalOffsetedPrimes(ArchGlass(), 1, SGFunctions.LINE_TOLERANCE, SGFunctions.ANGLE_TOLERANCE, null, null);
            Assert.Equal(4, primes.Length);
            var arc = primes.OfType<DrawArc>().Single();
            Assert.Equal(4f, arc.Radius, 4);
            Assert.Equal(180f, arc.EndAngle, 3);
            var lines = primes.OfType<DrawLine>().ToArray();
            Assert.Contains(lines, l => Math.Abs(l.Y1 - 1) < 1e-4 && Math.Abs(l.Y2 - 1) < 1e-4 && Math.Abs(l.Length - 8) < 1e-4);
        }

        [Fact]
        public void PartNumber_PlacedAtTheCentreOfTheGlassAndFound()
        {
            var glass = ArchGlass();
            int index = -1;
            SGFunctions.SetPartNumber(glass, Color.Gray, "partnumber: PN-7", ref index);
            // The four outline primes hold indexes 0 to 3, so the added text is expected at index
            // 4.
            Assert.Equal(4, index);
            var rect = ((DrawText)glass.oPrimes[index]).GetThisPrimeRect();
            // Expected centre: x is 5 by symmetry; for y, the box (area 50, centroid 2.5) and the
            // half disc (area 39.27, centroid 5 + 20/(3π) ≈ 7.12) give (125 + 279.7) / 89.27 ≈
            // 4.53.
            Assert.Equal(5f, rect.X + rect.Width / 2, 3);
            Assert.Equal(4.53f, rect.Y + rect.Height / 2, 1);   // the centre of mass, above the middle of the box
            // The text was written with the "partnumber: " prefix; reading it back yields only the
            // value after that prefix.
            Assert.Equal("PN-7", SGFunctions.CheckPartNumber(glass));
        }

        [Fact]
        public void TruncationPiece_WidthCutAndSerializationRoundTrip()
        {
            var origin = Line(0, 0, 10, 0);
            var piece = new TruncationPiece(Guid.NewGuid(), origin, new PointF(5, 5), ExtendFrom.Center);
            piece.SetWidth(2);
            var pair = piece.Pair.Cast<DrawLine>().ToArray();
            // A width of 2 taken from the centre puts the pair 1 above and 1 below the origin line
            // at y 0.
            Assert.Equal(new[] { 1f, -1f }, pair.Select(l => l.Y1));

            piece.SetTruncationInfo(0, 1, new PointF(8, 1), 0, 0);
            piece.Truncate();
            Assert.Equal(8f, piece.ShortLength, 4);
            Assert.Equal(10f, piece.LongLength, 4);

            var doc = new XmlDocument();
            doc.LoadXml(piece.GetSerialization());
            var loaded = new TruncationPiece();
            // Loading is given the origin and pair primes; an empty returned string means success,
            // and the loaded piece carries the origin's ID.
            Assert.Equal("", loaded.LoadSerialization(doc.DocumentElement, new ArrayList { origin }, new ArrayList(piece.Pair)));
            Assert.Equal(origin.ID, loaded.ID);
            Assert.Equal(2f, loaded.Width);
            Assert.Equal(8f, loaded.ShortLength, 4);
            Assert.True(loaded.IsSameOrigin(piece));
        }

        [Fact]
        public void TruncationPiece_InsideWidthOnArc_KeepsTheOriginAndAddsAnArcAWidthAway()
        {
            var origin = new DrawArc(0, 0, 10, 0, 90, 0.1f, Color.White, 0);
            var piece = new TruncationPiece(Guid.NewGuid(), origin, new PointF(0, 0), ExtendFrom.Inside);
            piece.SetWidth(2);
            var pair = piece.Pair.Cast<DrawArc>().ToArray();
            Assert.Equal(10f, pair[0].Radius);
            // The second arc lies 2 away from radius 10 and keeps the 90-degree end; 5π is the
            // length of a quarter turn at radius 10.
            Assert.Equal(2f, Math.Abs(pair[1].Radius - 10), 4);
            Assert.Equal(90f, pair[1].EndAngle, 4);
            Assert.Equal((float)(5 * Math.PI), piece.CenterLength, 3);
        }

        [Fact]
        public void TruncationPiece_CutThatWouldLengthen_IsIgnoredUnlessExtending()
        {
            var piece = new TruncationPiece(Guid.NewGuid(), Line(0, 0, 10, 0), new PointF(5, 5), ExtendFrom.Center);
            piece.SetWidth(2);
            piece.SetTruncationInfo(0, 1, new PointF(12, 1), 0, 0);
            // The cut at x 12 lies past the line's end at 10, so this Truncate leaves LongLength
            // at 10; the overload with two flags lets it extend to 12.
            piece.Truncate();
            Assert.Equal(10f, piece.LongLength, 4);
            piece.SetTruncationInfo(false, true, 0, 1, new PointF(12, 1), 0, 0);
            piece.Truncate();
            Assert.Equal(12f, piece.LongLength, 4);
        }

        [Fact]
        public void TruncationPiece_LoadWithoutIds_ReturnsTheError()
        {
            var doc = new XmlDocument();
            doc.LoadXml("<TruncationPiece Version=\"0\"><tType Value=\"1\" /></TruncationPiece>");
            Assert.NotEqual("", new TruncationPiece().LoadSerialization(doc.DocumentElement, new ArrayList(), new ArrayList()));
        }

        [Fact]
        public void Arcs_HyperExtendedSweepsTheOtherWayRound()
        {
            var plain = new DrawArc(0, 0, 1, 300, 30, 0f, Color.White, 0);
            var hyper = DrawArc.GenerateFromAbsoluteStartEndAngles(0, 0, 1, 300, 30, true, 0f, Color.White, 0);
            // From 300 to 30 the plain arc reports −270, while the hyper-extended arc runs forward
            // through 0 for +90. That is why (1, 0), at angle 0, lies on it, and why reversing it
            // gives −90.
            Assert.Equal(-270, SGFunctions.GetSweepAngle(plain));
            Assert.Equal(90, SGFunctions.GetSweepAngle(hyper));
            var onZero = new PointF(1, 0);
            Assert.True(SGFunctions.IsPointOnLine(hyper, onZero, 0.001, 0.00001));
            Assert.Equal(-90, SGFunctions.GetSweepAngle((DrawArc)SGFunctions.GetReversedPrime(hyper)));
        }

        [Fact]
        public void Polygon_PointInsideAndOutsideTheArch()
        {
            var primes = SGFunctions.GetPrimes(ArchGlass());
            Assert.True(SGFunctions.IsPointInPolygon(primes, new PointF(5, 8), 100, SGFunctions.LINE_TOLERANCE, SGFunctions.ANGLE_TOLERANCE));
            // (5, 8) lies under the half circle, whose top is at y 10; (1, 9) is about 5.66 from
            // the centre (5, 5), which is beyond radius 5.
            Assert.False(SGFunctions.IsPointInPolygon(primes, new PointF(1, 9), 100, SGFunctions.LINE_TOLERANCE, SGFunctions.ANGLE_TOLERANCE));
        }

        // The long (1000-unit) lines of offsetting and piece finding: a point 5 units off the line near
        // its far end is not on it, though its direction differs by less than the tolerance.
        [Fact]
        public void Line_PointOffALongLineNearItsEndIsNotOnIt()
        {
            var longLine = Line(0, 0, 1000, 0);
            Assert.True(SGFunctions.IsPointOnLine(longLine, new PointF(900, 0.001f), SGFunctions.LINE_TOLERANCE, SGFunctions.ANGLE_TOLERANCE));
            Assert.False(SGFunctions.IsPointOnLine(longLine, new PointF(900, 5), SGFunctions.LINE_TOLERANCE, SGFunctions.ANGLE_TOLERANCE));
        }

        [Fact]
        public void GetDecimal_FractionsAndBadText()
        {
            Assert.Equal(0.75, SGFunctions.GetDecimal("3/4"));
            Assert.Equal(2.5, SGFunctions.GetDecimal("2.5"));
            Assert.Equal(0, SGFunctions.GetDecimal("three"));
        }
    }
}
