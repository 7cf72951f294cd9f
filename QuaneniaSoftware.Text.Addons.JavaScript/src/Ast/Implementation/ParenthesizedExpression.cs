using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using QuaneniaSoftware.Text.Parsing;
using QuaneniaSoftware.Text.Parsing.Implementation;

namespace QuaneniaSoftware.Text.Languages.JavaScript.Ast.Implementation
{
	[GeneratedCode("LanguageDesigner", "22.1.0.0")]
	public class ParenthesizedExpression : AstNodeBase, IExpression
	{
		private IExpression childExpression;
		
		public override Int32 Id { get { return JavaScriptAstNodeId.ParenthesizedExpression; } }
		public IExpression ChildExpression
		{
			get
			{
				return childExpression;
			}
			set
			{
				childExpression = value;
			}
		}

		protected override IEnumerator<IAstNode> GetChildrenEnumerator()
		{
			var baseChildren = base.GetChildrenEnumerator();
			if (baseChildren != null)
				while (baseChildren.MoveNext())
					yield return baseChildren.Current;
			if (childExpression != null)
				yield return childExpression;
		}
	}
}
