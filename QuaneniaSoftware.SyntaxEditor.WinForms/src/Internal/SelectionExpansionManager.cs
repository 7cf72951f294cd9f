namespace QuaneniaSoftware.Internal {
	
	using QuaneniaSoftware.Text;
	using QuaneniaSoftware.Text.Analysis;
	using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
	using System.Collections.Generic;
	
	/// <summary>
	/// Contains logic to allow expansion and contraction of the selection.
	/// </summary>
	/// <exclude />
	internal class SelectionExpansionManager {
		
		/// <summary>
		/// Selections recorded before each expansion, so that Contract can restore them in reverse
		/// order; null while nothing is recorded.
		/// </summary>
		private Stack<TextSnapshotRange> previousRanges;
		
		public void Reset() {
            previousRanges = null;
        }
		public TextSnapshotRange Contract() { return PopPreviousRange(); }
		public TextSnapshotRange Expand(TextSnapshotRange selectionRange) {
			// The range is found before anything is pushed, so a failed expansion leaves the
			// history unchanged.
			TextSnapshotRange result = FindContainingRange(selectionRange);
			// A deleted result means no containing block was found, and the selection is not
			// recorded.
			if (result.IsDeleted)
				return result;
			
			this.PushRange(selectionRange);
			return result;
		}
	
		/// <summary>
		/// Gets the smallest range that contains the specified range.
		/// </summary>
		/// <param name="snapshotRange">The range to expand upon.</param>
		/// <returns>The smallest range that contains the specified range; or <see cref="TextSnapshotRange.Deleted" />.</returns>
		private static TextSnapshotRange FindContainingRange(TextSnapshotRange snapshotRange) {
			if (!snapshotRange.IsDeleted) {
				// Expansion needs a code document with a language that supplies a block finder;
				// otherwise the result is Deleted.
				ICodeDocument document = snapshotRange.Snapshot.Document as ICodeDocument;
				if (document != null) {
					if (document.Language != null) {
						ICodeBlockFinder codeBlockFinder = document.Language.GetCodeBlockFinder();
						if (codeBlockFinder != null) {
							return codeBlockFinder.FindContaining(snapshotRange);
						}
					}
				}
			}
			return TextSnapshotRange.Deleted;
		}
		
		/// <summary>
		/// Gets the previously expanded text range, removing it from the collection.
		/// </summary>
		/// <returns>The previously expanded text range; or <see cref="TextSnapshotRange.Deleted" />.</returns>
		private TextSnapshotRange PopPreviousRange() {
			// Contracting with no history returns Deleted instead of throwing on an empty stack.
			if (this.previousRanges != null) {
				TextSnapshotRange result = this.previousRanges.Pop();
				// Once the stack empties it is dropped, which keeps null as the single empty
				// state.
				if (this.previousRanges.Count == 0)
					this.Reset();
				return result;
			}
			return TextSnapshotRange.Deleted;
		}
		
		/// <summary>
		/// Stores the specified selection range.
		/// </summary>
		/// <param name="selectionRange">The range to store.</param>
		private void PushRange(TextSnapshotRange selectionRange) {
			if (this.previousRanges != null)
				this.previousRanges.Push(selectionRange);
			else {
				// The stack is created on the first push only.
				this.previousRanges = new Stack<TextSnapshotRange>();
				this.previousRanges.Push(selectionRange);
			}
		}
	}
}
