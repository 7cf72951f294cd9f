namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IntelliPrompt {

	/// <summary>
	/// Represents the method that decides whether a completion filter lists an item.
	/// </summary>
	/// <param name="session">The session whose items are filtered.</param>
	/// <param name="item">The item to test.</param>
	/// <returns>A <see cref="CompletionFilterResult"/>.</returns>
	public delegate CompletionFilterResult CompletionFilterPredicate(ICompletionSession session, ICompletionItem item);

}
