namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor {
	/// <summary>
	/// Specifies the action that places text in a data store.
	/// </summary>
	public enum CutCopyDragAction
	{
		/// <summary>
		/// A copy action.
		/// </summary>
		Copy,

		/// <summary>
		/// A cut action.
		/// </summary>
		Cut,

		/// <summary>
		/// A drag action.
		/// </summary>
		Drag,
	}}
