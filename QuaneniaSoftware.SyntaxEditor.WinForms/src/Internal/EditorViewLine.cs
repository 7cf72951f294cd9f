/*
 * Models one visual row of the editor: one layout line taken from a line set, which is a whole
 * line or one word-wrapped segment of it. It maps between document offsets, text positions, layout
 * character indices and pixel coordinates. The constructor turns the layout line's character range
 * into document offsets through the line set's text provider, then gathers intra-line spacer tags
 * whose top and bottom margins pad the row. Positions, indent data and bounds are computed lazily
 * and cached. UpdateSnapshot, SetY, SetHorizontalMargins and the Change setter clear or adjust
 * those caches. Pixel results add the left margin, and the row's Y plus its top margin, to
 * layout-line coordinates.
 */
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Tagging;
using QuaneniaSoftware.Text.Undo;
using QuaneniaSoftware.UI.WinForms.Controls.Rendering;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;

namespace QuaneniaSoftware.Internal
{
	internal class EditorViewLine : ITextViewLine, ITextRangeProvider
	{
		/// <summary>
		/// Cached Bounds. Null means the next read rebuilds it from Y, the margins and the layout
		/// size. SetHorizontalMargins and a non-default Change clear it, while SetY moves it in
		/// place.
		/// </summary>
		private Rectangle? bounds;
		private TextViewLineChange change;
		/// <summary>
		/// Document offset after the row's last character, including the hard line break if the
		/// layout line has one. EndOffset subtracts one in that case.
		/// </summary>
		private int endOffsetIncludingLineTerminator;
		private TextPosition endPosition;
		/// <summary>
		/// Cached relative to layoutLine.StartCharacterIndex. UpdateSnapshot does not reset it.
		/// </summary>
		private int? firstNonWhitespaceCharacterIndex;
		private int? indentAmount;
		private IList<TagSnapshotRange<IIntraLineSpacerTag>> intraLineSpacerTags;
		private bool? isPureWhitespace;
		private EJt lineSet;
		private ITextLayoutLine layoutLine;
		/// <summary>
		/// Index of this row within lineSet.Lines. Zero is the first segment, and any larger value
		/// marks a wrapped continuation (see IsWrapped).
		/// </summary>
		private int wordWrapIndex;
		/// <summary>
		/// Left and right come from SetHorizontalMargins. Top and bottom are the largest spacer-tag
		/// margins found in the constructor.
		/// </summary>
		private System.Windows.Forms.Padding margin;
		private ITextSnapshot snapshot;
		private int startOffset;
		private TextPosition startPosition;
		/// <summary>
		/// Vertical movement recorded by SetY. It is reset to zero when Change is set back to its
		/// default.
		/// </summary>
		private int translationY;
		private ITextView view;
		private int y;
		/// <summary>
		/// Cached result of VisibleStartPosition. Empty means it must be recomputed.
		/// </summary>
		private TextPosition visibleStartPosition;
		private TextViewLineVisibility visibility;

		public EditorViewLine(ITextView view, EJt lineSet, int lineIndex)
		{
			// Cached positions start empty so their getters compute them on first read.
			endPosition = TextPosition.Empty;
			startPosition = TextPosition.Empty;
			visibleStartPosition = TextPosition.Empty;
			if (view == null)
			{
				throw new ArgumentNullException("view");
			}
			if (lineSet == null)
			{
				throw new ArgumentNullException("lineSet");
			}
			if (lineIndex < 0)
			{
				throw new ArgumentOutOfRangeException("lineIndex");
			}
			// The index must name an existing layout line, since the row reads all its geometry
			// from that entry.
			if (lineIndex >= lineSet.Lines.Count)
			{
				throw new ArgumentOutOfRangeException("lineIndex");
			}
			this.view = view;
			this.lineSet = lineSet;
			wordWrapIndex = lineIndex;
			layoutLine = lineSet.Lines[lineIndex];
			snapshot = view.CurrentSnapshot;
			ITextProvider textProvider = lineSet.TextProvider;
			// The start index is translated with ClampAfter and the end index (start plus count)
			// with ClampBefore. The resulting pair defines the row's document range including its
			// terminator.
			startOffset = textProvider.Translate(layoutLine.StartCharacterIndex, TextProviderTranslateModes.ClampAfter);
			endOffsetIncludingLineTerminator = textProvider.Translate(layoutLine.StartCharacterIndex + layoutLine.CharacterCount, TextProviderTranslateModes.ClampBefore);
			// This must run after the offsets are set, because the tag scan reads
			// TextRangeIncludingLineTerminator.
			InitializeIntraLineSpacerTags();
		}

