using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Tagging;
using QuaneniaSoftware.Text.Tagging.Implementation;
using QuaneniaSoftware.Text.Undo;
using QuaneniaSoftware.Text.Utility;
using QuaneniaSoftware.UI.WinForms.Controls.Rendering;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
namespace QuaneniaSoftware.Internal
{
  /// <summary>
  /// One visual (word-wrapped) segment of a buffer line. Offsets are buffer offsets; character
  /// indices are relative to the renderer's layout line and are translated through the renderer's
  /// text provider. Positions, bounds and whitespace data are cached lazily and cleared by
  /// SetSnapshot, SetHorizontalMargins or Change.
  /// </summary>
  internal class EditorViewLine : ITextViewLine, ITextRangeProvider
  {
    private TextPosition m_endPosition = TextPosition.Empty;
    private TextPosition m_startPosition = TextPosition.Empty;
    private TextPosition m_visibleStartPosition = TextPosition.Empty;
    private Padding m_virtualPadding;
    private int m_wordWrapIndex;
    private ITextView m_view;
    private EditorViewRenderer m_renderer;
    private ITextLayoutLine m_virtualTextLayoutLine;
    private int m_virtualStartCharacterIndex;
    private int m_virtualEndCharacterIndex;
    private int m_yPosition;
    private ITextSnapshot m_virtualSnapshot;
    private Rectangle? m_bounds;
    private int? m_firstNonWhitespaceOffset;
    private int? m_indentAmount;
    private bool? m_isPureWhitespace;
    private TextViewLineVisibility m_lineVisibility;
    private IList<TagSnapshotRange<IIntraLineSpacerTag>> m_intraLineSpacerTags;
    private TextViewLineChange m_lineChange;
    private int m_translationY;

    public EditorViewLine(
      ITextView textView,
      EditorViewRenderer renderer,
      int wordWrapVisualLineIndex)
    {
      Guard.ArgumentNotNull((object) textView, nameof (textView));
      Guard.ArgumentNotNull((object) renderer, nameof (renderer));
      Guard.ArgumentInRange(wordWrapVisualLineIndex, 0, renderer.Lines.Count - 1, nameof (wordWrapVisualLineIndex));
      this.m_view = textView;
      this.m_renderer = renderer;
      this.m_wordWrapIndex = wordWrapVisualLineIndex;
      this.m_virtualTextLayoutLine = renderer.Lines[wordWrapVisualLineIndex];
      this.m_virtualSnapshot = textView.CurrentSnapshot;
      ITextProvider textProvider = renderer.TextProvider;
      this.m_virtualStartCharacterIndex = textProvider.Translate(this.m_virtualTextLayoutLine.StartCharacterIndex, TextProviderTranslateModes.ToTextBuffer);
      // The end index is translated with FromTextBufferToEnd so that it maps to the end of any
      // hidden run at the segment's end rather than to its start; this value includes the line
      // terminator when the segment has a hard break.
      this.m_virtualEndCharacterIndex = textProvider.Translate(this.m_virtualTextLayoutLine.StartCharacterIndex + this.m_virtualTextLayoutLine.CharacterCount, TextProviderTranslateModes.FromTextBufferToEnd);
      // This must run after the offsets are set, because it reads TextRangeIncludingLineTerminator
      // to decide which tags touch this segment.
      this.UpdateIntraLineSpacerTags();
    }

    /// <summary>
    /// Collects spacer tags that add vertical margin to this segment. A top margin applies only
    /// when the tag starts inside the segment, and a bottom margin only when the tag ends inside it
    /// or the segment reaches the snapshot end. When several tags apply, the largest margin wins,
    /// so tags of 4 and 10 pixels give a 10 pixel top margin.
    /// </summary>
    private void UpdateIntraLineSpacerTags()
    {
      IList<TagSnapshotRange<IIntraLineSpacerTag>> intraLineSpacerTags = this.m_renderer.GetIntraLineSpacerTags();
      if (intraLineSpacerTags == null)
        return;
      TextRange convertedTextRange = this.TextRangeIncludingLineTerminator;
      foreach (TagSnapshotRange<IIntraLineSpacerTag> snapshotRange in (IEnumerable<TagSnapshotRange<IIntraLineSpacerTag>>) intraLineSpacerTags)
      {
        // Null entries and entries without a tag are skipped.
        IIntraLineSpacerTag tag = (IIntraLineSpacerTag) snapshotRange?.Tag;
        if (tag != null)
        {
          bool flag = false;
          if (tag.TopMargin > 0 && convertedTextRange.Contains(snapshotRange.SnapshotRange.StartOffset))
          {
            this.m_virtualPadding.Top = Math.Max(this.m_virtualPadding.Top, tag.TopMargin);
            flag = true;
          }
          // The snapshot-length test lets a tag that ends exactly at the document end still add
          // its bottom margin to the last segment, since Contains may exclude that end offset.
          if (tag.BottomMargin > 0 && (convertedTextRange.Contains(snapshotRange.SnapshotRange.EndOffset) || convertedTextRange.EndOffset == snapshotRange.SnapshotRange.Snapshot.Length))
          {
            this.m_virtualPadding.Bottom = Math.Max(this.m_virtualPadding.Bottom, tag.BottomMargin);
            flag = true;
          }
          // Only tags that actually added a margin are kept, so GetIntraLineSpacerTags reports
          // just the tags that affect this segment.
          if (flag)
          {
            if (this.m_intraLineSpacerTags == null)
              this.m_intraLineSpacerTags = (IList<TagSnapshotRange<IIntraLineSpacerTag>>) new List<TagSnapshotRange<IIntraLineSpacerTag>>();
            this.m_intraLineSpacerTags.Add(snapshotRange);
          }
        }
      }
    }

    /// <summary>
    /// Yields linked spacers whose range overlaps this segment, line terminator included. This is a
    /// strict overlap test, so a range that only touches the start or end edge is excluded.
    /// </summary>
    internal IEnumerable<ILinkedSpacer> GetLinkedSpacers()
    {
      IList<ILinkedSpacer> linkedSpacers = this.m_renderer.GetLinkedSpacers();
      if (linkedSpacers == null)
        yield break;
      foreach (ILinkedSpacer linkedSpacer in (IEnumerable<ILinkedSpacer>) linkedSpacers)
      {
        TextRange textRange = linkedSpacer.GetTextRange();
        if (textRange.StartOffset < this.EndOffsetIncludingLineTerminator && textRange.EndOffset > this.StartOffset)
          yield return linkedSpacer;
      }
    }

