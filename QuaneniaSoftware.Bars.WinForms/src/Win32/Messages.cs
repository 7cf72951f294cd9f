namespace QuaneniaSoftware.Win32 {
	/// <summary>
	/// The window messages that the controls handle by name.
	/// </summary>
	internal static class Messages {
		internal const int WM_MOUSEACTIVATE = NativeMethods.WM_MOUSEACTIVATE;
		internal const int WM_MOUSEMOVE = NativeMethods.WM_MOUSEMOVE;
	}
}
