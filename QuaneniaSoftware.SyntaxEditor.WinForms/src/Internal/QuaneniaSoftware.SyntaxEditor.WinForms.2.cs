#define CODE_ANALYSIS

namespace QuaneniaSoftware.Internal
{
  #region TextAdornment

  /// <summary>
  /// Provides the painter for line text and visible whitespace characters.
  /// </summary>
  internal partial class TextAdornment : AdornmentBase
  {
    public override void Draw(QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation.TextViewDrawContext context)
    {
      if (context != null)
      {
        var view = context.View;
        if (view != null)
        {
          QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.ITextViewLineCollection lines = view.VisibleViewLines;
          if (lines != null)
          {
            var _xVector = context.TextAreaBounds.X;
            var _yVector = context.TextAreaBounds.Y;

            // The scroll amount is negated so that adding it to an x coordinate shifts content
            // left as the view scrolls right.
            var _horizontalScrollAmount = -view.ScrollState.HorizontalAmount;
            // Whitespace marks are painted before the line text so glyphs draw over them. The
            // whitespace painter takes the scroll amount separately because it needs it for
            // hit-testing as well as positioning.
            if (view.IsWhitespaceVisible)
              PaintVisibleWhitespace(context, _xVector, _horizontalScrollAmount, _yVector, lines);
            // Text positions are already relative to the scrolled content, so the horizontal
            // scroll offset is folded into the x origin here.
            PaintLineText(context, _xVector + _horizontalScrollAmount, _yVector, lines);
          }
        }
      }
    }

    private static void PaintLineText(
      QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation.TextViewDrawContext context,
      int xVector,
      int yVector,
      QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.ITextViewLineCollection lines)
    {
      foreach (var _line in lines)
      {
        var oViewLine = (w2u)_line;
        var _lineRectangle = oViewLine.TextBounds;
        context.DrawText(new System.Drawing.Point(xVector + _lineRectangle.X, yVector + _lineRectangle.Y),
          oViewLine.IZf());
      }
    }

