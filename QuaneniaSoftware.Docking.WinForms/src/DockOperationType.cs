namespace QuaneniaSoftware.UI.WinForms.Controls.Docking
{
	/// <summary>
	/// Specifies the type of a dock operation.
	/// </summary>
	public enum DockOperationType
	{
		/// <summary>
		/// None is zero, so the default operation means no docking takes place.
		/// </summary>
		None = 0,
		Attach = 1,
		AttachBefore = 2,
		/// <summary>
		/// Unlike DockGuideTypes, these are sequential values, so one operation is chosen rather
		/// than combined.
		/// </summary>
		LeftInner = 3,
		TopInner = 4,
		RightInner = 5,
		BottomInner = 6,
		LeftOuter = 7,
		TopOuter = 8,
		RightOuter = 9,
		BottomOuter = 10,
	}
}