    internal EditorViewRenderer Renderer => this.m_renderer;

    internal ITextLayoutLine TextLayoutLine => this.m_virtualTextLayoutLine;

    /// <summary>
    /// A new snapshot makes the cached positions stale, so they are emptied and rebuilt on their
    /// next read. The bounds and whitespace caches are left as they are.
    /// </summary>
    internal void SetSnapshot(ITextSnapshot value)
    {
      this.m_virtualSnapshot = value;
      this.m_endPosition = TextPosition.Empty;
      this.m_startPosition = TextPosition.Empty;
      this.m_visibleStartPosition = TextPosition.Empty;
      this.m_renderer.SetSnapshot(value);
    }

    /// <summary>
    /// The margins feed the bounds width, so the cached bounds are dropped and rebuilt on their
    /// next read.
    /// </summary>
    internal void SetHorizontalMargins(int left, int right)
    {
      this.m_bounds = new Rectangle?();
      this.m_virtualPadding.Left = left;
      this.m_virtualPadding.Right = right;
    }

    /// <summary>
    /// Moves the line vertically. TranslationY accumulates the move when asAdjustment is true and
    /// is replaced otherwise. For example, moving from 100 to 130 and then to 150 with adjustments
    /// gives 50, but the second call without adjustment gives 20.
    /// </summary>
    internal void SetYPosition(int value, bool asAdjustment)
    {
      // The delta must be taken before m_yPosition is overwritten below.
      int num = value - this.m_yPosition;
      if (asAdjustment)
        this.m_translationY += num;
      else
        this.m_translationY = num;
      if (this.m_bounds.HasValue)
      {
        Rectangle rectangle = this.m_bounds.Value;
        // When bounds are cached, m_yPosition is updated here too, even for a zero delta.
        rectangle.Y = this.m_yPosition = value;
        this.m_bounds = new Rectangle?(rectangle);
      }
      if (num == 0)
        return;
      this.m_yPosition = value;
    }

    /// <summary>
    /// Moves this segment's buffer range by delta after an edit before it. Only the first wrap
    /// segment moves the renderer's start index, so the shared renderer is shifted once and not
    /// once per segment.
    /// </summary>
    internal void ShiftCharacterIndices(int delta)
    {
      this.m_virtualStartCharacterIndex += delta;
      this.m_virtualEndCharacterIndex += delta;
      if (this.m_wordWrapIndex != 0)
        return;
      this.m_renderer.SetStartCharacterIndex(delta);
    }

    internal int YPosition => this.m_yPosition;

    /// <summary>
    /// Gets the baseline value in pixels of the text layout line.
    /// </summary>
    /// <value>The baseline value in pixels of the text layout line.</value>
    public float Baseline => this.m_virtualTextLayoutLine.Baseline;

    /// <summary>
    /// Gets the bottom margin in pixels.
    /// </summary>
    /// <value>The bottom margin in pixels.</value>
    public int BottomMargin => this.m_virtualPadding.Bottom;

    /// <summary>Gets the bounds of the line.</summary>
    /// <value>The bounds of the line.</value>
    public Rectangle Bounds
    {
      get
      {
        // The width and height include all four margins. The result is cached until the margins,
        // the change state or the Y position cause it to be dropped or updated.
        return !this.m_bounds.HasValue ? (this.m_bounds = new Rectangle?(new Rectangle(0, this.YPosition, this.m_virtualPadding.Left + this.m_virtualTextLayoutLine.Width + this.m_virtualPadding.Right, this.m_virtualPadding.Top + this.m_virtualTextLayoutLine.Height + this.m_virtualPadding.Bottom))).Value : this.m_bounds.Value;
      }
    }

    /// <summary>Gets or sets the type of change for the line.</summary>
    /// <value>A <see cref="T:QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.TextViewLineChange" /> that indicates the type of change for the line.</value>
    public TextViewLineChange Change
    {
      get => this.m_lineChange;
      // Clearing the change also clears the pending Y translation, and any other change drops the
      // cached bounds so they are rebuilt.
      internal set
      {
        this.m_lineChange = value;
        if (value == TextViewLineChange.None)
          this.m_translationY = 0;
        else
          this.m_bounds = new Rectangle?();
      }
    }

    /// <summary>
    /// Gets the count of characters, excluding the line terminator if present.
    /// </summary>
    /// <value>The count of characters, excluding the line terminator if present.</value>
    public int CharacterCount => this.m_virtualTextLayoutLine.CharacterCount - (this.m_virtualTextLayoutLine.HasHardLineBreak ? 1 : 0);

    /// <summary>
    /// Returns the absolute character offset based on a zero-based character index.
    /// </summary>
    /// <param name="index">The zero-based character index.</param>
    /// <returns>The absolute character offset based on a zero-based character index.</returns>
    public int CharacterIndexToOffset(int index) => this.m_renderer.TextProvider.Translate(this.m_virtualTextLayoutLine.StartCharacterIndex + Math.Max(0, Math.Min(this.CharacterCount, index)), TextProviderTranslateModes.ToTextBuffer);

    /// <summary>
    /// Returns a <see cref="T:QuaneniaSoftware.Text.TextPosition" /> instance that represents the specified character index.
    /// </summary>
    /// <param name="index">The character index.</param>
    /// <returns>A <see cref="T:QuaneniaSoftware.Text.TextPosition" /> instance that represents the specified character index.</returns>
    public TextPosition CharacterIndexToPosition(int index)
    {
      TextPosition endPosition = this.EndPosition;
      int num = index - this.CharacterCount;
      return num <= 0 ? this.m_view.OffsetToPosition(this.CharacterIndexToOffset(index)) : new TextPosition(endPosition.Line, endPosition.Character + num, false);
    }

    /// <summary>
    /// Gets the end offset, excluding the line terminator if present.
    /// </summary>
    /// <value>The end offset, excluding the line terminator if present.</value>
    public int EndOffset => this.m_virtualEndCharacterIndex - (this.m_virtualTextLayoutLine.HasHardLineBreak ? 1 : 0);

    /// <summary>
    /// Gets the end offset, including the line terminator if present.
    /// </summary>
    /// <value>The end offset, including the line terminator if present.</value>
    public int EndOffsetIncludingLineTerminator => this.m_virtualEndCharacterIndex;

