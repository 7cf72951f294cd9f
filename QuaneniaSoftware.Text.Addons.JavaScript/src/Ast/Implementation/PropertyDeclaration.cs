using System.Collections;
using System.Collections.Generic;
using System.CodeDom.Compiler;
using QuaneniaSoftware.Text.Parsing;
using QuaneniaSoftware.Text.Parsing.Implementation;

namespace QuaneniaSoftware.Text.Languages.JavaScript.Ast.Implementation
{
	#region PropertyDeclaration
	
	/// <summary>
	/// Represents a property declaration.
	/// </summary>
	[GeneratedCode("LanguageDesigner", "13.1.581.0")]
	public class PropertyDeclaration : AstNodeBase
	{
		// Fields
		private FunctionBody body;
		private Expression initializer;
		private Expression name;
		private IList<ParameterDeclaration> parameters;
		
		/// <summary>
		/// Gets the ID.
		/// </summary>
		public override int Id
		{
			get
			{
				return 0x32E5;
			}
		}

		/// <summary>
		/// Gets or sets the body.
		/// </summary>
		/// <value>The body.</value>
		public FunctionBody Body
		{
			get { return this.body; }
			set { this.body = value; }
		}
		
		/// <summary>
		/// Gets or sets the initializer.
		/// </summary>
		/// <value>The initializer.</value>
		public Expression Initializer
		{
			get { return this.initializer; }
			set { this.initializer = value; }
		}
		
		/// <summary>
		/// Gets or sets the name.
		/// </summary>
		/// <value>The name.</value>
		public Expression Name
		{
			get { return this.name; }
			set { this.name = value; }
		}
		
		/// <summary>
		/// Gets the collection of parameters.
		/// </summary>
		/// <value>The parameters.</value>
		public IList<ParameterDeclaration> Parameters
		{
			get
			{
				if (this.parameters == null)
					this.parameters = new List<ParameterDeclaration>();
				return this.parameters;
			}
		}

		/// <summary>
		/// Gets a value indicating whether parameters exist.
		/// </summary>
		/// <value><c>true</c> if parameters exist; otherwise, <c>false</c>.</value>
		public bool HasParameters
		{
			get 
			{
				if ((this.parameters != null) && (this.parameters.Count > 0))
					return true;
				return false;
			}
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
			if (this.parameters != null)
				foreach (ParameterDeclaration item in this.parameters)
					if (item != null)
						yield return item;
			if (this.Initializer != null)
				yield return this.Initializer;
			if (this.Body != null)
				yield return this.Body;
		}
	}
	
	#endregion
}
