namespace QuaneniaSoftware.Text.Lexing.Implementation
{
	using System.Collections;
	using System.Collections.Generic;
	using QuaneniaSoftware.Text;

	/// <summary>
	/// Represents the tokens that cover a text range, with the state from which a later request may resume.
	/// </summary>
	public class TokenSet : ITokenSet
	{
		private IList<IToken> tokens;

		/// <summary>
		/// Initializes a new instance of the <see cref="TokenSet"/> class.
		/// </summary>
		/// <param name="textRange">The text range for which the tokens were requested.</param>
		/// <param name="tokens">The tokens.</param>
		/// <param name="resumeState">An opaque state from which a later request may resume, or <c>null</c>.</param>
		public TokenSet(TextRange textRange, IList<IToken> tokens, object resumeState)
		{
			this.TextRange = textRange;
			this.tokens = tokens ?? new List<IToken>();
			this.ResumeState = resumeState;
		}

		/// <inheritdoc/>
		public int Count
			=> this.tokens.Count;

		/// <inheritdoc/>
		public IEnumerator<IToken> GetEnumerator()
			=> this.tokens.GetEnumerator();

		IEnumerator IEnumerable.GetEnumerator()
			=> this.tokens.GetEnumerator();

		/// <inheritdoc/>
		public IToken this[int index]
			=> this.tokens[index];

		/// <summary>
		/// Gets the state from which a later request may resume, or <c>null</c>.
		/// </summary>
		public object ResumeState { get; private set; }

		/// <inheritdoc/>
		public TextRange TextRange { get; private set; }
	}
}
