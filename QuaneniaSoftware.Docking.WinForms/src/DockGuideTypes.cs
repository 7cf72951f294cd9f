using System;

namespace QuaneniaSoftware.UI.WinForms.Controls.Docking
{
	/// <summary>
	/// Specifies the types of dock guides.
	/// </summary>
	[Flags]
	internal enum DockGuideTypes
	{
		/// <summary>
		/// Each member is a single bit, so several guides can be combined with bitwise OR and
		/// tested with HasFlag.
		/// </summary>
		Attach = 1,
		LeftInner = 2,
		TopInner = 4,
		RightInner = 8,
		BottomInner = 16,
		LeftOuter = 32,
		TopOuter = 64,
		RightOuter = 128,
		BottomOuter = 256,
	}
}
