namespace QuaneniaSoftware.Text.Implementation
{
	/// <summary>
	/// Represents the options of a text change.
	/// </summary>
	public class TextChangeOptions : ITextChangeOptions
	{
		/// <summary>
		/// Gets or sets whether the change may be merged into the previous change in the undo history.
		/// </summary>
		public bool CanMergeIntoPreviousChange { get; set; }

		/// <summary>
		/// Gets or sets whether the change is refused when it touches read-only text.
		/// </summary>
		public bool CheckReadOnly { get; set; }

		/// <summary>
		/// Gets or sets how the offsets of later operations are read.
		/// </summary>
		public TextChangeOffsetDelta OffsetDelta { get; set; }

		/// <summary>
		/// Gets or sets whether the selection is kept as it was.
		/// </summary>
		public bool RetainSelection { get; set; }

		/// <summary>
		/// Gets or sets the object that makes the change.
		/// </summary>
		public object Source { get; set; }
	}
}