    /// <summary>Gets the end position of the line in the view data.</summary>
    /// <value>A <see cref="T:QuaneniaSoftware.Text.TextPosition" /> that represents the end position of the line in the view data.</value>
    public TextPosition EndPosition
    {
      get
      {
        if (this.m_endPosition.IsEmpty)
          this.m_endPosition = this.m_virtualSnapshot.OffsetToPosition(this.EndOffset);
        return this.m_endPosition;
      }
    }

    /// <summary>
    /// Gets the end position, including the line terminator if present.
    /// </summary>
    /// <value>A <see cref="T:QuaneniaSoftware.Text.TextPosition" /> that represents the end position , including the line terminator if present.</value>
    public TextPosition EndPositionIncludingLineTerminator
    {
      get
      {
        TextPosition endPosition = this.EndPosition;
        return !this.m_virtualTextLayoutLine.HasHardLineBreak ? endPosition : new TextPosition(endPosition.Line, endPosition.Character + 1, false);
      }
    }

    /// <summary>Determines whether two instances are equal.</summary>
    /// <param name="obj">The object to compare with the current instance.</param>
    /// <returns><b>true</b> if the specified object is equal to the current instance; otherwise, <b>false</b>.</returns>
    public override bool Equals(object obj)
    {
      if (!(obj is EditorViewLine editorViewLine))
        return false;
      return this.m_virtualTextLayoutLine == editorViewLine.m_virtualTextLayoutLine && this.m_wordWrapIndex == editorViewLine.m_wordWrapIndex;
    }

    /// <summary>
    /// Gets the character index of the first non-whitespace character.
    /// </summary>
    /// <value>The character index of the first non-whitespace character.</value>
    public int FirstNonWhitespaceCharacterIndex
    {
      get
      {
        if (!this.m_firstNonWhitespaceOffset.HasValue)
        {
          // The reader is created lazily so that the renderer opens it only when it has to scan
          // the text.
          Lazy<ITextBufferReader> bufferReader = new Lazy<ITextBufferReader>((Func<ITextBufferReader>) (() => this.m_virtualSnapshot.GetReader(0).BufferReader));
          ITextBufferReader reader = (ITextBufferReader) null;
          // The renderer returns a layout-absolute index, so the layout start is subtracted to
          // make it relative to this segment.
          this.m_firstNonWhitespaceOffset = new int?(this.m_renderer.GetFirstNonWhitespaceCharacterIndex(bufferReader, ref reader, this.m_wordWrapIndex) - this.m_virtualTextLayoutLine.StartCharacterIndex);
        }
        return this.m_firstNonWhitespaceOffset.Value;
      }
    }

    /// <summary>
    /// Gets the offset of the first non-whitespace character.
    /// </summary>
    /// <value>The offset of the first non-whitespace character.</value>
    public int FirstNonWhitespaceOffset => this.CharacterIndexToOffset(this.FirstNonWhitespaceCharacterIndex);

    /// <summary>
    /// Returns the bounds for the character at the specified character index.
    /// </summary>
    /// <param name="index">The character index.</param>
    /// <returns>A <see cref="T:QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.TextBounds" /> instance that represents the bounds of the specified character.</returns>
    public TextBounds GetCharacterBounds(int index)
    {
      // The index argument is a buffer offset, not a segment index, because it goes through
      // OffsetToCharacterIndex.
      int characterIndex = this.m_virtualTextLayoutLine.StartCharacterIndex + this.OffsetToCharacterIndex(index);
      ITextBounds characterBounds = this.m_virtualTextLayoutLine.GetCharacterBounds(characterIndex, false);
      TextBounds characterBounds1 = new TextBounds(this.m_virtualPadding.Left + characterBounds.X, this.YPosition + this.m_virtualPadding.Top + characterBounds.Y, characterBounds.Width, characterBounds.Height, characterBounds.IsRightToLeft);
      // For a hidden line the X value still holds, but the Y value is marked invalid.
      if (this.Visibility == TextViewLineVisibility.NotVisible)
        characterBounds1.IsYValid = false;
      return characterBounds1;
    }

    /// <summary>
    /// Returns the bounds for the character at the specified position.
    /// </summary>
    /// <param name="position">A <see cref="T:QuaneniaSoftware.Text.TextPosition" /> that represents the position to query.</param>
    /// <returns>A <see cref="T:QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.TextBounds" /> instance that represents the bounds of the character at the specified position.</returns>
    public TextBounds GetCharacterBounds(TextPosition position)
    {
      // Positions past the end are mapped into virtual space by PositionToCharacterIndex, and the
      // layout is then asked for bounds that include virtual space.
      int characterIndex = this.m_virtualTextLayoutLine.StartCharacterIndex + this.PositionToCharacterIndex(position);
      ITextBounds characterBounds1 = this.m_virtualTextLayoutLine.GetCharacterBounds(characterIndex, true);
      TextBounds characterBounds2 = new TextBounds(this.m_virtualPadding.Left + characterBounds1.X, this.YPosition + this.m_virtualPadding.Top + characterBounds1.Y, characterBounds1.Width, characterBounds1.Height, characterBounds1.IsRightToLeft);
      if (this.Visibility == TextViewLineVisibility.NotVisible)
        characterBounds2.IsYValid = false;
      return characterBounds2;
    }

    /// <summary>
    /// Returns the column index of the character at the specified character index.
    /// </summary>
    /// <param name="index">The character index.</param>
    /// <returns>The column index of the character at the specified character index.</returns>
    public int GetCharacterColumn(int index) => (int) Math.Round(((double) this.GetCharacterBounds(index).X - (double) this.m_virtualPadding.Left) / Math.Max(1.0, (double) this.m_renderer.SpaceWidth));

    /// <summary>
    /// Returns the column index of the character at the specified position.
    /// </summary>
    /// <param name="position">The position of the character.</param>
    /// <returns>The column index of the character at the specified position.</returns>
    public int GetCharacterColumn(TextPosition position)
    {
      // Virtual space beyond the end is added as whole columns, one for each character past
      // EndPosition.
      int characterColumn = this.GetCharacterColumn(this.m_view.PositionToOffset(position));
      if (position > this.EndPosition)
        characterColumn += position.Character - this.EndPosition.Character;
      return characterColumn;
    }

