using System;
using System.ComponentModel;
using QuaneniaSoftware.Text.Utility;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IntelliPrompt {

	/// <summary>
	/// Represents an IntelliPrompt session, such as a completion list or a quick info tip, open in an editor view.
	/// </summary>
	/// <remarks>
	/// A session is a service locator: while it is open, the editor finds the services it registers before those of the language.
	/// </remarks>
	[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Intelli")]
	public interface IIntelliPromptSession : IServiceLocator {

		/// <summary>
		/// Occurs after the session has closed; <see cref="CancelEventArgs.Cancel"/> tells whether it was cancelled.
		/// </summary>
		event EventHandler<CancelEventArgs> Closed;

		/// <summary>
		/// Gets whether the session is open.
		/// </summary>
		bool IsOpen { get; }

		/// <summary>
		/// Gets the type of the session.
		/// </summary>
		IIntelliPromptSessionType SessionType { get; }

		/// <summary>
		/// Gets the view in which the session is open, or <c>null</c>.
		/// </summary>
		IEditorView View { get; }

		/// <summary>
		/// Closes the session.
		/// </summary>
		/// <param name="cancelled">Whether the session is cancelled rather than completed.</param>
		void Close(bool cancelled);

		/// <summary>
		/// Moves the session's popup to the place it belongs, after the view scrolled or resized.
		/// </summary>
		void Reposition();

	}

}
