namespace QuaneniaSoftware.Products.Shared
{
	/// <summary>
	/// Specifies the cursors in the resources of the assembly.
	/// </summary>
	public enum CursorResource
	{
		/// <summary>
		/// The cursor shown while dragging copies.
		/// </summary>
		DragCopy,

		/// <summary>
		/// The cursor shown while dragging deletes.
		/// </summary>
		DragDelete,

		/// <summary>
		/// The cursor shown while dragging moves.
		/// </summary>
		DragMove,

		/// <summary>
		/// The cursor shown while a document group is moved.
		/// </summary>
		DocumenGroupMoveCursor,

		/// <summary>
		/// The cursor shown while a document group can't be dropped.
		/// </summary>
		DocumentGroupNoneCursor,
	}
}
