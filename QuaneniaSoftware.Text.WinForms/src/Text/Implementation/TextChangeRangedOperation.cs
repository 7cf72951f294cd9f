using System;

namespace QuaneniaSoftware.Text.Implementation
{
	/// <summary>
	/// Represents the offsets of one operation of a text change, as a text version keeps them for range tracking.
	/// </summary>
	public class TextChangeRangedOperation : ITextChangeRangedOperation
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="TextChangeRangedOperation"/> class from an operation.
		/// </summary>
		/// <param name="operation">The operation whose offsets are copied.</param>
		public TextChangeRangedOperation(ITextChangeRangedOperation operation)
		{
			if (operation == null)
				throw new ArgumentNullException(nameof(operation));
			this.StartOffset = operation.StartOffset;
			this.DeletionLength = operation.DeletionLength;
			this.InsertionLength = operation.InsertionLength;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="TextChangeRangedOperation"/> class.
		/// </summary>
		/// <param name="startOffset">The offset where the operation starts.</param>
		/// <param name="deletionLength">The number of characters deleted.</param>
		/// <param name="insertionLength">The number of characters inserted.</param>
		public TextChangeRangedOperation(int startOffset, int deletionLength, int insertionLength)
		{
			this.StartOffset = startOffset;
			this.DeletionLength = deletionLength;
			this.InsertionLength = insertionLength;
		}

		/// <inheritdoc/>
		public int DeletionEndOffset
		{
			get
			{
				return StartOffset + DeletionLength;
			}
		}

		/// <inheritdoc/>
		public int DeletionLength { get; private set; }

		/// <inheritdoc/>
		public int InsertionEndOffset
		{
			get
			{
				return StartOffset + InsertionLength;
			}
		}

		/// <inheritdoc/>
		public int InsertionLength { get; private set; }

		/// <inheritdoc/>
		public int LengthDelta
		{
			get
			{
				return InsertionLength - DeletionLength;
			}
		}

		/// <inheritdoc/>
		public int StartOffset { get; private set; }
	}
}
