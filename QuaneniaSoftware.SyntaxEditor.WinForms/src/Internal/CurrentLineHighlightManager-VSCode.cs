/*
 * Paints a band behind the line holding the selection's end position in an editor view. The band
 * spans the full text-area width and the view line's vertical text bounds. It is filled with the
 * context's current-line background and outlined with its border pen, each only when present.
 * Highlighting is active only while the editor enables it and this view is the active one. This is
 * recomputed when the active view changes or the text area lays out, and a change invalidates
 * rendering. Closing detaches both handlers and removes the held adornment.
 */
#define CODE_ANALYSIS
using System.Drawing;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments.Implementation;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;

namespace QuaneniaSoftware.Internal
{
    // Manages current line highlighting adornments.
    internal partial class CurrentLineHighlightManager : AdornmentManagerBase<IEditorView>
    {
        private IAdornment adornment;

        private static CurrentLineHighlightManager instance;

        /// <summary>
        /// The new object is discarded here, so the ignored-result warning is suppressed.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA1806:DoNotIgnoreMethodResults", MessageId = "QuaneniaSoftware.Windows.Controls.SyntaxEditor.Adornments.Implementation.CurrentLineHighlightManager")]
        public static void Register(IEditorView view)
        {
            new CurrentLineHighlightManager(view);
        }

        private void DrawCurrentLine(TextViewDrawContext context, IAdornment currentAdornment)
        {
            var view = View;
            if (!IsActive)
                return;

            // The line containing the selection's end position is highlighted; hidden lines get no
            // band.
            var viewLine = ((ITextView)view).GetViewLine(view.Selection.EndPosition);
            if (viewLine.Visibility != TextViewLineVisibility.Hidden)
            {
                var textAreaBounds = context.TextAreaBounds;
                var textBounds = viewLine.TextBounds;
                // Horizontal extent comes from the whole text area, vertical extent from the
                // line's text bounds offset by the text area's top.
                var bounds = MAR.YPj(new Rectangle(textAreaBounds.X, textAreaBounds.Y + textBounds.Y, textAreaBounds.Width, textBounds.Height));
                var background = context.CurrentLineBackground;
                // Fill and border are independent; either, both or neither may be drawn.
                if (background != null)
                    context.FillRectangle(bounds, background);
                var borderPen = context.CurrentLineBorderPen;
                if (borderPen != null)
                    context.DrawRectangle(bounds, borderPen);
            }
        }
        
        /// <summary>
        /// Both events funnel into UpdateIsActive so activity tracks the focused view and layout
        /// changes.
        /// </summary>
        private void OnActiveViewChanged(object sender, EditorViewChangedEventArgs e)
            => UpdateIsActive();

        private void OnTextAreaLayout(object sender, TextViewTextAreaLayoutEventArgs e)
            => UpdateIsActive();

        private void UpdateIsActive()
        {
            var view = View;
            // Requires the editor-wide setting and this view being active; in a split editor only
            // the active view shows the band.
            IsActive = view.SyntaxEditor.IsCurrentLineHighlightingEnabled && view.IsActive;
        }
        
        
        protected override void OnClosed()
        {
            // Detaching both handlers before removing the adornment stops further activity updates
            // on a closing manager.
            var view = View;
            view.SyntaxEditor.ActiveViewChanged -= OnActiveViewChanged;
            view.TextAreaLayout -= OnTextAreaLayout;
            if(adornment != null)
            {
                AdornmentLayer.RemoveAdornment(AdornmentChangeReason.ManagerClosed, adornment);
                adornment = null;
            }
            base.OnClosed();
        }
        
        protected override void OnIsActiveChanged()
        {
            // A change in activity repaints the view so the band is added or cleared immediately.
            View.InvalidateRender();
        }

        internal static bool IsInstanceNull()
        {
            return instance == null;
        }

        internal static CurrentLineHighlightManager GetInstance()
        {
            return instance;
        }
    }
}
