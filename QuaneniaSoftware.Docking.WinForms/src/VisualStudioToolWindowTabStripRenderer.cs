namespace QuaneniaSoftware.UI.WinForms.Controls.Docking;

using QuaneniaSoftware.UI.WinForms.Drawing;
using System.ComponentModel;

/// <summary>
/// Represents the renderer for a Visual Studio-style tool window tab strip.
/// </summary>
public class VisualStudioToolWindowTabStripRenderer : MetroToolWindowTabStripRenderer
{
	/// <summary>
	/// Initializes a new instance of the <see cref="VisualStudioToolWindowTabStripRenderer"/> class.
	/// </summary>
	/// <param name="colorScheme">The color scheme to use to colorize the renderer.</param>
	public VisualStudioToolWindowTabStripRenderer(IWindowsColorScheme colorScheme) : base(colorScheme)
	{
		// Sets the glyph colour shift for tab item buttons at construction, after the base
		// constructor has run, so this renderer's value replaces the one the base sets up.
		this.TabItemButtonGlyphColorShift = 75;
	}
	
	/// <summary>
	/// Gets or sets the amount by which the glyph color of tab item buttons is shifted.
	/// </summary>
	internal int TabItemButtonGlyphColorShift { get; set; }

	/// <summary>
	/// Gets whether the tab strip tab container border is visible by default.
	/// </summary>
	internal override bool DefaultTabStripTabContainerBorderVisible => false;
	
	/// <summary>
	/// Gets the default amount of tab strip page margin.
	/// </summary>
	internal override int DefaultTabStripPageMargin => this.DefaultTabStripTabContainerBorderVisible ? 1 : 0;
	
	/// <summary>
	/// Gets or sets the WindowsColorSchemeType to use as a base for the colors.
	/// </summary>
	/// <value>
	/// The WindowsColorSchemeType to use as a base for the colors.
	/// The default value is <see cref="WindowsColorSchemeType.Office2013Light"/>.
	/// </value>
	[DefaultValue(WindowsColorSchemeType.Office2013Light)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	[RefreshProperties(RefreshProperties.All)]
	[Category("Appearance")]
	[Description("The WindowsColorSchemeType to use as a base for the colors.")]
	public override WindowsColorSchemeType BaseColorSchemeType
	{
		// The property is overridden only to add designer metadata; it always reads and writes the
		// base value, with the appearance category and hidden serialization.
		get => base.BaseColorSchemeType;
		set => base.BaseColorSchemeType = value;
	}
}
