namespace QuaneniaSoftware.Library.Drawing {
	using System.Drawing;
	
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
