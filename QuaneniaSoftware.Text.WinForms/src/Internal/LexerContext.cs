namespace QuaneniaSoftware.Internal
{
	using QuaneniaSoftware.Text.Lexing;

	/// <summary>
	/// Implements a <see cref="ILexerContext"/> that is aware of its character position, current token, and lexical scope state.
	/// </summary>
	internal class LexerContext : ILexerContext
	{
		/// <summary>
		/// Together with the token and the scope state, this position decides equality in Equals.
		/// </summary>
		private int character;
		private IToken token;
		private ILexicalScopeStateNode scopeState;

		/// <summary>
		/// Gets the character position of the lexer context.
		/// </summary>
		/// <value>An <see cref="Int32"/> that is the character position.</value>
		public int Character
		{
			get => character;
		}

		/// <summary>
		/// Sets the character position of the lexer context.
		/// </summary>
		/// <param name="character">The character position to set.</param>
		public void SetCharacter(int character)
			=> this.character = character;

		/// <summary>
		/// Gets the current token.
		/// </summary>
		/// <returns>The current <see cref="IToken"/>.</returns>
		public IToken GetCurrentToken()
			=> token;

		/// <summary>
		/// Sets the current token.
		/// </summary>
		/// <param name="token">The <see cref="IToken"/> to set.</param>
		public void SetCurrentToken(IToken token)
			=> this.token = token;

		/// <summary>
		/// Indicates whether the current instance is equal to another instance.
		/// </summary>
		/// <param name="obj">An <see cref="Object"/> to compare with this instance.</param>
		/// <returns><c>true</c> if the current instance is equal to the <paramref name="obj"/> parameter; otherwise, <c>false</c>.</returns>
		public override bool Equals(object obj)
		{
			// Any object that is not a LexerContext, including null, is unequal.
			if (obj is LexerContext node)
			{
				// The character position is checked first and must match exactly.
				if (this.Character != node.Character)
					return false;
				else if (this.ScopeState != null)
				{
					if (!this.ScopeState.Equals(node.ScopeState))
						return false;
				}
				else if (node.ScopeState != null)
					return false;

				if (this.GetCurrentToken() != null)
				{
					// A token on one side and none on the other makes the contexts unequal. Two
					// tokens match by the hash codes of their start and end positions, their Id
					// and their Length, not by reference.
					if (node.GetCurrentToken() == null)
						return false;
					else if (this.GetCurrentToken().StartPosition.GetHashCode() != node.GetCurrentToken().StartPosition.GetHashCode())
						return false;
					else if (this.GetCurrentToken().EndPosition.GetHashCode() != node.GetCurrentToken().EndPosition.GetHashCode())
						return false;
					else if (this.GetCurrentToken().Id != node.GetCurrentToken().Id)
						return false;
					else if (this.GetCurrentToken().Length != node.GetCurrentToken().Length)
						return false;
				}
				else if (node.GetCurrentToken() != null)
					return false;

				// Reached only when the character, the scope state and the token tests all pass.
				return true;
			}

			return false;
		}

		/// <summary>
		/// Returns the hash code for this instance.
		/// </summary>
		/// <returns>An <see cref="Int32"/> that is the hash code for this instance.</returns>
		public override int GetHashCode()
			=> (this.ScopeState != null ? this.ScopeState.GetHashCode() : (this.GetCurrentToken() != null ? this.GetCurrentToken().GetHashCode() : 0)) ^ this.Character.GetHashCode();

		/// <summary>
		/// Gets the lexical scope state node associated with the lexer context.
		/// </summary>
		/// <value>An <see cref="ILexicalScopeStateNode"/> performing operations for scoped lexical analysis.</value>
		public ILexicalScopeStateNode ScopeState
		{
			get => scopeState;
			set => scopeState = value;
		}

		/// <summary>
		/// Returns a string that represents the current object.
		/// </summary>
		/// <returns>A <see cref="String"/> that represents the current <see cref="LexerContext"/>.</returns>
		public override string ToString()
			=> (this.GetCurrentToken() != null) ? "Token: " + this.GetCurrentToken()?.ToString() + " -- " : "Character: " + this.Character.ToString() + " -- ScopeStateKey: " + this.ScopeState?.ToString() + " -- ";
	}
}
