using System;
using System.Collections.Generic;
using System.Text;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Tagging;
using QuaneniaSoftware.UI.WinForms.Controls.Rendering;

namespace QuaneniaSoftware.Internal
{
	/// <summary>
	/// Provides the text that a text area lays out for a range of a snapshot: the visible parts of the range, without the
	/// text of collapsed regions, and a spacer character wherever an intra-text spacer sits.
	/// </summary>
	internal class VirtualTextSource : ITextProvider
	{
		private readonly List<Segment> segments = new List<Segment>();
		private readonly List<ITextSpacer> spacers = new List<ITextSpacer>();
		private readonly List<int> spacerOffsets = new List<int>();
		private readonly string text;
		private ITextSnapshot snapshot;
		private int offsetShift;

		/// <summary>
		/// Initializes a new instance of the <see cref="VirtualTextSource"/> class.
		/// </summary>
		/// <param name="snapshotRange">The range of the snapshot that is laid out.</param>
		/// <param name="collapsedRanges">The collapsed ranges in the range, or <c>null</c>.</param>
		/// <param name="visibleRanges">The visible ranges of the range.</param>
		/// <param name="canvas">The <see cref="ICanvas"/> that creates the spacers.</param>
		/// <param name="intraTextSpacerTags">The intra-text spacers in the range, or <c>null</c>.</param>
		public VirtualTextSource(TextSnapshotRange snapshotRange, NormalizedTextSnapshotRangeCollection collapsedRanges, NormalizedTextSnapshotRangeCollection visibleRanges, ICanvas canvas, IList<TagSnapshotRange<IIntraTextSpacerTag>> intraTextSpacerTags)
		{
			snapshot = snapshotRange.Snapshot;

			// Each spacer sits before the character at its anchor: its start when it is placed before its range,
			// otherwise its end.
			var anchors = new List<KeyValuePair<int, TagSnapshotRange<IIntraTextSpacerTag>>>();
			if (intraTextSpacerTags != null)
			{
				foreach (TagSnapshotRange<IIntraTextSpacerTag> tagRange in intraTextSpacerTags)
					anchors.Add(new KeyValuePair<int, TagSnapshotRange<IIntraTextSpacerTag>>(tagRange.Tag.IsSpacerBefore ? tagRange.SnapshotRange.StartOffset : tagRange.SnapshotRange.EndOffset, tagRange));
				anchors.Sort((x, y) => x.Key.CompareTo(y.Key));
			}

			var builder = new StringBuilder();
			int anchorIndex = 0;
			IEnumerable<TextSnapshotRange> ranges = (visibleRanges != null) ? (IEnumerable<TextSnapshotRange>)visibleRanges : new[] { snapshotRange };
			foreach (TextSnapshotRange range in ranges)
			{
				int start = range.StartOffset;
				int end = range.EndOffset;
				// The spacers anchored before or inside this visible range go in front of their characters.
				while ((anchorIndex < anchors.Count) && (anchors[anchorIndex].Key <= end))
				{
					int anchor = Math.Max(start, anchors[anchorIndex].Key);
					if (anchor > start)
					{
						AddSegment(builder, start, anchor);
						start = anchor;
					}
					TagSnapshotRange<IIntraTextSpacerTag> tagRange = anchors[anchorIndex].Value;
					spacers.Add(canvas.CreateTextSpacer(builder.Length, tagRange, tagRange.Tag.Size, tagRange.Tag.Baseline));
					// A spacer anchored in hidden text, such as that of a collapsed region, shows at the next visible text
					// but stands for its anchor.
					spacerOffsets.Add(anchors[anchorIndex].Key);
					// The spacer's character takes the spacer's width and draws nothing
					builder.Append('\u00A0');
					anchorIndex++;
				}
				AddSegment(builder, start, end);
			}
			// The text ends at the range's end, also where a collapsed region hides the last text of the range, so that the
			// end of the text translates to the end of the range.
			AddSegment(builder, snapshotRange.EndOffset, snapshotRange.EndOffset);
			text = builder.ToString();
		}

		private void AddSegment(StringBuilder builder, int start, int end)
		{
			segments.Add(new Segment(start, end, builder.Length));
			if (end > start)
				builder.Append(snapshot.GetSubstring(new TextRange(start, end)));
		}

		/// <summary>
		/// Gets the index of the first character that is not white space, or the length when there is none.
		/// </summary>
		public int FirstNonWhitespaceCharacterIndex
		{
			get
			{
				for (int index = 0; index < text.Length; index++)
				{
					if (!char.IsWhiteSpace(text[index]))
						return index;
				}
				return text.Length;
			}
		}

		/// <summary>
		/// Gets the number of characters.
		/// </summary>
		public int Length => text.Length;

