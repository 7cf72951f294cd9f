using QuaneniaSoftware.Text.Utility;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Margins {

	/// <summary>
	/// Represents the margins of an editor view, found by key.
	/// </summary>
	public interface IEditorViewMarginCollection : IKeyedObservableCollection<IEditorViewMargin> {
	}

}