    private static void PaintSpace(
      QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation.TextViewDrawContext context,
      int xVector,
      int yVector,
      int width,
      int height)
    {
      var _multiplier = context.DpiScale;
      var _size = (int)(2 * _multiplier);

      // Below a zoom of 1.25 a small ellipse would blur into the background, so a square is filled
      // instead. Both are 2 pixels scaled by DPI, e.g. 3 pixels at a DPI scale of 1.5.
      if (context.Scale < 1.25)
      {
        // Center a fixed-size square
        context.FillRectangle(new System.Drawing.Rectangle(
          (int)System.Math.Round(xVector + (width - _size) / 2.0, System.MidpointRounding.AwayFromZero), (int)System.Math.Round(yVector + (height - _size) / 2.0, System.MidpointRounding.AwayFromZero),
          _size, _size), context.VisibleWhitespaceForeground);
      }
      else
        // Center a fixed-size dot
        context.FillEllipse(new System.Drawing.Rectangle(
          (int)System.Math.Round(xVector + (width - _size) / 2.0, System.MidpointRounding.AwayFromZero), (int)System.Math.Round(yVector + (height - _size) / 2.0, System.MidpointRounding.AwayFromZero),
          _size, _size), context.VisibleWhitespaceForeground);
    }

    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "width")]
    private static void PaintTab(
      QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation.TextViewDrawContext context,
      int xVector,
      int yVector,
      int width,
      int height)
    {
      // Tab cells narrower than 5 pixels get no mark because the arrow would not fit.
      if (width < 5)
        return;

      var _multiplier = context.DpiScale;
      // The arrow starts one pixel in from the tab's left edge so it does not touch the preceding
      // glyph.
      xVector++;
      var _arrowWidth = (int)(5 * _multiplier);
      var _arrowHeight = (int)(3 * _multiplier);
      var _pen = context.jZp();
      var _cy = yVector + height / 2;
      context.DrawLine(new System.Drawing.Point(xVector, _cy), new System.Drawing.Point(xVector + _arrowWidth - 1, _cy), _pen);
      var _arrowPen = _pen;
      // Both pens are the same object, so this nudge is always zero and the arrowheads meet the
      // shaft's end point exactly.
      var _nudge = (int)((_pen.Width - _arrowPen.Width) / 2.0);
      // The two diagonal strokes run back from the arrow tip, one up and one down by the arrow
      // height, forming the head.
      context.DrawLine(new System.Drawing.Point(xVector + _arrowWidth + _nudge, _cy + _nudge), new System.Drawing.Point(xVector + _arrowWidth - _arrowHeight + _nudge, _cy - _arrowHeight + _nudge), _arrowPen);
      context.DrawLine(new System.Drawing.Point(xVector + _arrowWidth + _nudge, _cy + _nudge), new System.Drawing.Point(xVector + _arrowWidth - _arrowHeight + _nudge, _cy + _arrowHeight + _nudge), _arrowPen);
    }

    private static void PaintVisibleWhitespace(
      QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation.TextViewDrawContext context,
      int xVector,
      int horizontalScrollAmount,
      int yVector,
      QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.ITextViewLineCollection lines)
    {
      var _clipBounds = context.Bounds;
      // A zero-width draw area has nothing visible to hit-test against, so the scan is skipped.
      if (_clipBounds.Width == 0)
        return;

      foreach (var _line in lines)
      {
        var _viewLine = (w2u)_line;
        var _layoutLine = _viewLine.IZf();
        // Hit-testing the left and right edges of the clip area limits the loop to characters that
        // can be visible after horizontal scrolling. A miss (-1) on the left falls back to the
        // line start and on the right to the whole line.
        int _hitOffsetLeft = _layoutLine.HitTest(new System.Drawing.Point(-horizontalScrollAmount, 0));
        var _startIndex = _hitOffsetLeft != -1 ? _hitOffsetLeft - _layoutLine.StartCharacterIndex : 0;
        int _hitOffsetForgivingRight = _layoutLine.HitTest(new System.Drawing.Point(-horizontalScrollAmount + _clipBounds.Width, 0));
        // Max(1, ...) makes sure at least the first character is considered even when the right
        // edge hit-tests onto the line start.
        var _endIndex = System.Math.Max(1, _hitOffsetForgivingRight != -1 ? _hitOffsetForgivingRight - _layoutLine.StartCharacterIndex : _viewLine.CharacterCount);
        var _lineSnapshotRange = _viewLine.SnapshotRange;
        var _reader = _lineSnapshotRange.Snapshot.GetReader(0).BufferReader;
        var _textLength = _reader.Length;

        for (var indexInLine = _startIndex; indexInLine < _endIndex; indexInLine++)
        {
          int _offset = _viewLine.CharacterIndexToOffset(indexInLine);
          // Offsets at or past the end of the snapshot are skipped so the reader is never
          // positioned past its text.
          if (_offset >= _textLength)
            continue;

          _reader.Offset = _offset;

          switch (_reader.Read())
          {
            case '\t':
              {
                var _charBounds = _viewLine.GetCharacterBounds(_offset);
                PaintTab(
                  context,
                  xVector + horizontalScrollAmount + _charBounds.X,
                  yVector + _charBounds.Y,
                  _charBounds.Width,
                  _charBounds.Height);
                break;
              }

            case ' ':
            // Character 160 is the non-breaking space. It gets the same dot or square mark as a
            // regular space.
            case (char)160:
              {
                var _charBounds = _viewLine.GetCharacterBounds(_offset);
                PaintSpace(
                  context,
                  xVector + horizontalScrollAmount + _charBounds.X,
                  yVector + _charBounds.Y,
                  _charBounds.Width,
                  _charBounds.Height);
                break;
              }
          }
        }
      }
    }
  }

  #endregion

  #region AdornmentBase

  internal abstract class AdornmentBase : m2c, QuaneniaSoftware.Text.Utility.IOrderable, QuaneniaSoftware.Text.Utility.IKeyedObject
  {
    #region Constructor

    protected AdornmentBase(string key, System.Collections.Generic.IEnumerable<QuaneniaSoftware.Text.Utility.Ordering> orderings)
    {
      // A key is required, while orderings may be null.
      if (key == null)
        throw new System.ArgumentNullException("key");
      this.Key = key;
      this.Orderings = orderings;
    }

    #endregion

    #region Properties

    public string Key { get; private set; }

    /// <summary>
    /// Gets the sequence of orderings for this instance.
    /// </summary>
    /// <returns>An enumerable sequence of <see cref="QuaneniaSoftware.Text.Utility.Ordering"/> instances.</returns>
    public System.Collections.Generic.IEnumerable<QuaneniaSoftware.Text.Utility.Ordering> Orderings { get; private set; }

    #endregion

    #region Methods

    #region Draw

    /// <summary>
    /// Draws the element to the screen.
    /// </summary>
    /// <param name="context">The <see cref="QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation.TextViewDrawContext"/> that contains draw information.</param>
    public abstract void Draw(QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation.TextViewDrawContext context);

    #endregion

    #region VisualElement

    /// <summary>
    /// Returns the <see cref="QuaneniaSoftware.UI.WinForms.Controls.IUIElement"/> associated with this object.
    /// </summary>
    /// <value>The <see cref="QuaneniaSoftware.UI.WinForms.Controls.IUIElement"/> associated with this object, or null if not applicable.</value>
    public virtual QuaneniaSoftware.UI.WinForms.Controls.IUIElement? VisualElement
    {
      get
      {
        // Plain painters have no UI element. Adornments that host controls override this.
        return null;
      }
    }

    #endregion

    #endregion
  }

  #endregion

  #region OverlayPaneAdornment

  /// <summary>
  /// Provides the host for overlay panes.
  /// </summary>
  internal partial class OverlayPaneAdornment : AdornmentBase
  {
    private gs logicalTreeNode;

    #region Methods

    #region Add

    /// <summary>
    /// Adds the specified <see cref="QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IOverlayPane"/> to the adornment.
    /// </summary>
    /// <param name="overlayPane">The <see cref="QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IOverlayPane"/> to add.</param>
    public void Add(QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IOverlayPane overlayPane)
    {
      var _overlayPaneControl = overlayPane.VisualElement as System.Windows.Forms.Control;
      if (_overlayPaneControl != null)
      {
        // Get the parent syntax editor
        var _syntaxEditor = ((QuaneniaSoftware.UI.WinForms.ILogicalTreeNode)this.logicalTreeNode).FindAncestor(typeof(QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.SyntaxEditor)) as QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.SyntaxEditor;
        // The overlay pane is only attached when the adornment sits under a syntax editor.
        // Otherwise Add does nothing and the pane stays unparented.
        if (_syntaxEditor != null)
        {
          // Establish a logical tree reference between the adornment and overlay pane
          ((QuaneniaSoftware.UI.WinForms.ILogicalTreeNode)this.logicalTreeNode).Children.Add(overlayPane);

          // Add to the child control container
          _syntaxEditor.Controls.Add(_overlayPaneControl);
        }
      }
    }

    #endregion

    #region Remove

    /// <summary>
    /// Removes the specified <see cref="QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IOverlayPane"/> from the adornment.
    /// </summary>
    /// <param name="overlayPane">The <see cref="QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IOverlayPane"/> to remove.</param>
    public void Remove(QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IOverlayPane overlayPane)
    {
      if (!(overlayPane.VisualElement is System.Windows.Forms.Control _overlayPaneControl))
        return;

      var _controlParent = _overlayPaneControl.Parent;
      // A pane whose control was never parented, for instance one Add skipped, is left alone,
      // including its logical tree link.
      if (_controlParent == null)
        return;

      _controlParent.Controls.Remove(_overlayPaneControl);

      // Remove the adornment to content logical tree link
      ((QuaneniaSoftware.UI.WinForms.ILogicalTreeNode)this.logicalTreeNode).Children.Remove(overlayPane);
    }

    #endregion

    /// <summary>
    /// Draws the element to the screen.
    /// </summary>
    /// <param name="context">The <see cref="QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation.TextViewDrawContext"/> that contains draw information.</param>
    public override void Draw(QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation.TextViewDrawContext context)
    {
    }

    #endregion

    #region Properties

    /// <summary>
    /// Returns the <see cref="QuaneniaSoftware.UI.WinForms.Controls.IUIElement"/> associated with this object.
    /// </summary>
    /// <value>The <see cref="QuaneniaSoftware.UI.WinForms.Controls.IUIElement"/> associated with this object, or null if not applicable.</value>
    public override QuaneniaSoftware.UI.WinForms.Controls.IUIElement? VisualElement
    {
      get
      {
        return this.logicalTreeNode;
      }
    }

    #endregion
  }

  #endregion

  #region SelectionAdornment

  /// <summary>
  /// Provides the painter for text selections.
  /// </summary>
  internal partial class SelectionAdornment : AdornmentBase
  {
    private static void PaintBlockSelection(QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation.TextViewDrawContext context, QuaneniaSoftware.Text.ITextPositionRangeCollection selectionRanges, int xVector, int yVector, QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.ITextViewLineCollection lines, bool isSelectionActive)
    {
      var _editorView = context.View as QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IEditorView;
      // Nothing is painted when there are no visible lines, which also keeps lines[0] from being
      // read on an empty collection.
      if (_editorView == null || lines.Count == 0)
        return;

      // Move to the potentially visible selection ranges
      var _selIndex = selectionRanges.BinarySearch(lines[0].StartPosition);
      if (_selIndex < 0)
        _selIndex = ~_selIndex;

      // Paint the visible ranges
      if (_selIndex < selectionRanges.Count)
      {
        var _isMultiSelection = selectionRanges.Count > 1;
        // Every range from the first potentially visible one onward is painted. Ranges below the
        // viewport are not cut off here.
        while (_selIndex < selectionRanges.Count)
        {
          var _selectionRange = selectionRanges[_selIndex++];
          var _selectionRangeNormalized = _selectionRange.NormalizedTextPositionRange;
          // Zero-length ranges are carets only and have no background to paint.
          if (!_selectionRangeNormalized.IsZeroLength)
          {
            var _isBlockSelection = _editorView.Selection.Mode == QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.SelectionModes.Block;
            var _bandSet = t2g.TND(_editorView, _selectionRangeNormalized, _isBlockSelection, _isMultiSelection);
            if (_bandSet != null)
            {
              // An unfocused multi-line editor still shows its selection, but with the inactive
              // brush.
              var _selectionBrush = isSelectionActive ? context.SelectedTextBackground : context.InactiveSelectedTextBackground;
              _bandSet.MNl(context, xVector, yVector, _selectionBrush);
            }
          }
        }
      }
    }

    #region Methods

    #region Draw

    /// <summary>
    /// Draws the element to the screen.
    /// </summary>
    /// <param name="context">The <see cref="QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation.TextViewDrawContext"/> that contains draw information.</param>
    public override void Draw(QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation.TextViewDrawContext context)
    {
      if (context == null)
        return;

      // Only paint for an editor view
      var _editorView = context.View as QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IEditorView;
      if (_editorView == null)
        return;

      // Skip unfocused single-line editors
      var _isSelectionActive = _editorView.ContainsFocus;
      // Single-line editors show no selection at all while unfocused.
      if ((!_isSelectionActive) && (!_editorView.SyntaxEditor.IsMultiLine))
        return;

      // Get other info needed for paint
      QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.ITextViewLineCollection _lines = _editorView.VisibleViewLines;
      if (_lines == null)
        return;

      var _xVector = context.TextAreaBounds.X;
      var _yVector = context.TextAreaBounds.Y;
      var _horizontalScrollAmount = -_editorView.ScrollState.HorizontalAmount;

      PaintBlockSelection(context, _editorView.Selection.Ranges, _xVector + _horizontalScrollAmount, _yVector, _lines, _isSelectionActive);
    }

    #endregion

    #endregion
  }

  #endregion

  #region EngineTextLayout

  /// <summary>
  /// Represents a text layout that is rendered by Windows Forms.
  /// </summary>
  internal class EngineTextLayout : QuaneniaSoftware.UI.WinForms.Controls.Rendering.ITextLayout, System.IDisposable
  {
    private System.Collections.Generic.List<q2d> highlightingSpans;
    private H20 classificationContext;
    private int[] firstNonWhitespaceIndexes;
    private System.Collections.Generic.IList<QuaneniaSoftware.Text.Tagging.TagSnapshotRange<QuaneniaSoftware.Text.Tagging.IIntraLineSpacerTag>> intraLineSpacerTags;
    private QuaneniaSoftware.UI.WinForms.Controls.Rendering.ITextLayout textLayout;

    /// <summary>
    /// Initializes a new instance of the <see cref="EngineTextLayout"/> class.
    /// </summary>
    /// <param name="textClassificationContext">The text classification context.</param>
    /// <param name="textLayout">The wrapped text layout.</param>
    /// <param name="intraLineSpacerTags">The tagged ranges that should have spacers.</param>
    public EngineTextLayout(H20 textClassificationContext, QuaneniaSoftware.UI.WinForms.Controls.Rendering.ITextLayout textLayout, System.Collections.Generic.IList<QuaneniaSoftware.Text.Tagging.TagSnapshotRange<QuaneniaSoftware.Text.Tagging.IIntraLineSpacerTag>> intraLineSpacerTags)
    {
      if (textClassificationContext == null)
        throw new System.ArgumentNullException("textClassificationContext");
      if (textLayout == null)
        throw new System.ArgumentNullException("textLayout");
      this.classificationContext = textClassificationContext;
      this.textLayout = textLayout;
      this.intraLineSpacerTags = intraLineSpacerTags;
    }

    /// <summary>
    /// Adds a highlighting style span for the specified range of characters.
    /// </summary>
    /// <param name="range">The <see cref="QuaneniaSoftware.Text.TextRange"/> containing the range of characters affected.</param>
    /// <param name="highlightingStyle">The highlighting style to assign.</param>
    /// <param name="minWidth">The minimum highlight width, or a null reference if no minimum width requirement exists.</param>
    public void SetHighlightingStyle(QuaneniaSoftware.Text.TextRange range, QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Highlighting.IHighlightingStyle highlightingStyle, double? minWidth)
    {
      var _highlightingSpan = new q2d(range, highlightingStyle, minWidth);
      // The span list is created lazily, so HighlightingSpans stays null until the first style is
      // set.
      if (this.highlightingSpans == null)
        this.highlightingSpans = new System.Collections.Generic.List<q2d>();
      this.highlightingSpans.Add(_highlightingSpan);
    }

    /// <summary>
    /// Gets the highlighting style spans that should be applied.
    /// </summary>
    /// <value>The highlighting spans, or a null reference if none were added.</value>
    public System.Collections.Generic.IList<q2d>? HighlightingSpans
    {
      get
      {
        return this.highlightingSpans;
      }
    }

    #region IDisposable Members

    /// <summary>
    /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
    /// </summary>
    public void Dispose()
    {
      ((System.IDisposable)this.textLayout).Dispose();
    }

    #endregion

    /// <summary>
    /// Returns the character index of the first non-whitespace character on the specified line.
    /// </summary>
    /// <param name="lazyReader">A <see cref="System.Lazy{T}"/> that provides a reader if one is needed.</param>
    /// <param name="reader">A reusable <see cref="QuaneniaSoftware.Text.ITextBufferReader"/> to read characters from the line.</param>
    /// <param name="lineIndex">The index of the line.</param>
    /// <returns>The character index of the first non-whitespace character, or the line's end index if the line holds only whitespace.</returns>
    public int GetFirstNonWhitespaceCharacterIndex(System.Lazy<QuaneniaSoftware.Text.ITextBufferReader> lazyReader, ref QuaneniaSoftware.Text.ITextBufferReader reader, int lineIndex)
    {
      // The cache is sized from the current line count on first use and filled with -1 to mean
      // "not computed yet". It is rebuilt after the text formatter runs again.
      if (this.firstNonWhitespaceIndexes == null)
      {
        this.firstNonWhitespaceIndexes = new int[this.Lines.Count];
        for (var i = this.firstNonWhitespaceIndexes.Length - 1; i >= 0; i--)
          this.firstNonWhitespaceIndexes[i] = -1;
      }

      if ((lineIndex < 0) || (lineIndex >= this.firstNonWhitespaceIndexes.Length))
        throw new System.ArgumentOutOfRangeException("lineIndex");

      if (this.firstNonWhitespaceIndexes[lineIndex] == -1)
      {
        var _lineLayout = this.Lines[lineIndex];
        var _startCharacterIndex = _lineLayout.StartCharacterIndex;
        // The end index excludes the hard line break, so a line "  x\n" at start 10 with 4
        // characters gives 13 and the break is never scanned. Max(0, ...) keeps an empty line with
        // only a break from going below its start index.
        var _unfilteredLastCharacterIndex = _startCharacterIndex + System.Math.Max(0, _lineLayout.CharacterCount - (_lineLayout.HasHardLineBreak ? 1 : 0));

        // Read the line text up to the first non-whitespace character
        var _textProvider = this.TextProvider;
        // Scanning works on source offsets while the cached result is an output character index,
        // so both ends are translated before reading and the result is translated back.
        var _startOffsetInSource = _textProvider.Translate(_startCharacterIndex, QuaneniaSoftware.UI.WinForms.Controls.Rendering.TextProviderTranslateModes.OutputToSource);
        var _unfilteredLastOffsetInSource = _textProvider.Translate(_unfilteredLastCharacterIndex, QuaneniaSoftware.UI.WinForms.Controls.Rendering.TextProviderTranslateModes.OutputToSource);
        // The reader is created only when a line actually needs scanning, then handed back through
        // the ref parameter so later calls for other lines reuse it.
        if (reader == null)
          reader = lazyReader.Value;

        reader.Offset = _startOffsetInSource;

        // The scan only advances past tabs and plain spaces. Non-breaking spaces count as
        // non-whitespace here, unlike in the whitespace painter.
        while (!reader.IsAtEnd && (reader.Offset < _unfilteredLastOffsetInSource))
        {
          switch (reader.Read())
          {
            case '\t':
            case ' ':
              continue;
          }

          // Read() has already advanced past the non-whitespace character, so stepping back one
          // offset points at it before translating to an output index.
          _unfilteredLastOffsetInSource = reader.Offset - 1;
          this.firstNonWhitespaceIndexes[lineIndex] = _textProvider.Translate(_unfilteredLastOffsetInSource, QuaneniaSoftware.UI.WinForms.Controls.Rendering.TextProviderTranslateModes.SourceToOutput);
          break;
        }

        // A line made only of tabs and spaces, or an empty line, leaves the entry at -1 after the
        // scan, so the line's end index is cached instead. The -1 sentinel is never returned.
        if (this.firstNonWhitespaceIndexes[lineIndex] == -1)
          this.firstNonWhitespaceIndexes[lineIndex] = _unfilteredLastCharacterIndex;
      }

      return this.firstNonWhitespaceIndexes[lineIndex];
    }

    /// <summary>
    /// Gets the tagged ranges that should have spacers.
    /// </summary>
    public System.Collections.Generic.IList<QuaneniaSoftware.Text.Tagging.TagSnapshotRange<QuaneniaSoftware.Text.Tagging.IIntraLineSpacerTag>>? IntraLineSpacerTags
    {
      get
      {
        return this.intraLineSpacerTags;
      }
    }

    #region Object Protocol

    /// <summary>
    /// Gets the lines of text in the block of text.
    /// </summary>
    /// <value>The lines in the block of text.</value>
    public System.Collections.Generic.IList<QuaneniaSoftware.UI.WinForms.Controls.Rendering.ITextLayoutLine> Lines
    {
      get
      {
        return this.textLayout.Lines;
      }
    }

    /// <summary>
    /// Runs the text formatter.
    /// </summary>
    /// <param name="formatter">A disposable <see cref="object"/> instance representing the state of the text formatter.</param>
    public void RunTextFormatter(System.IDisposable formatter)
    {
      this.textLayout.RunTextFormatter(formatter);
      this.firstNonWhitespaceIndexes = null;
    }

    /// <summary>
    /// Sets the text snapshot which provides the source text.
    /// </summary>
    /// <param name="textSnapshot">An <see cref="QuaneniaSoftware.Text.ITextSnapshot"/> representing the new source text snapshot.</param>
    public void SetTextSource(QuaneniaSoftware.Text.ITextSnapshot textSnapshot)
    {
      this.classificationContext.ADD(textSnapshot);
    }

    /// <summary>
    /// Sets the font family for the text within the specified range.
    /// </summary>
    /// <param name="offset">The beginning offset of the formatted range.</param>
    /// <param name="length">The length of the formatted range.</param>
    /// <param name="fontFamilyName">The name of the font family to apply.</param>
    public void SetFontFamily(int offset, int length, string? fontFamilyName)
    {
      this.textLayout.SetFontFamily(offset, length, fontFamilyName);
    }

    /// <summary>
    /// Sets the font size for the text within the specified range.
    /// </summary>
    /// <param name="offset">The beginning offset of the formatted range.</param>
    /// <param name="length">The length of the formatted range.</param>
    /// <param name="fontSize">The font size to apply.</param>
    public void SetFontSize(int offset, int length, float fontSize)
    {
      this.textLayout.SetFontSize(offset, length, fontSize);
    }

    /// <summary>
    /// Sets the font style for the text within the specified range.
    /// </summary>
    /// <param name="offset">The beginning offset of the formatted range.</param>
    /// <param name="length">The length of the formatted range.</param>
    /// <param name="fontStyle">The font style to apply.</param>
    public void SetFontStyle(int offset, int length, QuaneniaSoftware.UI.WinForms.Controls.Rendering.FontStyles fontStyle)
    {
      this.textLayout.SetFontStyle(offset, length, fontStyle);
    }

    /// <summary>
    /// Sets the font weight for the text within the specified range.
    /// </summary>
    /// <param name="offset">The beginning offset of the formatted range.</param>
    /// <param name="length">The length of the formatted range.</param>
    /// <param name="fontWeight">The font weight to apply.</param>
    public void SetFontWeight(int offset, int length, QuaneniaSoftware.UI.WinForms.Controls.Rendering.FontWeights fontWeight)
    {
      this.textLayout.SetFontWeight(offset, length, fontWeight);
    }

    /// <summary>
    /// Sets the foreground color for the specified range of characters.
    /// </summary>
    /// <param name="offset">The beginning offset of the formatted range.</param>
    /// <param name="length">The length of the formatted range.</param>
    /// <param name="color">The <see cref="System.Drawing.Color"/> to assign.</param>
    public void SetForeground(int offset, int length, System.Drawing.Color? color)
    {
      this.textLayout.SetForeground(offset, length, color);
    }

    /// <summary>
    /// Sets whether the specified range is formatted with strikethrough.
    /// </summary>
    /// <param name="offset">The beginning offset of the formatted range.</param>
    /// <param name="length">The length of the formatted range.</param>
    /// <param name="value"><b>true</b> to enable strikethrough; otherwise, <b>false</b>.</param>
    public void SetStrikethrough(int offset, int length, bool value)
    {
      this.textLayout.SetStrikethrough(offset, length, value);
    }

    /// <summary>
    /// Sets whether the specified range is formatted with strikethrough.
    /// </summary>
    /// <param name="offset">The beginning offset of the formatted range.</param>
    /// <param name="length">The length of the formatted range.</param>
    /// <param name="value">A value indicating whether strikethrough is to be enabled, and if enabled, the line kind to use.</param>
    /// <param name="color">The line <see cref="System.Drawing.Color"/>.</param>
    /// <param name="weight">A value indicating the weight of the line used to draw strikethroughs.</param>
    public void SetStrikethrough(int offset, int length, QuaneniaSoftware.UI.WinForms.Controls.Rendering.LineKind value, System.Drawing.Color? color, QuaneniaSoftware.UI.WinForms.Controls.Rendering.TextLineWeight weight = default)
    {
      this.textLayout.SetStrikethrough(offset, length, value, color, weight);
    }

    /// <summary>
    /// Sets whether the specified range is formatted with underline.
    /// </summary>
    /// <param name="offset">The beginning offset of the formatted range.</param>
    /// <param name="length">The length of the formatted range.</param>
    /// <param name="value"><b>true</b> to enable underline; otherwise, <b>false</b>.</param>
    public void SetUnderline(int offset, int length, bool value)
    {
      this.textLayout.SetUnderline(offset, length, value);
    }

    /// <summary>
    /// Sets whether the specified range is formatted with underline.
    /// </summary>
    /// <param name="offset">The beginning offset of the formatted range.</param>
    /// <param name="length">The length of the formatted range.</param>
    /// <param name="value">A value indicating whether underline is to be enabled, and if enabled, the line kind to use.</param>
    /// <param name="color">The line <see cref="System.Drawing.Color"/>.</param>
    /// <param name="weight">A value indicating the weight of the line used to draw underlines.</param>
    public void SetUnderline(int offset, int length, QuaneniaSoftware.UI.WinForms.Controls.Rendering.LineKind value, System.Drawing.Color? color, QuaneniaSoftware.UI.WinForms.Controls.Rendering.TextLineWeight weight = default)
    {
      this.textLayout.SetUnderline(offset, length, value, color, weight);
    }

    /// <summary>
    /// Gets the spacers in the text layout.
    /// </summary>
    /// <value>The spacers in the text layout.</value>
    public System.Collections.Generic.IList<QuaneniaSoftware.UI.WinForms.Controls.Rendering.ITextSpacer> Spacers
    {
      get
      {
        return this.textLayout.Spacers;
      }
    }

    /// <summary>
    /// Gets the width of a single space character in pixels.
    /// </summary>
    /// <value>An <see cref="int"/> representing the width of a single space character in pixels.</value>
    public int SpaceWidth
    {
      get
      {
        return this.textLayout.SpaceWidth;
      }
    }

    /// <summary>
    /// Gets or sets the number of spaces in a tab character.
    /// </summary>
    /// <value>An <see cref="int"/> that represents the number of spaces in a tab character.</value>
    public int TabSize
    {
      get
      {
        return this.textLayout.TabSize;
      }
      set
      {
        this.textLayout.TabSize = value;
      }
    }

    /// <summary>
    /// Gets the text provider which contains the source text.
    /// </summary>
    /// <returns>The source text provider.</returns>
    public QuaneniaSoftware.UI.WinForms.Controls.Rendering.ITextProvider TextProvider
    {
      get
      {
        return this.textLayout.TextProvider;
      }
    }

    /// <summary>
    /// Updates the text starting at the specified offset.
    /// </summary>
    /// <param name="offset">The offset at which text has changed.</param>
    public void UpdateText(int offset)
    {
      // The classification context is updated first, then each highlight span is given the changed
      // offset.
      this.classificationContext.yDZ(offset);
      if (this.highlightingSpans != null)
      {
        using var _enumerator = this.highlightingSpans.GetEnumerator();
        while (_enumerator.MoveNext())
        {
          var _highlightingSpan = _enumerator.Current;
          _highlightingSpan.ODh(offset);
        }
      }
    }

    /// <summary>
    /// Gets or sets the text wrapping mode.
    /// </summary>
    /// <value>A value that indicates how text is wrapped.</value>
    public QuaneniaSoftware.UI.WinForms.Controls.Rendering.TextLayoutWrapping TextWrapping
    {
      get
      {
        return this.textLayout.TextWrapping;
      }
      set
      {
        this.textLayout.TextWrapping = value;
      }
    }

    /// <summary>
    /// Gets a list of readonly text ranges that should not have explicit formatting.
    /// </summary>
    /// <returns>A list of the readonly <see cref="QuaneniaSoftware.Text.TextRange"/> instances.</returns>
    public System.Collections.Generic.IList<QuaneniaSoftware.Text.TextRange> ReadOnlyRanges
    {
      get
      {
        return this.classificationContext.VDK();
      }
    }

    /// <summary>
    /// Gets or sets the wrapped line indent amount in pixels.
    /// </summary>
    /// <value>An <see cref="int"/> that represents the wrapped line indent amount in pixels.</value>
    public int WrappedLineIndentAmount
    {
      get
      {
        return this.textLayout.WrappedLineIndentAmount;
      }
      set
      {
        this.textLayout.WrappedLineIndentAmount = value;
      }
    }

    #endregion
  }

  #endregion
}
