using System;
using System.Globalization;

namespace QuaneniaSoftware.Text
{
	/// <summary>
	/// Represents a <see cref="Text.TextRange"/> within a specific <see cref="ITextSnapshot"/>.
	/// </summary>
	public struct TextSnapshotRange : IEquatable<TextSnapshotRange>
	{
		private ITextSnapshot snapshot;
		private TextRange textRange;

		/// <summary>
		/// Gets a range that has been deleted by a text change.
		/// </summary>
		public static readonly TextSnapshotRange Deleted = new TextSnapshotRange();

		/// <summary>
		/// Initializes a new zero-length instance of the <see cref="TextSnapshotRange"/> structure.
		/// </summary>
		/// <param name="snapshot">The snapshot the range belongs to.</param>
		/// <param name="offset">The start and end offset.</param>
		public TextSnapshotRange(ITextSnapshot snapshot, int offset) : this(snapshot, new TextRange(offset))
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="TextSnapshotRange"/> structure.
		/// </summary>
		/// <param name="snapshot">The snapshot the range belongs to.</param>
		/// <param name="startOffset">The start offset.</param>
		/// <param name="endOffset">The end offset.</param>
		public TextSnapshotRange(ITextSnapshot snapshot, int startOffset, int endOffset) : this(snapshot, new TextRange(startOffset, endOffset))
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="TextSnapshotRange"/> structure.
		/// </summary>
		/// <param name="snapshot">The snapshot the range belongs to.</param>
		/// <param name="textRange">The range, which must lie within the snapshot unless it is deleted.</param>
		public TextSnapshotRange(ITextSnapshot snapshot, TextRange textRange)
		{
			if (snapshot == null)
				throw new ArgumentNullException(nameof(snapshot));
			if (!textRange.IsDeleted && (textRange.FirstOffset < 0 || textRange.LastOffset > snapshot.Length))
				throw new ArgumentOutOfRangeException(nameof(textRange));
			this.snapshot = snapshot;
			this.textRange = textRange;
		}

		/// <summary>
		/// Gets the length, which is never negative.
		/// </summary>
		public int AbsoluteLength
		{
			get
			{
				return textRange.AbsoluteLength;
			}
		}

		/// <summary>
		/// Gets the line holding the end offset.
		/// </summary>
		public ITextSnapshotLine EndLine
		{
			get
			{
				return snapshot.Lines[snapshot.Lines.IndexOf(textRange.EndOffset)];
			}
		}

		/// <summary>
		/// Gets the end offset.
		/// </summary>
		public int EndOffset
		{
			get
			{
				return textRange.EndOffset;
			}
		}

		/// <summary>
		/// Gets the position of the end offset.
		/// </summary>
		public TextPosition EndPosition
		{
			get
			{
				return snapshot.OffsetToPosition(textRange.EndOffset);
			}
		}

		/// <summary>
		/// Gets whether the range has no snapshot or a text change deleted it.
		/// </summary>
		public bool IsDeleted
		{
			get
			{
				return snapshot == null || textRange.IsDeleted;
			}
		}

		/// <summary>
		/// Gets whether the start and end offsets are the same.
		/// </summary>
		public bool IsZeroLength
		{
			get
			{
				return textRange.IsZeroLength;
			}
		}

		/// <summary>
		/// Gets the end offset less the start offset.
		/// </summary>
		public int Length
		{
			get
			{
				return textRange.Length;
			}
		}

		/// <summary>
		/// Gets the range as positions.
		/// </summary>
		public TextPositionRange PositionRange
		{
			get
			{
				return snapshot.TextRangeToPositionRange(textRange);
			}
		}

		/// <summary>
		/// Gets the snapshot the range belongs to.
		/// </summary>
		public ITextSnapshot Snapshot
		{
			get
			{
				return snapshot;
			}
		}

		/// <summary>
		/// Gets the line holding the start offset.
		/// </summary>
		public ITextSnapshotLine StartLine
		{
			get
			{
				return snapshot.Lines[snapshot.Lines.IndexOf(textRange.StartOffset)];
			}
		}

		/// <summary>
		/// Gets the start offset.
		/// </summary>
		public int StartOffset
		{
			get
			{
				return textRange.StartOffset;
			}
		}

