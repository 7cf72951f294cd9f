namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IntelliPrompt {

	/// <summary>
	/// Manages the IntelliPrompt sessions that are open in a <see cref="SyntaxEditor"/>.
	/// </summary>
	[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Intelli")]
	public interface IIntelliPromptManager {

		/// <summary>
		/// Gets the collection of open sessions, in the order they were opened.
		/// </summary>
		IIntelliPromptSessionCollection Sessions { get; }

		/// <summary>
		/// Closes all open sessions, the most recently opened first.
		/// </summary>
		void CloseAllSessions();

	}

}
