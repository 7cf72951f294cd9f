using System.Collections;
using System.Collections.Generic;
using System.CodeDom.Compiler;
using QuaneniaSoftware.Text.Parsing;
using QuaneniaSoftware.Text.Parsing.Implementation;

namespace QuaneniaSoftware.Text.Languages.JavaScript.Ast.Implementation
{
	#region InvocationExpression
	
	/// <summary>
	/// Represents an invocation expression.
	/// </summary>
	[GeneratedCode("LanguageDesigner", "13.1.581.0")]
	public class InvocationExpression : Expression
	{
		// Fields
		private IList<Argument> arguments;
		private Expression targetExpression;
		
		/// <summary>
		/// Gets the ID.
		/// </summary>
		public override int Id
		{
			get
			{
				return 0x32DD;
			}
		}

		/// <summary>
		/// Gets the collection of arguments.
		/// </summary>
		/// <value>The arguments.</value>
		public IList<Argument> Arguments
		{
			get
			{
				if (this.arguments == null)
					this.arguments = new List<Argument>();
				return this.arguments;
			}
		}

		/// <summary>
		/// Gets a value indicating whether arguments exist.
		/// </summary>
		/// <value><c>true</c> if arguments exist; otherwise, <c>false</c>.</value>
		public bool HasArguments
		{
			get 
			{
				if ((this.arguments != null) && (this.arguments.Count > 0))
					return true;
				return false;
			}
		}
		
		/// <summary>
		/// Gets or sets the target expression.
		/// </summary>
		/// <value>The target expression.</value>
		public Expression TargetExpression
		{
			get { return this.targetExpression; }
			set { this.targetExpression = value; }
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
			if (this.TargetExpression != null)
				yield return this.TargetExpression;
			if (this.arguments != null)
				foreach (Argument item in this.arguments)
					if (item != null)
						yield return item;
		}
	}
	
	#endregion
}