    /// <summary>
    /// Returns the character index of the first non-whitespace character, using the specified readers.
    /// </summary>
    /// <param name="bufferReader">A lazily created text buffer reader.</param>
    /// <param name="reader">The text buffer reader that is in use.</param>
    /// <returns>The character index of the first non-whitespace character.</returns>
    public int GetFirstNonWhitespaceCharacterIndex(Lazy<ITextBufferReader> bufferReader, ref ITextBufferReader reader)
    {
      // This shares the same cache as FirstNonWhitespaceCharacterIndex, so whichever runs first
      // fixes the value.
      if (!this.m_firstNonWhitespaceOffset.HasValue)
        this.m_firstNonWhitespaceOffset = new int?(this.m_renderer.GetFirstNonWhitespaceCharacterIndex(bufferReader, ref reader, this.m_wordWrapIndex) - this.m_virtualTextLayoutLine.StartCharacterIndex);
      return this.m_firstNonWhitespaceOffset.Value;
    }

    /// <summary>Returns a hash code for the current instance.</summary>
    /// <returns>A hash code for the current instance.</returns>
    public override int GetHashCode() => this.m_renderer.GetHashCode() ^ this.m_wordWrapIndex.GetHashCode();

    /// <summary>
    /// Returns all non-null <see cref="T:QuaneniaSoftware.Text.Tagging.IIntraLineSpacerTag" /> objects tagged to the <see cref="T:QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.EditorViewLine" />.
    /// </summary>
    /// <returns>All non-null <see cref="T:QuaneniaSoftware.Text.Tagging.IIntraLineSpacerTag" /> objects tagged to the <see cref="T:QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.EditorViewLine" />.</returns>
    public IEnumerable<TagSnapshotRange<TTag>> GetIntraLineSpacerTags<TTag>(
      ) where TTag : IIntraLineSpacerTag
    {
      if (this.m_intraLineSpacerTags == null)
        yield break;
      foreach (TagSnapshotRange<IIntraLineSpacerTag> snapshotRange in (IEnumerable<TagSnapshotRange<IIntraLineSpacerTag>>) this.m_intraLineSpacerTags)
      {
        if (snapshotRange.Tag is TTag)
          yield return new TagSnapshotRange<TTag>(snapshotRange.SnapshotRange, (TTag) (object) snapshotRange.Tag);
      }
    }

    /// <summary>
    /// Returns the bounds for an intra-text <see cref="T:QuaneniaSoftware.Text.Tagging.IIntraTextSpacerTag" />.
    /// </summary>
    /// <param name="key">The tag object specifying where the element will be inserted.</param>
    /// <returns>A <see cref="T:QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.TextBounds" /> representing the element's bounds.</returns>
    public TextBounds GetIntraTextSpacerBounds(object key)
    {
      Guard.ArgumentNotNull(key, nameof (key));
      IList<ITextSpacer> spacers = this.m_renderer.Spacers;
      if (spacers != null)
      {
        int num = this.m_virtualTextLayoutLine.StartCharacterIndex;
        int num1 = num + this.CharacterCount;
        foreach (ITextSpacer textSpacer in (IEnumerable<ITextSpacer>) spacers)
        {
          if (textSpacer.CharacterIndex >= num && textSpacer.CharacterIndex < num1 && textSpacer.Key is TagSnapshotRange<IIntraTextSpacerTag> snapshotRange && snapshotRange.Tag != null && snapshotRange.Tag.Key == key)
          {
            ITextBounds itextBounds = this.m_virtualTextLayoutLine.GetTextBounds(textSpacer.CharacterIndex, 1, false).FirstOrDefault<ITextBounds>();
            if (itextBounds == null)
              break;
            Rectangle rectangle = itextBounds.Rect;
            rectangle.X += this.m_virtualPadding.Left;
            rectangle.Y = this.YPosition + this.m_virtualPadding.Top;
            return new TextBounds(rectangle, itextBounds.IsRightToLeft);
          }
        }
      }
      return QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.TextBounds.Empty;
    }

    /// <summary>
    /// Returns the <see cref="T:QuaneniaSoftware.Text.Tagging.TagSnapshotRange`1" /> that represents an intra-text <see cref="T:QuaneniaSoftware.Text.Tagging.IIntraTextSpacerTag" /> that exists at the specified offset.
    /// </summary>
    /// <param name="offset">The offset of the intra-text spacer to return.</param>
    /// <returns>The <see cref="T:QuaneniaSoftware.Text.Tagging.TagSnapshotRange`1" /> that represents an intra-text spacer at the specified offset; otherwise, null.</returns>
    public TagSnapshotRange<IIntraTextSpacerTag> GetIntraTextSpacerTag(
      int offset)
    {
      IList<ITextSpacer> spacers = this.m_renderer.Spacers;
      if (spacers != null)
      {
        // The offset is relative to the segment start, not a buffer offset.
        int num = this.m_virtualTextLayoutLine.StartCharacterIndex + offset;
        foreach (ITextSpacer textSpacer in (IEnumerable<ITextSpacer>) spacers)
        {
          if (textSpacer.CharacterIndex == num && textSpacer.Key is TagSnapshotRange<IIntraTextSpacerTag> snapshotRange1 && snapshotRange1.Tag != null)
            return snapshotRange1;
        }
      }
      return (TagSnapshotRange<IIntraTextSpacerTag>) null;
    }

    /// <summary>
    /// Returns all non-null <see cref="T:QuaneniaSoftware.Text.Tagging.IIntraTextSpacerTag" /> objects tagged to the <see cref="T:QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.EditorViewLine" />.
    /// </summary>
    /// <returns>All non-null <see cref="T:QuaneniaSoftware.Text.Tagging.IIntraTextSpacerTag" /> objects tagged to the <see cref="T:QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.EditorViewLine" />.</returns>
    public IEnumerable<TagSnapshotRange<TTag>> GetIntraTextSpacerTags<TTag>(
      ) where TTag : IIntraTextSpacerTag
    {
      IList<ITextSpacer> spacers = this.m_renderer.Spacers;
      if (spacers == null)
        yield break;
      int startIndex = this.m_virtualTextLayoutLine.StartCharacterIndex;
      int endIndex = startIndex + this.CharacterCount;
      foreach (ITextSpacer textSpacer in (IEnumerable<ITextSpacer>) spacers)
      {
        if (textSpacer.CharacterIndex >= startIndex && textSpacer.CharacterIndex < endIndex && textSpacer.Key is TagSnapshotRange<IIntraTextSpacerTag> snapshotRange && snapshotRange.Tag != null && snapshotRange.Tag is TTag)
          yield return new TagSnapshotRange<TTag>(snapshotRange.SnapshotRange, (TTag) (object) snapshotRange.Tag);
      }
    }

