/*
 * Wraps Win32 calls from user32, kernel32, uxtheme and dwmapi for the WinForms bar controls,
 * together with message and flag constants, marshaled structures and a few helpers built on them.
 * The clipboard pair writes a bitmap to the clipboard as a 32-bit header-plus-pixels block in
 * global memory, and reads such a block back into a new Bitmap, reversing row order in each
 * direction. ControlFromPoint climbs the native parent chain from the window under a point until
 * it reaches a handle owned by a WinForms Control. SetDarkTheme turns dark window themes on or off
 * over a control tree through setWindowTheme. HIWORD and LOWORD split packed 32-bit message values
 * into signed 16-bit halves.
 */
namespace QuaneniaSoftware.Win32 {
	using System;
	using System.Drawing;
	using System.Runtime.InteropServices;
	using System.Security;
	using System.Security.Permissions;
	using System.Text;
	using System.Windows.Forms;

	/// <summary>Contains Windows function and structure definitions.</summary>
	internal class NativeMethods {
		
		/// <summary>
		/// The AW_ values are bit flags, so they can be ORed together into the dwFlags argument of
		/// AnimateWindow.
		/// </summary>
		internal const Int32 AW_BLEND = 0x00080000;
		internal const Int32 AW_HOR_POSITIVE = 0x00000001;
		internal const Int32 AW_VER_POSITIVE = 0x00000004;
		/// <summary>
		/// Negative index for GetWindowLong and SetWindowLong.
		/// </summary>
		internal const Int32 GWL_HWNDPARENT = -8;
		/// <summary>
		/// Handle value of -1, distinct from IntPtrZero.
		/// </summary>
		internal static readonly IntPtr InvalidIntPtr = (IntPtr)(-1);
		/// <summary>
		/// HandleRef with no managed wrapper and a zero handle, for passing "no handle" to the
		/// HandleRef parameters of SendMessage, RedrawWindow, IsChild or SetWindowLong.
		/// </summary>
		internal static readonly HandleRef NullHandleRef = new HandleRef(null, IntPtr.Zero);
		internal const Int32 LB_SETTOPINDEX = 407;
		internal const Int32 MA_NOACTIVATE = 3;
		internal const Int32 RDW_INVALIDATE = 0x00000001;
		internal const Int32 RDW_FRAME = 0x00000400;
		/// <summary>
		/// The SC_ values are compared against the wParam of WM_SYSCOMMAND.
		/// </summary>
		internal const Int32 SC_CLOSE = 0xF060;
		internal const Int32 SC_MAXIMIZE = 0xF030;
		internal const Int32 SC_MINIMIZE = 0xF020;
		internal const Int32 SC_MOVE = 0xF010;
		internal const Int32 SC_RESTORE = 0xF120;
		internal const Int32 SC_SIZE = 0xF000;
		internal const Int32 SW_HIDE = 0;
		internal const Int32 SW_SHOWNOACTIVATE = 4;
		internal const Int32 WA_ACTIVE = 1;
		internal const Int32 WM_ACTIVATE = 0x0006;
		internal const Int32 WM_SYSCOMMAND = 0x0112;
		internal const Int32 WM_SETFOCUS = 7;
		internal const Int32 WM_KILLFOCUS = 8;
		internal const Int32 WM_NCHITTEST = 132;	// Determines the cursor position in relation to the window
		internal const Int32 WM_LBUTTONDOWN = 0x0201;
		internal const Int32 WM_LBUTTONUP = 0x0202;
		internal const Int32 WM_MBUTTONDOWN = 0x0207;
		internal const Int32 WM_NCMBUTTONDOWN = 167;
		internal const Int32 WM_RBUTTONDOWN = 0x0204;
		internal const Int32 WM_RBUTTONUP = 0x0205;
		internal const Int32 WM_NCRBUTTONDOWN = 164;
		internal const Int32 WM_KEYDOWN = 0x0100;
		internal const Int32 WM_KEYUP = 0x0101;
		internal const Int32 WM_CHAR = 0x0102;
		internal const Int32 WM_DEADCHAR = 0x0103;
		internal const Int32 WM_SYSKEYDOWN = 0x0104;
		internal const Int32 WM_SYSKEYUP = 0x0105;
		internal const Int32 WM_SYSCHAR = 0x0106;
		internal const Int32 WM_SYSDEADCHAR = 0x0107;
		internal const Int32 WM_CONTEXTMENU = 0x007b;
		internal const Int32 WM_MOUSEACTIVATE = 0x0021;
		internal const Int32 WM_CREATE = 1;
		internal const Int32 WM_CANCELMODE = 31;
		internal const Int32 WM_GETMINMAXINFO = 36;
		internal const Int32 WM_NCACTIVATE = 134;
		internal const Int32 WM_NCDESTROY = 130;
		internal const Int32 WM_NCLBUTTONDOWN = 161;
		internal const Int32 WM_NCMOUSEMOVE = 160;
		internal const Int32 WM_MOUSEMOVE = 0x0200;
		internal const Int32 WM_MOUSELEAVE = 675;
		internal const Int32 WM_SHOWWINDOW = 24;
		internal const Int32 WM_PRINT = 791;
		internal const Int32 WM_SETICON = 128;
		internal const Int32 WM_DPICHANGED_BEFOREPARENT = 738;
		internal const Int32 WM_GETDPISCALEDSIZE = 740;
		internal const Int32 WM_ENTERMENULOOP = 529;
		internal const Int32 WM_EXITMENULOOP = 530;
		internal const Int32 WM_DRAWCLIPBOARD = 776;
		internal const Int32 WM_CHANGECBCHAIN = 781;
		/// <summary>
		/// Private message numbered just above WM_USER: 0x0400 + 1 = 0x0401 (1025). A C# const may
		/// refer to one declared further down, so WM_USER's later position does not matter.
		/// </summary>
		internal const Int32 WM_ProcessPossibleKeyDownShortcut = (WM_USER + 1);
		internal const Int32 WM_MDISETMENU = 0x230;
		internal const Int32 WM_VSCROLL = 0x0115;
		internal const Int32 WM_ACTIVATEAPP = 0x001c;
		internal const Int32 WM_USER = 0x0400;
		internal const Int32 WM_DESTROY = 0x0002;
		internal const Int32 WM_PAINT = 0x000F;
		internal const Int32 WS_EX_TOOLWINDOW = 0x000000080;
		internal const Int32 WS_EX_APPWINDOW = 0x40000;
		internal const Int32 CS_DROPSHADOW = 0x00020000;
		/// <summary>
		/// Read-only static alias with the same value as IntPtr.Zero.
		/// </summary>
		internal static readonly IntPtr IntPtrZero = IntPtr.Zero;

