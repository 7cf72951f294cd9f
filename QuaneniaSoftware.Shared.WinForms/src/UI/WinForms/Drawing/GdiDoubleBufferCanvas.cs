using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;


namespace QuaneniaSoftware.UI.WinForms.Drawing
{
    /// <summary>
    /// Provides a double buffer canvas for use with GDI.
    /// </summary>
    internal class GdiDoubleBufferCanvas : IDoubleBufferCanvas
    {
        /// <summary>
        /// Replaced on every PrepareGraphics and used by Flush, in client coordinates.
        /// </summary>
        private Rectangle clip;
        private Control control;
        private Graphics graphics;
        private IntPtr graphicsHBmp;
        private IntPtr graphicsHdc;
        /// <summary>
        /// Window DC taken in CreateBuffer and held until Reset releases it.
        /// </summary>
        private IntPtr hDC;
        private IntPtr hwnd;

        /// <summary>
        /// No native handles are taken here. The buffer is created lazily on the first
        /// PrepareGraphics, and reading control.Handle there forces the window handle to exist.
        /// </summary>
        public GdiDoubleBufferCanvas(Control control)
        {
            this.graphicsHBmp = IntPtr.Zero;
            this.graphicsHdc = IntPtr.Zero;
            this.hDC = IntPtr.Zero;
            this.hwnd = IntPtr.Zero;
            this.control = control;
        }

        /// <summary>
        /// Creates a memory device context compatible with the window DC and selects a bitmap of
        /// the current client size into it, so all drawing goes to that bitmap. The bitmap keeps
        /// this size until Reset clears it and the next PrepareGraphics rebuilds it.
        /// </summary>
        void CreateBuffer()
        {
            this.hwnd = this.control.Handle;
            this.hDC = QuaneniaSoftware.Win32.NativeMethods.GetDC(this.hwnd);
            this.graphicsHdc = QuaneniaSoftware.Win32.NativeMethods.CreateCompatibleDC(this.hDC);
            this.graphicsHBmp = QuaneniaSoftware.Win32.NativeMethods.CreateCompatibleBitmap(this.hDC, this.control.ClientSize.Width, this.control.ClientSize.Height);
            QuaneniaSoftware.Win32.NativeMethods.SelectObject(this.graphicsHdc, this.graphicsHBmp);

            // If no memory DC was created, this releases what was acquired above and leaves
            // graphics null.
            if (this.graphicsHdc == IntPtr.Zero)
            {
                this.Reset();
                return;
            }

            this.graphics = Graphics.FromHdc(this.graphicsHdc);
        }

        #region Copy
        /// <summary>
        /// Copies a portion of the image provided by the canvas.
        /// </summary>
        /// <param name="sourceRect">The source <see cref="Rectangle"/>.</param>
        /// <param name="destLocation">The destination location to which to copy the source <see cref="Rectangle"/>.</param>
        public void Copy(Rectangle sourceRect, Point destLocation)
        {
            // Both source and destination are the buffer, so this only moves pixels inside the
            // off-screen image. Nothing is visible until Flush.
            QuaneniaSoftware.Win32.NativeMethods.BitBlt(this.graphicsHdc, destLocation.X, destLocation.Y, sourceRect.Width, sourceRect.Height, this.graphicsHdc,
                sourceRect.Left, sourceRect.Top, QuaneniaSoftware.Win32.NativeMethods.SRCCOPY);
        }
        #endregion

        #region Dispose
        /// <summary>
        /// Releases resources used by the object.
        /// </summary>
        public void Dispose()
        {
            // With control cleared, the canvas can no longer rebuild its buffer.
            this.Reset();
            this.control = null;
        }
        #endregion

        #region Flush
        /// <summary>
        /// Flushes the canvas buffer to the screen.
        /// </summary>
        public void Flush()
        {
            // Copies the same rectangle from the buffer to the window DC, so only the area being
            // repainted reaches the screen. The clip comes from the most recent PrepareGraphics.
            QuaneniaSoftware.Win32.NativeMethods.BitBlt(this.hDC, this.clip.Left, this.clip.Top, this.clip.Width, this.clip.Height, this.graphicsHdc, this.clip.Left, this.clip.Top, QuaneniaSoftware.Win32.NativeMethods.SRCCOPY);
        }
        #endregion

        #region Graphics
        /// <summary>
        /// Gets the <see cref="Graphics"/> instance to be used for all drawing.
        /// </summary>
        public Graphics Graphics
        {
            get { return this.graphics; }
        }
        #endregion

        #region Invert
        /// <summary>
        /// Inverts the image within the specified <see cref="Rectangle"/>.
        /// </summary>
        /// <param name="bounds">The <see cref="Rectangle"/> to invert.</param>
        public void Invert(Rectangle bounds)
        {
            QuaneniaSoftware.Win32.NativeMethods.BitBlt(this.graphicsHdc, bounds.Left, bounds.Top, bounds.Width, bounds.Height, this.graphicsHdc, bounds.X, bounds.Y, 0x00550009u);
        }
        #endregion

        #region PrepareGraphics
        /// <summary>
        /// Prepares the <see cref="Graphics"/> instance before it's handed to the paint
        /// method that's responsible for drawing.
        /// </summary>
        /// <param name="e">The <see cref="PaintEventArgs"/> which contain the <see cref="Graphics"/> and clip <see cref="Rectangle"/>.</param>
        public void PrepareGraphics(PaintEventArgs e)
        {
            this.clip = e.ClipRectangle;
            if (this.graphics == null)
                this.CreateBuffer();
            // The buffer takes the paint event's clip, so drawing into it is limited to the region
            // that Flush will later copy.
            this.graphics.Clip = e.Graphics.Clip;
        }
        #endregion

        #region Reset
        /// <summary>
        /// Resets the canvas.
        /// </summary>
        public void Reset()
        {
            // Each handle is released in its own try so that one failure does not leave the others
            // held. Graphics is disposed first because it was created on graphicsHdc, and the
            // memory DC is deleted before its bitmap, which cannot be deleted while selected into
            // it. After this, graphics is null and the next PrepareGraphics rebuilds the buffer.
            try
            {
                if (this.graphics != null)
                {
                    this.graphics.Dispose();
                    this.graphics = null;
                }
            }
            catch { }
            try
            {
                if (this.graphicsHdc != IntPtr.Zero)
                {
                    QuaneniaSoftware.UI.WinForms.Controls.Rendering.NativeMethods.DeleteDC(this.graphicsHdc);
                    this.graphicsHdc = IntPtr.Zero;
                }
            }
            catch { }
            try
            {
                if (this.graphicsHBmp != IntPtr.Zero)
                {
                    QuaneniaSoftware.Win32.NativeMethods.DeleteObject(this.graphicsHBmp);
                    this.graphicsHBmp = IntPtr.Zero;
                }
            }
            catch { }
            try
            {
                if (this.hDC != IntPtr.Zero)
                {
                    QuaneniaSoftware.Win32.NativeMethods.ReleaseDC(this.hwnd, this.hDC);
                    this.hDC = IntPtr.Zero;
                }
            }
            catch { }
        }
        #endregion
    }
}
