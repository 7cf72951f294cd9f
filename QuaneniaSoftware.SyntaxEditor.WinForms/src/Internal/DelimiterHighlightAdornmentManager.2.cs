/*
 * Highlights matched delimiters by filling rectangles behind them. AddAdornment registers
 * OnDrawDelimiterHighlight with the adornment layer for each delimiter-highlight tag range, using
 * the range's text bounds as the adornment rectangle. At render time, the callback moves the
 * adornment's stored location into text-area coordinates and fills it with the context's
 * delimiter-matching background. OnClosed removes these adornments before the base close runs.
 */
using System.Drawing;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments.Implementation;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Tagging;
using System.Diagnostics.CodeAnalysis;

namespace QuaneniaSoftware.Internal
{
  ///////////////////////////////////////////////////////////////////////////////
  internal partial class DelimiterHighlightAdornmentManager : DecorationAdornmentManagerBase<IEditorView, IDelimiterHighlightTag>
  {
    
    ///////////////////////////////////////////////////////////////////////////////
    private void OnDrawDelimiterHighlight(TextViewDrawContext context, IAdornment adornment)
    {
      // The stored X is offset by the text area origin and reduced by the horizontal scroll, while
      // Y gets no scroll term. For example, with text area X 40, adornment X 100 and scroll 30,
      // the fill starts at X 110.
      IEditorView view = this.View;

      //Cache frequently used values
      Rectangle contentRectangle = context.TextAreaBounds;
      
      // Calculate rendering bounds
      Rectangle bounds = new Rectangle(new Point(contentRectangle.X + adornment.Location.X - view.ScrollState.HorizontalAmount, contentRectangle.Y + adornment.Location.Y), adornment.Size);

      // Highlight the delimiters
      context.FillRectangle(bounds, context.DelimiterMatchingBackground);
    }
    
    ///////////////////////////////////////////////////////////////////////////////
    protected override void AddAdornment(AdornmentChangeReason adornmentChangeReason, ITextViewLine viewLine, TagSnapshotRange<IDelimiterHighlightTag> tagSnapshotRange, TextBounds textBounds)
    {
      // A missing view or tag range adds nothing and throws nothing.
      if ((this.View != null) && (tagSnapshotRange != null))
      {
        Rectangle bounds = textBounds.Rect;
        // The snapshot range is tracked with ExpandBothEdges, and no remove callback is passed.
        this.AdornmentLayer.AddAdornment(adornmentChangeReason, new DrawAdornmentCallback(this.OnDrawDelimiterHighlight), bounds, tagSnapshotRange.Tag, viewLine, tagSnapshotRange.SnapshotRange, TextRangeTrackingModes.ExpandBothEdges, null);
      }
    }
    
    ///////////////////////////////////////////////////////////////////////////////
    [SuppressMessage("Microsoft.Usage", "CA1806:DoNotIgnoreMethodResults", MessageId = "QuaneniaSoftware.Windows.Controls.SyntaxEditor.Adornments.Implementation.DelimiterHighlightAdornmentManager")]
    public static void UpdateView(IEditorView view)
    {
      // The instance is not kept, so any effect comes from the constructor alone.
      new DelimiterHighlightAdornmentManager(view);
    }

    ///////////////////////////////////////////////////////////////////////////////
    protected override void OnClosed()
    {
      //Remove adornments
      this.AdornmentLayer.RemoveAdornments(AdornmentChangeReason.ManagerClosed, this.AdornmentLayer.FindAdornments((x) =>
      {
        {
          // This matches any adornment on the layer whose tag is a delimiter-highlight tag, not
          // only the ones this instance added.
          return (x.Tag is IDelimiterHighlightTag);
        }
      }));
      // Adornments are removed before the base close runs.
      base.OnClosed();
    }
  }
}
