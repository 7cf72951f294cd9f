using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;

namespace QuaneniaSoftware.UI.WinForms.Drawing {
	/// <summary>
	/// A utility class for assisting with double buffered drawing.
	/// </summary>
	public class DoubleBufferCanvas : IDoubleBufferCanvas {

		// Fields
		private Bitmap dbBitmap;					// The Bitmap representing the double-buffer object
		/// <summary>
		/// Set on each paint; Flush copies only this area of the buffer to the control.
		/// </summary>
		private Rectangle clipRectangle;			// The clip rectangle of the Graphics object
		private Control ownerControl;				// The reference to the owner control
		private Graphics dcGraphics;				// The drawing canvas graphics object
		private ImageAttributes imgAttributes;		// The image attributes used to copy the canvas to another graphics object (uses an identity matrix)
		/// <summary>
		/// Owned by the paint event; this class never disposes it and clears it after Flush.
		/// </summary>
		private Graphics controlGraphicsObject;		// A reference to the control object we are double buffering for (DONT DISPOSE)

		/// <summary>
		/// Initializes a new instance of the <see cref="DoubleBufferCanvas"/> class.
		/// </summary>
		/// <param name="control">A <see cref="Control"/> used as the context of the <see cref="Graphics"/> for
		/// the back buffer.  This cannot be <see langword="null"/>.</param>
		public DoubleBufferCanvas(Control control) {
			// The control is not used until PrepareGraphics, which reads its client size to create
			// the buffer.
			this.ownerControl = control;
		}

		/// <summary>
		/// Copies the the internal canvas to the specified graphics object.
		/// </summary>
		/// <param name="sourceRect">A <see cref="Rectangle"/> that specifies the region within the buffer to copy.</param>
		/// <param name="destLocation">A <see cref="Point"/> that specifies the position in the destination.</param>
		public void Copy(Rectangle sourceRect, Point destLocation) {

			// Setup the image attributes object for the copy
			if (this.imgAttributes == null) {
				// Created lazily once and reused for later copies; Reset disposes it.
				this.imgAttributes = new ImageAttributes();
				ColorMatrix colorMatrix = new ColorMatrix();
				// Identity color matrix: RGB and alpha pass through unchanged.
				colorMatrix.Matrix00 = colorMatrix.Matrix11 = colorMatrix.Matrix22 = colorMatrix.Matrix33 = 1.0F;
				this.imgAttributes.SetColorMatrix(colorMatrix);
			}

			// Copy the image
			this.dcGraphics.DrawImage(this.dbBitmap, new Rectangle(destLocation.X, destLocation.Y, sourceRect.Width, sourceRect.Height), sourceRect.Left, sourceRect.Top, sourceRect.Width, sourceRect.Height, GraphicsUnit.Pixel, this.imgAttributes);
		}

		/// <summary>
		/// Resets this instance and releases all object references held.
		/// </summary>
		public void Dispose() {
			// Releases the bitmap, its graphics and image attributes before dropping the control
			// reference.
			this.Reset();
			this.ownerControl = null;
		}

		/// <summary>
		/// Flushes the buffer contents to the control object which caused us to paint.
		/// </summary>
		public void Flush() {
			// Does nothing unless PrepareGraphics ran first and the buffer exists.
			if ((controlGraphicsObject != null) && (this.dbBitmap != null)) {
				// An empty clip skips drawing but still clears the control graphics reference.
				if ((this.clipRectangle.Width > 0) && (this.clipRectangle.Height > 0))
					controlGraphicsObject.DrawImage(this.dbBitmap, this.clipRectangle.Left, this.clipRectangle.Top, this.clipRectangle, GraphicsUnit.Pixel);
				// Cleared so a second Flush without a new PrepareGraphics draws nothing.
				controlGraphicsObject = null;
			}
		}

		/// <summary>
		/// Gets the graphics canvas on which the drawing should occur.
		/// </summary>
		/// <value>A <see cref="Graphics"/> object.</value>
		public Graphics Graphics {
			// Null until the first PrepareGraphics call and again after Reset.
			get { return this.dcGraphics; }
		}

