using System.Drawing;
using System.Windows.Forms;
using QuaneniaSoftware.UI.WinForms.Controls.Primitives;

namespace QuaneniaSoftware.UI.WinForms.Controls.MarkupLabel;

/// <summary>
/// Represents the base class for the UI elements that a <see cref="MarkupLabel"/> lays out in lines: words, spaces,
/// images and line breaks, each made by a <see cref="MarkupLabelElement"/>.
/// </summary>
/// <remarks>
/// A UI element of a link (an element inside an <c>a</c> tag) shows the hand cursor, is drawn pressed while the left
/// button is down on it, and raises the label's <see cref="MarkupLabel.LinkClick"/> event when the button is released
/// over it.
/// </remarks>
public abstract class MarkupLabelUIElement : UIElement {
    /// <summary>The size measured last; empty when it must be measured again.</summary>
    private Size cachedSize;

    /// <summary>The markup element that made this UI element.</summary>
    private readonly MarkupLabelElement element;

    /// <summary>Initializes a new instance of the <see cref="MarkupLabelUIElement"/> class.</summary>
    /// <param name="element">The <see cref="MarkupLabelElement"/> associated with the instance.</param>
    protected MarkupLabelUIElement(MarkupLabelElement element) {
        this.element = element;
    }

    /// <summary>Gets the anchor element that the element belongs to, if any.</summary>
    private MarkupLabelAnchorElement? Anchor => ((ILogicalTreeNode)element)?.FindAncestor(typeof(MarkupLabelAnchorElement)) as MarkupLabelAnchorElement;

    /// <summary>Gets or sets the size measured last; an empty size makes the next measure recompute it.</summary>
    public Size CachedSize {
        get => cachedSize;
        set => cachedSize = value;
    }

    /// <summary>Gets whether the element captures the mouse while pressed, which links do.</summary>
    protected override bool CaptureMouseWhenPressed => Anchor != null;

    /// <summary>Gets the distance from the element's bottom up to its text baseline.</summary>
    public virtual int Descent => 0;

    /// <summary>Gets the markup element that made this UI element.</summary>
    public MarkupLabelElement Element => element;

    /// <summary>Gets whether a new line starts at this element.</summary>
    public virtual bool HardLineBreakBefore => false;

    /// <summary>Gets whether the element repaints on mouse events, which links do to show their pressed color.</summary>
    protected override bool InvalidateOnMouseEvents => Anchor != null;

    /// <summary>Returns the hand cursor over a link.</summary>
    /// <param name="location">The location, in client coordinates.</param>
    /// <returns>The cursor, or <c>null</c>.</returns>
    public override Cursor GetCursor(Point location) => (Anchor != null) ? Cursors.Hand : null!;

    /// <summary>Returns the draw state of the element; the parts of a link are pressed together.</summary>
    /// <returns>The draw state.</returns>
    public UIElementDrawState GetDrawState() {
        var state = ((IUIElement)this).GetDrawState();
        var anchor = Anchor;
        if ((anchor != null) && (Parent is IUIElement parentElement) && (parentElement.Children != null)) {
            // Every word of a link shows the state of the part that the mouse is on.
            foreach (object child in parentElement.Children) {
                if ((child is MarkupLabelUIElement part) && (part != this) && (part.Anchor == anchor) && part.IsPressed)
                    state |= UIElementDrawState.Pressed;
            }
        }
        return state;
    }

    /// <summary>Raises the link click when the left button is released over a link that it was pressed on.</summary>
    /// <param name="e">The event data, in client coordinates.</param>
    protected override void OnMouseUp(MouseEventArgs e) {
        var anchor = Anchor;
        bool click = (e.Button == MouseButtons.Left) && IsPressed && ContainsLocation(e.Location) && (anchor != null);
        base.OnMouseUp(e);
        if (click)
            element.MarkupLabel?.RaiseLinkClickEvent(new MarkupLabelLinkClickEventArgs(anchor!));
    }

    /// <summary>Repaints every part of a link when one of them changes state.</summary>
    public override void Invalidate() {
        base.Invalidate();
        var anchor = Anchor;
        if ((anchor != null) && (Parent is IUIElement parentElement) && (parentElement.Children != null)) {
            foreach (object child in parentElement.Children) {
                if ((child is MarkupLabelUIElement part) && (part != this) && (part.Anchor == anchor))
                    part.InvalidateSelf();
            }
        }
    }

    /// <summary>Repaints only this element.</summary>
    private void InvalidateSelf() => base.Invalidate();
}
