namespace QuaneniaSoftware.Text.Tagging
{
	/// <summary>
	/// Represents a tag and the snapshot range it applies to.
	/// </summary>
	/// <typeparam name="T">The type of tag.</typeparam>
	public class TagSnapshotRange<T>
		where T : ITag
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="TagSnapshotRange{T}"/> class.
		/// </summary>
		/// <param name="snapshotRange">The snapshot range the tag applies to.</param>
		/// <param name="tag">The tag.</param>
		public TagSnapshotRange(TextSnapshotRange snapshotRange, T tag)
		{
			this.SnapshotRange = snapshotRange;
			this.Tag = tag;
		}

		/// <summary>
		/// Gets the snapshot range the tag applies to.
		/// </summary>
		public TextSnapshotRange SnapshotRange { get; private set; }

		/// <summary>
		/// Gets the tag.
		/// </summary>
		public T Tag { get; private set; }

		/// <summary>
		/// Returns a string that represents the tag range.
		/// </summary>
		/// <returns>The tag and its range.</returns>
		public override string ToString()
			=> this.Tag + " " + this.SnapshotRange.TextRange;
	}
}