    /// <summary>
    /// Returns an enumeration of <see cref="T:QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.TextBounds" /> representing all text bounds that represent the given text range.
    /// </summary>
    /// <param name="textRange">A <see cref="T:QuaneniaSoftware.Text.TextRange" /> to which the returned bounds apply.</param>
    /// <returns>An enumeration of <see cref="T:QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.TextBounds" /> representing all text bounds that represent the given text range.</returns>
    public IEnumerable<TextBounds> GetTextBounds(TextRange textRange)
    {
      int startIndex = this.m_virtualTextLayoutLine.StartCharacterIndex + this.OffsetToCharacterIndex(textRange.FirstOffset);
      int endIndex = !textRange.IsZeroLength ? this.m_virtualTextLayoutLine.StartCharacterIndex + this.OffsetToCharacterIndex(textRange.LastOffset) : startIndex;
      // When the range covers the whole terminator, one more character is added so a selection
      // shows past the end of the line.
      if (this.HasHardLineBreak && textRange.FirstOffset <= this.EndOffset && textRange.LastOffset >= this.EndOffsetIncludingLineTerminator)
        ++endIndex;
      TextBounds? pendingBounds = new TextBounds?();
      foreach (ITextBounds itextBounds in this.m_virtualTextLayoutLine.GetTextBounds(startIndex, endIndex - startIndex, true))
      {
        Rectangle rectangle = itextBounds.Rect;
        rectangle.X += this.m_virtualPadding.Left;
        rectangle.Y = this.YPosition + this.m_virtualPadding.Top;
        TextBounds textBounds = new TextBounds(rectangle, itextBounds.IsRightToLeft);
        if (this.Visibility == TextViewLineVisibility.NotVisible)
          textBounds.IsYValid = false;
        if (pendingBounds.HasValue)
        {
          // Merging requires an exact pixel join and the same direction. If any part has an
          // invalid Y, the merged result is marked invalid too.
          if (pendingBounds.Value.X + pendingBounds.Value.Width == textBounds.X && pendingBounds.Value.IsRightToLeft == textBounds.IsRightToLeft)
          {
            Rectangle mergedRectangle = pendingBounds.Value.Rect;
            mergedRectangle.Width += textBounds.Width;
            TextBounds mergedBounds = new TextBounds(mergedRectangle, textBounds.IsRightToLeft);
            if (!textBounds.IsYValid)
              mergedBounds.IsYValid = false;
            pendingBounds = new TextBounds?(mergedBounds);
          }
          else
          {
            yield return pendingBounds.Value;
            pendingBounds = new TextBounds?(textBounds);
          }
        }
        else
          pendingBounds = new TextBounds?(textBounds);
      }
      if (pendingBounds.HasValue)
        yield return pendingBounds.Value;
    }

    /// <summary>
    /// Returns an enumeration of <see cref="T:QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.TextBounds" /> representing all text bounds that represent the given position range.
    /// </summary>
    /// <param name="positionRange">A <see cref="T:QuaneniaSoftware.Text.TextPositionRange" /> to which the returned bounds apply.</param>
    /// <returns>An enumeration of <see cref="T:QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.TextBounds" /> representing all text bounds that represent the given position range.</returns>
    public IEnumerable<TextBounds> GetTextBounds(TextPositionRange positionRange)
    {
      int startIndex = this.m_virtualTextLayoutLine.StartCharacterIndex + this.PositionToCharacterIndex(positionRange.FirstPosition);
      int endIndex = positionRange.IsZeroLength ? startIndex : this.m_virtualTextLayoutLine.StartCharacterIndex + this.PositionToCharacterIndex(positionRange.LastPosition);
      foreach (ITextBounds itextBounds in this.m_virtualTextLayoutLine.GetTextBounds(startIndex, endIndex - startIndex, true))
      {
        Rectangle rectangle = itextBounds.Rect;
        rectangle.X += this.m_virtualPadding.Left;
        rectangle.Y = this.YPosition + this.m_virtualPadding.Top;
        TextBounds textBounds = new TextBounds(rectangle, itextBounds.IsRightToLeft);
        if (this.Visibility == TextViewLineVisibility.NotVisible)
          textBounds.IsYValid = false;
        yield return textBounds;
      }
    }

    /// <summary>Gets whether the line has a hard line break.</summary>
    /// <returns>true if the line has a hard line break; otherwise, false.</returns>
    public bool HasHardLineBreak => this.m_virtualTextLayoutLine.HasHardLineBreak;

    /// <summary>
    /// Gets the indent amount of the line relative to the first column.
    /// </summary>
    /// <value>The indent amount of the line relative to the first column.</value>
    public int IndentAmount
    {
      get
      {
        // This is cached, and SetSnapshot does not clear it.
        if (!this.m_indentAmount.HasValue)
        {
          // The result is a buffer offset, which GetCharacterColumn expects despite the variable
          // name.
          int characterIndex = this.CharacterIndexToOffset(this.FirstNonWhitespaceCharacterIndex);
          this.m_indentAmount = new int?(this.GetCharacterColumn(characterIndex));
        }
        return this.m_indentAmount.Value;
      }
    }

    /// <summary>
    /// Gets whether the line is the first line in the document.
    /// </summary>
    /// <value>
    /// 	<b>true</b> if the line is the first line in the document; otherwise, <b>false</b>.
    /// </value>
    public bool IsFirstLine => this.StartOffset == 0;

    /// <summary>
    /// Gets whether the line is the last line in the document.
    /// </summary>
    /// <value>
    /// 	<b>true</b> if the line is the last line in the document; otherwise, <b>false</b>.
    /// </value>
    public bool IsLastLine => this.EndOffset == this.m_virtualSnapshot.Length;

    /// <summary>
    /// Gets whether the line contains only whitespace including the end of line terminator.
    /// </summary>
    /// <value>
    /// 	<b>true</b> if the line contains only whitespace including the end of line terminator; otherwise, <b>false</b>.
    /// </value>
    public bool IsPureWhitespace
    {
      get
      {
        // This is true when the first non-whitespace index is at or beyond the character count,
        // which includes an empty segment.
        if (!this.m_isPureWhitespace.HasValue)
          this.m_isPureWhitespace = new bool?(this.FirstNonWhitespaceCharacterIndex >= this.CharacterCount);
        return this.m_isPureWhitespace.Value;
      }
    }

