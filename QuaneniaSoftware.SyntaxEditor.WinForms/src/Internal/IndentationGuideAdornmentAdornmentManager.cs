/*
 * Draws vertical indentation guides for the visible lines of a text view. On each text-area
 * layout, OnEditorViewTextAreaLayout refreshes IsActive and drops stale entries from
 * _indentationGuideIndentAmounts. It then fills the cache for every visible line that has no
 * entry. A line with content stores its own IndentAmount. A line of only whitespace stores the
 * bitwise complement of an indent borrowed from an earlier line through
 * GetIndentAmountFromPreviousVisibleRowIfPossible, so a negative value marks a blank line.
 * OnDrawIndentationGuides reads only this cache at render time, so a layout pass must fill the
 * cache before guides can appear.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments.Implementation;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;
using QuaneniaSoftware.Text;
using System.Diagnostics.CodeAnalysis;

namespace QuaneniaSoftware.Internal
{
  ///////////////////////////////////////////////////////////////////////////////
  internal partial class IndentationGuideAdornmentAdornmentManager : AdornmentManagerBase<ITextView>
  {
    
    /// <summary>
    /// OnClosed removes this adornment from the layer when it is set.
    /// </summary>
    private IAdornment _adornment;
    /// <summary>
    /// A negative value is the complement of a borrowed indent. For example, a blank line that
    /// borrows 8 is stored as -9, and even a borrowed 0 is stored as -1.
    /// </summary>
    private Dictionary<ITextViewLine, int> _indentationGuideIndentAmounts;
    
    ///////////////////////////////////////////////////////////////////////////////
    private int GetIndentAmountFromPreviousVisibleRowIfPossible(ITextViewLine viewLine, Lazy<ITextBufferReader> originalBufferReader, ref ITextBufferReader bufferReader)
    {
      // The result only grows through Math.Max. It stays 0 when there is no view, no visible lines
      // or no usable earlier line.
      int previousLineIndentAmount = 0;
      ITextView view = this.View;
      if (view != null)
      {
        ITextViewLineCollection viewLines = view.VisibleViewLines;
        if ((viewLines != null) && (viewLines.Count > 0))
        {
          //Find the previous visible line with an indent amount
            int index = viewLines.IndexOf(viewLine);
            // previousViewLine outlives each search, because the final character scan starts from
            // wherever the earlier searches left it.
            bool foundPreviousLineIndentAmount = false;
            ITextViewLine previousViewLine = null;
          // The loop walks upward from the line just above viewLine and stops at the first visible
          // line that already has a cached amount.
          for (int i = index; i > 0;)
          {
            previousViewLine = viewLines[--i];
            if ((previousViewLine != null) && this._indentationGuideIndentAmounts.TryGetValue(previousViewLine, out int indentAmount))
            {
              // A blank line's complemented entry is turned back into its amount, so ~(-9) becomes
              // 8.
              if (indentAmount < 0)
                indentAmount = ~indentAmount;

              foundPreviousLineIndentAmount = true;
              previousLineIndentAmount = Math.Max(previousLineIndentAmount, indentAmount);
              break;
            }
          }

          //If not found, search backwards
          if (!foundPreviousLineIndentAmount)
          {
            // This fallback starts just above the first visible line, because no visible line
            // above viewLine had a cached amount.
            previousViewLine = viewLines[0];
            if (previousViewLine != null)
            {
              int tries = 0;
              previousViewLine = previousViewLine.PreviousLine;

              //Find the first non-empty line that is prior to the current view lines
              while (previousViewLine != null)
              {
                  // A line counts as having content when its pure indent is less than its
                  // character count, which is the same test the layout pass uses. The cast
                  // requires the concrete TextViewLine type.
                  if (((TextViewLine)previousViewLine).GetPureIndentAmount(originalBufferReader, ref bufferReader) < previousViewLine.CharacterCount)
                  {
                    foundPreviousLineIndentAmount = true;
                    previousLineIndentAmount = Math.Max(previousLineIndentAmount, previousViewLine.IndentAmount);
                    break;
                  }
                  else if (previousViewLine.IsFirstLine)
                    break;

                // The check comes after a line has been tested, so at most 27 lines above the view
                // are examined.
                if (tries++ > 25)
                  break;
                previousViewLine = previousViewLine.PreviousLine;
              }
            }
          }

          //If we found a line at all, search backwards through the characters to account for multiline constructs that are indented (i.e. multiline XML tags)
          if (!foundPreviousLineIndentAmount && (previousViewLine != null))
          {
            // This runs only when a line was reached without finding content, for example when the
            // walk stopped at the document's first line or at the cap.
            int tries = 0;
            // The reader starts at the beginning of that line and moves backwards into the text
            // before it.
            ITextSnapshotReader previousViewLineSnapshotReader = previousViewLine.SnapshotRange.Snapshot.GetReader(previousViewLine.StartOffset);
            while (!previousViewLineSnapshotReader.IsAtSnapshotStart)
            {
              //If we read some non-whitespace, then quit here
              char c = previousViewLineSnapshotReader.ReadCharacterReverse();
              // Only tab, newline and space are skipped. Once more than 10000 of them have been
              // read, the loop falls through and uses the current line anyway.
              if ((c == '\t') || (c == '\n') || (c == ' '))
              {
                if (tries++ <= 10000)
                  continue;
              }

              // SnapshotLine is the line that holds the character just read, so an indented line
              // that continues onto later lines gives its indent.
              previousLineIndentAmount = Math.Max(previousLineIndentAmount, previousViewLineSnapshotReader.SnapshotLine.IndentAmount);
              break;
            }
          }
        }
      }

      return previousLineIndentAmount;
    }
    
    ///////////////////////////////////////////////////////////////////////////////
    private void OnDrawIndentationGuides(TextViewDrawContext context, IAdornment adornment)
    {
      ITextView view = this.View;
      // Drawing is skipped while inactive, so a cache left over from earlier layout passes is not
      // used.
      if (!this.IsActive || (view.VisibleViewLines == null))
        return;

      Rectangle contentRectangle = context.TextAreaBounds;

      // Guide spacing is tabSize columns of the default space width, so indents are treated as
      // column counts.
      int tabSize = view.SyntaxEditor.Document.TabSize;
      int spaceWidth = view.DefaultSpaceWidth;

      foreach (ITextViewLine viewLine in view.VisibleViewLines)
      {
        //Get the indent amount
        if (!this._indentationGuideIndentAmounts.TryGetValue(viewLine, out int indentAmount))
          continue;
        if (indentAmount < 0)
          indentAmount = ~indentAmount;
        // An indent under one tab stop gets no guide.
        if (indentAmount < tabSize)
          continue;

        //Determine how many guides to draw
        int guideCount = indentAmount / tabSize - (indentAmount % tabSize == 0 ? 1 : 0);
        // With tabSize 4, an indent of 10 gives 2 guides, at columns 4 and 8. An indent of 8 gives
        // 1 guide, so no guide falls where the text starts, but a blank line with indent 8 gets
        // its second guide back.
        if ((indentAmount % tabSize == 0) && viewLine.IsPureWhitespace)
          guideCount++;

        for (int k = 1; k <= guideCount; k++)
        {
          Rectangle viewLineTextBounds = viewLine.TextBounds;
          // The k-th guide sits k tab stops to the right of the line's text start, shifted left by
          // the horizontal scroll.
          int x = viewLineTextBounds.X + (k * spaceWidth * tabSize) - view.ScrollState.HorizontalAmount;
          // Each guide is one pixel wide, spans the line's full height and is snapped to whole
          // pixels.
          Rectangle bounds = DrawingHelper.SnapToPixels(new Rectangle(contentRectangle.X + x, contentRectangle.Y + viewLine.Bounds.Y, 1, viewLine.Bounds.Height));

          //Draw indentation guide
          context.FillRectangle(bounds, context.IndentationGuidesBackground);
        }
      }
    }

    ///////////////////////////////////////////////////////////////////////////////
    private void OnEditorViewTextAreaLayout(object sender, TextViewTextAreaLayoutEventArgs e)
    {
      //Set visualization properties
      this.UpdateVisualizationProperties();

      if (this.IsActive)
      {
        int tabSize=this.View.SyntaxEditor.Document.TabSize;

        // With an empty cache there is nothing stale, so this pruning is skipped.
        if (this._indentationGuideIndentAmounts.Count > 0)
        {
          //Get the start position of the editor contents changed - start from there
          TextPosition startPosition = new TextPosition(int.MaxValue, int.MaxValue, false);
          // startPosition ends at the earliest start of any removed or changed line, because
          // TextPosition.First keeps the earlier position.
          foreach (ITextViewLine viewLine in e.RemovedViewLines)
          {
            startPosition = TextPosition.First(startPosition, viewLine.StartPosition);
            this._indentationGuideIndentAmounts.Remove(viewLine);
          }
          // Added or updated lines are dropped so that the fill loop below computes them again.
          foreach (ITextViewLine viewLine in e.AddedOrUpdatedViewLines)
          {
            startPosition = TextPosition.First(startPosition, viewLine.StartPosition);
            this._indentationGuideIndentAmounts.Remove(viewLine);
          }

          if (this._indentationGuideIndentAmounts.Count > 0)
          {
            // Blank lines after the change lose their entries, since they may have borrowed an
            // indent from a changed line. Lines with content keep theirs.
            foreach (TextViewLine viewLine in e.View.VisibleViewLines)
            {
              if ((viewLine.StartPosition > startPosition) && (this._indentationGuideIndentAmounts.TryGetValue(viewLine, out int indentAmount)))
              {
                if (indentAmount < 0)
                  this._indentationGuideIndentAmounts.Remove(viewLine);
              }
            }
          }
        }

        //Calculate the indentIndex's for each ViewLine
        var originalBufferReader = new Lazy<ITextBufferReader>(() => this.View.CurrentSnapshot.GetReader(0).BufferReader);
        // One lazily created reader and one shared reader are passed into every call, so they are
        // created at most once per pass.
        ITextBufferReader potentialBufferReader = null;
        foreach (TextViewLine viewLine in e.View.VisibleViewLines)
        {
          if (!this._indentationGuideIndentAmounts.ContainsKey(viewLine))
          {
            // A whitespace-only line takes the complement of an indent borrowed from above.
            if (viewLine.GetPureIndentAmount(originalBufferReader, ref potentialBufferReader) >= viewLine.CharacterCount)
            {
              this._indentationGuideIndentAmounts[viewLine] = ~this.GetIndentAmountFromPreviousVisibleRowIfPossible(viewLine, originalBufferReader, ref potentialBufferReader);
            }
            else if(!this._indentationGuideIndentAmounts.ContainsKey(viewLine))
            {
              // A line with content stores its own indent, which is never negative.
              this._indentationGuideIndentAmounts[viewLine] = viewLine.IndentAmount;
            }
          }
        }
      }
      else
      {
        // While inactive the cache is cleared, so reactivation rebuilds it from scratch.
        if(this._indentationGuideIndentAmounts.Count>0)
            this._indentationGuideIndentAmounts.Clear();
      }
    }
    
    ///////////////////////////////////////////////////////////////////////////////
    private void UpdateVisualizationProperties()
    {
      IPrinterView printerView = this.View as IPrinterView;
      // Printer views follow the print settings, and every other view follows the editor's own
      // setting.
      this.IsActive = printerView != null ? printerView.SyntaxEditor.PrintSettings.AreIndentationGuidesVisible : this.View.SyntaxEditor.AreIndentationGuidesVisible;
    }

    ///////////////////////////////////////////////////////////////////////////////
    [SuppressMessage("Microsoft.Usage", "CA1806:DoNotIgnoreMethodResults", MessageId = "QuaneniaSoftware.Windows.Controls.SyntaxEditor.Adornments.Implementation.IndentationGuideAdornmentManager")]
    public static void UpdateView(ITextView view)
    {
      // The instance is not kept, so any effect comes from the constructor alone.
      new IndentationGuideAdornmentAdornmentManager(view);
    }
    
    ///////////////////////////////////////////////////////////////////////////////
    protected override void OnClosed()
    {
        // The handler is unhooked first, so a layout pass cannot refill the cache during close.
        this.View.TextAreaLayout -= this.OnEditorViewTextAreaLayout;

        //Remove adornment
        if (this._adornment != null)
        {
          this.AdornmentLayer.RemoveAdornment(AdornmentChangeReason.ManagerClosed, this._adornment);
          this._adornment = null;
        }

      base.OnClosed();
    }
    
    ///////////////////////////////////////////////////////////////////////////////
    protected override void OnIsActiveChanged()
    {
        // Toggling IsActive only requests a redraw. The cache changes on the next layout pass.
        this.View.InvalidateRender();
    }
  }
}
