using System;
using System.Collections.Generic;

namespace QuaneniaSoftware.Internal
{
	internal sealed class ConcatTextNode : TextSegment
	{
		private readonly int depth;
		private readonly TextSegment leftChild;
		private readonly int length;
		private readonly int subtreeLineCount;
		private readonly TextSegment rightChild;

		private ConcatTextNode(TextSegment left, TextSegment right)
		{
			this.leftChild = left;
			this.rightChild = right;
			this.length = left.Length + right.Length;
			this.subtreeLineCount = left.LineCount() + right.LineCount();
			// The node's depth is one more than the deeper child's.
			// For example, children at 3 and 1 give 4.
			this.depth = Math.Max(left.Depth(), right.Depth()) + 1;
		}
		#region Join
		private static TextSegment Join(TextSegment left, TextSegment right, bool isPartialRebalance)
		{
			// Rebalancing passes flatten any join under 500 characters into a single leaf, which
			// cuts the depth these recursive joins build up.
			if (isPartialRebalance && (left.Length + right.Length < 500))
				return TextLeaf.BuildFromText(left.ToString() + right.ToString());
			else
			{
				// Only a side more than one level deeper than the other is restructured. For
				// example, 4 against 2 goes to JoinDeeperLeft, while 3 against 2 just builds a node.
				if (left.Depth() > right.Depth() + 1)
					return JoinDeeperLeft(left, right);
				else if (right.Depth() > left.Depth() + 1)
					return JoinDeeperChildren(right, left);
				else
					return new ConcatTextNode(left, right);
			}
		}

		internal static TextSegment Concatenate(TextSegment left, TextSegment right)
		{
			if (left == null)
				throw new ArgumentNullException("left");
			else if (right == null)
				throw new ArgumentNullException("right");
			else if (left.Length == 0)
				return right;
			else if (right.Length == 0)
				return left;
			else if (left.Length + right.Length < 500)
				return TextLeaf.BuildFromText(left.ToString() + right.ToString());
			else
				return Join(left, right, false);
		}
		
		private static TextSegment JoinDeeperLeft(TextSegment left, TextSegment right)
		{
			TextSegment leftLeftChild = left.LeftChild();
			TextSegment leftRightChild = left.RightChild();
			// When the inner right grandchild is at least as deep, it is split across both halves;
			// otherwise a single rotation is enough. Child order is kept, so the text is
			// unchanged.
			if (leftLeftChild.Depth() <= leftRightChild.Depth())
			{
				return Join(Join(leftLeftChild, leftRightChild.LeftChild(), true), Join(leftRightChild.RightChild(), right, true), true);
			}
			return Join(leftLeftChild, Join(leftRightChild, right, true), true);
		}
		
		private static TextSegment JoinDeeperChildren(TextSegment high, TextSegment low)
		{
			TextSegment highLeftChild = high.LeftChild();
			TextSegment highRightChild = high.RightChild();
			if (highLeftChild.Depth() > highRightChild.Depth())
			{
				// This mirrors JoinDeeperLeft for a deeper right side. low always comes first so it stays
				// the leading text.
				return Join(Join(low, highLeftChild.LeftChild(), true), Join(highLeftChild.RightChild(), highRightChild, true), true);
			}
			return Join(Join(low, highLeftChild, true), highRightChild, true);
		}
		#endregion
		#region Action methods
		public sealed override void CopyTo(int index, char[] destination, int destinationIndex, int count)
		{
			int leftChildLength = this.leftChild.Length;
			if ((index + count) <= leftChildLength)
			{
				this.leftChild.CopyTo(index, destination, destinationIndex, count);
			}
			else if (index < leftChildLength)
			{
				// The span crosses the split. For example, a left length of 10, index 8 and count
				// 5 copy 2 characters from left, then 3 from right at destinationIndex + 2.
				int leftCount = leftChildLength - index;
				this.leftChild.CopyTo(index, destination, destinationIndex, leftCount);
				this.rightChild.CopyTo(0, destination, destinationIndex + leftCount, count - leftCount);
			}
			else
			{
				this.rightChild.CopyTo(index - leftChildLength, destination, destinationIndex, count);
			}
		}

		public sealed override int Depth()
		{
			return this.depth;
		}

		public sealed override int GetLineIndex(int offset)
		{
			// Out-of-range offsets are clamped, not rejected.
			if (offset < 0)
				offset = 0;
			else if (offset > this.length)
				offset = this.length;
			int leftChildLength = this.leftChild.Length;
			// An offset equal to the left length counts as the end of the left child's last line.
			// Right-side results are shifted by the left line count.
			return ((offset <= leftChildLength) ? this.leftChild.GetLineIndex(offset) : (this.leftChild.LineCount() + this.rightChild.GetLineIndex(offset - leftChildLength)));
		}

