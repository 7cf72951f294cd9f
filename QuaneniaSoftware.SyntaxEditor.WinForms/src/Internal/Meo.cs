/*
 * Maps between offsets in a text snapshot and a compact character-index space made of the display
 * ranges laid end to end, one-character spacer cells and an optional trailing virtual-space cell.
 * The constructor copies the display ranges and lays out one TextSegment per range. It then uses
 * Translate on that text-only layout to place each intra-text spacer, splitting a text segment
 * wherever a spacer falls inside it. The resulting segment list, ordered and gap-free by character
 * index, is what Translate, GetSubstring and FindSegmentIndex search. vfs shifts every stored
 * snapshot offset without touching character indices, and YfA swaps the snapshot the text is read
 * from.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using QuaneniaSoftware.UI.WinForms.Controls.Rendering;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Tagging;

namespace QuaneniaSoftware.Internal
{
	internal class Meo : ITextProvider
	{
		/// <summary>
		/// A run of character indices mapped onto snapshot offsets; CharacterIndex is settable so
		/// BuildSegments can renumber segments as spacers go in, while ShiftOffsets moves only the
		/// snapshot side.
		/// </summary>
		private interface ISegment
		{
			int CharacterCount { get; }

			bool Contains(int characterIndex);

			int EndCharacterIndex { get; }

			int EndOffset { get; }

			bool IsCollapsedRegion { get; }

			bool IsSpacer { get; }

			bool IsText { get; }

			ITextSpacer Spacer { get; }

			int CharacterIndex { get; set; }

			int StartOffset { get; }

			void ShiftOffsets(int count);
		}

		/// <summary>
		/// One-index cell covering the snapshot span between the last laid-out segment and the end
		/// of the virtual range; it reports IsSpacer with a null Spacer, which is what
		/// HasTrailingVirtualSpace looks for.
		/// </summary>
		private class VirtualSpaceSegment : ISegment
		{
			public VirtualSpaceSegment(int characterIndex, int startOffset, int endOffset)
			{
				CharacterIndex = characterIndex;
				StartOffset = startOffset;
				EndOffset = endOffset;
			}

			public int CharacterCount
			{
				get
				{
					return 1;
				}
			}

			public bool Contains(int characterIndex)
			{
				if (characterIndex >= CharacterIndex)
				{
					return characterIndex < EndCharacterIndex;
				}
				return false;
			}

			public int EndCharacterIndex
			{
				get
				{
					return CharacterIndex + CharacterCount;
				}
			}

			public int EndOffset { get; private set; }

			public bool IsCollapsedRegion
			{
				get
				{
					return false;
				}
			}

			public bool IsSpacer
			{
				get
				{
					return true;
				}
			}

			public bool IsText
			{
				get
				{
					return false;
				}
			}

			public ITextSpacer Spacer
			{
				get
				{
					return null;
				}
			}

			public int CharacterIndex { get; set; }

			public int StartOffset { get; private set; }

			public void ShiftOffsets(int count)
			{
				StartOffset += count;
				EndOffset += count;
			}
		}

		private class SpacerSegment : ISegment
		{
			/// <summary>
			/// Offsets come from the spacer's key when it is a TagSnapshotRange of
			/// IIntraTextSpacerTag; any other key leaves both offsets at zero.
			/// </summary>
			public SpacerSegment(int characterIndex, ITextSpacer textSpacer)
			{
				CharacterIndex = characterIndex;
				Spacer = textSpacer;
				TagSnapshotRange<IIntraTextSpacerTag> tagSnapshotRange = Spacer.Key as TagSnapshotRange<IIntraTextSpacerTag>;
				if (tagSnapshotRange != null)
				{
					StartOffset = tagSnapshotRange.SnapshotRange.StartOffset;
					EndOffset = tagSnapshotRange.SnapshotRange.EndOffset;
				}
			}

			public int CharacterCount
			{
				get
				{
					return 1;
				}
			}

			public bool Contains(int characterIndex)
			{
				return characterIndex >= CharacterIndex && characterIndex < EndCharacterIndex;
			}

			public int EndCharacterIndex
			{
				get
				{
					return CharacterIndex + CharacterCount;
				}
			}

			public int EndOffset { get; private set; }

			/// <summary>
			/// True only when the spacer's tag is an ICollapsedRegionTag; Translate treats such
			/// spacers as standing for their snapshot span and skips all other spacers when mapping
			/// offsets.
			/// </summary>
			public bool IsCollapsedRegion
			{
				get
				{
					if (!IsSpacer)
					{
						return false;
					}
					TagSnapshotRange<IIntraTextSpacerTag> tagSnapshotRange = Spacer.Key as TagSnapshotRange<IIntraTextSpacerTag>;
					if (tagSnapshotRange != null)
					{
						return tagSnapshotRange.Tag is ICollapsedRegionTag;
					}
					return false;
				}
			}

			public bool IsSpacer
			{
				get
				{
					return true;
				}
			}

			public bool IsText
			{
				get
				{
					return false;
				}
			}

			public ITextSpacer Spacer { get; private set; }

			public int CharacterIndex { get; set; }

			public int StartOffset { get; private set; }

			public void ShiftOffsets(int count)
			{
				StartOffset += count;
				EndOffset += count;
			}
		}

		private class TextSegment : ISegment
		{
			public TextSegment(int characterIndex, int startOffset, int endOffset)
			{
				CharacterIndex = characterIndex;
				StartOffset = startOffset;
				EndOffset = endOffset;
			}

			/// <summary>
			/// One index per snapshot offset, so a segment over offsets 10 to 15 covers five
			/// indices.
			/// </summary>
			public int CharacterCount
			{
				get
				{
					return EndOffset - StartOffset;
				}
			}

			public bool Contains(int characterIndex)
			{
				if (characterIndex >= CharacterIndex)
				{
					return characterIndex < EndCharacterIndex;
				}
				return false;
			}

			public int EndCharacterIndex
			{
				get
				{
					return CharacterIndex + CharacterCount;
				}
			}

			public int EndOffset { get; private set; }

			public bool IsCollapsedRegion
			{
				get
				{
					return false;
				}
			}

			public bool IsSpacer
			{
				get
				{
					return false;
				}
			}

			public bool IsText
			{
				get
				{
					return true;
				}
			}

			public ITextSpacer Spacer
			{
				get
				{
					return null;
				}
			}

			/// <summary>
			/// Keeps the head and returns the tail. For a segment at index 0 over offsets 10 to 20,
			/// Split(5) leaves offsets 10 to 15 here and returns a tail at index 5 over 15 to 20.
			/// Splitting at either end throws, because one part would be empty.
			/// </summary>
			public TextSegment Split(int characterIndex)
			{
				if (characterIndex >= EndCharacterIndex || characterIndex <= CharacterIndex)
				{
					throw new ArgumentOutOfRangeException(EncodedStrings.Get(223998));
				}
				int splitOffset = StartOffset + (characterIndex - CharacterIndex);
				TextSegment tail = new TextSegment(characterIndex, splitOffset, EndOffset);
				EndOffset = splitOffset;
				return tail;
			}

			public int CharacterIndex { get; set; }

			public int StartOffset { get; private set; }

			public void ShiftOffsets(int count)
			{
				StartOffset += count;
				EndOffset += count;
			}
		}

		/// <summary>
		/// Ordered by character index with no gaps; filled by BuildSegments, with a
		/// VirtualSpaceSegment possibly appended by the constructor.
		/// </summary>
		private List<ISegment> segments;

		/// <summary>
		/// Snapshot bounds that Translate clamps to; vfs shifts it along with everything else.
		/// </summary>
		private TextRange virtualTextRange;

		/// <summary>
		/// vfs replaces entries of this array in place, and wfd hands out this same list.
		/// </summary>
		private IList<TextRange> displayTextRanges;

		private ITextSnapshot snapshot;

		private int length;

		private IList<ITextSpacer> spacers;

		/// <summary>
		/// Set by the constructor before any trailing virtual-space cell is appended, so that cell
		/// sits at index Length and is not counted.
		/// </summary>
		public int Length
		{
			get
			{
				return length;
			}
			private set
			{
				length = value;
			}
		}

		/// <summary>
		/// Replaces the snapshot that GetSubstring and FirstNonWhitespaceCharacterIndex read from;
		/// offsets and segments are left unchanged.
		/// </summary>
		public void YfA(ITextSnapshot snapshot)
		{
			this.snapshot = snapshot;
		}

		/// <summary>
		/// Spacers created by BuildSegments in ascending snapshot order; stays null when no spacer
		/// tag list was passed.
		/// </summary>
		public IList<ITextSpacer> Spacers
		{
			get
			{
				return spacers;
			}
			private set
			{
				spacers = value;
			}
		}

		/// <summary>
		/// Relies on VirtualSpaceSegment being a spacer whose Spacer is null.
		/// </summary>
		private bool HasTrailingVirtualSpace
		{
			get
			{
				ISegment lastSegment = segments.LastOrDefault();
				if (lastSegment == null)
				{
					return false;
				}
				if (lastSegment.IsSpacer)
				{
					return lastSegment.Spacer == null;
				}
				return false;
			}
		}

		public int FirstNonWhitespaceCharacterIndex
		{
			// A spacer cell counts as non-whitespace and ends the scan at its index. Text is read
			// from the snapshot one character at a time. When there are no segments or everything
			// is whitespace, Length is returned.
			get
			{
				foreach (ISegment segment in segments)
				{
					if (segment.IsSpacer)
					{
						return segment.CharacterIndex;
					}
					for (int offset = segment.StartOffset; offset < segment.EndOffset; offset++)
					{
						if (!char.IsWhiteSpace(snapshot[offset]))
						{
							return segment.CharacterIndex + (offset - segment.StartOffset);
						}
					}
				}
				return Length;
			}
		}

		public Meo(TextSnapshotRange virtualSnapshotRange, NormalizedTextSnapshotRangeCollection editableSnapshotRanges, NormalizedTextSnapshotRangeCollection displaySnapshotRanges, ICanvas canvas, List<TagSnapshotRange<IIntraTextSpacerTag>> textSpacerTags)
		{
			if (displaySnapshotRanges == null)
			{
				throw new ArgumentNullException(EncodedStrings.Get(220274));
			}
			if (canvas == null)
			{
				throw new ArgumentNullException(EncodedStrings.Get(220320));
			}
			snapshot = virtualSnapshotRange.Snapshot;
			virtualTextRange = virtualSnapshotRange.TextRange;
			// Only the plain ranges are kept, so later shifts by vfs act on these copies and not
			// on the collection passed in.
			displayTextRanges = displaySnapshotRanges.Select((TextSnapshotRange r) => r.TextRange).ToArray();
			BuildSegments(canvas, textSpacerTags);
			Length = ((segments.Count > 0) ? segments[segments.Count - 1].EndCharacterIndex : 0);
			// The cell is added only when the view reaches the snapshot end, the last editable
			// range ends there too, and the segments stop short of it. For example, a virtual
			// range ending at 40 with text ending at 37 gets a cell over offsets 37 to 40.
			if (Length > 0 && virtualSnapshotRange.EndOffset == snapshot.Length && (editableSnapshotRanges?.Count ?? 0) > 0 && editableSnapshotRanges.Last().EndOffset == virtualSnapshotRange.EndOffset)
			{
				ISegment lastSegment = segments[segments.Count - 1];
				if (lastSegment.EndOffset < virtualSnapshotRange.EndOffset)
				{
					segments.Add(new VirtualSpaceSegment(lastSegment.EndCharacterIndex, lastSegment.EndOffset, virtualSnapshotRange.EndOffset));
				}
			}
		}

		/// <summary>
		/// Returns the containing segment's index, otherwise the bitwise complement of where the
		/// index would go. With segments at 0–5, 5–6 and 6–10, index 12 ends with high at 2 and
		/// returns ~3; an index before the first segment returns ~0, which is -1.
		/// </summary>
		private int FindSegmentIndex(int characterIndex)
		{
			int low = 0;
			int high = segments.Count - 1;
			while (low <= high)
			{
				int middle = (low + high) / 2;
				ISegment segment = segments[middle];
				if (segment.Contains(characterIndex))
				{
					return middle;
				}
				if (segment.EndCharacterIndex > characterIndex)
				{
					high = middle - 1;
				}
				else
				{
					low = middle + 1;
				}
			}
			if (high >= 0)
			{
				if (segments[high].EndCharacterIndex <= characterIndex)
				{
					return ~(high + 1);
				}
				return ~high;
			}
			return -1;
		}

		/// <summary>
		/// Text segments must exist before spacers are created, because Translate is called on the
		/// text-only layout to find each spacer's index.
		/// </summary>
		private void BuildSegments(ICanvas canvas, List<TagSnapshotRange<IIntraTextSpacerTag>> textSpacerTags)
		{
			segments = new List<ISegment>();
			int characterIndex = 0;
			foreach (TextRange textRange in displayTextRanges)
			{
				TextSegment textSegment = new TextSegment(characterIndex, textRange.StartOffset, textRange.EndOffset);
				segments.Add(textSegment);
				characterIndex += textSegment.CharacterCount;
			}
			if (textSpacerTags == null)
			{
				return;
			}
			// Sorts the caller's list in place so spacers are created and merged in document
			// order.
			if (textSpacerTags.Count > 1)
			{
				textSpacerTags.Sort((x, y) => x.SnapshotRange.StartOffset.CompareTo(y.SnapshotRange.StartOffset));
			}
			List<ITextSpacer> textSpacers = new List<ITextSpacer>();
			foreach (TagSnapshotRange<IIntraTextSpacerTag> tagRange in textSpacerTags)
			{
				IIntraTextSpacerTag tag = tagRange.Tag;
				if (tag != null)
				{
					int spacerCount = textSpacers.Count;
					// Translate sees only text segments here, so adding the number of spacers
					// already created moves past them. Two tags both at text index 5 become
					// spacers at 5 and 6.
					characterIndex = Translate(tagRange.SnapshotRange.StartOffset, TextProviderTranslateModes.TruncateOutsideEditableRangesToEditableRange) + spacerCount;
					ITextSpacer textSpacer = canvas.CreateTextSpacer(characterIndex, tagRange, tag.Size, tag.Baseline);
					textSpacers.Add(textSpacer);
				}
			}
			Spacers = textSpacers;
			// insertedCount is the number of spacers already ahead of index. Text segments from
			// index onward still carry their text-only CharacterIndex until the merge passes them.
			int insertedCount = 0;
			int index = 0;
			foreach (ITextSpacer textSpacer in textSpacers)
			{
				bool placed = false;
				for (; index < segments.Count; index++)
				{
					TextSegment textSegment = (TextSegment)segments[index];
					// Compares with the segment's start as it will be after shifting. A spacer at
					// or before that start goes in front, and the segment stays unshifted for the
					// next spacer.
					if (textSpacer.CharacterIndex <= textSegment.CharacterIndex + insertedCount)
					{
						segments.Insert(index++, new SpacerSegment(textSpacer.CharacterIndex, textSpacer));
						insertedCount++;
						placed = true;
						break;
					}
					textSegment.CharacterIndex += insertedCount;
					if (textSpacer.CharacterIndex < textSegment.EndCharacterIndex)
					{
						// Split gives the tail the spacer's final index; subtracting insertedCount
						// returns it to text-only numbering so it is shifted like later segments.
						// Text 0–10 over offsets 10–20 with a spacer at 5 becomes text 0–5, the
						// spacer at 5, and a tail ending at 6–11.
						TextSegment tail = textSegment.Split(textSpacer.CharacterIndex);
						tail.CharacterIndex -= insertedCount;
						segments.Insert(++index, new SpacerSegment(textSpacer.CharacterIndex, textSpacer));
						insertedCount++;
						segments.Insert(++index, tail);
						placed = true;
						break;
					}
				}
				// A spacer past all text is appended; no text segment follows it, so insertedCount
				// needs no update.
				if (!placed)
				{
					segments.Insert(index++, new SpacerSegment(textSpacer.CharacterIndex, textSpacer));
				}
			}
			// Text segments the merge never passed get the full shift here.
			while (index < segments.Count)
			{
				TextSegment textSegment = (TextSegment)segments[index++];
				textSegment.CharacterIndex += insertedCount;
			}
		}

		/// <summary>
		/// The truncating modes map a snapshot offset to a character index; the mapping modes map a
		/// character index back to a snapshot offset. The switch matches exact flag values, so any
		/// other combination returns the input unchanged.
		/// </summary>
		public int Translate(int offset, TextProviderTranslateModes mode)
		{
			// In the truncating direction, a result that is not an exact hit is returned
			// complemented and so negative. In the mapping direction it selects the following text
			// over the preceding text at a spacer.
			bool flag = (mode & TextProviderTranslateModes.OutsideEditableRangePassThrough) == TextProviderTranslateModes.OutsideEditableRangePassThrough;
			int count = segments.Count;
			switch (mode)
			{
			case TextProviderTranslateModes.TruncateOutsideEditableRangesToEditableRange:
			case TextProviderTranslateModes.TruncateOutsideEditableRangesToEditableRange | TextProviderTranslateModes.OutsideEditableRangePassThrough:
			{
				int num = offset;
				bool flag2 = false;
				// Without a virtual-space cell, offsets at or past the virtual end clamp to the
				// end of the last segment; with one, the walk below handles them.
				if (num >= virtualTextRange.EndOffset && !HasTrailingVirtualSpace)
				{
					offset = ((count > 0) ? segments[count - 1].EndCharacterIndex : 0);
					flag2 = true;
				}
				else if (num <= virtualTextRange.StartOffset)
				{
					offset = 0;
					// Clamping to 0 counts as exact only when the first segment is non-empty text
					// starting at this very offset.
					flag2 = count > 0 && segments[0].IsText && num == segments[0].StartOffset && num < segments[0].EndOffset;
				}
				else
				{
					// Leaves offset at the end index of the last segment lying wholly before num.
					// With text 0–5 over 10–15, tail 6–11 over 15–20 and text 11–16 over 30–35,
					// offset 17 maps to 8 exactly, while gap offset 25 maps inexactly to 11. An
					// offset inside a collapsed region lands on its spacer, not marked exact.
					offset = 0;
					foreach (ISegment item in segments)
					{
						if (!item.IsSpacer)
						{
							if (num < item.StartOffset)
							{
								break;
							}
							if (num < item.EndOffset)
							{
								offset = item.CharacterIndex + num - item.StartOffset;
								flag2 = true;
								break;
							}
							offset = item.EndCharacterIndex;
						}
						else
						{
							if (!item.IsCollapsedRegion)
							{
								continue;
							}
							if (num < item.StartOffset)
							{
								break;
							}
							if (num < item.EndOffset)
							{
								offset = item.CharacterIndex;
								break;
							}
							offset = item.EndCharacterIndex;
						}
					}
				}
				if (flag && !flag2)
				{
					offset = ~offset;
				}
				break;
			}
			case TextProviderTranslateModes.MapSnapshotToRepresentationBuffer:
			case TextProviderTranslateModes.MapSnapshotToRepresentationBuffer | TextProviderTranslateModes.OutsideEditableRangePassThrough:
			{
				// Here offset is a character index; a miss becomes the index of the segment that
				// would follow.
				int num2 = FindSegmentIndex(offset);
				if (num2 < 0)
				{
					num2 = ~num2;
				}
				if (num2 < count)
				{
					ISegment segment = segments[num2];
					// A plain spacer or virtual-space cell has no text of its own, so the nearest
					// text before it supplies the offset, or the text after it with pass-through.
					// The virtual bounds are used when no such text exists.
					if (segment.CharacterIndex == offset)
					{
						if (!segment.IsSpacer || segment.IsCollapsedRegion)
						{
							offset = segment.StartOffset;
						}
						else
						{
							if (!flag)
							{
								while (--num2 >= 0)
								{
									segment = segments[num2];
									if (!segment.IsSpacer)
									{
										offset = segment.EndOffset;
										break;
									}
								}
							}
							else
							{
								while (++num2 < count)
								{
									segment = segments[num2];
									if (!segment.IsSpacer)
									{
										offset = segment.StartOffset;
										break;
									}
								}
							}
							if (num2 < 0)
							{
								offset = virtualTextRange.StartOffset;
							}
							else if (num2 >= count)
							{
								offset = virtualTextRange.EndOffset;
							}
						}
					}
					else
					{
						segment = segments[num2];
						// With text at 6–11 over offsets 15–20, index 8 maps to 17.
						offset = segment.StartOffset + (offset - segment.CharacterIndex);
					}
				}
				else
				{
					// Past the last segment, text is extrapolated and capped at the virtual end.
					// With last text at 11–16 over 30–35, index 18 gives 37 before the cap, while
					// a final spacer or virtual-space cell gives its end offset.
					if (count > 0)
					{
						ISegment segment = segments[count - 1];
						offset = ((!segment.IsText) ? segment.EndOffset : Math.Min(virtualTextRange.EndOffset, segment.StartOffset + (offset - segment.CharacterIndex)));
					}
					else
					{
						offset = virtualTextRange.EndOffset;
					}
				}
				break;
			}
			}
			return offset;
		}

		/// <summary>
		/// Text segments are read with Newline line terminators, and each spacer cell contributes a
		/// fixed string from EncodedStrings. A start past all segments or a zero length yields an
		/// empty string.
		/// </summary>
		public string GetSubstring(int startCharacterIndex, int length)
		{
			if (startCharacterIndex == 0 && length == Length && segments.Count == 1 && (Spacers?.Count ?? 0) == 0)
			{
				return snapshot.GetSubstring(new TextRange(segments[0].StartOffset, segments[0].EndOffset), LineTerminator.Newline);
			}
			int characterIndex = 0;
			int endCharacterIndex = startCharacterIndex + length;
			StringBuilder stringBuilder = null;
			for (int i = 0; i < segments.Count; i++)
			{
				ISegment segment = segments[i];
				// The running characterIndex equals each segment's CharacterIndex because segments
				// are gap-free from 0; segmentCharacterIndex keeps the segment start while
				// characterIndex moves into it.
				int segmentCharacterIndex = characterIndex;
				if (characterIndex < startCharacterIndex)
				{
					int skipCount = startCharacterIndex - characterIndex;
					if (skipCount >= segment.CharacterCount)
					{
						characterIndex += segment.CharacterCount;
						continue;
					}
					characterIndex += skipCount;
				}
				string text;
				int count;
				if (!segment.IsSpacer)
				{
					int offset = segment.StartOffset + (characterIndex - segmentCharacterIndex);
					// Reads up to the requested end but not past this segment. Asking for indices
					// 3–8 from text 0–5 over offsets 10–15 reads 13–15 here and continues in the
					// next segment.
					count = Math.Min(segment.EndOffset, offset + (endCharacterIndex - characterIndex)) - offset;
					text = snapshot.GetSubstring(offset, count, LineTerminator.Newline);
				}
				else
				{
					count = segment.CharacterCount;
					text = EncodedStrings.Get(25466);
				}
				// With at most one segment this piece is the whole result, so no builder is
				// allocated.
				if (stringBuilder == null && segments.Count <= 1)
				{
					return text;
				}
				if (stringBuilder == null)
				{
					stringBuilder = new StringBuilder();
				}
				stringBuilder.Append(text);
				characterIndex += count;
				if (characterIndex >= endCharacterIndex)
				{
					break;
				}
			}
			if (stringBuilder == null)
			{
				return string.Empty;
			}
			return stringBuilder.ToString();
		}

		/// <summary>
		/// Adds count to the virtual range, each display range and each segment's offsets;
		/// character indices, Length and the spacer objects stay as they are.
		/// </summary>
		public void vfs(int count)
		{
			virtualTextRange = new TextRange(virtualTextRange.StartOffset + count, virtualTextRange.EndOffset + count);
			for (int i = displayTextRanges.Count - 1; i >= 0; i--)
			{
				displayTextRanges[i] = new TextRange(displayTextRanges[i].StartOffset + count, displayTextRanges[i].EndOffset + count);
			}
			if (segments == null)
			{
				return;
			}
			for (int i = segments.Count - 1; i >= 0; i--)
			{
				segments[i].ShiftOffsets(count);
			}
		}

		/// <summary>
		/// Returns the same list instance that vfs shifts, not a copy.
		/// </summary>
		public IList<TextRange> wfd()
		{
			return displayTextRanges;
		}
	}
}
