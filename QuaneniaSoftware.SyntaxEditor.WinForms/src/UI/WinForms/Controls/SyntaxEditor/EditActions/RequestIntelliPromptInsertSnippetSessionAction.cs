using System;
using System.Collections.Generic;
using System.Linq;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IntelliPrompt;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.EditActions {
	/// <summary>
	/// Requests an IntelliPrompt insert snippet session.
	/// </summary>
	[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Intelli")]
	public class RequestIntelliPromptInsertSnippetSessionAction : EditActionBase {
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

			// Ensure not read-only and a language
			if (view.SyntaxEditor.Document.IsReadOnly ||
				view.SyntaxEditor.Document.Language == null)
				return false;

			// Insert-snippet and surround-with use the same test, so both are enabled or disabled
			// together for a document. It needs an editable document, a language and at least one
			// snippet provider, and a null locator result disables it.
			IEnumerable<ICodeSnippetProvider>? codeSnippetProviders = view.SyntaxEditor.GetServiceLocator().GetServices<ICodeSnippetProvider>(false, null);
			if (codeSnippetProviders != null)
				return codeSnippetProviders.Any();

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

			// Each snippet provider is offered an Expansion selection session in locator order.
			// The first one to return true wins and the rest are skipped. If none accepts, only
			// the view activation above has taken effect.
			IEnumerable<ICodeSnippetProvider>? codeSnippetProviders = view.SyntaxEditor.GetServiceLocator().GetServices<ICodeSnippetProvider>(true, null);
			if (codeSnippetProviders != null)
				foreach (ICodeSnippetProvider codeSnippetProvider in codeSnippetProviders)
					if (codeSnippetProvider.RequestSelectionSession(view, CodeSnippetTypes.Expansion))
						break;
		}
	}
}
