using QuaneniaSoftware.Text;

namespace QuaneniaSoftware.Internal
{
	/// <summary>
	/// Provides a stack of snapshot ranges that are contained by code blocks.
	/// </summary>
	internal class CodeBlockRangeStack
	{
		#region Private Fields

		/// <summary>
		/// This stays null while empty; it is created on first push and dropped when the last item
		/// is popped.
		/// </summary>
		private System.Collections.Generic.Stack<QuaneniaSoftware.Text.TextSnapshotRange> stack;

		#endregion

		#region Private Methods

		/// <summary>
		/// A deleted range, a document that is not a code document, no language, or no finder all
		/// give Deleted.
		/// </summary>
		private static QuaneniaSoftware.Text.TextSnapshotRange FindContainingCodeBlock(QuaneniaSoftware.Text.TextSnapshotRange range)
		{
			if (!range.IsDeleted)
			{
				QuaneniaSoftware.Text.ICodeDocument document = (range.Snapshot.Document as QuaneniaSoftware.Text.ICodeDocument);
				if ((document != null) && (document.Language != null))
				{
					QuaneniaSoftware.Text.Analysis.ICodeBlockFinder codeBlockFinder = document.Language.GetCodeBlockFinder();
					if (codeBlockFinder != null)
						return codeBlockFinder.FindContaining(range);
				}
			}
        	return QuaneniaSoftware.Text.TextSnapshotRange.Deleted;
		}
	
		/// <summary>
		/// Popping from an empty stack returns Deleted instead of throwing, because an empty stack
		/// is always null.
		/// </summary>
		private QuaneniaSoftware.Text.TextSnapshotRange PopCore()
		{
			if (this.stack != null)
			{
				// Get the top item in the stack
				QuaneniaSoftware.Text.TextSnapshotRange result = this.stack.Pop();
				// The stack is released when emptied, keeping the rule that a non-null stack is
				// never empty.
				if (this.stack.Count == 0)
					this.Clear();

				return result;
			}
			
			// There's no snapshot range in the stack
			return QuaneniaSoftware.Text.TextSnapshotRange.Deleted;
		}
	
		private void PushCore(QuaneniaSoftware.Text.TextSnapshotRange item)
		{
			// The stack is allocated lazily, so instances that never push allocate nothing.
			if (this.stack == null)
				this.stack = new System.Collections.Generic.Stack<QuaneniaSoftware.Text.TextSnapshotRange>();
			this.stack.Push(item);
		}
		#endregion

		#region Public Methods

		/// <summary>
		/// Clears the stack.
		/// </summary>
		/// <seealso cref="Pop"/>
		/// <seealso cref="Push"/>
		public void Clear()
		{
			this.stack = null;
		}

		/// <summary>
		/// Pops the most recently pushed <see cref="TextSnapshotRange"/> off of the stack.
		/// </summary>
		/// <returns>
		/// The most recently pushed <see cref="TextSnapshotRange"/>; or <see cref="TextSnapshotRange.Deleted"/> if there are no items in the stack.
		/// </returns>
		/// <seealso cref="Push"/>
		/// <seealso cref="Clear"/>
		public QuaneniaSoftware.Text.TextSnapshotRange Pop()
		{
			return this.PopCore();
		}

		/// <summary>
		/// Finds the code block containing the specified <see cref="TextSnapshotRange"/> and, if one is found,
		/// pushes the specified range onto the stack.
		/// </summary>
		/// <param name="range">The range to push onto the stack.</param>
		/// <returns>The range of the code block containing <paramref name="range"/>; or <see cref="TextSnapshotRange.Deleted"/> if none is found.</returns>
		/// <seealso cref="Pop"/>
		/// <seealso cref="Clear"/>
		public QuaneniaSoftware.Text.TextSnapshotRange Push(QuaneniaSoftware.Text.TextSnapshotRange range)
		{
			// The pushed item is the given range, not the code block found; the block is only
			// returned.
			QuaneniaSoftware.Text.TextSnapshotRange codeRange = CodeBlockRangeStack.FindContainingCodeBlock(range);
			// A range with no containing code block is not pushed, so Pop only returns ranges that
			// had one.
			if (!codeRange.IsDeleted)
				this.PushCore(range);
			return codeRange;
		}

		#endregion

	}

}
