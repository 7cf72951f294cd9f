namespace QuaneniaSoftware.UI.WinForms.Controls.Docking {
using System;
using System.ComponentModel;
using System.Windows.Forms;
using QuaneniaSoftware.UI.WinForms.Drawing;

/// <summary>
/// Represents a Microsoft Visual Basic .NET 2002-inspired renderer.
/// </summary>
[EditorBrowsable(EditorBrowsableState.Never)]
[Obsolete("Use WindowsClassicDockRenderer instead.  This class will be removed in a future release."), Browsable(false)]
public class VisualStudio2002DockRenderer : WindowsClassicDockRenderer {
	/// <summary>
	/// Kept only so existing code that names this renderer still compiles; all behavior comes from
	/// WindowsClassicDockRenderer. The field is not read in the code shown.
	/// </summary>
	internal static VisualStudio2002DockRenderer _instance;

	/// <summary>
	/// Initializes a new instance of the VisualStudio2002DockRenderer class.
	/// </summary>
	public VisualStudio2002DockRenderer() : base() {
	}

	/// <summary>
	/// Initializes a new instance of the VisualStudio2002DockRenderer class.
	/// </summary>
	protected VisualStudio2002DockRenderer(IWindowsColorScheme colorScheme) : base(colorScheme) {
	}

}

}
