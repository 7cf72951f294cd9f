namespace QuaneniaSoftware.Text
{
	/// <summary>
	/// Specifies how new lines are indented.
	/// </summary>
	public enum IndentMode
	{
		/// <summary>
		/// New lines are not indented.
		/// </summary>
		None,

		/// <summary>
		/// New lines take the indentation of the line before.
		/// </summary>
		Block,

		/// <summary>
		/// The language works out the indentation of new lines.
		/// </summary>
		Smart,
	}
}
