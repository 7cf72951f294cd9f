namespace QuaneniaSoftware.UI.WinForms.Controls.Docking
{
	/// <summary>
	/// Specifies the style of a dock hint.
	/// </summary>
	public enum DockHintStyle
	{
		/// <summary>
		/// Zero is the default, so an unset hint style means the hatched rubber band.
		/// </summary>
		RubberBandHatched = 0,
		Translucent = 1,
	}
}
