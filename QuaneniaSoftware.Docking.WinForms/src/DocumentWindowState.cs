namespace QuaneniaSoftware.UI.WinForms.Controls.Docking
{
	/// <summary>
	/// Specifies the state of a document window.
	/// </summary>
	public enum DocumentWindowState
	{
		/// <summary>
		/// Zero is the default, so a new document window state reads as tabbed.
		/// </summary>
		TabbedDocument = 0,
		Floating = 1,
	}
}