		/// <summary>
		/// Gets the position of the start offset.
		/// </summary>
		public TextPosition StartPosition
		{
			get
			{
				return snapshot.OffsetToPosition(textRange.StartOffset);
			}
		}

		/// <summary>
		/// Gets the text in the range.
		/// </summary>
		public string Text
		{
			get
			{
				return IsDeleted ? string.Empty : snapshot.GetSubstring(textRange.NormalizedTextRange);
			}
		}

		/// <summary>
		/// Gets the offsets of the range.
		/// </summary>
		public TextRange TextRange
		{
			get
			{
				return textRange;
			}
		}

		/// <summary>
		/// Returns whether the offset lies in the range; the last offset is outside it.
		/// </summary>
		public bool Contains(int offset)
		{
			return textRange.Contains(offset);
		}

		/// <summary>
		/// Returns whether the other range, translated to this snapshot, lies wholly in this range.
		/// </summary>
		public bool Contains(TextSnapshotRange range)
		{
			return textRange.Contains(range.TranslateTo(snapshot, TextRangeTrackingModes.Default).textRange);
		}

		/// <summary>
		/// Returns whether the offset lies in the range or on one of its edges.
		/// </summary>
		public bool IntersectsWith(int offset)
		{
			return textRange.IntersectsWith(offset);
		}

		/// <summary>
		/// Returns whether the other range, translated to this snapshot, shares an offset with this range or touches it.
		/// </summary>
		public bool IntersectsWith(TextSnapshotRange range)
		{
			return textRange.IntersectsWith(range.TranslateTo(snapshot, TextRangeTrackingModes.Default).textRange);
		}

		/// <summary>
		/// Returns whether the other range, translated to this snapshot, shares at least one character with this range.
		/// </summary>
		public bool OverlapsWith(TextSnapshotRange range)
		{
			TextRange other = range.TranslateTo(snapshot, TextRangeTrackingModes.Default).textRange;
			return other.FirstOffset < textRange.LastOffset && other.LastOffset > textRange.FirstOffset;
		}

		/// <summary>
		/// Creates a range that tracks this range through later versions of the document.
		/// </summary>
		/// <param name="trackingModes">How the range follows changes at its edges.</param>
		public ITextVersionRange ToVersionRange(TextRangeTrackingModes trackingModes)
		{
			return snapshot.Version.CreateRange(textRange, trackingModes);
		}

		/// <summary>
		/// Translates this range to another snapshot of the same document.
		/// </summary>
		/// <param name="targetSnapshot">The snapshot to translate to.</param>
		/// <param name="trackingModes">How the range follows changes at its edges.</param>
		public TextSnapshotRange TranslateTo(ITextSnapshot targetSnapshot, TextRangeTrackingModes trackingModes)
		{
			if (targetSnapshot == null)
				throw new ArgumentNullException(nameof(targetSnapshot));
			if (IsDeleted || targetSnapshot == snapshot)
				return new TextSnapshotRange(targetSnapshot, textRange);
			return new TextSnapshotRange(targetSnapshot, textRange.Translate(snapshot.Version, targetSnapshot.Version, trackingModes));
		}

		/// <summary>
		/// Returns whether this range names the same snapshot and offsets as another.
		/// </summary>
		public bool Equals(TextSnapshotRange other)
		{
			return snapshot == other.snapshot && textRange == other.textRange;
		}

		/// <inheritdoc/>
		public override bool Equals(object obj)
		{
			return obj is TextSnapshotRange && Equals((TextSnapshotRange)obj);
		}

		/// <inheritdoc/>
		public override int GetHashCode()
		{
			return textRange.GetHashCode();
		}

		/// <inheritdoc/>
		public override string ToString()
		{
			return textRange.ToString();
		}

		/// <summary>
		/// Creates a range from a start offset and a length.
		/// </summary>
		public static TextSnapshotRange FromSpan(ITextSnapshot snapshot, int startOffset, int length)
		{
			return new TextSnapshotRange(snapshot, TextRange.FromSpan(startOffset, length));
		}

		public static explicit operator TextRange(TextSnapshotRange snapshotRange)
		{
			return snapshotRange.textRange;
		}

		public static bool operator ==(TextSnapshotRange left, TextSnapshotRange right)
		{
			return left.Equals(right);
		}

		public static bool operator !=(TextSnapshotRange left, TextSnapshotRange right)
		{
			return !left.Equals(right);
		}
	}
}
