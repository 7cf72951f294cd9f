namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IntelliPrompt {

	/// <summary>
	/// Provides quick info sessions for the text under the mouse or at an offset.
	/// </summary>
	public interface IQuickInfoProvider {

		/// <summary>
		/// Returns the context of a quick info tip at the location of a hit test, or <c>null</c>.
		/// </summary>
		/// <param name="hitTestResult">The result of a hit test at the mouse.</param>
		/// <returns>The context, or <c>null</c>.</returns>
		object GetContext(IHitTestResult hitTestResult);

		/// <summary>
		/// Returns the context of a quick info tip at the specified offset, or <c>null</c>.
		/// </summary>
		/// <param name="view">The view.</param>
		/// <param name="offset">The offset in the view's snapshot.</param>
		/// <returns>The context, or <c>null</c>.</returns>
		object GetContext(IEditorView view, int offset);

		/// <summary>
		/// Requests a quick info session for the specified context.
		/// </summary>
		/// <param name="view">The view that owns the requested session.</param>
		/// <param name="context">A context returned by <c>GetContext</c>.</param>
		/// <param name="canTrackMouse">Whether the session closes when the mouse leaves its text.</param>
		/// <returns><c>true</c> if a session was opened; otherwise, <c>false</c>.</returns>
		bool RequestSession(IEditorView view, object context, bool canTrackMouse);

	}

}
