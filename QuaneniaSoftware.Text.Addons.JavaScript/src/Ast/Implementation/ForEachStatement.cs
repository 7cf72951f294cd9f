using System.Collections;
using System.Collections.Generic;
using System.CodeDom.Compiler;
using QuaneniaSoftware.Text.Parsing;
using QuaneniaSoftware.Text.Parsing.Implementation;

namespace QuaneniaSoftware.Text.Languages.JavaScript.Ast.Implementation
{
	#region ForEachStatement
	
	/// <summary>
	/// Represents a 'for each' statement.
	/// </summary>
	[GeneratedCode("LanguageDesigner", "13.1.581.0")]
	public class ForEachStatement : Statement
	{
		// Fields
		private Statement childStatement;
		private Expression elementExpression;
		private Expression enumerableExpression;
		
		/// <summary>
		/// Gets the ID.
		/// </summary>
		public override int Id
		{
			get
			{
				return 0x32D6;
			}
		}

		/// <summary>
		/// Gets or sets the child statement.
		/// </summary>
		/// <value>The child statement.</value>
		public Statement ChildStatement
		{
			get { return this.childStatement; }
			set { this.childStatement = value; }
		}
		
		/// <summary>
		/// Gets or sets the element expression.
		/// </summary>
		/// <value>The element expression.</value>
		public Expression ElementExpression
		{
			get { return this.elementExpression; }
			set { this.elementExpression = value; }
		}
		
		/// <summary>
		/// Gets or sets the enumerable expression.
		/// </summary>
		/// <value>The enumerable expression.</value>
		public Expression EnumerableExpression
		{
			get { return this.enumerableExpression; }
			set { this.enumerableExpression = value; }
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
			if (this.ElementExpression != null)
				yield return this.ElementExpression;
			if (this.EnumerableExpression != null)
				yield return this.EnumerableExpression;
			if (this.ChildStatement != null)
				yield return this.ChildStatement;
		}
	}
	
	#endregion
}
