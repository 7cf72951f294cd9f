using System.Collections;
using System.Collections.Generic;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Utility;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IntelliPrompt {

	/// <summary>
	/// Finds the completion item that matches the text typed in a completion session.
	/// </summary>
	public interface ICompletionItemMatcher : IKeyedObject {

		/// <summary>
		/// Returns the ranges of an item's text that match the typed text, for highlighting, or <c>null</c>.
		/// </summary>
		/// <param name="session">The session that is using the matcher.</param>
		/// <param name="item">The item whose text is highlighted.</param>
		/// <param name="text">The typed text.</param>
		/// <returns>The ranges within the item's text, or <c>null</c>.</returns>
		IEnumerable<TextRange> GetHighlightedTextRanges(ICompletionSession session, ICompletionItem item, string text);

		/// <summary>
		/// Returns the selection for the first item that matches the typed text, or <c>null</c>.
		/// </summary>
		/// <param name="session">The session that is using the matcher.</param>
		/// <param name="items">The <see cref="ICompletionItem"/> objects to match.</param>
		/// <param name="text">The typed text.</param>
		/// <param name="uniqueFullMatchOnly">Whether only a unique, full match is returned.</param>
		/// <returns>A <see cref="CompletionSelection"/>, or <c>null</c>.</returns>
		CompletionSelection Match(ICompletionSession session, IEnumerable items, string text, bool uniqueFullMatchOnly);

	}

}