		/// <summary>
		/// Each tag's top margin applies when the tag starts inside this row's range. Its bottom
		/// margin applies when the tag ends inside the range, or when the row reaches the snapshot
		/// end. Margins combine by maximum, so top margins of 4 and 10 give 10. A tag that
		/// contributes either margin is kept for GetIntraLineSpacerTags, and is added once even
		/// when it gives both.
		/// </summary>
		private void InitializeIntraLineSpacerTags()
		{
			IList<TagSnapshotRange<IIntraLineSpacerTag>> list = lineSet.oPL();
			if (list != null)
			{
				TextRange textRangeIncludingLineTerminator = TextRangeIncludingLineTerminator;
				foreach (TagSnapshotRange<IIntraLineSpacerTag> tagSnapshotRange in list)
				{
					IIntraLineSpacerTag intraLineSpacerTag = tagSnapshotRange?.Tag;
					if (intraLineSpacerTag != null)
					{
						bool flag = false;
						if (intraLineSpacerTag.TopMargin > 0)
						{
							TextSnapshotRange snapshotRange = tagSnapshotRange.SnapshotRange;
							if (textRangeIncludingLineTerminator.Contains(snapshotRange.StartOffset))
							{
								margin.Top = Math.Max(margin.Top, intraLineSpacerTag.TopMargin);
								flag = true;
							}
						}
						if (intraLineSpacerTag.BottomMargin > 0)
						{
							TextSnapshotRange snapshotRange = tagSnapshotRange.SnapshotRange;
							// The second condition lets the row that ends at the snapshot length
							// take a tag's bottom margin wherever that tag ends.
							if (textRangeIncludingLineTerminator.Contains(snapshotRange.EndOffset) || textRangeIncludingLineTerminator.EndOffset == snapshotRange.Snapshot.Length)
							{
								margin.Bottom = Math.Max(margin.Bottom, intraLineSpacerTag.BottomMargin);
								flag = true;
							}
						}
						if (flag)
						{
							if (intraLineSpacerTags == null)
							{
								intraLineSpacerTags = new List<TagSnapshotRange<IIntraLineSpacerTag>>();
							}
							intraLineSpacerTags.Add(tagSnapshotRange);
						}
					}
				}
			}
		}

		/// <summary>
		/// Yields lineSet.BPp() items whose range overlaps [StartOffset,
		/// EndOffsetIncludingLineTerminator) using strict comparisons. For a row spanning 10 to 20,
		/// an item spanning 20 to 25 is skipped and one spanning 19 to 25 is yielded. The result is
		/// lazy, so it reflects the offsets at the time it is enumerated.
		/// </summary>
		internal IEnumerable<KJV> GetIntersectingItems()
		{
			IList<KJV> items = lineSet.BPp();
			if (items != null)
			{
				foreach (KJV item in items)
				{
					TextRange itemRange = item.tPV();
					if (itemRange.StartOffset < EndOffsetIncludingLineTerminator && itemRange.EndOffset > StartOffset)
					{
						yield return item;
					}
				}
			}
		}

		internal EJt LineSet => lineSet;

		internal ITextLayoutLine LayoutLine => layoutLine;

		/// <summary>
		/// Only the cached positions are cleared here. The offsets stay as they are and are moved
		/// separately by ShiftOffsets.
		/// </summary>
		internal void UpdateSnapshot(ITextSnapshot textSnapshot)
		{
			snapshot = textSnapshot;
			endPosition = TextPosition.Empty;
			startPosition = TextPosition.Empty;
			visibleStartPosition = TextPosition.Empty;
			lineSet.DP7(textSnapshot);
		}

		internal void SetHorizontalMargins(int left, int right)
		{
			margin.Left = left;
			margin.Right = right;
			bounds = null;
		}

		/// <summary>
		/// The delta is measured from the current Y. When accumulating, successive moves of +5 and
		/// +3 leave translationY at 8; otherwise only the latest delta is kept. A zero delta still
		/// sets translationY but leaves y and the cached bounds untouched.
		/// </summary>
		internal void SetY(int newY, bool accumulateTranslation)
		{
			int delta = newY - y;
			if (accumulateTranslation)
			{
				translationY += delta;
			}
			else
			{
				translationY = delta;
			}
			if (delta != 0)
			{
				y = newY;
				if (bounds.HasValue)
				{
					Rectangle value = bounds.Value;
					value.Y = y;
					bounds = value;
				}
			}
		}

