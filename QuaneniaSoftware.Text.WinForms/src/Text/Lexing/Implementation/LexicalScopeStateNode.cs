namespace QuaneniaSoftware.Text.Lexing.Implementation
{
	/// <summary>
	/// Represents a node of the lexical scope state stack. Two nodes are equal when their states, scopes and parents are.
	/// </summary>
	public class LexicalScopeStateNode : ILexicalScopeStateNode
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="LexicalScopeStateNode"/> class.
		/// </summary>
		/// <param name="parent">The node of the enclosing state, or <c>null</c>.</param>
		/// <param name="lexicalState">The lexical state.</param>
		/// <param name="lexicalScope">The scope that started the state, or <c>null</c>.</param>
		public LexicalScopeStateNode(ILexicalScopeStateNode parent, ILexicalState lexicalState, ILexicalScope lexicalScope)
		{
			this.Parent = parent;
			this.LexicalState = lexicalState;
			this.LexicalScope = lexicalScope;
		}

		/// <summary>
		/// Determines whether the node equals another one.
		/// </summary>
		/// <param name="obj">The object to compare with.</param>
		/// <returns><c>true</c> if the object is a node with the same state, scope and parent; otherwise, <c>false</c>.</returns>
		public override bool Equals(object obj)
		{
			if (obj is not ILexicalScopeStateNode node)
				return false;
			if (!ReferenceEquals(this.LexicalState, node.LexicalState) || !ReferenceEquals(this.LexicalScope, node.LexicalScope))
				return false;
			return (this.Parent != null) ? this.Parent.Equals(node.Parent) : (node.Parent == null);
		}

		/// <summary>
		/// Returns the hash code for this instance.
		/// </summary>
		/// <returns>The hash code of the state and the scope.</returns>
		public override int GetHashCode()
			=> ((this.LexicalState != null) ? this.LexicalState.GetHashCode() : 0) ^ ((this.LexicalScope != null) ? this.LexicalScope.GetHashCode() : 0);

		/// <inheritdoc/>
		public ILexicalScope LexicalScope { get; private set; }

		/// <inheritdoc/>
		public ILexicalState LexicalState { get; private set; }

		/// <inheritdoc/>
		public ILexicalScopeStateNode Parent { get; private set; }

		/// <summary>
		/// Returns a string that represents the node.
		/// </summary>
		/// <returns>The keys of the states from the outermost to this one.</returns>
		public override string ToString()
			=> ((this.Parent != null) ? this.Parent.ToString() + "/" : string.Empty) + this.LexicalState?.Key;
	}
}
