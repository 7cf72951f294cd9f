namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor {

	/// <summary>
	/// Represents a recorded macro: an edit action that runs the actions recorded in it, in order.
	/// </summary>
	public interface IMacroAction : IEditAction {
	}

}
