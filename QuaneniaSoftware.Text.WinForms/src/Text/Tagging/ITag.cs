namespace QuaneniaSoftware.Text.Tagging
{
	/// <summary>
	/// Provides the base requirements for a tag, data attached to a range of text.
	/// </summary>
	public interface ITag
	{
	}
}
