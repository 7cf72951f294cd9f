namespace QuaneniaSoftware.Text.Undo
{
	/// <summary>
	/// Provides a text change that is kept in an undo history and can be undone and redone.
	/// </summary>
	public interface IUndoableTextChange : ITextChange
	{
	}
}
