using System.Collections;
using System.Collections.Generic;
using System.CodeDom.Compiler;
using QuaneniaSoftware.Text.Parsing;
using QuaneniaSoftware.Text.Parsing.Implementation;

namespace QuaneniaSoftware.Text.Languages.JavaScript.Ast.Implementation
{
	#region ParameterDeclaration
	
	/// <summary>
	/// Represents a parameter declaration.
	/// </summary>
	[GeneratedCode("LanguageDesigner", "13.1.581.0")]
	public class ParameterDeclaration : AstNodeBase
	{
		// Fields
		private SimpleName name;
		
		/// <summary>
		/// Gets the ID.
		/// </summary>
		public override int Id
		{
			get
			{
				return 0x32E3;
			}
		}

		/// <summary>
		/// Gets or sets the name.
		/// </summary>
		/// <value>The name.</value>
		public SimpleName Name
		{
			get { return this.name; }
			set { this.name = value; }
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
			if (this.Name != null)
				yield return this.Name;
		}
	}
	
	#endregion
}
