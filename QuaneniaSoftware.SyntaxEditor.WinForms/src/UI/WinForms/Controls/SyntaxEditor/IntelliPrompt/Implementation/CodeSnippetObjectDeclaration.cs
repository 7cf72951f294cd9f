using System;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IntelliPrompt.Implementation
{
	/// <summary>
	/// Represents an object code snippet declaration.
	/// </summary>
	public class CodeSnippetObjectDeclaration : CodeSnippetDeclarationBase, ICodeSnippetObjectDeclaration
	{
		/// <summary>
		/// The type name is kept as plain text and is never resolved to a runtime type here.
		/// </summary>
		private string type;

		/// <summary>
		/// Gets or sets the Type.
		/// </summary>
		/// <value>The Type.</value>
		public string Type
		{
			get { return this.type; }
			set { this.type = value; }
		}
	}
}
