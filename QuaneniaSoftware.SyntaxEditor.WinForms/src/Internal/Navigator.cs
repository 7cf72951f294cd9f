using System.Collections.Generic;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Analysis;

namespace QuaneniaSoftware.Internal {
	
	/// <summary>
	/// Provides the ability to navigate back and forth through <see cref="TextSnapshotRange" /> instances.
	/// </summary>
	internal class Navigator {
		
		/// <summary>
		/// Null stands for an empty history; it is created on the first push and dropped again when
		/// emptied.
		/// </summary>
		private Stack<TextSnapshotRange> backStack;

		/// <summary>
		/// Gets the <see cref="TextSnapshotRange" /> containing the specified range, or
		/// <see cref="TextSnapshotRange.Deleted" /> if no containing range could be found.
		/// </summary>
		/// <param name="range">A <see cref="TextSnapshotRange" />.</param>
		/// <returns>The <see cref="TextSnapshotRange" /> containing the specified range, or
		/// <see cref="TextSnapshotRange.Deleted" /> if no containing range could be found.</returns>
		private static TextSnapshotRange FindContainingRange(TextSnapshotRange range) {
			// A deleted range has no containing block, so no search is made.
			if (range.IsDeleted) return TextSnapshotRange.Deleted;
			
			// Only code documents with a language and a code block finder can find a containing
			// block; everything else gives Deleted.
			ICodeDocument document = range.Snapshot.Document as ICodeDocument;
			if (document != null) {
				if (document.Language != null) {
					ICodeBlockFinder codeBlockFinder = document.Language.GetCodeBlockFinder();
					if (codeBlockFinder != null)
						return codeBlockFinder.FindContaining(range);
				}
			}
			
			return TextSnapshotRange.Deleted;
		}
		
		/// <summary>
		/// Gets the <see cref="TextSnapshotRange" /> on the back stack, otherwise returns <see cref="TextSnapshotRange.Deleted" />
		/// if the stack is empty.
		/// </summary>
		/// <returns>A <see cref="TextSnapshotRange" />.</returns>
		private TextSnapshotRange PopBack() {

			// The stack is never left empty and non-null, so Pop here cannot throw on an empty
			// stack.
			if (this.backStack != null) {
				
				// Pop the current item
				TextSnapshotRange result = this.backStack.Pop();
				
				// Clear the back stack if it is empty
				if (this.backStack.Count == 0)
					this.Clear();
				
				// The stack was dropped above once emptied, so the next call returns Deleted.
				return result;
			}

			// Deleted means there is nothing to go back to.
			return TextSnapshotRange.Deleted;
		}
		
		/// <summary>
		/// Pushes a <see cref="TextSnapshotRange" /> on the back stack.
		/// </summary>
		/// <param name="range">A <see cref="TextSnapshotRange" />.</param>
		private void PushBack(TextSnapshotRange range) {
			// The stack is created lazily so that navigators which are never used allocate
			// nothing.
			if (this.backStack == null) this.backStack = new Stack<TextSnapshotRange>();
			this.backStack.Push(range);
		}

		/// <summary>
		/// Clears <see cref="Back" />.
		/// </summary>
		public void Clear() {
			// Dropping the stack is the same as emptying it, since every reader treats null as
			// empty.
			this.backStack = null;
		}
		
		/// <summary>
		/// Gets the next <see cref="TextSnapshotRange" /> to go back to on the back stack and removes it from the stack, otherwise
		/// returns <see cref="TextSnapshotRange.Deleted" /> if the stack is empty.
		/// </summary>
		/// <returns>A <see cref="TextSnapshotRange" />.</returns>
		public TextSnapshotRange Back() {
			// Each call removes the entry, so going back twice returns two different earlier
			// ranges.
			return this.PopBack();
		}
		
		/// <summary>
		/// Push the specified <see cref="TextSnapshotRange" /> onto the back stack and reutrns the containing range if one
		/// could be found.
		/// </summary>
		/// <param name="range">A <see cref="TextSnapshotRange" />.</param>
		/// <returns>If a containing <see cref="TextSnapshotRange" /> is found, it is returned; otherwise <see cref="TextSnapshotRange.Deleted" />.</returns>
		public TextSnapshotRange ByContains(TextSnapshotRange range) {
			// The original range is pushed only when a containing block exists, so Back never
			// returns to a spot from which no move was made.
			TextSnapshotRange result = Navigator.FindContainingRange(range);
			if (!result.IsDeleted)
				this.PushBack(range);
			return result;
		}
	}
}
