namespace QuaneniaSoftware.Text.Lexing
{
	using QuaneniaSoftware.Text.Utility;

	/// <summary>
	/// Provides the base requirements for a lexer, which splits text into tokens.
	/// </summary>
	public interface ILexer : IKeyedObject
	{
		/// <summary>
		/// Tokenizes the specified snapshot range, handing each token to the target.
		/// </summary>
		/// <param name="snapshotRange">The <see cref="TextSnapshotRange"/> to tokenize.</param>
		/// <param name="parseTarget">The <see cref="ILexerTarget"/> that receives the tokens and supplies the starting context.</param>
		/// <returns>The <see cref="TextSnapshotRange"/> that was actually tokenized.</returns>
		TextSnapshotRange Parse(TextSnapshotRange snapshotRange, ILexerTarget parseTarget);
	}
}
