using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using QuaneniaSoftware.UI.WinForms.Drawing;

namespace QuaneniaSoftware.UI.WinForms.Controls.Docking {
	/// <summary>
	/// Provides a dock renderer for controls.
	/// </summary>
	[Obsolete("Use OfficeClassicDockRenderer instead.  This class will be removed in a future release.")]
	[EditorBrowsable(EditorBrowsableState.Never), TypeConverter(typeof(OfficeClassicDockRendererConverter))]
	[Browsable(false)]
	public class Office2003DockRenderer : OfficeClassicDockRenderer {
		/// <summary>
		/// Initializes a new instance of the <see cref="Office2003DockRenderer"/> class.
		/// </summary>
		public Office2003DockRenderer() {}
		
		/// <summary>
		/// Initializes a new instance of the <see cref="Office2003DockRenderer"/> class.
		/// </summary>
		/// <param name="colorSchemeType">The color scheme type to use as the base.</param>
		public Office2003DockRenderer(WindowsColorSchemeType colorSchemeType) : 
			base(colorSchemeType) {}

		/// <summary>
		/// Initializes a new instance of the <see cref="Office2003DockRenderer"/> class.
		/// </summary>
		/// <param name="colorScheme">The color scheme.</param>
		public Office2003DockRenderer(IWindowsColorScheme colorScheme) : 
			base(colorScheme) {}
	}

}
