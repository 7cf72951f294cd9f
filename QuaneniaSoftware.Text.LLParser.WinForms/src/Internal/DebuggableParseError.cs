using System;

using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Parsing;

namespace QuaneniaSoftware.Internal
{
    /// <summary>
    /// Implements the <see cref="IParseError"/> interface.
    /// </summary>
    internal class DebuggableParseError : MarshalByRefObject, IParseError
    {
        /// <summary>
        /// Every member delegates to this error; the wrapper adds no state of its own.
        /// </summary>
        private IParseError error;

        /// <summary>
        /// Initializes a new instance of the <see cref="DebuggableParseError"/> class.
        /// </summary>
        /// <param name="error">A parse error to wrap.</param>
        public DebuggableParseError(IParseError error)
        {
            // Null is rejected once so each getter below can read through without checks.
            if (error == null)
            {
                throw new ArgumentNullException(ResourceStrings.GetString(1862));
            }
            this.error = error;
        }

        /// <summary>
        /// Gets the <see cref="IClassificationType"/> that is applicable for a view of a text buffer to classify the error.
        /// </summary>
        /// <value>The <see cref="IClassificationType"/> that is applicable for a view of a text buffer to classify the error.</value>
        public IClassificationType ClassificationType
        {
            get
            {
                // Returned as is, not wrapped, so a remote caller gets whatever marshaling that
                // type itself supports.
                return this.error.ClassificationType;
            }
        }

        /// <summary>
        /// Gets the error description.
        /// </summary>
        /// <value>The error description.</value>
        public string Description
        {
            get
            {
                return this.error.Description;
            }
        }

        /// <summary>
        /// Gets the error level.
        /// </summary>
        /// <value>The error <see cref="ParseErrorLevel"/>.</value>
        public ParseErrorLevel Level
        {
            get
            {
                return this.error.Level;
            }
        }

        /// <summary>
        /// Gets the TextPositionRange in which the error occurred.
        /// </summary>
        /// <value>The TextPositionRange in which the error occurred.</value>
        public TextPositionRange PositionRange
        {
            get
            {
                // The range is read from the wrapped error on each call, not captured at
                // construction.
                return this.error.PositionRange;
            }
        }
    }
}
