namespace QuaneniaSoftware.UI.WinForms.Controls.Docking {
	using System;
	using System.ComponentModel;
	using System.Drawing;
	using System.Windows.Forms;
	using QuaneniaSoftware.UI.WinForms.Drawing;
	using QuaneniaSoftware.UI.WinForms.Controls.Primitives;
	using QuaneniaSoftware.UI.WinForms;

	/// <summary>
	/// Represents the style for a Microsoft Visual Studio 2005 Beta 2-inspired <see cref="ToolWindowTabStrip"/>.
	/// </summary>
	[
	TypeConverter(typeof(Office2003VisualStudio2005Beta2ToolWindowTabStripRendererConverter))
	]
	[Obsolete("The Visual Studio 2005 Beta 2 renders have been deprecated and will be removed in a future release. Migrate to one of the other renders to avoid a future breaking change.")]
	[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
	public class Office2003VisualStudio2005Beta2ToolWindowTabStripRenderer : VisualStudio2005Beta2ToolWindowTabStripRenderer {

		/// <summary>
		/// Initializes a new instance of the <see cref="Office2003VisualStudio2005Beta2ToolWindowTabStripRenderer"/> class.
		/// </summary>
		/// <param name="colorScheme">The color scheme to use with the visual elements."/>.</param>
		/// <exception cref="ArgumentNullException"><paramref name="colorScheme"/> is a null reference (<b>Nothing</b> in Visual Basic).</exception>
		public Office2003VisualStudio2005Beta2ToolWindowTabStripRenderer(IWindowsColorScheme colorScheme)
			: base(colorScheme) {
		}
		
		#region Create
		#region CreateDefaultTabStripTabContainerBackgroundFill

		/// <summary>
		/// Creates a new default <see cref="BackgroundFill"/> value for the TabStripTabContainerBackgroundFill property.
		/// </summary>
		/// <returns>A <see cref="BackgroundFill"/> object.</returns>
		internal override BackgroundFill CreateDefaultTabStripTabContainerBackgroundFill() {
			// Same gradient as the dock renderer's splitter and auto-hide strip fills, so the tab
			// container matches the docked panels.
			return new TwoColorLinearGradient(this.ColorScheme.FormBackGradientBegin, this.ColorScheme.FormBackGradientEnd, 0f, TwoColorLinearGradientStyle.Solid, BackgroundFillRotationType.ReverseAndFlip);
		}

		#endregion

		#region CreateDefaultTabStripPageDefaultBackgroundFill

		/// <summary>
		/// Creates a new default <see cref="BackgroundFill"/> value for the TabStripPageDefaultBackgroundFill property.
		/// </summary>
		/// <returns>A <see cref="BackgroundFill"/> object.</returns>
		internal override BackgroundFill CreateDefaultTabStripPageDefaultBackgroundFill() {
			// The page background is a solid system Window color taken through the scheme, not a
			// scheme gradient.
			return new SolidColorBackgroundFill(this.ColorScheme.GetKnownColor(KnownColor.Window));
		}
		#endregion
		#endregion

		#region Public Properties
		#region BaseColorSchemeType

		/// <summary>
		/// Gets or sets the type of the base color scheme.
		/// </summary>
		/// <value>One of the <see cref="WindowsColorSchemeType"/> values.</value>
		[
		Category("Appearance"),
		DefaultValue(WindowsColorSchemeType.OfficeSilver),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		Description("The WindowsColorSchemeType to use as a base for the colors."),
		RefreshProperties(RefreshProperties.All)
		]
		public WindowsColorSchemeType BaseColorSchemeType {
			// Read from the current ColorScheme with no field of its own; hidden from
			// serialization since the converter passes it to the constructor.
			get { return this.ColorScheme.BaseColorSchemeType; }
			set {
				// A repeat of the current type is ignored, so no scheme swap or reset happens.
				if (this.ColorScheme.BaseColorSchemeType != value) {
					this.ColorScheme = WindowsColorScheme.GetColorScheme(value);
					// Replacing the scheme first makes the reset rebuild default fills from the
					// new scheme's colors.
					this.ResetAll(this.ResetAllPropertiesOnSystemColorChange);
				}
			}
		}

		#endregion
		#endregion
	}
}
