namespace QuaneniaSoftware.Text.Undo
{
	/// <summary>
	/// Specifies how lines differ from the saved document.
	/// </summary>
	public enum SavePointChangeType
	{
		/// <summary>
		/// The lines were not changed.
		/// </summary>
		None,

		/// <summary>
		/// The lines were changed before the document was saved.
		/// </summary>
		SavedChanges,

		/// <summary>
		/// The lines were changed since the document was saved.
		/// </summary>
		UnsavedChanges,

		/// <summary>
		/// Saved changes to the lines were undone.
		/// </summary>
		RevertedChanges,
	}
}
