using System;
using System.ComponentModel;
using QuaneniaSoftware.UI.WinForms.Drawing;

namespace QuaneniaSoftware.UI.WinForms.Controls.Bars {

	/// <summary>
	/// Represents a Bars visual theme that approximates the user interface style of Microsoft® Visual Studio® .NET.
	/// </summary>
	[Obsolete("Use WindowsClassicBarRenderer instead.  This class will be removed in a future release.")]
	[Browsable(false)]
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class VisualStudio2002BarRenderer : QuaneniaSoftware.UI.WinForms.Controls.Bars.WindowsClassicBarRenderer {
		
		/// <summary>
		/// This static field is separate from any static instance in the base class.
		/// </summary>
		private static VisualStudio2002BarRenderer	staticRenderer;

		/// <summary>
		/// Initializes a new instance of the <see cref="VisualStudio2002BarRenderer"/> class.
		/// </summary>
		public VisualStudio2002BarRenderer() {
		}
		
		/// <summary>
		/// Initializes a new instance of the <see cref="VisualStudio2002BarRenderer"/> class using the specified <see cref="QuaneniaSoftware.UI.WinForms.Drawing.IWindowsColorScheme"/>.
		/// </summary>
		/// <param name="colorScheme">The <see cref="QuaneniaSoftware.UI.WinForms.Drawing.IWindowsColorScheme"/> from which colors are drawn.</param>
		protected VisualStudio2002BarRenderer(QuaneniaSoftware.UI.WinForms.Drawing.IWindowsColorScheme colorScheme) : base(colorScheme) {
		}
	}
}
