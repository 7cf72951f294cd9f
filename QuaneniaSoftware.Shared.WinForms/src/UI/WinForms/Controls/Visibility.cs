namespace QuaneniaSoftware.UI.WinForms.Controls
{
	/// <summary>
	/// Specifies the display state of an element.
	/// </summary>
	public enum Visibility
	{
		/// <summary>The element is displayed.</summary>
		Visible,

		/// <summary>The element is not displayed and takes no space in layout.</summary>
		Collapsed,
	}
}
