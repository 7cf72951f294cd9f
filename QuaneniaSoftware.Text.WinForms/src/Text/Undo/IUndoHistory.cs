namespace QuaneniaSoftware.Text.Undo
{
	/// <summary>
	/// Provides the undo and redo history of a document.
	/// </summary>
	public interface IUndoHistory
	{
		/// <summary>
		/// Gets whether there is a change to redo.
		/// </summary>
		bool CanRedo { get; }

		/// <summary>
		/// Gets whether there is a change to undo.
		/// </summary>
		bool CanUndo { get; }

		/// <summary>
		/// Removes all changes from the history.
		/// </summary>
		void Clear();

		/// <summary>
		/// Returns how the lines of the current snapshot differ from the saved document.
		/// </summary>
		/// <param name="startLineIndex">The first line.</param>
		/// <param name="endLineIndex">The last line.</param>
		SavePointChangeType GetChangeTypeForLineRange(int startLineIndex, int endLineIndex);

		/// <summary>
		/// Redoes the last undone change.
		/// </summary>
		/// <returns><c>true</c> if a change was redone.</returns>
		bool Redo();

		/// <summary>
		/// Undoes the newest change.
		/// </summary>
		/// <returns><c>true</c> if a change was undone.</returns>
		bool Undo();
	}
}
