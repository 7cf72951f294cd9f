namespace QuaneniaSoftware.Text.Lexing
{
	/// <summary>
	/// Provides the base requirements for a lexical token read from a text snapshot.
	/// </summary>
	public interface IToken
	{
		/// <summary>
		/// Determines whether the token contains the specified offset; as with a text range, the end offset lies outside it.
		/// </summary>
		/// <param name="offset">The offset to examine.</param>
		/// <returns><c>true</c> if the offset lies within the token; otherwise, <c>false</c>.</returns>
		bool Contains(int offset);

		/// <summary>
		/// Determines whether the token contains the specified position; the end position counts as contained.
		/// </summary>
		/// <param name="position">The <see cref="TextPosition"/> to examine.</param>
		/// <returns><c>true</c> if the position lies within the token or at its end; otherwise, <c>false</c>.</returns>
		bool Contains(TextPosition position);

		/// <summary>
		/// Gets the end offset of the token.
		/// </summary>
		int EndOffset { get; }

		/// <summary>
		/// Gets the end position of the token.
		/// </summary>
		TextPosition EndPosition { get; }

		/// <summary>
		/// Gets the numeric identifier of the token type.
		/// </summary>
		int Id { get; }

		/// <summary>
		/// Gets the string key of the token type.
		/// </summary>
		string Key { get; }

		/// <summary>
		/// Gets or sets the length of the token.
		/// </summary>
		int Length { get; set; }

		/// <summary>
		/// Gets the identifier of the lexical state in which the token was read.
		/// </summary>
		int LexicalStateId { get; }

		/// <summary>
		/// Gets the <see cref="TextPositionRange"/> that the token covers.
		/// </summary>
		TextPositionRange PositionRange { get; }

		/// <summary>
		/// Gets or sets the start offset of the token.
		/// </summary>
		int StartOffset { get; set; }

		/// <summary>
		/// Gets the start position of the token.
		/// </summary>
		TextPosition StartPosition { get; }

		/// <summary>
		/// Gets the <see cref="TextRange"/> that the token covers.
		/// </summary>
		TextRange TextRange { get; }
	}
}
