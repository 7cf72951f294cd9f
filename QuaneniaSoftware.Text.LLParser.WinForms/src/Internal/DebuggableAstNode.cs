/*
 * Wraps an AST node for the debugger. Each property reads the wrapped node at the moment it is
 * called, so later changes to the node show through. As a MarshalByRefObject, it can be handed
 * across application domains by reference.
 */
using System;
using QuaneniaSoftware.Text.Parsing;
using QuaneniaSoftware.Text.Parsing.LLParser.Debugging;

namespace QuaneniaSoftware.Internal
{
	internal class DebuggableAstNode : MarshalByRefObject, IDebuggableAstNode
	{
		public DebuggableAstNode(IAstNode node)
		{
			RuntimeInitializer.Initialize();
			if (node == null)
			{
				throw new ArgumentNullException(ResourceStrings.GetString(520));
			}
			this.node = node;
		}

		public int? EndOffset => this.node.EndOffset;

		public int? StartOffset => this.node.StartOffset;

		public string TreeString => this.node.ToTreeString(0);

		public string Value => this.node.Value;

		private IAstNode node;
	}
}
