namespace QuaneniaSoftware.Text
{
	using System;
	using QuaneniaSoftware.Text.Lexing;

	/// <summary>
	/// Provides the requirements for a reader that moves through the characters, words and tokens of a text snapshot.
	/// </summary>
	public interface ITextSnapshotReader
	{
		/// <summary>
		/// Gets a reader over the characters of the snapshot, starting at the offset the reader had when it was first asked for.
		/// </summary>
		ITextBufferReader BufferReader { get; }

		/// <summary>
		/// Gets the character at the offset, or <c>'\0'</c> at the end of the snapshot.
		/// </summary>
		char Character { get; }

		/// <summary>
		/// Moves to the start of the token at the offset.
		/// </summary>
		void GoToCurrentTokenStart();

		/// <summary>
		/// Moves to the end of the word at the offset.
		/// </summary>
		void GoToCurrentWordEnd();

		/// <summary>
		/// Moves to the start of the word at the offset.
		/// </summary>
		void GoToCurrentWordStart();

		/// <summary>
		/// Moves to the start of the next token.
		/// </summary>
		/// <returns><c>true</c> if there is a next token; otherwise, <c>false</c>.</returns>
		bool GoToNextToken();

		/// <summary>
		/// Moves to the start of the next token that meets a predicate.
		/// </summary>
		/// <param name="predicate">The predicate.</param>
		/// <returns><c>true</c> if such a token was found; otherwise, <c>false</c>.</returns>
		bool GoToNextToken(Predicate<IToken> predicate);

		/// <summary>
		/// Moves to the start of the next word.
		/// </summary>
		void GoToNextWordStart();

		/// <summary>
		/// Moves back, over nested pairs, to the token that opens the pair closed at the offset.
		/// </summary>
		/// <param name="closeTokenId">The identifier of the closing token.</param>
		/// <param name="openTokenId">The identifier of the opening token.</param>
		/// <returns><c>true</c> if the opening token was found; otherwise, <c>false</c>.</returns>
		bool GoToPreviousMatchingTokenById(int closeTokenId, int openTokenId);

		/// <summary>
		/// Moves to the start of the previous token.
		/// </summary>
		/// <returns><c>true</c> if there is a previous token; otherwise, <c>false</c>.</returns>
		bool GoToPreviousToken();

		/// <summary>
		/// Moves back to the start of the previous token with an identifier.
		/// </summary>
		/// <param name="tokenId">The token identifier.</param>
		/// <returns><c>true</c> if such a token was found; otherwise, <c>false</c>.</returns>
		bool GoToPreviousTokenWithId(int tokenId);

		/// <summary>
		/// Moves to the start of the previous word.
		/// </summary>
		void GoToPreviousWordStart();

		/// <summary>
		/// Gets whether the offset is at the end of the snapshot.
		/// </summary>
		bool IsAtSnapshotEnd { get; }

		/// <summary>
		/// Gets whether the offset is at the end of its line, before the line terminator.
		/// </summary>
		bool IsAtSnapshotLineEnd { get; }

		/// <summary>
		/// Gets whether the offset is at the start of its line.
		/// </summary>
		bool IsAtSnapshotLineStart { get; }

		/// <summary>
		/// Gets whether the offset is at the start of the snapshot.
		/// </summary>
		bool IsAtSnapshotStart { get; }

		/// <summary>
		/// Gets whether the offset is at the start of a token.
		/// </summary>
		bool IsAtTokenStart { get; }

		/// <summary>
		/// Gets or sets the offset of the reader.
		/// </summary>
		int Offset { get; set; }

		/// <summary>
		/// Gets the options of the reader.
		/// </summary>
		TextSnapshotReaderOptions Options { get; }

		/// <summary>
		/// Returns the character at the offset without moving, or <c>'\0'</c> at the end of the snapshot.
		/// </summary>
		/// <returns>The character.</returns>
		char PeekCharacter();

		/// <summary>
		/// Returns the character before the offset without moving, or <c>'\0'</c> at the start of the snapshot.
		/// </summary>
		/// <returns>The character.</returns>
		char PeekCharacterReverse();

		/// <summary>
		/// Returns the character at the offset and moves past it, or returns <c>'\0'</c> at the end of the snapshot.
		/// </summary>
		/// <returns>The character.</returns>
		char ReadCharacter();

		/// <summary>
		/// Moves back one character and returns it, or returns <c>'\0'</c> at the start of the snapshot.
		/// </summary>
		/// <returns>The character.</returns>
		char ReadCharacterReverse();

		/// <summary>
		/// Returns the token at the offset and moves to its end.
		/// </summary>
		/// <returns>The token, or <c>null</c> when there is none.</returns>
		IToken ReadToken();

		/// <summary>
		/// Returns the token before the offset and moves to its start.
		/// </summary>
		/// <returns>The token, or <c>null</c> when there is none.</returns>
		IToken ReadTokenReverse();

		/// <summary>
		/// Gets the snapshot read.
		/// </summary>
		ITextSnapshot Snapshot { get; }

		/// <summary>
		/// Gets the line of the offset.
		/// </summary>
		ITextSnapshotLine SnapshotLine { get; }

		/// <summary>
		/// Gets the token at the offset, or <c>null</c> when there is none.
		/// </summary>
		IToken Token { get; }
	}
}
