using System.Drawing;

namespace ZALDETIA.Controls.RenderControl.Primes
{
    /// <summary>
    /// A drawable item of a drawing (a prime).
    /// </summary>
    public interface IDrawItems
    {
        /// <summary>
        /// Returns the rectangle the item covers, in drawing units.
        /// </summary>
        RectangleF GetThisPrimeRect();

        /// <summary>
        /// Draws the item with the given pen colour through the scale of the render parameters.
        /// </summary>
        void Draw(Graphics g, RenderParams rp, Color color);
    }
}
