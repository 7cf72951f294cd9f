using QuaneniaSoftware.UI.WinForms.Drawing;
using System.Windows.Forms;
using System;
using GC = System.GC;
using System.ComponentModel;
using System.Drawing.Drawing2D;
using System.Windows.Forms.VisualStyles;
using System.ComponentModel.Design.Serialization;
using SWF = System.Windows.Forms;
using System.ComponentModel.Design;

namespace QuaneniaSoftware.UI.WinForms.Controls.Bars {	
	/// <summary>
	/// Office2003BarRenderer - <c>WindowsClassicBarRenderer</c> subclass applying custom default metrics and graphics only.
	/// </summary>
	[TypeConverter(typeof(OfficeClassicBarRendererConverter)), Obsolete("Use OfficeClassicBarRenderer instead.  This class will be removed in a future release."), EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
	public class Office2003BarRenderer : OfficeClassicBarRenderer {

		/// <summary>
		/// Initializes a new instance of the Office2003BarRenderer class.
		/// </summary>
		public Office2003BarRenderer() { }
		
		/// <summary>
		/// Initializes a new instance of the Office2003BarRenderer class.
		/// </summary>
		/// <param name="colorSchemeType">The <see cref="QuaneniaSoftware.UI.WinForms.Drawing.WindowsColorSchemeType"/> to use as a base for the colors.</param>
		public Office2003BarRenderer(QuaneniaSoftware.UI.WinForms.Drawing.WindowsColorSchemeType colorSchemeType) : base(colorSchemeType) { }
		
		/// <summary>
		/// Initializes a new instance of the Office2003BarRenderer class.
		/// </summary>
		/// <param name="colorScheme">The <see cref="QuaneniaSoftware.UI.WinForms.Drawing.IWindowsColorScheme"/> to use as a base for the colors.</param>
        public Office2003BarRenderer(QuaneniaSoftware.UI.WinForms.Drawing.IWindowsColorScheme colorScheme) : base(colorScheme) { }
    }
}
