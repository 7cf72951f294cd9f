namespace QuaneniaSoftware.Internal
{
	using QuaneniaSoftware.Text.Lexing;
	using QuaneniaSoftware.Text.Lexing.Implementation;
	using QuaneniaSoftware.Text.Utility;

	/// <summary>
	/// Represents the scopes of a lexical state; each scope added is bound to the state.
	/// </summary>
	internal class DynamicLexicalScopeCollection : SimpleObservableCollection<DynamicLexicalScope>, IDynamicLexicalScopeCollection
	{
		private ILexicalState lexicalState;

		/// <summary>
		/// Initializes a new instance of the <see cref="DynamicLexicalScopeCollection"/> class.
		/// </summary>
		/// <param name="lexicalState">The owning lexical state.</param>
		public DynamicLexicalScopeCollection(ILexicalState lexicalState)
		{
			this.lexicalState = lexicalState;
		}

		/// <summary>
		/// Binds the added scope to the owning state.
		/// </summary>
		/// <param name="index">The index of the item added.</param>
		/// <param name="item">The item added.</param>
		protected override void OnItemAdded(int index, DynamicLexicalScope item)
		{
			base.OnItemAdded(index, item);
			if (item != null)
				item.LexicalStateCore = this.lexicalState;
		}
	}
}
