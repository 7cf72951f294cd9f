using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using QuaneniaSoftware.Text.Parsing;
using QuaneniaSoftware.Text.Parsing.Implementation;

namespace QuaneniaSoftware.Text.Languages.JavaScript.Ast.Implementation
{
	[GeneratedCode("LanguageDesigner", "22.1.0.0")]
	public class ObjectPattern : AstNodeBase, IPattern
	{
		private IList<AssignmentProperty> properties;
		
		public override Int32 Id { get { return JavaScriptAstNodeId.ObjectPattern; } }
		public IList<AssignmentProperty> Properties
		{
			get
			{
				if (properties == null)
					properties = new List<AssignmentProperty>();
				return properties;
			}
		}
		
		public Boolean HasProperties
		{
			get
			{
				if (this.properties != null && this.properties.Count > 0)
					return true;
				return false;
			}
		}

		protected override IEnumerator<IAstNode> GetChildrenEnumerator()
		{
			var baseChildren = base.GetChildrenEnumerator();
			if (baseChildren != null)
				while (baseChildren.MoveNext())
					yield return baseChildren.Current;
			if (properties != null)
				foreach (var item in properties)
					if (item != null)
						yield return item;
		}
	}
}
