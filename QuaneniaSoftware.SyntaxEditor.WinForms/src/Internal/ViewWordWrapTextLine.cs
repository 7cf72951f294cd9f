/*
 * Represents one wrapped segment (chosen by wrap index) of a layout line held by a shared context,
 * and maps between document offsets, text positions, segment-relative character indices and pixel
 * coordinates. The constructor takes the layout line from the context, turns its character indices
 * into snapshot offsets through the context's text provider, then gathers top and bottom margins
 * from intra-line spacer tags. Positions, the first non-whitespace index, indent and bounds are
 * computed on first read and cached. UpdateSnapshot clears the cached positions, and
 * SetHorizontalMargins and the Change setter clear the bounds. Pixel results add the left margin,
 * the top margin and Top, and are flagged Y-invalid while the line is hidden.
 */
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Tagging;
using QuaneniaSoftware.Text.Undo;
using QuaneniaSoftware.UI.WinForms;
using QuaneniaSoftware.UI.WinForms.Controls.Rendering;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;

namespace QuaneniaSoftware.Internal;

#pragma warning disable

internal class ViewWordWrapTextLine : ITextViewLine, ITextRangeProvider
{
	/// <summary>
	/// Cached value for Bounds; null means recompute. SetTop patches only its Y so the cache
	/// survives vertical moves.
	/// </summary>
	private Rectangle? fBounds;

	private TextViewLineChange fChange;

	private ITextView fView;

	/// <summary>
	/// Shared context whose Lines list holds this segment's layout line at wordWrapIndex; also
	/// supplies the text provider, spacers and space width.
	/// </summary>
	private rYP fContext;

	/// <summary>
	/// Stored including the hard line break character; EndOffset subtracts one when there is a hard
	/// break.
	/// </summary>
	private int fEndOffsetIncludingLineTerminator;

	private TextPosition fEndPosition;

	/// <summary>
	/// Segment-relative index, computed on first read; UpdateSnapshot does not reset it, nor
	/// fIndentAmount or isPureWhitespace.
	/// </summary>
	private int? fFirstNonWhitespaceCharacterIndex;

	private int? fIndentAmount;

	private ITextLayoutLine fLine;

	private int wordWrapIndex;

	/// <summary>
	/// Only the spacer tags that raised this line's top or bottom margin, kept for
	/// GetIntraLineSpacerTags.
	/// </summary>
	private IList<TagSnapshotRange<IIntraLineSpacerTag>> intraLineSpacerTagsRelativeToLine;

	/// <summary>
	/// Top and Bottom come from spacer tags in UpdateSpacerMargins; Left and Right come from
	/// SetHorizontalMargins.
	/// </summary>
	private System.Windows.Forms.Padding margins;

	private bool? isPureWhitespace;

	private ITextSnapshot snapshot;

	/// <summary>
	/// Holds a document offset (StartOffset returns it), not a layout character index.
	/// </summary>
	private int startCharacter;

	private TextPosition startPosition;

	private int top;

	/// <summary>
	/// Vertical distance moved by SetTop, either accumulated or the last move only.
	/// </summary>
	private int translationY;

	private TextPosition visibleStartPosition;

	private TextViewLineVisibility visibility;

	public float Baseline => fLine.Baseline;

	public int BottomMargin => margins.Bottom;

	/// <summary>
	/// X is always 0 and the width spans both horizontal margins, e.g. left 4, line width 100,
	/// right 2 gives width 106.
	/// </summary>
	public Rectangle Bounds => fBounds ?? ((Rectangle)(fBounds = new Rectangle(0, Top, margins.Left + fLine.Width + margins.Right, margins.Top + fLine.Height + margins.Bottom)));

	/// <summary>
	/// Drops the one hard line break character, so a layout count of 11 with a hard break gives 10.
	/// </summary>
	public int CharacterCount => fLine.CharacterCount - (fLine.HasHardLineBreak ? 1 : 0);

	public TextViewLineChange Change
	{
		get
		{
			return fChange;
		}
		// Setting None resets the translation but keeps the cached bounds; any other change drops
		// the cached bounds so they are rebuilt on the next read.
		internal set
		{
			fChange = value;
			if (fChange == TextViewLineChange.None)
			{
				translationY = 0;
				return;
			}
			fBounds = null;
		}
	}

