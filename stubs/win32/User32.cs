using System;
using System.Drawing;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace QuaneniaSoftware.Win32.StandIn
{

	/// <summary>
	/// A stand-in for user32 on Linux: a window handle is the handle of a Mono WinForms control, and each call acts on
	/// that control, or on its native window through Mono's own windowing layer (XplatUI). The clipboard viewer chain hears
	/// of clipboard changes from the X server (XFixes).
	/// </summary>
	public static unsafe class User32
	{

		private const int GWL_EXSTYLE = -20;
		private const int GWL_HWNDPARENT = -8;
		private const int GWL_STYLE = -16;
		private const int RDW_INVALIDATE = 0x1;
		private const int SW_HIDE = 0;
		private const int SW_SHOWNOACTIVATE = 4;
		private const int SW_SHOWNA = 8;
		private const int SWP_NOSIZE = 0x1;
		private const int SWP_NOMOVE = 0x2;
		private const int SWP_NOZORDER = 0x4;
		private const int SWP_NOACTIVATE = 0x10;
		private const int SWP_SHOWWINDOW = 0x40;
		private const int SWP_HIDEWINDOW = 0x80;

		private const int WM_DRAWCLIPBOARD = 0x0308;
		private const int WM_CHANGECBCHAIN = 0x030D;
		private const uint XFixesSetSelectionOwnerNotifyMask = 1;

		/// <summary>
		/// The window at the head of the clipboard viewer chain.
		/// </summary>
		private static IntPtr clipboardViewer;

		/// <summary>
		/// The stand-in's own connection to the X server, on which XFixes reports each new owner of the clipboard.
		/// </summary>
		private static IntPtr clipboardDisplay;

		/// <summary>
		/// The timer that reads the clipboard owner changes on the UI thread.
		/// </summary>
		private static Timer clipboardTimer;

		[DllImport("libX11.so.6")]
		private static extern IntPtr XOpenDisplay(IntPtr name);

		[DllImport("libX11.so.6")]
		private static extern int XCloseDisplay(IntPtr display);

		[DllImport("libX11.so.6")]
		private static extern IntPtr XDefaultRootWindow(IntPtr display);

		[DllImport("libX11.so.6")]
		private static extern IntPtr XInternAtom(IntPtr display, string name, bool onlyIfExists);

		[DllImport("libX11.so.6")]
		private static extern int XFlush(IntPtr display);

		[DllImport("libX11.so.6")]
		private static extern int XPending(IntPtr display);

		[DllImport("libX11.so.6")]
		private static extern int XNextEvent(IntPtr display, IntPtr xevent);

		[DllImport("libXfixes.so.3")]
		private static extern bool XFixesQueryExtension(IntPtr display, out int eventBase, out int errorBase);

		[DllImport("libXfixes.so.3")]
		private static extern void XFixesSelectSelectionInput(IntPtr display, IntPtr window, IntPtr selection, uint mask);

		/// <summary>
		/// Mono's windowing layer, whose static methods act on native windows by handle.
		/// </summary>
		private static readonly Type xplatUI = typeof(Control).Assembly.GetType("System.Windows.Forms.XplatUI");

		/// <summary>
		/// The delegate that EnumThreadWindows calls back.
		/// </summary>
		private delegate bool EnumWindowsCallback(IntPtr hwnd, IntPtr lParam);

		/// <summary>
		/// Calls a static method of Mono's windowing layer.
		/// </summary>
		private static object CallXplatUI(string name, Type[] parameterTypes, params object[] arguments)
		{
			return xplatUI.GetMethod(name, BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public, null, parameterTypes, null).Invoke(null, arguments);
		}

		/// <summary>
		/// Returns the control with the specified window handle, or <c>null</c>.
		/// </summary>
		internal static Control ControlOf(IntPtr hwnd)
		{
			// A window of a NativeWindow of the program's own, not of a control, belongs to no control.
			NativeWindow window = hwnd == IntPtr.Zero ? null : NativeWindow.FromHandle(hwnd);
			if (hwnd == IntPtr.Zero || (window != null && window.GetType().DeclaringType != typeof(Control)))
				return null;
			return Control.FromHandle(hwnd) ?? Control.FromChildHandle(hwnd);
		}

		/// <summary>
		/// Returns the window creation parameters of a control.
		/// </summary>
		private static CreateParams CreateParamsOf(Control control)
		{
			return (CreateParams)typeof(Control).GetProperty("CreateParams", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(control, null);
		}

		public delegate IntPtr GetDCHandler(IntPtr hwnd);

		/// <summary>
		/// Returns a device context for the client area of a window, or for the screen when hwnd is zero.
		/// </summary>
		public static IntPtr GetDC(IntPtr hwnd)
		{
			Control control = ControlOf(hwnd);
			Graphics graphics = control != null ? control.CreateGraphics() : Graphics.FromImage(new Bitmap(1, 1));
			return Gdi32.AttachGraphics(graphics);
		}

		public delegate int ReleaseDCHandler(IntPtr hwnd, IntPtr hdc);

		/// <summary>
		/// Releases a device context that GetDC returned.
		/// </summary>
		public static int ReleaseDC(IntPtr hwnd, IntPtr hdc)
		{
			return Gdi32.DetachGraphics(hdc) ? 1 : 0;
		}

		public delegate void FillRectHandler(IntPtr hdc, IntPtr rect, IntPtr brush);

		/// <summary>
		/// Fills a rectangle, right and bottom edges excluded, with a brush.
		/// </summary>
		public static void FillRect(IntPtr hdc, IntPtr rect, IntPtr brush)
		{
			int* r = (int*)rect;
			Gdi32.Fill(hdc, brush, (graphics, fill) => graphics.FillRectangle(fill, Rectangle.FromLTRB(r[0], r[1], r[2], r[3])));
		}

		public delegate int ShowWindowHandler(IntPtr hwnd, int cmd);

		/// <summary>
		/// Shows or hides a window; the no-activate commands show it without taking the focus.
		/// </summary>
		public static int ShowWindow(IntPtr hwnd, int cmd)
		{
			Control control = ControlOf(hwnd);
			if (control == null)
				return 0;
			bool wasVisible = control.Visible;
			if (cmd != SW_HIDE)
				PlaceOnScreen(control);
			bool activate = cmd != SW_SHOWNOACTIVATE && cmd != SW_SHOWNA && cmd != SW_HIDE;
			CallXplatUI("SetVisible", new[] { typeof(IntPtr), typeof(bool), typeof(bool) }, control.Handle, cmd != SW_HIDE, activate);
			SetVisibleState(control, cmd != SW_HIDE);
			if (cmd == SW_SHOWNOACTIVATE || cmd == SW_SHOWNA)
			{
				// Mono's Form focuses itself when it is shown, whatever the show command; once the show is done, the
				// focus goes back to the window that had it, so the shown window is not activated.
				Control focused = ControlOf(GetFocus());
				if (focused != null && !control.Contains(focused) && focused != control)
					control.BeginInvoke((MethodInvoker)(() =>
					{
						if (!focused.IsDisposed && focused.CanFocus && control.ContainsFocus)
							focused.Focus();
					}));
			}
			return wasVisible ? 1 : 0;
		}

		/// <summary>
		/// Gives a control the visible state that ShowWindow gave its window.
		/// </summary>
		/// <remarks>
		/// On Win32, ShowWindow tells a WinForms control through WM_SHOWWINDOW, and the control takes the new state as its
		/// Visible state (creating itself and raising VisibleChanged) without showing its window again; Mono's controls keep
		/// that state in a field of their own, which is set here the same way.
		/// </remarks>
		private static void SetVisibleState(Control control, bool visible)
		{
			FieldInfo isVisible = typeof(Control).GetField("is_visible", BindingFlags.Instance | BindingFlags.NonPublic);
			if ((bool)isVisible.GetValue(control) == visible)
				return;
			isVisible.SetValue(control, visible);
			if (visible)
				control.CreateControl();
			typeof(Control).GetMethod("OnVisibleChanged", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(control, new object[] { EventArgs.Empty });
		}

		/// <summary>
		/// Puts a top-level form that was created with a parent window on the screen, owned by that window.
		/// </summary>
		/// <remarks>
		/// A Win32 window without WS_CHILD is a top-level window, and the parent named when it is created is its owner; Mono's
		/// X11 layer creates it inside the parent's window instead, where it is clipped and placed in the parent's
		/// coordinates. Its X window is moved to the root window, where Win32 has it, and owned by that parent.
		/// </remarks>
		private static void PlaceOnScreen(Control control)
		{
			Form form = control as Form;
			Type hwndType = typeof(Control).Assembly.GetType("System.Windows.Forms.Hwnd");
			Type x11 = typeof(Control).Assembly.GetType("System.Windows.Forms.XplatUIX11");
			if (form == null || !form.TopLevel)
				return;
			const BindingFlags Internal = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;
			const BindingFlags InternalStatic = BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public;
			object hwnd = hwndType.GetMethod("ObjectFromHandle", InternalStatic).Invoke(null, new object[] { form.Handle });
			PropertyInfo parentProperty = hwndType.GetProperty("Parent", Internal);
			object parent = hwnd != null ? parentProperty.GetValue(hwnd, null) : null;
			if (parent == null || !x11.IsInstanceOfType(xplatUI.GetField("driver", InternalStatic).GetValue(null)))
				return;
			IntPtr owner = (IntPtr)hwndType.GetProperty("Handle", Internal).GetValue(parent, null);
			parentProperty.SetValue(hwnd, null, null);
			lock (x11.GetField("XlibLock", InternalStatic).GetValue(null))
				x11.GetMethod("XReparentWindow", InternalStatic).Invoke(null, new object[]
				{
					x11.GetField("DisplayHandle", InternalStatic).GetValue(null), hwndType.GetField("whole_window", Internal).GetValue(hwnd),
					x11.GetField("RootWindow", InternalStatic).GetValue(null), form.Left, form.Top
				});
			CallXplatUI("SetOwner", new[] { typeof(IntPtr), typeof(IntPtr) }, form.Handle, owner);
		}

		public delegate IntPtr SetWindowLongHandler(IntPtr hwnd, int index, IntPtr value);

		/// <summary>
		/// Sets the owner of a top-level window (GWL_HWNDPARENT); returns the previous owner.
		/// </summary>
		public static IntPtr SetWindowLong(IntPtr hwnd, int index, IntPtr value)
		{
			Form form = ControlOf(hwnd) as Form;
			if (form == null || index != GWL_HWNDPARENT)
				return IntPtr.Zero;
			IntPtr previous = form.Owner != null ? form.Owner.Handle : IntPtr.Zero;
			CallXplatUI("SetOwner", new[] { typeof(IntPtr), typeof(IntPtr) }, form.Handle, value);
			return previous;
		}

		public delegate IntPtr GetWindowLongHandler(IntPtr hwnd, int index);

		/// <summary>
		/// Returns a window's style, extended style or owner.
		/// </summary>
		public static IntPtr GetWindowLong(IntPtr hwnd, int index)
		{
			Control control = ControlOf(hwnd);
			if (control == null)
				return IntPtr.Zero;
			switch (index)
			{
				case GWL_STYLE:
					return new IntPtr(CreateParamsOf(control).Style);
				case GWL_EXSTYLE:
					return new IntPtr(CreateParamsOf(control).ExStyle);
				case GWL_HWNDPARENT:
					return GetParent(hwnd);
				default:
					return IntPtr.Zero;
			}
		}

		public delegate bool SetWindowPosHandler(IntPtr hwnd, IntPtr after, int x, int y, int cx, int cy, int flags);

		/// <summary>
		/// Moves, sizes, restacks, shows or hides a window, as the flags say.
		/// </summary>
		public static bool SetWindowPos(IntPtr hwnd, IntPtr after, int x, int y, int cx, int cy, int flags)
		{
			Control control = ControlOf(hwnd);
			if (control == null)
				return false;
			if ((flags & SWP_NOMOVE) == 0)
				control.Location = new Point(x, y);
			if ((flags & SWP_NOSIZE) == 0)
				control.Size = new Size(cx, cy);
			if ((flags & SWP_NOZORDER) == 0)
			{
				// HWND_TOPMOST (-1) and HWND_NOTOPMOST (-2) change the topmost state; HWND_TOP (0) and HWND_BOTTOM (1)
				// move the window to the top or the bottom; any other handle is the window to place it after.
				long position = after.ToInt64();
				if (position == -1 || position == -2)
					CallXplatUI("SetTopmost", new[] { typeof(IntPtr), typeof(bool) }, control.Handle, position == -1);
				else
					CallXplatUI("SetZOrder", new[] { typeof(IntPtr), typeof(IntPtr), typeof(bool), typeof(bool) }, control.Handle, position == 0 || position == 1 ? IntPtr.Zero : after, position == 0, position == 1);
			}
			if ((flags & (SWP_SHOWWINDOW | SWP_HIDEWINDOW)) != 0)
				CallXplatUI("SetVisible", new[] { typeof(IntPtr), typeof(bool), typeof(bool) }, control.Handle, (flags & SWP_SHOWWINDOW) != 0, (flags & SWP_NOACTIVATE) == 0);
			return true;
		}

		public delegate IntPtr GetForegroundWindowHandler();

		/// <summary>
		/// Returns the active top-level window.
		/// </summary>
		public static IntPtr GetForegroundWindow()
		{
			// Without a window manager X reports no active window; the form holding the focus is then the active one.
			IntPtr active = (IntPtr)CallXplatUI("GetActive", Type.EmptyTypes);
			Control focused = active == IntPtr.Zero ? ControlOf(GetFocus()) : null;
			Control form = focused != null ? focused.TopLevelControl : null;
			return form != null ? form.Handle : active;
		}

		public delegate IntPtr GetActiveWindowHandler();

		/// <summary>
		/// Returns the active top-level window of this application.
		/// </summary>
		public static IntPtr GetActiveWindow()
		{
			return GetForegroundWindow();
		}

		public delegate IntPtr GetFocusHandler();

		/// <summary>
		/// Returns the window that has the keyboard focus.
		/// </summary>
		public static IntPtr GetFocus()
		{
			return (IntPtr)CallXplatUI("GetFocus", Type.EmptyTypes);
		}

		public delegate IntPtr GetParentHandler(IntPtr hwnd);

		/// <summary>
		/// Returns a child window's parent, or a top-level window's owner.
		/// </summary>
		public static IntPtr GetParent(IntPtr hwnd)
		{
			Control control = ControlOf(hwnd);
			if (control == null)
				return IntPtr.Zero;
			if (control.Parent != null)
				return control.Parent.Handle;
			Form form = control as Form;
			return form != null && form.Owner != null ? form.Owner.Handle : IntPtr.Zero;
		}

		public delegate bool IsChildHandler(IntPtr parent, IntPtr hwnd);

		/// <summary>
		/// Returns whether a window is a child or other descendant of another.
		/// </summary>
		public static bool IsChild(IntPtr parent, IntPtr hwnd)
		{
			Control control = ControlOf(hwnd);
			for (Control ancestor = control != null ? control.Parent : null; ancestor != null; ancestor = ancestor.Parent)
				if (ancestor.Handle == parent)
					return true;
			return false;
		}

		public delegate IntPtr WindowFromPointHandler(Point point);

		/// <summary>
		/// Returns the innermost visible window at a point in screen coordinates.
		/// </summary>
		public static IntPtr WindowFromPoint(Point point)
		{
			// Open forms are in the order they were opened; the last one that holds the point is taken as the topmost. A
			// form that answers the hit test as transparent (HTTRANSPARENT) lets the point through to the forms under it.
			Control found = null;
			foreach (Form form in Application.OpenForms)
				if (form.Visible && form.Bounds.Contains(point) && (SendMessage(form.Handle, 0x0084, IntPtr.Zero, (IntPtr)((point.Y << 16) | (point.X & 0xFFFF))) != (IntPtr)(-1)))
					found = form;
			while (found != null)
			{
				Control child = found.GetChildAtPoint(found.PointToClient(point), GetChildAtPointSkip.Invisible);
				if (child == null)
					return found.Handle;
				found = child;
			}
			return IntPtr.Zero;
		}

		public delegate IntPtr SendMessageHandler(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam);

		/// <summary>
		/// Sends a message to a window's procedure and returns its result.
		/// </summary>
		public static IntPtr SendMessage(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam)
		{
			if (ControlOf(hwnd) == null && NativeWindow.FromHandle(hwnd) == null)
				return IntPtr.Zero;
			Type msgType = typeof(Control).Assembly.GetType("System.Windows.Forms.Msg");
			return (IntPtr)CallXplatUI("SendMessage", new[] { typeof(IntPtr), msgType, typeof(IntPtr), typeof(IntPtr) }, hwnd, Enum.ToObject(msgType, msg), wParam, lParam);
		}

		public delegate IntPtr SetClipboardViewerHandler(IntPtr hwnd);

		/// <summary>
		/// Puts a window at the head of the clipboard viewer chain; returns the window that was there, the next viewer.
		/// </summary>
		/// <remarks>
		/// The head of the chain is sent WM_DRAWCLIPBOARD whenever the clipboard gets a new owner, as XFixes reports it on a
		/// connection to the X server of the stand-in's own; each viewer hands the message on to the next one itself.
		/// </remarks>
		public static IntPtr SetClipboardViewer(IntPtr hwnd)
		{
			IntPtr next = clipboardViewer;
			clipboardViewer = hwnd;
			if (clipboardDisplay == IntPtr.Zero)
			{
				clipboardDisplay = XOpenDisplay(IntPtr.Zero);
				XFixesQueryExtension(clipboardDisplay, out int eventBase, out int errorBase);
				XFixesSelectSelectionInput(clipboardDisplay, XDefaultRootWindow(clipboardDisplay), XInternAtom(clipboardDisplay, "CLIPBOARD", false), XFixesSetSelectionOwnerNotifyMask);
				XFlush(clipboardDisplay);
				clipboardTimer = new Timer { Interval = 100 };
				clipboardTimer.Tick += OnClipboardTimerTick;
				clipboardTimer.Start();
			}
			return next;
		}

		public delegate bool ChangeClipboardChainHandler(IntPtr hwnd, IntPtr next);

		/// <summary>
		/// Takes a window out of the clipboard viewer chain; the window before it is told through WM_CHANGECBCHAIN.
		/// </summary>
		public static bool ChangeClipboardChain(IntPtr hwnd, IntPtr next)
		{
			if (clipboardViewer == hwnd)
				clipboardViewer = next;
			else if (clipboardViewer != IntPtr.Zero)
				SendMessage(clipboardViewer, WM_CHANGECBCHAIN, hwnd, next);
			if (clipboardViewer == IntPtr.Zero && clipboardDisplay != IntPtr.Zero)
			{
				clipboardTimer.Dispose();
				XCloseDisplay(clipboardDisplay);
				clipboardDisplay = IntPtr.Zero;
			}
			return true;
		}

		/// <summary>
		/// Tells the head of the clipboard viewer chain when the clipboard has had a new owner since the last tick.
		/// </summary>
		private static void OnClipboardTimerTick(object sender, EventArgs e)
		{
			// XFixes events are 64 bytes or less; XNextEvent fills a full XEvent, 24 longs.
			long* xevent = stackalloc long[24];
			bool changed = false;
			while (XPending(clipboardDisplay) > 0)
			{
				XNextEvent(clipboardDisplay, (IntPtr)xevent);
				changed = true;
			}
			if (changed && clipboardViewer != IntPtr.Zero)
				SendMessage(clipboardViewer, WM_DRAWCLIPBOARD, IntPtr.Zero, IntPtr.Zero);
		}

		public delegate bool RedrawWindowHandler(IntPtr hwnd, IntPtr rect, IntPtr rgn, int flags);

		/// <summary>
		/// Invalidates a window, or a rectangle of it, so that it repaints.
		/// </summary>
		public static bool RedrawWindow(IntPtr hwnd, IntPtr rect, IntPtr rgn, int flags)
		{
			Control control = ControlOf(hwnd);
			if (control == null)
				return false;
			if ((flags & RDW_INVALIDATE) != 0)
			{
				int* r = (int*)rect;
				if (rect != IntPtr.Zero)
					control.Invalidate(Rectangle.FromLTRB(r[0], r[1], r[2], r[3]));
				else
					control.Invalidate();
			}
			return true;
		}

		public delegate int MapVirtualKeyHandler(int code, int type);

		/// <summary>
		/// Maps a virtual key to the character it types (MAPVK_VK_TO_CHAR); other mappings have no scan codes here.
		/// </summary>
		public static int MapVirtualKey(int code, int type)
		{
			if (type != 2)
				return 0;
			Keys key = (Keys)code;
			if ((key >= Keys.A && key <= Keys.Z) || (key >= Keys.D0 && key <= Keys.D9))
				return code;
			if (key >= Keys.NumPad0 && key <= Keys.NumPad9)
				return '0' + (key - Keys.NumPad0);
			switch (key)
			{
				case Keys.Space: return ' ';
				case Keys.Oemplus: return '=';
				case Keys.Oemcomma: return ',';
				case Keys.OemMinus: return '-';
				case Keys.OemPeriod: return '.';
				case Keys.OemQuestion: return '/';
				case Keys.Oemtilde: return '`';
				case Keys.OemOpenBrackets: return '[';
				case Keys.OemPipe: return '\\';
				case Keys.OemCloseBrackets: return ']';
				case Keys.OemQuotes: return '\'';
				case Keys.OemSemicolon: return ';';
				default: return 0;
			}
		}

		public delegate bool EnumThreadWindowsHandler(int thread, IntPtr callback, IntPtr lParam);

		/// <summary>
		/// Calls back for each top-level window of the thread until the callback returns false.
		/// </summary>
		public static bool EnumThreadWindows(int thread, IntPtr callback, IntPtr lParam)
		{
			// Mono hands back the caller's own delegate when the pointer came from one, so it is called by its signature
			// rather than by its type.
			Delegate enumCallback = Marshal.GetDelegateForFunctionPointer(callback, typeof(EnumWindowsCallback));
			Form[] forms = new Form[Application.OpenForms.Count];
			((System.Collections.ICollection)Application.OpenForms).CopyTo(forms, 0);
			foreach (Form form in forms)
				if (form.IsHandleCreated && !(bool)enumCallback.DynamicInvoke(form.Handle, lParam))
					return false;
			return true;
		}

		public delegate int GetClassNameHandler(IntPtr hwnd, IntPtr name, int count);

		/// <summary>
		/// Copies a window's class name, as its creation parameters give it, into a buffer.
		/// </summary>
		public static int GetClassName(IntPtr hwnd, IntPtr name, int count)
		{
			Control control = ControlOf(hwnd);
			string className = control != null ? CreateParamsOf(control).ClassName : null;
			if (string.IsNullOrEmpty(className) || count <= 0)
				return 0;
			byte[] bytes = System.Text.Encoding.UTF8.GetBytes(className);
			int length = Math.Min(bytes.Length, count - 1);
			Marshal.Copy(bytes, 0, name, length);
			((byte*)name)[length] = 0;
			return length;
		}

		public delegate bool GetWindowInfoHandler(IntPtr hwnd, IntPtr info);

		/// <summary>
		/// Fills the window and client rectangles, in screen coordinates, and the styles of a WINDOWINFO.
		/// </summary>
		public static bool GetWindowInfo(IntPtr hwnd, IntPtr info)
		{
			Control control = ControlOf(hwnd);
			if (control == null)
				return false;
			Rectangle window = control.Parent != null ? control.Parent.RectangleToScreen(control.Bounds) : control.Bounds;
			Rectangle client = control.RectangleToScreen(control.ClientRectangle);
			CreateParams createParams = CreateParamsOf(control);
			int* i = (int*)info;
			i[1] = window.Left; i[2] = window.Top; i[3] = window.Right; i[4] = window.Bottom;
			i[5] = client.Left; i[6] = client.Top; i[7] = client.Right; i[8] = client.Bottom;
			i[9] = createParams.Style;
			i[10] = createParams.ExStyle;
			return true;
		}

	}

}
