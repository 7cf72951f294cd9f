/*
 * Exposes the lines of a text buffer's rope as a read-only, indexable and enumerable collection.
 * Count, the indexer and the enumerator all query the rope at the time of the call, and each read
 * of the indexer or Current builds a new SnapshotLine from the rope's line range.
 */
using System;
using System.Collections;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Products.Text;

namespace QuaneniaSoftware.Internal;

internal class SnapshotLineCollection : ITextSnapshotLineCollection, ICollection, IEnumerable
{
	internal class SnapshotLineEnumerator : IEnumerator
	{
		private int index;

		private SnapshotLineCollection collection;

		/// <summary>
		/// An index of -1 means MoveNext has not yet succeeded, and an index equal to Count means
		/// the enumeration has ended. Either case throws.
		/// </summary>
		public object Current
		{
			get
			{
				if (index > -1)
				{
					while (index < collection.Count)
					{
						return new SnapshotLine(collection.buffer, index, collection.GetLineTextRange(index));
					}
					throw new InvalidOperationException(SR.GetString(SRName.ExEnumerationEnded));
				}
				throw new InvalidOperationException(SR.GetString(SRName.ExEnumerationNotStarted));
			}
		}

		internal SnapshotLineEnumerator(SnapshotLineCollection owner)
		{
			collection = owner;
			index = -1;
		}

		public bool MoveNext()
		{
			// Past the last line, index is pinned to Count, so Current throws and later MoveNext
			// calls keep returning false.
			if (index >= collection.Count - 1)
			{
				index = collection.Count;
				return false;
			}
			index++;
			return true;
		}

		public void Reset()
		{
			index = -1;
		}
	}

	private TextBuffer buffer;

	void ICollection.CopyTo(Array array, int index)
	{
		throw new NotSupportedException();
	}

	bool ICollection.IsSynchronized => false;

	object ICollection.SyncRoot => null;

	/// <summary>
	/// This is one more than the rope's LineCount, so a rope reporting 2 gives valid line indexes 0
	/// to 2.
	/// </summary>
	public int Count => buffer.Rope.LineCount() + 1;

	internal SnapshotLineCollection(TextBuffer textBuffer)
	{
		buffer = textBuffer;
	}

	public TextRange GetLineTextRange(int lineIndex)
	{
		return buffer.Rope.GetLineTextRange(lineIndex);
	}

	public virtual IEnumerator GetEnumerator()
	{
		return new SnapshotLineEnumerator(this);
	}

	public int IndexOf(int offset)
	{
		return buffer.Rope.GetLineIndex(offset);
	}

	public ITextSnapshotLine this[int lineIndex]
	{
		get
		{
			// Negative indexes, and indexes at or above Count, reach the exception below.
			if (lineIndex >= 0)
			{
				while (lineIndex < Count)
				{
					return new SnapshotLine(buffer, lineIndex, GetLineTextRange(lineIndex));
				}
			}
			throw new ArgumentOutOfRangeException(ResourceStrings.GetString(5570));
		}
	}
}
