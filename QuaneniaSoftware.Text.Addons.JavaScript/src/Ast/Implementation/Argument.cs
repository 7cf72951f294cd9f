using System.Collections;
using System.Collections.Generic;
using System.CodeDom.Compiler;
using QuaneniaSoftware.Text.Parsing;
using QuaneniaSoftware.Text.Parsing.Implementation;

namespace QuaneniaSoftware.Text.Languages.JavaScript.Ast.Implementation
{
	#region Argument
	
	/// <summary>
	/// Represents an argument.
	/// </summary>
	[GeneratedCode("LanguageDesigner", "13.1.581.0")]
	public class Argument : AstNodeBase
	{
		// Fields
		private Expression expression;
		
		/// <summary>
		/// Gets the ID.
		/// </summary>
		public override int Id
		{
			get
			{
				return 0x32C9;
			}
		}

		/// <summary>
		/// Gets or sets the expression with which the child is associated.
		/// </summary>
		/// <value>The expression.</value>
		public Expression Expression
		{
			get { return this.expression; }
			set { this.expression = value; }
		}
		
		/// <summary>
		/// Returns an enumerator for this node's children.
		/// </summary>
		/// <returns>An <see cref="IEnumerator"/> for this node's children.</returns>
		protected override IEnumerator<IAstNode> GetChildrenEnumerator()
		{
			IEnumerator<IAstNode> baseEnumerator = base.GetChildrenEnumerator();
			if (baseEnumerator != null)
				while (baseEnumerator.MoveNext())
					yield return baseEnumerator.Current;
			if (this.expression != null)
				yield return this.expression;
		}
	}
	
	#endregion
}