	public int EndOffset => fEndOffsetIncludingLineTerminator - (fLine.HasHardLineBreak ? 1 : 0);

	public int EndOffsetIncludingLineTerminator => fEndOffsetIncludingLineTerminator;

	public TextPosition EndPosition
	{
		get
		{
			if (fEndPosition.IsEmpty)
			{
				// Cached until UpdateSnapshot empties it.
				fEndPosition = snapshot.OffsetToPosition(EndOffset);
			}
			return fEndPosition;
		}
	}

	public TextPosition EndPositionIncludingLineTerminator
	{
		get
		{
			TextPosition textPosition = EndPosition;
			if (fLine.HasHardLineBreak)
			{
				// The hard line break adds one character past EndPosition on the same line.
				return new TextPosition(textPosition.Line, textPosition.Character + 1, false);
			}
			return textPosition;
		}
	}

	public int FirstNonWhitespaceCharacterIndex
	{
		get
		{
			if (!fFirstNonWhitespaceCharacterIndex.HasValue)
			{
				// The Lazy defers creating the buffer reader until its Value is first read.
				Lazy<ITextBufferReader> lazyReader = new Lazy<ITextBufferReader>(() => snapshot.GetReader(0).BufferReader);
				ITextBufferReader reader = null;
				// fContext.TSd returns an index relative to the whole layout, so the segment's
				// StartCharacterIndex is subtracted.
				fFirstNonWhitespaceCharacterIndex = fContext.TSd(lazyReader, ref reader, wordWrapIndex) - fLine.StartCharacterIndex;
			}
			return fFirstNonWhitespaceCharacterIndex.Value;
		}
	}

	public int FirstNonWhitespaceOffset => CharacterIndexToOffset(FirstNonWhitespaceCharacterIndex);

	public bool HasHardLineBreak => fLine.HasHardLineBreak;

