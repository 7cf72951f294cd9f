using QuaneniaSoftware.Text.Utility;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IntelliPrompt {

	/// <summary>
	/// Represents a type of IntelliPrompt session.
	/// </summary>
	[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Intelli")]
	public interface IIntelliPromptSessionType : IKeyedObject {

		/// <summary>
		/// Gets whether several sessions of the type may be open at once; when not, opening one closes the others.
		/// </summary>
		bool AreMultipleSessionsAllowed { get; }

	}

}
