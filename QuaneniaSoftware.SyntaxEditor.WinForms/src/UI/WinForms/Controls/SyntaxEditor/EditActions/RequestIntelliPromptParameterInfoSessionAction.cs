using System;
using System.Collections.Generic;
using System.Linq;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IntelliPrompt;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.EditActions {
	/// <summary>
	/// Requests an IntelliPrompt parameter info session.
	/// </summary>
	[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Intelli")]
	public class RequestIntelliPromptParameterInfoSessionAction : EditActionBase {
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

			// Ensure a language
			if (view.SyntaxEditor.Document.Language == null)
				return false;

			// There is no read-only check here, so parameter info stays available on read-only
			// documents. A null provider list disables the action just as an empty one does.
			IEnumerable<IParameterInfoProvider>? parameterInfoProviders = view.SyntaxEditor.GetServiceLocator().GetServices<IParameterInfoProvider>(false, null);
			if (parameterInfoProviders == null)
				return false;

			return parameterInfoProviders.Any();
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

			// Providers are tried in locator order until one RequestSession call returns true. If
			// none returns true, nothing is opened, but the view has still been activated.
			IEnumerable<IParameterInfoProvider>? parameterInfoProviders = view.SyntaxEditor.GetServiceLocator().GetServices<IParameterInfoProvider>(true, null);
			if (parameterInfoProviders != null)
				foreach (IParameterInfoProvider parameterInfoProvider in parameterInfoProviders)
					if (parameterInfoProvider.RequestSession(view))
						break;
		}
	}
}
