using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using QuaneniaSoftware.UI.WinForms.Drawing;

namespace QuaneniaSoftware.UI.WinForms.Controls.Docking {
	/// <summary>
	/// Provides an Office 2003 document window tab strip renderer for the document UI.
	/// </summary>
	[Obsolete("Use OfficeClassicDocumentWindowTabStripRenderer instead.  This class will be removed in a future release.")]
	[EditorBrowsable(EditorBrowsableState.Never), TypeConverter(typeof(OfficeClassicDocumentWindowTabStripRendererConverter))]
	[Browsable(false)]
	public class Office2003DocumentWindowTabStripRenderer : OfficeClassicDocumentWindowTabStripRenderer {
		/// <summary>
		/// Initializes a new instance of the <see cref="Office2003DocumentWindowTabStripRenderer"/> class.
		/// </summary>
		public Office2003DocumentWindowTabStripRenderer() {}

		/// <summary>
		/// Initializes a new instance of the <see cref="Office2003DocumentWindowTabStripRenderer"/> class.
		/// </summary>
		/// <param name="colorSchemeType">The color scheme type to use as the base.</param>
		public Office2003DocumentWindowTabStripRenderer(WindowsColorSchemeType colorSchemeType) : 
			base(colorSchemeType) {}

		/// <summary>
		/// Initializes a new instance of the <see cref="Office2003DocumentWindowTabStripRenderer"/> class.
		/// </summary>
		/// <param name="colorScheme">The color scheme.</param>
		public Office2003DocumentWindowTabStripRenderer(IWindowsColorScheme colorScheme) : 
			base(colorScheme) {}
	}

}
