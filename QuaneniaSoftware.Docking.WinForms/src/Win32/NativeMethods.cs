using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Security.Permissions;

namespace QuaneniaSoftware.Win32 {
	internal class NativeMethods
	{
		[StructLayout(LayoutKind.Sequential)] 
		internal struct POINT {
			/// <summary>
			/// The x-axis screen coordinate of the point.
			/// </summary>
			public int x;
			
			/// <summary>
			/// The y-axis screen coordinate of the point.
			/// </summary>
			public int y;
				
			/// <summary>
			/// Initializes a new instance of the NativeMethods.POINT structure.
			/// </summary>
			/// <param name="pt">The System.Drawing.Point structure to convert from.</param> 
			public POINT(Point pt) {
				x = pt.X;
				y = pt.Y;
			}
				
			/// <summary>
			/// Initializes a new instance of the NativeMethods.POINT structure.
			/// </summary>
			/// <param name="x">The x-axis screen coordinate of the point.</param>
			/// <param name="y">The y-axis screen coordinate of the point.</param>
			public POINT(int x, int y) {
				this.x = x;
				this.y = y;
			}			
		}

        [StructLayout(LayoutKind.Sequential)] 
		internal struct RECT {
			/// <summary>
			/// The left edge of the rectangle.
			/// </summary>
			public int left;
			
			/// <summary>
			/// The top edge of the rectangle.
			/// </summary>
			public int top;
			
			/// <summary>
			/// The right edge of the rectangle.
			/// </summary>
			public int right;
			
			/// <summary>
			/// The bottom edge of the rectangle.
			/// </summary>
			public int bottom;
			
			/// <summary>
			/// Initializes a new instance of the NativeMethods.RECT structure.
			/// </summary>
			/// <param name="left">The left edge of the rectangle.</param>
			/// <param name="top">The top edge of the rectangle.</param>
			/// <param name="right">The right edge of the rectangle.</param>
			/// <param name="bottom">The bottom edge of the rectangle.</param>
			public RECT(int left, int top, int right, int bottom) {
				this.left = left;
				this.top = top;
				this.right = right;
				this.bottom = bottom;
			}
				
			/// <summary>
			/// Initializes a new instance of the NativeMethods.RECT structure with the 
			/// specified System.Drawing.Rectangle.
			/// </summary>
			/// <param name="rect">The System.Drawing.Rectangle structure to convert from.</param>
			public RECT(Rectangle rect) {
				left  = rect.Left;
				top  = rect.Top;
				right = rect.Right;
				bottom  = rect.Bottom;
			}
			
		}

        internal struct LOGBRUSH
        {
            public uint lbStyle;
            public uint lbColor;
            public IntPtr lbHatch;
        }

        internal const uint BS_PATTERN = 3;

        [DllImport("gdi32.dll", CharSet = CharSet.Auto)]
        private static extern int CombineRgn(IntPtr hrgnDest, IntPtr hrgnSrc1, IntPtr hrgnSrc2, int nCombineMode);

        [DllImport("gdi32.dll", CharSet = CharSet.Auto)]
        private static extern IntPtr CreateBrushIndirect(ref LOGBRUSH lb);

        [DllImport("gdi32.dll", CharSet = CharSet.Auto)]
        private static extern IntPtr CreateRectRgnIndirect(ref RECT r);

        [DllImport("gdi32.dll", CharSet = CharSet.Auto)]
        private static extern bool DeleteObject(IntPtr hGdiObj);

        [DllImport("gdi32.dll", CharSet = CharSet.Auto)]
        private static extern int GetClipBox(IntPtr hDC, ref RECT r);
        
        [DllImport("User32.dll", CharSet = CharSet.Auto)]
        private static extern IntPtr GetDC(IntPtr hWnd);
        
        [DllImport("gdi32.dll", CharSet = CharSet.Auto)]
        private static extern int GetDeviceCaps(IntPtr hDC, int nIndex);
        
        [DllImport("User32.dll", CharSet = CharSet.Auto)]
        internal static extern IntPtr GetParent(IntPtr hWnd);
        
        [DllImport("gdi32.dll", CharSet = CharSet.Auto)]
        private static extern bool PatBlt(IntPtr hDC, int x, int y, int w, int h, uint rop);
        
        [DllImport("User32.dll", CharSet = CharSet.Auto)]
        private static extern int ReleaseDC(IntPtr hWnd, IntPtr hDC);
        
        [DllImport("gdi32.dll", CharSet = CharSet.Auto)]
        private static extern int SelectClipRgn(IntPtr hDC, IntPtr hRgn);

        [DllImport("gdi32.dll", CharSet = CharSet.Auto)]
        private static extern IntPtr SelectObject(IntPtr hDC, IntPtr gdiObject);

        [DllImport("User32.dll", CharSet = CharSet.Auto)]
        internal static extern IntPtr WindowFromPoint(POINT point);
        
        internal const int VERTRES = 10;
        internal const int LOGPIXELSX = 88;
        internal const int LOGPIXELSY = 90;
        internal const int DESKTOPVERTRES = 117;

        internal const uint PATINVERT = 0x005A0049;

