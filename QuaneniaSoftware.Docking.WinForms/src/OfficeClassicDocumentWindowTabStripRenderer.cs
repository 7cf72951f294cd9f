using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using QuaneniaSoftware.UI.WinForms;
using QuaneniaSoftware.UI.WinForms.Drawing;

namespace QuaneniaSoftware.UI.WinForms.Controls.Docking {
	/// <summary>
	/// Provides a document window tab strip renderer for the document UI.
	/// </summary>
	[TypeConverter(typeof(OfficeClassicDocumentWindowTabStripRendererConverter))]
	public class OfficeClassicDocumentWindowTabStripRenderer : VisualStudioClassicDocumentWindowTabStripRenderer {

		/// <summary>
		/// Initializes a new instance of the <see cref="OfficeClassicDocumentWindowTabStripRenderer"/> class with the Office 2003 color scheme.
		/// </summary>
		public OfficeClassicDocumentWindowTabStripRenderer() : this(WindowsColorScheme.GetColorScheme(WindowsColorSchemeType.Office2003)) {
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="OfficeClassicDocumentWindowTabStripRenderer"/> class with the color scheme of a type.
		/// </summary>
		/// <param name="colorSchemeType">The type of the color scheme to use.</param>
		public OfficeClassicDocumentWindowTabStripRenderer(WindowsColorSchemeType colorSchemeType) : this(WindowsColorScheme.GetColorScheme(colorSchemeType)) {
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="OfficeClassicDocumentWindowTabStripRenderer"/> class.
		/// </summary>
		/// <param name="colorScheme">The color scheme.</param>
		public OfficeClassicDocumentWindowTabStripRenderer(IWindowsColorScheme colorScheme) : 
			base(colorScheme) {
		}

		/// <summary>
		/// Creates the default value for the <see cref="DocumentWindowTabStripRendererBase.TabStripTabContainerBackgroundFill"/> property.
		/// </summary>
		/// <returns>A <see cref="BackgroundFill"/> representing the background.</returns>
		internal override BackgroundFill CreateDefaultTabStripTabContainerBackgroundFill() {
			// The gradient runs from the scheme's form color to pure white, and white does not
			// change with the color scheme.
			return new TwoColorLinearGradient(this.ColorScheme.FormBackGradientEnd, Color.White, 90, TwoColorLinearGradientStyle.TopLeftToBottomRight, BackgroundFillRotationType.Rotate270);
		}

		/// <summary>
		/// Gets the default value for the <see cref="DocumentWindowTabStripRendererBase.TabStripTabSelectedBorderColor"/> property.
		/// </summary>
		/// <value>The default value for the <see cref="DocumentWindowTabStripRendererBase.TabStripTabSelectedBorderColor"/> property.</value>
		internal override Color DefaultTabStripTabSelectedBorderColor {
			get {
				return this.ColorScheme.MenuBorder;
			}
		}

		/// <summary>
		/// Gets or sets the <see cref="WindowsColorSchemeType"/> to use as a base.
		/// </summary>
		/// <value>One of the <see cref="WindowsColorSchemeType"/> enumeration values.</value>
		[Category("Appearance"), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Description("The WindowsColorSchemeType to use as a base for the colors."), RefreshProperties(RefreshProperties.All), DefaultValue(WindowsColorSchemeType.VisualStudioClassic)]
		public WindowsColorSchemeType BaseColorSchemeType {
			get {
				return this.ColorScheme.BaseColorSchemeType;
			}
			set {
				if (this.ColorScheme.BaseColorSchemeType != value) {
					// The scheme is replaced only on a real change. The tab strip defaults are
					// then rebuilt from the new scheme, with the force flag taken from
					// ResetAllPropertiesOnSystemColorChange.
					this.ColorScheme = WindowsColorScheme.GetColorScheme(value);
					this.ResetAll(base.ResetAllPropertiesOnSystemColorChange);
				}
			}
		}

	}

}
