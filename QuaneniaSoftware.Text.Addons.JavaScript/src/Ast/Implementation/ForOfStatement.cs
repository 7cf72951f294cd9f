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
	/// Represents a for-of statement.
	/// </summary>
	[GeneratedCode("LanguageDesigner", "22.1.0.0")]
	public class ForOfStatement : ForInStatement
	{
		
		private bool fIsAwait;
		
		/// <inheritdoc/>
		public override int Id { get => JavaScriptAstNodeId.ForOfStatement; }
		
		/// <summary>
		/// Gets or sets the Boolean.
		/// </summary>
		public bool IsAwait
		{
			get => this.fIsAwait;
			set => this.fIsAwait = value;
		}

	}
}
