namespace QuaneniaSoftware.UI.WinForms.Controls.Docking
{
	/// <summary>
	/// Specifies the style of the dock guides shown while a window is dragged.
	/// </summary>
	public enum DockGuideStyle
	{
		/// <summary>
		/// No dock guides are shown.
		/// </summary>
		None = 0,

		/// <summary>
		/// Modern dock guides are shown.
		/// </summary>
		Modern = 1,
	}
}
