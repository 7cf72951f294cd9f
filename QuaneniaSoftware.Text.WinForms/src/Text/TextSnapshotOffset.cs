using System;
using System.Globalization;

namespace QuaneniaSoftware.Text
{
	/// <summary>
	/// Represents an offset within a specific <see cref="ITextSnapshot"/>.
	/// </summary>
	public struct TextSnapshotOffset : IEquatable<TextSnapshotOffset>
	{
		private ITextSnapshot snapshot;
		private int offset;

		/// <summary>
		/// Initializes a new instance of the <see cref="TextSnapshotOffset"/> structure.
		/// </summary>
		/// <param name="snapshot">The snapshot the offset belongs to.</param>
		/// <param name="offset">The offset, or <c>-1</c> for a deleted offset.</param>
		public TextSnapshotOffset(ITextSnapshot snapshot, int offset)
		{
			if (snapshot == null)
				throw new ArgumentNullException(nameof(snapshot));
			if (offset < -1 || offset > snapshot.Length)
				throw new ArgumentOutOfRangeException(nameof(offset));
			this.snapshot = snapshot;
			this.offset = offset;
		}

		/// <summary>
		/// Gets whether a text change deleted this offset.
		/// </summary>
		public bool IsDeleted
		{
			get
			{
				return offset == -1;
			}
		}

		/// <summary>
		/// Gets the offset.
		/// </summary>
		public int Offset
		{
			get
			{
				return offset;
			}
		}

		/// <summary>
		/// Gets the line and character position of the offset.
		/// </summary>
		public TextPosition Position
		{
			get
			{
				return snapshot.OffsetToPosition(offset);
			}
		}

		/// <summary>
		/// Gets the snapshot the offset belongs to.
		/// </summary>
		public ITextSnapshot Snapshot
		{
			get
			{
				return snapshot;
			}
		}

		/// <summary>
		/// Translates this offset to another snapshot of the same document.
		/// </summary>
		/// <param name="targetSnapshot">The snapshot to translate to.</param>
		/// <param name="trackingMode">Where the offset goes when text is inserted exactly at it.</param>
		public TextSnapshotOffset TranslateTo(ITextSnapshot targetSnapshot, TextOffsetTrackingMode trackingMode)
		{
			if (targetSnapshot == null)
				throw new ArgumentNullException(nameof(targetSnapshot));
			if (IsDeleted || targetSnapshot == snapshot)
				return new TextSnapshotOffset(targetSnapshot, offset);
			// A zero-length range whose first edge takes an insertion at it stays before the text; otherwise it moves past it.
			TextRange range = new TextRange(offset).Translate(snapshot.Version, targetSnapshot.Version,
				trackingMode == TextOffsetTrackingMode.Negative ? TextRangeTrackingModes.ExpandFirstEdge : TextRangeTrackingModes.Default);
			return new TextSnapshotOffset(targetSnapshot, range.StartOffset);
		}

		/// <summary>
		/// Returns whether this offset names the same snapshot and offset as another.
		/// </summary>
		public bool Equals(TextSnapshotOffset other)
		{
			return snapshot == other.snapshot && offset == other.offset;
		}

		/// <inheritdoc/>
		public override bool Equals(object obj)
		{
			return obj is TextSnapshotOffset && Equals((TextSnapshotOffset)obj);
		}

		/// <inheritdoc/>
		public override int GetHashCode()
		{
			return offset;
		}

		/// <inheritdoc/>
		public override string ToString()
		{
			return offset.ToString(CultureInfo.InvariantCulture);
		}

		public static explicit operator int(TextSnapshotOffset snapshotOffset)
		{
			return snapshotOffset.offset;
		}

		public static bool operator ==(TextSnapshotOffset left, TextSnapshotOffset right)
		{
			return left.Equals(right);
		}

		public static bool operator !=(TextSnapshotOffset left, TextSnapshotOffset right)
		{
			return !left.Equals(right);
		}
	}
}
