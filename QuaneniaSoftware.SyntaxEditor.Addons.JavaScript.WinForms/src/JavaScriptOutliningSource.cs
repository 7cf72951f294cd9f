using System;
using System.Linq;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Parsing;
using QuaneniaSoftware.Text.Languages.JavaScript;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Outlining;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Outlining.Implementation;
using QuaneniaSoftware.Text.Languages.JavaScript.Ast.Implementation;

namespace QuaneniaSoftware.Text.Languages.JavaScript.Implementation {
	/// <summary>
	/// Represents an outlining source for the JavaScript language.
	/// </summary>
	public class JavaScriptOutliningSource : RangeOutliningSourceBase {

		// Define classes
		private static OutliningNodeDefinition	classNodeDefinition = new OutliningNodeDefinition("class");

		// Define functions
		private static OutliningNodeDefinition	functionNodeDefinition = new OutliningNodeDefinition("function") { IsImplementation = true };
		/// <summary>
		/// Unlike function declarations, function expressions are not flagged as implementation
		/// nodes.
		/// </summary>
		private static OutliningNodeDefinition	functionExpressionNodeDefinition = new OutliningNodeDefinition("function()");

		/// <summary>
		/// Initializes a new instance of the <see cref="JavaScriptOutliningSource"/> class.
		/// </summary>
		/// <param name="snapshot">The source snapshot.</param>
		public 	JavaScriptOutliningSource(ITextSnapshot snapshot) : base(snapshot) {
		}

		/// <summary>
		/// Adds nodes from class data.
		/// </summary>
		private void AddClassNode(ITextBufferReader reader, ClassDeclaration classDecl) {
			if (classDecl.Body != null) 
				this.AddBlockNode(reader, classDecl.Body.StartOffset, classDecl.Body.EndOffset, classNodeDefinition);
		}

		/// <summary>
		/// Adds nodes from function data.
		/// </summary>
		private void AddFunctionNode(ITextBufferReader reader, FunctionDeclaration functionDecl) {
			if (functionDecl.Body != null)
				this.AddBlockNode(reader, functionDecl.Body.StartOffset, functionDecl.Body.EndOffset, functionNodeDefinition);
		}

		/// <summary>
		/// Adds nodes from function expression data.
		/// </summary>
		private void AddFunctionExpressionNode(ITextBufferReader reader, FunctionExpression functionExprDecl) {
			if (functionExprDecl.Body != null)
				this.AddBlockNode(reader, functionExprDecl.Body.StartOffset, functionExprDecl.Body.EndOffset, functionExpressionNodeDefinition);
		}

		/// <summary>
		/// Adds a single block node to the outlining nodes.
		/// </summary>
		/// <param name="reader">The reader to use.</param>
		/// <param name="startOffset">The starting offset of the node.</param>
		/// <param name="endOffset">The ending offset of the node.</param>
		/// <param name="definition">The outlining node definition to use.</param>
		private void AddBlockNode(ITextBufferReader reader, int? startOffset, int? endOffset, IOutliningNodeDefinition definition) {
			// A body without a start offset, or with a negative one, cannot anchor a node, so it
			// is skipped.
			if ((startOffset == null) || (startOffset < 0) || (definition == null))
				return;

			// Back up to before leading white space if reader is available
			if (reader != null) {
				// A start at or beyond the end of the buffer is outside the text the reader
				// covers, so no node is added.
				if (startOffset >= reader.Length)
					return;

				// The reader walks backward over the white space before the body. The start only
				// moves when a newline is read, and it moves to that newline's offset. For "f()\n
				// {" with the brace at 6, the walk reads two spaces and then the newline at 3, so
				// the start becomes 3. If non-space text sits on the same line as the brace, the
				// start stays where it was.
				reader.Offset = startOffset.Value;
				while (!reader.IsAtStart) {
					char c = reader.ReadReverse();
					if (!Char.IsWhiteSpace(c))
						break;

					// Only update startOffset if we are one character away from a newline
					if (c == '\n')
						startOffset = reader.Offset;
				}
			}

			// Add node
			if (((endOffset != null) && ((reader == null) || (endOffset <= reader.Length))) || ((reader != null) && (endOffset == reader.Length))) {
				// Empty or inverted ranges produce no node.
				if (startOffset >= endOffset)
					return;

				AddNode(
					new TextRange(startOffset.Value, endOffset.Value), 
					definition
				);
			}
			else
				AddOpenNode(
					startOffset.Value, 
					definition
				);
		}

		/// <summary>
		/// Adds the appropriate ranges for the source based on a JavaScript parse data.
		/// </summary>
		/// <param name="parseData">The parse data.</param>
		public virtual void AddNodesFromParseData(IJavaScriptParseData parseData) {
			if (parseData == null)
				throw new ArgumentNullException("parseData");

			// The reader covers the snapshot that was parsed. Without a snapshot the reader is
			// null, so no white space is backed over and the end offset is not bounded.
			AddNodesFromParseData(parseData, (((IParseErrorProvider)parseData).Snapshot != null ? ((IParseErrorProvider)parseData).Snapshot.GetReader(0).BufferReader : null));
		}

		/// <summary>
		/// Adds the appropriate ranges for the source based on a JavaScript parse data.
		/// </summary>
		/// <param name="parseData">The parse data.</param>
		/// <param name="reader">The reader to use.</param>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1011:ConsiderPassingBaseTypesAsParameters")]
		protected void AddNodesFromParseData(IJavaScriptParseData parseData, ITextBufferReader reader) {
			if (parseData == null)
				throw new ArgumentNullException("parseData");

			if (parseData.Ast != null) {
				// Only the root's children are visited here. Each of them recurses into its own
				// descendants.
				foreach (IAstNode rootAstNode in parseData.Ast.Children) {
					AddNodesRecursive(reader, rootAstNode);
				}
			}
		}

		/// <summary>
		/// Adds the appropriate outlining nodes for the source based on the specified AST node and all child nodes.
		/// </summary>
		/// <param name="reader">The reader to use.</param>
		/// <param name="astNode">The AST node.</param>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "ast")]
		protected virtual void AddNodesRecursive(ITextBufferReader reader, IAstNode astNode) {
			if (astNode != null) {
				// A node must match both the id and the expected type. A node whose id matches but
				// whose type does not is skipped without error.
				switch (astNode.Id) {
					case 13014:  // Class declaration
						ClassDeclaration classDecl  = astNode as ClassDeclaration;
						if (classDecl != null)
							this.AddClassNode(reader, classDecl);
						break;

					case 13029:  // Function declaration
						FunctionDeclaration funcDecl = astNode as FunctionDeclaration;
						if (funcDecl != null)
							this.AddFunctionNode(reader, funcDecl);
						break;

					case 13030:  // Function expression
						FunctionExpression funcExprDecl = astNode as FunctionExpression;
						if (funcExprDecl != null)
							this.AddFunctionExpressionNode(reader, funcExprDecl);
						break;
				}

				// Recursion continues below matched nodes as well, so functions nested in classes
				// or in other functions get their own regions.
				if (astNode.HasChildren) {
					foreach (IAstNode childAstNode in astNode.Children) {
						AddNodesRecursive(reader, childAstNode);
					}
				}
			}
		}

	}
}
