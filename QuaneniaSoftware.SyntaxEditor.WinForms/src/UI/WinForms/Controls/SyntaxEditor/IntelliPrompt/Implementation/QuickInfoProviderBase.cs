using System;
using System.Collections.Generic;
using System.Linq;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IntelliPrompt.Implementation {

	/// <summary>
	/// The base class of quick info providers: a context is found for the text under the mouse or at an offset, and a
	/// session is opened for it unless the tip of an equal context is already shown.
	/// </summary>
	public abstract class QuickInfoProviderBase : IQuickInfoProvider {

		/// <summary>
		/// Gets the types of the contexts that the provider makes.
		/// </summary>
		protected abstract IEnumerable<Type> ContextTypes { get; }

		/// <summary>
		/// Returns the context of a quick info tip at the location of a hit test; by default, that of the character under
		/// the mouse.
		/// </summary>
		/// <param name="hitTestResult">The result of a hit test at the mouse.</param>
		/// <returns>The context, or <c>null</c>.</returns>
		public virtual object GetContext(IHitTestResult hitTestResult) {
			if (hitTestResult == null)
				throw new ArgumentNullException(nameof(hitTestResult));

			if ((hitTestResult.Type == HitTestResultType.ViewTextAreaOverCharacter) && (hitTestResult.View != null))
				return this.GetContext(hitTestResult.View, hitTestResult.Offset);
			return null;
		}

		/// <summary>
		/// Returns the context of a quick info tip at the specified offset, or <c>null</c>.
		/// </summary>
		/// <param name="view">The view.</param>
		/// <param name="offset">The offset in the view's snapshot.</param>
		/// <returns>The context, or <c>null</c>.</returns>
		public abstract object GetContext(IEditorView view, int offset);

		/// <summary>
		/// Opens a quick info session for the specified context.
		/// </summary>
		/// <param name="view">The view that owns the requested session.</param>
		/// <param name="context">A context returned by <c>GetContext</c>.</param>
		/// <returns><c>true</c> if a session was opened; otherwise, <c>false</c>.</returns>
		protected abstract bool RequestSession(IEditorView view, object context);

		/// <summary>
		/// Requests a quick info session for the specified context; the tip of an equal context that is already shown stays.
		/// </summary>
		/// <param name="view">The view that owns the requested session.</param>
		/// <param name="context">A context returned by <c>GetContext</c>.</param>
		/// <param name="canTrackMouse">Whether the session closes when the mouse leaves its text.</param>
		/// <returns><c>true</c> if a session is open for the context; otherwise, <c>false</c>.</returns>
		public bool RequestSession(IEditorView view, object context, bool canTrackMouse) {
			if ((view == null) || (context == null) || !this.ContextTypes.Contains(context.GetType()))
				return false;

			var sessions = view.SyntaxEditor.IntelliPrompt.Sessions;
			if ((sessions[IntelliPromptSessionTypes.QuickInfo] is QuickInfoSession openSession) && object.Equals(openSession.Context, context))
				return true;
			if (!this.RequestSession(view, context))
				return false;

			if (sessions[IntelliPromptSessionTypes.QuickInfo] is QuickInfoSession session)
				session.CanTrackMouse = canTrackMouse;
			return true;
		}

	}

}
