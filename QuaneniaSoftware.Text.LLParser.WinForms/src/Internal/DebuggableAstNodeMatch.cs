/*
 * Exposes an AST node match's label and node to the debugger by reading the wrapped match on each
 * access.
 */
using System;
using QuaneniaSoftware.Text.Parsing.LLParser;
using QuaneniaSoftware.Text.Parsing.LLParser.Debugging;

namespace QuaneniaSoftware.Internal
{
	internal class DebuggableAstNodeMatch : MarshalByRefObject, IDebuggableAstNodeMatch
	{
		public DebuggableAstNodeMatch(IAstNodeMatch match)
		{
			RuntimeInitializer.Initialize();
			if (match == null)
			{
				throw new ArgumentNullException(ResourceStrings.GetString(1806));
			}
			this.match = match;
		}

		public string Label => this.match.Label;

		/// <summary>
		/// Builds a new wrapper on every read, so two reads never return the same instance. A match
		/// with no node gives null.
		/// </summary>
		public IDebuggableAstNode Node => this.match.Node == null ? null : new DebuggableAstNode(this.match.Node);

		private IAstNodeMatch match;
	}
}
