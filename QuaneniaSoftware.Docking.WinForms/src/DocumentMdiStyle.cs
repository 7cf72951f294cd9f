namespace QuaneniaSoftware.UI.WinForms.Controls.Docking
{
	/// <summary>
	/// Specifies the MDI style used for documents.
	/// </summary>
	public enum DocumentMdiStyle
	{
		/// <summary>
		/// Zero is the default, so an unset style means documents use no MDI.
		/// </summary>
		None = 0,
		Standard = 1,
		Tabbed = 2,
		ToolWindowInnerFill = 3,
	}
}
