namespace QuaneniaSoftware.UI.WinForms.Controls.MarkupLabel;

/// <summary>
/// Represents a styled element to perform a line break.
/// </summary>
public class MarkupLabelLineBreakElement : MarkupLabelElement {
    /// <summary>
    /// Creates the <see cref="IUIElement"/> used to display the instance within a <see cref="MarkupLabel"/> control.
    /// </summary>
    /// <param name="parentUIElement">The parent UI element.</param>
    protected internal override void CreateUIElement(IUIElement parentUIElement) {
        // Adds one UI element whose HardLineBreakBefore makes the layout start a new line at it.
        parentUIElement.Children.Add(new MarkupLabelLineBreakUIElement(this));
    }
}
