namespace QuaneniaSoftware.UI.WinForms.Controls.MarkupLabel;

/// <summary>Represents a styled element to display a span of text.</summary>
public class MarkupLabelSpanElement : MarkupLabelElement {
}
