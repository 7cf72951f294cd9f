using System;

using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Lexing;

namespace QuaneniaSoftware.Internal
{
    /// <summary>
    /// Implements the <see cref="IToken"/> interface.
    /// </summary>
    internal class DebuggableToken : MarshalByRefObject, IToken
    {
        /// <summary>
        /// All reads and writes go to this token, so setting Length or StartOffset here changes the
        /// wrapped token itself.
        /// </summary>
        private IToken token;

        /// <summary>
        /// Initializes a new instance of the <see cref="DebuggableToken"/> class.
        /// </summary>
        /// <param name="token">A token to wrap.</param>
        public DebuggableToken(IToken token)
        {
            // Rejected up front so the token reader's GetLookAheadToken, which wraps without a
            // null check, fails fast on a null token.
            if (token == null)
            {
                throw new ArgumentNullException(ResourceStrings.GetString(1876));
            }
            this.token = token;
        }

        /// <summary>
        /// Determines whether the token contains the specified offset (is located at the offset).
        /// </summary>
        /// <param name="offset">The offset.</param>
        /// <returns>
        /// true if the specified offset is contained in the token; otherwise, false.
        /// </returns>
        /// <remarks>
        /// Unlike strict "containing" element models, such as the <see cref="TextRange"/> class, a token's containment of the end offset is considered true.  This is done because contiguous tokens that have the same key will be returned in a single InOrderTokenize call.  To handle this, AppendToken increases the length of the first token if its state changes.  In this case, the offset variable in InOrderTokenize will be one position into the second token.
        /// </remarks>
        public bool Contains(int offset)
        {
            // End-inclusive containment is decided by the wrapped token; this wrapper only
            // forwards.
            return this.token.Contains(offset);
        }

        /// <summary>
        /// Determines whether the token contains the specified TextPosition.
        /// </summary>
        /// <param name="position">The TextPosition.</param>
        /// <returns>
        /// true if the TextPosition is contained in the token; otherwise, false.
        /// </returns>
        /// <remarks>
        /// Unlike strict "containing" element models, such as the <see cref="TextRange"/> class, a token's containment of the end offset is considered true.  This is done because contiguous tokens that have the same key will be returned in a single InOrderTokenize call.  To handle this, AppendToken increases the length of the first token if its state changes.  In this case, the offset variable in InOrderTokenize will be one position into the second token.
        /// </remarks>
        public bool Contains(TextPosition position)
        {
            return this.token.Contains(position);
        }

        /// <summary>
        /// Gets the end offset in the text.
        /// </summary>
        /// <value>The end offset in the text.</value>
        public int EndOffset
        {
            get
            {
                return this.token.EndOffset;
            }
        }

        /// <summary>
        /// Gets the end offset as a TextPosition.
        /// </summary>
        /// <value>The end offset as a TextPosition.</value>
        public TextPosition EndPosition
        {
            get
            {
                return this.token.EndPosition;
            }
        }

        /// <summary>
        /// Gets the numeric unique identifier for the word.
        /// </summary>
        /// <value>The numeric unique identifier for the word.</value>
        public int Id
        {
            get
            {
                return this.token.Id;
            }
        }

        /// <summary>
        /// Gets the unique key for the word.
        /// </summary>
        /// <value>The unique key for the word.</value>
        public string Key
        {
            get
            {
                return this.token.Key;
            }
        }

        /// <summary>
        /// Gets the length in characters.
        /// </summary>
        /// <value>The length in characters.</value>
        public int Length
        {
            get
            {
                return this.token.Length;
            }
            set
            {
                // A write, not a copy: the debugger side can alter the live token's length through
                // this wrapper.
                this.token.Length = value;
            }
        }

        /// <summary>
        /// Gets the lexical state ID that the token is in.
        /// </summary>
        /// <value>The lexical state ID that the token is in.</value>
        public int LexicalStateId
        {
            get
            {
                return this.token.LexicalStateId;
            }
        }

        /// <summary>
        /// Gets the TextPositionRange of the token.
        /// </summary>
        /// <value>The TextPositionRange of the token.</value>
        public TextPositionRange PositionRange
        {
            get
            {
                return this.token.PositionRange;
            }
        }

        /// <summary>
        /// Gets the start offset in the text.
        /// </summary>
        /// <value>The start offset in the text.</value>
        public int StartOffset
        {
            get
            {
                return this.token.StartOffset;
            }
            set
            {
                // Likewise writes through to the wrapped token, shifting its start for every
                // holder of it.
                this.token.StartOffset = value;
            }
        }

        /// <summary>
        /// Gets the start offset as a TextPosition.
        /// </summary>
        /// <value>The start offset as a TextPosition.</value>
        public TextPosition StartPosition
        {
            get
            {
                return this.token.StartPosition;
            }
        }

        /// <summary>
        /// Gets the TextRange of the token.
        /// </summary>
        /// <value>The TextRange of the token.</value>
        public TextRange TextRange
        {
            get
            {
                return this.token.TextRange;
            }
        }
    }
}
