namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IntelliPrompt {

	/// <summary>
	/// Represents the declaration of a literal field in the code of a snippet.
	/// </summary>
	public interface ICodeSnippetLiteralDeclaration : ICodeSnippetDeclaration {


	}

}