		/// <summary>
		/// Gets the spacers in the text.
		/// </summary>
		public IList<ITextSpacer> Spacers => spacers;

		/// <summary>
		/// Gets the snapshot whose text is provided.
		/// </summary>
		public ITextSnapshot Snapshot => snapshot;

		/// <summary>
		/// Returns part of the text.
		/// </summary>
		/// <param name="characterIndex">The index of the first character.</param>
		/// <param name="characterCount">The number of characters.</param>
		/// <returns>The text.</returns>
		public string GetSubstring(int characterIndex, int characterCount)
		{
			characterIndex = Math.Max(0, Math.Min(text.Length, characterIndex));
			characterCount = Math.Max(0, Math.Min(text.Length - characterIndex, characterCount));
			return text.Substring(characterIndex, characterCount);
		}

		/// <summary>
		/// Returns the snapshot ranges whose text is provided.
		/// </summary>
		/// <returns>The visible ranges, in order.</returns>
		public IList<TextRange> GetVisibleRanges()
		{
			var result = new List<TextRange>(segments.Count);
			foreach (Segment segment in segments)
			{
				if ((result.Count > 0) && (result[result.Count - 1].EndOffset == segment.Start + offsetShift))
					result[result.Count - 1] = new TextRange(result[result.Count - 1].StartOffset, segment.End + offsetShift);
				else
					result.Add(new TextRange(segment.Start + offsetShift, segment.End + offsetShift));
			}
			return result;
		}

		/// <summary>
		/// Moves the snapshot offsets of the text by an amount, after text before it changed length.
		/// </summary>
		/// <param name="offset">The amount.</param>
		public void ShiftOffsets(int offset)
		{
			offsetShift += offset;
		}

		/// <summary>
		/// Sets the snapshot that the offsets refer to.
		/// </summary>
		/// <param name="value">The snapshot.</param>
		public void SetSnapshot(ITextSnapshot value)
		{
			snapshot = value;
		}

		/// <summary>
		/// Translates between a snapshot offset and a character index of the text.
		/// </summary>
		/// <param name="characterIndex">The offset or index.</param>
		/// <param name="modes">With <see cref="TextProviderTranslateModes.ToSourceText"/>, a character index is made a snapshot
		/// offset, and <see cref="TextProviderTranslateModes.PositiveTracking"/> moves an index between two visible ranges to the
		/// start of the later one; otherwise a snapshot offset is made a character index.</param>
		/// <returns>The translated value.</returns>
		public int Translate(int characterIndex, TextProviderTranslateModes modes)
		{
			if ((modes & TextProviderTranslateModes.ToSourceText) == TextProviderTranslateModes.ToSourceText)
				return ToOffset(characterIndex, (modes & TextProviderTranslateModes.PositiveTracking) == TextProviderTranslateModes.PositiveTracking);
			return ToCharacterIndex(characterIndex);
		}

		private int ToOffset(int characterIndex, bool positiveTracking)
		{
			// A spacer character stands at its anchor.
			for (int index = 0; index < spacers.Count; index++)
			{
				if (spacers[index].CharacterIndex == characterIndex)
					return spacerOffsets[index] + offsetShift;
			}

			Segment found = segments.Count > 0 ? segments[segments.Count - 1] : new Segment(0, 0, 0);
			for (int index = 0; index < segments.Count; index++)
			{
				Segment segment = segments[index];
				int segmentEnd = segment.BufferStart + (segment.End - segment.Start);
				if (characterIndex < segmentEnd || (characterIndex == segmentEnd && !positiveTracking))
				{
					found = segment;
					break;
				}
			}
			int result = found.Start + Math.Max(0, characterIndex - found.BufferStart);
			return Math.Min(found.End, result) + offsetShift;
		}

		private int ToCharacterIndex(int offset)
		{
			offset -= offsetShift;
			Segment found = segments.Count > 0 ? segments[0] : new Segment(0, 0, 0);
			foreach (Segment segment in segments)
			{
				// An offset in hidden text goes to the end of the visible range before it.
				if (segment.Start > offset)
					break;
				found = segment;
			}
			int result = found.BufferStart + Math.Max(0, Math.Min(found.End, offset) - found.Start);
			// A spacer that sits at the offset stays before it.
			for (int index = 0; index < spacers.Count; index++)
			{
				if ((spacerOffsets[index] == offset) && (spacers[index].CharacterIndex == result))
					result++;
			}
			return Math.Min(text.Length, result);
		}

		/// <summary>
		/// Represents a visible range of the snapshot and where its text starts.
		/// </summary>
		private struct Segment
		{
			public Segment(int start, int end, int bufferStart)
			{
				Start = start;
				End = end;
				BufferStart = bufferStart;
			}

			public int BufferStart { get; }

			public int End { get; }

			public int Start { get; }
		}
	}
}