		/// <summary>
		/// Both ends move by the same delta, so the row length is unchanged. Only the row with
		/// wordWrapIndex zero passes the delta on to lineSet.kP9.
		/// </summary>
		internal void ShiftOffsets(int offsetDelta)
		{
			startOffset += offsetDelta;
			endOffsetIncludingLineTerminator += offsetDelta;
			if (wordWrapIndex == 0)
			{
				lineSet.kP9(offsetDelta);
			}
		}

		internal int Y => y;

		public float Baseline => layoutLine.Baseline;

		public int BottomMargin => margin.Bottom;

		/// <summary>
		/// X is always 0. Width and height include the margins on both sides, unlike TextBounds and
		/// TextSize.
		/// </summary>
		public Rectangle Bounds
		{
			get
			{
				if (!bounds.HasValue)
				{
					bounds = new Rectangle(0, Y, margin.Left + layoutLine.Width + margin.Right, margin.Top + layoutLine.Height + margin.Bottom);
				}
				return bounds.Value;
			}
		}

		public TextViewLineChange Change
		{
			get
			{
				return change;
			}
			// Setting the default value ends the change and clears the translation. Any other
			// value drops the cached bounds so they are rebuilt.
			internal set
			{
				change = value;
				if (change == default(TextViewLineChange))
				{
					translationY = 0;
				}
				else
				{
					bounds = null;
				}
			}
		}

		/// <summary>
		/// Excludes the hard line break character. For example, a layout count of 11 with a hard
		/// break gives 10.
		/// </summary>
		public int CharacterCount => layoutLine.CharacterCount - (layoutLine.HasHardLineBreak ? 1 : 0);

		public int CharacterIndexToOffset(int characterIndex)
		{
			// The index is clamped to [0, CharacterCount], so it can reach the end of the row but
			// never the terminator. For example, -3 maps to the row start.
			int index = layoutLine.StartCharacterIndex + Math.Max(0, Math.Min(CharacterCount, characterIndex));
			return lineSet.TextProvider.Translate(index, TextProviderTranslateModes.ClampAfter);
		}

		/// <summary>
		/// Indices past the end produce a virtual position beyond EndPosition, without going
		/// through the offset lookup. With CharacterCount 10, index 13 gives EndPosition.Character
		/// + 3.
		/// </summary>
		public TextPosition CharacterIndexToPosition(int characterIndex)
		{
			TextPosition endPosition = EndPosition;
			int num = characterIndex - CharacterCount;
			if (num > 0)
			{
				return new TextPosition(endPosition.Line, endPosition.Character + num, false);
			}
			int offset = CharacterIndexToOffset(characterIndex);
			return view.OffsetToPosition(offset);
		}

		public int EndOffset => endOffsetIncludingLineTerminator - (layoutLine.HasHardLineBreak ? 1 : 0);

		public int EndOffsetIncludingLineTerminator => endOffsetIncludingLineTerminator;

		public TextPosition EndPosition
		{
			get
			{
				if (endPosition.IsEmpty)
				{
					// Computed from the cached snapshot, and cleared again by UpdateSnapshot.
					endPosition = snapshot.OffsetToPosition(EndOffset);
				}
				return endPosition;
			}
		}

		public TextPosition EndPositionIncludingLineTerminator
		{
			get
			{
				// Adds one character for the hard break instead of reading the snapshot again.
				TextPosition endPosition = EndPosition;
				if (layoutLine.HasHardLineBreak)
				{
					return new TextPosition(endPosition.Line, endPosition.Character + 1, false);
				}
				return endPosition;
			}
		}

		public override bool Equals(object obj)
		{
			EditorViewLine other = obj as EditorViewLine;
			// Two rows are equal when they wrap the same layout line instance at the same wrap
			// index.
			if (other != null && layoutLine == other.layoutLine)
			{
				return wordWrapIndex == other.wordWrapIndex;
			}
			return false;
		}