		/// <include file='doc\NativeMethods.uex' path='docs/doc[@for="NativeMethods.AnimateWindow"]/*' />
		[DllImport("user32.dll", CharSet=CharSet.Auto)]
		internal static extern bool AnimateWindow(IntPtr hWnd, UInt32 dwTime, UInt32 dwFlags);
		
		/// <include file='doc\NativeMethods.uex' path='docs/doc[@for="NativeMethods.ChangeClipboardChain"]/*' />
		[DllImport("user32.dll", CharSet=CharSet.Auto)]
		internal static extern bool ChangeClipboardChain(IntPtr hWndRemove, IntPtr hWndNewNext);

		/// <include file='doc\NativeMethods.uex' path='docs/doc[@for="NativeMethods.CloseClipboard"]/*' />
		[DllImport("user32.dll", CharSet=CharSet.Auto)]
		private static extern bool CloseClipboard();

		/// <include file='doc\NativeMethods.uex' path='docs/doc[@for="NativeMethods.DwmSetWindowAttribute"]/*' />
		[DllImport("dwmapi.dll")]
		private static extern Int32 DwmSetWindowAttribute(IntPtr hWnd, Int32 attribute, Int32[] attributeValue, Int32 attributeSize);

		/// <include file='doc\NativeMethods.uex' path='docs/doc[@for="NativeMethods.EmptyClipboard"]/*' />
		[DllImport("user32.dll", CharSet=CharSet.Auto)]
		private static extern bool EmptyClipboard();

		/// <include file='doc\NativeMethods.uex' path='docs/doc[@for="NativeMethods.GetActiveWindow"]/*' />
		[DllImport("user32.dll", CharSet=CharSet.Auto)]
		internal static extern IntPtr GetActiveWindow();

		/// <include file='doc\NativeMethods.uex' path='docs/doc[@for="NativeMethods.GetClipboardData"]/*' />
		[DllImport("user32.dll", CharSet=CharSet.Auto)]
		private static extern IntPtr GetClipboardData(UInt32 uFormat);

		/// <include file='doc\NativeMethods.uex' path='docs/doc[@for="NativeMethods.GetComboBoxInfo"]/*' />
		[DllImport("user32")]
		private static extern bool GetComboBoxInfo(IntPtr hWnd, ref COMBOBOXINFO pcbi);

		/// <include file='doc\NativeMethods.uex' path='docs/doc[@for="NativeMethods.GetCurrentThemeName"]/*' />
		[DllImport("uxtheme.dll", CharSet=CharSet.Auto)]
		public static extern void GetCurrentThemeName(StringBuilder sbThemeFileName, int maxNameChars, StringBuilder sbColorScheme, int maxColorChars, StringBuilder sbSizeName, int maxSizeChars);

		/// <include file='doc\NativeMethods.uex' path='docs/doc[@for="NativeMethods.GetFocus"]/*' />
		[DllImport("user32.dll", CharSet=CharSet.Auto)]
		internal static extern IntPtr GetFocus();

		/// <include file='doc\NativeMethods.uex' path='docs/doc[@for="NativeMethods.GetParent"]/*' />
		[DllImport("user32.dll", CharSet=CharSet.Auto)]
		internal static extern IntPtr GetParent(IntPtr hWnd);

