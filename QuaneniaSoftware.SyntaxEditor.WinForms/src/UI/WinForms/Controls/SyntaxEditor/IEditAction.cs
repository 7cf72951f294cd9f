namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor {

	/// <summary>
	/// Represents an action that edits, moves the caret in, or otherwise acts on an <see cref="IEditorView"/>.
	/// </summary>
	public interface IEditAction {

		/// <summary>
		/// Gets whether the action can be recorded in a macro.
		/// </summary>
		/// <value><c>true</c> if the action can be recorded; otherwise, <c>false</c>.</value>
		bool CanRecordInMacro { get; }

		/// <summary>
		/// Gets the name of the action.
		/// </summary>
		/// <value>The name of the action.</value>
		string Name { get; }

		/// <summary>
		/// Returns whether the action can run on a view.
		/// </summary>
		/// <param name="view">The <see cref="IEditorView"/>.</param>
		/// <returns><c>true</c> if the action can run; otherwise, <c>false</c>.</returns>
		bool CanExecute(IEditorView view);

		/// <summary>
		/// Runs the action on a view.
		/// </summary>
		/// <param name="view">The <see cref="IEditorView"/>.</param>
		void Execute(IEditorView view);

	}

}