		public int FirstNonWhitespaceCharacterIndex
		{
			get
			{
				if (!firstNonWhitespaceCharacterIndex.HasValue)
				{
					// The reader covers the whole snapshot from offset 0 and is created only if
					// lineSet.hPn asks the Lazy for its value.
					Lazy<ITextBufferReader> arg = new Lazy<ITextBufferReader>(GetBufferReader);
					ITextBufferReader textBufferReader2 = null;
					// The value from hPn is shifted by the layout start index so the cache holds a
					// row-relative index.
					firstNonWhitespaceCharacterIndex = lineSet.hPn(arg, ref textBufferReader2, wordWrapIndex) - layoutLine.StartCharacterIndex;
				}
				return firstNonWhitespaceCharacterIndex.Value;
			}
		}

		public int FirstNonWhitespaceOffset => CharacterIndexToOffset(FirstNonWhitespaceCharacterIndex);

		public TextBounds GetCharacterBounds(int offset)
		{
			// The offset is first clamped into the row by OffsetToCharacterIndex. Layout
			// coordinates are then shifted by the left margin and by Y plus the top margin.
			ITextBounds characterBounds = layoutLine.GetCharacterBounds(layoutLine.StartCharacterIndex + OffsetToCharacterIndex(offset), false);
			TextBounds result = new TextBounds(margin.Left + characterBounds.X, Y + margin.Top + characterBounds.Y, characterBounds.Width, characterBounds.Height, characterBounds.IsRightToLeft);
			// On a partially visible row the vertical coordinate is flagged as unreliable rather
			// than being adjusted.
			if (Visibility == TextViewLineVisibility.Partial)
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
			if (Visibility == TextViewLineVisibility.Partial)
			{
				result.IsYValid = false;
			}
			return result;
		}

		public int GetCharacterColumn(int offset)
		{
			// The column is the horizontal distance from the left margin divided by the space
			// width, then rounded. The width is floored at 1 so the division is never by zero. For
			// example, 38 pixels with a space width of 7 gives 5.43, which rounds to column 5.
			return (int)Math.Round((GetCharacterBounds(offset).X - margin.Left) / (double)Math.Max(1, lineSet.SpaceWidth));
		}

		public int GetCharacterColumn(TextPosition position)
		{
			int num = GetCharacterColumn(view.PositionToOffset(position));
			// A position beyond EndPosition adds one column for each character by which it passes
			// the end.
			if (position > EndPosition)
			{
				num += position.Character - EndPosition.Character;
			}
			return num;
		}

		public int GetFirstNonWhitespaceCharacterIndex(Lazy<ITextBufferReader> contextBufferReader, ref ITextBufferReader bufferReader)
		{
			if (!firstNonWhitespaceCharacterIndex.HasValue)
			{
				// Shares its cache with FirstNonWhitespaceCharacterIndex. Once a value is cached,
				// the supplied readers are not used.
				firstNonWhitespaceCharacterIndex = lineSet.hPn(contextBufferReader, ref bufferReader, wordWrapIndex) - layoutLine.StartCharacterIndex;
			}
			return firstNonWhitespaceCharacterIndex.Value;
		}

		public override int GetHashCode()
		{
			return lineSet.GetHashCode() ^ wordWrapIndex.GetHashCode();
		}

