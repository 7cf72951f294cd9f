namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IntelliPrompt.Implementation
{
	/// <summary>
	/// Represents a literal code snippet declaration.
	/// </summary>
	public class CodeSnippetLiteralDeclaration : CodeSnippetDeclarationBase, ICodeSnippetLiteralDeclaration
	{
	}
}
