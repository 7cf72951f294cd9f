namespace QuaneniaSoftware.Text.Parsing.LLParser
{
	using QuaneniaSoftware.Text.Lexing;

	/// <summary>
	/// Provides the requirements for a reader of the tokens an LL parser consumes.
	/// </summary>
	public interface ITokenReader
	{
		/// <summary>Consumes the look-ahead token.</summary>
		void Advance();

		/// <summary>Advances until the look-ahead token has the specified id.</summary>
		/// <param name="tokenId">The token id.</param>
		/// <returns><see langword="true"/> if such a token was found before the end.</returns>
		bool AdvanceTo(int tokenId);

		/// <summary>Advances until the look-ahead token has one of the specified ids.</summary>
		/// <param name="tokenIds">The token ids.</param>
		/// <returns><see langword="true"/> if such a token was found before the end.</returns>
		bool AdvanceTo(params int[] tokenIds);

		/// <summary>Gets whether the next tokens have the specified ids, in order.</summary>
		/// <param name="tokenIds">The token ids.</param>
		/// <returns><see langword="true"/> if they match.</returns>
		bool AreNext(params int[] tokenIds);

		/// <summary>Gets a token ahead of the current one.</summary>
		/// <param name="count">The one-based count; 1 is the look-ahead token.</param>
		/// <returns>The token.</returns>
		IToken GetLookAheadToken(int count);

		/// <summary>Gets the text of a token.</summary>
		/// <param name="token">The token.</param>
		/// <returns>The text of the token.</returns>
		string GetTokenText(IToken token);

		/// <summary>Reads the first look-ahead token.</summary>
		void Initialize();

		/// <summary>Gets whether the end of the input is reached.</summary>
		bool IsAtEnd { get; }

		/// <summary>Gets or sets whether the parser is in an error state.</summary>
		bool IsParserInErrorState { get; set; }

		/// <summary>Gets the look-ahead token.</summary>
		IToken LookAheadToken { get; }

		/// <summary>Gets the offset the parser has reached.</summary>
		int Offset { get; }

		/// <summary>Converts an offset to a position.</summary>
		/// <param name="offset">The offset.</param>
		/// <returns>The position.</returns>
		TextPosition OffsetToPosition(int offset);

		/// <summary>Restores the state saved by the last <see cref="Push"/>.</summary>
		/// <returns><see langword="true"/> if a state was restored.</returns>
		bool Pop();

		/// <summary>Saves the current state.</summary>
		void Push();

		/// <summary>Gets the number of saved states.</summary>
		int StackLevel { get; }

		/// <summary>Gets the last consumed token.</summary>
		IToken Token { get; }
	}
}