    /// <summary>
    /// Returns whether the character at the specified offset is a virtual character.
    /// </summary>
    /// <param name="offset">The offset of the character.</param>
    /// <param name="ignoreLineTerminator">true to ignore the line terminator; otherwise, false.</param>
    /// <returns>true if the character at the specified offset is a virtual character; otherwise, false.</returns>
    public bool IsVirtualCharacter(int offset, bool ignoreLineTerminator)
    {
      int num = offset;
      int characterCount = this.m_virtualTextLayoutLine.CharacterCount;
      int num1 = 0;
      if (ignoreLineTerminator)
        num1 = this.m_virtualTextLayoutLine.HasHardLineBreak ? 1 : 0;
      return num >= characterCount - num1;
    }

    /// <summary>Gets whether the line is a virtual line.</summary>
    /// <value>true if the line is a virtual line; otherwise, false.</value>
    public bool IsVirtualLine => false;

    /// <summary>
    /// Gets whether the line is wrapped and is not the first visual line for the corresponding line buffer line.
    /// </summary>
    /// <value>A <see cref="T:System.Boolean" /> that indicates whether the line is wrapped and is not the first visual line for the corresponding line buffer line.</value>
    public bool IsWrapped => this.m_wordWrapIndex > 0;

    /// <summary>
    /// Returns the absolute character index based on a x-axis location relative to the view.
    /// </summary>
    /// <param name="x">The x-axis location relative to the view.</param>
    /// <param name="locationToPositionAlgorithm">The algorithm used to convert the location value to a position</param>
    /// <returns>The absolute character index based on a x-axis location relative to the view.</returns>
    public int LocationToCharacterIndex(int x, LocationToPositionAlgorithm locationToPositionAlgorithm)
    {
      x -= this.m_virtualPadding.Left;
      // The hit test is made at the baseline, so only the X value matters.
      int num = this.m_virtualTextLayoutLine.HitTest(new Point(x, (int) this.m_virtualTextLayoutLine.Baseline));
      if (num == -1)
      {
        if (locationToPositionAlgorithm != LocationToPositionAlgorithm.BestFit && locationToPositionAlgorithm != LocationToPositionAlgorithm.Block)
          return -1;
        return x < 0 ? 0 : this.CharacterCount;
      }
      int num1 = num - this.m_virtualTextLayoutLine.StartCharacterIndex;
      if (locationToPositionAlgorithm == LocationToPositionAlgorithm.BestFit)
      {
        ITextBounds characterBounds = this.m_virtualTextLayoutLine.GetCharacterBounds(num, true);
        bool moveToNextCaret = x < characterBounds.X + characterBounds.Width / 2 ? characterBounds.IsRightToLeft : !characterBounds.IsRightToLeft;
        if (moveToNextCaret)
          num1 = this.m_virtualTextLayoutLine.GetNextCaretCharacterIndex(num) - this.m_virtualTextLayoutLine.StartCharacterIndex;
        return num1;
      }
      // Absolute mode on a segment without a hard break rejects a hit on or past its last
      // character, returning -1.
      if (locationToPositionAlgorithm != LocationToPositionAlgorithm.Absolute || this.HasHardLineBreak)
        return num1;
      return num1 < this.CharacterCount ? num1 : -1;
    }

    /// <summary>
    /// Returns the absolute character offset in the text buffer based on a x-axis location relative to the view.
    /// </summary>
    /// <param name="x">The x-axis location relative to the view.</param>
    /// <param name="locationToPositionAlgorithm">The algorithm used to convert the location value to a position</param>
    /// <returns>The absolute character offset in the text buffer based on a x-axis location relative to the view.</returns>
    public int LocationToOffset(int x, LocationToPositionAlgorithm locationToPositionAlgorithm)
    {
      int characterIndex = this.LocationToCharacterIndex(x, locationToPositionAlgorithm);
      return characterIndex != -1 ? this.CharacterIndexToOffset(characterIndex) : -1;
    }

    /// <summary>
    /// Returns a <see cref="T:QuaneniaSoftware.Text.TextPosition" /> instance that represents a x-axis location.
    /// </summary>
    /// <param name="x">The x-axis location.</param>
    /// <param name="locationToPositionAlgorithm">The algorithm used to convert the location value to a position</param>
    /// <returns>A <see cref="T:QuaneniaSoftware.Text.TextPosition" /> instance that represents a x-axis location.</returns>
    public TextPosition LocationToPosition(
      int x,
      LocationToPositionAlgorithm locationToPositionAlgorithm)
    {
      return this.LocationToPosition(x, locationToPositionAlgorithm, false);
    }

    /// <summary>
    /// Returns a <see cref="T:QuaneniaSoftware.Text.TextPosition" /> instance that represents a x-axis location.
    /// </summary>
    /// <param name="x">The x-axis location.</param>
    /// <param name="locationToPositionAlgorithm">The algorithm used to convert the location value to a position</param>
    /// <param name="allowVirtualSpaceAtLineEnd">true to indicate that virtual space should be used beyond the end of the line; otherwise, false.</param>
    /// <returns>A <see cref="T:QuaneniaSoftware.Text.TextPosition" /> instance that represents a x-axis location.</returns>
    public TextPosition LocationToPosition(
      int x,
      LocationToPositionAlgorithm locationToPositionAlgorithm,
      bool allowVirtualSpaceAtLineEnd)
    {
      // Past the right edge of the bounds, whole space widths become virtual columns beyond
      // EndPosition. BestFit rounds by adding half a space. For example, a space width of 8 and x
      // 12 past the edge gives 1 in BestFit and 1 otherwise, while 13 past gives 2 and 1.
      if (allowVirtualSpaceAtLineEnd || this.m_view.SyntaxEditor.IsVirtualSpaceAtLineEndEnabled)
      {
        Rectangle bounds = this.Bounds;
        if (x >= bounds.Right)
        {
          TextPosition endPosition = this.EndPosition;
          int spaceWidth = this.m_renderer.SpaceWidth;
          int num = locationToPositionAlgorithm == LocationToPositionAlgorithm.BestFit ? spaceWidth / 2 : 0;
          int delta = (x - bounds.Right + num) / spaceWidth;
          return new TextPosition(endPosition.Line, endPosition.Character + delta, false);
        }
      }
      int offset = this.LocationToOffset(x, locationToPositionAlgorithm);
      if (offset == -1)
        return TextPosition.Empty;
      TextPosition textPosition = this.m_view.OffsetToPosition(offset);
      // Positions at the segment start are flagged with true, the same flag StartPosition uses.
      return offset != this.StartOffset ? textPosition : new TextPosition(textPosition, true);
    }

