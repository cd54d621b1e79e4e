using System;
using System.Drawing;

namespace ZALDETIA.Controls.RenderControl.Primes
{
    /// <summary>
    /// Base of the primes: a start point (X1, Y1) and an end point (X2, Y2) in drawing units, Y pointing up.
    /// </summary>
    [Serializable]
    public abstract class ADrawItems : IDrawItems
    {
        private Guid m_oID = Guid.NewGuid();

        public Guid ID
        {
            get { return m_oID; }
            set { m_oID = value; }
        }

        public int Group { get; set; }

        public abstract float X1 { get; set; }
        public abstract float Y1 { get; set; }
        public abstract float X2 { get; set; }
        public abstract float Y2 { get; set; }

        public abstract RectangleF GetThisPrimeRect();

        public abstract void Draw(Graphics g, RenderParams rp, Color color);

        /// <summary>
        /// Returns a copy of the prime with the same ID and group.
        /// </summary>
        public abstract ADrawItems Clone();

        /// <summary>
        /// Copies the ID and group onto a clone.
        /// </summary>
        protected ADrawItems CopyIdentity(ADrawItems Target)
        {
            Target.ID = this.ID;
            Target.Group = this.Group;
            return Target;
        }

        /// <summary>
        /// Returns a pen of the prime's width in pixels (at least one pixel) and style.
        /// </summary>
        protected static Pen CreatePen(RenderParams rp, Color color, float LineWidth, short LineStyle)
        {
            Pen oPen = new Pen(color, Math.Max(1f, LineWidth * rp.PixelsPerUnitOfMeasurment));
            if (LineStyle > 0 && LineStyle <= 4)
                oPen.DashStyle = (System.Drawing.Drawing2D.DashStyle)LineStyle;
            return oPen;
        }
    }
}
