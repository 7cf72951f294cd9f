using System;
using System.ComponentModel;

namespace QuaneniaSoftware.UI.WinForms.Controls.Bars {

	/// <summary>
	/// Office2003StatusBarRenderer - <c>VisualStudioClassicStatusBarRenderer</c> subclass applying custom default metrics and graphics only.
	/// </summary>
	[Obsolete("Use OfficeClassicStatusBarRenderer instead.  This class will be removed in a future release."), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
	public class Office2003StatusBarRenderer : OfficeClassicStatusBarRenderer {

		/// <summary>
		/// Initializes a new instance of the Office2003StatusBarRenderer class.
		/// </summary>
		public Office2003StatusBarRenderer() { }
    }
}
