using System.Diagnostics.CodeAnalysis;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Lexing;
using QuaneniaSoftware.Text.Lexing.Implementation;

namespace QuaneniaSoftware.Text.Parsing.LLParser.Implementation {
	/// <summary>
	/// A <see cref="TokenReader"/> implementation that gets tokens from an <see cref="IMergableLexer"/>.
	/// </summary>
	/// <remarks>
	/// A mergable lexer is one that supports:
	/// ~~~~~
	/// <ul>
	/// <li>Segmenting/lexing different ranges without a parent lexer</li>
	/// <li>Freezing/unfreezing state, allowing other lexers to lex in different segments</li>
	/// </ul>
	/// ~~~~~
	/// </remarks>
	public class MergableTokenReader : TokenReaderBase {
		/// <summary>
		/// The coordinator tracks which lexer owns each text segment, so token reads and position
		/// save/restore go through it rather than straight to the root lexer.
		/// </summary>
		private MergableLexerCoordinator mergableLexerCoordinator;

		/// <summary>
		/// Initializes a new instance of the MergableTokenReader class.
		/// </summary>
		/// <param name="reader">The <see cref="ITextBufferReader"/> over which to analyze text.</param>
		/// <param name="rootLexer">An ILexer instance that generates IToken objects.</param>
		[SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Lexer")]
		public MergableTokenReader(ITextBufferReader reader, IMergableLexer rootLexer) : base(reader) {
			// The coordinator is built from the same reader passed to the base class, so both see
			// one text position.
			this.mergableLexerCoordinator = MergableLexerCoordinator.Create(reader, rootLexer);
		}

		/// <summary>
		/// Fetches the next token based on the <see cref="ITokenReader.CurrentPosition"/>.
		/// </summary>
		/// <returns>An <see cref="IToken"/> implementation.</returns>
		protected override IToken GetNextToken() {
			return this.mergableLexerCoordinator.GetNextToken();
		}

		/// <summary>
		/// Restores to the previously pushed position.
		/// </summary>
		/// <returns>
		/// <b>true</b> if something is popped and the position was restored; otherwise, <b>false</b>.
		/// </returns>
		public override bool Pop() {
			if (!base.Pop())
				return false;

			// The coordinator is popped only after the base restore succeeds, so the base position
			// stack and the coordinator's lexer state stay in step.
			this.mergableLexerCoordinator.Pop();
			return true;
		}

		/// <summary>
		/// Pushes the current position so it can be restored again with a call to <see cref="Pop"/>.
		/// </summary>
		public override void Push() {
			// The base position is saved before the lexer state, matching the order used when
			// popping.
			base.Push();
			this.mergableLexerCoordinator.Push();
		}
	}
}
