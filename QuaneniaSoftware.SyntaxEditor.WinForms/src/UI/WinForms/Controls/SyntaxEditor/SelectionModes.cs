namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor {

	/// <summary>
	/// Specifies the kinds of selection that an editor view allows or makes.
	/// </summary>
	[System.Flags]
	public enum SelectionModes {

		/// <summary>
		/// No selection.
		/// </summary>
		None = 0,

		/// <summary>
		/// A continuous stream of text from one position to another.
		/// </summary>
		ContinuousStream = 0x1,

		/// <summary>
		/// A rectangular block of text.
		/// </summary>
		Block = 0x2,

		/// <summary>
		/// The kinds that an editor allows by default: continuous stream and block.
		/// </summary>
		Default = ContinuousStream | Block,

	}

}
