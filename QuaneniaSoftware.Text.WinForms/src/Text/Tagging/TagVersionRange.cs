namespace QuaneniaSoftware.Text.Tagging
{
	/// <summary>
	/// Represents a tag and the version range it applies to, which follows the text across changes.
	/// </summary>
	/// <typeparam name="T">The type of tag.</typeparam>
	public class TagVersionRange<T>
		where T : ITag
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="TagVersionRange{T}"/> class.
		/// </summary>
		/// <param name="versionRange">The version range the tag applies to.</param>
		/// <param name="tag">The tag.</param>
		public TagVersionRange(ITextVersionRange versionRange, T tag)
		{
			this.VersionRange = versionRange;
			this.Tag = tag;
		}

		/// <summary>
		/// Gets the tag.
		/// </summary>
		public T Tag { get; private set; }

		/// <summary>
		/// Gets the version range the tag applies to.
		/// </summary>
		public ITextVersionRange VersionRange { get; private set; }
	}
}