		public IEnumerable<TagSnapshotRange<TTag>> GetIntraLineSpacerTags<TTag>() where TTag : IIntraLineSpacerTag
		{
			if (intraLineSpacerTags != null)
			{
				using (IEnumerator<TagSnapshotRange<IIntraLineSpacerTag>> enumerator = intraLineSpacerTags.GetEnumerator())
				{
					while (enumerator.MoveNext())
					{
						TagSnapshotRange<IIntraLineSpacerTag> item = enumerator.Current;
						// Filters the kept tags by type and rewraps each with the narrowed tag
						// type. The result is empty when the constructor kept no tags.
						if (item.Tag is TTag)
						{
							yield return new TagSnapshotRange<TTag>(item.SnapshotRange, (TTag)item.Tag);
						}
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
			IList<ITextSpacer> spacers = lineSet.Spacers;
			if (spacers != null)
			{
				int num = layoutLine.StartCharacterIndex;
				int num2 = num + CharacterCount;
				IEnumerator<ITextSpacer> enumerator = spacers.GetEnumerator();
				try
				{
					while (enumerator.MoveNext())
					{
						ITextSpacer current = enumerator.Current;
						// Skips spacers outside [start, start + CharacterCount) and spacers whose
						// key is not an intra-text spacer tag range.
						if (current.CharacterIndex < num || current.CharacterIndex >= num2 || !(current.Key is TagSnapshotRange<IIntraTextSpacerTag> tagSnapshotRange))
						{
							continue;
						}
						IIntraTextSpacerTag tag = tagSnapshotRange.Tag;
						if (tag == null)
						{
							continue;
						}
						// This is a reference comparison, because both sides are typed as object.
						if (tag.Key != key)
						{
							continue;
						}
						// The spacer's bounds are those of the one-character layout run at its
						// index. If layout returns no bounds, the search stops and Empty is
						// returned.
						ITextBounds textBounds = layoutLine.GetTextBounds(current.CharacterIndex, 1, false).FirstOrDefault();
						if (textBounds == null)
						{
							break;
						}
						Rectangle rect = textBounds.Rect;
						rect.X += margin.Left;
						// Y is set to the row's text top, ignoring any vertical offset inside the
						// layout run.
						rect.Y = Y + margin.Top;
						return new TextBounds(rect, textBounds.IsRightToLeft);
					}
				}
				finally
				{
					enumerator.Dispose();
				}
			}
			return QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.TextBounds.Empty;
		}

		public TagSnapshotRange<IIntraTextSpacerTag> GetIntraTextSpacerTag(int characterIndex)
		{
			IList<ITextSpacer> spacers = lineSet.Spacers;
			if (spacers != null)
			{
				// characterIndex is relative to the row. The first spacer found exactly there with
				// a non-null tag is returned, and null otherwise.
				int num = layoutLine.StartCharacterIndex + characterIndex;
				foreach (ITextSpacer item in spacers)
				{
					if (item.CharacterIndex == num && item.Key is TagSnapshotRange<IIntraTextSpacerTag> tagSnapshotRange && tagSnapshotRange.Tag != null)
					{
						return tagSnapshotRange;
					}
				}
			}
			return null;
		}

		public IEnumerable<TagSnapshotRange<TTag>> GetIntraTextSpacerTags<TTag>() where TTag : IIntraTextSpacerTag
		{
			IList<ITextSpacer> spacers = lineSet.Spacers;
			if (spacers != null)
			{
				int num = layoutLine.StartCharacterIndex;
				int num2 = num + CharacterCount;
				IEnumerator<ITextSpacer> enumerator = spacers.GetEnumerator();
				try
				{
					while (enumerator.MoveNext())
					{
						ITextSpacer current = enumerator.Current;
						// Uses the same row-range filter as GetIntraTextSpacerBounds, then yields
						// only tags of type TTag.
						if (current.CharacterIndex < num || current.CharacterIndex >= num2 || !(current.Key is TagSnapshotRange<IIntraTextSpacerTag> tagSnapshotRange))
						{
							continue;
						}
						IIntraTextSpacerTag tag = tagSnapshotRange.Tag;
						if (tag != null && tag is TTag)
						{
							yield return new TagSnapshotRange<TTag>(tagSnapshotRange.SnapshotRange, (TTag)tag);
						}
					}
				}
				finally
				{
					((IDisposable)enumerator)?.Dispose();
				}
			}
		}

		public IEnumerable<TextBounds> GetTextBounds(TextRange textRange)
		{
			// Both ends are clamped into the row, so parts of the range that lie on other rows
			// contribute nothing here.
			int startCharacterIndex = layoutLine.StartCharacterIndex + OffsetToCharacterIndex(textRange.FirstOffset);
			int num = (textRange.IsZeroLength ? startCharacterIndex : (layoutLine.StartCharacterIndex + OffsetToCharacterIndex(textRange.LastOffset)));
			// When the range covers the whole terminator of a hard-break row, the end index is
			// extended by one so the line break also gets a rectangle.
			if (HasHardLineBreak && textRange.FirstOffset <= EndOffset && textRange.LastOffset >= EndOffsetIncludingLineTerminator)
			{
				num++;
			}
			TextBounds? val = null;
			using (IEnumerator<ITextBounds> enumerator = layoutLine.GetTextBounds(startCharacterIndex, num - startCharacterIndex, true).GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					ITextBounds current = enumerator.Current;
					Rectangle rect = current.Rect;
					rect.X += margin.Left;
					rect.Y = Y + margin.Top;
					TextBounds textBounds = new TextBounds(rect, current.IsRightToLeft);
					if (Visibility == TextViewLineVisibility.Partial)
					{
						textBounds.IsYValid = false;
					}
					if (val.HasValue)
					{
						// A rectangle that does not start exactly where the previous run ends, or
						// that changes direction, starts a new run. Touching runs merge, so a run
						// from 10 to 20 followed by one from 20 to 35 become a single run from 10
						// to 35.
						if (val.Value.X + val.Value.Width != textBounds.X || val.Value.IsRightToLeft != textBounds.IsRightToLeft)
						{
							yield return val.Value;
							val = textBounds;
							continue;
						}
						Rectangle rect2 = val.Value.Rect;
						rect2.Width += textBounds.Width;
						TextBounds value = new TextBounds(rect2, textBounds.IsRightToLeft);
						// A merged run keeps the partial-visibility flag if any rectangle in it
						// carried that flag.
						if (!textBounds.IsYValid)
						{
							value.IsYValid = false;
						}
						val = value;
					}
					else
					{
						val = textBounds;
					}
				}
			}
			// Emits the last run still pending after the loop ends.
			if (val.HasValue)
			{
				yield return val.Value;
			}
		}

		public IEnumerable<TextBounds> GetTextBounds(TextPositionRange positionRange)
		{
			// Unlike the offset overload, this one neither merges rectangles nor extends over the
			// line break. Virtual positions can yield indices past CharacterCount.
			int startCharacterIndex = layoutLine.StartCharacterIndex + PositionToCharacterIndex(positionRange.FirstPosition);
			int endCharacterIndex = (positionRange.IsZeroLength ? startCharacterIndex : (layoutLine.StartCharacterIndex + PositionToCharacterIndex(positionRange.LastPosition)));
			foreach (ITextBounds current in layoutLine.GetTextBounds(startCharacterIndex, endCharacterIndex - startCharacterIndex, true))
			{
				Rectangle rect = current.Rect;
				rect.X += margin.Left;
				rect.Y = Y + margin.Top;
				TextBounds textBounds = new TextBounds(rect, current.IsRightToLeft);
				if (Visibility == TextViewLineVisibility.Partial)
				{
					textBounds.IsYValid = false;
				}
				yield return textBounds;
			}
		}

		public bool HasHardLineBreak => layoutLine.HasHardLineBreak;

		public int IndentAmount
		{
			get
			{
				if (indentAmount.HasValue)
				{
					return indentAmount.Value;
				}
				// Cached after the first read and never reset on this object.
				indentAmount = GetCharacterColumn(CharacterIndexToOffset(FirstNonWhitespaceCharacterIndex));
				return indentAmount.Value;
			}
		}

		public bool IsFirstLine => StartOffset == 0;

		/// <summary>
		/// True only when the row's end, excluding the terminator, equals the snapshot length.
		/// </summary>
		public bool IsLastLine => EndOffset == snapshot.Length;

		public bool IsPureWhitespace
		{
			get
			{
				if (!isPureWhitespace.HasValue)
				{
					// Also true for an empty row, where the index and CharacterCount are both 0.
					isPureWhitespace = FirstNonWhitespaceCharacterIndex >= CharacterCount;
				}
				return isPureWhitespace.Value;
			}
		}

		public bool IsVirtualCharacter(int characterIndex, bool atEndOfLine)
		{
			int num = characterIndex;
			int count = layoutLine.CharacterCount;
			int num2;
			if (atEndOfLine && layoutLine.HasHardLineBreak)
			{
				num2 = 1;
			}
			else
			{
				num2 = 0;
			}
			// Indices at or beyond the layout count are virtual. With atEndOfLine on a hard-break
			// row, the break itself also counts. For a count of 11 with a hard break, index 10 is
			// virtual only when atEndOfLine is set.
			return num >= count - num2;
		}

		public bool IsVirtualLine => false;

		public bool IsWrapped => wordWrapIndex > 0;

		public int LocationToCharacterIndex(int x, LocationToPositionAlgorithm algorithm)
		{
			x -= margin.Left;
			// The hit test runs at the baseline, so only the horizontal coordinate matters.
			int num = layoutLine.HitTest(new Point(x, (int)layoutLine.Baseline));
			if (num != -1)
			{
				int num2 = num - layoutLine.StartCharacterIndex;
				switch (algorithm)
				{
				case LocationToPositionAlgorithm.CaretPosition:
				{
					ITextBounds characterBounds = layoutLine.GetCharacterBounds(num, true);
					bool flag = false;
					// A point in the trailing half of a left-to-right character, or in the leading
					// half of a right-to-left one, moves the caret to the next caret stop.
					flag = ((x >= characterBounds.X + characterBounds.Width / 2) ? (!characterBounds.IsRightToLeft) : characterBounds.IsRightToLeft);
					if (flag)
					{
						num2 = layoutLine.GetNextCaretCharacterIndex(num) - layoutLine.StartCharacterIndex;
					}
					break;
				}
				case LocationToPositionAlgorithm.Absolute:
					// A hit at or past the content of a row with no hard break is treated as a
					// miss.
					if (!HasHardLineBreak && num2 >= CharacterCount)
					{
						return -1;
					}
					break;
				}
				return num2;
			}
			// When the hit test misses, CaretPosition and RelaxedAbsolute clamp to 0 (left of the
			// text) or to CharacterCount; other algorithms return -1.
			if (algorithm == LocationToPositionAlgorithm.CaretPosition || algorithm == LocationToPositionAlgorithm.RelaxedAbsolute)
			{
				if (x < 0)
				{
					return 0;
				}
				return CharacterCount;
			}
			return -1;
		}

		public int LocationToOffset(int x, LocationToPositionAlgorithm algorithm)
		{
			int characterIndex = LocationToCharacterIndex(x, algorithm);
			if (characterIndex != -1)
			{
				return CharacterIndexToOffset(characterIndex);
			}
			return -1;
		}

		public TextPosition LocationToPosition(int x, LocationToPositionAlgorithm algorithm)
		{
			return LocationToPosition(x, algorithm, false);
		}

		public TextPosition LocationToPosition(int x, LocationToPositionAlgorithm algorithm, bool allowVirtualPosition)
		{
			// In virtual space, a point at or right of Bounds.Right becomes EndPosition plus whole
			// spaces. CaretPosition adds half a space so it rounds to the nearest one: with a
			// space width of 8 and 12 pixels past the edge, CaretPosition gives 2 and other
			// algorithms give 1.
			if (allowVirtualPosition || view.SyntaxEditor.IsVirtualSpaceAtLineEndEnabled)
			{
				Rectangle bounds = Bounds;
				if (x >= bounds.Right)
				{
					int spaceWidth = lineSet.SpaceWidth;
					int num = (x - bounds.Right + ((algorithm == LocationToPositionAlgorithm.CaretPosition) ? (spaceWidth / 2) : 0)) / spaceWidth;
					TextPosition endPosition = EndPosition;
					return new TextPosition(endPosition.Line, endPosition.Character + num, false);
				}
			}
			int num2 = LocationToOffset(x, algorithm);
			if (num2 != -1)
			{
				TextPosition textPosition = view.OffsetToPosition(num2);
				// A position at the row start is rebuilt with the same true flag that
				// StartPosition uses.
				if (num2 == StartOffset)
				{
					return new TextPosition(textPosition, true);
				}
				return textPosition;
			}
			return TextPosition.Empty;
		}

		public TextPosition MaxPosition
		{
			get
			{
				TextPosition endPosition = EndPosition;
				// Rows that end in a hard break or at the document end accept any character value.
				// Rows that continue on a wrapped segment stop at EndPosition.
				if (HasHardLineBreak)
				{
					return new TextPosition(endPosition.Line, int.MaxValue, false);
				}
				if (IsLastLine)
				{
					return new TextPosition(endPosition.Line, int.MaxValue, false);
				}
				return endPosition;
			}
		}

		public ITextViewLine NextLine => View.GetViewLine(this, 1);

		public int OffsetToCharacterIndex(int offset)
		{
			// Clamping to [StartOffset, EndOffset] maps terminator and out-of-row offsets to this
			// row's ends.
			offset = Math.Max(StartOffset, Math.Min(EndOffset, offset));
			return lineSet.TextProvider.Translate(offset, default(TextProviderTranslateModes)) - layoutLine.StartCharacterIndex;
		}

		public TextPositionRange PositionRange => new TextPositionRange(StartPosition, EndPosition);

		public int PositionToCharacterIndex(TextPosition position)
		{
			TextPosition endPosition = EndPosition;
			int num;
			// The virtual overshoot is added after the offset conversion, mirroring
			// CharacterIndexToPosition.
			if (position > endPosition)
			{
				num = position.Character - endPosition.Character;
			}
			else
			{
				num = 0;
			}
			int offset = view.PositionToOffset(position);
			return OffsetToCharacterIndex(offset) + num;
		}

		public ITextViewLine PreviousLine => View.GetViewLine(this, -1);

		/// <summary>
		/// Covers the document lines from StartPosition to EndPosition.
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
				// The tab size is floored at 1. For example, an indent of 9 with a tab size of 4
				// gives level 2.
				int val = Math.Max(1, ((ITextDocument)View.SyntaxEditor.Document).TabSize);
				return IndentAmount / val;
			}
			set
			{
				// Negative levels become zero. The leading whitespace from StartOffset to
				// FirstNonWhitespaceOffset is replaced with level × tab size spaces or level tabs,
				// in a single AutoIndent change that keeps the selection.
				int num = Math.Max(0, value);
				string text = (((ITextDocument)View.SyntaxEditor.Document).AutoConvertTabsToSpaces ? new string(' ', ((ITextDocument)View.SyntaxEditor.Document).TabSize * num) : new string('\t', num));
				ITextChange textChange = View.CurrentSnapshot.CreateTextChange(TextChangeTypes.AutoIndent, new EditorViewTextChangeOptions(View)
				{
					RetainSelection = true
				});
				textChange.ReplaceText(new TextRange(StartOffset, FirstNonWhitespaceOffset), text);
				textChange.Apply();
			}
		}