    /// <summary>
    /// Gets the maximum position in the line that can recieve focus.
    /// </summary>
    /// <value>The maximum position in the line that can recieve focus.</value>
    public TextPosition MaxPosition
    {
      get
      {
        TextPosition endPosition = this.EndPosition;
        // A segment that ends a buffer line reaches without limit into virtual space, while a
        // wrapped middle segment stops at its end.
        return this.HasHardLineBreak || this.IsLastLine ? new TextPosition(endPosition.Line, int.MaxValue, false) : endPosition;
      }
    }

    /// <summary>
    /// Gets the next line that is directly below the current line.
    /// </summary>
    /// <value>The next line that is directly below the current line.</value>
    public ITextViewLine NextLine => this.View.GetViewLine((ITextViewLine) this, 1);

    /// <summary>
    /// Returns the zero-based character index based on the absolute character offset.
    /// </summary>
    /// <param name="offset">The absolute character offset.</param>
    /// <returns>The zero-based character index based on the absolute character offset.</returns>
    public int OffsetToCharacterIndex(int offset)
    {
      // The offset is clamped to the range StartOffset through EndOffset, so the terminator and
      // any offset outside the segment map to the segment's edges.
      if (offset < this.StartOffset)
        offset = this.StartOffset;
      else if (offset > this.EndOffset)
        offset = this.EndOffset;
      return this.m_renderer.TextProvider.Translate(offset, TextProviderTranslateModes.FromTextBuffer) - this.m_virtualTextLayoutLine.StartCharacterIndex;
    }

    /// <summary>
    /// Gets a <see cref="T:QuaneniaSoftware.Text.TextPositionRange" /> object that encompasses the text range without the line terminator and the virtual space locations.
    /// </summary>
    /// <value>A <see cref="T:QuaneniaSoftware.Text.TextPositionRange" /> object that encompasses the text range without the line terminator and the virtual space locations.</value>
    public TextPositionRange PositionRange => new TextPositionRange(this.StartPosition, this.EndPosition);

    /// <summary>
    /// Returns the zero-based character index based on the position instance.
    /// </summary>
    /// <param name="position">A <see cref="T:QuaneniaSoftware.Text.TextPosition" /> instance.</param>
    /// <returns>The zero-based character index based on the position instance.</returns>
    public int PositionToCharacterIndex(TextPosition position)
    {
      // Virtual columns past EndPosition are added to the clamped end index.
      TextPosition endPosition = this.EndPosition;
      int num = position <= endPosition ? 0 : position.Character - endPosition.Character;
      return this.OffsetToCharacterIndex(this.m_view.PositionToOffset(position)) + num;
    }

    /// <summary>
    /// Gets the previous line that is directly above the current line.
    /// </summary>
    /// <value>The previous line that is directly above the current line.</value>
    public ITextViewLine PreviousLine => this.View.GetViewLine((ITextViewLine) this, -1);

    /// <summary>
    /// Gets a value indicating the type of change that was rendered for the line since last save point.
    /// </summary>
    /// <value>A <see cref="T:QuaneniaSoftware.Text.Undo.SavePointChangeType" /> value indicating the type of change that was rendered for the line since last save point.</value>
    public SavePointChangeType SavePointChangeType => this.m_view.SyntaxEditor.Document.UndoHistory.GetChangeTypeForLineRange(this.StartPosition.Line, this.EndPosition.Line);

    /// <summary>Gets the size required to wholly contain the line.</summary>
    /// <value>A <see cref="T:System.Drawing.Size" /> that represents the size required to wholly contain the line.</value>
    public Size Size => new Size(this.m_virtualPadding.Left + this.m_virtualTextLayoutLine.Width + this.m_virtualPadding.Right, this.m_virtualPadding.Top + this.m_virtualTextLayoutLine.Height + this.m_virtualPadding.Bottom);

    /// <summary>
    /// Gets a <see cref="T:QuaneniaSoftware.Text.TextSnapshotRange" /> object that encompasses the text range without the line terminator and the virtual space locations.
    /// </summary>
    /// <value>A <see cref="T:QuaneniaSoftware.Text.TextSnapshotRange" /> object that encompasses the text range without the line terminator and the virtual space locations.</value>
    public TextSnapshotRange SnapshotRange => new TextSnapshotRange(this.m_virtualSnapshot, this.TextRange);

    /// <summary>
    /// Gets a <see cref="T:QuaneniaSoftware.Text.TextSnapshotRange" /> object that encompasses the text range including the line terminator.
    /// </summary>
    /// <value>A <see cref="T:QuaneniaSoftware.Text.TextSnapshotRange" /> object that encompasses the text range including the line terminator.</value>
    public TextSnapshotRange SnapshotRangeIncludingLineTerminator => new TextSnapshotRange(this.m_virtualSnapshot, this.TextRangeIncludingLineTerminator);

    /// <summary>Gets the zero-based start character index.</summary>
    /// <value>The zero-based start character index.</value>
    public int StartOffset => this.m_virtualStartCharacterIndex;

    /// <summary>Gets the start position of the line in the view data.</summary>
    /// <value>A <see cref="T:QuaneniaSoftware.Text.TextPosition" /> that represents the start position of the line in the view data.</value>
    public TextPosition StartPosition
    {
      get
      {
        // The flag true marks this position as the start of a segment.
        if (this.m_startPosition.IsEmpty)
          this.m_startPosition = new TextPosition(this.m_virtualSnapshot.OffsetToPosition(this.StartOffset), true);
        return this.m_startPosition;
      }
    }

    /// <summary>
    /// Gets or sets the tab stop level relative to the indentation of the line.
    /// </summary>
    /// <value>The tab stop level relative to the indentation of the line.</value>
    public int TabStopLevel
    {
      get
      {
        // The tab size is kept at 1 or more, so zero cannot be used as a divisor. An indent of 9
        // with a tab size of 4 gives level 2.
        int num = Math.Max(1, this.View.SyntaxEditor.Document.TabSize);
        return this.IndentAmount / num;
      }
      set
      {
        // A negative level is clamped to 0, which removes the indent.
        int num = Math.Max(0, value);
        string str = this.View.SyntaxEditor.Document.AutoConvertTabsToSpaces ? new string(' ', this.View.SyntaxEditor.Document.TabSize * num) : new string('\t', num);
        ITextChange textChange = this.View.CurrentSnapshot.CreateTextChange(TextChangeTypes.AutoIndent, (ITextChangeOptions) new EditorViewTextChangeOptions((object) this.View)
        {
          RetainSelection = true
        });
        // Only the leading whitespace is replaced, and the selection is kept.
        textChange.ReplaceText(new TextRange(this.StartOffset, this.FirstNonWhitespaceOffset), str);
        textChange.Apply();
      }
    }

