namespace QuaneniaSoftware.Text.Tagging.Implementation;

using System.Drawing;
using QuaneniaSoftware.UI.WinForms.Controls.Rendering;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;

/// <summary>
/// Draws the glyphs of the built-in indicators in the indicator margin.
/// </summary>
internal static class IndicatorGlyphs {

	/// <summary>
	/// Returns the color of a display item in a view: the view's style for it, else its theme color.
	/// </summary>
	internal static Color GetColor(ITextView view, IClassificationType classificationType, bool isBackground) {
		var style = (view != null) && (view.HighlightingStyleRegistry != null) ? view.HighlightingStyleRegistry[classificationType] : null;
		Color? color = (style != null) ? (isBackground ? style.Background : style.Foreground) : null;
		if (!color.HasValue)
			color = isBackground ? DisplayItemClassificationTypeProvider.GetBackColor(classificationType.Key) : DisplayItemClassificationTypeProvider.GetForeColor(classificationType.Key);
		return color ?? (isBackground ? Color.Maroon : Color.White);
	}

	/// <summary>
	/// Returns the largest centered square within the bounds, one pixel in from each side.
	/// </summary>
	internal static Rectangle GetSquare(Rectangle bounds) {
		int size = System.Math.Max(2, System.Math.Min(bounds.Width, bounds.Height) - 2);
		return new Rectangle(bounds.X + (bounds.Width - size) / 2, bounds.Y + (bounds.Height - size) / 2, size, size);
	}

	/// <summary>
	/// Draws a filled shape when enabled, or its outline when disabled.
	/// </summary>
	internal static void DrawRoundedSquare(TextViewDrawContext context, Rectangle bounds, float radius, Color color, bool isEnabled) {
		if (isEnabled)
			context.FillRoundedRectangle(bounds, radius, color);
		else
			context.DrawRoundedRectangle(bounds, radius, color, LineKind.Solid, 1f);
	}

}
