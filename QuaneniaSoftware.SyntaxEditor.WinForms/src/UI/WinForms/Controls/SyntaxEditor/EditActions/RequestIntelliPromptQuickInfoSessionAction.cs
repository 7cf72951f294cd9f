using System;
using System.Collections.Generic;
using System.Linq;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IntelliPrompt;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.EditActions {
	/// <summary>
	/// Requests an IntelliPrompt quick info session.
	/// </summary>
	[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Intelli")]
	public class RequestIntelliPromptQuickInfoSessionAction : EditActionBase {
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

			// As with parameter info, quick info is offered on read-only documents. It needs only
			// a language and at least one provider, and a null list counts as none.
			IEnumerable<IQuickInfoProvider>? quickInfoProviders = view.SyntaxEditor.GetServiceLocator().GetServices<IQuickInfoProvider>(false, null);
			if (quickInfoProviders == null)
				return false;

			return quickInfoProviders.Any();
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

			IEnumerable<IQuickInfoProvider>? quickInfoProviders = view.SyntaxEditor.GetServiceLocator().GetServices<IQuickInfoProvider>(true, null);
			// The loop stops at the first provider that both yields a context and accepts the
			// session. Providers that return no context are passed over.
			if (quickInfoProviders != null) {
				foreach (IQuickInfoProvider quickInfoProvider in quickInfoProviders) {
					// Each provider works out its own context for the same offset. That offset is
					// TargetOffset when it is set, otherwise the selection's EndOffset, so with
					// TargetOffset null and EndOffset 25, offset 25 is used. A null context skips
					// that provider without asking it for a session.
					object? context = quickInfoProvider.GetContext(view, TargetOffset ?? view.Selection.EndOffset);
					if (context != null)
						if (quickInfoProvider.RequestSession(view, context, false))
							break;
				}
			}
		}

		/// <summary>
		/// Gets or sets the target offset to display quick info for.  If <see langword="null"/>,
		/// quick info for the current selection end offset in the view is displayed.
		/// </summary>
		/// <value>The target offset.</value>
		public int? TargetOffset {get; set;}
	}
}
