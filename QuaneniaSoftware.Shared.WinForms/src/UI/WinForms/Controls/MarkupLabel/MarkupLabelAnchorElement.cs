using System.Drawing;

namespace QuaneniaSoftware.UI.WinForms.Controls.MarkupLabel;

/// <summary>
/// Represents an anchor element, which is valid within a <see cref="MarkupLabel"/> control.
/// </summary>
public class MarkupLabelAnchorElement : MarkupLabelElement
{
  // Fields
  private string href;

  // Methods

  /// <summary>
  /// Returns the element's default CSS data.
  /// </summary>
  /// <returns>The element's default CSS data.</returns>
  public override MarkupLabelCssData GetDefaultCssData()
  {
    // Links are underlined by default; style data on the element can override this.
    return new MarkupLabelCssData { TextDecoration = MarkupLabelTextDecoration.Underline };
  }

  /// <summary>
  /// Identifies the foreground color for this element.
  /// </summary>
  /// <param name="drawState">The draw state of the element.</param>
  /// <returns>The foreground color for this element.</returns>
  public override Color GetForeColor(UIElementDrawState drawState)
  {
    // Pressed links use the active color, whatever CSS color the link has.
    if (drawState.HasFlag(UIElementDrawState.Pressed))
    {
      if (this.MarkupLabel != null)
      {
        return this.MarkupLabel.ActiveLinkColor;
      }
      return MarkupLabel.DefaultActiveLinkColor;
    }
    // An explicit CSS color overrides the normal link color, but not the pressed color.
    Color foreColor = base.CssData.Color;
    if (foreColor.IsEmpty)
    {
      if (this.MarkupLabel != null)
        return MarkupLabel.LinkColor;
      return MarkupLabel.DefaultLinkColor;
    }
    return foreColor;
  }

  // Properties
  /// <summary>
  /// Gets or sets the link's HREF attribute value.
  /// </summary>
  /// <value>The link's HREF attribute value.</value>
  public string HRef
  {
    get => href;
    set => href = value;
  }
}
