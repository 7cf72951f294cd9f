namespace QuaneniaSoftware.Text.Languages.JavaScript.Implementation {
	using QuaneniaSoftware.Text.Analysis.Implementation;
	using QuaneniaSoftware.Text.Languages.JavaScript;
	using QuaneniaSoftware.Text.Languages.JavaScript.Ast;
	using QuaneniaSoftware.Text.Languages.JavaScript.Ast.Implementation;
  using QuaneniaSoftware.Text.Parsing;

	/// <summary>
	/// Represents a code block finder for JavaScript.
	/// </summary>
	public class JavaScriptCodeBlockFinder : LLParseDataCodeBlockFinder {
		
		/// <summary>
		/// Initializes a new instance of the <see cref="JavaScriptCodeBlockFinder"/> class.
		/// </summary>
		public JavaScriptCodeBlockFinder() {
			// The filter decides which AST nodes count as selectable code blocks; returning false
			// skips the node.
			this.Filter = (astNode) => {
				if (astNode != null) {
					switch (astNode.Id) {
           case JavaScriptAstNodeId.UnaryOperatorExpression:
						// A nested logical-not is skipped so that "!!x" selects as one block
						// rather than stepping through each "!".
						if (astNode.Parent != null) {
							if ((((UnaryOperatorExpression)astNode).Operator == OperatorKind.Negation) && ((astNode.Parent as UnaryOperatorExpression)?.Operator == OperatorKind.Negation))
								return false;
						}
						break;
          default:
            // Children of conditional expressions are skipped, so selection expands straight to
            // the parent.
            if (astNode.Parent != null) {
              switch (astNode.Parent.Id) {
                case JavaScriptAstNodeId.ConditionalExpression:
                  return false;
              }
						}
						break;
					}
				}
				return true;
			};
    }
	}
}