		internal const int RGN_XOR = 3;
		internal const int WM_ACTIVATEAPP = 0x001C;
		internal const int WM_KEYDOWN = 0x0100;
		internal const int WM_KEYUP = 0x0101;
		internal const int WM_LBUTTONDOWN = 0x0201;
		internal const int WM_MBUTTONDOWN = 0x0207;
		internal const int WM_MOUSEACTIVATE = 0x0021;
		internal const int WM_MOUSEMOVE = 0x0200;
		internal const int WM_PARENTNOTIFY = 0x0210;
		internal const int WM_RBUTTONDOWN = 0x0204;
		internal const int WM_SETFOCUS = 0x0007;
		internal const int WM_SYSKEYDOWN = 0x0104;
		internal const int WM_SYSKEYUP = 0x0105;
		/// <summary>
		/// The value 134217728 is 0x08000000.
		/// </summary>
		internal const int WS_EX_NOACTIVATE = 134217728;

        /// <summary>
        /// A null or empty array draws nothing.
        /// </summary>
        internal static void FillReversibleRectangles(Rectangle[] rects) {
            if (rects == null)
                return;
            if (rects.Length == 0)
                return;
        
            // The first rectangle seeds the region; each later one is XORed in, so areas covered
            // an even number of times drop out. Example: an outer rectangle plus an inner one
            // leaves only the frame between them, which is how an outline is drawn.
            RECT rc = new RECT(rects[0]);
            IntPtr clip = CreateRectRgnIndirect(ref rc);
            for(int i = 1; i < rects.Length; i++) {
                rc = new RECT(rects[i]);
                IntPtr rgn = CreateRectRgnIndirect(ref rc);
                CombineRgn(clip,clip,rgn, RGN_XOR);
                DeleteObject(rgn);                                                     
            }
            FillReversibleRegion(clip);
        }
        
        private static void FillReversibleRegion(IntPtr region) {
            // A null window handle gives a DC for the whole screen, so the feedback draws over
            // every window. It must be released with the same null handle.
            IntPtr hdc = GetDC(IntPtr.Zero);
            SelectClipRgn(hdc, region);
            RECT rc = new RECT();
            // The clip box bounds the region, and PatBlt fills that whole box; the selected clip
            // region limits the change to the combined shape.
            GetClipBox(hdc, ref rc);
            IntPtr stippleBrush = NativeMethods.CreateStippleBrush();
            IntPtr oldBrush = SelectObject(hdc, stippleBrush);
            // PATINVERT XORs the brush into the screen, so drawing the same region a second time
            // restores the pixels; callers erase feedback by repeating the call with the same
            // rectangles.
            PatBlt(hdc, rc.left, rc.top, rc.right - rc.left, rc.bottom - rc.top, NativeMethods.PATINVERT);
            // The original brush is put back before the stipple brush is deleted, because a GDI
            // object may not be deleted while it is still selected into a DC.
            SelectObject(hdc, oldBrush);
            // This method takes ownership of the region and deletes it, so callers must not reuse
            // or delete it.
            DeleteObject(region);
            SelectClipRgn(hdc, IntPtr.Zero);
            DeleteObject(stippleBrush);
            ReleaseDC(IntPtr.Zero, hdc);
        }
        
        /// <summary>
        /// Returns the ratio of physical to logical vertical resolution, never below 1. Example:
        /// 2160 physical rows reported as 1080 logical gives 2.0.
        /// </summary>
        internal static float GetDpiMultiplier() {
            float retVal = 1.0F;
            IntPtr dc = GetDC(IntPtr.Zero);
            // If no screen DC is available the multiplier stays at 1.
            if (dc != IntPtr.Zero) {
                // This is clamped to at least 1 so the division below can never be by zero.
                float normalizedDpi = Math.Max(1F, (float)GetDeviceCaps(dc, VERTRES));
                float nativeDpi = GetDeviceCaps(dc, DESKTOPVERTRES);
                ReleaseDC(IntPtr.Zero, dc);
                // The result is also clamped, so a failed or odd device query falls back to 1.
                retVal = Math.Max(1F, nativeDpi / normalizedDpi);
            }
            return retVal;
        }
        
        private static IntPtr CreateStippleBrush() {
            // The 2x2 checkerboard tiles into a 50% stipple, so the inverted outline stays visible
            // over any background.
            Bitmap bmp2 = new Bitmap(2, 2);
            bmp2.SetPixel(0, 0, System.Drawing.Color.Black);
            bmp2.SetPixel(1, 0, System.Drawing.Color.White);
            bmp2.SetPixel(0, 1, System.Drawing.Color.White);
            bmp2.SetPixel(1, 1, System.Drawing.Color.Black);

            IntPtr bmp = bmp2.GetHbitmap();

            // create a LOGBRUSH defining our pattern
            LOGBRUSH lb = new LOGBRUSH();
            lb.lbStyle = NativeMethods.BS_PATTERN;
            // The handle is stored whole because the lbHatch field is pointer-sized.
            lb.lbHatch = bmp; // contains bitmap handle
            IntPtr hBrush = NativeMethods.CreateBrushIndirect(ref lb);
            // The brush keeps its own copy of the pattern, so the bitmap handle can be freed right
            // after the brush is created.
            NativeMethods.DeleteObject(bmp);
            return hBrush;
        }
    }
}
