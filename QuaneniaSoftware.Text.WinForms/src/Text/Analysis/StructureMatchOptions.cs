namespace QuaneniaSoftware.Text.Analysis
{
	/// <summary>
	/// Represents the options of a structure match.
	/// </summary>
	public class StructureMatchOptions
	{
		/// <summary>
		/// Gets or sets whether the match is made to navigate to the matching element, rather than to highlight it.
		/// </summary>
		public bool IsNavigationRequest { get; set; }
	}
}
