using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Languages.JavaScript.Ast;
using QuaneniaSoftware.Text.Languages.JavaScript.Ast.Implementation;
using QuaneniaSoftware.Text.Parsing;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Outlining;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Outlining.Implementation;
using System;
using System.Diagnostics.CodeAnalysis;

namespace QuaneniaSoftware.Text.Languages.JavaScript.Implementation {
	/// <summary>
	/// Represents an <see cref="IOutliningSource"/> specifically for JSON documents.
	/// </summary>
	public class JsonOutliningSource : RangeOutliningSourceBase {

		public JsonOutliningSource(ITextSnapshot snapshot) : base(snapshot) { }

		/// <summary>
		/// Adds a node if the specified range is valid.
		/// </summary>
		/// <param name="reader">A <see cref="ITextBufferReader"/>.</param>
		/// <param name="startOffset">The starting source offset.</param>
		/// <param name="endOffset">The ending source offset.</param>
		/// <param name="definition">The definition for the node to be added to the <see cref="IOutliningSource.Root"/>.</param>
		void AddNode(ITextBufferReader reader, int? startOffset, int? endOffset, IOutliningNodeDefinition definition) {
			// A missing or negative start, or no definition, yields no node at all.
			if ((startOffset == null) || (startOffset < 0) || (definition == null))
				return;

			if (endOffset != null) {
				// An end beyond the parsed text, usually from an unterminated object or array,
				// falls through to an open node that runs to the end.
				if ((reader == null) || (endOffset <= reader.Length)) {
					// Empty or inverted ranges are dropped, so zero-length nodes are never added.
					if (startOffset >= endOffset)
						return;

					this.AddNode(new TextRange(startOffset.Value, endOffset.Value), definition);
					return;
				}
			}
			this.AddOpenNode(startOffset.Value, definition);
		}

		/// <summary>
		/// Adds nodes from specified parse data.
		/// </summary>
		/// <param name="parseData">The <see cref="IJsonParseData"/> to add nodes from.</param>
		/// <exception cref="ArgumentNullException">If parseData is null.</exception>
		public virtual void AddNodesFromParseData(IJsonParseData parseData) {
			if (parseData == null)
				throw new ArgumentNullException(nameof(parseData));

			// Without a snapshot the reader is null, and then every end offset is accepted without
			// a length check.
			var reader = (parseData.Snapshot != null) ? parseData.Snapshot.GetReader(0).BufferReader : null;
			AddNodesFromParseData(parseData, reader);
		}

		/// <param name="reader">A <see cref="ITextBufferReader"/> to use.</param>
		/// <exception cref="ArgumentNullException">If parseData is null.</exception>
		[SuppressMessage("Microsoft.Design", "CA1011:ConsiderPassingBaseTypesAsParameters")]
		protected void AddNodesFromParseData(IJsonParseData parseData, ITextBufferReader reader) {
			if (parseData == null)
				throw new ArgumentNullException(nameof(parseData));
			if (parseData.Ast == null)
				return;
			this.AddNodesRecursive(reader, parseData.Ast);
		}

		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "ast")]
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
		protected virtual void AddNodesRecursive(ITextBufferReader reader, IAstNode astNode) {
			if (astNode == null)
				return;

			switch (astNode.Id) {
				case (int)JsonAstNodeId.ArrayInitializerExpression:
					if (astNode is ArrayInitializerExpression arrayExpressionNode)
						this.AddNode(reader, arrayExpressionNode.StartOffset, arrayExpressionNode.EndOffset, outliningDefinitionImplementation);
					break;

				case (int)JsonAstNodeId.ObjectInitializerExpression:
					if (astNode is ObjectInitializerExpression objectExpressionNode)
						this.AddNode(reader, objectExpressionNode.StartOffset, objectExpressionNode.EndOffset, outliningDefinitionDocument);
					break;
			}

			// Children are visited after their parent, so nested objects and arrays fold inside
			// the enclosing node.
			if (astNode.HasChildren) {
				foreach (var childNode in astNode.Children)
					this.AddNodesRecursive(reader, childNode);
			}
		}

		static OutliningNodeDefinition outliningDefinitionImplementation = new OutliningNodeDefinition("Implementation") { IsImplementation = true };
		static OutliningNodeDefinition outliningDefinitionDocument = new OutliningNodeDefinition("Document");
	}
}
