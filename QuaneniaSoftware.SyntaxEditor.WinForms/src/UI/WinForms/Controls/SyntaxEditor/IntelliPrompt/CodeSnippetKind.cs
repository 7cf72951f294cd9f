namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IntelliPrompt {

	/// <summary>
	/// Specifies the kind of code that a code snippet holds, which tells where it may be inserted.
	/// </summary>
	public enum CodeSnippetKind {

		/// <summary>
		/// Code that may be inserted anywhere.
		/// </summary>
		Any,

		/// <summary>
		/// Statements in the body of a member.
		/// </summary>
		MemberBody,

		/// <summary>
		/// The declaration of a member.
		/// </summary>
		MemberDeclaration,

		/// <summary>
		/// The declaration of a type.
		/// </summary>
		TypeDeclaration,

		/// <summary>
		/// A whole file.
		/// </summary>
		File,

	}

}
