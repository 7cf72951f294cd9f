/*
 * Draws the background highlight for matched delimiters in an editor view. AddAdornment puts one
 * drawn adornment on the adornment layer for each delimiter-highlight tag range, with
 * DrawAdornment as its paint callback. When the layer paints, DrawAdornment fills that adornment's
 * rectangle with the context's delimiter-matching brush. OnClosed removes every adornment whose
 * tag is a delimiter-highlight tag before the base class closes.
 */
namespace QuaneniaSoftware.Internal
{
    using System.Drawing;
    using System.Windows.Forms;
    using QuaneniaSoftware.Text;
    using QuaneniaSoftware.Text.Tagging;
    using QuaneniaSoftware.UI.WinForms.Controls;
    using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
    using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments;
    using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments.Implementation;
    using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Highlighting;
    using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;

    internal partial class DelimiterHighlightAdornmentManager : DecorationAdornmentManagerBase<IEditorView, IDelimiterHighlightTag>
    {
        private void DrawAdornment(TextViewDrawContext drawContext, IAdornment adornment)
        {
            IEditorView view = View;
            Rectangle area = drawContext.TextAreaBounds;
            // Adornment locations ignore horizontal scrolling, so the text-area origin is added
            // and the scroll amount subtracted. For example, area.X 40, Location.X 100 and scroll
            // 30 give a left edge of 110.
            drawContext.FillRectangle(new Rectangle(new Point(area.X + adornment.Location.X - view.ScrollState.HorizontalAmount, area.Y + adornment.Location.Y), adornment.Size), drawContext.DelimiterMatchingBackground);
        }

        protected override void AddAdornment(AdornmentChangeReason changeReason, ITextViewLine viewLine, TagSnapshotRange<IDelimiterHighlightTag> tagSnapshotRange, TextBounds bounds)
        {
            if ((View != null) && (tagSnapshotRange != null))
            {
                Rectangle propertyValue = bounds.Rect;
                // The adornment tracks its snapshot range with ExpandBothEdges, and no removal
                // callback is passed; a missing view or tag range above is skipped silently rather
                // than rejected.
                AdornmentLayer.AddAdornment(changeReason, new DrawAdornmentCallback(DrawAdornment), propertyValue, tagSnapshotRange.Tag, viewLine, tagSnapshotRange.SnapshotRange, TextRangeTrackingModes.ExpandBothEdges, null);
            }
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA1806:DoNotIgnoreMethodResults", MessageId = "QuaneniaSoftware.Windows.Controls.SyntaxEditor.Adornments.Implementation.DelimiterHighlightAdornmentManager")]
        public static void Arm(IEditorView editorView)
        {
            new DelimiterHighlightAdornmentManager(editorView);
        }

        protected override void OnClosed()
        {
            AdornmentLayer.RemoveAdornments(AdornmentChangeReason.ManagerClosed, AdornmentLayer.FindAdornments(adornment => adornment.Tag is IDelimiterHighlightTag));
            base.OnClosed();
        }
    }

}
