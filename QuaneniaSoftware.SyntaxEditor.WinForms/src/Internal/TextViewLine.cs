/*
 * Models one visual row of a document line in a WinForms syntax editor: the wrapped segment
 * `wordWrapIndex` of the layout lines held by `editorViewLine`. The constructor turns that layout
 * line's character indexes into snapshot offsets through the line's text provider. It then folds
 * top and bottom margins from intra-line spacer tags around the row. Geometry queries (bounds,
 * character bounds, hit testing) shift the layout line's coordinates by the left margin and by `Y`
 * plus the top margin. Positions are computed lazily against the current snapshot and cleared by
 * `UpdateSnapshot`, while the view moves the row through `SetY`, `ShiftOffsets`,
 * `SetHorizontalMargins` and `Change`.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Tagging;
using QuaneniaSoftware.Text.Undo;
using QuaneniaSoftware.UI.WinForms.Controls.Rendering;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;

namespace QuaneniaSoftware.Internal;

internal class TextViewLine : ITextViewLine, ITextRangeProvider
{
	/// <summary>
	/// Cached result of `Bounds`. `SetHorizontalMargins` and any `Change` other than `None` clear
	/// it, and `SetY` keeps its Y in step.
	/// </summary>
	private Rectangle? cachedBounds;

	private TextViewLineChange change;

	/// <summary>
	/// Offset just past this row, including a hard line break if there is one; `EndOffset`
	/// subtracts one for that break.
	/// </summary>
	private int endOffsetIncludingLineTerminator;

	/// <summary>
	/// Filled on first read of `EndPosition`; `Empty` means not yet computed, and `UpdateSnapshot`
	/// resets it.
	/// </summary>
	private TextPosition endPosition = TextPosition.Empty;

	/// <summary>
	/// Relative to this row's first character; unlike the position caches, `UpdateSnapshot` does
	/// not reset it, nor `indentAmount` or `isPureWhitespace`.
	/// </summary>
	private int? firstNonWhitespaceCharacterIndex;

	private int? indentAmount;

	/// <summary>
	/// Only the spacer tag ranges that actually gave this row a top or bottom margin; stays null
	/// when none did.
	/// </summary>
	private IList<TagSnapshotRange<IIntraLineSpacerTag>> intraLineSpacerTagRanges;

	private bool? isPureWhitespace;

	private SAJ editorViewLine;

	private ITextLayoutLine layoutLine;

	/// <summary>
	/// Selects which entry of `editorViewLine.Lines` this row shows; 0 is the first segment, and
	/// any higher value means a wrapped continuation.
	/// </summary>
	private int wordWrapIndex;

	/// <summary>
	/// Left and Right come from `SetHorizontalMargins`, Top and Bottom from spacer tags; all four
	/// surround the layout line's own size.
	/// </summary>
	private Padding margin;

	private ITextSnapshot snapshot;

	private int startOffset;

	private TextPosition startPosition = TextPosition.Empty;

	/// <summary>
	/// Vertical distance moved by `SetY`, zeroed when `Change` is set to `None`.
	/// </summary>
	private int translationY;

	private ITextView view;

	private int y;

	private IEnumerable<TextSnapshotRange> visibleSnapshotRanges;

	private TextPosition visibleStartPosition = TextPosition.Empty;

	private TextViewLineVisibility visibility;

	public float Baseline => layoutLine.Baseline;

	public int BottomMargin => margin.Bottom;

	public Rectangle Bounds
	{
		get
		{
			if (!cachedBounds.HasValue)
			{
				// X is always 0 and the size spans both horizontal margins, e.g. margins 10 and 4
				// around a 200-wide layout line give a width of 214.
				cachedBounds = new Rectangle(0, Y, margin.Left + layoutLine.Width + margin.Right, margin.Top + layoutLine.Height + margin.Bottom);
			}
			return cachedBounds.Value;
		}
	}

	public TextViewLineChange Change
	{
		get
		{
			return change;
		}
		internal set
		{
			change = value;
			// Setting `None` zeroes the translation; any other change discards the cached bounds
			// so they are rebuilt from the current margins and layout.
			if (change == TextViewLineChange.None)
			{
				translationY = 0;
			}
			else
			{
				cachedBounds = null;
			}
		}
	}

	/// <summary>
	/// The layout line counts a hard line break as one character, which is excluded here, e.g. a
	/// layout count of 6 with a break gives 5.
	/// </summary>
	public int CharacterCount => layoutLine.CharacterCount - (layoutLine.HasHardLineBreak ? 1 : 0);

	public int EndOffset => endOffsetIncludingLineTerminator - (layoutLine.HasHardLineBreak ? 1 : 0);

	public int EndOffsetIncludingLineTerminator => endOffsetIncludingLineTerminator;

	public TextPosition EndPosition
	{
		get
		{
			if (!endPosition.IsEmpty)
			{
				return endPosition;
			}
			return endPosition = snapshot.OffsetToPosition(EndOffset);
		}
	}

	public TextPosition EndPositionIncludingLineTerminator
	{
		get
		{
			TextPosition endPosition = EndPosition;
			if (!layoutLine.HasHardLineBreak)
			{
				return endPosition;
			}
			// The line terminator is treated as one character just past `EndPosition`.
			return new TextPosition(endPosition.Line, endPosition.Character + 1);
		}
	}

	public int FirstNonWhitespaceCharacterIndex
	{
		get
		{
			if (!firstNonWhitespaceCharacterIndex.HasValue)
			{
				// `Lazy` defers `CreateBufferReader` until something reads its `Value`.
				Lazy<ITextBufferReader> readerFactory = new Lazy<ITextBufferReader>(CreateBufferReader);
				ITextBufferReader reader = null;
				// Subtracting `StartCharacterIndex` makes the result relative to this row.
				firstNonWhitespaceCharacterIndex = editorViewLine.rwi(readerFactory, ref reader, wordWrapIndex) - layoutLine.StartCharacterIndex;
			}
			return firstNonWhitespaceCharacterIndex.Value;
		}
	}

	public int FirstNonWhitespaceOffset => CharacterIndexToOffset(FirstNonWhitespaceCharacterIndex);

	public bool HasHardLineBreak => layoutLine.HasHardLineBreak;

	public int IndentAmount
	{
		get
		{
			if (!indentAmount.HasValue)
			{
				int startOffset = CharacterIndexToOffset(FirstNonWhitespaceCharacterIndex);
				// The indent is a visual column measured from pixel X by `GetCharacterColumn`, so
				// tabs count by their rendered width rather than as one character.
				indentAmount = GetCharacterColumn(startOffset);
			}
			return indentAmount.Value;
		}
	}

	public bool IsFirstLine => StartOffset == 0;

	public bool IsLastLine => EndOffset == snapshot.Length;

	public bool IsPureWhitespace
	{
		get
		{
			if (!isPureWhitespace.HasValue)
			{
				// True when the first non-whitespace index is at or beyond `CharacterCount`, e.g.
				// index 4 on a 4-character row.
				isPureWhitespace = FirstNonWhitespaceCharacterIndex >= CharacterCount;
			}
			return isPureWhitespace.Value;
		}
	}

	public bool IsVirtualLine => false;

	public bool IsWrapped => wordWrapIndex > 0;

	public TextPosition MaxPosition
	{
		get
		{
			TextPosition endPosition = EndPosition;
			// After a hard break or at document end, the maximum character becomes `int.MaxValue`;
			// a soft-wrapped row that continues stops at its `EndPosition`.
			if (HasHardLineBreak || IsLastLine)
			{
				return new TextPosition(endPosition.Line, int.MaxValue);
			}
			return endPosition;
		}
	}

	public ITextViewLine NextLine => View.GetViewLine(this, 1);

	public TextPositionRange PositionRange => new TextPositionRange(StartPosition, EndPosition);

	public ITextViewLine PreviousLine => View.GetViewLine(this, -1);

	/// <summary>
	/// Asks the undo history about the range of document lines from this row's start line to its
	/// end line.
	/// </summary>
	public SavePointChangeType SavePointChangeType => ((ITextDocument)view.SyntaxEditor.Document).UndoHistory.GetChangeTypeForLineRange(StartPosition.Line, EndPosition.Line);

	public Size Size => new Size(margin.Left + layoutLine.Width + margin.Right, margin.Top + layoutLine.Height + margin.Bottom);

	public TextSnapshotRange SnapshotRange => new TextSnapshotRange(snapshot, TextRange);

	public TextSnapshotRange SnapshotRangeIncludingLineTerminator => new TextSnapshotRange(snapshot, TextRangeIncludingLineTerminator);

	public int StartOffset => startOffset;

	public TextPosition StartPosition
	{
		get
		{
			if (!startPosition.IsEmpty)
			{
				return startPosition;
			}
			return startPosition = new TextPosition(snapshot.OffsetToPosition(StartOffset), true);
		}
	}

	public int TabStopLevel
	{
		get
		{
			// `Math.Max` keeps a zero or negative tab size from dividing by zero; indent 9 with
			// tab size 4 gives level 2.
			int num = Math.Max(1, ((ITextDocument)View.SyntaxEditor.Document).TabSize);
			return IndentAmount / num;
		}
		set
		{
			// Negative levels clamp to 0, which removes all leading whitespace.
			int num = Math.Max(0, value);
			// Level 2 with tab size 4 gives eight spaces when tabs are converted, otherwise two
			// tab characters.
			string text = (((ITextDocument)View.SyntaxEditor.Document).AutoConvertTabsToSpaces ? new string(' ', ((ITextDocument)View.SyntaxEditor.Document).TabSize * num) : new string('\t', num));
			ITextChange textChange = View.CurrentSnapshot.CreateTextChange(TextChangeTypes.AutoIndent, new EditorViewTextChangeOptions(View)
			{
				RetainSelection = true
			});
			// Only the leading whitespace from `StartOffset` up to the first non-whitespace offset
			// is replaced, as one `AutoIndent` change that keeps the selection.
			textChange.ReplaceText(new TextRange(StartOffset, FirstNonWhitespaceOffset), text);
			textChange.Apply();
		}
	}

	public string Text
	{
		get
		{
			// Excludes the line terminator, since `TextRange` ends at `EndOffset`.
			return view.CurrentSnapshot.GetSubstring(TextRange);
		}
		set
		{
			((ITextDocument)view.SyntaxEditor.Document).ReplaceText(TextChangeTypes.TextReplacement, TextRange, value);
		}
	}

	public Rectangle TextBounds => new Rectangle(margin.Left, Y + margin.Top, layoutLine.Width, layoutLine.Height);

	public TextRange TextRange
	{
		get
		{
			return new TextRange(StartOffset, EndOffset);
		}
		set
		{
			// The range is derived from the row's offsets and cannot be assigned.
			throw new NotSupportedException();
		}
	}

	public TextRange TextRangeIncludingLineTerminator => new TextRange(StartOffset, EndOffsetIncludingLineTerminator);

	public Size TextSize => new Size(layoutLine.Width, layoutLine.Height);

	public int TopMargin => margin.Top;

	public int TranslationY => translationY;

	public ITextView View => view;

	public TextViewLineVisibility Visibility
	{
		get
		{
			return visibility;
		}
		internal set
		{
			visibility = value;
		}
	}

	public IEnumerable<TextSnapshotRange> VisibleSnapshotRanges
	{
		get
		{
			if (visibleSnapshotRanges != null)
			{
				yield break;
			}
			// Each range from `editorViewLine.Dwx` is clipped to the row including its terminator,
			// e.g. range 5–20 on row 10–15 yields 10–15; ranges that do not intersect are skipped.
			TextRange lineRange = TextRangeIncludingLineTerminator;
			foreach (TextRange range in editorViewLine.Dwx())
			{
				if (range.IntersectsWith(lineRange))
				{
					yield return new TextSnapshotRange(snapshot, Math.Max(range.StartOffset, lineRange.StartOffset), Math.Min(range.EndOffset, lineRange.EndOffset));
				}
			}
		}
	}

	public TextPosition VisibleStartPosition
	{
		get
		{
			if (visibleStartPosition.IsEmpty)
			{
				int num = 0;
				TextRange firstVisibleRange = editorViewLine.Dwx().FirstOrDefault();
				// Only when the row begins before the first range from `Dwx` can a leading spacer
				// push the visible start forward.
				if (StartOffset < firstVisibleRange.StartOffset)
				{
					TagSnapshotRange<IIntraTextSpacerTag> tagRange = GetIntraTextSpacerTag(0);
					IIntraTextSpacerTag intraTextSpacerTag = tagRange?.Tag;
					// The spacer must carry a key and have zero width to be skipped over.
					if (intraTextSpacerTag != null && intraTextSpacerTag.Key != null && intraTextSpacerTag.Size.Width == 0)
					{
						// E.g. `StartOffset` 100 and a spacer tag range ending at 104 move the
						// visible start to offset 104.
						num = Math.Max(0, tagRange.SnapshotRange.EndOffset - StartOffset);
					}
				}
				if (num > 0)
				{
					visibleStartPosition = snapshot.OffsetToPosition(StartOffset + num);
				}
				else
				{
					visibleStartPosition = StartPosition;
				}
			}
			return visibleStartPosition;
		}
	}

	public int WordWrapIndex => wordWrapIndex;

	internal SAJ EditorViewLine => editorViewLine;

	internal ITextLayoutLine LayoutLine => layoutLine;

	internal int Y => y;

	public TextViewLine(ITextView view, SAJ editorViewLine, int wordWrapIndex)
	{
		// Throws on a null view or line, or a wrap index outside `editorViewLine.Lines`.
		if (view == null)
		{
			throw new ArgumentNullException(nameof(view));
		}
		if (editorViewLine == null)
		{
			throw new ArgumentNullException(nameof(editorViewLine));
		}
		if (wordWrapIndex < 0 || wordWrapIndex >= editorViewLine.Lines.Count)
		{
			throw new ArgumentOutOfRangeException(nameof(wordWrapIndex));
		}
		this.view = view;
		this.editorViewLine = editorViewLine;
		this.wordWrapIndex = wordWrapIndex;
		layoutLine = editorViewLine.Lines[wordWrapIndex];
		ITextProvider textProvider = editorViewLine.TextProvider;
		// Both offsets are translated from layout character indexes; the end uses `PreferEnd` and
		// covers the full layout count, including any hard break.
		startOffset = textProvider.Translate(layoutLine.StartCharacterIndex, TextProviderTranslateModes.ToOffset);
		endOffsetIncludingLineTerminator = textProvider.Translate(layoutLine.StartCharacterIndex + layoutLine.CharacterCount, TextProviderTranslateModes.ToOffset | TextProviderTranslateModes.PreferEnd);
		snapshot = view.CurrentSnapshot;
		// Must run after the offsets are set, because it reads `TextRangeIncludingLineTerminator`.
		InitializeSpacerMargins();
	}

	/// <summary>
	/// For each tag, the top margin applies when the tag starts in this row. The bottom margin
	/// applies when it ends here or the row reaches the snapshot end. The largest value of each
	/// wins, e.g. tags with top margins 4 and 8 give Top 8.
	/// </summary>
	private void InitializeSpacerMargins()
	{
		IList<TagSnapshotRange<IIntraLineSpacerTag>> tagRanges = editorViewLine.Xwu();
		if (tagRanges == null)
		{
			return;
		}
		TextRange textRangeIncludingLineTerminator = TextRangeIncludingLineTerminator;
		foreach (TagSnapshotRange<IIntraLineSpacerTag> tagRange in tagRanges)
		{
			IIntraLineSpacerTag tag = tagRange?.Tag;
			if (tag == null)
			{
				continue;
			}
			bool flag = false;
			if (tag.TopMargin > 0 && textRangeIncludingLineTerminator.Contains(tagRange.SnapshotRange.StartOffset))
			{
				margin.Top = Math.Max(margin.Top, tag.TopMargin);
				flag = true;
			}
			if (tag.BottomMargin > 0 && (textRangeIncludingLineTerminator.Contains(tagRange.SnapshotRange.EndOffset) || textRangeIncludingLineTerminator.EndOffset == tagRange.SnapshotRange.Snapshot.Length))
			{
				margin.Bottom = Math.Max(margin.Bottom, tag.BottomMargin);
				flag = true;
			}
			if (flag)
			{
				if (intraLineSpacerTagRanges == null)
				{
					intraLineSpacerTagRanges = new List<TagSnapshotRange<IIntraLineSpacerTag>>();
				}
				intraLineSpacerTagRanges.Add(tagRange);
			}
		}
	}

	/// <summary>
	/// Yields only items from `editorViewLine.cw7` whose range overlaps the row including its
	/// terminator; touching at a boundary does not count, e.g. on row 10–20, item 20–25 is skipped
	/// while 19–25 is kept.
	/// </summary>
	internal IEnumerable<nAn> GetIntersectingItems()
	{
		IList<nAn> items = editorViewLine.cw7();
		if (items == null)
		{
			yield break;
		}
		foreach (nAn item in items)
		{
			TextRange range = item.bww();
			if (range.StartOffset >= EndOffsetIncludingLineTerminator || range.EndOffset <= StartOffset)
			{
				continue;
			}
			yield return item;
		}
	}

	/// <summary>
	/// Swaps the snapshot and clears the cached positions and visible ranges; offsets, bounds and
	/// whitespace caches are left as they are.
	/// </summary>
	internal void UpdateSnapshot(ITextSnapshot snapshot)
	{
		this.snapshot = snapshot;
		endPosition = TextPosition.Empty;
		startPosition = TextPosition.Empty;
		visibleSnapshotRanges = null;
		visibleStartPosition = TextPosition.Empty;
		editorViewLine.aw5(snapshot);
	}

	internal void SetHorizontalMargins(int left, int right)
	{
		margin.Left = left;
		margin.Right = right;
		cachedBounds = null;
	}

	internal void SetY(int newY, bool accumulateTranslation)
	{
		// The translation is the move from the old `y`. E.g. moving 100 to 130 then to 120 gives
		// 30 then 20 when accumulating, but -10 otherwise.
		int num = newY - y;
		if (accumulateTranslation)
		{
			translationY += num;
		}
		else
		{
			translationY = num;
		}
		if (num != 0)
		{
			y = newY;
			// Cached bounds keep their size and only their Y is updated, so no relayout is needed.
			if (cachedBounds.HasValue)
			{
				Rectangle value = cachedBounds.Value;
				value.Y = y;
				cachedBounds = value;
			}
		}
	}

	/// <summary>
	/// Moves both offsets by `delta`; only the row with `wordWrapIndex` 0 also passes `delta` to
	/// `editorViewLine.zwS`.
	/// </summary>
	internal void ShiftOffsets(int delta)
	{
		startOffset += delta;
		endOffsetIncludingLineTerminator += delta;
		if (wordWrapIndex == 0)
		{
			editorViewLine.zwS(delta);
		}
	}

	public override bool Equals(object obj)
	{
		// Two rows are equal when they share the same layout line instance and wrap index.
		if (obj is TextViewLine other && layoutLine == other.layoutLine)
		{
			return wordWrapIndex == other.wordWrapIndex;
		}
		return false;
	}

	private ITextBufferReader CreateBufferReader()
	{
		return snapshot.GetReader(0).BufferReader;
	}

	/// <summary>
	/// Shares the cache behind `FirstNonWhitespaceCharacterIndex`, but the caller supplies the
	/// reader factory and a reader by reference, so one reader can serve many rows.
	/// </summary>
	public int GetFirstNonWhitespaceCharacterIndex(Lazy<ITextBufferReader> readerFactory, ref ITextBufferReader reader)
	{
		if (!firstNonWhitespaceCharacterIndex.HasValue)
		{
			firstNonWhitespaceCharacterIndex = editorViewLine.rwi(readerFactory, ref reader, wordWrapIndex) - layoutLine.StartCharacterIndex;
		}
		return firstNonWhitespaceCharacterIndex.Value;
	}

	public int CharacterIndexToOffset(int characterIndex)
	{
		// Clamps to 0 through `CharacterCount` before adding the row start, e.g. -3 becomes 0 and
		// 50 on a 20-character row becomes 20.
		int num = layoutLine.StartCharacterIndex + Math.Max(0, Math.Min(CharacterCount, characterIndex));
		return editorViewLine.TextProvider.Translate(num, TextProviderTranslateModes.ToOffset);
	}

	public TextPosition CharacterIndexToPosition(int characterIndex)
	{
		TextPosition endPosition = EndPosition;
		// Indexes beyond `CharacterCount` are virtual space past the end, e.g. count 10, index 13
		// and end character 10 give character 13.
		int num = characterIndex - CharacterCount;
		if (num <= 0)
		{
			int num2 = CharacterIndexToOffset(characterIndex);
			return view.OffsetToPosition(num2);
		}
		return new TextPosition(endPosition.Line, endPosition.Character + num);
	}

	public override int GetHashCode()
	{
		return editorViewLine.GetHashCode() ^ wordWrapIndex.GetHashCode();
	}

	public IEnumerable<TagSnapshotRange<TTag>> GetIntraLineSpacerTags<TTag>() where TTag : IIntraLineSpacerTag
	{
		if (intraLineSpacerTagRanges == null)
		{
			yield break;
		}
		foreach (TagSnapshotRange<IIntraLineSpacerTag> tagRange in intraLineSpacerTagRanges)
		{
			// A tag is returned when it is of the asked type, a derived type or an implementing
			// type.
			if (tagRange.Tag is TTag)
			{
				yield return new TagSnapshotRange<TTag>(tagRange.SnapshotRange, (TTag)(object)tagRange.Tag);
			}
		}
	}

	public TextBounds GetIntraTextSpacerBounds(object key)
	{
		if (key == null)
		{
			throw new ArgumentNullException(nameof(key));
		}
		IList<ITextSpacer> spacers = editorViewLine.Spacers;
		if (spacers != null)
		{
			int startCharacterIndex = layoutLine.StartCharacterIndex;
			int num = startCharacterIndex + CharacterCount;
			foreach (ITextSpacer spacer in spacers)
			{
				// Only spacers inside this row (excluding a hard break) are considered.
				if (spacer.CharacterIndex < startCharacterIndex || spacer.CharacterIndex >= num)
				{
					continue;
				}
				TagSnapshotRange<IIntraTextSpacerTag> tagRange = spacer.Key as TagSnapshotRange<IIntraTextSpacerTag>;
				if (tagRange == null)
				{
					continue;
				}
				IIntraTextSpacerTag tag = tagRange.Tag;
				// The key is matched by reference comparison, not `Equals`.
				if (tag == null || tag.Key != key)
				{
					continue;
				}
				ITextBounds textBounds = layoutLine.GetTextBounds(spacer.CharacterIndex, 1, false).FirstOrDefault();
				if (textBounds == null)
				{
					// If the layout gives no bounds for the spacer, the search stops and `Empty`
					// is returned.
					break;
				}
				Rectangle rect = textBounds.Rect;
				rect.X += margin.Left;
				rect.Y = Y + margin.Top;
				return new TextBounds(rect, textBounds.IsRightToLeft);
			}
		}
		return TextBounds.Empty;
	}

	public TagSnapshotRange<IIntraTextSpacerTag> GetIntraTextSpacerTag(int characterIndex)
	{
		IList<ITextSpacer> spacers = editorViewLine.Spacers;
		if (spacers != null)
		{
			// `characterIndex` is relative to this row and is not range-checked; the first spacer
			// at that absolute index with a non-null tag wins.
			int target = layoutLine.StartCharacterIndex + characterIndex;
			foreach (ITextSpacer item in spacers)
			{
				if (item.CharacterIndex == target)
				{
					TagSnapshotRange<IIntraTextSpacerTag> tagRange = item.Key as TagSnapshotRange<IIntraTextSpacerTag>;
					if (tagRange != null && tagRange.Tag != null)
					{
						return tagRange;
					}
				}
			}
		}
		return null;
	}

	public IEnumerable<TagSnapshotRange<TTag>> GetIntraTextSpacerTags<TTag>() where TTag : IIntraTextSpacerTag
	{
		IList<ITextSpacer> spacers = editorViewLine.Spacers;
		if (spacers == null)
		{
			yield break;
		}
		int startCharacterIndex = layoutLine.StartCharacterIndex;
		int endCharacterIndex = startCharacterIndex + CharacterCount;
		foreach (ITextSpacer spacer in spacers)
		{
			if (spacer.CharacterIndex < startCharacterIndex || spacer.CharacterIndex >= endCharacterIndex)
			{
				continue;
			}
			TagSnapshotRange<IIntraTextSpacerTag> tagRange = spacer.Key as TagSnapshotRange<IIntraTextSpacerTag>;
			if (tagRange == null)
			{
				continue;
			}
			IIntraTextSpacerTag tag = tagRange.Tag;
			// Tags are returned when they are of `TTag` or a type derived from or implementing it.
			if (tag != null && tag is TTag)
			{
				yield return new TagSnapshotRange<TTag>(tagRange.SnapshotRange, (TTag)(object)tag);
			}
		}
	}

	public IEnumerable<TextBounds> GetTextBounds(TextRange textRange)
	{
		// `OffsetToCharacterIndex` clamps both ends to the row, so ranges reaching past it are cut
		// to fit.
		int firstIndex = layoutLine.StartCharacterIndex + OffsetToCharacterIndex(textRange.FirstOffset);
		int lastIndex = (textRange.IsZeroLength ? firstIndex : (layoutLine.StartCharacterIndex + OffsetToCharacterIndex(textRange.LastOffset)));
		// When the range starts at or before `EndOffset` and reaches
		// `EndOffsetIncludingLineTerminator`, the hard break character is included.
		if (HasHardLineBreak && textRange.FirstOffset <= EndOffset && textRange.LastOffset >= EndOffsetIncludingLineTerminator)
		{
			lastIndex++;
		}
		TextBounds? pendingBounds = null;
		foreach (ITextBounds bounds in layoutLine.GetTextBounds(firstIndex, lastIndex - firstIndex, true))
		{
			Rectangle rect = bounds.Rect;
			rect.X += margin.Left;
			rect.Y = Y + margin.Top;
			TextBounds textBounds = new TextBounds(rect, bounds.IsRightToLeft);
			if (Visibility == TextViewLineVisibility.Hidden)
			{
				textBounds.IsYValid = false;
			}
			if (pendingBounds.HasValue)
			{
				TextBounds previous = pendingBounds.Value;
				// Adjacent rectangles with the same direction are merged, e.g. a 10-wide one at X
				// 20 and a 15-wide one at X 30 become one 25-wide rectangle at X 20.
				if (previous.X + previous.Width == textBounds.X && previous.IsRightToLeft == textBounds.IsRightToLeft)
				{
					Rectangle mergedRect = previous.Rect;
					mergedRect.Width += textBounds.Width;
					TextBounds merged = new TextBounds(mergedRect, textBounds.IsRightToLeft);
					if (!textBounds.IsYValid)
					{
						merged.IsYValid = false;
					}
					pendingBounds = merged;
					continue;
				}
				yield return previous;
			}
			pendingBounds = textBounds;
		}
		if (pendingBounds.HasValue)
		{
			yield return pendingBounds.Value;
		}
	}

	public IEnumerable<TextBounds> GetTextBounds(TextPositionRange positionRange)
	{
		// Unlike the offset overload, this neither merges rectangles nor adds the line terminator.
		int firstIndex = layoutLine.StartCharacterIndex + PositionToCharacterIndex(positionRange.FirstPosition);
		int lastIndex = (positionRange.IsZeroLength ? firstIndex : (layoutLine.StartCharacterIndex + PositionToCharacterIndex(positionRange.LastPosition)));
		foreach (ITextBounds bounds in layoutLine.GetTextBounds(firstIndex, lastIndex - firstIndex, true))
		{
			Rectangle rect = bounds.Rect;
			rect.X += margin.Left;
			rect.Y = Y + margin.Top;
			TextBounds textBounds = new TextBounds(rect, bounds.IsRightToLeft);
			if (Visibility == TextViewLineVisibility.Hidden)
			{
				textBounds.IsYValid = false;
			}
			yield return textBounds;
		}
	}

	public int GetCharacterColumn(int offset)
	{
		// Pixel X relative to the text, divided by the space width and rounded, e.g. X 58, left
		// margin 10 and space width 8 give column 6.
		return (int)Math.Round((double)(GetCharacterBounds(offset).X - margin.Left) / (double)Math.Max(1, editorViewLine.SpaceWidth));
	}

	public int GetCharacterColumn(TextPosition position)
	{
		int num = GetCharacterColumn(view.PositionToOffset(position));
		TextPosition endPosition = EndPosition;
		if (position <= endPosition)
		{
			return num;
		}
		// Positions past `EndPosition` add their extra characters as columns, e.g. an end column
		// of 12 and a position 4 characters past the end give 16.
		return num + (position.Character - endPosition.Character);
	}

	public TextBounds GetCharacterBounds(int offset)
	{
		int characterIndex = layoutLine.StartCharacterIndex + OffsetToCharacterIndex(offset);
		ITextBounds characterBounds = layoutLine.GetCharacterBounds(characterIndex, false);
		// Layout coordinates are shifted into view space, and hidden rows flag Y as not valid.
		TextBounds result = new TextBounds(margin.Left + characterBounds.X, Y + margin.Top + characterBounds.Y, characterBounds.Width, characterBounds.Height, characterBounds.IsRightToLeft);
		if (Visibility == TextViewLineVisibility.Hidden)
		{
			result.IsYValid = false;
		}
		return result;
	}

	public TextBounds GetCharacterBounds(TextPosition position)
	{
		int characterIndex = layoutLine.StartCharacterIndex + PositionToCharacterIndex(position);
		ITextBounds characterBounds = layoutLine.GetCharacterBounds(characterIndex, true);
		TextBounds result = new TextBounds(margin.Left + characterBounds.X, Y + margin.Top + characterBounds.Y, characterBounds.Width, characterBounds.Height, characterBounds.IsRightToLeft);
		if (Visibility == TextViewLineVisibility.Hidden)
		{
			result.IsYValid = false;
		}
		return result;
	}

	public bool IsVirtualCharacter(int characterIndex, bool treatLineTerminatorAsVirtual)
	{
		// With a hard break and `treatLineTerminatorAsVirtual`, the break itself counts as
		// virtual, e.g. a layout count of 6 makes index 5 virtual rather than only 6 onward.
		int lineTerminatorLength = ((treatLineTerminatorAsVirtual && layoutLine.HasHardLineBreak) ? 1 : 0);
		return characterIndex >= layoutLine.CharacterCount - lineTerminatorLength;
	}

	public int LocationToCharacterIndex(int x, LocationToPositionAlgorithm algorithm)
	{
		x -= margin.Left;
		// The hit test runs along the baseline after x is made relative to the text, so only the
		// horizontal position matters.
		int num = layoutLine.HitTest(new Point(x, (int)layoutLine.Baseline));
		if (num == -1)
		{
			if (algorithm != LocationToPositionAlgorithm.BestFit && algorithm != LocationToPositionAlgorithm.Block)
			{
				return -1;
			}
			// On a miss, `BestFit` and `Block` clamp to 0 or `CharacterCount` by the sign of x;
			// other algorithms report -1.
			return (x < 0) ? 0 : CharacterCount;
		}
		int characterIndex = num - layoutLine.StartCharacterIndex;
		if (algorithm == LocationToPositionAlgorithm.BestFit)
		{
			ITextBounds textBounds = layoutLine.GetCharacterBounds(num, true);
			// True when x lies in the trailing half of the character: the right half for
			// left-to-right text and the left half for right-to-left text. In that case the caret
			// moves to the next caret index, e.g. character X 40 width 10 and x 46 in
			// left-to-right text.
			bool flag = x >= textBounds.X + textBounds.Width / 2 == !textBounds.IsRightToLeft;
			if (flag)
			{
				characterIndex = layoutLine.GetNextCaretCharacterIndex(num) - layoutLine.StartCharacterIndex;
			}
			return characterIndex;
		}
		if (algorithm != LocationToPositionAlgorithm.Absolute)
		{
			return characterIndex;
		}
		// `Absolute` rejects hits at or past `CharacterCount` unless the row ends in a hard break.
		if (HasHardLineBreak || characterIndex < CharacterCount)
		{
			return characterIndex;
		}
		return -1;
	}

	public int LocationToOffset(int x, LocationToPositionAlgorithm algorithm)
	{
		int num = LocationToCharacterIndex(x, algorithm);
		if (num != -1)
		{
			return CharacterIndexToOffset(num);
		}
		return -1;
	}

	public TextPosition LocationToPosition(int x, LocationToPositionAlgorithm algorithm)
	{
		return LocationToPosition(x, algorithm, false);
	}

	public TextPosition LocationToPosition(int x, LocationToPositionAlgorithm algorithm, bool allowVirtualSpace)
	{
		if (allowVirtualSpace || view.SyntaxEditor.IsVirtualSpaceAtLineEndEnabled)
		{
			Rectangle bounds = Bounds;
			if (x >= bounds.Right)
			{
				int num = editorViewLine.SpaceWidth;
				// Pixels past the right edge become extra characters; `BestFit` adds half a space
				// to round, e.g. Right 200, space 8 and x 213 give 2 with `BestFit` and 1
				// otherwise.
				int extraCharacters = (x - bounds.Right + ((algorithm == LocationToPositionAlgorithm.BestFit) ? (num / 2) : 0)) / num;
				TextPosition endPosition = EndPosition;
				return new TextPosition(endPosition.Line, endPosition.Character + extraCharacters);
			}
		}
		int num2 = LocationToOffset(x, algorithm);
		if (num2 == -1)
		{
			// A miss yields `TextPosition.Empty` rather than a clamped position.
			return TextPosition.Empty;
		}
		TextPosition textPosition = view.OffsetToPosition(num2);
		if (num2 != StartOffset)
		{
			return textPosition;
		}
		return new TextPosition(textPosition, true);
	}

	public int OffsetToCharacterIndex(int offset)
	{
		// The offset is clamped to `StartOffset`…`EndOffset`, so terminator offsets map to the row
		// end, and the result is never negative.
		offset = Math.Max(StartOffset, Math.Min(EndOffset, offset));
		int num = editorViewLine.TextProvider.Translate(offset, TextProviderTranslateModes.None) - layoutLine.StartCharacterIndex;
		return Math.Max(0, num);
	}

	public int PositionToCharacterIndex(TextPosition position)
	{
		TextPosition endPosition = EndPosition;
		// Characters past `EndPosition` are added as virtual space after the clamped index.
		int num = ((!(position > endPosition)) ? 0 : (position.Character - endPosition.Character));
		int num2 = view.PositionToOffset(position);
		return OffsetToCharacterIndex(num2) + num;
	}

	public override string ToString()
	{
		// Formats the visible start and the full range with the terminator through a resource
		// string, using the current culture.
		return string.Format(CultureInfo.CurrentCulture, SRResources.EditorViewLinePropertyDescription, VisibleStartPosition, TextRangeIncludingLineTerminator);
	}
}