    /// <summary>Gets or sets the text of the line.</summary>
    /// <value>A <see cref="T:System.String" /> that contains the text of the line.</value>
    public string Text
    {
      get => this.m_view.CurrentSnapshot.GetSubstring(this.TextRange);
      set
      {
        this.m_view.SyntaxEditor.Document.ReplaceText(TextChangeTypes.TextReplacement, this.TextRange, value);
      }
    }

    /// <summary>
    /// Gets the bounds of the line's text excluding the margins.
    /// </summary>
    /// <value>A <see cref="T:System.Drawing.Rectangle" /> that represents the bounds of the line's text excluding the margins.</value>
    public Rectangle TextBounds => new Rectangle(this.m_virtualPadding.Left, this.YPosition + this.m_virtualPadding.Top, this.m_virtualTextLayoutLine.Width, this.m_virtualTextLayoutLine.Height);

    /// <summary>
    /// Gets a <see cref="T:QuaneniaSoftware.Text.TextRange" /> object that encompasses the entire text range without the line terminator.
    /// </summary>
    /// <value>A <see cref="T:QuaneniaSoftware.Text.TextRange" /> object that encompasses the entire text range without the line terminator.</value>
    public TextRange TextRange
    {
      get => new TextRange(this.StartOffset, this.EndOffset);
      // The range follows from the layout and cannot be set.
      set => throw new NotSupportedException();
    }

    /// <summary>
    /// Gets a <see cref="T:QuaneniaSoftware.Text.TextRange" /> object that encompasses the entire text range including the line terminator.
    /// </summary>
    /// <value>A <see cref="T:QuaneniaSoftware.Text.TextRange" /> object that encompasses the entire text range including the line terminator.</value>
    public TextRange TextRangeIncludingLineTerminator => new TextRange(this.StartOffset, this.EndOffsetIncludingLineTerminator);

    /// <summary>
    /// Gets the text size of the visual representation of the line, excluding the margins.
    /// </summary>
    /// <value>The text size of the visual representation of the line, excluding the margins.</value>
    public Size TextSize => new Size(this.m_virtualTextLayoutLine.Width, this.m_virtualTextLayoutLine.Height);

    /// <summary>Gets the top margin in pixels.</summary>
    /// <value>The top margin in pixels.</value>
    public int TopMargin => this.m_virtualPadding.Top;

    /// <summary>
    /// Returns a <see cref="T:System.String" /> that represents the current <see cref="T:System.Object" />.
    /// </summary>
    /// <returns>A <see cref="T:System.String" /> that represents the current <see cref="T:System.Object" />.</returns>
    public override string ToString() => string.Format((IFormatProvider) CultureInfo.CurrentCulture, QuaneniaSoftware.Properties.Resources.EditorViewLine_ToString_Format, (object) this.VisibleStartPosition, (object) this.TextRangeIncludingLineTerminator);

    /// <summary>
    /// Gets the translation Y amount of the line as of its most recent change in the text buffer.
    /// </summary>
    /// <value>The translation Y amount of the line as of its most recent change in the text buffer.</value>
    public int TranslationY => this.m_translationY;

    /// <summary>Gets the parent view for the line.</summary>
    /// <value>The parent view for the line.</value>
    public ITextView View => this.m_view;

    /// <summary>
    /// Gets a value indicating how much of the line is visible in the editor view.
    /// </summary>
    /// <value>A <see cref="T:QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.TextViewLineVisibility" /> value indicating how much of the line is visible in the editor view.</value>
    public TextViewLineVisibility Visibility
    {
      get => this.m_lineVisibility;
      internal set => this.m_lineVisibility = value;
    }

    /// <summary>
    /// Gets the enumeration of <see cref="T:QuaneniaSoftware.Text.TextSnapshotRange" /> objects that encompass the visible text range without the line terminator and the virtual space locations.
    /// </summary>
    /// <value>An enumeration of <see cref="T:QuaneniaSoftware.Text.TextSnapshotRange" /> objects that encompass the visible text range without the line terminator and the virtual space locations.</value>
    public IEnumerable<TextSnapshotRange> VisibleSnapshotRanges
    {
      get
      {
        TextRange lineTextRange = this.TextRangeIncludingLineTerminator;
        foreach (TextRange visibleTextRange in this.m_renderer.GetVisibleTextRanges())
        {
          // Each visible range is clipped to this segment, including its terminator.
          if (visibleTextRange.IntersectsWith(lineTextRange))
            yield return new TextSnapshotRange(this.m_virtualSnapshot, Math.Max(visibleTextRange.StartOffset, lineTextRange.StartOffset), Math.Min(visibleTextRange.EndOffset, lineTextRange.EndOffset));
        }
      }
    }

    /// <summary>Gets the visible start position of the line.</summary>
    /// <value>A <see cref="T:QuaneniaSoftware.Text.TextPosition" /> that represents the visible start position of the line.</value>
    public TextPosition VisibleStartPosition
    {
      get
      {
        if (this.m_visibleStartPosition.IsEmpty)
        {
          // When the segment begins in a hidden region and a zero-width keyed spacer sits at its
          // start, the visible start moves to the end of that spacer's range.
          int offset = 0;
          TextRange firstVisibleTextRange = ((IEnumerable<TextRange>) this.m_renderer.GetVisibleTextRanges()).FirstOrDefault<TextRange>();
          if (this.StartOffset < firstVisibleTextRange.StartOffset)
          {
            TagSnapshotRange<IIntraTextSpacerTag> intraTextSpacerTag = this.GetIntraTextSpacerTag(0);
            IIntraTextSpacerTag tag = intraTextSpacerTag?.Tag;
            if (tag != null && tag.Key != null && tag.Size.Width == 0)
              offset = Math.Max(0, intraTextSpacerTag.SnapshotRange.EndOffset - this.StartOffset);
          }
          this.m_visibleStartPosition = offset <= 0 ? this.StartPosition : this.m_virtualSnapshot.OffsetToPosition(this.StartOffset + offset);
        }
        return this.m_visibleStartPosition;
      }
    }

    /// <summary>Gets the index of the word wrap line.</summary>
    /// <value>The index of the word wrap line.</value>
    public int WordWrapIndex => this.m_wordWrapIndex;
  }
}
