namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IntelliPrompt {

	/// <summary>
	/// Represents the declaration of a field in the code of a snippet.
	/// </summary>
	public interface ICodeSnippetDeclaration {

		/// <summary>
		/// Gets the text that the field starts with.
		/// </summary>
		string DefaultText { get; }

		/// <summary>
		/// Gets the function that fills the field.
		/// </summary>
		string FunctionInvocation { get; }

		/// <summary>
		/// Gets the identifier of the field.
		/// </summary>
		string Id { get; }

		/// <summary>
		/// Gets whether the user can edit the field.
		/// </summary>
		bool IsEditable { get; }

		/// <summary>
		/// Gets the tooltip of the field.
		/// </summary>
		string ToolTip { get; }

	}

}
