/*
 * Declares the Win32 functions, constants and structures that managed code uses to read DPI and
 * monitors, enumerate a thread's windows, copy pixels with GDI and change windows. The methods are
 * plain P/Invoke stubs with no shared state. The structures use sequential layout, so their field
 * order and sizes must match the native definitions exactly.
 */
namespace QuaneniaSoftware.Win32 {
	using System;
	using System.Drawing;
	using System.Runtime.InteropServices;
	using System.Text;

	/// <summary>
	/// Provides the Win32 entry points that the shared assembly calls.
	/// </summary>
	internal class NativeMethods {

		/// <summary>
		/// A handle value of -1, kept as a static readonly field because an IntPtr cannot be
		/// declared const here.
		/// </summary>
		internal static readonly IntPtr InvalidIntPtr = (IntPtr)(-1);
		/// <summary>
		/// A HandleRef with no wrapper object and a zero handle, used where a HandleRef parameter
		/// must carry no handle.
		/// </summary>
		internal static readonly HandleRef NullHandleRef = new HandleRef(null, IntPtr.Zero);
		internal const Int32 MONITOR_DEFAULTTONEAREST = 2;
		/// <summary>
		/// The raster operation for BitBlt that copies the source pixels unchanged into the
		/// destination.
		/// </summary>
		internal const UInt32 SRCCOPY = 0x00CC0020;

		/// <summary>
		/// Pseudo-handles for the DPI awareness contexts. A returned context should be compared to
		/// these through AreDpiAwarenessContextsEqual rather than by value, because two different
		/// values can stand for the same awareness.
		/// </summary>
		internal static readonly IntPtr DPI_AWARENESS_CONTEXT_UNAWARE = new IntPtr(-1);
		internal static readonly IntPtr DPI_AWARENESS_CONTEXT_SYSTEM_AWARE = new IntPtr(-2);
		internal static readonly IntPtr DPI_AWARENESS_CONTEXT_PER_MONITOR_AWARE = new IntPtr(-3);
		internal static readonly IntPtr DPI_AWARENESS_CONTEXT_PER_MONITOR_AWARE_V2 = new IntPtr(-4);
		internal static readonly IntPtr DPI_AWARENESS_CONTEXT_UNAWARE_GDISCALED = new IntPtr(-5);

		/// <summary>
		/// The callback of <see cref="EnumThreadWindows"/>; returns <c>false</c> to stop the enumeration.
		/// </summary>
		internal delegate bool EnumThreadDelegate(IntPtr hWnd, IntPtr lParam);

		/// <summary>
		/// Specifies the kind of DPI that <see cref="GetDpiForMonitor"/> returns.
		/// </summary>
		internal enum DpiType {
			/// <summary>
			/// The explicit values match the native enumeration, since the enum crosses into native
			/// code as its integer value.
			/// </summary>
			Effective = 0,
			Angular = 1,
			Raw = 2,
		}

		[DllImport("user32.dll")]
		internal static extern bool AreDpiAwarenessContextsEqual(IntPtr dpiContextA, IntPtr dpiContextB);

		[DllImport("gdi32.dll")]
		internal static extern bool BitBlt(IntPtr hdcDest, Int32 xDest, Int32 yDest, Int32 width, Int32 height, IntPtr hdcSrc, Int32 xSrc, Int32 ySrc, UInt32 rop);

		[DllImport("gdi32.dll")]
		internal static extern IntPtr CreateCompatibleBitmap(IntPtr hDC, Int32 width, Int32 height);

		[DllImport("gdi32.dll")]
		internal static extern IntPtr CreateCompatibleDC(IntPtr hDC);

		[DllImport("gdi32.dll", CharSet = CharSet.Auto)]
		internal static extern bool DeleteObject(IntPtr hGdiObj);

		[DllImport("user32.dll")]
		internal static extern bool EnumThreadWindows(UInt32 dwThreadId, EnumThreadDelegate lpfn, IntPtr lParam);

		/// <summary>
		/// Writes at most nMaxCount characters including the terminator, so nMaxCount must not
		/// exceed the builder's capacity.
		/// </summary>
		[DllImport("user32.dll", CharSet = CharSet.Auto)]
		internal static extern Int32 GetClassName(IntPtr hWnd, StringBuilder lpClassName, Int32 nMaxCount);

		[DllImport("kernel32.dll")]
		internal static extern UInt32 GetCurrentThreadId();

		[DllImport("User32.dll", CharSet = CharSet.Auto)]
		internal static extern IntPtr GetDC(IntPtr hWnd);

