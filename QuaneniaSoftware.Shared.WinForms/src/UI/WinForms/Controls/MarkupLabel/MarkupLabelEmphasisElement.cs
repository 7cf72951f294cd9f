namespace QuaneniaSoftware.UI.WinForms.Controls.MarkupLabel;

/// <summary>
/// Represents an Emphasis element.
/// </summary>
public class MarkupLabelEmphasisElement : MarkupLabelElement
{

	/// <summary>
	/// Gets the default <see cref="MarkupLabelCssData"/> to apply to this element.
	/// </summary>
	/// <returns>The default <see cref="MarkupLabelCssData"/> to apply to this element.</returns>
	public override MarkupLabelCssData GetDefaultCssData()
	{
		// Only the style is set. The other properties keep their unset values, so the parent's
		// formatting is not overridden.
		return new MarkupLabelCssData() { FontStyle = MarkupLabelFontStyle.Italic };
	}
}
