using System.Collections.Generic;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IntelliPrompt {

	/// <summary>
	/// Represents a completion session: a list of items from which the word at the caret is completed.
	/// </summary>
	public interface ICompletionSession : IIntelliPromptSession {

		/// <summary>
		/// Gets the characters, besides letters, digits and '_', that may be typed without ending the session.
		/// </summary>
		ICollection<char> AllowedCharacters { get; }

		/// <summary>
		/// Gets or sets whether the session commits its only matching item without showing the list.
		/// </summary>
		bool CanCommitWithoutPopup { get; set; }

		/// <summary>
		/// Gets or sets whether items that the typed text does not match are left out of the list.
		/// </summary>
		bool CanFilterUnmatchedItems { get; set; }

		/// <summary>
		/// Gets the items that pass the active filters.
		/// </summary>
		ICompletionItemCollectionView FilteredItems { get; }

		/// <summary>
		/// Gets the filters of the session.
		/// </summary>
		ICompletionFilterCollection Filters { get; }

		/// <summary>
		/// Gets the matchers that select an item from the typed text, tried in order.
		/// </summary>
		ICompletionItemMatcherCollection ItemMatchers { get; }

		/// <summary>
		/// Gets the items of the session.
		/// </summary>
		ICompletionItemCollection Items { get; }

		/// <summary>
		/// Gets or sets how the typed text is matched to the items.
		/// </summary>
		CompletionMatchOptions MatchOptions { get; set; }

		/// <summary>
		/// Gets or sets the selected item, or <c>null</c>.
		/// </summary>
		CompletionSelection Selection { get; set; }

		/// <summary>
		/// Gets the text typed since the session opened, which is matched to the items.
		/// </summary>
		string TypedText { get; }

		/// <summary>
		/// Applies the active filters to the items again.
		/// </summary>
		void ApplyFilters();

		/// <summary>
		/// Commits the selected item and closes the session.
		/// </summary>
		void Commit();

		/// <summary>
		/// Restarts the delay after which the description of the selected item is shown.
		/// </summary>
		void RestartDescriptionTipTimer();

		/// <summary>
		/// Sorts the items by their text.
		/// </summary>
		void SortItems();

	}

}