		public string Text
		{
			get
			{
				// Reads from the view's current snapshot rather than the cached one, and excludes
				// the line terminator.
				return view.CurrentSnapshot.GetSubstring(TextRange, default(LineTerminator));
			}
			set
			{
				((ITextDocument)view.SyntaxEditor.Document).ReplaceText(TextChangeTypes.TextReplacement, TextRange, value);
			}
		}

		/// <summary>
		/// Only the left and top margins are applied; the right and bottom margins are left out.
		/// </summary>
		public Rectangle TextBounds => new Rectangle(margin.Left, Y + margin.Top, layoutLine.Width, layoutLine.Height);

		public TextRange TextRange
		{
			get
			{
				return new TextRange(StartOffset, EndOffset);
			}
			set
			{
				// The range is derived from the layout line, so it cannot be assigned.
				throw new NotSupportedException();
			}
		}

		public TextRange TextRangeIncludingLineTerminator => new TextRange(StartOffset, EndOffsetIncludingLineTerminator);

		public Size TextSize => new Size(layoutLine.Width, layoutLine.Height);

		public int TopMargin => margin.Top;

		public override string ToString()
		{
			return string.Format(CultureInfo.CurrentCulture, "VisibleStartPosition:{0}, TextRangeIncludingLineTerminator:{1}", VisibleStartPosition, TextRangeIncludingLineTerminator);
		}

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
				// Each range from lineSet.WPb() that intersects this row is clipped to the row's
				// range, including the terminator.
				TextRange lineRange = TextRangeIncludingLineTerminator;
				foreach (TextRange visibleRange in lineSet.WPb())
				{
					if (visibleRange.IntersectsWith(lineRange))
					{
						yield return new TextSnapshotRange(snapshot, Math.Max(visibleRange.StartOffset, lineRange.StartOffset), Math.Min(visibleRange.EndOffset, lineRange.EndOffset));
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
					TextRange textRange = ((IEnumerable<TextRange>)lineSet.WPb()).FirstOrDefault();
					// When the row starts before the first visible range and a zero-width, keyed
					// spacer tag sits at character 0, the visible start skips to that tag's end.
					// For example, a start offset of 100 and a tag ending at 106 give the position
					// at 106.
					if (StartOffset < textRange.StartOffset)
					{
						TagSnapshotRange<IIntraTextSpacerTag> intraTextSpacerTag = GetIntraTextSpacerTag(0);
						if (intraTextSpacerTag != null)
						{
							IIntraTextSpacerTag tag = intraTextSpacerTag.Tag;
							if (tag != null && tag.Key != null && tag.Size.Width == 0)
							{
								TextSnapshotRange textSnapshotRange = intraTextSpacerTag.SnapshotRange;
								num = Math.Max(0, textSnapshotRange.EndOffset - StartOffset);
							}
						}
					}
					if (num <= 0)
					{
						visibleStartPosition = StartPosition;
					}
					else
					{
						visibleStartPosition = snapshot.OffsetToPosition(StartOffset + num);
					}
				}
				return visibleStartPosition;
			}
		}

		public int WordWrapIndex => wordWrapIndex;

		private ITextBufferReader GetBufferReader()
		{
			// Starts at offset 0 of the cached snapshot, and is created only when the Lazy in
			// FirstNonWhitespaceCharacterIndex is evaluated.
			return snapshot.GetReader(0).BufferReader;
		}
	}
}
