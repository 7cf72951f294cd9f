namespace QuaneniaSoftware.Text
{
	/// <summary>
	/// Specifies the characters that end each line when text is read out of a snapshot.
	/// </summary>
	public enum LineTerminator
	{
		/// <summary>
		/// A line feed character, the form held in a document.
		/// </summary>
		Newline,

		/// <summary>
		/// A carriage return character.
		/// </summary>
		CarriageReturn,

		/// <summary>
		/// A carriage return followed by a line feed.
		/// </summary>
		CarriageReturnNewline,

		/// <summary>
		/// The terminator of the operating system (<see cref="System.Environment.NewLine"/>).
		/// </summary>
		Native,

		/// <summary>
		/// Line terminators are left out.
		/// </summary>
		Ignore,

		/// <summary>
		/// Line terminators are left out.
		/// </summary>
		None = Ignore,
	}
}
