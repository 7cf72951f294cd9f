namespace QuaneniaSoftware.Text.Tagging {
	/// <summary>
	/// Represents a tag that marks a range of code as unused, whose text is drawn faded.
	/// </summary>
	public interface IUnusedRegionTag : ITag
	{
	}
}
