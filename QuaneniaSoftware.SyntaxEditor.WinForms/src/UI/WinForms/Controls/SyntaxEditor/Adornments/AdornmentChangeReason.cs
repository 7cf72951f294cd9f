namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments {

	/// <summary>
	/// Specifies why an adornment is removed from its layer.
	/// </summary>
	public enum AdornmentChangeReason {

		/// <summary>
		/// Its manager removed it, or for another reason.
		/// </summary>
		Other,

		/// <summary>
		/// Its manager closed.
		/// </summary>
		ManagerClosed,

		/// <summary>
		/// The view line it belongs to was added or laid out again.
		/// </summary>
		ViewLineAddedOrUpdated,

		/// <summary>
		/// The view line it belongs to was removed.
		/// </summary>
		ViewLineRemoved,

	}

}
