namespace QuaneniaSoftware.UI.WinForms.Controls.Docking {
	using QuaneniaSoftware.UI.WinForms.Drawing;
	using System;
	using System.ComponentModel;
	using System.Diagnostics.CodeAnalysis;
	using System.Security.Permissions;
	using System.Windows.Forms;

	/// <summary>
	/// Represents a renderer for the classic Visual Studio 2005 tool window <see cref="TabStrip"/>.
	/// </summary>

	[EditorBrowsable(EditorBrowsableState.Never)]
	[Browsable(false)]
	[Obsolete("Use VisualStudioClassicToolWindowTabStripRenderer instead.  This class will be removed in a future release.")]
	public class VisualStudio2005ToolWindowTabStripRenderer : VisualStudioClassicToolWindowTabStripRenderer {

		#region Constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="VisualStudio2005ToolWindowTabStripRenderer" /> class.
		/// </summary>
		public VisualStudio2005ToolWindowTabStripRenderer() {
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="VisualStudio2005ToolWindowTabStripRenderer" /> class.
		/// </summary>
		protected VisualStudio2005ToolWindowTabStripRenderer(IWindowsColorScheme colorScheme)
			: base(colorScheme) {
		}

		#endregion
		
	}

}