		/// <include file='doc\NativeMethods.uex' path='docs/doc[@for="NativeMethods.GetWindowLong"]/*' />
		[DllImport("user32.dll", CharSet=CharSet.Auto)]
		internal static extern IntPtr GetWindowLong(HandleRef hWnd, Int32 nIndex);

		/// <include file='doc\NativeMethods.uex' path='docs/doc[@for="NativeMethods.GlobalAlloc"]/*' />
		[DllImport("kernel32.dll", CharSet=CharSet.Auto)]
		private static extern IntPtr GlobalAlloc(UInt32 uFlags, UInt32 dwBytes);

		/// <include file='doc\NativeMethods.uex' path='docs/doc[@for="NativeMethods.GlobalLock"]/*' />
		[DllImport("kernel32.dll", CharSet=CharSet.Auto)]
		private static extern IntPtr GlobalLock(IntPtr hMem);

		/// <include file='doc\NativeMethods.uex' path='docs/doc[@for="NativeMethods.GlobalUnlock"]/*' />
		[DllImport("kernel32.dll", CharSet=CharSet.Auto)]
		private static extern bool GlobalUnlock(IntPtr hMem);

		/// <include file='doc\NativeMethods.uex' path='docs/doc[@for="NativeMethods.IsChild"]/*' />
		[DllImport("user32.dll", CharSet=CharSet.Auto)]
		internal static extern bool IsChild(HandleRef hWndParent, HandleRef hWnd);

		/// <include file='doc\NativeMethods.uex' path='docs/doc[@for="NativeMethods.IsThemeActive"]/*' />
		[DllImport("uxtheme.dll", CharSet=CharSet.Auto)]
		public static extern bool IsThemeActive();

		/// <include file='doc\NativeMethods.uex' path='docs/doc[@for="NativeMethods.MapVirtualKey"]/*' />
		[DllImport("user32.dll", CharSet=CharSet.Auto)]
		internal static extern UInt32 MapVirtualKey(UInt32 uCode, UInt32 uMapType);

		/// <include file='doc\NativeMethods.uex' path='docs/doc[@for="NativeMethods.OpenClipboard"]/*' />
		[DllImport("user32.dll", CharSet=CharSet.Auto)]
		private static extern bool OpenClipboard(IntPtr hWndNewOwner);

		/// <include file='doc\NativeMethods.uex' path='docs/doc[@for="NativeMethods.RedrawWindow"]/*' />
		[DllImport("user32.dll", ExactSpelling=true, CharSet=CharSet.Auto)]
		internal static extern bool RedrawWindow(HandleRef hwnd, NativeMethods.COMRECT rcUpdate, HandleRef hrgnUpdate, Int32 flags);
 
		/// <include file='doc\NativeMethods.uex' path='docs/doc[@for="NativeMethods.SendMessage"]/*' />
		[DllImport("user32.dll", CharSet=CharSet.Auto)]
		internal static extern IntPtr SendMessage(HandleRef hWnd, Int32 msg, IntPtr wParam, IntPtr lParam);

		/// <include file='doc\NativeMethods.uex' path='docs/doc[@for="NativeMethods.SendMessage"]/*' />
		[DllImport("user32.dll", CharSet=CharSet.Auto)]
		internal static extern IntPtr SendMessage(IntPtr hWnd, Int32 msg, IntPtr wParam, IntPtr lParam);

		/// <include file='doc\NativeMethods.uex' path='docs/doc[@for="NativeMethods.SetClipboardData"]/*' />
		[DllImport("user32.dll", CharSet=CharSet.Auto)]
		private static extern IntPtr SetClipboardData(UInt32 uFormat, IntPtr hMem);

		/// <include file='doc\NativeMethods.uex' path='docs/doc[@for="NativeMethods.SetClipboardViewer"]/*' />
		[DllImport("user32.dll", CharSet=CharSet.Auto)]
		internal static extern IntPtr SetClipboardViewer(IntPtr hWndNewViewer);

		/// <include file='doc\NativeMethods.uex' path='docs/doc[@for="NativeMethods.SetWindowLong"]/*' />
		[DllImport("user32.dll", CharSet=CharSet.Auto)]
		internal static extern IntPtr SetWindowLong(HandleRef hWnd, Int32 nIndex, HandleRef dwNewLong);

		/// <include file='doc\NativeMethods.uex' path='docs/doc[@for="NativeMethods.SetWindowTheme"]/*' />
		[DllImport("uxtheme.dll", CharSet=CharSet.Unicode)]
		private static extern Int32 SetWindowTheme(IntPtr hWnd, String pszSubAppName, String pszSubIdList);

		/// <include file='doc\NativeMethods.uex' path='docs/doc[@for="NativeMethods.ShowWindow"]/*' />
		[DllImport("user32.dll")]
		internal static extern int ShowWindow(IntPtr hWnd, int nCmdShow);

		/// <include file='doc\NativeMethods.uex' path='docs/doc[@for="NativeMethods.WindowFromPoint"]/*' />
		[DllImport("user32.dll", CharSet=CharSet.Auto)]
		internal static extern IntPtr WindowFromPoint(NativeMethods.POINT point);

