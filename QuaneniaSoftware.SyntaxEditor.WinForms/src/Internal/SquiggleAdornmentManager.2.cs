/*
 * Draws squiggle underlines beneath text ranges carrying squiggle tags. While IsActive is set,
 * AddAdornment registers OnDrawSquiggle with the layer, using the range's text bounds. At render
 * time, the callback moves the adornment into text-area coordinates and returns early if it misses
 * the clip area. Otherwise it draws in the foreground of the tag's classification style, or in red
 * if no foreground is found. Printer views follow the print settings, and all other views stay
 * active.
 */
using System;
using System.Drawing;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments.Implementation;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Highlighting;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;
using QuaneniaSoftware.Text.Tagging;
using QuaneniaSoftware.Text;

namespace QuaneniaSoftware.Internal
{
  ///////////////////////////////////////////////////////////////////////////////
  internal partial class SquiggleAdornmentManager : DecorationAdornmentManagerBase<ITextView, ISquiggleTag>
  {
    
    ///////////////////////////////////////////////////////////////////////////////
    private void OnDrawSquiggle(TextViewDrawContext context, IAdornment adornment)
    {
      ITextView view = this.View;

      Rectangle contentRectangle = context.TextAreaBounds;
      // X is offset by the text area origin and reduced by the horizontal scroll, while Y has no
      // scroll term.
      Rectangle adornmentRectangle = new Rectangle(new Point(contentRectangle.X + adornment.Location.X - view.ScrollState.HorizontalAmount, contentRectangle.Y + adornment.Location.Y), adornment.Size);
      Rectangle clipBounds = context.ClipBounds;
      // Adornments outside the clip bounds are skipped before any style lookup.
      if (!clipBounds.IntersectsWith(adornmentRectangle))
        return;
      // Red is kept when there is no squiggle tag, classification type, registry, style or
      // foreground.
      Color squiggleColor = Color.Red;

      ISquiggleTag squiggleTag = adornment.Tag as ISquiggleTag;
      if (squiggleTag != null)
      {
        IClassificationType ct= squiggleTag.ClassificationType;
        if (ct != null)
        {
          IHighlightingStyleRegistry hsr = view.HighlightingStyleRegistry;
          if (hsr != null)
          {
            IHighlightingStyle hs = hsr[ct];
            if ((hs != null) && hs.Foreground.HasValue)
              squiggleColor = hs.Foreground.Value;
          }
        }
      }

      // Draw squiggle
      context.DrawSquiggleLine(adornmentRectangle, squiggleColor);
    }
    
    ///////////////////////////////////////////////////////////////////////////////
    private void UpdateVisualizationProperties()
    {
      IPrinterView printerView = this.View as IPrinterView;
      this.IsActive = printerView != null ? printerView.SyntaxEditor.PrintSettings.AreSquiggleLinesVisible : true;
    }

    ///////////////////////////////////////////////////////////////////////////////
    protected override void AddAdornment(AdornmentChangeReason adornmentChangeReason, ITextViewLine viewLine, TagSnapshotRange<ISquiggleTag> tagSnapshotRange, TextBounds textBounds)
    {
      // An inactive manager returns before the null checks, so a null argument only throws while
      // active.
      if (!this.IsActive)
        return;

      if (viewLine == null)
        throw new ArgumentNullException("viewLine");
      if (tagSnapshotRange == null)
        throw new ArgumentNullException("tagSnapshotRange");
      Rectangle bounds = textBounds.Rect;

      // The range is tracked with ExpandBothEdges, and no remove callback is passed.
      this.AdornmentLayer.AddAdornment(adornmentChangeReason, new DrawAdornmentCallback(this.OnDrawSquiggle), bounds, tagSnapshotRange.Tag, viewLine, tagSnapshotRange.SnapshotRange, TextRangeTrackingModes.ExpandBothEdges, null);
    }
    
    ///////////////////////////////////////////////////////////////////////////////
    public new static SquiggleAdornmentManager Create(ITextView view)
    {
      // Each call returns a new manager for the view.
      return new SquiggleAdornmentManager(view);
    }
  }
}
