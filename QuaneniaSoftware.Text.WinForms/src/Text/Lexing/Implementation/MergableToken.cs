namespace QuaneniaSoftware.Text.Lexing.Implementation
{
	using QuaneniaSoftware.Text;

	/// <summary>
	/// Represents a token read by an <see cref="IMergableLexer"/>.
	/// </summary>
	public class MergableToken : IMergableToken
	{
		private MergableLexerFlags flags;

		/// <summary>
		/// Initializes a new instance of the <see cref="MergableToken"/> class.
		/// </summary>
		/// <param name="startOffset">The start offset of the token.</param>
		/// <param name="length">The length of the token.</param>
		/// <param name="positionRange">The <see cref="TextPositionRange"/> that the token covers.</param>
		/// <param name="id">The token type identifier.</param>
		/// <param name="key">The token type key.</param>
		/// <param name="lexer">The lexer that read the token.</param>
		/// <param name="lexicalState">The lexical state in which the token was read.</param>
		/// <param name="flags">The <see cref="MergableLexerFlags"/> of the token.</param>
		public MergableToken(int startOffset, int length, TextPositionRange positionRange, int id, string key, IMergableLexer lexer, ILexicalState lexicalState, MergableLexerFlags flags)
		{
			this.StartOffset = startOffset;
			this.Length = length;
			this.PositionRange = positionRange;
			this.Id = id;
			this.Key = key;
			this.Lexer = lexer;
			this.LexicalState = lexicalState;
			this.flags = flags;
		}

		/// <summary>
		/// Gets or sets the text with the case to which the token's text is corrected, or <c>null</c>.
		/// </summary>
		public string AutoCaseCorrectText { get; set; }

		/// <summary>
		/// Gets or sets the classification type that the lexer gave the token, or <c>null</c>.
		/// </summary>
		public IClassificationType ClassificationType { get; set; }

		/// <inheritdoc/>
		public bool Contains(int offset)
			=> (offset >= this.StartOffset) && (offset < this.EndOffset);

		/// <inheritdoc/>
		public bool Contains(TextPosition position)
			=> (position >= this.StartPosition) && (position <= this.EndPosition);

		/// <inheritdoc/>
		public int EndOffset
			=> this.StartOffset + this.Length;

		/// <inheritdoc/>
		public TextPosition EndPosition
			=> this.PositionRange.EndPosition;

		/// <inheritdoc/>
		public bool HasFlag(MergableLexerFlags flag)
			=> (this.flags & flag) == flag;

		/// <inheritdoc/>
		public int Id { get; private set; }

		/// <inheritdoc/>
		public string Key { get; private set; }

		/// <inheritdoc/>
		public int Length { get; set; }

		/// <inheritdoc/>
		public IMergableLexer Lexer { get; private set; }

		/// <inheritdoc/>
		public ILexicalState LexicalState { get; private set; }

		/// <inheritdoc/>
		public int LexicalStateId
			=> (this.LexicalState != null) ? this.LexicalState.Id : 0;

		/// <inheritdoc/>
		public TextPositionRange PositionRange { get; private set; }

		/// <inheritdoc/>
		public int StartOffset { get; set; }

		/// <inheritdoc/>
		public TextPosition StartPosition
			=> this.PositionRange.StartPosition;

		/// <inheritdoc/>
		public TextRange TextRange
			=> new TextRange(this.StartOffset, this.EndOffset);

		/// <summary>
		/// Returns a string that represents the token.
		/// </summary>
		/// <returns>A <see cref="string"/> with the key, the identifier and the range of the token.</returns>
		public override string ToString()
			=> this.Key + " (" + this.Id + ") " + this.StartOffset + "-" + this.EndOffset;
	}
}
