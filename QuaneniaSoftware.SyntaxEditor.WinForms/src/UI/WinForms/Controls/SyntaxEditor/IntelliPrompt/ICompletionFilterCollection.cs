using QuaneniaSoftware.Text.Utility;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IntelliPrompt {

	/// <summary>
	/// Represents the filters of a completion session.
	/// </summary>
	public interface ICompletionFilterCollection : IKeyedObservableCollection<ICompletionFilter> {
	}

}