		/// <include file='doc\NativeMethods.uex' path='docs/doc[@for="NativeMethods.CopyAlphaBitmapToClipboard"]/*' />
		internal static void CopyAlphaBitmapToClipboard(Bitmap bm) {
			// After GlobalAlloc this holds the memory handle. It is the value locked, unlocked and
			// finally handed to SetClipboardData.
			IntPtr ptr;	// Global pointer
			// Working copy of the header. It is filled field by field and then written back into
			// the locked block.
			NativeMethods.BITMAPV5HEADER bi;
			IntPtr pixptr;
			UInt32 num;

			// The pixel loop below copies 4 bytes per pixel, so the bits are locked as 32-bit ARGB
			// whatever format the bitmap has, matching the clipboard header, which declares 32 bits
			// per pixel with an alpha mask.
			System.Drawing.Imaging.BitmapData bmdata = bm.LockBits(new Rectangle(0, 0, bm.Width, bm.Height), System.Drawing.Imaging.ImageLockMode.ReadOnly, System.Drawing.Imaging.PixelFormat.Format32bppArgb);

			// Calculates the size of the header + size of the pixel data
			num = (UInt32)(Marshal.SizeOf(typeof(NativeMethods.BITMAPV5HEADER)) + (bmdata.Height * bmdata.Stride));

			// Allocates movable global memory identified by a handle.			
			ptr = NativeMethods.GlobalAlloc(0x2042, num);

			// Locks Memory Block
			pixptr = NativeMethods.GlobalLock(ptr);

			// Marshals a specified amount of unmanaged memory to a managed object.
			bi = (NativeMethods.BITMAPV5HEADER)Marshal.PtrToStructure(pixptr, typeof(NativeMethods.BITMAPV5HEADER));

			// Header size taken from the marshaled layout: 124 bytes. The pixel data starts this
			// many bytes into the block.
			bi.bV5Size = (UInt32)Marshal.SizeOf(typeof(NativeMethods.BITMAPV5HEADER));
			// Positive width and height. Together with the row reversal below, this makes the
			// block bottom-up: its first stored row is the image's last row.
			bi.bV5Width = bmdata.Width;
			bi.bV5Height = bmdata.Height;
			// Thirty-two bits per pixel and the four byte masks below match the Format32bppArgb
			// bytes copied later. Reading one pixel as an Int32 puts blue in the low byte and
			// alpha in the high byte.
			bi.bV5BitCount = 32;
			bi.bV5Planes = 1;
			bi.bV5Compression = 0;
			bi.bV5XPelsPerMeter = 0;
			bi.bV5YPelsPerMeter = 0;
			bi.bV5ClrUsed = 0;
			bi.bV5ClrImportant = 0;
			bi.bV5BlueMask = 0x000000FF;
			bi.bV5GreenMask = 0x0000FF00;
			bi.bV5RedMask = 0x00FF0000;
			bi.bV5AlphaMask = 0xFF000000;
			bi.bV5CSType = 0x2;
			bi.bV5GammaBlue = 0;
			bi.bV5GammaGreen = 0;
			bi.bV5GammaRed = 0;
			bi.bV5ProfileData = 0;
			bi.bV5ProfileSize = 0;
			bi.bV5Reserved = 0;
			bi.bV5Intent = 0x00000004;
			// Pixel byte count. For a 10 by 2 image with a stride of 40, this is 80, and the block
			// allocated above is 124 + 80 = 204 bytes.
			bi.bV5SizeImage = (UInt32)(bmdata.Height * bmdata.Stride);

			// One chained assignment sets all nine endpoint coordinates of the three colour
			// endpoints to 0.
			bi.bV5Endpoints.ciexyzRed.ciexyzX = bi.bV5Endpoints.ciexyzRed.ciexyzY = bi.bV5Endpoints.ciexyzRed.ciexyzZ = bi.bV5Endpoints.ciexyzGreen.ciexyzX = bi.bV5Endpoints.ciexyzGreen.ciexyzY = bi.bV5Endpoints.ciexyzGreen.ciexyzZ = bi.bV5Endpoints.ciexyzBlue.ciexyzX = bi.bV5Endpoints.ciexyzBlue.ciexyzY = bi.bV5Endpoints.ciexyzBlue.ciexyzZ = 0;


			// bi is a struct value, so edits to it do not reach the global block until this call
			// copies the full header back to the start of the locked memory.
			Marshal.StructureToPtr(bi, pixptr, false);

			// Pixels are written right after the header, at offset bV5Size.
			Int64 size = bi.bV5Size;
			IntPtr destinationPixels = new IntPtr(pixptr.ToInt64() + size);
			IntPtr destination;
			// Destination row i takes source row Height-1-i. With Height 3, row 0 gets source row
			// 2 and row 2 gets source row 0. This gives the bottom-up order that
			// PasteAlphaBitmapFromClipboard undoes with a negative stride.
			for (int i=0; i<bmdata.Height; i++) {
				// Destination rows are placed Stride bytes apart, matching the bV5SizeImage of
				// Height * Stride.
				destination = new IntPtr(destinationPixels.ToInt64() + (i * bmdata.Stride));
				IntPtr source = new IntPtr(bmdata.Scan0.ToInt64() + (((bmdata.Height-1) - i) * bmdata.Stride));
				// Only Width pixels of 4 bytes each are copied per row. Any padding bytes beyond
				// them in a row stay as allocated.
				for (int j=0; j<bmdata.Width; j++) {
					// Copies one whole 4-byte pixel per step, so the channels keep their in-memory
					// order.
					Marshal.WriteInt32(destination, Marshal.ReadInt32(source));
					destination = new IntPtr(destination.ToInt64()+4);
					source = new IntPtr(source.ToInt64()+4);
				}
			}

			// The locked bits are released only after the last source row has been read. Scan0
			// cannot be used after this call.
			bm.UnlockBits(bmdata);

			// Decrements the lock count for the memory handle
			NativeMethods.GlobalUnlock(ptr);

			// Opens the clipboard
			NativeMethods.OpenClipboard(IntPtr.Zero);

			// Empties the clipboard
			NativeMethods.EmptyClipboard();

			// Sets the data into the clipboard in the form of a bitmap
			NativeMethods.SetClipboardData(17, ptr);

			// Closes the clipboard
			NativeMethods.CloseClipboard();
		}

