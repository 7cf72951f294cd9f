namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IntelliPrompt {

	/// <summary>
	/// Represents the declaration of a field in the code of a snippet that holds an object of a type.
	/// </summary>
	public interface ICodeSnippetObjectDeclaration : ICodeSnippetDeclaration {

		/// <summary>
		/// Gets the name of the type of the object.
		/// </summary>
		string Type { get; }

	}

}
