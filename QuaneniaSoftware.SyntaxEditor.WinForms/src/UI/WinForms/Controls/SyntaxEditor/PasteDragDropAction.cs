namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor {

	/// <summary>
	/// Specifies the step of a paste or drag-and-drop that text being brought into an editor is at.
	/// </summary>
	public enum PasteDragDropAction {

		/// <summary>
		/// Dragged data enters a view.
		/// </summary>
		DragEnter,

		/// <summary>
		/// Dragged data moves over a view.
		/// </summary>
		DragOver,

		/// <summary>
		/// Dragged data is dropped on a view.
		/// </summary>
		DragDrop,

	}

}
