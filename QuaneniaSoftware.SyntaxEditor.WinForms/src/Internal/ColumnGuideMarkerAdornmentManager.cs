/*
 * Draws vertical column-guide lines over the text area. Each time the draw callback runs, it
 * refreshes IsActive from the editor's settings, or from print settings in a printer view. For
 * each guide it then computes an x position from a character count times the default character
 * width or from an absolute offset, shifted by the viewport, the padding and the horizontal
 * scroll. A change in IsActive re-renders the view. Layout events refresh the active state, and
 * closing unsubscribes and removes the stored adornment.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using QuaneniaSoftware.Products.Logging;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments.Implementation;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;

namespace QuaneniaSoftware.Internal;

internal partial class ColumnGuideMarkerAdornmentManager : AdornmentManagerBase<ITextView>
{
  /// <summary>
  /// Removed from the layer on close when it is set.
  /// </summary>
  private IAdornment _previousAdornment;
  private readonly QuaneniaSoftware.Products.Logging.Logger _logger;

  private void DrawColumnGuides(
    TextViewDrawContext context,
    IAdornment adornment)
  {
    // Refreshed on every draw so the guides follow the current editor or print settings.
    this.UpdateIsActiveState();
    ITextView view = base.View;
    IColumnGuideCollection columnGuides = view.SyntaxEditor.ColumnGuides;
    if (!this.IsActive || columnGuides == null)
      return;
    if (columnGuides.Count <= 0)
      return;
    // With divisor 1, left is simply the viewport X minus 1.
    int divisor = 1;
    int desiredCharacterWidth = view.DefaultCharacterWidth;
    Rectangle bounds = context.Bounds;
    Rectangle viewportBounds = view.TextAreaViewportBounds;
    int left = (viewportBounds.X - 1) / divisor;
    foreach (IColumnGuide columnGuide in columnGuides)
    {
      double offset;
      switch (columnGuide.Placement)
      {
        case ColumnGuidePlacement.Character:
          int characterCount = columnGuide.PlacementValue;
          // With a character width of 8, a value of 80 gives an offset of 640.
          offset = desiredCharacterWidth * characterCount;
          break;
        case ColumnGuidePlacement.Absolute:
          offset = columnGuide.PlacementValue;
          break;
        default:
          // Any other placement throws while drawing.
          throw new NotImplementedException(string.Format("Unsupported column guide placement '{0}'.", (object) columnGuide.Placement));
      }
      Padding textAreaPadding = view.TextAreaPadding;
      // With viewport X 51 (left 50), padding 4, offset 640 and scroll 100, x is 594.
      int x = (int) (left + textAreaPadding.Left + offset - view.ScrollState.HorizontalAmount);
      Point start = new Point(x, bounds.Top);
      Point end = new Point(start.X, start.Y + bounds.Height);
      Color? guideColor = columnGuide.Color;
      // A guide without its own color uses the context's ColumnGuidesBackground color.
      Color color = guideColor.HasValue ? guideColor.GetValueOrDefault() : TextViewDrawContext.GetColor(context.ColumnGuidesBackground).Value;
      context.DrawLine(start, end, color, columnGuide.LineKind, (float) columnGuide.Thickness);
    }
  }

  private void OnTextAreaLayout(object sender, TextViewTextAreaLayoutEventArgs e) => this.UpdateIsActiveState();

  private void UpdateIsActiveState()
  {
    IPrinterView view = base.View as IPrinterView;
    // Printer views use the print settings' flag; other views use the editor's.
    this.IsActive = view == null ? base.View.SyntaxEditor.AreColumnGuidesVisible : view.SyntaxEditor.PrintSettings.AreColumnGuidesVisible;
  }

  /// <summary>
  /// The new manager is created and its reference is discarded.
  /// </summary>
  public static void Attach(ITextView textView) => new ColumnGuideMarkerAdornmentManager(textView);

  protected override void OnClosed()
  {
    base.View.TextAreaLayout -= new EventHandler<TextViewTextAreaLayoutEventArgs>(this.OnTextAreaLayout);
    if (this._previousAdornment != null)
    {
      base.AdornmentLayer.RemoveAdornment(AdornmentChangeReason.ManagerClosed, this._previousAdornment);
      this._previousAdornment = (IAdornment) null;
    }
    base.OnClosed();
  }

  /// <summary>
  /// A repaint lets the guides appear or disappear.
  /// </summary>
  protected override void OnIsActiveChanged() => base.View.InvalidateRender();
}
