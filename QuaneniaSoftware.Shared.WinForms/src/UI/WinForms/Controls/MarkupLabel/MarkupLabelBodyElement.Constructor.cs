namespace QuaneniaSoftware.UI.WinForms.Controls.MarkupLabel;

public partial class MarkupLabelBodyElement
{
  /// <summary>Initializes a new instance of the <see cref="MarkupLabelBodyElement"/> class.</summary>
  /// <param name="markupLabel">The label whose markup the element roots.</param>
  public MarkupLabelBodyElement(MarkupLabel markupLabel)
  {
    this.markupLabel = markupLabel;
  }
}
