/*
 * Paints a band across the text area behind the view line that holds the selection's end position.
 * The band is filled with the context's current-line background and outlined with its border pen,
 * each only when present. IsActive holds only while current-line highlighting is enabled and the
 * view is active; it is recomputed on active-view and layout events, and each change invalidates
 * rendering. OnClosed unsubscribes both handlers and removes the adornment.
 */
#define CODE_ANALYSIS
using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments.Implementation;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;

namespace QuaneniaSoftware.Internal {
internal partial class CurrentLineHighlightManager : AdornmentManagerBase<IEditorView> {
    private IAdornment adornment;

    /// <summary>
    /// Nothing is drawn while inactive or when the line is hidden. The band spans the full
    /// text-area width and the line's height, shifted down by the text area's top, and goes through
    /// Nei.yKv before drawing.
    /// </summary>
    private void DrawCurrentLine(TextViewDrawContext context, IAdornment drawnAdornment) {
        IEditorView view = View;
        if (!IsActive) {
            return;
        }
        ITextViewLine viewLine = ((ITextView)view).GetViewLine(view.Selection.EndPosition);
        if (viewLine.Visibility == TextViewLineVisibility.Hidden) {
            return;
        }
        Rectangle textAreaBounds = context.TextAreaBounds;
        Rectangle textBounds = viewLine.TextBounds;
        Rectangle bounds = Nei.yKv(new Rectangle(textAreaBounds.X, textAreaBounds.Y + textBounds.Y, textAreaBounds.Width, textBounds.Height));
        // The fill comes before the border so that the outline stays on top of it.
        Brush currentLineBackground = context.CurrentLineBackground;
        if (currentLineBackground != null) {
            context.FillRectangle(bounds, currentLineBackground);
        }
        Pen currentLineBorder = context.CurrentLineBorderPen;
        if (currentLineBorder != null) {
            context.DrawRectangle(bounds, currentLineBorder);
        }
    }
    private void OnActiveViewChanged(object sender, EditorViewChangedEventArgs e) {
        UpdateIsActive();
    }
    private void OnTextAreaLayout(object sender, TextViewTextAreaLayoutEventArgs e) {
        UpdateIsActive();
    }
    private void UpdateIsActive() {
        IEditorView view = View;
        IsActive = view.SyntaxEditor.IsCurrentLineHighlightingEnabled && view.IsActive;
    }
    /// <summary>
    /// Constructs a manager for the view without keeping the returned reference.
    /// </summary>
    [SuppressMessage("Microsoft.Usage", "CA1806:DoNotIgnoreMethodResults", MessageId = "QuaneniaSoftware.Windows.Controls.SyntaxEditor.Adornments.Implementation.CurrentLineHighlightManager")]
    public static void Attach(IEditorView view) {
        new CurrentLineHighlightManager(view);
    }
    protected override void OnClosed() {
        IEditorView view = View;
        view.SyntaxEditor.ActiveViewChanged -= new EventHandler<EditorViewChangedEventArgs>(OnActiveViewChanged);
        view.TextAreaLayout -= new EventHandler<TextViewTextAreaLayoutEventArgs>(OnTextAreaLayout);
        if (adornment != null) {
            AdornmentLayer.RemoveAdornment(AdornmentChangeReason.ManagerClosed, adornment);
            adornment = null;
        }
        base.OnClosed();
    }
    /// <summary>
    /// Each change of IsActive forces a redraw, so the band appears or disappears at once.
    /// </summary>
    protected override void OnIsActiveChanged() {
        View.InvalidateRender();
    }
}
}
