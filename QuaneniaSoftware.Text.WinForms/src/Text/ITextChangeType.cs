using QuaneniaSoftware.Text.Utility;

namespace QuaneniaSoftware.Text
{
	/// <summary>
	/// Provides the kind of a text change, such as typing or a paste.
	/// </summary>
	public interface ITextChangeType : IKeyedObject
	{
		/// <summary>
		/// Gets the description shown for the change, for instance in an undo list.
		/// </summary>
		string Description { get; }
	}
}
