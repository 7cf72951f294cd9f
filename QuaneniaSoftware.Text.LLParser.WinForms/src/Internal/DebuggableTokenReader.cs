using System;

using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Lexing;
using QuaneniaSoftware.Text.Parsing.LLParser;

namespace QuaneniaSoftware.Internal
{
    /// <summary>
    /// Implements the <see cref="ITokenReader"/> interface.
    /// </summary>
    internal class DebuggableTokenReader : MarshalByRefObject, ITokenReader
    {
        /// <summary>
        /// Every call forwards here; the reader's position, stack and error state live only in the
        /// wrapped reader.
        /// </summary>
        private ITokenReader tokenReader;

        /// <summary>
        /// Initializes a new instance of the <see cref="DebuggableTokenReader"/> class.
        /// </summary>
        /// <param name="tokenReader">A token reader to wrap.</param>
        public DebuggableTokenReader(ITokenReader tokenReader)
        {
            if (tokenReader == null)
            {
                throw new ArgumentNullException(ResourceStrings.GetString(976));
            }
            this.tokenReader = tokenReader;
        }

        /// <summary>
        /// Advances one position in the token stream.
        /// </summary>
        public void Advance()
        {
            this.tokenReader.Advance();
        }

        /// <summary>
        /// Advances the position in the token stream until a token with the specified identifier is reached.
        /// </summary>
        /// <param name="tokenId">The identifier of the token to advance to.</param>
        /// <returns>true if the token with the specified identifier was found; otherwise, false.</returns>
        public bool AdvanceTo(int tokenId)
        {
            return this.tokenReader.AdvanceTo(tokenId);
        }

        /// <summary>
        /// Advances the position in the token stream until a token with one of the specified identifiers is reached.
        /// </summary>
        /// <param name="tokenIds">An array of token identifiers to advance to.</param>
        /// <returns>true if a token with one of the specified identifiers was found; otherwise, false.</returns>
        public bool AdvanceTo(params int[] tokenIds)
        {
            return this.tokenReader.AdvanceTo(tokenIds);
        }

        /// <summary>
        /// Determines whether the next tokens match the specified IDs.
        /// </summary>
        /// <param name="tokenIds">An array of identifiers to check if the next tokens match.</param>
        /// <returns>true if the next tokens match the specified IDs; otherwise, false.</returns>
        public bool AreNext(params int[] tokenIds)
        {
            return this.tokenReader.AreNext(tokenIds);
        }

        /// <summary>
        /// Gets the look-ahead token a specific number of steps ahead of the current token.
        /// </summary>
        /// <param name="steps">The number of steps ahead of the current token to look.</param>
        /// <returns>
        /// The look-ahead token or a missing token if the end of the source was reached.
        /// </returns>
        public IToken GetLookAheadToken(int steps)
        {
            // Unlike Token and LookAheadToken there is no null guard, so a null look-ahead from
            // the wrapped reader makes the DebuggableToken constructor throw
            // ArgumentNullException.
            return new DebuggableToken(this.tokenReader.GetLookAheadToken(steps));
        }

        /// <summary>
        /// Gets the text for a token.
        /// </summary>
        /// <param name="token">The token for which to retrieve text.</param>
        /// <returns>The token text.</returns>
        public string GetTokenText(IToken token)
        {
            // The token passed in may itself be a DebuggableToken; it is forwarded unchanged to
            // the wrapped reader.
            return this.tokenReader.GetTokenText(token);
        }

        /// <summary>
        /// Initializes the reader to point at the first token in the stream.
        /// </summary>
        public void Initialize()
        {
            this.tokenReader.Initialize();
        }

        /// <summary>
        /// Gets a value indicating whether the reader is at the end of the source.
        /// </summary>
        /// <value>
        /// True if the reader is at the end of the source; otherwise false.
        /// </value>
        public bool IsAtEnd
        {
            get
            {
                return this.tokenReader.IsAtEnd;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the parser is in an error state in which it must recover by synchronizing.
        /// </summary>
        /// <value>
        /// True if the parser is in an error state.
        /// </value>
        public bool IsParserInErrorState
        {
            get
            {
                return this.tokenReader.IsParserInErrorState;
            }
            // Writes go straight through, so setting this from the debugger changes how the live
            // parser recovers.
            set
            {
                this.tokenReader.IsParserInErrorState = value;
            }
        }

        /// <summary>
        /// Gets the current look-ahead token.
        /// </summary>
        /// <value>The current look-ahead token.</value>
        public IToken LookAheadToken
        {
            get
            {
                IToken token = this.tokenReader.LookAheadToken;
                // A null token stays null instead of becoming a wrapper, which would throw in its
                // constructor.
                if (token == null)
                {
                    return null;
                }
                // A fresh wrapper on each read, so reference equality between reads does not hold.
                return new DebuggableToken(token);
            }
        }

        /// <summary>
        /// Gets the current raw character offset of the next token to be read.
        /// </summary>
        /// <value>The current raw character offset of the next token to be read.</value>
        public int Offset
        {
            get
            {
                return this.tokenReader.Offset;
            }
        }

        /// <summary>
        /// Gets the TextPosition for an offset in the token text.
        /// </summary>
        /// <param name="offset">The offset to convert.</param>
        /// <returns>The TextPosition for an offset in the token text.</returns>
        public TextPosition OffsetToPosition(int offset)
        {
            return this.tokenReader.OffsetToPosition(offset);
        }

        /// <summary>
        /// Pops the previously pushed position in the token stream off of the stack and restores it.
        /// </summary>
        /// <returns>true if the position was popped off the stack; false if the stack is empty and nothing is discarded.</returns>
        public bool Pop()
        {
            // Returns false on an empty stack rather than throwing, so unbalanced pops are
            // tolerated.
            return this.tokenReader.Pop();
        }

        /// <summary>
        /// Pushes the current position in the token stream onto a pushdown stack so it can later be restored.
        /// </summary>
        public void Push()
        {
            this.tokenReader.Push();
        }

        /// <summary>
        /// Gets the current number of positions pushed onto the pushdown stack; or -1 if <see cref="Push"/> has never been called.
        /// </summary>
        /// <value>The current number of positions pushed onto the pushdown stack; or -1 if <see cref="Push"/> has never been called.</value>
        public int StackLevel
        {
            get
            {
                // -1 means Push was never called, distinct from 0 after balanced pushes and pops.
                return this.tokenReader.StackLevel;
            }
        }

        /// <summary>
        /// Gets the current token.
        /// </summary>
        /// <value>The current token.</value>
        public IToken Token
        {
            get
            {
                IToken token = this.tokenReader.Token;
                // Same null passthrough as LookAheadToken, for the same reason.
                if (token == null)
                {
                    return null;
                }
                return new DebuggableToken(token);
            }
        }
    }
}
