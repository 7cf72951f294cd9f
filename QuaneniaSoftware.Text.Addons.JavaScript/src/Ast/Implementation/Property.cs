using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using QuaneniaSoftware.Text.Parsing;
using QuaneniaSoftware.Text.Parsing.Implementation;

namespace QuaneniaSoftware.Text.Languages.JavaScript.Ast.Implementation
{
	[GeneratedCode("LanguageDesigner", "22.1.0.0")]
	public class Property : AstNodeBase
	{
		private PropertyKind kind;
		private IExpression name;
		private IExpression value;
		
		public override Int32 Id { get { return JavaScriptAstNodeId.Property; } }
		public PropertyKind Kind
		{
			get
			{
				return kind;
			}
			set
			{
				kind = value;
			}
		}
		public IExpression Name
		{
			get
			{
				return name;
			}
			set
			{
				name = value;
			}
		}
		public IExpression PropertyValue
		{
			get
			{
				return value;
			}
			set
			{
				this.value = value;
			}
		}

		protected override IEnumerator<IAstNode> GetChildrenEnumerator()
		{
			var baseChildren = base.GetChildrenEnumerator();
			if (baseChildren != null)
				while (baseChildren.MoveNext())
					yield return baseChildren.Current;
			if (name != null)
				yield return name;
			if (value != null)
				yield return value;
		}
	}
}
