namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor {

	/// <summary>
	/// Specifies when an editor shows a scroll bar.
	/// </summary>
	public enum ScrollBarVisibility {

		/// <summary>
		/// The scroll bar is shown only when there is something to scroll.
		/// </summary>
		Auto,

		/// <summary>
		/// The scroll bar is always shown.
		/// </summary>
		Visible,

	}

}