		/// <include file='doc\NativeMethods.uex' path='docs/doc[@for="NativeMethods.ControlFromPoint"]/*' />
		internal static Control ControlFromPoint(int x, int y) {
			// Get window
			IntPtr ptr = NativeMethods.WindowFromPoint(new NativeMethods.POINT(x, y));
			// No window at the point gives null without entering the loop.
			if (ptr == IntPtr.Zero)
				return null;

			Control c = null;
			// Climbs from the window under the point through its native parents until one handle
			// maps to a WinForms Control. For example, a native child of a control resolves to
			// that control. If the top window has no Control, GetParent returns zero, the loop
			// ends, and null is returned.
			while ((ptr != IntPtr.Zero) && (c == null)) {
				c = Control.FromHandle(ptr);
				if (c == null)
					ptr = NativeMethods.GetParent(ptr);
			}

			return c;
		}
		
		/// <include file='doc\NativeMethods.uex' path='docs/doc[@for="NativeMethods.HIWORD"]/*' />
		internal static short HIWORD(int value) {
			// Arithmetic shift, mask to 16 bits, then a signed cast. For 0xFFFE0003 this gives
			// 0xFFFE, which is -2, so negative packed coordinates stay negative.
			return (Int16)((uint)(value >> 16) & (uint)0xFFFF);
		}
		
		/// <include file='doc\NativeMethods.uex' path='docs/doc[@for="NativeMethods.LOWORD"]/*' />
		internal static short LOWORD(int value){
			// Keeps the low 16 bits as a signed value. For 0xFFFE0003 the result is 3, and for
			// 0x0000FFFF it is -1.
			return (Int16)((uint)(value) & (uint)0xFFFF);
		}
		
