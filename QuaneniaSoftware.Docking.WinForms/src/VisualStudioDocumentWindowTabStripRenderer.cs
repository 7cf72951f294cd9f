namespace QuaneniaSoftware.UI.WinForms.Controls.Docking {

	using QuaneniaSoftware.UI.WinForms.Controls.Extensions;
	using QuaneniaSoftware.UI.WinForms.Controls.Docking.Extensions;
	using QuaneniaSoftware.UI.WinForms.Drawing;
	using System.ComponentModel;
	using System.Diagnostics.CodeAnalysis;
	using System.Drawing;
	using System.Security.Permissions;
	using System.Windows.Forms;
	using Padding = QuaneniaSoftware.UI.WinForms.Drawing.Padding;

	/// <summary>
	/// Represents a renderer for a Visual Studio document window <see cref="TabStrip"/>.
	/// </summary>
	public class VisualStudioDocumentWindowTabStripRenderer : MetroDocumentWindowTabStripRenderer {

		/// <summary>
		/// Initializes a new instance of the <see cref="VisualStudioDocumentWindowTabStripRenderer" /> class.
		/// </summary>
		public VisualStudioDocumentWindowTabStripRenderer(IWindowsColorScheme colorScheme) : base(colorScheme) {
		}

		/// <summary>
		/// Creates the default font to use for selected tab strip tabs.
		/// </summary>
		/// <returns>The default font to use for selected tab strip tabs.</returns>
		internal override Font CreateDefaultTabStripTabSelectedFont() {
			return this.CreateDefaultFont(FontStyle.Bold);
		}

		/// <summary>
		/// Gets the default tab strip page margin.
		/// </summary>
		internal override int DefaultTabStripPageMargin => 0;

		/// <summary>
		/// Draws the tab strip tab border for the specified tab.
		/// </summary>
		/// <param name="e">A <see cref="PaintEventArgs"/> that contains the event data.</param>
		/// <param name="bounds">The bounds of the tab.</param>
		/// <param name="tabStripTab">A <see cref="TabStripTab"/>.</param>
		/// <param name="tabAlignment">The calculated tab alignment to use instead of the <see cref="TabStrip"/>'s value.</param>
		internal override Padding DrawTabStripTabBorderCore(PaintEventArgs e, Rectangle bounds, TabStripTab tabStripTab, TabStripTabAlignment tabAlignment) {
			// Selected tabs draw no border here, so the selected tab flows straight into the page.
			if (tabStripTab.TabStripPage.IsSelected)
				return Padding.Empty;
			
			var accentSide = tabAlignment.ToSide().OppositeSide();
			// The accent side is trimmed by the accent thickness so that the border lines sit
			// beside the accent strip and do not draw over it.
			bounds = bounds.DeflateSides(accentSide, this.AccentBorderThickness);

			var color = this.TabStripTabUnselectedBorderColor;
			// Every side except the accent side is drawn. The colour is not checked for emptiness
			// before drawing.
			SimpleBorder.Draw(e.Graphics, bounds, SimpleBorderStyle.Solid, color, accentSide.Invert());

			return Padding.Empty;
		}

		/// <summary>
		/// Gets the WindowsColorSchemeType used as a base for color scheme generation.
		/// </summary>
		[Category("Appearance")]
		[Description("The WindowsColorSchemeType to use as a base for the colors.")]
		[DefaultValue(WindowsColorSchemeType.ThemeVS2019LightLike)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[RefreshProperties(RefreshProperties.All)]
		public override WindowsColorSchemeType BaseColorSchemeType {
			// This is a pass-through, used only to attach the designer's default value and to hide
			// the property from designer serialization.
			get => base.BaseColorSchemeType;
			set => base.BaseColorSchemeType = value;
		}
	}
}
