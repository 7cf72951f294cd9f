namespace QuaneniaSoftware.Text.Tagging {
	/// <summary>
	/// Represents a tag over a collapsed region of text, which the view hides and marks with a spacer showing the tag's text.
	/// </summary>
	public interface ICollapsedRegionTag : IIntraTextSpacerTag
	{
		/// <summary>
		/// Gets the text shown in place of the collapsed region.
		/// </summary>
		/// <value>The text shown in place of the collapsed region.</value>
		string Text { get; }
	}
}
