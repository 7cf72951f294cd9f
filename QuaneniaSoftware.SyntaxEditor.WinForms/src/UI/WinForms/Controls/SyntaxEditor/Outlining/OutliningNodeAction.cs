namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Outlining {

	/// <summary>
	/// Specifies what a token or range does to the outlining node structure.
	/// </summary>
	public enum OutliningNodeAction {

		/// <summary>
		/// Nothing.
		/// </summary>
		None,

		/// <summary>
		/// It starts a node.
		/// </summary>
		Start,

		/// <summary>
		/// It ends a node.
		/// </summary>
		End,

	}

}
