/*
 * Presents one line of a text snapshot as a flat run of view characters, mixing visible document
 * text with one-character placeholders for intra-text spacers. The constructor turns the active
 * extended ranges into text segments, asks the canvas to create a spacer for each spacer tag, and
 * splices spacer segments in at their view positions. At the end of the snapshot it may also
 * append a one-character trailing segment. Translate and GetSubstring then walk the ordered
 * segment list to map between document and view offsets and to build view text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Tagging;
using QuaneniaSoftware.UI.WinForms.Controls.Rendering;

namespace QuaneniaSoftware.Internal;

internal class SpacedTextProvider : ITextProvider
{
	/// <summary>
	/// A run of view characters: StartOffset and EndOffset are document offsets, while the view
	/// start is kept apart so spacers can move it without touching the document range.
	/// </summary>
	private interface ISegment
	{
		int CharacterCount { get; }
		bool Contains(int offset);

		int GetViewEndOffset();

		int EndOffset { get; }

		bool IsCollapsedRegion();

		bool IsVirtual();

		bool IsText();

		ITextSpacer? GetSpacer();

		int GetViewStartOffset();

		void SetViewStartOffset(int newDocumentStartOffset);

		int StartOffset { get; }

		void Shift(int delta);
	}

	/// <summary>
	/// Maps view characters one to one onto a document range, so its view length equals EndOffset
	/// minus StartOffset.
	/// </summary>
	private class TextSegment : ISegment
	{
		private int endOffset;
		private int viewStartOffset;
		private int startOffset;

		public TextSegment(int documentStartOffset, int startOffset, int endOffset)
		{
			SetViewStartOffset(documentStartOffset);
			StartOffset = startOffset;
			EndOffset = endOffset;
		}

		public int CharacterCount => EndOffset - StartOffset;

		public bool Contains(int offset)
			=> offset >= GetViewStartOffset() && offset < GetViewEndOffset();

		public int GetViewEndOffset()
			=> GetViewStartOffset() + CharacterCount;

		public int EndOffset
		{
			get => endOffset;
			private set => endOffset = value;
		}
		public bool IsCollapsedRegion()
			=> false;

		public bool IsVirtual()
			=> false;

		public bool IsText()
			=> true;

		public ITextSpacer? GetSpacer()
			=> null;

		/// <summary>
		/// Cuts at a view offset strictly inside the segment, keeps the head and returns the tail
		/// starting at that view offset. Example: document [10,20) at view 0 split at view 4 keeps
		/// [10,14) and returns [14,20) at view 4.
		/// </summary>
		public TextSegment Split(int documentOffset)
		{
			if (documentOffset <= GetViewStartOffset() || documentOffset >= GetViewEndOffset())
				throw new ArgumentOutOfRangeException("documentOffset");
			int splitOffset = StartOffset + (documentOffset - GetViewStartOffset());
			TextSegment result = new TextSegment(documentOffset, splitOffset, EndOffset);
			EndOffset = splitOffset;
			return result;
		}

		public int GetViewStartOffset()
			=> viewStartOffset;

		public void SetViewStartOffset(int newDocumentStartOffset)
		{
			viewStartOffset = newDocumentStartOffset;
		}

		public int StartOffset
		{
			get => startOffset;
			private set => startOffset = value;
		}
		public void Shift(int delta)
		{
			StartOffset += delta;
			EndOffset += delta;
		}
	}

	/// <summary>
	/// Always one view character wide; its document range is the spacer tag's range, or empty at
	/// zero when the spacer key is not a tag range.
	/// </summary>
	private class SpacerSegment : ISegment
	{
		private int endOffset;
		private ITextSpacer spacer;
		private int viewStartOffset;
		private int startOffset;

		public SpacerSegment(int documentStartOffset, ITextSpacer spacer)
		{
			SetViewStartOffset(documentStartOffset);
			SetSpacer(spacer);
			if (GetSpacer().Key is TagSnapshotRange<IIntraTextSpacerTag> tagSnapshotRange)
			{
				StartOffset = tagSnapshotRange.SnapshotRange.StartOffset;
				EndOffset = tagSnapshotRange.SnapshotRange.EndOffset;
			}
			else
			{
				StartOffset = 0;
				EndOffset = 0;
			}
		}

		public int CharacterCount => 1;

		public bool Contains(int offset)
			=> offset >= GetViewStartOffset() && offset < GetViewEndOffset();

		public int GetViewEndOffset()
			=> GetViewStartOffset() + CharacterCount;

		public int EndOffset
		{
			get => endOffset;
			private set => endOffset = value;
		}

		/// <summary>
		/// Only a spacer whose tag is a collapsed-region tag counts; Translate maps document
		/// offsets inside that region to this segment's view start.
		/// </summary>
		public bool IsCollapsedRegion()
		{
			if (!IsVirtual())
				return false;
			return GetSpacer().Key is TagSnapshotRange<IIntraTextSpacerTag> tagSnapshotRange && tagSnapshotRange.Tag is ICollapsedRegionTag;
		}

		public bool IsVirtual()
			=> true;

		public bool IsText()
			=> false;

		public ITextSpacer GetSpacer()
			=> spacer;

		private void SetSpacer(ITextSpacer value)
			=> spacer = value;

		public int GetViewStartOffset()
			=> viewStartOffset;

		public void SetViewStartOffset(int newDocumentStartOffset)
		{
			viewStartOffset = newDocumentStartOffset;
		}

		public int StartOffset
		{
			get => startOffset;
			private set => startOffset = value;
		}

		public void Shift(int delta)
		{
			StartOffset += delta;
			EndOffset += delta;
		}
	}

	/// <summary>
	/// One virtual view character with no spacer, covering the document text between the last
	/// segment and the line end.
	/// </summary>
	private class TrailingSegment : ISegment
	{
		private int endOffset;
		private int viewStartOffset;
		private int startOffset;

		public TrailingSegment(int documentStartOffset, int startOffset, int endOffset)
		{
			SetViewStartOffset(documentStartOffset);
			StartOffset = startOffset;
			EndOffset = endOffset;
		}

		public int CharacterCount => 1;

		public bool Contains(int offset)
			=> offset >= GetViewStartOffset() && offset < GetViewEndOffset();

		public int GetViewEndOffset()
			=> GetViewStartOffset() + CharacterCount;

		public int EndOffset
		{
			get => endOffset;
			private set => endOffset = value;
		}

		public bool IsCollapsedRegion()
			=> false;

		public bool IsVirtual()
			=> true;

		public bool IsText()
			=> false;

		public ITextSpacer? GetSpacer()
			=> null;

		public int GetViewStartOffset()
			=> viewStartOffset;

		public void SetViewStartOffset(int newDocumentStartOffset)
		{
			viewStartOffset = newDocumentStartOffset;
		}

		public int StartOffset
		{
			get => startOffset;
			private set => startOffset = value;
		}

		public void Shift(int delta)
		{
			StartOffset += delta;
			EndOffset += delta;
		}
	}

	/// <summary>
	/// Ordered by view offset, each segment's view start equal to the previous segment's view end.
	/// </summary>
	private List<ISegment> segments;
	/// <summary>
	/// Document range of the line; Translate clamps to it at both ends, and ShiftOffsets moves it.
	/// </summary>
	private TextRange lineRange;
	private IList<TextRange> extendedRanges;

	public SpacedTextProvider(TextSnapshotRange range, NormalizedTextSnapshotRangeCollection? activeRanges, NormalizedTextSnapshotRangeCollection activeExtendedRanges, ICanvas canvas, List<TagSnapshotRange<IIntraTextSpacerTag>> spacerTags)
	{
		if (activeExtendedRanges is null)
			throw new ArgumentNullException("activeExtendedRanges");
		if (canvas is null)
			throw new ArgumentNullException("canvas");
		snapshot = range.Snapshot;
		lineRange = range.TextRange;
		// Copied into an array so that ShiftOffsets can replace entries in place.
		extendedRanges = activeExtendedRanges.Select((TextSnapshotRange r) => r.TextRange).ToArray();
		BuildSegments(canvas, spacerTags);
		// Length is the view end of the segments built so far, set before any trailing segment is
		// appended below.
		Length = ((segments.Count <= 0) ? 
			0 : 
			segments[segments.Count - 1].GetViewEndOffset());

		// A trailing segment is considered only when the line has content, reaches the end of the
		// snapshot, and the last active range ends there too.
		if (Length <= 0 || range.EndOffset != snapshot.Length || (activeRanges?.Count ?? 0) <= 0 || activeRanges!.Last().EndOffset != range.EndOffset)
			return;

		ISegment last;
		// Added only when the last segment stops short of the line end, so its document range is
		// never empty.
		if ((last = segments.Last()).EndOffset < range.EndOffset)
		{
			segments.Add(new TrailingSegment(last.GetViewEndOffset(), last.EndOffset, range.EndOffset));
		}
	}

	/// <summary>
	/// Binary search over view offsets: returns the index of the segment containing the offset, or
	/// the bitwise complement of the index where it would go. Example: with views [0,4), [4,5),
	/// [5,11), offset 11 ends with high at 2, whose view end 11 is not above 11, so the result is
	/// ~3.
	/// </summary>
	private int FindSegmentIndex(int documentOffset)
	{
		int low = 0;
		int high = segments.Count - 1;
		while (low <= high)
		{
			int middle = (low + high) / 2;
			if (segments[middle].Contains(documentOffset))
				return middle;

			if (segments[middle].GetViewEndOffset() <= documentOffset)
				low = middle + 1;
			else
				high = middle - 1;
		}

		// When high drops below zero the insertion point is 0, returned as -1, which equals ~0.
		if (high < 0)
			return -1;

		if (segments[high].GetViewEndOffset() <= documentOffset)
			return ~(high + 1);

		return ~high;
	}

	/// <summary>
	/// Text segments come first so that Translate can place spacers against text alone; spacers are
	/// then created in document order and merged in.
	/// </summary>
	private void BuildSegments(ICanvas canvas, List<TagSnapshotRange<IIntraTextSpacerTag>>? spacerTags)
	{
		segments = new List<ISegment>();
		int viewOffset = 0;
		for (int i = 0; i < extendedRanges.Count; i++)
		{
			TextSegment item = new TextSegment(viewOffset, extendedRanges[i].StartOffset, extendedRanges[i].EndOffset);
			segments.Add(item);
			viewOffset += item.CharacterCount;
		}

		if (spacerTags == null)
			return;

		// Document order keeps spacers in view order, which the per-spacer count below and the
		// single forward merge pass both rely on.
		if (spacerTags.Count > 1)
			spacerTags.Sort((TagSnapshotRange<IIntraTextSpacerTag> x, TagSnapshotRange<IIntraTextSpacerTag> y) => x.SnapshotRange.StartOffset.CompareTo(y.SnapshotRange.StartOffset));

		List<ITextSpacer> list = new List<ITextSpacer>();
		foreach (TagSnapshotRange<IIntraTextSpacerTag> spacerTag in spacerTags)
		{
			IIntraTextSpacerTag intraTextSpacerTag = spacerTag.Tag;
			if (intraTextSpacerTag == null)
				continue;

			int count = list.Count;
			// Translate sees only text segments here, so each spacer already created adds one view
			// character ahead of this one. Example: two tags at the same document offset mapping
			// to view 4 get view offsets 4 and 5.
			viewOffset = Translate(spacerTag.SnapshotRange.StartOffset, TextProviderTranslateModes.DocumentToUI) + count;
			ITextSpacer createdSpacer = canvas!.CreateTextSpacer(viewOffset, spacerTag, intraTextSpacerTag.Size, intraTextSpacerTag.Baseline);
			list.Add(createdSpacer);
		}

		Spacers = list;
		// insertedCount is how many spacers have been placed; a text segment's view start is
		// raised by it when the pass reaches that segment, and index never moves back.
		int insertedCount = 0;
		int index = 0;
		foreach (ITextSpacer spacer in list)
		{
			bool inserted = false;
			for (; index < segments.Count; index++)
			{
				TextSegment segment = (TextSegment)segments[index];
				int characterIndex = spacer.CharacterIndex;
				// The spacer sits at or before this segment's shifted start, so it goes in front;
				// the segment itself is shifted on the next visit.
				if (characterIndex <= segment.GetViewStartOffset() + insertedCount)
				{
					segments.Insert(index++, new SpacerSegment(spacer.CharacterIndex, spacer));
					insertedCount++;
					inserted = true;
					break;
				}

				segment.SetViewStartOffset(segment.GetViewStartOffset() + insertedCount);
				int spacerIndex = spacer.CharacterIndex;
				int segmentEnd = segment.GetViewEndOffset();
				// The spacer lies beyond this segment, so the pass moves on.
				if (!(spacerIndex < segmentEnd))
					continue;

				// The spacer falls inside the segment, so it is split there. The tail is lowered
				// by the current count because the pass later raises it by the incremented count,
				// landing one past the spacer. Example: document [10,20) at view 0 with a spacer
				// at 4 gives [10,14) at 0, the spacer at 4 and [14,20) at 5.
				TextSegment tail = segment.Split(spacer.CharacterIndex);
				tail.SetViewStartOffset(tail.GetViewStartOffset() - insertedCount);
				segments.Insert(++index, new SpacerSegment(spacer.CharacterIndex, spacer));
				insertedCount++;
				segments.Insert(++index, tail);
				inserted = true;
				break;
			}

			// A spacer past every segment is appended at the end.
			if (!inserted)
			{
				segments.Insert(index++, new SpacerSegment(spacer.CharacterIndex, spacer));
			}
		}

		// Text segments the pass never reached still need the full shift.
		while (index < segments.Count)
		{
			TextSegment remaining = (TextSegment)segments[index++];
			remaining.SetViewStartOffset(remaining.GetViewStartOffset() + insertedCount);
		}
	}
	/// <summary>
	/// True only for a TrailingSegment, the one virtual segment without a spacer.
	/// </summary>
	private bool EndsWithTrailingSegment()
		=> segments.LastOrDefault() switch
		{
           ISegment last when last.IsVirtual() => last.GetSpacer() == null,
		   _ => false
        };


	/// <summary>
	/// Virtual segments count as non-whitespace, so a leading spacer returns its own view start; a
	/// line of only whitespace returns Length.
	/// </summary>
	public int FirstNonWhitespaceCharacterIndex
	{
		get
		{
			foreach (ISegment item in segments)
			{
				if (item.IsVirtual())
					return item.GetViewStartOffset();

				int offset = item.StartOffset;
				int endOffset = item.EndOffset;
				while (offset < endOffset)
				{
					if (!char.IsWhiteSpace(snapshot[offset]))
						return item.GetViewStartOffset() + (offset - item.StartOffset);

					offset++;
				}
			}
			return Length;
		}
	}

	/// <summary>
	/// Works in view offsets: text segments supply snapshot text, and each virtual segment supplies
	/// one placeholder character.
	/// </summary>
	public string GetSubstring(int startIndex, int length)
	{
		// A whole single-segment line with no spacers is read straight from the snapshot.
		if (startIndex == 0 && length == Length && segments.Count == 1 && (Spacers?.Count ?? 0) == 0)
			return snapshot.GetSubstring(new TextRange(segments[0].StartOffset, segments[0].EndOffset));

		int position = 0;
		int endIndex = startIndex + length;
		StringBuilder? builder = null;
		for (int i = 0; i < segments.Count; i++)
		{
			ISegment segment = segments[i];
			int segmentPosition = position;
			// Whole segments before startIndex are skipped; otherwise position moves into the
			// segment where the range begins.
			if (position < startIndex)
			{
				int skip = startIndex - position;
				if (skip >= segment.CharacterCount)
				{
					position += segment.CharacterCount;
					continue;
				}

				position += skip;
			}

			string text;
			int count;
			if (!segment.IsVirtual())
			{
				int offset = segment.StartOffset + (position - segmentPosition);
				// Text taken is clipped both to the segment's end and to the requested end.
				count = Math.Min(segment.EndOffset, offset + (endIndex - position)) - offset;
				text = snapshot.GetSubstring(offset, count);
			}
			else
			{
				count = segment.CharacterCount;
				text = "\uFFFC";
			}

			// With at most one segment, its text is the whole answer and no builder is needed.
			if (builder == null && segments.Count <= 1)
				return text;

			if (builder == null)
				builder = new StringBuilder();
			builder.Append(text);

			position += count;
			if (position >= endIndex)
				break;
		}
		return builder?.ToString() ?? string.Empty;
	}

	public int Length
	{
		get => length;
		private set => length = value;
	}

	/// <summary>
	/// Only swaps the snapshot that FirstNonWhitespaceCharacterIndex and GetSubstring read from;
	/// segments keep their document offsets.
	/// </summary>
	public void SetSnapshot(ITextSnapshot value)
	{
		snapshot = value;
	}

	private int length;

	public IList<ITextSpacer>? Spacers
	{
		get => spacers;
		private set => spacers = value;
	}

	private IList<ITextSpacer>? spacers;

	/// <summary>
	/// Switches on the exact mode value, so any combination besides the four handled returns the
	/// offset unchanged. In Friendly mode, a document offset that lands on no text comes back as
	/// the bitwise complement of the nearest view offset.
	/// </summary>
	public int Translate(int offset, TextProviderTranslateModes mode)
	{
		bool friendly = (mode & TextProviderTranslateModes.Friendly) == TextProviderTranslateModes.Friendly;
		int count = segments.Count;

		switch (mode)
		{
            case TextProviderTranslateModes.DocumentToUI:
			case (TextProviderTranslateModes.Friendly | TextProviderTranslateModes.DocumentToUI):
                {
                    int documentOffset = offset;
                    bool found = false;
                    // At or past the line end the result is the view end, unless a trailing
                    // segment holds that position.
                    if (documentOffset >= lineRange.EndOffset && !EndsWithTrailingSegment())
                    {
                        offset = ((count > 0) ? segments[count - 1].GetViewEndOffset() : 0);
                        found = true;
                    }
                    else if (documentOffset <= lineRange.StartOffset)
                    {
                        offset = 0;
                        // Counts as found only when the offset is exactly the start of a non-empty
                        // first text segment.
                        found = (count > 0) && !segments[0].IsVirtual() && (documentOffset == segments[0].StartOffset) && (documentOffset < segments[0].EndOffset);
                    }
                    else
                    {
                        offset = 0;
                        // Ordinary spacers are passed over, and offset stays at the view end of
                        // the last text segment passed, so hidden text between extended ranges
                        // maps to the end of the text before it. Example: with document [10,14) at
                        // view 0, a spacer, and [14,20) at view 5, document 16 maps to 5 + 2 = 7.
                        foreach (ISegment item in segments)
                        {
                            if (!item.IsVirtual())
                            {
                                if (documentOffset < item.StartOffset)
                                    break;

                                if (documentOffset < item.EndOffset)
                                {
                                    offset = item.GetViewStartOffset() + (documentOffset - item.StartOffset);
                                    found = true;
                                    break;
                                }

                                offset = item.GetViewEndOffset();
                            }
                            else if (item.IsCollapsedRegion())
                            {
                                if (documentOffset < item.StartOffset)
                                    break;

                                if (documentOffset < item.EndOffset)
                                {
                                    offset = item.GetViewStartOffset();
                                    break;
                                }

                                offset = item.GetViewEndOffset();
                            }
                        }
                    }
                    if (friendly && !found)
                        offset = ~offset;

                    return offset;
                }

            case TextProviderTranslateModes.UIToDocument:
			case (TextProviderTranslateModes.Friendly | TextProviderTranslateModes.UIToDocument):
                {
                    // A complemented result is the segment after the offset, or count when the
                    // offset is past the end.
                    int index = FindSegmentIndex(offset);
                    if (index < 0)
                        index = ~index;
                    if (index < count)
                    {
                        ISegment segment = segments[index];
                        if (segment.GetViewStartOffset() == offset)
                        {
                            if (!segment.IsVirtual() || segment.IsCollapsedRegion())
                                return segment.StartOffset;

                            // An ordinary spacer has no document text. Friendly mode resolves
                            // forward to the next text start; otherwise the result is the previous
                            // text end. Either way it falls back to the line edges.
                            if (friendly)
                            {
                                while (++index < count)
                                {
                                    ISegment next = segments[index];
                                    if (!next.IsVirtual())
                                        return next.StartOffset;
                                }

                                return lineRange.EndOffset;
                            }
                            while (--index >= 0)
                            {
                                ISegment previous = segments[index];
                                if (!previous.IsVirtual())
                                    return previous.EndOffset;
                            }

                            return lineRange.StartOffset;
                        }

                        return segment.StartOffset + offset - segment.GetViewStartOffset();
                    }
                    // Past every segment, offsets extend from a text segment and are clamped to
                    // the line end; a virtual last segment returns its document end.
                    if (count > 0)
                    {
                        ISegment last = segments[count - 1];
                        if (last.IsText())
                            return Math.Min(lineRange.EndOffset, last.StartOffset + (offset - last.GetViewStartOffset()));

                        return last.EndOffset;
                    }
                    return lineRange.EndOffset;
                }
            default:
                return offset;
        }
    }

	/// <summary>
	/// Moves only document offsets, for the line range, every segment and the extended ranges; view
	/// offsets, Length and Spacers are untouched.
	/// </summary>
	public void ShiftOffsets(int delta)
	{
		lineRange = new TextRange(lineRange.StartOffset + delta, lineRange.EndOffset + delta);
		if (segments != null)
		{
			for (int index = segments.Count - 1; index >= 0; index--)
			{
				segments[index].Shift(delta);
			}
		}
		for (int i = extendedRanges.Count - 1; i >= 0; i--)
		{
			extendedRanges[i] = new TextRange(extendedRanges[i].StartOffset + delta, extendedRanges[i].EndOffset + delta);
		}
	}

	/// <summary>
	/// Returns the list that ShiftOffsets updates, not a copy, so callers see later shifts.
	/// </summary>
	public IList<TextRange> GetExtendedRanges()
		=> extendedRanges;

	private ITextSnapshot snapshot;
}
