using System;
using System.Collections.Generic;
using System.Globalization;

namespace QuaneniaSoftware.Text
{
	/// <summary>
	/// Represents a range of offsets within a text snapshot. The start offset may lie after the end offset.
	/// </summary>
	public struct TextRange : IEquatable<TextRange>
	{
		private int startOffset;
		private int endOffset;

		/// <summary>
		/// Gets a range that has been deleted by a text change.
		/// </summary>
		public static readonly TextRange Deleted = new TextRange(-1, -1);

		/// <summary>
		/// Initializes a new zero-length instance of the <see cref="TextRange"/> structure.
		/// </summary>
		/// <param name="offset">The start and end offset.</param>
		public TextRange(int offset) : this(offset, offset)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="TextRange"/> structure.
		/// </summary>
		/// <param name="startOffset">The start offset.</param>
		/// <param name="endOffset">The end offset, which may be less than the start offset.</param>
		public TextRange(int startOffset, int endOffset)
		{
			this.startOffset = startOffset;
			this.endOffset = endOffset;
		}

		/// <summary>
		/// Gets the length, which is never negative.
		/// </summary>
		public int AbsoluteLength
		{
			get
			{
				return Math.Abs(endOffset - startOffset);
			}
		}

		/// <summary>
		/// Gets the end offset.
		/// </summary>
		public int EndOffset
		{
			get
			{
				return endOffset;
			}
		}

		/// <summary>
		/// Gets the lesser of the start and end offsets.
		/// </summary>
		public int FirstOffset
		{
			get
			{
				return Math.Min(startOffset, endOffset);
			}
		}

		/// <summary>
		/// Gets whether a text change deleted this range.
		/// </summary>
		public bool IsDeleted
		{
			get
			{
				return startOffset == -1 && endOffset == -1;
			}
		}

		/// <summary>
		/// Gets whether the start offset is not after the end offset.
		/// </summary>
		public bool IsNormalized
		{
			get
			{
				return startOffset <= endOffset;
			}
		}

		/// <summary>
		/// Gets whether the start and end offsets are the same.
		/// </summary>
		public bool IsZeroLength
		{
			get
			{
				return startOffset == endOffset;
			}
		}

		/// <summary>
		/// Gets the greater of the start and end offsets.
		/// </summary>
		public int LastOffset
		{
			get
			{
				return Math.Max(startOffset, endOffset);
			}
		}

		/// <summary>
		/// Gets the end offset less the start offset, which is negative when the range is not normalized.
		/// </summary>
		public int Length
		{
			get
			{
				return endOffset - startOffset;
			}
		}

		/// <summary>
		/// Gets a copy of this range with the start offset not after the end offset.
		/// </summary>
		public TextRange NormalizedTextRange
		{
			get
			{
				return new TextRange(FirstOffset, LastOffset);
			}
		}

		/// <summary>
		/// Gets the start offset.
		/// </summary>
		public int StartOffset
		{
			get
			{
				return startOffset;
			}
		}

		/// <summary>
		/// Returns whether the offset lies in the range; the last offset is outside it.
		/// </summary>
		public bool Contains(int offset)
		{
			return offset >= FirstOffset && offset < LastOffset;
		}

		/// <summary>
		/// Returns whether the other range lies wholly in this range.
		/// </summary>
		public bool Contains(TextRange range)
		{
			return range.FirstOffset >= FirstOffset && range.LastOffset <= LastOffset;
		}

		/// <summary>
		/// Returns whether the two ranges share an offset or touch; a zero-length range that touches an edge counts.
		/// </summary>
		public bool IntersectsWith(TextRange range)
		{
			return range.FirstOffset <= LastOffset && range.LastOffset >= FirstOffset;
		}

		/// <summary>
		/// Returns whether the offset lies in this range or on one of its edges.
		/// </summary>
		public bool IntersectsWith(int offset)
		{
			return offset >= FirstOffset && offset <= LastOffset;
		}

		/// <summary>
		/// Swaps the offsets if the start offset is after the end offset.
		/// </summary>
		public void Normalize()
		{
			if (startOffset > endOffset)
			{
				int offset = startOffset;
				startOffset = endOffset;
				endOffset = offset;
			}
		}