	public int IndentAmount
	{
		get
		{
			if (!fIndentAmount.HasValue)
			{
				int offset = CharacterIndexToOffset(FirstNonWhitespaceCharacterIndex);
				// The indent is measured in space widths from the pixel X of the first
				// non-whitespace character, see GetCharacterColumn.
				fIndentAmount = GetCharacterColumn(offset);
			}
			return fIndentAmount.Value;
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
				// True when no non-whitespace character is found inside the segment, e.g. the
				// index equals CharacterCount.
				isPureWhitespace = FirstNonWhitespaceCharacterIndex >= CharacterCount;
			}
			return isPureWhitespace.Value;
		}
	}

	public bool IsVirtualLine => false;

	/// <summary>
	/// Every segment after the first of a layout line counts as wrapped.
	/// </summary>
	public bool IsWrapped => wordWrapIndex > 0;

	/// <summary>
	/// With a layout count of 11 and a hard break, index 10 is virtual when the terminator is
	/// excluded and real otherwise.
	/// </summary>
	public bool IsVirtualCharacter(int index, bool excludeLineTerminator)
	{
		return index >= fLine.CharacterCount - ((excludeLineTerminator && fLine.HasHardLineBreak) ? 1 : 0);
	}

	public int LocationToCharacterIndex(int x, LocationToPositionAlgorithm algorithm)
	{
		// Hit testing runs at the baseline, so only the horizontal coordinate decides the result.
		x -= margins.Left;
		int num = fLine.HitTest(new Point(x, (int)fLine.Baseline));
		if (num == -1)
		{
			// On a miss only BestFit and Block clamp to the nearest end of the segment; every
			// other algorithm reports -1.
			if (algorithm != LocationToPositionAlgorithm.BestFit && algorithm != LocationToPositionAlgorithm.Block)
			{
				return -1;
			}
			if (x < 0)
			{
				return 0;
			}
			return CharacterCount;
		}
		int num2 = num - fLine.StartCharacterIndex;
		switch (algorithm)
		{
		case LocationToPositionAlgorithm.BestFit:
			{
				bool flag;
				ITextBounds characterBounds = fLine.GetCharacterBounds(num, true);
				// Clicking the trailing half of a character (right half for left-to-right, left
				// half for right-to-left) moves to the next caret stop, e.g. character at X 20
				// width 10 and x 27 left-to-right picks the next stop.
				if (x < characterBounds.X + characterBounds.Width / 2)
				{
					flag = characterBounds.IsRightToLeft;
				}
				else
				{
					flag = !characterBounds.IsRightToLeft;
				}
				if (flag)
				{
					num2 = fLine.GetNextCaretCharacterIndex(num) - fLine.StartCharacterIndex;
				}
				return num2;
			}
		case LocationToPositionAlgorithm.Absolute:
			{
				// With a hard break the terminator index itself is returned; without one, hits at
				// or past CharacterCount report -1.
				if (HasHardLineBreak)
				{
					return num2;
				}
				if (num2 >= CharacterCount)
				{
					return -1;
				}
				return num2;
			}
		default:
			return num2;
		}
	}

	public int LocationToOffset(int x, LocationToPositionAlgorithm algorithm)
	{
		int num = LocationToCharacterIndex(x, algorithm);
		if (num == -1)
		{
			return -1;
		}
		return CharacterIndexToOffset(num);
	}

	public TextPosition LocationToPosition(int x, LocationToPositionAlgorithm algorithm)
	{
		return LocationToPosition(x, algorithm, false);
	}

	public TextPosition LocationToPosition(int x, LocationToPositionAlgorithm algorithm, bool allowVirtualSpace)
	{
		if (allowVirtualSpace || fView.SyntaxEditor.IsVirtualSpaceAtLineEndEnabled)
		{
			Rectangle bounds = Bounds;
			if (x >= bounds.Right)
			{
				int spaceWidth = fContext.SpaceWidth;
				// BestFit adds half a space so the column rounds to the nearest, e.g. right edge
				// 100, space 8, x 113 gives (13 + 4) / 8 = 2 columns, otherwise 13 / 8 = 1.
				int columns = (x - bounds.Right + ((algorithm == LocationToPositionAlgorithm.BestFit) ? (spaceWidth / 2) : 0)) / spaceWidth;
				TextPosition endPosition = EndPosition;
				return new TextPosition(endPosition.Line, endPosition.Character + columns, false);
			}
		}
		int offset = LocationToOffset(x, algorithm);
		if (offset != -1)
		{
			TextPosition position = fView.OffsetToPosition(offset);
			if (offset != StartOffset)
			{
				return position;
			}
			// An offset equal to StartOffset gets the same true flag that StartPosition is built
			// with.
			return new TextPosition(position, true);
		}
		return TextPosition.Empty;
	}

	public TextPosition MaxPosition
	{
		get
		{
			TextPosition textPosition = EndPosition;
			// Lines ending in a hard break and the last line allow any character on the end line;
			// a wrapped segment that isn't last stops at its exact EndPosition.
			if (HasHardLineBreak)
			{
				return new TextPosition(textPosition.Line, int.MaxValue, false);
			}
			if (!IsLastLine)
			{
				return textPosition;
			}
			return new TextPosition(textPosition.Line, int.MaxValue, false);
		}
	}

	public ITextViewLine NextLine => View.GetViewLine(this, 1);

	public int OffsetToCharacterIndex(int offset)
	{
		// Offsets outside the segment clamp to its ends before translation, so the result stays
		// within 0 through CharacterCount.
		offset = Math.Max(StartOffset, Math.Min(EndOffset, offset));
		return fContext.TextProvider.Translate(offset, TextProviderTranslateModes.None) - fLine.StartCharacterIndex;
	}

	public TextPositionRange PositionRange => new TextPositionRange(StartPosition, EndPosition);

	public int PositionToCharacterIndex(TextPosition position)
	{
		int num = 0;
		TextPosition textPosition = EndPosition;
		// Positions past the end (virtual space) add their excess characters to the index of the
		// clamped offset, e.g. end character 10 and position character 14 add 4.
		if (position > textPosition)
		{
			num = position.Character - textPosition.Character;
		}
		int offset = fView.PositionToOffset(position);
		return OffsetToCharacterIndex(offset) + num;
	}

	public int CharacterIndexToOffset(int index)
	{
		// The index is clamped to 0 through CharacterCount before being made absolute and
		// translated to an offset.
		index = fLine.StartCharacterIndex + Math.Max(0, Math.Min(CharacterCount, index));
		return fContext.TextProvider.Translate(index, TextProviderTranslateModes.SpaceForward);
	}

	public TextPosition CharacterIndexToPosition(int index)
	{
		TextPosition textPosition = EndPosition;
		int num = index - CharacterCount;
		// Indices past CharacterCount become virtual positions on the end line rather than being
		// clamped.
		if (num > 0)
		{
			return new TextPosition(textPosition.Line, textPosition.Character + num, false);
		}
		int offset = CharacterIndexToOffset(index);
		return fView.OffsetToPosition(offset);
	}

	public ITextViewLine PreviousLine => fView.GetViewLine(this, -1);

	public SavePointChangeType SavePointChangeType => fView.SyntaxEditor.Document.UndoHistory.GetChangeTypeForLineRange(StartPosition.Line, EndPosition.Line);

	public Size Size => new Size(margins.Left + fLine.Width + margins.Right, margins.Top + fLine.Height + margins.Bottom);

	public TextSnapshotRange SnapshotRange => new TextSnapshotRange(snapshot, TextRange);

	public TextSnapshotRange SnapshotRangeIncludingLineTerminator => new TextSnapshotRange(snapshot, TextRangeIncludingLineTerminator);

	public int StartOffset => startCharacter;

	public TextPosition StartPosition
	{
		get
		{
			if (startPosition.IsEmpty)
			{
				startPosition = new TextPosition(snapshot.OffsetToPosition(StartOffset), true);
			}
			return startPosition;
		}
	}

	public int TabStopLevel
	{
		get
		{
			// Tab size is floored at 1 to avoid dividing by zero, e.g. indent 9 with tab size 4
			// gives level 2.
			int num = Math.Max(1, View.SyntaxEditor.Document.TabSize);
			return IndentAmount / num;
		}
		set
		{
			// Negative levels clamp to 0, which removes the leading whitespace entirely.
			value = Math.Max(0, value);
			// With tabs auto-converted, level 2 and tab size 4 produce eight spaces; otherwise two
			// tab characters.
			string text = ((!View.SyntaxEditor.Document.AutoConvertTabsToSpaces) ? new string('\t', value) : new string(' ', View.SyntaxEditor.Document.TabSize * value));
			ITextChange textChange = View.CurrentSnapshot.CreateTextChange(TextChangeTypes.AutoIndent, new EditorViewTextChangeOptions(View)
			{
				RetainSelection = true
			});
			// Replaces only the leading whitespace between StartOffset and the first
			// non-whitespace offset, keeping the selection.
			textChange.ReplaceText(new TextRange(StartOffset, FirstNonWhitespaceOffset), text);
			textChange.Apply();
		}
	}

	public string Text
	{
		get
		{
			// Reads from the view's current snapshot rather than the cached snapshot field, and
			// excludes the line terminator.
			return fView.CurrentSnapshot.GetSubstring(TextRange, LineTerminator.CarriageReturnNewline);
		}
		set
		{
			// Replaces only the text before the terminator.
			fView.SyntaxEditor.Document.ReplaceText(TextChangeTypes.TextReplacement, TextRange, value);
		}
	}

	/// <summary>
	/// Unlike Bounds, this rectangle sits inside the margins.
	/// </summary>
	public Rectangle TextBounds => new Rectangle(margins.Left, Top + margins.Top, fLine.Width, fLine.Height);

	public TextRange TextRange
	{
		get
		{
			return new TextRange(StartOffset, EndOffset);
		}
		set
		{
			// The range follows the layout line and cannot be assigned.
			throw new NotSupportedException();
		}
	}

	public TextRange TextRangeIncludingLineTerminator => new TextRange(StartOffset, EndOffsetIncludingLineTerminator);

	public Size TextSize => new Size(fLine.Width, fLine.Height);

	internal int Top => top;

	public int TopMargin => margins.Top;

	public int TranslationY => translationY;

	public ITextView View => fView;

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

	public TextPosition VisibleStartPosition
	{
		get
		{
			if (visibleStartPosition.IsEmpty)
			{
				int num = 0;
				// Only the first range returned by fContext.dSt is consulted.
				TextRange firstVisibleRegion = fContext.dSt().FirstOrDefault();
				if (StartOffset < firstVisibleRegion.StartOffset)
				{
					TagSnapshotRange<IIntraTextSpacerTag> spacerTagRange = GetIntraTextSpacerTag(0);
					if (spacerTagRange != null)
					{
						IIntraTextSpacerTag spacerTag = spacerTagRange.Tag;
						// Only a zero-width spacer with a key at character 0 is skipped, e.g.
						// StartOffset 50 and a spacer range ending at 58 gives the position of
						// offset 58.
						if (spacerTag != null && spacerTag.Key != null && spacerTag.Size.Width == 0)
						{
							num = Math.Max(0, spacerTagRange.SnapshotRange.EndOffset - StartOffset);
						}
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

	public IEnumerable<TextSnapshotRange> VisibleSnapshotRanges
	{
		get
		{
			TextRange textRangeIncludingLineTerminator = TextRangeIncludingLineTerminator;
			// Each range from fContext.dSt is clipped to this line including its terminator;
			// ranges that don't intersect are left out.
			foreach (TextRange current in fContext.dSt())
			{
				if (current.IntersectsWith(textRangeIncludingLineTerminator))
				{
					yield return new TextSnapshotRange(snapshot, Math.Max(current.StartOffset, textRangeIncludingLineTerminator.StartOffset), Math.Min(current.EndOffset, textRangeIncludingLineTerminator.EndOffset));
				}
			}
		}
	}

	public int WordWrapIndex => wordWrapIndex;

	public ViewWordWrapTextLine(ITextView view, rYP context, int wrapIndex)
	{
		// Empty markers make the lazy position getters compute on first read.
		fEndPosition = TextPosition.Empty;
		startPosition = TextPosition.Empty;
		visibleStartPosition = TextPosition.Empty;
		if (view == null)
		{
			throw new ArgumentNullException("view");
		}
		if (context == null)
		{
			throw new ArgumentNullException("context");
		}
		if (wrapIndex < 0 || wrapIndex >= context.Lines.Count)
		{
			throw new ArgumentOutOfRangeException("wrapIndex");
		}
		fView = view;
		fContext = context;
		wordWrapIndex = wrapIndex;
		fLine = context.Lines[wrapIndex];
		snapshot = view.CurrentSnapshot;
		ITextProvider textProvider = context.TextProvider;
		startCharacter = textProvider.Translate(fLine.StartCharacterIndex, TextProviderTranslateModes.SpaceForward);
		// The end is translated with SpaceForwardOrBackward while the start uses SpaceForward.
		fEndOffsetIncludingLineTerminator = textProvider.Translate(fLine.StartCharacterIndex + fLine.CharacterCount, TextProviderTranslateModes.SpaceForwardOrBackward);
		// Must come after the offsets are set, because it reads TextRangeIncludingLineTerminator.
		UpdateSpacerMargins();
	}

	/// <summary>
	/// Margins are only ever raised here, so several tags keep the largest value rather than
	/// summing.
	/// </summary>
	private void UpdateSpacerMargins()
	{
		IList<TagSnapshotRange<IIntraLineSpacerTag>> intraLineSpacerTags = fContext.mSr();
		if (intraLineSpacerTags == null)
		{
			return;
		}
		TextRange textRange = TextRangeIncludingLineTerminator;
		foreach (TagSnapshotRange<IIntraLineSpacerTag> item in intraLineSpacerTags)
		{
			IIntraLineSpacerTag obj = item?.Tag;
			if (obj == null)
			{
				continue;
			}
			bool flag = false;
			// A top margin applies to the line that contains the tag's start offset.
			if (obj.TopMargin > 0 && textRange.Contains(item.SnapshotRange.StartOffset))
			{
				margins.Top = Math.Max(margins.Top, obj.TopMargin);
				flag = true;
			}
			// A bottom margin applies to the line containing the tag's end, or to a line whose
			// range ends at the end of the tag's snapshot.
			if (obj.BottomMargin > 0 && (textRange.Contains(item.SnapshotRange.EndOffset) || textRange.EndOffset == item.SnapshotRange.Snapshot.Length))
			{
				margins.Bottom = Math.Max(margins.Bottom, obj.BottomMargin);
				flag = true;
			}
			if (flag)
			{
				if (intraLineSpacerTagsRelativeToLine == null)
				{
					intraLineSpacerTagsRelativeToLine = new List<TagSnapshotRange<IIntraLineSpacerTag>>();
				}
				intraLineSpacerTagsRelativeToLine.Add(item);
			}
		}
	}

	internal IEnumerable<sYA> GetOverlappingRegions()
	{
		IList<sYA> regions = fContext.BSo();
		if (regions == null)
		{
			yield break;
		}
		foreach (sYA region in regions)
		{
			TextRange range = region.ISS();
			// Regions that merely touch either end of the line are excluded.
			if (range.StartOffset >= EndOffsetIncludingLineTerminator || range.EndOffset <= StartOffset)
			{
				continue;
			}
			yield return region;
		}
	}

	internal rYP GetContext()
	{
		return fContext;
	}

	internal ITextLayoutLine GetLayoutLine()
	{
		return fLine;
	}

	/// <summary>
	/// Clears only the cached positions; bounds, indent and whitespace caches stay, and the new
	/// snapshot is also passed to fContext.FSq.
	/// </summary>
	internal void UpdateSnapshot(ITextSnapshot newSnapshot)
	{
		snapshot = newSnapshot;
		fEndPosition = TextPosition.Empty;
		startPosition = TextPosition.Empty;
		visibleStartPosition = TextPosition.Empty;
		fContext.FSq(newSnapshot);
	}

	internal void SetHorizontalMargins(int left, int right)
	{
		margins.Left = left;
		margins.Right = right;
		fBounds = null;
	}

	internal void SetTop(int newTop, bool accumulateTranslation)
	{
		// E.g. Top 100 moved to 120 gives a delta of 20, added to translationY when accumulating,
		// or replacing it otherwise; a zero delta without accumulation resets the translation to
		// 0.
		int num = newTop - top;
		if (num != 0)
		{
			top = newTop;
			if (fBounds.HasValue)
			{
				Rectangle value = fBounds.Value;
				value.Y = top;
				fBounds = value;
			}
		}
		if (accumulateTranslation)
		{
			translationY += num;
		}
		else
		{
			translationY = num;
		}
	}

	internal void ShiftOffsets(int delta)
	{
		startCharacter += delta;
		fEndOffsetIncludingLineTerminator += delta;
		// Only the segment at wrap index 0 forwards the delta to fContext.TSe.
		if (wordWrapIndex == 0)
		{
			fContext.TSe(delta);
		}
	}

	public override bool Equals(object obj)
	{
		ViewWordWrapTextLine viewWordWrapTextLine = obj as ViewWordWrapTextLine;
		// Equality needs the same layout line object and the same wrap index.
		if (viewWordWrapTextLine != null && fLine == viewWordWrapTextLine.fLine)
		{
			return wordWrapIndex == viewWordWrapTextLine.wordWrapIndex;
		}
		return false;
	}

	public TextBounds GetCharacterBounds(int offset)
	{
		// The offset is made segment-relative, clamped, then made absolute again for the layout
		// line.
		int index = fLine.StartCharacterIndex + OffsetToCharacterIndex(offset);
		ITextBounds characterBounds = fLine.GetCharacterBounds(index, false);
		TextBounds result = new TextBounds(margins.Left + characterBounds.X, Top + margins.Top + characterBounds.Y, characterBounds.Width, characterBounds.Height, characterBounds.IsRightToLeft);
		if (Visibility == TextViewLineVisibility.Hidden)
		{
			// Hidden lines still return X and size, but their Y is marked invalid.
			result.IsYValid = false;
		}
		return result;
	}

	public TextBounds GetCharacterBounds(TextPosition position)
	{
		int index = fLine.StartCharacterIndex + PositionToCharacterIndex(position);
		ITextBounds characterBounds = fLine.GetCharacterBounds(index, true);
		TextBounds result = new TextBounds(margins.Left + characterBounds.X, Top + margins.Top + characterBounds.Y, characterBounds.Width, characterBounds.Height, characterBounds.IsRightToLeft);
		if (Visibility == TextViewLineVisibility.Hidden)
		{
			result.IsYValid = false;
		}
		return result;
	}

	public int GetCharacterColumn(int offset)
	{
		TextBounds characterBounds = GetCharacterBounds(offset);
		// Converts pixels back to columns, e.g. X 44, left margin 4, space width 8 gives column 5;
		// the space width is floored at 1.
		return (int)Math.Round((characterBounds.X - margins.Left) / Math.Max(1d, (double)fContext.SpaceWidth));
	}

	public int GetCharacterColumn(TextPosition position)
	{
		int column = GetCharacterColumn(fView.PositionToOffset(position));
		// Positions in virtual space past the end add their excess characters to the column.
		if (position > EndPosition)
		{
			column += position.Character - EndPosition.Character;
		}
		return column;
	}

	/// <summary>
	/// Shares the cache with FirstNonWhitespaceCharacterIndex, but lets the caller supply and reuse
	/// one reader across lines.
	/// </summary>
	public int GetFirstNonWhitespaceCharacterIndex(Lazy<ITextBufferReader> lazyReader, ref ITextBufferReader reader)
	{
		if (!fFirstNonWhitespaceCharacterIndex.HasValue)
		{
			fFirstNonWhitespaceCharacterIndex = fContext.TSd(lazyReader, ref reader, wordWrapIndex) - fLine.StartCharacterIndex;
		}
		return fFirstNonWhitespaceCharacterIndex.Value;
	}

	public override int GetHashCode()
	{
		return fContext.GetHashCode() ^ wordWrapIndex.GetHashCode();
	}

	public IEnumerable<TagSnapshotRange<TTag>> GetIntraLineSpacerTags<TTag>() where TTag : IIntraLineSpacerTag
	{
		if (intraLineSpacerTagsRelativeToLine != null)
		{
			foreach (TagSnapshotRange<IIntraLineSpacerTag> item in intraLineSpacerTagsRelativeToLine)
			{
				// Filters the stored tags to the requested type without copying the snapshot
				// range.
				if (item.Tag is TTag)
				{
					yield return new TagSnapshotRange<TTag>(item.SnapshotRange, (TTag)item.Tag);
				}
			}
		}
	}

	public TextBounds GetIntraTextSpacerBounds(object key)
	{
		if (key == null)
		{
			throw new ArgumentNullException("key");
		}
		IList<ITextSpacer> spacers = fContext.Spacers;
		if (spacers == null)
		{
			return QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.TextBounds.Empty;
		}
		int num = fLine.StartCharacterIndex;
		int num2 = num + CharacterCount;
		foreach (ITextSpacer item in spacers)
		{
			// Only spacers inside this segment are considered.
			if (item.CharacterIndex < num || item.CharacterIndex >= num2)
			{
				continue;
			}
			TagSnapshotRange<IIntraTextSpacerTag> tagSnapshotRange = item.Key as TagSnapshotRange<IIntraTextSpacerTag>;
			if (tagSnapshotRange == null)
			{
				continue;
			}
			IIntraTextSpacerTag intraTextSpacerTag = tagSnapshotRange.Tag;
			// Keys are compared by reference.
			if (intraTextSpacerTag == null || intraTextSpacerTag.Key != key)
			{
				continue;
			}
			ITextBounds textBounds = fLine.GetTextBounds(item.CharacterIndex, 1, false).FirstOrDefault();
			if (textBounds == null)
			{
				// A matching spacer with no bounds ends the search and yields Empty.
				break;
			}
			Rectangle rect = textBounds.Rect;
			rect.X += margins.Left;
			rect.Y = Top + margins.Top;
			TextBounds result = new TextBounds(rect, textBounds.IsRightToLeft);
			if (Visibility == TextViewLineVisibility.Hidden)
			{
				result.IsYValid = false;
			}
			return result;
		}
		return QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.TextBounds.Empty;
	}

	public TagSnapshotRange<IIntraTextSpacerTag> GetIntraTextSpacerTag(int offset)
	{
		IList<ITextSpacer> spacers = fContext.Spacers;
		if (spacers != null)
		{
			// The argument is a segment-relative character index, added to the layout line's start
			// index; the first spacer there with a non-null tag wins.
			int num = fLine.StartCharacterIndex + offset;
			foreach (ITextSpacer item in spacers)
			{
				if (item.CharacterIndex != num)
				{
					continue;
				}
				TagSnapshotRange<IIntraTextSpacerTag> tagSnapshotRange = item.Key as TagSnapshotRange<IIntraTextSpacerTag>;
				if (tagSnapshotRange != null && tagSnapshotRange.Tag != null)
				{
					return tagSnapshotRange;
				}
			}
		}
		return null;
	}

	public IEnumerable<TagSnapshotRange<TTag>> GetIntraTextSpacerTags<TTag>() where TTag : IIntraTextSpacerTag
	{
		IList<ITextSpacer> spacers = fContext.Spacers;
		if (spacers == null)
		{
			yield break;
		}
		int num = fLine.StartCharacterIndex;
		int num2 = num + CharacterCount;
		foreach (ITextSpacer item in spacers)
		{
			// Same segment filter as GetIntraTextSpacerBounds, yielding every typed tag instead of
			// one match.
			if (item.CharacterIndex < num || item.CharacterIndex >= num2)
			{
				continue;
			}
			TagSnapshotRange<IIntraTextSpacerTag> tagSnapshotRange = item.Key as TagSnapshotRange<IIntraTextSpacerTag>;
			if (tagSnapshotRange != null)
			{
				IIntraTextSpacerTag tag = tagSnapshotRange.Tag;
				if (tag != null && tag is TTag)
				{
					yield return new TagSnapshotRange<TTag>(tagSnapshotRange.SnapshotRange, (TTag)tag);
				}
			}
		}
	}

	public IEnumerable<TextBounds> GetTextBounds(TextRange textRange)
	{
		int num = fLine.StartCharacterIndex + OffsetToCharacterIndex(textRange.FirstOffset);
		int endIndex = (textRange.IsZeroLength ? num : (fLine.StartCharacterIndex + OffsetToCharacterIndex(textRange.LastOffset)));
		// A range that covers the hard line break extends the end index by one so the terminator
		// is included.
		if (HasHardLineBreak && textRange.FirstOffset <= EndOffset && textRange.LastOffset >= EndOffsetIncludingLineTerminator)
		{
			endIndex++;
		}
		TextBounds? hostTextBounds = null;
		foreach (ITextBounds textBounds in fLine.GetTextBounds(num, endIndex - num, true))
		{
			Rectangle rect = textBounds.Rect;
			rect.X += margins.Left;
			rect.Y = Top + margins.Top;
			TextBounds textBounds2 = new TextBounds(rect, textBounds.IsRightToLeft);
			if (Visibility == TextViewLineVisibility.Hidden)
			{
				textBounds2.IsYValid = false;
			}
			if (hostTextBounds.HasValue)
			{
				TextBounds value = hostTextBounds.Value;
				// Adjacent pieces with the same direction are merged, e.g. X 10 width 20 and X 30
				// width 5 become X 10 width 25.
				if (value.X + value.Width == textBounds2.X)
				{
					value = hostTextBounds.Value;
					if (value.IsRightToLeft == textBounds2.IsRightToLeft)
					{
						value = hostTextBounds.Value;
						Rectangle rect2 = value.Rect;
						rect2.Width += textBounds2.Width;
						TextBounds value2 = new TextBounds(rect2, textBounds2.IsRightToLeft);
						if (!textBounds2.IsYValid)
						{
							value2.IsYValid = false;
						}
						hostTextBounds = value2;
						continue;
					}
				}
				// A piece that cannot merge flushes the pending one before becoming the new
				// pending piece.
				yield return hostTextBounds.Value;
			}
			hostTextBounds = textBounds2;
		}
		if (hostTextBounds.HasValue)
		{
			// The final pending piece is yielded after the loop.
			yield return hostTextBounds.Value;
		}
	}

	public IEnumerable<TextBounds> GetTextBounds(TextPositionRange positionRange)
	{
		int startIndex = fLine.StartCharacterIndex + PositionToCharacterIndex(positionRange.FirstPosition);
		// Unlike the offset overload, pieces are not merged and the terminator is not added.
		int endIndex = (positionRange.IsZeroLength ? startIndex : (fLine.StartCharacterIndex + PositionToCharacterIndex(positionRange.LastPosition)));
		ITextBounds[] textBounds = fLine.GetTextBounds(startIndex, endIndex - startIndex, true);
		foreach (ITextBounds textBounds2 in textBounds)
		{
			Rectangle rect = textBounds2.Rect;
			rect.X += margins.Left;
			rect.Y = Top + margins.Top;
			TextBounds textBounds3 = new TextBounds(rect, textBounds2.IsRightToLeft);
			if (Visibility == TextViewLineVisibility.Hidden)
			{
				textBounds3.IsYValid = false;
			}
			yield return textBounds3;
		}
	}

	public override string ToString()
	{
		// Shows the visible start position and the range including the terminator.
		return string.Format(CultureInfo.CurrentCulture, "[Text Index {0}], Text Range = {1}", new object[2] { VisibleStartPosition, TextRangeIncludingLineTerminator });
	}
}
