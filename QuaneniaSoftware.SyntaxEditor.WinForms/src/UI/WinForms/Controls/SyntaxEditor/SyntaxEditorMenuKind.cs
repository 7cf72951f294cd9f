namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor {

	/// <summary>
	/// Specifies which menu an editor is about to show.
	/// </summary>
	public enum SyntaxEditorMenuKind {

		/// <summary>
		/// The default context menu of a view.
		/// </summary>
		DefaultContextMenu,

		/// <summary>
		/// The menu of a touch selection gripper.
		/// </summary>
		SelectionGripperMenu,

	}

}
