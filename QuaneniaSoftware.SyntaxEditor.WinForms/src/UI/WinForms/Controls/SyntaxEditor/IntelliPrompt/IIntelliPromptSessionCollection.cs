using QuaneniaSoftware.Text.Utility;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IntelliPrompt {

	/// <summary>
	/// Represents the collection of the open <see cref="IIntelliPromptSession"/> objects of an editor.
	/// </summary>
	[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Intelli")]
	public interface IIntelliPromptSessionCollection : IObservableCollection<IIntelliPromptSession> {

		/// <summary>
		/// Returns whether a session of the specified type is in the collection.
		/// </summary>
		/// <param name="sessionType">The session type to look for.</param>
		/// <returns><c>true</c> if a session of the type is in the collection; otherwise, <c>false</c>.</returns>
		bool Contains(IIntelliPromptSessionType sessionType);

		/// <summary>
		/// Returns the index of the first session of the specified type, or -1.
		/// </summary>
		/// <param name="sessionType">The session type to look for.</param>
		/// <returns>The index of the first session of the type, or -1.</returns>
		int IndexOf(IIntelliPromptSessionType sessionType);

		/// <summary>
		/// Gets the first session of the specified type, or <c>null</c>.
		/// </summary>
		/// <param name="sessionType">The session type to look for.</param>
		IIntelliPromptSession this[IIntelliPromptSessionType sessionType] { get; }

	}

}
