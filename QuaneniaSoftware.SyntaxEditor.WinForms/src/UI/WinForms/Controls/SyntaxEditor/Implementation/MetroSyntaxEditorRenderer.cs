using System.ComponentModel;
using System.Drawing;
using QuaneniaSoftware.UI.WinForms;
using QuaneniaSoftware.UI.WinForms.Drawing;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;

/// <summary>
/// Provides a Metro-inspired renderer.
/// </summary>
[TypeConverter(typeof(GenericExpandableNullableObjectConverter))]
public class MetroSyntaxEditorRenderer : SyntaxEditorRenderer
{
	/// <summary>
	/// Initializes a new instance of the <see cref="MetroSyntaxEditorRenderer"/> class.
	/// </summary>
	/// <param name="colorScheme">The color scheme wrapper.</param>
	public MetroSyntaxEditorRenderer(IWindowsColorScheme colorScheme)
		: base(colorScheme)
	{
	}

	/// <summary>
	/// Returns the fore color of the editor view split button, mixed from the control text and control colors.
	/// </summary>
	private Color GetSplitButtonForeColor()
		=> UIColor.FromMix(base.ColorScheme.GetKnownColor(KnownColor.ControlText), base.ColorScheme.GetKnownColor(KnownColor.Control), 0.4f).ToColor();

	/// <summary>
	/// Creates and returns the native element renderer to use for scroll bar rendering.
	/// </summary>
	/// <param name="colorScheme">The <see cref="IWindowsColorScheme"/> to use when coloring visual elements.</param>
	/// <returns>
	///   The native <see cref="IScrollBarRenderer"/> to use when native scroll bar elements are used.
	/// </returns>
	internal override IScrollBarRenderer? CreateScrollBarRenderer(IWindowsColorScheme colorScheme)
		=> new MetroScrollBarRenderer(colorScheme);

	/// <summary>
	/// The split button fore color is a 0.4-weighted blend of the scheme's ControlText and Control
	/// colors, so it follows whichever base scheme is active.
	/// </summary>
	internal override Color ResolveEditorViewSplitButtonForeColor()
		=> this.GetSplitButtonForeColor();

	/// <summary>
	/// Gets a value indicating whether scroll bar elements should use the color scheme.
	/// </summary>
	internal override bool UseColorSchemeForScrollBarElements
		=> true;

	/// <summary>
	/// Gets or sets the <see cref="WindowsColorSchemeType"/> to use as a base for the colors.
	/// </summary>
	[Description("The WindowsColorSchemeType to use as a base for the colors.")]
	[DefaultValue(WindowsColorSchemeType.MetroLight)]
	[Category("Appearance")]
	[RefreshProperties(RefreshProperties.All)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public WindowsColorSchemeType BaseColorSchemeType {
		get {
			// Read from the current scheme, so it always matches the scheme last assigned.
			return this.ColorScheme.BaseColorSchemeType;
		}
		set {
			// Assigning the current type again does nothing, so it neither replaces the scheme nor
			// triggers a reset.
			if (this.ColorScheme.BaseColorSchemeType != value) {
				// The new scheme is assigned before the reset, so the reset runs with it already
				// in place.
				this.ColorScheme = WindowsColorScheme.GetColorScheme(value);
				this.ResetAll(this.ResetAllPropertiesOnSystemColorChange);
			}
		}
	}
}
