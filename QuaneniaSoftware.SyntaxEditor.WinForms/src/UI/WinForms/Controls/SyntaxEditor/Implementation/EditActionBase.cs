using QuaneniaSoftware.UI.WinForms.Controls.Commands;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation {

	/// <summary>
	/// Provides the base of an <see cref="IEditAction"/>: a command, bound to keys through the editor's command links, that
	/// runs on an <see cref="IEditorView"/>.
	/// </summary>
	public abstract class EditActionBase : Command, IEditAction {

		/// <summary>
		/// Initializes a new instance of the <see cref="EditActionBase"/> class.
		/// </summary>
		protected EditActionBase() {
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="EditActionBase"/> class.
		/// </summary>
		/// <param name="name">The name of the action.</param>
		protected EditActionBase(string name) : base(name) {
		}

		/// <summary>
		/// Gets whether the action can be recorded in a macro.
		/// </summary>
		/// <value><c>true</c>, unless a derived action says otherwise.</value>
		public virtual bool CanRecordInMacro => true;

		/// <summary>
		/// Returns whether the action can run on a view.
		/// </summary>
		/// <param name="view">The <see cref="IEditorView"/>.</param>
		/// <returns><c>true</c> if there is a view; a derived action may ask more.</returns>
		public virtual bool CanExecute(IEditorView view) => view != null;

		/// <summary>
		/// Runs the action on a view.
		/// </summary>
		/// <param name="view">The <see cref="IEditorView"/>.</param>
		public abstract void Execute(IEditorView view);

	}

}
