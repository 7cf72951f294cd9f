namespace QuaneniaSoftware.Text
{
	/// <summary>
	/// Provides options for a text change.
	/// </summary>
	public interface ITextChangeOptions
	{
		/// <summary>
		/// Gets or sets whether the change may be merged into the previous change in the undo history.
		/// </summary>
		bool CanMergeIntoPreviousChange { get; set; }

		/// <summary>
		/// Gets or sets whether the change is refused when it touches read-only text.
		/// </summary>
		bool CheckReadOnly { get; set; }

		/// <summary>
		/// Gets or sets how the offsets of later operations are read.
		/// </summary>
		TextChangeOffsetDelta OffsetDelta { get; set; }

		/// <summary>
		/// Gets or sets whether the selection is kept as it was.
		/// </summary>
		bool RetainSelection { get; set; }

		/// <summary>
		/// Gets or sets the object that makes the change.
		/// </summary>
		object Source { get; set; }
	}
}
