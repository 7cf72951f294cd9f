namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor {
	/// <summary>
	/// Specifies the kind of text held in a data store.
	/// </summary>
	public enum DataStoreTextKind
	{
		/// <summary>
		/// Normal text.
		/// </summary>
		Default,

		/// <summary>
		/// Text from a block selection.
		/// </summary>
		Block,

		/// <summary>
		/// Text made of full lines.
		/// </summary>
		FullLine,
	}}
