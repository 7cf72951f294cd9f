namespace QuaneniaSoftware.Internal {
    using QuaneniaSoftware.Text.Parsing.LLParser.Debugging;
    using QuaneniaSoftware.Text.Parsing.LLParser;

    /// <summary>
    /// Represents the debugger break state.
    /// </summary>
    internal interface IDebuggerBreakState : IDebuggerState {

        #region Properties

        /// <summary>
        /// Gets or sets the stack level for the term that will trigger a break.
        /// </summary>
        /// <value>The stack level for the term that will trigger a break.</value>
        int BreakTermStackLevel { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the current break is for CanMatch.
        /// </summary>
        bool IsBreakForCanMatch { get; set; }

        /// <summary>
        /// Gets or sets the parser state.
        /// </summary>
        /// <value>The parser state.</value>
        IParserState ParserState { get; set; }

        #endregion

    }

}
