namespace QuaneniaSoftware.UI.WinForms.Controls.MarkupLabel;

public partial class MarkupLabelWhitespaceUIElement {
    /// <summary>Initializes a new instance of the <see cref="MarkupLabelWhitespaceUIElement"/> class, one space wide.</summary>
    /// <param name="element">The <see cref="MarkupLabelElement"/> associated with the instance.</param>
    public MarkupLabelWhitespaceUIElement(MarkupLabelElement element)
    : base(element, " ") {
    }
}
