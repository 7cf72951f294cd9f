using System;
using System.Collections.Generic;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation {

	/// <summary>
	/// Represents a recorded macro: an edit action that runs the actions recorded in it, in order.
	/// </summary>
	public class MacroAction : EditActionBase, IMacroAction {

		private List<IEditAction> actions;

		/// <summary>
		/// Initializes a new instance of the <see cref="MacroAction"/> class.
		/// </summary>
		/// <param name="actions">The recorded actions, in the order they ran.</param>
		public MacroAction(IEnumerable<IEditAction> actions) : base("Macro") {
			if (actions == null)
				throw new ArgumentNullException("actions");

			this.actions = new List<IEditAction>(actions);
		}

		/// <summary>
		/// Gets whether the action can be recorded in a macro; a macro is not, as the actions it runs are recorded one by one.
		/// </summary>
		/// <value>Always <c>false</c>.</value>
		public override bool CanRecordInMacro => false;

		/// <summary>
		/// Runs each recorded action on the view, as the view runs any action.
		/// </summary>
		/// <param name="view">The <see cref="IEditorView"/>.</param>
		public override void Execute(IEditorView view) {
			if (view == null)
				throw new ArgumentNullException("view");

			foreach (IEditAction action in actions)
				view.ExecuteEditAction(action);
		}

	}

}
