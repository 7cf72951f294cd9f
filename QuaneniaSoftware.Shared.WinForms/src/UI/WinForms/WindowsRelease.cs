namespace QuaneniaSoftware.UI.WinForms
{
	/// <summary>
	/// Specifies a release of Windows.
	/// </summary>
	public enum WindowsRelease
	{
		/// <summary>
		/// Windows XP.
		/// </summary>
		WindowsXPOrHigher,

		/// <summary>
		/// Windows 11.
		/// </summary>
		Windows11,

		/// <summary>
		/// Windows 11 version 21H2.
		/// </summary>
		Windows11_21H2,
	}
}
