using System.Windows.Forms;

namespace QuaneniaSoftware.UI.WinForms.Controls.MarkupLabel;

/// <summary>
/// Represents a bold element, which is valid within a <see cref="MarkupLabel"/> control.
/// </summary>
public class MarkupLabelBoldElement : MarkupLabelElement
{
  // Methods

  /// <summary>
  /// Returns the element's default CSS data.
  /// </summary>
  /// <returns>The element's default CSS data.</returns>
  public override MarkupLabelCssData GetDefaultCssData()
  {
    // Only the weight is set; other properties keep their empty defaults so they are inherited.
    return new MarkupLabelCssData { FontWeight = MarkupLabelFontWeight.Bold };
  }
}
