using QuaneniaSoftware.Text.Utility;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IntelliPrompt {

	/// <summary>
	/// Represents the item matchers of a completion session, tried in order.
	/// </summary>
	public interface ICompletionItemMatcherCollection : IKeyedObservableCollection<ICompletionItemMatcher> {
	}

}