		/// <summary>
		/// Returns an HRESULT where zero means success; the out values are meaningful only then.
		/// </summary>
		[DllImport("shcore.dll")]
		internal static extern Int32 GetDpiForMonitor(IntPtr hmonitor, DpiType dpiType, out UInt32 dpiX, out UInt32 dpiY);

		[DllImport("user32.dll")]
		internal static extern UInt32 GetDpiForSystem();

		[DllImport("user32.dll")]
		internal static extern UInt32 GetDpiForWindow(HandleRef hWnd);

		[DllImport("user32.dll")]
		internal static extern IntPtr GetForegroundWindow();

		[DllImport("user32.dll")]
		internal static extern IntPtr GetThreadDpiAwarenessContext();

		[DllImport("user32.dll")]
		internal static extern bool GetWindowInfo(IntPtr hWnd, ref WINDOWINFO pwi);

		[DllImport("user32.dll")]
		internal static extern IntPtr MonitorFromPoint(Point pt, UInt32 dwFlags);

		[DllImport("user32.dll", ExactSpelling=true, CharSet=CharSet.Auto)]
		internal static extern bool RedrawWindow(HandleRef hwnd, NativeMethods.COMRECT rcUpdate, HandleRef hrgnUpdate, Int32 flags);

		[DllImport("User32.dll", CharSet = CharSet.Auto)]
		internal static extern Int32 ReleaseDC(IntPtr hWnd, IntPtr hDC);

		[DllImport("gdi32.dll", CharSet = CharSet.Auto)]
		internal static extern IntPtr SelectObject(IntPtr hDC, IntPtr gdiObject);

		[DllImport("user32.dll", CharSet=CharSet.Auto)]
		internal static extern IntPtr SendMessage(HandleRef hWnd, Int32 msg, Int32 wParam, IntPtr lParam);

		[DllImport("user32.dll", CharSet=CharSet.Auto)]
		internal static extern IntPtr SetWindowLong(HandleRef hWnd, Int32 nIndex, HandleRef dwNewLong);

		[DllImport("user32.dll")]
		internal static extern bool SetWindowPos(IntPtr hWnd, IntPtr hWndInsertAfter, Int32 x, Int32 y, Int32 cx, Int32 cy, UInt32 uFlags);

		[DllImport("user32.dll")]
		internal static extern int ShowWindow(IntPtr hWnd, int nCmdShow);

		internal static short LOWORD(int value){
			// Keeps the low 16 bits and reinterprets them as signed, so 0x0001FFFF gives 0xFFFF,
			// which becomes -1.
			return (Int16)((uint)(value) & (uint)0xFFFF);
		}

		/// <summary>
		/// Declared as a class, so it marshals as a pointer and a null argument to RedrawWindow
		/// means the whole client area.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		internal class COMRECT {
			public Int32 left;
			public Int32 top;
			public Int32 right;
			public Int32 bottom;

			public COMRECT(Int32 left, Int32 top, Int32 right, Int32 bottom) {
				this.left = left;
				this.top = top;
				this.right = right;
				this.bottom = bottom;
			}
		}

		/// <summary>
		/// A class, so it can be filled from a pointer received with a window message; the five
		/// points must stay in this order.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		internal class MINMAXINFO {
			public POINT ptReserved;
			public POINT ptMaxSize;
			public POINT ptMaxPosition;
			public POINT ptMinTrackSize;
			public POINT ptMaxTrackSize;
		}

		[StructLayout(LayoutKind.Sequential)]
		internal struct POINT {
			public Int32 x;
			public Int32 y;

			public POINT(Int32 x, Int32 y) {
				this.x = x;
				this.y = y;
			}
		}

		[StructLayout(LayoutKind.Sequential)]
		internal struct RECT {
			public Int32 left;
			public Int32 top;
			public Int32 right;
			public Int32 bottom;
		}

		/// <summary>
		/// cbSize must be set to the structure's marshaled size before calling GetWindowInfo.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		internal struct WINDOWINFO {
			public UInt32 cbSize;
			public RECT rcWindow;
			public RECT rcClient;
			public UInt32 dwStyle;
			public UInt32 dwExStyle;
			public UInt32 dwWindowStatus;
			public UInt32 cxWindowBorders;
			public UInt32 cyWindowBorders;
			/// <summary>
			/// These two 16-bit fields close the structure and must stay UInt16 to keep the native
			/// size.
			/// </summary>
			public UInt16 atomWindowType;
			public UInt16 wCreatorVersion;
		}
	}
}
