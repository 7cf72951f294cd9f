using System;
using System.Collections.Generic;
using System.Linq;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IntelliPrompt;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.EditActions {
	/// <summary>
	/// Requests an IntelliPrompt auto-complete session.
	/// </summary>
	[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Intelli")]
	public class RequestIntelliPromptAutoCompleteAction : EditActionBase {
		/// <summary>
		/// Returns a value indicating whether the action can execute on the specified view.
		/// </summary>
		/// <param name="view">The <see cref="IEditorView"/> to test.</param>
		/// <returns>
		/// A value indicating whether the action can execute on the specified view.
		/// </returns>
		public override bool CanExecute(IEditorView view) {
			// Check arguments
			if (view == null)
				throw new ArgumentNullException(nameof(view));

			// Ensure not read-only
			if (view.SyntaxEditor.Document.IsReadOnly)
				return false;

			// Ensure a language
			if (view.SyntaxEditor.Document.Language == null)
				return false;

			// Providers are looked up only to see whether any exist. A null result from the
			// locator counts as none and disables the action, and Any() stops at the first
			// provider it finds.
			IEnumerable<ICompletionProvider>? completionProviders = view.SyntaxEditor.GetServiceLocator().GetServices<ICompletionProvider>(false, null);
			if (completionProviders != null)
				return completionProviders.Any();

			return false;
		}

		/// <summary>
		/// When implemented by a derived class, executes the action on the specified view.
		/// </summary>
		/// <param name="view">The <see cref="IEditorView"/> on which to execute the action.</param>
		/// <exception cref="ArgumentNullException"><paramref name="view"/> is <see langword="null"/>.</exception>
		public override void Execute(IEditorView view) {
			// Check arguments
			if (view == null)
				throw new ArgumentNullException(nameof(view));

			// Ensure a language
			if (view.SyntaxEditor.Document.Language == null)
				return;

			// Ensure activation
			view.Activate();

			// Providers are tried in the order the locator returns them. The first RequestSession
			// call that returns true ends the loop, so later providers are never asked. Passing
			// true is the only difference from the completion-session action.
			IEnumerable<ICompletionProvider>? completionProviders = view.SyntaxEditor.GetServiceLocator().GetServices<ICompletionProvider>(true, null);
			if (completionProviders != null)
				foreach (ICompletionProvider completionProvider in completionProviders)
					if (completionProvider.RequestSession(view, true))
						break;
		}
	}
}
