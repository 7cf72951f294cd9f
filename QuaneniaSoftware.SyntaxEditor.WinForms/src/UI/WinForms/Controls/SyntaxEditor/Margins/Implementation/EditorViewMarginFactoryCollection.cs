using System.Collections.ObjectModel;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Margins.Implementation {
	/// <summary>
	/// Represents a collection of <see cref="IEditorViewMarginFactory"/> objects.
	/// </summary>
	public class EditorViewMarginFactoryCollection : ObservableCollection<IEditorViewMarginFactory>, IEditorViewMarginFactoryCollection {}
}
