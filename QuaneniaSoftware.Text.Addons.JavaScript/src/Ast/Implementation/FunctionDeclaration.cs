namespace QuaneniaSoftware.Text.Languages.JavaScript.Ast.Implementation
{
	using System;
	using System.CodeDom.Compiler;
	using System.Collections.Generic;
	using QuaneniaSoftware.Text;
	using QuaneniaSoftware.Text.Parsing;
	using QuaneniaSoftware.Text.Parsing.Implementation;
	using QuaneniaSoftware.Text.Utility;
	using IList=System.Collections.IList;

	/// <summary>
	/// Represents a function declaration.
	/// </summary>
	[GeneratedCode("LanguageDesigner", "22.1.0.0")]
	public class FunctionDeclaration : AstNodeBase, IDeclaration, IStatement, IFunction
	{
		
		private FunctionBody fBody;
		private bool fIsAsync;
		private bool fIsGenerator;
		private Identifier fName;
		private IList<IPattern> fParameters;
		
		/// <inheritdoc/>
		public override int Id { get => JavaScriptAstNodeId.FunctionDeclaration; }
		
		/// <summary>
		/// Gets or sets the FunctionBody.
		/// </summary>
		public FunctionBody Body
		{
			get => this.fBody;
			set => this.fBody = value;
		}

		/// <summary>
		/// Gets or sets the Boolean.
		/// </summary>
		public bool IsAsync
		{
			get => this.fIsAsync;
			set => this.fIsAsync = value;
		}

		/// <summary>
		/// Gets or sets the Boolean.
		/// </summary>
		public bool IsGenerator
		{
			get => this.fIsGenerator;
			set => this.fIsGenerator = value;
		}

		/// <summary>
		/// Gets or sets the Identifier.
		/// </summary>
		public Identifier Name
		{
			get => this.fName;
			set => this.fName = value;
		}

		/// <summary>
		/// Gets the IPattern node collection.
		/// </summary>
		/// <returns>A <see cref="IList&lt;IPattern&gt;"/> instance.</returns>
		public IList<IPattern> Parameters
		{
			get
			{
				if (this.fParameters is null)
					this.fParameters = new System.Collections.Generic.List<IPattern>();
				return this.fParameters;
			}
		}

		/// <summary>
		/// Gets whether the node has any IPattern children.
		/// </summary>
		public bool HasParameters
		{
			get
			{
				if ((this.fParameters is not null) && (this.fParameters.Count > 0))
					return true;
				return false;
			}
		}

		/// <inheritdoc/>
		protected override IEnumerator<IAstNode> GetChildrenEnumerator()
		{
			IEnumerator<IAstNode> baseEnumerator = base.GetChildrenEnumerator();
			if (baseEnumerator is not null)
				while (baseEnumerator.MoveNext())
					yield return baseEnumerator.Current;
			if (this.fName is not null)
				yield return this.fName;
			if (this.fParameters is not null)
				foreach (IAstNode childNode in this.fParameters)
					if (childNode is not null)
						yield return childNode;
			if (this.fBody is not null)
				yield return this.fBody;
		}
	}
}