		/// <include file='doc\NativeMethods.uex' path='docs/doc[@for="NativeMethods.PasteAlphaBitmapFromClipboard"]/*' />
		internal static Bitmap PasteAlphaBitmapFromClipboard() {
			// Stays null when the clipboard holds no data of this format. Otherwise it receives a
			// bitmap that owns its own pixels.
			Bitmap resultBm;

			// The clipboard is opened before the try, so the finally block below closes it on
			// every return path, including the early null return and any exception.
			NativeMethods.OpenClipboard((IntPtr)0);
			try {
				// 0x0011 is 17, the same format number that CopyAlphaBitmapToClipboard passes to
				// SetClipboardData, so the two methods read and write the same block layout.
				IntPtr ptr = NativeMethods.GetClipboardData(0x0011);
				if (ptr != IntPtr.Zero) {
					IntPtr pixptr = NativeMethods.GlobalLock(ptr);
					NativeMethods.BITMAPV5HEADER bi = (NativeMethods.BITMAPV5HEADER)Marshal.PtrToStructure(pixptr, typeof(NativeMethods.BITMAPV5HEADER));
					// Rejects data that is not 32-bit, has no positive size, or has rows shorter
					// than Width * 4 bytes. Height is tested before the division, and || stops
					// early, so Height is never zero when divided by. The 64-bit product keeps
					// Width * 4 from overflowing.
					if (bi.bV5BitCount != 32 || bi.bV5Width <= 0 || bi.bV5Height <= 0 || (UInt64)(bi.bV5SizeImage / (UInt32)bi.bV5Height) < (UInt64)bi.bV5Width * 4) {
						NativeMethods.GlobalUnlock(ptr);
						return null;
					}
					// Pixels are located with the header size stored in the data itself, so a
					// larger or smaller header still lands on the first pixel row.
					Int64 size = bi.bV5Size;
					// Row stride is bV5SizeImage / Height. With Height 3 and bV5SizeImage 120, the
					// stride is 40 and the last stored row starts at header + 80.
					IntPtr lastStoredRow = new IntPtr(pixptr.ToInt64() + size + ((bi.bV5Height - 1) * (Int32)(bi.bV5SizeImage / bi.bV5Height)));
					// This bitmap wraps the global memory directly. Starting at the last stored
					// row with a negative stride reads the bottom-up rows back top-first, so the
					// image is upright.
					Bitmap bm = new Bitmap(bi.bV5Width, bi.bV5Height, -(Int32)(bi.bV5SizeImage / bi.bV5Height), System.Drawing.Imaging.PixelFormat.Format32bppArgb, lastStoredRow);

					// Create the output bitmap
					Bitmap outputBm = new Bitmap(bi.bV5Width, bi.bV5Height, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
					// Drawing into a separately allocated bitmap copies the pixels out before the
					// memory is unlocked and the clipboard is closed, so the returned bitmap does
					// not depend on clipboard memory.
					Graphics g = Graphics.FromImage(outputBm);
					g.DrawImage(bm, 0, 0, bi.bV5Width, bi.bV5Height);
					g.Dispose();
					// The wrapper bitmap is disposed before GlobalUnlock, while the memory it
					// points to is still locked.
					bm.Dispose();

					NativeMethods.GlobalUnlock(ptr);
					resultBm = outputBm;
				}
				else {
					resultBm = null;
				}
			}
			finally {
				// Runs after either the success path or the null path, leaving the clipboard
				// closed on exit.
				NativeMethods.CloseClipboard();
			}
			return resultBm;
		}

		/// <include file='doc\NativeMethods.uex' path='docs/doc[@for="NativeMethods.SetDarkTheme"]/*' />
		internal static void SetDarkTheme(Control control, Boolean isEnabled = true, Boolean recurse = true) {
			// Returns at once, changing nothing, unless EnvironmentHelper.IsWindowsMinimumRelease
			// reports at least the Windows11_21H2 release.
			if (!QuaneniaSoftware.UI.WinForms.EnvironmentHelper.IsWindowsMinimumRelease(QuaneniaSoftware.UI.WinForms.WindowsRelease.Windows11_21H2))
				return;

			// Handle windows control case
			if (control is ComboBox) {
				// Reading control.Handle creates the native window if it does not exist yet, so
				// theming also forces handle creation.
				setWindowTheme(control.Handle, isEnabled, "CFD");
				var comboBoxInfo = new NativeMethods.COMBOBOXINFO();
				// cbSize must hold the structure size before GetComboBoxInfo is called.
				comboBoxInfo.cbSize = Marshal.SizeOf<NativeMethods.COMBOBOXINFO>(comboBoxInfo);
				// On success, the drop-down list is a separate window whose handle is hwndList. It
				// is themed on its own, and skipped when the handle is zero.
				if (GetComboBoxInfo(control.Handle, ref comboBoxInfo)) {
					if (comboBoxInfo.hwndList != IntPtr.Zero) {
						setWindowTheme(comboBoxInfo.hwndList, isEnabled, "Explorer");
					}
				}
			}
			else if (control is NumericUpDown) {
				// Uses setWindowTheme's default class name "Explorer", which is the same name the
				// last branch passes explicitly.
				setWindowTheme(control.Handle, isEnabled);
			}
			else {
				setWindowTheme(control.Handle, isEnabled, "Explorer");
			}

			// With recurse true, the call repeats down the whole Controls tree using the same
			// isEnabled value.
			if (recurse) {
				foreach (var childControl in control.Controls) {
					// Every child is visited, so leaf controls such as combo boxes are themed too.
					if (childControl is Control _childControl) {
						SetDarkTheme(_childControl, isEnabled, recurse);
					}
				}
			}
		}

		/// <include file='doc\NativeMethods.uex' path='docs/doc[@for="NativeMethods.setWindowTheme"]/*' />
		private static void setWindowTheme(IntPtr controlHandle, Boolean isEnabled, String controlName = "Explorer") {
			// With isEnabled, "Explorer" becomes "DarkMode_Explorer". Without it, the plain name
			// is applied, which switches the theme back.
			String darkMode = isEnabled ? "DarkMode_" : "";
			NativeMethods.SetWindowTheme(controlHandle, darkMode + controlName, null);
			// One-element Int32 array with 1 to enable or 0 to disable, passed with a size of 4
			// bytes.
			int[] useImmersiveDarkMode = isEnabled ? new int[] { 1 } : new int[] { 0 };
			var hr = NativeMethods.DwmSetWindowAttribute(controlHandle, 20, useImmersiveDarkMode, sizeof(int));
		}

		#region Static instance

		/// <summary>
		/// Static field. IsStaticInstanceNull and GetStaticInstance only read it.
		/// </summary>
		private static NativeMethods? staticInstance;

		internal static Boolean IsStaticInstanceNull() {
			return staticInstance == null;
		}

		internal static NativeMethods? GetStaticInstance() {
			return staticInstance;
		}

		#endregion

		/// <include file='doc\NativeMethods.uex' path='docs/doc[@for="NativeMethods.BITMAPV5HEADER"]/*' />
		[StructLayout(LayoutKind.Explicit, CharSet = CharSet.Auto)]
		private struct BITMAPV5HEADER {
			/// <summary>
			/// Explicit offsets pack the fields with no padding. The last field, at offset 120, is
			/// 4 bytes wide, so the structure is 124 bytes.
			/// </summary>
			[FieldOffset(0)]
			public UInt32 bV5Size;
			[FieldOffset(4)]
			public Int32 bV5Width;
			[FieldOffset(8)]
			public Int32 bV5Height;
			[FieldOffset(12)]
			public UInt16 bV5Planes;
			[FieldOffset(14)]
			public UInt16 bV5BitCount;
			[FieldOffset(16)]
			public UInt32 bV5Compression;
			[FieldOffset(20)]
			public UInt32 bV5SizeImage;
			[FieldOffset(24)]
			public Int32 bV5XPelsPerMeter;
			[FieldOffset(28)]
			public Int32 bV5YPelsPerMeter;
			[FieldOffset(32)]
			public UInt32 bV5ClrUsed;
			[FieldOffset(36)]
			public UInt32 bV5ClrImportant;
			[FieldOffset(40)]
			public UInt32 bV5RedMask;
			[FieldOffset(44)]
			public UInt32 bV5GreenMask;
			[FieldOffset(48)]
			public UInt32 bV5BlueMask;
			[FieldOffset(52)]
			public UInt32 bV5AlphaMask;
			[FieldOffset(56)]
			public UInt32 bV5CSType;
			/// <summary>
			/// CIEXYZTRIPLE is three CIEXYZ values of three UInt32 each, which is 36 bytes.
			/// Starting at 60, it ends at 96, where bV5GammaRed begins.
			/// </summary>
			[FieldOffset(60)]
			public CIEXYZTRIPLE bV5Endpoints;
			[FieldOffset(96)]
			public UInt32 bV5GammaRed;
			[FieldOffset(100)]
			public UInt32 bV5GammaGreen;
			[FieldOffset(104)]
			public UInt32 bV5GammaBlue;
			[FieldOffset(108)]
			public UInt32 bV5Intent;
			[FieldOffset(112)]
			public UInt32 bV5ProfileData;
			[FieldOffset(116)]
			public UInt32 bV5ProfileSize;
			[FieldOffset(120)]
			public UInt32 bV5Reserved;
		}

		/// <include file='doc\NativeMethods.uex' path='docs/doc[@for="NativeMethods.CIEXYZTRIPLE"]/*' />
		private struct CIEXYZTRIPLE {
			/// <summary>
			/// Default sequential layout: red, then green, then blue, 12 bytes each.
			/// </summary>
			public CIEXYZ ciexyzRed;
			public CIEXYZ ciexyzGreen;
			public CIEXYZ ciexyzBlue;
		}

		/// <include file='doc\NativeMethods.uex' path='docs/doc[@for="NativeMethods.COMBOBOXINFO"]/*' />
		[StructLayout(LayoutKind.Sequential)]
		private struct COMBOBOXINFO {
			/// <summary>
			/// Must be set to the structure's marshaled size before the structure is passed to
			/// GetComboBoxInfo.
			/// </summary>
			public Int32 cbSize;
			public RECT rcItem;
			public RECT rcButton;
			public UInt32 stateButton;
			public IntPtr hwndCombo;
			public IntPtr hwndItem;
			/// <summary>
			/// Handle of the combo box's list window. SetDarkTheme themes it separately when it is
			/// nonzero.
			/// </summary>
			public IntPtr hwndList;
		}

		/// <include file='doc\NativeMethods.uex' path='docs/doc[@for="NativeMethods.COMRECT"]/*' />
		[StructLayout(LayoutKind.Sequential)]
		internal class COMRECT {
			/// <summary>
			/// Declared as a class, so RedrawWindow receives a pointer to these four Int32 values
			/// in this order.
			/// </summary>
			public Int32 left;
			public Int32 top;
			public Int32 right;
			public Int32 bottom;

			#region Static instance

			internal static COMRECT? staticInstance;

			internal static Boolean IsStaticInstanceNull() {
				return staticInstance == null;
			}

			internal static COMRECT? GetStaticInstance() {
				return staticInstance;
			}

			#endregion

			/// <include file='doc\NativeMethods.uex' path='docs/doc[@for="NativeMethods.COMRECT0"]/*' />
			public COMRECT(Rectangle rect) {
				// Converts from Rectangle edges, where Right and Bottom are X + Width and Y +
				// Height. Rectangle(10, 20, 30, 40) becomes left 10, top 20, right 40, bottom 60.
				this.left = rect.Left;
				this.top = rect.Top;
				this.right = rect.Right;
				this.bottom = rect.Bottom;
			}

			/// <include file='doc\NativeMethods.uex' path='docs/doc[@for="NativeMethods.COMRECT1"]/*' />
			public COMRECT(Int32 left, Int32 top, Int32 right, Int32 bottom) {
				this.left = left;
				this.top = top;
				this.right = right;
				this.bottom = bottom;
			}
		}

		/// <include file='doc\NativeMethods.uex' path='docs/doc[@for="NativeMethods.CIEXYZ"]/*' />
		private struct CIEXYZ {
			public UInt32 ciexyzX;
			public UInt32 ciexyzY;
			public UInt32 ciexyzZ;
		}

		/// <include file='doc\NativeMethods.uex' path='docs/doc[@for="NativeMethods.MINMAXINFO"]/*' />
		[StructLayout(LayoutKind.Sequential)]
		internal class MINMAXINFO {
			/// <summary>
			/// Five sequential POINT pairs. As a class, the structure marshals by reference.
			/// </summary>
			public POINT ptReserved;
			public POINT ptMaxSize;
			public POINT ptMaxPosition;
			public POINT ptMinTrackSize;
			public POINT ptMaxTrackSize;

			#region Static instance

			private static MINMAXINFO? staticInstance;

			internal static Boolean IsStaticInstanceNull() {
				return staticInstance == null;
			}

			internal static MINMAXINFO? GetStaticInstance() {
				return staticInstance;
			}

			#endregion

			/// <include file='doc\NativeMethods.uex' path='docs/doc[@for="NativeMethods.MINMAXINFO1"]/*' />
			public MINMAXINFO() {
				// Sets all five points to (0, 0).
				this.ptReserved = new POINT(0, 0);
				this.ptMaxSize = new POINT(0, 0);
				this.ptMaxPosition = new POINT(0, 0);
				this.ptMinTrackSize = new POINT(0, 0);
				this.ptMaxTrackSize = new POINT(0, 0);
			}
		}

		/// <include file='doc\NativeMethods.uex' path='docs/doc[@for="NativeMethods.POINT"]/*' />
#pragma warning disable CS0649	// Field '...' is never assigned to, and will always have its default value
		[StructLayout(LayoutKind.Sequential)]
		internal struct POINT {
			/// <summary>
			/// Sequential pair of x and y, passed by value to WindowFromPoint.
			/// </summary>
			public Int32 x;
			public Int32 y;

			#region Static instance

			private static Object? staticInstance;

			internal static Boolean IsStaticInstanceNull() {
				return staticInstance == null;
			}

			internal static Object? GetStaticInstance() {
				return staticInstance;
			}

			#endregion

			/// <include file='doc\NativeMethods.uex' path='docs/doc[@for="NativeMethods.POINT0"]/*' />
			public POINT(Point pt) {
				// Copies the X and Y of a System.Drawing.Point.
				this.x = pt.X;
				this.y = pt.Y;
			}

			/// <include file='doc\NativeMethods.uex' path='docs/doc[@for="NativeMethods.POINT1"]/*' />
			public POINT(Int32 x, Int32 y) {
				this.x = x;
				this.y = y;
			}
		}

		/// <include file='doc\NativeMethods.uex' path='docs/doc[@for="NativeMethods.RECT"]/*' />
		[StructLayout(LayoutKind.Sequential)]
		private struct RECT {
			/// <summary>
			/// Four sequential Int32 edges, embedded twice in COMBOBOXINFO.
			/// </summary>
			public Int32 left;
			public Int32 top;
			public Int32 right;
			public Int32 bottom;
		}

		/// <include file='doc\NativeMethods.uex' path='docs/doc[@for="NativeMethods.SIZE"]/*' />
		[StructLayout(LayoutKind.Sequential)]
		internal struct SIZE {
			/// <summary>
			/// Sequential width and height, each an Int32.
			/// </summary>
			public Int32 width;
			public Int32 height;

			#region Static instance

			internal static Object? staticInstance;

			internal static Boolean IsStaticInstanceNull() {
				return staticInstance == null;
			}

			internal static Object? GetStaticInstance() {
				return staticInstance;
			}

			#endregion

			/// <include file='doc\NativeMethods.uex' path='docs/doc[@for="NativeMethods.SIZE2"]/*' />
			public SIZE() {
				// Explicit parameterless constructor that zeroes both fields.
				this.width = 0;
				this.height = 0;
			}

			/// <include file='doc\NativeMethods.uex' path='docs/doc[@for="NativeMethods.SIZE0"]/*' />
			public SIZE(Size size) {
				// Copies the Width and Height of a System.Drawing.Size.
				this.width = size.Width;
				this.height = size.Height;
			}

			/// <include file='doc\NativeMethods.uex' path='docs/doc[@for="NativeMethods.SIZE1"]/*' />
			public SIZE(Int32 width, Int32 height) {
				this.width = width;
				this.height = height;
			}
		}

		/// <include file='doc\NativeMethods.uex' path='docs/doc[@for="NativeMethods.UINTTRIPLE"]/*' />
		private struct UINTTRIPLE {
			/// <summary>
			/// Three sequential UInt32 values, 12 bytes in total.
			/// </summary>
			public UInt32 value1;
			public UInt32 value2;
			public UInt32 value3;
		}
#pragma warning restore CS0649

	}
}
