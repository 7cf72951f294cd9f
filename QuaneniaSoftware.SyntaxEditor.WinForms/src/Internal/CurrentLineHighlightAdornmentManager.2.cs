/*
 * Paints a band behind the view line that holds the selection end, across the full width of the
 * text area, with an optional fill and border. The manager is active only while the editor enables
 * current-line highlighting and the view itself is active. That state is recomputed on
 * ActiveViewChanged and on TextAreaLayout, and any change triggers a re-render. Closing detaches
 * both handlers and removes the adornment before base close.
 */
namespace QuaneniaSoftware.Internal;

using System;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments.Implementation;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;
using System.Drawing;
using System.Windows.Forms;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments;
using System.Diagnostics.CodeAnalysis;

internal partial class CurrentLineHighlightAdornmentManager : AdornmentManagerBase<IEditorView>
{
    
    // Fields
    private IAdornment fAdornment;
    internal static CurrentLineHighlightAdornmentManager Instance;

    // Methods
    private void AdornmentCallback(TextViewDrawContext drawContext, IAdornment adornment)
    {
        IEditorView view = this.View;
        if (this.IsActive)
        {
            // The selection's end position marks the line that is highlighted.
            ITextViewLine viewLine = view.GetViewLine(view.Selection.EndPosition);
            // Lines with no visibility are skipped, so nothing is painted for an off-screen caret
            // line.
            if (viewLine.Visibility != TextViewLineVisibility.None)
            {
                Rectangle textAreaBounds = drawContext.TextAreaBounds;
                Rectangle textBounds = viewLine.TextBounds;
                // The band takes its horizontal extent from the text area and its vertical extent
                // from the line. For example, a text area at (30,0,500,…) and a line at Y 48 with
                // height 16 give (30,48,500,16).
                Rectangle rectangle2 = new Rectangle(textAreaBounds.X, textAreaBounds.Y + textBounds.Y, textAreaBounds.Width, textBounds.Height);
                Brush currentLineBackground = drawContext.CurrentLineBackground;
                // The fill and the border are independent, and either may be null. The fill is
                // drawn first so that the border lies on top of it.
                if (currentLineBackground != null)
                {
                    drawContext.FillRectangle(rectangle2, currentLineBackground);
                }
                if (drawContext.CurrentLineBorderPen != null)
                {
                    drawContext.DrawRectangle(rectangle2, drawContext.CurrentLineBorderPen);
                }
            }
        }
    }

    private void View_ActiveViewChanged(object t5r, EditorViewChangedEventArgs E7V)
    {
        this.UpdateState();
    }

    private void View_TextAreaLayout(object t5r, TextViewTextAreaLayoutEventArgs GUA)
    {
        this.UpdateState();
    }

    private void UpdateState()
    {
        IEditorView view = this.View;
        // Both conditions must hold, so an inactive view shows no highlight even when highlighting
        // is enabled.
        this.IsActive = view.SyntaxEditor.IsCurrentLineHighlightingEnabled && view.IsActive;
    }

    /// <summary>
    /// The new manager is not kept here, and the attribute silences the analyzer warning about the
    /// discarded result.
    /// </summary>
    [SuppressMessage("Microsoft.Usage", "CA1806:DoNotIgnoreMethodResults", MessageId="QuaneniaSoftware.Windows.Controls.SyntaxEditor.Adornments.Implementation.CurrentLineHighlightManager")]
    public static void Register(IEditorView view)
    {
        new CurrentLineHighlightAdornmentManager(view);
    }

    protected override void OnClosed()
    {
        IEditorView view = this.View;
        // The editor-level and view-level subscriptions are both removed before the adornment goes
        // and base close runs.
        view.SyntaxEditor.ActiveViewChanged -= new EventHandler<EditorViewChangedEventArgs>(this.View_ActiveViewChanged);
        view.TextAreaLayout -= new EventHandler<TextViewTextAreaLayoutEventArgs>(this.View_TextAreaLayout);
        if (this.fAdornment != null)
        {
            this.AdornmentLayer.RemoveAdornment(AdornmentChangeReason.ManagerClosed, this.fAdornment);
            this.fAdornment = null;
        }
        base.OnClosed();
    }

    protected override void OnIsActiveChanged()
    {
        this.View.InvalidateRender();
    }

    internal static bool IsInstanceNull()
    {
        return Instance == null;
    }

    internal static CurrentLineHighlightAdornmentManager GetInstance()
    {
        return Instance;
    }
}
