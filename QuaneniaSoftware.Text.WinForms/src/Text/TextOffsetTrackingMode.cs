namespace QuaneniaSoftware.Text
{
	/// <summary>
	/// Specifies where an offset goes when text is inserted exactly at it.
	/// </summary>
	public enum TextOffsetTrackingMode
	{
		/// <summary>
		/// The offset moves forward past the inserted text.
		/// </summary>
		Positive,

		/// <summary>
		/// The offset stays before the inserted text.
		/// </summary>
		Negative,

		/// <summary>
		/// The offset stays before the inserted text.
		/// </summary>
		NegativeDirection = Negative,

		/// <summary>
		/// The offset moves forward past the inserted text.
		/// </summary>
		NonInclusive = Positive,
	}
}
