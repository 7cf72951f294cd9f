namespace QuaneniaSoftware.Text.Languages.JavaScript.Ast.Implementation
{
	using System.CodeDom.Compiler;
	using System.Collections.Generic;
	using QuaneniaSoftware.Text;
	using QuaneniaSoftware.Text.Parsing;
	using QuaneniaSoftware.Text.Parsing.Implementation;
	using QuaneniaSoftware.Text.Utility;
	using IList=System.Collections.IList;

	/// <summary>
	/// Represents the function declaration/expression body.
	/// </summary>
	[GeneratedCode("LanguageDesigner", "22.1.0.0")]
	public class FunctionBody : AstNodeBase
	{
		
		private IList<IStatement> fStatements;
		
		/// <inheritdoc/>
		public override int Id { get => JavaScriptAstNodeId.FunctionBody; }
		
		/// <summary>
		/// Gets the IStatement node collection.
		/// </summary>
		/// <returns>A <see cref="IList&lt;IStatement&gt;"/> instance.</returns>
		public IList<IStatement> Statements
		{
			get
			{
				if (this.fStatements is null)
					this.fStatements = new System.Collections.Generic.List<IStatement>();
				return this.fStatements;
			}
		}

		/// <summary>
		/// Gets whether the node has any IStatement children.
		/// </summary>
		public bool HasStatements
		{
			get
			{
				if ((this.fStatements is not null) && (this.fStatements.Count > 0))
					return true;
				return false;
			}
		}

		/// <inheritdoc/>
		protected override IEnumerator<IAstNode> GetChildrenEnumerator()
		{
			IEnumerator<IAstNode> baseEnumerator = base.GetChildrenEnumerator();
			if (baseEnumerator is not null)
				while (baseEnumerator.MoveNext())
					yield return baseEnumerator.Current;
			if (this.fStatements is not null)
				foreach (IAstNode childNode in this.fStatements)
					if (childNode is not null)
						yield return childNode;
		}
	}
}
