namespace QuaneniaSoftware.UI.WinForms.Controls.MarkupLabel;

/// <summary>Represents an element to display whitespace within a <see cref="MarkupLabel"/> control.</summary>
public partial class MarkupLabelWhitespaceUIElement : MarkupLabelTextUIElement {
}