		public sealed override QuaneniaSoftware.Text.TextRange GetLineTextRange(int lineIndex)
		{
			// lineIndex may equal subtreeLineCount, which is the line after the last break.
			if ((lineIndex < 0) || (lineIndex > this.subtreeLineCount))
				throw new ArgumentOutOfRangeException("lineIndex");
			if (lineIndex < this.leftChild.LineCount())
				return this.leftChild.GetLineTextRange(lineIndex);
			if (lineIndex > this.leftChild.LineCount())
			{
				QuaneniaSoftware.Text.TextRange textRange = this.rightChild.GetLineTextRange(lineIndex - this.leftChild.LineCount());
				// Ranges from the right child are relative to it, so they are shifted by the left
				// length.
				return new QuaneniaSoftware.Text.TextRange(textRange.StartOffset + this.leftChild.Length, textRange.EndOffset + this.leftChild.Length);
			}
			// This line starts in the left child and ends in the right child's first line.
			int startOffset = (lineIndex == 0) ? 0 : this.leftChild.GetLineTextRange(lineIndex).StartOffset;
			// The right child has no line breaks, so the line runs to the end of this node.
			if (lineIndex >= this.subtreeLineCount)
				return new QuaneniaSoftware.Text.TextRange(startOffset, this.length);
			QuaneniaSoftware.Text.TextRange rightFirstLineRange = this.rightChild.GetLineTextRange(0);
			return new QuaneniaSoftware.Text.TextRange(startOffset, this.leftChild.Length + rightFirstLineRange.EndOffset);
		}

		public sealed override bool IsLeaf()
		{
			return false;
		}

		/// <summary>
		/// Gets the left child.
		/// </summary>
		/// <value>The left child.</value>
		public sealed override TextSegment LeftChild()
		{
			return this.leftChild;
		}

		/// <summary>
		/// Gets the length.
		/// </summary>
		/// <value>The length.</value>
		public sealed override int Length
		{
			get
			{
				return this.length;
			}
		}
		/// <summary>
		/// Gets the number of lines in this subtree (includes this node and all descendants).
		/// </summary>
		/// <value>An <see cref="T:System.Int32" />.</value>
		public sealed override int LineCount()
		{
			return this.subtreeLineCount;
		}
		/// <summary>
		/// Gets the right child.
		/// </summary>
		/// <value>The right child.</value>
		public sealed override TextSegment RightChild()
		{
			return this.rightChild;
		}
		/// <summary>
		/// Performs a substring operation on this text buffer instance.
		/// </summary>
		/// <param name="startIndex">The starting index for the substring.</param>
		/// <param name="endIndex">The ending index for the substring.</param>
		/// <returns>
		/// A <see cref="T:QuaneniaSoftware.Internal.TextSegment" />.
		/// </returns>
		public sealed override TextSegment Substring(int startIndex, int endIndex)
		{
			if (startIndex < 0)
				throw new ArgumentOutOfRangeException("index");
			if (endIndex > this.length)
				throw new ArgumentOutOfRangeException("length");
			// endIndex is exclusive. Requesting the whole node returns this node without copying.
			if (startIndex == 0 && endIndex == length)
				return this;

			int leftLength = this.leftChild.Length;
			if (endIndex <= leftLength)
				return this.leftChild.Substring(startIndex, endIndex);
			else if (startIndex >= leftLength)
				return this.rightChild.Substring(startIndex - leftLength, endIndex - leftLength);
			else
				return ConcatTextNode.Concatenate(this.leftChild.Substring(startIndex, leftLength), this.rightChild.Substring(0, endIndex - leftLength));
		}
		/// <summary>
		/// Gets the character at the specified index.
		/// </summary>
		/// <value>The character at the specified index.</value>
		public sealed override char this[int index]
		{
			get
			{
				// Each character read copies a one-character string through CopyTo.
				return this.ToString(index, index + 1)[0];
			}
		}
		/// <summary>
		/// Returns the text of this node.
		/// </summary>
		/// <returns>
		/// A <see cref="System.String"/> holding the text of both children.
		/// </returns>
		public sealed override string ToString()
		{
			char[] buffer = new char[this.length];
			this.leftChild.CopyTo(0, buffer, 0, this.leftChild.Length);
			this.rightChild.CopyTo(0, buffer, this.leftChild.Length, this.rightChild.Length);
			return new string(buffer);
		}
		/// <summary>
		/// Returns a <see cref="System.String"/> that represents the text between the specified indices.
		/// </summary>
		/// <param name="index">The starting index.</param>
		/// <param name="endIndex">The ending index.</param>
		/// <returns>
		/// A <see cref="System.String"/> that represents the text between the specified indices.
		/// </returns>
		public sealed override string ToString(int index, int endIndex)
		{
			if (index < 0)
				throw new ArgumentOutOfRangeException("index");
			else if (endIndex > this.length)
				throw new ArgumentOutOfRangeException("length");
			else
			{
				char[] buffer = new char[endIndex - index];
				this.CopyTo(index, buffer, 0, endIndex - index);
				return new string(buffer);
			}
		}
		#endregion
	}
}
