using System.Collections.Generic;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Analysis;

namespace QuaneniaSoftware.Internal
{
	/// <summary>
	/// Manages hierarchical selections within a document.
	/// </summary>
	internal class SelectionManager
	{
		#region Private Methods

		/// <summary>
		/// Gets the smallest selection range that fully contains the specific selection range or <c>null</c> if one could not be determined.
		/// </summary>
		/// <param name="selectionRange">The <see cref="TextSnapshotRange" /> to evaluate.</param>
		/// <returns>A <see cref="TextSnapshotRange" />.</returns>
		private static TextSnapshotRange GetSmallestSelectionContaining(TextSnapshotRange selectionRange)
		{
			// A deleted range, a document without a language, or a language without a code block
			// finder all give a deleted result.
			if (!selectionRange.IsDeleted)
			{
				// The CodeBlockFinder automatically ignores/accounts for empty blocks
				if (selectionRange.Snapshot.Document is ICodeDocument codeDocument && (codeDocument.Language != null))
				{
					ICodeBlockFinder? codeBlockFinder = codeDocument.Language.GetCodeBlockFinder();
					if (codeBlockFinder != null)
						return codeBlockFinder.FindContaining(selectionRange);
				}
			}

			return TextSnapshotRange.Deleted;
		}

		/// <summary>
		/// Pops the most recently pushed selection range from the stack.
		/// </summary>
		/// <returns><see cref="TextSnapshotRange" />.</returns>
		private TextSnapshotRange GetNextItem()
		{
			if (this.selectionLevelItems != null)
			{
				// Ranges pop in reverse push order, so each Decrease returns the selection in
				// place before the matching Increase.
				TextSnapshotRange textRange = this.selectionLevelItems.Pop();
				// The stack is dropped when it empties, so a later Decrease returns a deleted
				// range.
				if (this.selectionLevelItems.Count == 0)
					this.ClearSelectionStates();
				return textRange;
			}
			return TextSnapshotRange.Deleted;
		}

		/// <summary>
		/// Pushes a text range onto the selection level stack.
		/// </summary>
		/// <param name="textRange">The text range to push.</param>
		private void PushTextRange(TextSnapshotRange textRange)
		{
			if (this.selectionLevelItems == null)
				this.selectionLevelItems = new Stack<TextSnapshotRange>();

			this.selectionLevelItems.Push(textRange);
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Clears all <see cref="SelectionManager" /> states.
		/// </summary>
		public void ClearSelectionStates()
		{
			// Clear selection level items
			this.selectionLevelItems = null;
		}

		/// <summary>
		/// Decreases the selection by removing the outermost level of hierarchical selection.
		/// </summary>
		/// <returns>A <see cref="TextSnapshotRange" />.</returns>
		public TextSnapshotRange Decrease()
		{
			return this.GetNextItem();
		}

		/// <summary>
		/// Increases the selection by adding another level of hierarchical selection using a provided <see cref="TextSnapshotRange" />.
		/// </summary>
		/// <param name="selectionRange">The selection range to add.</param>
		/// <returns><see cref="TextSnapshotRange" />.</returns>
		public TextSnapshotRange Increase(TextSnapshotRange selectionRange)
		{
			TextSnapshotRange result = SelectionManager.GetSmallestSelectionContaining(selectionRange);
			// The original selection is pushed, not the widened one, so Decrease can restore it;
			// nothing is pushed when no block contains it.
			if (!result.IsDeleted)
				this.PushTextRange(selectionRange);

			return result;
		}

		#endregion

		#region Private Fields

		private Stack<TextSnapshotRange>? selectionLevelItems;

		#endregion
	}
}
