#nullable disable
using System;
using System.Collections.Generic;
using System.Linq;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Implementation;
using QuaneniaSoftware.Text.Parsing;
using QuaneniaSoftware.Text.Searching;
using QuaneniaSoftware.Text.Tagging;
using QuaneniaSoftware.Text.Undo;
using QuaneniaSoftware.Text.Utility;
using DrawingPoint = System.Drawing.Point;
using DrawingRectangle = System.Drawing.Rectangle;
using DrawingSize = System.Drawing.Size;
using WinFormsPadding = System.Windows.Forms.Padding;
using QuaneniaSoftware.UI.WinForms.Controls.Rendering;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives;

namespace QuaneniaSoftware.Internal;

/// <summary>
/// Represents a visual line of text within an <see cref="ITextView"/>.
/// </summary>
internal class ViewLine : ITextViewLine, ITextRangeProvider
{
    private DrawingRectangle? cachedBounds;
    private TextViewLineChange change;
    private int endOffsetIncludingLineTerminator;
    private TextPosition cachedEndPosition = TextPosition.Empty;
    private TextPosition cachedStartPosition = TextPosition.Empty;
    private int? cachedFirstNonWhitespaceCharacterIndex;
    private int? cachedIndentAmount;
    private IList<TagSnapshotRange<IIntraLineSpacerTag>> intraLineSpacerTags;
    private bool? cachedIsPureWhitespace;
    private VisibleTextFormatter lineGroup;
    private ITextLayoutLine layoutLine;
    private int wrapIndex;
    private WinFormsPadding margins;
    private ITextSnapshot snapshot;
    private int startOffset;
    private TextPosition cachedVisibleStartPosition = TextPosition.Empty;
    private int translationY;
    private bool isVirtualLine;
    private ITextView textView;
    private int top;
    private IEnumerable<TextSnapshotRange> visibleSnapshotRanges;
    private TextViewLineVisibility visibility;
    /// <summary>
    /// Initializes a new instance of the <see cref="ViewLine"/> class.
    /// </summary>
    /// <param name="view">The <see cref="ITextView"/> that owns the line.</param>
    /// <param name="linesGrouping">The <see cref="VisibleTextFormatter"/> that this line is part of.</param>
    /// <param name="wordWrapIndex">The 0-based index within the word-wrap sequence; 0 for the original (non-wrapped) line start.</param>
    public ViewLine(ITextView view, VisibleTextFormatter linesGrouping, int wordWrapIndex)
    {
        if (view == null)
            throw new ArgumentNullException(nameof(view));
        if (linesGrouping == null)
            throw new ArgumentNullException(nameof(linesGrouping));
        if ((wordWrapIndex < 0) || (wordWrapIndex >= linesGrouping.Lines.Count))
            throw new ArgumentOutOfRangeException(nameof(wordWrapIndex));

        // Everything derived from this line comes from the layout line at the wrap index within
        // the group, so the group's Lines count bounds the index checked above.
        textView = view;
        lineGroup = linesGrouping;
        wrapIndex = wordWrapIndex;
        layoutLine = (linesGrouping.Lines[wordWrapIndex] as ITextLayoutLine)!;
        snapshot = view.CurrentSnapshot;


		ITextProvider textProvider = linesGrouping.TextProvider;
        // Character indices include any spacer or virtual characters the group's text provider
        // adds, so they are translated to buffer offsets instead of being used as offsets
        // directly.
        startOffset = textProvider.Translate(layoutLine.StartCharacterIndex, TextProviderTranslateModes.ToSourceText);
        // The end is translated with the inclusive mode and the start with the exclusive mode. For
        // a layout line starting at character 10 with 6 characters, the end is taken from
        // character 16.
        endOffsetIncludingLineTerminator = textProvider.Translate(layoutLine.StartCharacterIndex + layoutLine.CharacterCount, TextProviderTranslateModes.ToSourceText | TextProviderTranslateModes.PositiveTracking);
        // This must run after the offsets are set, because it reads
        // TextRangeIncludingLineTerminator.
        UpdateIntraLineSpacers();
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="ViewLine"/> class that is a virtual line past the end of the snapshot, where
    /// there is no text.
    /// </summary>
    /// <param name="view">The <see cref="ITextView"/> that owns the line.</param>
    /// <param name="position">The position of the line's start.</param>
    public ViewLine(ITextView view, TextPosition position)
    {
        textView = view ?? throw new ArgumentNullException(nameof(view));
        snapshot = view.CurrentSnapshot;
        CanvasControl canvas = ((TextView)view).CanvasControl;
        var source = new VirtualTextSource(new TextSnapshotRange(snapshot, snapshot.Length, snapshot.Length), null, null, canvas, null);
        lineGroup = new VisibleTextFormatter(source, canvas.CreateTextLayout(source, float.MaxValue, view.DefaultFontFamilyName, view.DefaultFontSize, view.DefaultForegroundColor, false, false, null), null);
        layoutLine = lineGroup.Lines[0];
        startOffset = snapshot.Length;
        endOffsetIncludingLineTerminator = snapshot.Length;
        isVirtualLine = true;
        // The line has no characters, so its start and end are the position at column 0.
        cachedStartPosition = new TextPosition(position.Line, 0);
        cachedEndPosition = cachedStartPosition;
        cachedVisibleStartPosition = cachedStartPosition;
    }

    /// <summary>
    /// Collects the intra-line spacer tags that touch the line and applies their top and bottom margins.
    /// </summary>
    private void UpdateIntraLineSpacers()
    {
        // Returns null when the group has no spacer tags, and then the margins stay at zero.
        IList<TagSnapshotRange<IIntraLineSpacerTag>> list = lineGroup.GetIntraLineSpacerTags();
        if (list != null)
        {
            TextRange textRange = TextRangeIncludingLineTerminator;
            foreach (TagSnapshotRange<IIntraLineSpacerTag> item in list)
            {
                IIntraLineSpacerTag intraTextSpacerTag = item?.Tag;
                if (intraTextSpacerTag == null)
                    continue;

                bool isOnLine = false;
                // A tag adds a top margin only to the line that holds its start offset. When
                // several tags start on the line, the largest margin wins rather than the sum.
                if ((intraTextSpacerTag.TopMargin > 0) && textRange.Contains(item.SnapshotRange.StartOffset))
                {
                    margins.Top = Math.Max(margins.Top, intraTextSpacerTag.TopMargin);
                    isOnLine = true;
                }
                // A bottom margin goes to the line that holds the tag's end offset. When this line
                // reaches the end of the snapshot, the last line also takes it, even if Contains
                // leaves out the end point.
                if ((intraTextSpacerTag.BottomMargin > 0) &&
                    (textRange.Contains(item.SnapshotRange.EndOffset) || (textRange.EndOffset == item.SnapshotRange.Snapshot.Length)))
                {
                    margins.Bottom = Math.Max(margins.Bottom, intraTextSpacerTag.BottomMargin);
                    isOnLine = true;
                }

                // Only tags that actually added a margin here are kept, so GetIntraLineSpacerTags
                // reports just the tags that affect this line.
                if (isOnLine)
                {
                    // The list is created on demand, so it stays null for lines without spacers.
                    intraLineSpacerTags ??= new List<TagSnapshotRange<IIntraLineSpacerTag>>();
                    intraLineSpacerTags.Add(item);
                }
            }
        }
    }

    /// <summary>
    /// Gets the items of the line group whose ranges intersect with the line.
    /// </summary>
    /// <returns>The intersecting items.</returns>
    internal IEnumerable<HighlightedRange> GetIntersectingItems()
    {
        IList<HighlightedRange> items = lineGroup.GetHighlightedRanges();
        if (items == null)
            yield break;

        foreach (HighlightedRange item in items)
        {
            TextRange range = item.GetRange();
            // This is a strict overlap test against the range that includes the line terminator.
            // An item that ends exactly at StartOffset, or starts at
            // EndOffsetIncludingLineTerminator, is left out.
            if ((range.StartOffset < EndOffsetIncludingLineTerminator) && (range.EndOffset > StartOffset))
                yield return item;
        }
    }

    /// <summary>
    /// Gets the <see cref="VisibleTextFormatter"/> that this line is part of.
    /// </summary>
    internal VisibleTextFormatter GetLineGroup()
    {
        return lineGroup;
    }

    /// <summary>
    /// Gets the <see cref="ITextLayoutLine"/>.
    /// </summary>
    internal ITextLayoutLine GetLayoutLine()
    {
        return layoutLine;
    }

    /// <summary>
    /// Resets the snapshot.
    /// </summary>
    /// <param name="locationOriginSnapshot">The <see cref="ITextSnapshot"/> for the location origin.</param>
    internal void ResetSnapshot(ITextSnapshot locationOriginSnapshot)
    {
        // Switching snapshots makes the cached positions stale. They are cleared here so the
        // getters recompute them against the new snapshot.
        snapshot = locationOriginSnapshot;
        cachedEndPosition = TextPosition.Empty;
        cachedStartPosition = TextPosition.Empty;
        visibleSnapshotRanges = null;
        cachedVisibleStartPosition = TextPosition.Empty;
        lineGroup.SetSnapshot(locationOriginSnapshot);
    }

    /// <summary>
    /// Resets the horizontal adornment margins.
    /// </summary>
    /// <param name="leftMargin">The left margin.</param>
    /// <param name="rightMargin">The right margin.</param>
    internal void SetHorizontalMargins(int leftMargin, int rightMargin)
    {
        margins.Left = leftMargin;
        margins.Right = rightMargin;
        // Bounds width depends on the horizontal margins, so the cached rectangle has to be
        // rebuilt.
        cachedBounds = null;
    }

    /// <summary>
    /// Sets the top and translation Y.
    /// </summary>
    /// <param name="y">The Y location at which to start drawing the line.</param>
    /// <param name="changeTranslationY">If <c>true</c>, the <see cref="TranslationY"/> is recalculated.</param>
    internal void SetTop(int y, bool changeTranslationY)
    {
        // This is the distance moved since the last SetTop call.
        int newY = (y - top);
        // When changeTranslationY is set, the moves build up across calls until Change is reset to
        // None. Otherwise only the latest move is kept.
        if (changeTranslationY)
        {
            // Set new value
            translationY += newY;
        }
        else
        {
            translationY = newY;
        }
        top = y;
        // Only Y changes here, so a cached rectangle keeps its size and is moved rather than
        // thrown away.
        if (cachedBounds != null)
        {
            DrawingRectangle cachedRectangle = cachedBounds.Value;
            cachedRectangle.Y = top;
            cachedBounds = cachedRectangle;
        }
    }

    /// <summary>
    /// Updates the text offsets.
    /// </summary>
    /// <param name="offset">The change in offset.</param>
    internal void ShiftOffsets(int offset)
    {
        // This keeps the line's offsets in step with edits made before it, without rebuilding the
        // layout.
        startOffset += offset;
        endOffsetIncludingLineTerminator += offset;
        // The group is shifted only once, through its first wrapped segment. This stops groups
        // with several segments from being shifted once per segment.
        if (wrapIndex == 0)
            lineGroup.ShiftOffsets(offset);
    }

    /// <summary>
    /// Gets the Y address the the line shows within the view.
    /// </summary>
    internal int GetTop()
    {
        return top;
    }

    #region ITextViewLine

    /// <summary>
    /// Gets the baseline of the text measured in pixels from the top of the line.
    /// </summary>
    public float Baseline => layoutLine.Baseline;

    /// <summary>
    /// Gets the bottom margin, in pixels, above line.
    /// </summary>
    public int BottomMargin => margins.Bottom;

    /// <summary>
    /// Gets the bounds of the line, including any line number adornments.
    /// </summary>
    public DrawingRectangle Bounds
    {
        get
        {
            // The width and height include the spacer and adornment margins. X is always 0 and Y
            // follows the top set by SetTop.
            cachedBounds ??= new DrawingRectangle(0, GetTop(), margins.Left + layoutLine.Width + margins.Right, margins.Top + layoutLine.Height + margins.Bottom);
            return cachedBounds.Value;
        }
    }

    /// <summary>
    /// Gets the <see cref="TextViewLineChange"/> indicating the change that produced the line.
    /// </summary>
    public TextViewLineChange Change
    {
        get => change;
        internal set
        {
            // Resetting to None also clears the built-up translation. Any other change may have
            // altered the size, so the cached bounds are dropped.
            change = value;
            if (change == TextViewLineChange.None)
                translationY = 0;
            else
                cachedBounds = null;
        }
    }

	/// <summary>
	/// Gets the character count for the line, not including a trailing line break.
	/// </summary>
	public int CharacterCount => layoutLine.CharacterCount - (layoutLine.HasHardLineBreak ? 1 : 0);

	/// <summary>
	/// Translates an index within the line to a buffer offset.
	/// </summary>
	public int CharacterIndexToOffset(int characterIndex)
    {
        // The index is clamped to the range 0 through CharacterCount, so indices past the end map
        // to the offset just before the terminator.
        characterIndex = Math.Max(0, Math.Min(CharacterCount, characterIndex));
        return lineGroup.TextProvider.Translate(layoutLine.StartCharacterIndex + characterIndex, TextProviderTranslateModes.ToSourceText);
    }

	/// <summary>
	/// Translates an index within the line to a position.
	/// </summary>
	public TextPosition CharacterIndexToPosition(int characterIndex)
    {
        TextPosition endPosition = EndPosition;
        // A positive value means the index lies past the line's text, in virtual space.
        int characterOffset = characterIndex - CharacterCount;
        if (characterOffset <= 0)
        {
            int callCharacterOffset = CharacterIndexToOffset(characterIndex);
            return textView.OffsetToPosition(callCharacterOffset);
        }

        // Virtual space has no buffer offset, so the position is built by extending the end
        // position's character column.
        return new TextPosition(endPosition.Line, endPosition.Character + characterOffset);
    }

	/// <summary>
	/// Gets the offset of the end of the line, not including the line terminator.
	/// </summary>
	public int EndOffset => endOffsetIncludingLineTerminator - (layoutLine.HasHardLineBreak ? 1 : 0);

	/// <summary>
	/// Gets the offset of the end of the line, including the line terminator.
	/// </summary>
	public int EndOffsetIncludingLineTerminator => endOffsetIncludingLineTerminator;

	/// <summary>
	/// Gets the position of the end of the line, not including the line terminator.
	/// </summary>
	public TextPosition EndPosition
    {
        get
        {
            if (cachedEndPosition.IsEmpty)
                cachedEndPosition = snapshot.OffsetToPosition(EndOffset);

            return cachedEndPosition;
        }
    }

	/// <summary>
	/// Gets the position of the end of the line, including the line terminator.
	/// </summary>
	public TextPosition EndPositionIncludingLineTerminator
    {
        get
        {
            TextPosition lastPosition = EndPosition;
            return !layoutLine.HasHardLineBreak ? lastPosition : new TextPosition(lastPosition.Line, lastPosition.Character + 1);
        }
    }

	/// <summary>
	/// Determines whether the specified <see cref="object"/> is structurally equal to the current <see cref="object"/>.
	/// </summary>
	/// <returns>
	/// <c>true</c> if the specified <see cref="object"/> is structurally equal to the current <see cref="object"/>; otherwise, <c>false</c>.
	/// </returns>
	public override bool Equals(object obj)
    {
        // Equality uses the layout line and the wrap index, while GetHashCode uses the group and
        // the wrap index.
        return (obj is ViewLine otherLine && (layoutLine == otherLine.layoutLine)) && (wrapIndex == otherLine.wrapIndex);
    }

	/// <summary>
	/// Gets the index within the line of the first non-whitespace character.
	/// </summary>
	public int FirstNonWhitespaceCharacterIndex
    {
        get
        {
            ITextBufferReader tempTextBufferReader = null;
            // The group's result is an index counted from the group's start, so the segment's
            // start is subtracted to make it relative to the line. The reader is created lazily
            // from the whole snapshot and only if the group needs it.
            cachedFirstNonWhitespaceCharacterIndex ??= lineGroup.GetFirstNonWhitespaceCharacterIndex(new Lazy<ITextBufferReader>(CreateBufferReader), ref tempTextBufferReader, wrapIndex) - layoutLine.StartCharacterIndex;
			return cachedFirstNonWhitespaceCharacterIndex.Value;
		}
	}

	/// <summary>
	/// Gets the offset of the first non-whitespace character.
	/// </summary>
	public int FirstNonWhitespaceOffset => CharacterIndexToOffset(FirstNonWhitespaceCharacterIndex);

	/// <summary>
	/// Gets the bounds of a character.
	/// </summary>
	public TextBounds GetCharacterBounds(int characterIndex)
    {
        // The argument is treated as a buffer offset and turned into a line-relative index,
        // despite its name.
        int offset = layoutLine.StartCharacterIndex + OffsetToCharacterIndex(characterIndex);
        ITextBounds lineBounds = layoutLine.GetCharacterBounds(offset, false);
        TextBounds textBounds = new TextBounds(
            margins.Left + lineBounds.X,
            GetTop() + margins.Top + lineBounds.Y,
            lineBounds.Width,
            lineBounds.Height,
            lineBounds.IsRightToLeft);
        // Hidden lines still report X and width, but their Y is marked as not reliable.
        if (Visibility == TextViewLineVisibility.Hidden)
        {
            textBounds.IsYValid = false;
        }

        return textBounds;
    }

	/// <summary>
	/// Gets the bounds of a character.
	/// </summary>
	public TextBounds GetCharacterBounds(TextPosition position)
    {
        int index = layoutLine.StartCharacterIndex + PositionToCharacterIndex(position);
        // Unlike the offset overload, this passes true to the layout line's GetCharacterBounds.
        ITextBounds lineBounds = layoutLine.GetCharacterBounds(index, true);
        TextBounds textBounds = new TextBounds(
            margins.Left + lineBounds.X,
            GetTop() + margins.Top + lineBounds.Y,
            lineBounds.Width,
            lineBounds.Height,
            lineBounds.IsRightToLeft);
        if (Visibility == TextViewLineVisibility.Hidden)
        {
            textBounds.IsYValid = false;
        }

        return textBounds;
    }

    /// <summary>
    /// Gets the character visual column relative to the left edge of the text area, avoiding framework oddities.
    /// </summary>
    public int GetCharacterColumn(int index)
    {
        TextBounds bounds = GetCharacterBounds(index);
        // The pixel X is divided by the width of a space to give a column. For example, X minus
        // the left margin of 42 with a space width of 7 gives column 6. The divisor is at least 1,
        // so a zero space width cannot cause a divide by zero.
        return (int)Math.Round((bounds.X - margins.Left) / Math.Max(1d, (double)lineGroup.SpaceWidth));
    }

    /// <summary>
    /// Gets the character visual column relative to the left edge of the text area, avoiding framework oddities.
    /// </summary>
    public int GetCharacterColumn(TextPosition position)
    {
        // The position is turned into an offset, which clamps it to the line text. Any virtual
        // columns past the end are then added back one column per character.
        int startColumn = GetCharacterColumn(textView.PositionToOffset(position));
        if (position > EndPosition)
        {
            startColumn += position.Character - EndPosition.Character;
        }

        return startColumn;
    }

    /// <summary>
    /// Gets the index within the line of the first non-whitespace character, reading the text through the specified reader when needed.
    /// </summary>
    /// <param name="readerLazy">The <see cref="Lazy{T}"/> of type <see cref="ITextBufferReader"/> that creates a reader when needed.</param>
    /// <param name="textBufferReader">The <see cref="ITextBufferReader"/> that is used and may be created while reading.</param>
    /// <returns>The index within the line of the first non-whitespace character.</returns>
    public int GetFirstNonWhitespaceCharacterIndex(Lazy<ITextBufferReader> readerLazy, ref ITextBufferReader textBufferReader)
    {
        // This shares its cache with FirstNonWhitespaceCharacterIndex, so whichever runs first
        // decides the value.
        cachedFirstNonWhitespaceCharacterIndex ??= lineGroup.GetFirstNonWhitespaceCharacterIndex(readerLazy, ref textBufferReader, wrapIndex) - layoutLine.StartCharacterIndex;
        return cachedFirstNonWhitespaceCharacterIndex.Value;
    }

    /// <inheritdoc/>
    public override int GetHashCode()
    {
        return lineGroup.GetHashCode() ^ wrapIndex.GetHashCode();
    }

    /// <summary>
    /// Gets the enumerable list of <see cref="IIntraLineSpacerTag"/> items.
    /// </summary>
    /// <typeparam name="TTag">The tag type.</typeparam>
    /// <returns>An enumerable list of <see cref="IIntraLineSpacerTag"/> items.</returns>
    public IEnumerable<TagSnapshotRange<TTag>> GetIntraLineSpacerTags<TTag>() where TTag : IIntraLineSpacerTag
    {
        if (intraLineSpacerTags == null)
            yield break;

        foreach (TagSnapshotRange<IIntraLineSpacerTag> spacerTag in intraLineSpacerTags)
            if (spacerTag.Tag is TTag)
                yield return new TagSnapshotRange<TTag>(spacerTag.SnapshotRange, (TTag)spacerTag.Tag);
    }

    /// <summary>
    /// Gets the bounds of an <see cref="IIntraTextSpacerTag"/> based on its indention key.
    /// </summary>
    /// <param name="key">The intra-text spacer tag's key.</param>
    /// <returns>A <see cref="TextBounds"/>.</returns>
    public TextBounds GetIntraTextSpacerBounds(object key)
    {
        if (key == null)
            throw new ArgumentNullException(nameof(key));

        IList<ITextSpacer> textSpacers = lineGroup.Spacers;
        if (textSpacers != null)
        {
            // These are layout character indices, not buffer offsets, because spacers are indexed
            // in layout characters.
            int lowerOffset = layoutLine.StartCharacterIndex;
            int upperOffset = lowerOffset + CharacterCount;
            using (IEnumerator<ITextSpacer> callTextSpacerEnumerator = textSpacers.GetEnumerator())
            {
                ITextSpacer textSpacer;
                while (true)
                {
                    if (callTextSpacerEnumerator.MoveNext())
                    {
                        textSpacer = callTextSpacerEnumerator.Current;
                        // Only spacers inside this wrapped segment's text count. The hard line
                        // break character is excluded.
                        if (textSpacer.CharacterIndex < lowerOffset)
                            continue;
                        if (textSpacer.CharacterIndex >= upperOffset)
                            continue;
                        if (textSpacer.Key is TagSnapshotRange<IIntraTextSpacerTag> { Tag: { } tag } &&
                            tag.Key == key)
                        {
                            // The spacer occupies one layout character. If the layout returns no
                            // bounds, the search stops and Empty is returned.
                            ITextBounds callLineBounds = layoutLine.GetTextBounds(textSpacer.CharacterIndex, 1, false).FirstOrDefault();
                            if (callLineBounds == null)
                                break;

                            DrawingRectangle rectangle = callLineBounds.Rect;
                            rectangle.X += margins.Left;
                            // Y is pinned to the top of the text area of the line, below the top
                            // margin, rather than using the layout Y.
                            rectangle.Y = GetTop() + margins.Top;
                            return new TextBounds(rectangle, callLineBounds.IsRightToLeft);
                        }
                    }
                    else
                        break;
                }
            }
        }

        return global::QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.TextBounds.Empty;
    }

    /// <summary>
    /// Gets the <see cref="TagSnapshotRange{TTag}"/> for the <see cref="IIntraTextSpacerTag"/> at the specified character index on the line; or null if none exists.
    /// </summary>
    /// <param name="characterIndex">The character index.</param>
    /// <returns>A <see cref="TagSnapshotRange{TTag}"/> for the <see cref="IIntraTextSpacerTag"/> at the specified character index on the line; or null if none exists.</returns>
    public TagSnapshotRange<IIntraTextSpacerTag> GetIntraTextSpacerTag(int characterIndex)
    {
        IList<ITextSpacer> textSpacerList = lineGroup.Spacers;
        if (textSpacerList != null)
        {
            // The index is relative to the line, so it is converted to the group's layout
            // character index before comparing.
            int spacerCharacterIndex = layoutLine.StartCharacterIndex + characterIndex;
            foreach (ITextSpacer textSpacer in textSpacerList)
                if (textSpacer.CharacterIndex == spacerCharacterIndex)
                {
                    if (textSpacer.Key is TagSnapshotRange<IIntraTextSpacerTag> { Tag: not null } tag)
                        return tag;
                }
        }

        return null;
    }

    /// <summary>
    /// Gets the enumerable list of <see cref="TagSnapshotRange{TTag}"/> items, where the tag is of type <see cref="IIntraTextSpacerTag"/>.
    /// </summary>
    /// <returns>The enumerable list of <see cref="TagSnapshotRange{TTag}"/> items, where the tag is of type <see cref="IIntraTextSpacerTag"/>.</returns>
    public IEnumerable<TagSnapshotRange<TTag>> GetIntraTextSpacerTags<TTag>() where TTag : IIntraTextSpacerTag
    {
        IList<ITextSpacer> textSpacers = lineGroup.Spacers;
        if (textSpacers != null)
        {
            int lowerOffset = layoutLine.StartCharacterIndex;
            int upperOffset = lowerOffset + CharacterCount;
            foreach (ITextSpacer textSpacer in textSpacers)
            {
                if (textSpacer.CharacterIndex >= lowerOffset && textSpacer.CharacterIndex < upperOffset)
                {
                    if (textSpacer.Key is TagSnapshotRange<IIntraTextSpacerTag> { Tag: TTag tag } tagRange)
                        yield return new TagSnapshotRange<TTag>(tagRange.SnapshotRange, tag);
                }
            }
        }
        else
            yield break;
    }

    /// <summary>
    /// Gets the enumerable list of <see cref="TextBounds"/> objects representing the smallest set of bounds that contain a character range.
    /// </summary>
    /// <param name="range">A range of character location.</param>
    /// <returns>Zero, one, or more <see cref="TextBounds"/> objects.</returns>
    public IEnumerable<TextBounds> GetTextBounds(TextRange range)
    {
        TextBounds? cachedTextBounds = null;
        int textRangeStartIndex = layoutLine.StartCharacterIndex + OffsetToCharacterIndex(range.FirstOffset);
        // A zero-length range still gets a zero-width request at its start.
        int textRangeEndIndex = range.IsZeroLength ? textRangeStartIndex : layoutLine.StartCharacterIndex + OffsetToCharacterIndex(range.LastOffset);
        // When the range covers the terminator, the break character is included so the selection
        // shows past the end of the line.
        if (HasHardLineBreak && (range.FirstOffset <= EndOffset) && (range.LastOffset >= EndOffsetIncludingLineTerminator))
            textRangeEndIndex++;

        foreach (ITextBounds lineBounds in layoutLine.GetTextBounds(textRangeStartIndex, textRangeEndIndex - textRangeStartIndex, true))
        {
            DrawingRectangle textBoundsRectangle = lineBounds.Rect;
            textBoundsRectangle.X += margins.Left;
            textBoundsRectangle.Y = GetTop() + margins.Top;
            TextBounds currentTextBounds = new TextBounds(textBoundsRectangle, lineBounds.IsRightToLeft);
            if (Visibility == TextViewLineVisibility.Hidden)
            {
                currentTextBounds.IsYValid = false;
            }

            // Bounds that touch horizontally and have the same direction are merged into one
            // rectangle, which gives the fewest pieces. For example, a piece at X=10 with width 5
            // and a piece at X=15 with width 8 become X=10 with width 13.
            if (cachedTextBounds.HasValue)
            {
                if ((cachedTextBounds.Value.X + cachedTextBounds.Value.Width == currentTextBounds.X) &&
                    (cachedTextBounds.Value.IsRightToLeft == currentTextBounds.IsRightToLeft))
                {
                    textBoundsRectangle = cachedTextBounds.Value.Rect;
                    textBoundsRectangle.Width += currentTextBounds.Width;
                    TextBounds mergedTextBounds = new TextBounds(textBoundsRectangle, currentTextBounds.IsRightToLeft);
                    // A merged rectangle stays marked Y-invalid if any of its parts was.
                    if (!currentTextBounds.IsYValid)
                        mergedTextBounds.IsYValid = false;
                    cachedTextBounds = mergedTextBounds;
                }
                else
                {
                    yield return cachedTextBounds.Value;
                    cachedTextBounds = currentTextBounds;
                }
            }
            else
            {
                cachedTextBounds = currentTextBounds;
            }
        }

        // The last piece that is still open is returned after the loop.
        if (cachedTextBounds.HasValue)
            yield return cachedTextBounds.Value;
    }

	/// <summary>
	/// Gets the enumerable list of <see cref="TextBounds"/> objects representing the smallest set of bounds that contain a character range.
	/// </summary>
	/// <param name="positionRange">A range of position location.</param>
	/// <returns>Zero, one, or more <see cref="TextBounds"/> objects.</returns>
	public IEnumerable<TextBounds> GetTextBounds(TextPositionRange positionRange)
    {
        int lowerOffset = layoutLine.StartCharacterIndex + PositionToCharacterIndex(positionRange.FirstPosition);
        // Unlike the offset overload, this does not merge adjacent bounds and does not add the
        // line break.
        int upperOffset = positionRange.IsZeroLength ? lowerOffset : layoutLine.StartCharacterIndex + PositionToCharacterIndex(positionRange.LastPosition);
        using IEnumerator<ITextBounds> callCurrentLineBoundsEnumerator = layoutLine.GetTextBounds(lowerOffset, upperOffset - lowerOffset, true).GetEnumerator();
        
        while (callCurrentLineBoundsEnumerator.MoveNext())
        {
            ITextBounds currentLineBounds = callCurrentLineBoundsEnumerator.Current;
            DrawingRectangle textBoundsRectangle = currentLineBounds.Rect;
            textBoundsRectangle.X += margins.Left;
            textBoundsRectangle.Y = GetTop() + margins.Top;
            TextBounds currentTextBounds = new TextBounds(textBoundsRectangle, currentLineBounds.IsRightToLeft);
            if (Visibility == TextViewLineVisibility.Hidden)
            {
                currentTextBounds.IsYValid = false;
            }
            yield return currentTextBounds;
        }
    }

	/// <summary>
	/// Gets a value indicating whether the line contains a hard line break.
	/// </summary>
	public bool HasHardLineBreak => layoutLine.HasHardLineBreak;

	/// <summary>
	/// Gets the column where the indent for the line is set.
	/// </summary>
	public int IndentAmount
    {
        get
        {
            if (cachedIndentAmount.HasValue)
                return cachedIndentAmount.Value;

            // The indent is measured in visual columns at the first non-whitespace character, so
            // tabs count as their displayed width.
            int nonWhitespaceOffset = CharacterIndexToOffset(FirstNonWhitespaceCharacterIndex);
            cachedIndentAmount = GetCharacterColumn(nonWhitespaceOffset);
            return cachedIndentAmount.Value;
        }
    }

	/// <summary>
	/// Gets a value indicating whether this line is the first line in the buffer.
	/// </summary>
	public bool IsFirstLine => StartOffset == 0;

	/// <summary>
	/// Gets a value indicating whether this line is the last line in the buffer.
	/// </summary>
	public bool IsLastLine => EndOffset == snapshot.Length;

	/// <summary>
	/// Gets a value indicating whether this text line is pure whitespace.
	/// </summary>
	public bool IsPureWhitespace
    {
        get
        {
            // A line with no non-whitespace character before CharacterCount counts as pure
            // whitespace, and so does an empty line.
            cachedIsPureWhitespace ??= !(FirstNonWhitespaceCharacterIndex < CharacterCount);
            return cachedIsPureWhitespace.Value;
        }
    }

	/// <summary>
	/// Gets a value indicating whether the character at the specified index is a virtual character that doesn't represent an actual buffer character.
	/// </summary>
	/// <param name="index">The index of a character relative to the start of the line.</param>
	/// <param name="includeLineBreak">Value indicating whether to include an explicit line break as a virtual character.</param>
	/// <returns><c>true</c> if the character at the specified index is a virtual character; otherwise, <c>false</c>.</returns>
	public bool IsVirtualCharacter(int index, bool includeLineBreak)
    {
        // When includeLineBreak is set, the break character itself is treated as virtual.
        return index >= (layoutLine.CharacterCount - ((includeLineBreak && layoutLine.HasHardLineBreak) ? 1 : 0));
    }

	/// <summary>
	/// Gets a value indicating whether this line is a virtual line that doesn't represent an actual buffer line.
	/// </summary>
	public bool IsVirtualLine => isVirtualLine;

	/// <summary>
	/// Gets a value indicating whether the line is word-wrapped as a continuation of a previous line.
	/// </summary>
	public bool IsWrapped => wrapIndex > 0;

	/// <summary>
	/// Translates a location into a character index.
	/// </summary>
	public int LocationToCharacterIndex(int location, LocationToPositionAlgorithm locationToPositionAlgorithm)
    {
        // Hit testing works in text coordinates, so the left margin is removed first. Y is fixed
        // at the baseline because only X is tested.
        location -= margins.Left;
        int hitCharacterIndex = layoutLine.HitTest(new DrawingPoint(location, (int)layoutLine.Baseline));
        if (hitCharacterIndex == -1)
        {
            // Misses return -1 unless the algorithm allows clamping. With clamping, a miss to the
            // right gives the end and a miss to the left gives the start.
            if (locationToPositionAlgorithm != LocationToPositionAlgorithm.BestFit)
                return -1;

            if (location >= 0)
                return CharacterCount;
            else
                return 0;
        }
        else
        {
            int characterIndex = hitCharacterIndex - layoutLine.StartCharacterIndex;
            switch (locationToPositionAlgorithm)
            {
                case LocationToPositionAlgorithm.BestFit:
                    ITextBounds bounds = layoutLine.GetCharacterBounds(hitCharacterIndex, true);
                    // A point past the horizontal middle of the character in reading direction
                    // moves to the next caret stop. For right-to-left text the comparison is
                    // flipped.
                    bool isPastCharacter = (location < (bounds.X + (bounds.Width / 2)))
                        ? bounds.IsRightToLeft
                        : !bounds.IsRightToLeft;

                    if (isPastCharacter)
                        return layoutLine.GetNextCaretCharacterIndex(hitCharacterIndex) - layoutLine.StartCharacterIndex;
                    else
                        return characterIndex;

                case LocationToPositionAlgorithm.Absolute:
                    // A hit on the end of a soft-wrapped segment is not a real character, so it
                    // counts as a miss. A hard break still counts as a hit.
                    if ((characterIndex >= CharacterCount) && !HasHardLineBreak)
                        return -1;
                    else
                        return characterIndex;

                default:
                    return characterIndex;
            }
        }
    }

	/// <summary>
	/// Translates a location into a buffer offset.
	/// </summary>
	public int LocationToOffset(int location, LocationToPositionAlgorithm locationToPositionAlgorithm)
    {
        int callCharacterIndex = LocationToCharacterIndex(location, locationToPositionAlgorithm);

        return callCharacterIndex != -1 ? CharacterIndexToOffset(callCharacterIndex) : -1;
    }

	/// <summary>
	/// Translates a location into a position.
	/// </summary>
	public TextPosition LocationToPosition(int location, LocationToPositionAlgorithm locationToPositionAlgorithm)
    {
        return LocationToPosition(location, locationToPositionAlgorithm, false);
    }

	/// <summary>
	/// Translates a location into a position.
	/// </summary>
	public TextPosition LocationToPosition(int location, LocationToPositionAlgorithm locationToPositionAlgorithm,
        bool onlyOnLine)
    {
        // Points past the right edge of the line give virtual columns when virtual space is on or
        // when only this line is asked for.
        if (onlyOnLine || textView.SyntaxEditor.IsVirtualSpaceAtLineEndEnabled)
        {
            DrawingRectangle lineBounds = Bounds;
            if (location >= lineBounds.Right)
            {
                TextPosition endPosition = EndPosition;
                int characterSpaceWidth = lineGroup.SpaceWidth;
                // One column is counted per space width. CharacterBounds adds half a space so the
                // result rounds to the nearest column. For example, 10 pixels past the edge with a
                // space width of 7 gives 1.
                int offsetCharacters = ((location - lineBounds.Right) +
                                        (locationToPositionAlgorithm ==
                                         LocationToPositionAlgorithm.BestFit
                                            ? (characterSpaceWidth / 2)
                                            : 0)) / characterSpaceWidth;
                return new TextPosition(endPosition.Line, endPosition.Character + offsetCharacters);
            }
        }

        int offset = LocationToOffset(location, locationToPositionAlgorithm);
        if (offset == -1)
            return TextPosition.Empty;

        TextPosition result = textView.OffsetToPosition(offset);
        // A position at the line start is flagged the same way as StartPosition, which lets
        // wrap-segment starts be told apart.
        if (offset == StartOffset)
            return new TextPosition(result, true);

        return result;
    }

    /// <summary>
    /// Gets a virtual position at the end of the line, where there is typically no actual buffer character.
    /// </summary>
    public TextPosition MaxPosition
    {
        get
        {
            TextPosition endPosition = EndPosition;
            // A soft-wrapped segment ends at its real end. Lines with a hard break and the last
            // line allow an unlimited virtual column.
            return (!HasHardLineBreak && !IsLastLine)
                ? endPosition
                : new TextPosition(endPosition.Line, int.MaxValue);
        }
    }

	/// <summary>
	/// Gets the next <see cref="ITextViewLine"/> in the view.
	/// </summary>
	public ITextViewLine NextLine => View.GetViewLine(this, 1);

	/// <summary>
	/// Translates a buffer offset into a character index.
	/// </summary>
	public int OffsetToCharacterIndex(int offset)
    {
        // The offset is clamped to the line text before translating, and negative results become
        // 0.
        offset = Math.Max(StartOffset, Math.Min(EndOffset, offset));
        int callCharacterIndex = lineGroup.TextProvider.Translate(offset, TextProviderTranslateModes.FromSourceText) - layoutLine.StartCharacterIndex;
        return Math.Max(0, callCharacterIndex);
    }

	/// <summary>
	/// Gets the <see cref="TextPositionRange"/> of the line, not including the line terminator.
	/// </summary>
	public TextPositionRange PositionRange => new TextPositionRange(StartPosition, EndPosition);

	/// <summary>
	/// Translates a position into a character index.
	/// </summary>
	public int PositionToCharacterIndex(TextPosition position)
    {
        TextPosition callEndPosition = EndPosition;
        // Columns past the line end are kept as extra characters, because the offset conversion
        // would clamp them away.
        int forwardCharacterOffset = (position > callEndPosition) ? (position.Character - callEndPosition.Character) : 0;
        return OffsetToCharacterIndex(textView.PositionToOffset(position)) + forwardCharacterOffset;
    }

	/// <summary>
	/// Gets the previous <see cref="ITextViewLine"/> in the view.
	/// </summary>
	public ITextViewLine PreviousLine => View.GetViewLine(this, -1);

	/// <summary>
	/// Gets the <see cref="SavePointChangeType"/> for the line.
	/// </summary>
	public SavePointChangeType SavePointChangeType => View.SyntaxEditor.Document.UndoHistory.GetChangeTypeForLineRange(StartPosition.Line, EndPosition.Line);

	/// <summary>
	/// Gets the size of the line, including any line number adornments.
	/// </summary>
	public DrawingSize Size => new DrawingSize(margins.Left + layoutLine.Width + margins.Right, margins.Top + layoutLine.Height + margins.Bottom);

	/// <summary>
	/// Gets the range containing the text for the line, not including the line terminator.
	/// </summary>
	public TextSnapshotRange SnapshotRange => new TextSnapshotRange(snapshot, TextRange);

	/// <summary>
	/// Gets the range containing the text for the line, including the line terminator.
	/// </summary>
	public TextSnapshotRange SnapshotRangeIncludingLineTerminator => new TextSnapshotRange(snapshot, TextRangeIncludingLineTerminator);

	/// <summary>
	/// Gets the offset of the start of the line.
	/// </summary>
	public int StartOffset => startOffset;

	/// <summary>
	/// Gets the position of the start of the line.
	/// </summary>
	public TextPosition StartPosition
    {
        get
        {
            if (cachedStartPosition.IsEmpty)
                cachedStartPosition = new TextPosition(snapshot.OffsetToPosition(StartOffset), true);
            return cachedStartPosition;
        }
    }

	/// <summary>
	/// Gets or sets the tab stop level of the text on the line.
	/// </summary>
	public int TabStopLevel
    {
        get
        {
            // The tab size is kept at 1 or more to avoid dividing by zero.
            int tabSize = Math.Max(1, View.SyntaxEditor.Document.TabSize);
            return IndentAmount / tabSize;
        }
        set
        {
            // Negative levels become 0, which strips the indent.
            int tabStopLevel = Math.Max(0, value);
            string indentText = View.SyntaxEditor.Document.AutoConvertTabsToSpaces
                ? new string(' ', View.SyntaxEditor.Document.TabSize * tabStopLevel)
                : new string('\t', tabStopLevel);

            ITextChange textChange = View.CurrentSnapshot.CreateTextChange(TextChangeTypes.AutoIndent, new EditorViewTextChangeOptions(View as IEditorView) { RetainSelection = true });
            // The whole leading whitespace is replaced as one AutoIndent change that keeps the
            // selection.
            textChange.ReplaceText(new TextRange(StartOffset, FirstNonWhitespaceOffset), indentText);
            textChange.Apply();
        }
    }

    /// <summary>
    /// Gets or sets the text in the buffer which represents the line.
    /// </summary>
    /// <remarks>This is a read-write operation that may cause a time-consuming parsing operation to occur.</remarks>
    public string Text
    {
        get => textView.CurrentSnapshot.GetSubstring(TextRange);
        set => textView.SyntaxEditor.Document.ReplaceText(TextChangeTypes.TextReplacement, TextRange, value);
    }

    /// <summary>
    /// Gets the bounds containing actual text for the line.
    /// </summary>
    public DrawingRectangle TextBounds => new DrawingRectangle(margins.Left, GetTop() + margins.Top, layoutLine.Width, layoutLine.Height);

	/// <summary>
	/// Gets the <see cref="TextRange"/> containing the text for the line, not including the line terminator.
	/// </summary>
	public TextRange TextRange => new TextRange(StartOffset, EndOffset);

	/// <summary>
	/// Gets the <see cref="TextRange"/> of the line; a view line's range follows its layout, so it cannot be set.
	/// </summary>
	TextRange ITextRangeProvider.TextRange
	{
		get => TextRange;
		set => throw new NotSupportedException();
	}

	/// <summary>
	/// Gets the range containing the text for the line, including the line terminator.
	/// </summary>
	public TextRange TextRangeIncludingLineTerminator => new TextRange(StartOffset, EndOffsetIncludingLineTerminator);

	/// <summary>
	/// Gets the visual size of the content that fits on the line.
	/// </summary>
	public DrawingSize TextSize => new DrawingSize(layoutLine.Width, layoutLine.Height);

	/// <summary>
	/// Gets the top margin, in pixels, above line.
	/// </summary>
	public int TopMargin => margins.Top;

	/// <summary>
	/// Gets a string representing the line.
	/// </summary>
	public override string ToString()
    {
        return string.Format(System.Globalization.CultureInfo.CurrentCulture, "{0} {1}", VisibleStartPosition, TextRangeIncludingLineTerminator);
    }

	/// <summary>
	/// Gets a value indicating the amount that the Y coordinate is translated up or down within the text view, which is used to determine the view's scroll offset without resorting to arduous calculations.
	/// </summary>
	public int TranslationY => translationY;

	/// <summary>
	/// Gets the <see cref="ITextView"/> that owns the line.
	/// </summary>
	public ITextView View => textView;

	/// <summary>
	/// Gets the <see cref="TextViewLineVisibility"/> for the line.
	/// </summary>
	public TextViewLineVisibility Visibility
    {
        get => visibility;
        internal set => visibility = value;
    }

	/// <summary>
	/// Gets an enumerable list of <see cref="TextSnapshotRange"/> objects that intersect with the cached set of visible document ranges.
	/// </summary>
	public IEnumerable<TextSnapshotRange> VisibleSnapshotRanges
    {
        get
        {
            TextRange lineRange = TextRangeIncludingLineTerminator;
            using IEnumerator<TextRange> callRangeIteratorEnumerator = lineGroup.GetVisibleRanges().GetEnumerator();

            while (callRangeIteratorEnumerator.MoveNext())
            {
                TextRange range = callRangeIteratorEnumerator.Current;
                if (range.IntersectsWith(lineRange))
                {
                    yield return new TextSnapshotRange(snapshot, Math.Max(range.StartOffset, lineRange.StartOffset), Math.Min(range.EndOffset, lineRange.EndOffset));
                }
            }
        }
    }

	/// <summary>
	/// Gets the visible start position of the line, after accounting for hidden portions of the line due to wrapping, collapsed regions, etc.
	/// </summary>
	public TextPosition VisibleStartPosition
    {
        get
        {
            if (cachedVisibleStartPosition.IsEmpty)
            {
                int visibleStartOffset = 0;
                TextRange visibleRange = lineGroup.GetVisibleRanges().FirstOrDefault();
                // The line starts inside a hidden range. A zero-width collapsed spacer at index 0
                // moves the visible start to the spacer's end.
                if (StartOffset < visibleRange.StartOffset)
                {
                    TagSnapshotRange<IIntraTextSpacerTag> collapsedRegionTagSnapshotRange = GetIntraTextSpacerTag(0);
                    if (collapsedRegionTagSnapshotRange?.Tag is IIntraTextSpacerTag collapsedRegionSpacerTag &&
                        (collapsedRegionSpacerTag.Key != null) &&
                        (collapsedRegionSpacerTag.Size.Width == 0))
                        visibleStartOffset = Math.Max(0, collapsedRegionTagSnapshotRange.SnapshotRange.EndOffset - StartOffset);
                }
                
                // The Empty position marks the cache as not yet computed, so it is filled only
                // once for each snapshot reset.
                cachedVisibleStartPosition = (visibleStartOffset > 0)
                    ? snapshot.OffsetToPosition(StartOffset + visibleStartOffset)
                    : StartPosition;
            }

            return cachedVisibleStartPosition;
        }
    }

	/// <summary>
	/// Gets the 0-based index within the word-wrap sequence; 0 for the original (non-wrapped) line start.
	/// </summary>
	public int WordWrapIndex => wrapIndex;
    #endregion

    #region Private Methods

    private ITextBufferReader CreateBufferReader()
    {
        return snapshot.GetReader(0).BufferReader;
    }

	#endregion
}