		/// <summary>
		/// Inverts a subrectangle in the bitmap.
		/// </summary>
		/// <param name="bounds">A <see cref="Rectangle"/> containing the rectangle to invert.</param>
		public void Invert(Rectangle bounds) {

			// bounds must lie inside the buffer; GetPixel throws for coordinates outside it.
			Bitmap tempBitmap = new Bitmap(bounds.Width, bounds.Height);

			for (int x = 0; x < bounds.Width; x++) {
				for (int y = 0; y < bounds.Height; y++) {
					Color pixel = this.dbBitmap.GetPixel(bounds.Left + x, bounds.Top + y);
					// Each channel becomes 255 minus itself; alpha is set to 255 regardless of the
					// original pixel.
					Color inverse = Color.FromArgb(255 - pixel.R, 255 - pixel.G, 255 - pixel.B);
					tempBitmap.SetPixel(x, y, inverse);
				}
			}

			// The inverted pixels are drawn back onto the buffer through its graphics, so the
			// current clip applies.
			this.dcGraphics.DrawImage(tempBitmap, bounds.Left, bounds.Top, new Rectangle(0, 0, bounds.Width, bounds.Height), GraphicsUnit.Pixel);

			// Be sure to dispose of our temporary Bitmap
			tempBitmap.Dispose();
		}

		/// <summary>
		/// Prepares the graphics object for drawing.
		/// </summary>
		/// <param name="e">A <see cref="PaintEventArgs"/> object.</param>
		public void PrepareGraphics(PaintEventArgs e) {

			// Reset the clip rectangle
			this.clipRectangle = e.ClipRectangle;
			
			// Set a local control object graphics variable
			this.controlGraphicsObject = e.Graphics;
			
			// The buffer is sized once from the client size; after a resize, Reset must be called
			// so a new one of the right size is created. Size 0 becomes 1 because Bitmap rejects
			// zero dimensions.
			if(this.dbBitmap == null) {

				// Create a new buffer bitmap
				this.dbBitmap = new Bitmap(Math.Max(1, this.ownerControl.ClientSize.Width), Math.Max(1, this.ownerControl.ClientSize.Height), this.controlGraphicsObject);

				// Set the graphics object
				this.dcGraphics = System.Drawing.Graphics.FromImage(this.dbBitmap);
			}

			// Set the clip region size
			this.dcGraphics.Clip = e.Graphics.Clip;
		}

		/// <summary>
		/// Disposes of any object references that might be held by this instance.
		/// </summary>
		public void Reset() {
			// Dispose order: attributes, then the graphics drawing onto the bitmap, then the
			// bitmap itself.
			if (this.imgAttributes != null){
				this.imgAttributes.Dispose();
				this.imgAttributes = null;
			}
			if (this.dcGraphics != null){
				this.dcGraphics.Dispose();
				this.dcGraphics = null;
			}
			if (this.dbBitmap != null){
				this.dbBitmap.Dispose();
				this.dbBitmap = null;
			}
		}

	}

    /// <summary>
    /// Defines methods and properties for a class that assists with double buffered drawing.
    /// </summary>
    public interface IDoubleBufferCanvas : IDisposable {

        /// <summary>
        /// Copies the the internal canvas to the specified graphics object.
        /// </summary>
        /// <param name="sourceRect">A <see cref="Rectangle"/> that specifies the region within the buffer to copy.</param>
        /// <param name="destLocation">A <see cref="Point"/> that specifies the position in the destination.</param>
        void Copy(Rectangle sourceRect, Point destLocation);

        /// <summary>
        /// Flushes the buffer contents to the control object which caused us to paint.
        /// </summary>
        void Flush();

        /// <summary>
        /// Gets the graphics canvas on which the drawing should occur.
        /// </summary>
        /// <value>A <see cref="Graphics"/> object.</value>
        Graphics Graphics { get; }

        /// <summary>
        /// Inverts a subrectangle in the bitmap.
        /// </summary>
        /// <param name="bounds">A <see cref="Rectangle"/> containing the rectangle to invert.</param>
        void Invert(Rectangle bounds);

        /// <summary>
        /// Prepares the graphics canvas object for drawing.
        /// </summary>
        /// <param name="e">A <see cref="PaintEventArgs"/> object.</param>
        void PrepareGraphics(PaintEventArgs e);

    }

}
