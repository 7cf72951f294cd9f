namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IntelliPrompt.Implementation {
	/// <summary>
	/// Represents a reference to an inferred assembly.
	/// </summary>
	public class CodeSnippetAssemblyReference : ICodeSnippetAssemblyReference {
		
		/// <summary>
		/// Gets or sets the assembly.
		/// </summary>
		public string Assembly { get; set; }

		/// <summary>
		/// Gets or sets the path to the assembly file.
		/// </summary>
		public string Url { get; set; }

	}

}
