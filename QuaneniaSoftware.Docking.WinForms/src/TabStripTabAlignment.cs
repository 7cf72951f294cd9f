namespace QuaneniaSoftware.UI.WinForms.Controls.Docking
{
	/// <summary>
	/// Specifies the alignment of tab strip tabs.
	/// </summary>
	public enum TabStripTabAlignment
	{
		/// <summary>
		/// Zero is the default, so tabs are on top unless set otherwise.
		/// </summary>
		Top = 0,
		Bottom = 1,
		Left = 2,
		Right = 3,
	}
}
