using QuaneniaSoftware.Text.Utility;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Margins.Implementation {
	/// <summary>
	/// Represents a collection of <see cref="IEditorViewMargin"/> objects.
	/// </summary>
	public class EditorViewMarginCollection : KeyedObservableCollection<IEditorViewMargin>, IEditorViewMarginCollection {}
}
