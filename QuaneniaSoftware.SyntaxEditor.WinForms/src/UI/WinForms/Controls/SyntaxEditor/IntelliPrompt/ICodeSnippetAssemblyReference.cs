namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IntelliPrompt {

	/// <summary>
	/// Represents an assembly that the code of a snippet needs referenced.
	/// </summary>
	public interface ICodeSnippetAssemblyReference {

		/// <summary>
		/// Gets the name of the assembly.
		/// </summary>
		string Assembly { get; }

		/// <summary>
		/// Gets the URL of the assembly.
		/// </summary>
		string Url { get; }

	}

}
