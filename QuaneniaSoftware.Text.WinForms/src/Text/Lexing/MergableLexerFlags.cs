namespace QuaneniaSoftware.Text.Lexing
{
	using System;

	/// <summary>
	/// Specifies flags for a mergable lexer and its tokens.
	/// </summary>
	[Flags]
	public enum MergableLexerFlags
	{
		/// <summary>
		/// No flags.
		/// </summary>
		None = 0x0,

		/// <summary>
		/// The token was matched without regard to case.
		/// </summary>
		CaseInsensitive = 0x1,
	}
}
