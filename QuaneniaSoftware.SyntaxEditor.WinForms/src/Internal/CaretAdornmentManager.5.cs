/*
 * Draws one caret rectangle for each selection range whose end position falls on a visible view
 * line, reusing a pool of adornments on the adornment layer. Invalidate chooses the ranges, either
 * one override position or the view's selection ranges, and resets the primary index.
 * UpdateAdornments then walks the view lines and the ranges together, placing one pooled adornment
 * per caret, trims the unused pool entries and reapplies opacities. Opacity depends on
 * IsCaretVisible and overwrite mode, and the primary caret is drawn stronger than the others.
 * Closing unsubscribes from layout events and removes every pooled adornment.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.UI.WinForms.Controls;
using QuaneniaSoftware.UI.WinForms.Controls.Primitives;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments.Implementation;

namespace QuaneniaSoftware.Internal;

internal partial class CaretAdornmentManager : AdornmentManagerBase<IEditorView>
{
  /// <summary>
  /// Created lazily and indexed in on-screen caret order; entries past the last index used by an
  /// update are removed at the end of that update.
  /// </summary>
  private List<IAdornment> _adornmentPool;
  private bool _isCaretVisible;
  /// <summary>
  /// Pool index of the caret for the primary range, or -1 when that range has no visible caret.
  /// </summary>
  private int _primaryIndex;

  /// <summary>
  /// Returns the pooled adornment at index, creating one when index equals the pool count;
  /// UpdateAdornments asks for indexes counting up from 0, so a single add is enough.
  /// </summary>
  private IAdornment GetCaretAdornment(CaretRenderer caretRenderer, int index)
  {
    if (this._adornmentPool == null)
      this._adornmentPool = new List<IAdornment>();
    if (index >= this._adornmentPool.Count)
    {
      // A new element starts with the renderer's current color and opacity.
      UIElement visualElement = CaretAdornmentManager.CreateCaretElement(this.View, caretRenderer.GetCaretColor(), this.GetOpacity(caretRenderer));
      IAdornment adornment = this.AdornmentLayer.AddAdornment(AdornmentChangeReason.Other, (IUIElement) visualElement, new Point(0, 0), (object) this, (Action<IAdornment>) null);
      this._adornmentPool.Add(adornment);
    }
    // Math.Min clamps any index past the end to the last entry.
    return this._adornmentPool[Math.Min(this._adornmentPool.Count - 1, index)];
  }

  private double GetOpacity(CaretRenderer caretRenderer)
  {
    if (!this.IsCaretVisible)
      return 0.0;
    // Gives 0.3 in overwrite mode and 1.0 otherwise.
    return !caretRenderer.IsOverwriteModeActive ? 1.0 : 0.3;
  }

  private void OnTextAreaLayout(object sender, TextViewTextAreaLayoutEventArgs e) => this.Invalidate();

  private void RemovePoolAdornments(int index)
  {
    if (this._adornmentPool == null)
      return;
    if (index >= this._adornmentPool.Count)
      return;
    // Removes from the layer from the end back to index, then drops those entries in one
    // RemoveRange; with Count 5 and index 2, entries 4, 3 and 2 go.
    for (int i = this._adornmentPool.Count - 1; i >= index; --i)
      this.AdornmentLayer.RemoveAdornment(AdornmentChangeReason.Other, this._adornmentPool[i]);
    this._adornmentPool.RemoveRange(index, this._adornmentPool.Count - index);
  }

  private void UpdateOpacities(CaretRenderer caretRenderer)
  {
    if (this._adornmentPool == null || this._adornmentPool.Count <= 0)
      return;
    double opacity = this.GetOpacity(caretRenderer);
    for (int i = this._adornmentPool.Count - 1; i >= 0; --i)
    {
      CaretAdornmentManager.CaretElement element = this._adornmentPool[i].VisualElement as CaretAdornmentManager.CaretElement;
      if (element != null)
        element.CaretOpacity = (i == this._primaryIndex ? 1.0 : 0.4) * opacity;
    }
  }

  private void UpdateAdornments(ITextPositionRangeCollection ranges, ITextViewLineCollection viewLines)
  {
    int adornmentIndex = 0;
    if (viewLines.Count > 0)
    {
      // A negative result is bitwise-complemented into an insertion index, as with
      // List.BinarySearch, so the walk starts at the first range that can reach the visible lines.
      int rangeIndex = ranges.BinarySearch(viewLines[0].StartPosition);
      if (rangeIndex < 0)
        rangeIndex = ~rangeIndex;
      if (rangeIndex < ranges.Count)
      {
        // Each caret is drawn at its range's end position.
        TextPosition caretPosition = ranges[rangeIndex].EndPosition;
        CaretRenderer caretRenderer = this.View.SyntaxEditor.GetCaretRenderer();
        foreach (ITextViewLine viewLine in viewLines)
        {
          TextPosition lineStart = viewLine.StartPosition;
          TextPosition lineMax = viewLine.MaxPosition;
          while (rangeIndex < ranges.Count)
          {
            if (caretPosition >= lineStart && caretPosition <= lineMax)
            {
              // A far-affinity position at the end of a soft-wrapped line (no hard break, not the
              // last line) belongs to the next view line, so the loop leaves without advancing
              // rangeIndex and the same range is tested against the next line.
              if (caretPosition.HasFarAffinity && caretPosition == lineMax && !viewLine.HasHardLineBreak && !viewLine.IsLastLine)
                break;
              Rectangle caretBounds = caretRenderer.GetCaretBounds(viewLine, caretPosition);
              if (rangeIndex == ranges.PrimaryIndex)
                this._primaryIndex = adornmentIndex;
              IAdornment adornment = this.GetCaretAdornment(caretRenderer, adornmentIndex++);
              // Caret bounds are relative to the line, so the line's TextBounds.Y is added.
              adornment.Location = new Point(caretBounds.X, viewLine.TextBounds.Y + caretBounds.Y);
              CaretAdornmentManager.CaretElement element = adornment.VisualElement as CaretAdornmentManager.CaretElement;
              if (element != null)
              {
                element.CaretWidth = caretBounds.Width;
                element.CaretHeight = caretBounds.Height;
              }
            }
            // This range lies past the line, so move on to the next line and keep the same range.
            if (caretPosition > lineMax)
              break;
            if (++rangeIndex >= ranges.Count)
              break;
            caretPosition = ranges[rangeIndex].EndPosition;
          }
          // Every range is used up, so the remaining lines cannot hold a caret.
          if (rangeIndex >= ranges.Count)
            break;
        }
      }
    }
    // Drops the pool entries not used this time; if 3 carets were placed and the pool held 5, two
    // are removed.
    this.RemovePoolAdornments(adornmentIndex);
    // Runs after placement because _primaryIndex may now point at a different pool entry.
    this.UpdateOpacities(this.View.SyntaxEditor.GetCaretRenderer());
  }

  public static CaretAdornmentManager Create(IEditorView view) => new CaretAdornmentManager(view);

  public bool IsCaretVisible
  {
    get => this._isCaretVisible;
    private set
    {
      if (this._isCaretVisible == value)
        return;
      this._isCaretVisible = value;
      // Only a real change reaches here, so repeated calls with the same value do no work.
      this.UpdateOpacities(this.View.SyntaxEditor.GetCaretRenderer());
    }
  }

  protected override void OnClosed()
  {
    this.View.TextAreaLayout -= new EventHandler<TextViewTextAreaLayoutEventArgs>(this.OnTextAreaLayout);
    this.RemovePoolAdornments(0);
    base.OnClosed();
  }

  public void UpdateCaretColor()
  {
    if (this._adornmentPool == null || this._adornmentPool.Count <= 0)
      return;
    CaretRenderer caretRenderer = this.View.SyntaxEditor.GetCaretRenderer();
    this.UpdateOpacities(caretRenderer);
    Color caretColor = caretRenderer.GetCaretColor();
    foreach (IAdornment adornment in this._adornmentPool)
    {
      CaretAdornmentManager.CaretElement element = adornment.VisualElement as CaretAdornmentManager.CaretElement;
      // Assigns only when the color differs.
      if (element != null && element.CaretColor != caretColor)
        element.CaretColor = caretColor;
    }
  }

  public void Invalidate()
  {
    IEditorView view = this.View;
    if (view == null)
      return;
    ITextViewLineCollection viewLines = view.VisibleViewLines;
    if (viewLines == null)
      return;
    // With an override position, only one caret is drawn there, wrapped in a one-range collection
    // whose primary index is 0; otherwise every selection range gets a caret.
    TextPosition? positionOverride = view.SyntaxEditor.GetCaretRenderer().GetCaretPositionOverride(view);
    ITextPositionRangeCollection ranges = positionOverride.HasValue
      ? TextPositionRange.CreateCollection((IEnumerable<TextPositionRange>) new TextPositionRange[] { new TextPositionRange(positionOverride.Value) }, 0)
      : view.Selection.Ranges;
    // Reset so that, if the primary range is off screen, no caret keeps the full primary opacity.
    this._primaryIndex = -1;
    this.UpdateAdornments(ranges, viewLines);
  }

  public void UpdateIsActiveState()
  {
    IEditorView view = this.View;
    CaretRenderer caretRenderer = view.SyntaxEditor.GetCaretRenderer();
    bool isCaretVisible;
    if (caretRenderer.IsEnabled())
      isCaretVisible = caretRenderer.HasCaretPositionOverride() ? caretRenderer.GetCaretPositionOverride(view).HasValue : view.IsActive;
    else
      isCaretVisible = false;
    this.IsCaretVisible = isCaretVisible;
  }

  private static UIElement CreateCaretElement(IEditorView view, Color color, double opacity)
  {
    CaretAdornmentManager.CaretElement element = new CaretAdornmentManager.CaretElement();
    element.CaretColor = color;
    element.CaretOpacity = opacity;
    element.EditorView = view;
    return element;
  }

  private class CaretElement : UIElement
  {
    private int _caretHeight;
    private double _caretOpacity;
    private int _caretWidth;
    private Color _caretColor;
    private IEditorView _editorView;

    /// <summary>
    /// Returning false keeps the caret from ever being hit-tested.
    /// </summary>
    public override bool ContainsLocation(Point locationInContainer) => false;

    public Color CaretColor
    {
      get => this._caretColor;
      set => this._caretColor = value;
    }

    public int CaretHeight
    {
      get => this._caretHeight;
      set
      {
        if (this._caretHeight == value)
          return;
        this._caretHeight = value;
        // A size change triggers a new measure, which MeasureOverride answers with CaretWidth and
        // CaretHeight.
        this.InvalidateMeasure();
      }
    }

    protected override Size MeasureOverride(Graphics g, Size proposedSize) => new Size(this.CaretWidth, this.CaretHeight);

    protected override void OnRender(System.Windows.Forms.PaintEventArgs args)
    {
      if (this._caretOpacity == 0.0)
        return;
      if (this._caretOpacity > 0.0)
      {
        bool? useInvertedCaret = this.EditorView?.SyntaxEditor?.UseInvertedCaret;
        // In inverted-caret mode, any opacity above zero inverts the pixels under Bounds instead
        // of filling them.
        if (useInvertedCaret.GetValueOrDefault())
        {
          this.AddPendingGraphicsInversion(this.Bounds);
          return;
        }
      }
      Color color = this.CaretColor;
      if (this._caretOpacity < 1.0)
        color = Color.FromArgb((int) (Math.Max(0.0, Math.Min(1.0, this._caretOpacity)) * 255.0), color);
      using (SolidBrush brush = new SolidBrush(color))
        args.Graphics.FillRectangle((Brush) brush, this.Bounds);
    }

    public double CaretOpacity
    {
      get => this._caretOpacity;
      set
      {
        if (this._caretOpacity == value)
          return;
        this._caretOpacity = value;
        // Repaints whenever the opacity actually changes.
        this.Invalidate();
      }
    }

    public IEditorView EditorView
    {
      get => this._editorView;
      set => this._editorView = value;
    }

    public int CaretWidth
    {
      get => this._caretWidth;
      set
      {
        if (this._caretWidth == value)
          return;
        this._caretWidth = value;
        this.InvalidateMeasure();
      }
    }
  }
}
