namespace QuaneniaSoftware.Library.Drawing {
	using System.Drawing;
	using System.Windows.Forms;
	
	/// <summary>
	/// Provides an easier manner in which to double-buffer drawing operations.
	/// </summary>
	internal class DoubleBufferCanvas {
		// Fields
		public static bool      Enable = true;
		public Graphics         Graphics;
		private Graphics        target;
		private Rectangle       clipRectangle;
		private Bitmap          canvas;
		
		/// <summary>
		/// Starts drawing for a paint request: Graphics draws onto an off-screen bitmap the size of
		/// the clip rectangle (in the control's coordinates), or straight onto the target when
		/// buffering is disabled.
		/// </summary>
		public DoubleBufferCanvas(PaintEventArgs pe) {
			this.clipRectangle = pe.ClipRectangle;
			if (Enable) {
				this.target = pe.Graphics;
				this.canvas = new Bitmap(this.clipRectangle.Width, this.clipRectangle.Height);
				this.Graphics = Graphics.FromImage(this.canvas);
				this.Graphics.TranslateTransform(-this.clipRectangle.X, -this.clipRectangle.Y);
			}
			else
				this.Graphics = pe.Graphics;
		}
		
		/// <summary>
		/// Draws the double-buffered canvas onto the target surface.
		/// </summary>
		public void Flush() {
			// Flush does nothing when buffering is disabled or no canvas or target exists.
			if ((Enable) && (target != null) && (canvas != null)) {
				// The buffer's Graphics is disposed before the bitmap is copied. The bitmap is
				// then disposed, so the instance cannot be flushed twice.
				Graphics.Dispose();
				target.DrawImageUnscaled(canvas, clipRectangle.X, clipRectangle.Y);
				canvas.Dispose();
			}
		}
	}
}