		/// <summary>
		/// Translates this range from one version of a document to another.
		/// </summary>
		/// <param name="fromVersion">The version this range belongs to.</param>
		/// <param name="toVersion">The version to translate to, before or after <paramref name="fromVersion"/>.</param>
		/// <param name="trackingModes">How the range follows changes at its edges.</param>
		/// <returns>The translated range, or <see cref="Deleted"/>.</returns>
		public TextRange Translate(ITextVersion fromVersion, ITextVersion toVersion, TextRangeTrackingModes trackingModes)
		{
			if (fromVersion == null)
				throw new ArgumentNullException(nameof(fromVersion));
			if (toVersion == null)
				throw new ArgumentNullException(nameof(toVersion));
			if (IsDeleted || fromVersion == toVersion)
				return this;
			bool backward = toVersion.Number < fromVersion.Number;
			ITextVersion first = backward ? toVersion : fromVersion;
			List<ITextChangeRangedOperation> operations = new List<ITextChangeRangedOperation>();
			for (ITextVersion version = first; version != (backward ? fromVersion : toVersion); version = version.Next)
			{
				if (version == null || version.Operations == null)
					throw new ArgumentException(nameof(toVersion));
				operations.AddRange(version.Operations);
			}
			TextRange range = NormalizedTextRange;
			if (backward)
			{
				// Going back, each operation is undone in reverse order: what was inserted is deleted and what was
				// deleted is inserted again.
				for (int index = operations.Count - 1; index >= 0 && !range.IsDeleted; index--)
				{
					ITextChangeRangedOperation operation = operations[index];
					range = range.Translate(operation.StartOffset, operation.InsertionLength, operation.DeletionLength, trackingModes);
				}
			}
			else
			{
				for (int index = 0; index < operations.Count && !range.IsDeleted; index++)
				{
					ITextChangeRangedOperation operation = operations[index];
					range = range.Translate(operation.StartOffset, operation.DeletionLength, operation.InsertionLength, trackingModes);
				}
			}
			return range;
		}

		private TextRange Translate(int offset, int deletionLength, int insertionLength, TextRangeTrackingModes trackingModes)
		{
			int start = startOffset;
			int end = endOffset;
			if (deletionLength > 0)
			{
				int deletionEnd = offset + deletionLength;
				if ((trackingModes & TextRangeTrackingModes.DeleteWhenSurrounded) != 0 && offset <= start && end <= deletionEnd)
					return Deleted;
				start = start <= offset ? start : (start >= deletionEnd ? start - deletionLength : offset);
				end = end <= offset ? end : (end >= deletionEnd ? end - deletionLength : offset);
				if ((trackingModes & TextRangeTrackingModes.DeleteWhenZeroLength) != 0 && start == end && startOffset != endOffset)
					return Deleted;
			}
			if (insertionLength > 0)
			{
				// An edge at the insertion point stays before the text when it expands over it; otherwise the first
				// edge is pushed past the text and the last edge stays before it.
				if (start > offset || (start == offset && (trackingModes & TextRangeTrackingModes.ExpandFirstEdge) == 0))
					start += insertionLength;
				if (end > offset || (end == offset && (trackingModes & TextRangeTrackingModes.ExpandLastEdge) != 0))
					end += insertionLength;
				end = Math.Max(start, end);
			}
			return new TextRange(start, end);
		}

		/// <summary>
		/// Returns whether this range has the same start and end offsets as another.
		/// </summary>
		public bool Equals(TextRange other)
		{
			return startOffset == other.startOffset && endOffset == other.endOffset;
		}

		/// <inheritdoc/>
		public override bool Equals(object obj)
		{
			return obj is TextRange && Equals((TextRange)obj);
		}

		/// <inheritdoc/>
		public override int GetHashCode()
		{
			return (startOffset << 16) ^ endOffset;
		}

		/// <inheritdoc/>
		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, "{0}-{1}", startOffset, endOffset);
		}

		/// <summary>
		/// Creates a range from a start offset and a length.
		/// </summary>
		public static TextRange FromSpan(int startOffset, int length)
		{
			return new TextRange(startOffset, startOffset + length);
		}

		/// <summary>
		/// Returns the offsets that two ranges share, or <see cref="Deleted"/> when they share none.
		/// </summary>
		public static TextRange Intersect(TextRange first, TextRange second)
		{
			int start = Math.Max(first.FirstOffset, second.FirstOffset);
			int end = Math.Min(first.LastOffset, second.LastOffset);
			return start <= end ? new TextRange(start, end) : Deleted;
		}

		public static bool operator ==(TextRange left, TextRange right)
		{
			return left.Equals(right);
		}

		public static bool operator !=(TextRange left, TextRange right)
		{
			return !left.Equals(right);
		}
	}
}
