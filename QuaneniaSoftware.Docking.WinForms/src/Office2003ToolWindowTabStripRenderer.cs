using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Windows.Forms.VisualStyles;
using QuaneniaSoftware.UI.WinForms.Drawing;

namespace QuaneniaSoftware.UI.WinForms.Controls.Docking {
	/// <summary>
	/// Represents a renderer for <see cref="IToolWindowTabStrip"/> instances in Office-Classic mode with 2003-style rendering.
	/// </summary>
	[TypeConverter(typeof(OfficeClassicToolWindowTabStripRendererConverter))]
	[Browsable(false)]
	[EditorBrowsable(EditorBrowsableState.Never)]
	[Obsolete("Use OfficeClassicToolWindowTabStripRenderer instead.  This class will be removed in a future release.")]
	public class Office2003ToolWindowTabStripRenderer : OfficeClassicToolWindowTabStripRenderer {

		/// <summary>
		/// Initializes a new instance of the <see cref="Office2003ToolWindowTabStripRenderer"/> class.
		/// </summary>
		public Office2003ToolWindowTabStripRenderer() {
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Office2003ToolWindowTabStripRenderer"/> class.
		/// </summary>
		/// <param name="colorSchemeType">The base color scheme type.</param>
		public Office2003ToolWindowTabStripRenderer(WindowsColorSchemeType colorSchemeType) : base(colorSchemeType) {
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Office2003ToolWindowTabStripRenderer"/> class.
		/// </summary>
		/// <param name="colorScheme">An <see cref="IWindowsColorScheme"/> object used to colorize rendering.</param>
		public Office2003ToolWindowTabStripRenderer(IWindowsColorScheme colorScheme) : base(colorScheme) {
		}
	}
}
