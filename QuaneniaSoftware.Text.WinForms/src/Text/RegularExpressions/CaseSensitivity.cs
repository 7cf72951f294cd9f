namespace QuaneniaSoftware.Text.RegularExpressions
{
	/// <summary>
	/// Specifies how the letters of a pattern are compared with the text.
	/// </summary>
	public enum CaseSensitivity
	{
		/// <summary>
		/// Letters must match exactly.
		/// </summary>
		Sensitive,

		/// <summary>
		/// Letters match whatever their case.
		/// </summary>
		Insensitive,

		/// <summary>
		/// Letters match whatever their case, and a match that differs only by case is reported as loose, so that the text can be
		/// corrected to the pattern's case.
		/// </summary>
		AutoCorrect,
	}
}
