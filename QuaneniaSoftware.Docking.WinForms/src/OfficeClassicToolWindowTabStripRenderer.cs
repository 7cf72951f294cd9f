using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using QuaneniaSoftware.UI.WinForms;
using QuaneniaSoftware.UI.WinForms.Drawing;

namespace QuaneniaSoftware.UI.WinForms.Controls.Docking {
	/// <summary>
	/// Provides a tool window tab strip renderer for the document UI.
	/// </summary>
	[TypeConverter(typeof(OfficeClassicToolWindowTabStripRendererConverter))]
	public class OfficeClassicToolWindowTabStripRenderer : VisualStudioClassicToolWindowTabStripRenderer {

		/// <summary>
		/// Initializes a new instance of the <see cref="OfficeClassicToolWindowTabStripRenderer"/> class with the Office 2003 color scheme.
		/// </summary>
		public OfficeClassicToolWindowTabStripRenderer() : this(WindowsColorScheme.GetColorScheme(WindowsColorSchemeType.Office2003)) {
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="OfficeClassicToolWindowTabStripRenderer"/> class with the color scheme of a type.
		/// </summary>
		/// <param name="colorSchemeType">The type of the color scheme to use.</param>
		public OfficeClassicToolWindowTabStripRenderer(WindowsColorSchemeType colorSchemeType) : this(WindowsColorScheme.GetColorScheme(colorSchemeType)) {
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="OfficeClassicToolWindowTabStripRenderer"/> class.
		/// </summary>
		/// <param name="colorScheme">The color scheme.</param>
		public OfficeClassicToolWindowTabStripRenderer(IWindowsColorScheme colorScheme) : 
			base(colorScheme) {
		}

		/// <summary>
		/// Creates the default value for the <see cref="ToolWindowTabStripRendererBase.TabStripPageDefaultBackgroundFill"/> property.
		/// </summary>
		/// <returns>A <see cref="BackgroundFill"/> representing the background.</returns>
		internal override BackgroundFill CreateDefaultTabStripPageDefaultBackgroundFill() {
			return new SolidColorBackgroundFill(this.ColorScheme.GetKnownColor(KnownColor.Window));
		}

		/// <summary>
		/// Creates the default value for the <see cref="ToolWindowTabStripRendererBase.TabStripTabContainerBackgroundFill"/> property.
		/// </summary>
		/// <returns>A <see cref="BackgroundFill"/> representing the background.</returns>
		internal override BackgroundFill CreateDefaultTabStripTabContainerBackgroundFill() {
			// Uses the same horizontal form gradient as the dock container's splitters and
			// auto-hide panel, so the tab area matches them.
			return new TwoColorLinearGradient(this.ColorScheme.FormBackGradientBegin, this.ColorScheme.FormBackGradientEnd, 0, TwoColorLinearGradientStyle.TopLeftToBottomRight, BackgroundFillRotationType.Rotate90);
		}

		/// <summary>
		/// Gets the default value for the <see cref="ToolWindowTabStripRendererBase.TabStripTabUnselectedForeColor"/> property.
		/// </summary>
		/// <value>The default value for the <see cref="ToolWindowTabStripRendererBase.TabStripTabUnselectedForeColor"/> property.</value>
		internal override Color DefaultTabStripTabUnselectedForeColor {
			get {
				// Unselected tabs use the alternate bar text color from the scheme, not the title
				// bar text color.
				return this.ColorScheme.BarButtonTextAlternate;
			}
		}

		/// <summary>
		/// Gets or sets the <see cref="WindowsColorSchemeType"/> to use as a base.
		/// </summary>
		/// <value>One of the <see cref="WindowsColorSchemeType"/> enumeration values.</value>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), RefreshProperties(RefreshProperties.All), Description("The WindowsColorSchemeType to use as a base for the colors."), Category("Appearance"), DefaultValue(WindowsColorSchemeType.VisualStudioClassic)]
		public WindowsColorSchemeType BaseColorSchemeType {
			get {
				return base.ColorScheme.BaseColorSchemeType;
			}
			set {
				// The scheme is rebuilt only when the type changes, and the defaults are then
				// reset from it. The force flag comes from ResetAllPropertiesOnSystemColorChange,
				// so unforced resets keep user-set values.
				if (base.ColorScheme.BaseColorSchemeType != value) {
					base.ColorScheme = WindowsColorScheme.GetColorScheme(value);
					this.ResetAll(base.ResetAllPropertiesOnSystemColorChange);
				}
			}
		}

	}

}
