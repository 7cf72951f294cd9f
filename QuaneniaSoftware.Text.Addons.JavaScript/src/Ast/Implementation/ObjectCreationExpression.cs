using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using QuaneniaSoftware.Text.Parsing;
using QuaneniaSoftware.Text.Parsing.Implementation;

namespace QuaneniaSoftware.Text.Languages.JavaScript.Ast.Implementation
{
	[GeneratedCode("LanguageDesigner", "22.1.0.0")]
	public class ObjectCreationExpression : AstNodeBase, IExpression
	{
		private IList<IExpression> arguments;
		private IExpression type;
		
		public override Int32 Id { get { return JavaScriptAstNodeId.ObjectCreationExpression; } }
		public IList<IExpression> Arguments
		{
			get
			{
				if (arguments == null)
					arguments = new List<IExpression>();
				return arguments;
			}
		}
		
		public Boolean HasArguments
		{
			get
			{
				if (this.arguments != null && this.arguments.Count > 0)
					return true;
				return false;
			}
		}
		
		public IExpression Type
		{
			get
			{
				return type;
			}
			set
			{
				type = value;
			}
		}

		protected override IEnumerator<IAstNode> GetChildrenEnumerator()
		{
			var baseChildren = base.GetChildrenEnumerator();
			if (baseChildren != null)
				while (baseChildren.MoveNext())
					yield return baseChildren.Current;
			if (type != null)
				yield return type;
			if (arguments != null)
				foreach (var item in arguments)
					if (item != null)
						yield return item;
		}
	}
}
