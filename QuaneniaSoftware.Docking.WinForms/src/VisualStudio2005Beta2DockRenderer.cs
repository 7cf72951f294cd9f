using System;
using System.ComponentModel;
using QuaneniaSoftware.UI.WinForms.Drawing;

namespace QuaneniaSoftware.UI.WinForms.Controls.Docking
{
	/// <summary>
	/// Represents the base of the Visual Studio 2005 Beta 2 dock renderers.
	/// </summary>
	[Obsolete("The Visual Studio 2005 Beta 2 renders have been deprecated and will be removed in a future release. Migrate to one of the other renders to avoid a future breaking change.")]
	[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
	public class VisualStudio2005Beta2DockRenderer : VisualStudioClassicDockRenderer
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="VisualStudio2005Beta2DockRenderer"/> class.
		/// </summary>
		/// <param name="colorScheme">The color scheme to use with the visual elements.</param>
		protected VisualStudio2005Beta2DockRenderer(IWindowsColorScheme colorScheme) : base(colorScheme)
		{
		}
	}
}
