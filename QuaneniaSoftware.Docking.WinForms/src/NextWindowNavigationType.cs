namespace QuaneniaSoftware.UI.WinForms.Controls.Docking
{
	/// <summary>
	/// Specifies the windows included in next window navigation.
	/// </summary>
	public enum NextWindowNavigationType
	{
		/// <summary>
		/// Zero is the default, so navigation includes both tool and document windows unless set
		/// otherwise.
		/// </summary>
		ToolAndDocumentWindow = 0,
		ToolWindow = 1,
		DocumentWindow = 2,
	}
}
