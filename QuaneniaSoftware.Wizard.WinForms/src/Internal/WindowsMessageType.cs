namespace QuaneniaSoftware.Internal
{
	/// <summary>
	/// Specifies the numbers of the Windows messages that the wizard handles.
	/// </summary>
	internal enum WindowsMessageType
	{
		/// <summary>The window has gained the keyboard focus.</summary>
		WM_SETFOCUS = 0x0007,
	}
}
