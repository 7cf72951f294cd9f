namespace QuaneniaSoftware.Text.Languages.JavaScript.Implementation {
	using QuaneniaSoftware.Text.Analysis.Implementation;
	using QuaneniaSoftware.Text.Languages.JavaScript;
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
           case JavaScriptNodeIds.UnaryDeleteExpression:
						break;
           case JavaScriptNodeIds.UnaryLogicalNotExpression:
						// A nested logical-not is skipped so that "!!x" selects as one block
						// rather than stepping through each "!".
						if (astNode.Parent != null) {
							if (astNode.Parent.Id == JavaScriptNodeIds.UnaryLogicalNotExpression)
								return false;
						}
						break;
          default:
            // Children of conditional expressions, formal parameters and new-member nodes are
            // skipped, so selection expands straight to the parent.
            if (astNode.Parent != null) {
              switch (astNode.Parent.Id) {
                case JavaScriptNodeIds.ConditionalExpression:
                case JavaScriptNodeIds.FormalParameterArg:
                case JavaScriptNodeIds.NewMember:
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
