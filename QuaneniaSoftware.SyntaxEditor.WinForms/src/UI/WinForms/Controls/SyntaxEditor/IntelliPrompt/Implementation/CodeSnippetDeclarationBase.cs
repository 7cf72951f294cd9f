namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IntelliPrompt.Implementation {
	/// <summary>
	/// Contains code snippet declaration information.
	/// </summary>
	public abstract class CodeSnippetDeclarationBase : ICodeSnippetDeclaration {
		/// <summary>
		/// Initializes a new instance of the <see cref="CodeSnippetDeclarationBase"/> class.
		/// </summary>
		protected CodeSnippetDeclarationBase() {
			// Declarations start out editable; a derived class or caller has to clear this
			// explicitly to lock a field.
			IsEditable = true;
		}

		/// <summary>
		/// Gets or sets the default text.
		/// </summary>
		public string DefaultText { get; set; }

		/// <summary>
		/// Gets or sets the function invocation.
		/// </summary>
		public string FunctionInvocation { get; set; }

		/// <summary>
		/// Gets or sets the ID.
		/// </summary>
		public string Id { get; set; }

		/// <summary>
		/// Gets or sets whether the current text can be edited by the user.
		/// </summary>
		public bool IsEditable { get; set; }

		/// <summary>
		/// Gets or sets the tooltip text.
		/// </summary>
		public string ToolTip { get; set; }
	}

}
