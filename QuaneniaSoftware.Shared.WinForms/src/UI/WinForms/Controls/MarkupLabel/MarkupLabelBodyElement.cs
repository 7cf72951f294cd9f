using System.Drawing;
using System.Windows.Forms;

namespace QuaneniaSoftware.UI.WinForms.Controls.MarkupLabel;

/// <summary>
/// Represents a body element, which is valid within a <see cref="MarkupLabel"/> control.
/// </summary>
public partial class MarkupLabelBodyElement : MarkupLabelElement
{
  // Fields
  private readonly MarkupLabel markupLabel;

  // Properties
  /// <summary>
  /// Returns the DPI scale factor.
  /// </summary>
  /// <value>The horizontal and vertical scale factor.</value>
  protected override SizeF DpiScaleFactor => this.markupLabel.DpiScaleFactor;

  // Methods

  /// <summary>
  /// Identifies the background color for this element.
  /// </summary>
  /// <param name="drawState">The draw state of the element.</param>
  /// <returns>The background color for this element.</returns>
  public override Color GetBackColor(UIElementDrawState drawState)
  {
    // Empty means the body paints no background of its own, so the label's background shows
    // through.
    return Color.Empty;
  }

  /// <summary>
  /// Identifies the foreground color for this element.
  /// </summary>
  /// <param name="drawState">The draw state of the element.</param>
  /// <returns>The foreground color for this element.</returns>
  public override Color GetForeColor(UIElementDrawState drawState)
  {
    return markupLabel.ForeColor;
  }

  /// <summary>
  /// Returns a cached font given the specified settings.
  /// </summary>
  /// <param name="fontFamily">The font's family name.</param>
  /// <param name="fontSize">The font's size in points.</param>
  /// <param name="fontWeight">The font's weight.</param>
  /// <param name="fontStyle">The font's style.</param>
  /// <param name="textDecoration">The font's decoration.</param>
  /// <param name="drawState">The draw state of the font.</param>
  /// <returns>A cached <see cref="Font"/> instance.</returns>
  public override Font GetFont(string fontFamily, float fontSize, MarkupLabelFontWeight fontWeight, MarkupLabelFontStyle fontStyle, MarkupLabelTextDecoration textDecoration, UIElementDrawState drawState)
  {
    // Null family and zero size mean "inherit", and take the label's own font, so they match the
    // key used by plain text.
    if (fontFamily == null)
      fontFamily = markupLabel.Font.FontFamily.Name;
    if (fontSize == 0)
      fontSize = markupLabel.Font.SizeInPoints;
    // Both underline and line-through come from the one decoration value, so a single font never
    // has both.
    int hashCode = markupLabel.GetFontHashCode(fontFamily, fontSize, fontWeight == MarkupLabelFontWeight.Bold, fontStyle == MarkupLabelFontStyle.Italic, textDecoration == MarkupLabelTextDecoration.Underline, textDecoration == MarkupLabelTextDecoration.LineThrough);
    Font font = (Font)this.markupLabel.FontCache[hashCode];
    if (font == null)
    {
      FontStyle style = FontStyle.Regular;
      if (fontWeight == MarkupLabelFontWeight.Bold)
        style |= FontStyle.Bold;
      if (fontStyle == MarkupLabelFontStyle.Italic)
        style |= FontStyle.Italic;
      if (textDecoration == MarkupLabelTextDecoration.Underline)
        style |= FontStyle.Underline;
      if (textDecoration == MarkupLabelTextDecoration.LineThrough)
        style |= FontStyle.Strikeout;
      // The Font constructor can throw for an unusable family; Arial is used instead so layout can
      // continue.
      try
      {
        font = new Font(fontFamily, fontSize, style, GraphicsUnit.Point);
      }
      catch
      {
        font = new Font("Arial", fontSize, style, GraphicsUnit.Point);
      }
      // Stored under the hash key; fonts in the cache are disposed with the label, so callers must
      // not dispose them.
      this.markupLabel.FontCache[hashCode] = font;
    }
    return font;
  }

  /// <summary>
  /// Gets the <see cref="MarkupLabel"/> parent control.
  /// </summary>
  /// <value>The <see cref="MarkupLabel"/> parent control.</value>
  public override MarkupLabel MarkupLabel => this.markupLabel;
}
