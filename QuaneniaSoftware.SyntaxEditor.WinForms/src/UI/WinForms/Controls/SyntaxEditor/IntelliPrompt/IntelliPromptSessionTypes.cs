using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IntelliPrompt.Implementation;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IntelliPrompt {

	/// <summary>
	/// Holds the types of the IntelliPrompt sessions of the editor; opening a session closes the other open one of its type.
	/// </summary>
	[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Intelli")]
	public static class IntelliPromptSessionTypes {

		/// <summary>
		/// The type of a code snippet selection session.
		/// </summary>
		public static readonly IIntelliPromptSessionType CodeSnippetSelection = new IntelliPromptSessionType("CodeSnippetSelection");

		/// <summary>
		/// The type of a code snippet template session, whose fields are filled in.
		/// </summary>
		public static readonly IIntelliPromptSessionType CodeSnippetTemplate = new IntelliPromptSessionType("CodeSnippetTemplate");

		/// <summary>
		/// The type of a completion session.
		/// </summary>
		public static readonly IIntelliPromptSessionType Completion = new IntelliPromptSessionType("Completion");

		/// <summary>
		/// The type of a parameter info session.
		/// </summary>
		public static readonly IIntelliPromptSessionType ParameterInfo = new IntelliPromptSessionType("ParameterInfo");

		/// <summary>
		/// The type of a quick info session.
		/// </summary>
		public static readonly IIntelliPromptSessionType QuickInfo = new IntelliPromptSessionType("QuickInfo");

	}

}
