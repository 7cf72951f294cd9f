using QuaneniaSoftware.Text.Utility;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Margins {

	/// <summary>
	/// Represents a margin of an editor view.
	/// </summary>
	public interface IEditorViewMargin : ITextViewMargin, IKeyedObject, IOrderable {

		/// <summary>
		/// Gets where the margin sits in the view.
		/// </summary>
		/// <value>An <see cref="EditorViewMarginPlacement"/> value.</value>
		EditorViewMarginPlacement Placement { get; }

		/// <summary>
		/// Gets whether the margin is shown.
		/// </summary>
		/// <value>A <see cref="Controls.Visibility"/> value.</value>
		Visibility Visibility { get; }

		/// <summary>
		/// Updates <see cref="Visibility"/> from the editor's settings.
		/// </summary>
		void UpdateVisibility();

	}

}
