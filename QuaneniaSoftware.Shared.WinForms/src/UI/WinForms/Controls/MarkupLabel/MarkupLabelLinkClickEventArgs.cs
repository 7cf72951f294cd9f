using System;
namespace QuaneniaSoftware.UI.WinForms.Controls.MarkupLabel;

/// <summary>Provides data for the markup label link click events.</summary>
public class MarkupLabelLinkClickEventArgs : EventArgs {
    /// <summary>The element.</summary>
    private MarkupLabelAnchorElement element;

    /// <summary>Initializes a new instance of the <see cref="MarkupLabelLinkClickEventArgs"/> class.</summary>
    /// <param name="element">The <see cref="MarkupLabelElement"/> instance.</param>
    public MarkupLabelLinkClickEventArgs(MarkupLabelAnchorElement element) {
        // Stored as given with no null check. Handlers get the same instance that was passed to
        // the constructor.
        this.element = element;
    }

    /// <summary>Gets the element.</summary>
    /// <value>The <see cref="MarkupLabelElement"/> instance.</value>
    public MarkupLabelAnchorElement Element => element;
}
