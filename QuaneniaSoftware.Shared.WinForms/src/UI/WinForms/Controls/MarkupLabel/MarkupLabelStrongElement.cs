namespace QuaneniaSoftware.UI.WinForms.Controls.MarkupLabel;

/// <summary>Represents a styled element to display strongly emphasized text.</summary>
public class MarkupLabelStrongElement : MarkupLabelElement {
    /// <summary>
    /// This method creates a <see cref="MarkupLabelCssData"/> instance to be used as the
    /// default CSS data based on the specified element type and HTML tag.  The default
    /// implementation initializes the data according to the element type.  This method can
    /// be overridden to provide a custom default CSS data instance to be used for the
    /// individual element instances.
    /// </summary>
    /// <returns>A <see cref="MarkupLabelCssData"/> instance.</returns>
    public override MarkupLabelCssData GetDefaultCssData() {
        // Only the font weight is set here. Every other CSS value stays unset in this default
        // data.
        return new MarkupLabelCssData {
            FontWeight = MarkupLabelFontWeight.Bold
        };
    }
}
