namespace QuaneniaSoftware.Text.Tagging.Implementation
{
	/// <summary>
	/// Represents a tag that classifies a range of text.
	/// </summary>
	public class ClassificationTag : IClassificationTag
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="ClassificationTag"/> class.
		/// </summary>
		/// <param name="classificationType">The classification type of the range.</param>
		public ClassificationTag(IClassificationType classificationType)
		{
			this.ClassificationType = classificationType;
		}

		/// <summary>
		/// Gets or sets the classification type of the range.
		/// </summary>
		public IClassificationType ClassificationType { get; set; }

		/// <summary>
		/// Returns a string that represents the tag.
		/// </summary>
		/// <returns>The type name of the tag with the key of its classification type.</returns>
		public override string ToString()
			=> (this.ClassificationType != null) ? this.GetType().Name + " (" + this.ClassificationType.Key + ")" : this.GetType().Name;
	}
}
