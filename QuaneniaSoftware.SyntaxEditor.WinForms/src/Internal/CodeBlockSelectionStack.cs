namespace QuaneniaSoftware.Internal
{
	using System.Collections.Generic;
	using QuaneniaSoftware.Text;
	using QuaneniaSoftware.Text.Analysis;

	/// <summary>
	/// Provides a stack of ranges that were expanded to their containing code blocks.
	/// </summary>
	internal class CodeBlockSelectionStack
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="CodeBlockSelectionStack"/> class.
		/// </summary>
		public CodeBlockSelectionStack()
		{
			RuntimeInitializer.Initialize();
		}
		
		private static TextSnapshotRange FindContainingCodeBlock(TextSnapshotRange range)
		{
			// Deleted ranges, documents without a language, or languages without a finder all
			// yield Deleted.
			if (!range.IsDeleted)
			{
				ICodeDocument document = range.Snapshot.Document as ICodeDocument;
				if (document != null && document.Language != null)
				{
					ICodeBlockFinder finder = document.Language.GetCodeBlockFinder();
					if (finder != null)
						return finder.FindContaining(range);
				}
			}
			return TextSnapshotRange.Deleted;
		}
		
		private TextSnapshotRange PopRange()
		{
			if (this.stack != null)
			{
				TextSnapshotRange range = this.stack.Pop();
				// Popping the last entry drops the stack, so an empty stack and a null stack mean
				// the same thing.
				if (this.stack.Count == 0)
					this.Clear();
				return range;
			}
			// Popping with nothing stored returns Deleted rather than throwing.
			return TextSnapshotRange.Deleted;
		}
		
		private void PushRange(TextSnapshotRange range)
		{
			if (this.stack == null)
				this.stack = new System.Collections.Generic.Stack<TextSnapshotRange>();
			this.stack.Push(range);
		}
		
		/// <summary>
		/// Clears the <see cref="CodeBlockSelectionStack"/> instance.
		/// </summary>
		public void Clear()
		{
			this.stack = null;
		}
		
		/// <summary>
		/// Pops the prior range off the stack.
		/// </summary>
		/// <returns>
		/// The prior <see cref="TextSnapshotRange"/> off the stack if there is one; otherwise, 
		/// <see cref="TextSnapshotRange"/><c>.Deleted</c>.
		/// </returns>
		public TextSnapshotRange Pop()
		{
			return this.PopRange();
		}
		
		/// <summary>
		/// Pushes the specified range onto the stack if it is determined to be pushable.
		/// </summary>
		/// <param name="range">The range to possibly push onto the stack.</param>
		/// <returns>
		/// The range of the containing code block if <paramref name="range"/> is pushable; otherwise, 
		/// <see cref="TextSnapshotRange"/><c>.Deleted</c>.
		/// </returns>
		public TextSnapshotRange Push(TextSnapshotRange range)
		{
			// The original range is pushed, not the block, so Pop restores the selection before
			// expansion.
			TextSnapshotRange codeBlockRange = CodeBlockSelectionStack.FindContainingCodeBlock(range);
			// Ranges with no containing block are not pushed, so the stack stays unchanged.
			if (codeBlockRange.IsDeleted)
				return codeBlockRange;
			
			this.PushRange(range);

			return codeBlockRange;
		}
		
		private Stack <TextSnapshotRange> stack;
	}
}
