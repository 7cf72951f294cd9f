namespace QuaneniaSoftware.Text.RegularExpressions
{
	/// <summary>
	/// Specifies the result of matching a pattern against text.
	/// </summary>
	public enum MatchType
	{
		/// <summary>
		/// The pattern did not match.
		/// </summary>
		NoMatch,

		/// <summary>
		/// The pattern matched, but only when case was ignored in a case-correcting part of the pattern.
		/// </summary>
		LooseMatch,

		/// <summary>
		/// The pattern matched exactly.
		/// </summary>
		ExactMatch,
	}
}
