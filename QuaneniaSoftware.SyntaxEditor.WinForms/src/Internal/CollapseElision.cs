/*
 * Places an adornment over each range tagged DiffEditorLinesCollapsedTag in a text view. In
 * printer views it registers a draw callback that paints a rounded rectangle and the tag's text;
 * in other views it adds a CollapsedRegionAdornment configured with the tag text, the view's
 * default font and a baseline offset. Both paths take their foreground from the CollapsedText
 * highlighting style when it sets one. Closing removes all adornments.
 */
using System;
using System.Drawing;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Tagging;
using QuaneniaSoftware.UI.WinForms.Controls;
using QuaneniaSoftware.UI.WinForms.Controls.Rendering;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments.Implementation;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Highlighting;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives;

namespace QuaneniaSoftware.Internal;

internal partial class CollapseElision : IntraTextAdornmentManagerBase<ITextView, DiffEditorLinesCollapsedTag>
{
  protected override void AddAdornment(
    AdornmentChangeReason changeReason,
    ITextViewLine viewLine,
    TagSnapshotRange<DiffEditorLinesCollapsedTag> tagSnapshotRange,
    TextBounds currentBounds)
  {
    // A null range throws at once, before any adornment is added.
    if (tagSnapshotRange == null)
      throw new ArgumentNullException("tagSnapshotRange");
    int x = currentBounds.X;
    int y = currentBounds.Y;
    int width = currentBounds.Width;
    int height = currentBounds.Height;
    if (this.View is IPrinterView)
    {
      // The tag itself is stored as the adornment tag so DrawTextCallback can read its Text and
      // Baseline.
      this.AdornmentLayer.AddAdornment(changeReason, new DrawAdornmentCallback(this.DrawTextCallback), new Rectangle(x, y, width, height), (object) tagSnapshotRange.Tag, viewLine, tagSnapshotRange.SnapshotRange, TextRangeTrackingModes.Default, (Action<IAdornment>) null);
    }
    else
    {
      CollapsedRegionAdornment visualElement = new CollapsedRegionAdornment(tagSnapshotRange);
      visualElement.MinimizedWidth = width;
      visualElement.MinimizedHeight = height;
      visualElement.Content = (object) tagSnapshotRange.Tag.Text;
      visualElement.FontSize = this.View.DefaultFontSize;
      // Offset that lines the tag text up with the line baseline, rounded away from zero; a
      // difference of 2.5 becomes 3.
      visualElement.FontBaseline = (int) Math.Round((double) (viewLine.Baseline - tagSnapshotRange.Tag.Baseline), MidpointRounding.AwayFromZero);
      visualElement.FontFamilyName = this.View.DefaultFontFamilyName;
      IHighlightingStyleRegistry registry = this.View.HighlightingStyleRegistry;
      // The registry may be null, in which case the element keeps its default foreground.
      IHighlightingStyle hs = registry != null ? registry[SyntaxEditorStandardIdentifiers.CollapsedText] : (IHighlightingStyle) null;
      if (hs != null && hs.Foreground.HasValue)
        visualElement.Foreground = hs.Foreground;
      // Here the adornment is keyed by Tag.Key rather than by the tag, then arranged in the same
      // bounds.
      this.AdornmentLayer.AddAdornment(changeReason, (IUIElement) visualElement, new Point(x, y), (object) tagSnapshotRange.Tag.Key, (Action<IAdornment>) null);
      visualElement.Arrange(new Rectangle(x, y, width, height));
    }
  }

  private void DrawTextCallback(TextViewDrawContext context, IAdornment adornment)
  {
    DiffEditorLinesCollapsedTag tag = adornment.Tag as DiffEditorLinesCollapsedTag;
    ITextView view = this.View;
    Rectangle bounds = context.TextAreaBounds;
    Point location = adornment.Location;
    // Moves the adornment location into drawing coordinates: text area origin plus location minus
    // horizontal scroll; with bounds.X 40, location.X 100 and scroll 30, x is 110.
    int x = bounds.X + location.X - view.ScrollState.HorizontalAmount;
    location = adornment.Location;
    int y = bounds.Y + location.Y;
    Rectangle area = new Rectangle(new Point(x, y), adornment.Size);
    // Skips drawing when the area lies outside the clip.
    if (!context.ClipBounds.IntersectsWith(area))
      return;
    IHighlightingStyleRegistry registry = this.View.HighlightingStyleRegistry;
    IHighlightingStyle hs = registry != null ? registry[SyntaxEditorStandardIdentifiers.CollapsedText] : (IHighlightingStyle) null;
    // Gray is used unless the style gives a foreground.
    Color foreground = Color.Gray;
    if (hs != null && hs.Foreground.HasValue)
      foreground = hs.Foreground.Value;
    context.DrawRoundedRectangle(area, 2f, foreground, LineKind.Solid, 1f);
    string str = tag != null ? tag.Text : (string) null;
    if (string.IsNullOrEmpty(str))
      return;
    // A float.MaxValue width keeps the text on one layout line, and only Lines[0] is drawn.
    using (ITextLayout textLayout = context.Canvas.CreateTextLayout(tag.Text, float.MaxValue, this.View.DefaultFontFamilyName, this.View.DefaultFontSize, foreground))
    {
      // Shifts the text down by the same rounded baseline difference used in AddAdornment.
      int num = (int) Math.Round((double) (adornment.ViewLine.Baseline - tag.Baseline), MidpointRounding.AwayFromZero);
      area.Y += num;
      context.DrawText(area.Location, textLayout.Lines[0]);
    }
  }

  public static CollapseElision Create(ITextView view) => new CollapseElision(view);

  protected override void OnClosed()
  {
    this.AdornmentLayer.RemoveAllAdornments(AdornmentChangeReason.ManagerClosed);
    base.OnClosed();
  }
}
