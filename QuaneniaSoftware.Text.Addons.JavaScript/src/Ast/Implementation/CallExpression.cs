namespace QuaneniaSoftware.Text.Languages.JavaScript.Ast.Implementation
{
	using System;
	using System.CodeDom.Compiler;
	using System.Collections;
	using System.Collections.Generic;
	using QuaneniaSoftware.Text.Languages.JavaScript.Implementation;
	using QuaneniaSoftware.Text.Parsing;
	using QuaneniaSoftware.Text.Parsing.Implementation;
	using JavaScriptParser = QuaneniaSoftware.Text.Languages.JavaScript.Implementation.JavaScriptParser;

	/// <summary>Represents a <c>CallExpression</c> node in the AST.</summary>
	/// <remarks>
	/// CallExpression
	///   + Arguments[] -> IExpression
	///   + Callee -> IExpression
	///   + IsOptional -> Boolean
	/// </remarks>
	[GeneratedCode("LanguageDesigner", "22.1.0.0")]
	public class CallExpression : AstNodeBase, IExpression
	{
		private IList<IExpression> arguments;
		private IExpression callee;
		private bool isOptional;

		/// <summary>
		/// Gets the node unique Id.
		/// </summary>
		public override int Id {
			get { return JavaScriptAstNodeId.CallExpression; }
		}
		#region Properties
		
		/// <summary>
		/// Gets a collection of the "Arguments" child nodes.
		/// </summary>
		public IList<IExpression> Arguments {
			get {
				if (this.arguments == null)
					this.arguments = new List<IExpression>();
				return this.arguments;
			}
		}
		
		/// <summary>
		/// Gets a value indicating whether the node has "Arguments" child nodes.
		/// </summary>
		/// <value>
		/// <c>true</c> if the node has "Arguments" child nodes; otherwise, <c>false</c>.
		/// </value>
		public bool HasArguments {
			get { return this.arguments != null && this.arguments.Count > 0; }
		}
		
		/// <summary>
		/// Gets or sets the "Callee" child node.
		/// </summary>
		/// <value>The "Callee" AST node, or <c>null</c> if none is set.</value>
		public IExpression Callee { 
			get { return this.callee; }
			set { this.callee = (IExpression)value; }
		}
		
		/// <summary>
		/// Gets or sets the "IsOptional" child node, which is always a <see cref="System.Boolean"/>.
		/// </summary>
		/// <value>The "IsOptional" AST node.</value>
		public bool IsOptional { 
			get { return this.isOptional; }
			set { this.isOptional = value; }
		}
		#endregion

		#region GetChildrenEnumerator
		/// <summary>
		/// Gets an enumerator that allows enumeration of this node's children.
		/// </summary>
		/// <returns>An <see cref="IEnumerator"/> instance.</returns>
		protected override IEnumerator<IAstNode> GetChildrenEnumerator() {
			IEnumerator<IAstNode> baseEnumerator = base.GetChildrenEnumerator();
			if (baseEnumerator != null) {
				while (baseEnumerator.MoveNext())
					yield return baseEnumerator.Current;
			}
			if (this.callee != null)
				yield return this.callee;
			if (this.arguments != null) {
				foreach (IExpression item in this.arguments)
					if (item != null)
						yield return item;
			}
		}
		#endregion
	}
}
