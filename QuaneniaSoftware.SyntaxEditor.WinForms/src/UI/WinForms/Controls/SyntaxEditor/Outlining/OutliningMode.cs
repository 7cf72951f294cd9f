namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Outlining {

	/// <summary>
	/// Specifies how the outlining nodes of a document are made.
	/// </summary>
	public enum OutliningMode {

		/// <summary>
		/// No outlining.
		/// </summary>
		None,

		/// <summary>
		/// Nodes are added by hand, for example by hiding the selection.
		/// </summary>
		Manual,

		/// <summary>
		/// Nodes come from the outliner of the document's language.
		/// </summary>
		Automatic,

		/// <summary>
		/// No outlining; the same as <see cref="None"/>.
		/// </summary>
		Off = None,

	}

}
