#pragma warning disable 1591

namespace QuaneniaSoftware.Text.Languages.JavaScript.Ast.Implementation {
	using System.Collections;
	using System.Collections.Generic;
	using System.Diagnostics.CodeAnalysis;
	using QuaneniaSoftware.Text;
	using QuaneniaSoftware.Text.Implementation;
	using QuaneniaSoftware.Text.Languages.JavaScript;
	using QuaneniaSoftware.Text.Languages.JavaScript.Ast;
	using QuaneniaSoftware.Text.Languages.JavaScript.Ast.Implementation;
	using QuaneniaSoftware.Text.Languages.JavaScript.Implementation;
	using QuaneniaSoftware.Text.Parsing;
	using QuaneniaSoftware.Text.Parsing.Implementation;
	using System.CodeDom.Compiler;

	/// <summary>An implementation of the 'ConditionalExpression' node.</summary>
	[GeneratedCode("LanguageDesigner", "22.1.0.0")]
	public class ConditionalExpression : AstNodeBase, IExpression {

		// Fields
		private IExpression _conditionExpression;
		private IExpression _falseExpression;
		private IExpression _trueExpression;

		/// <summary>Returns the unique node identifier for this node type.</summary>
		/// <value>-1 indicates it's an abstract node type.</value>
		public override int Id {
			get { return (int)(JavaScriptAstNodeId.ConditionalExpression); }
		}

		/// <summary>Returns the child <see cref="IExpression"/> node or null if it is missing.</summary>
		public IExpression ConditionExpression {
			get { return _conditionExpression; }
			set { _conditionExpression = value; }
		}
		/// <summary>Returns the child <see cref="IExpression"/> node or null if it is missing.</summary>
		public IExpression FalseExpression {
			get { return _falseExpression; }
			set { _falseExpression = value; }
		}
		/// <summary>Returns the child <see cref="IExpression"/> node or null if it is missing.</summary>
		public IExpression TrueExpression {
			get { return _trueExpression; }
			set { _trueExpression = value; }
		}

		/// <summary>Returns the children of this AstNode.</summary>
		/// <returns>An enumerator that will iterate through the children.</returns>
		protected override IEnumerator<IAstNode> GetChildrenEnumerator() {
			IEnumerator<IAstNode> baseEnumerator = base.GetChildrenEnumerator();
			if (baseEnumerator != null) {
				while (baseEnumerator.MoveNext())
					yield return baseEnumerator.Current;
			}
			if (this.ConditionExpression != null) yield return this.ConditionExpression;
			if (this.TrueExpression != null) yield return this.TrueExpression;
			if (this.FalseExpression != null) yield return this.FalseExpression;
		}
	}
}

#pragma warning restore 1591
