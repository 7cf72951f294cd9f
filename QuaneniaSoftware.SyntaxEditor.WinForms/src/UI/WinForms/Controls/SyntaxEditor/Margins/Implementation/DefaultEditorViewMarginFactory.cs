using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Margins.Implementation {
	/// <summary>
	/// Represents a factory that creates a default collection of <see cref="SyntaxEditor"/> view <see cref="IEditorViewMargin"/> objects.
	/// </summary>
	public class DefaultEditorViewMarginFactory : IEditorViewMarginFactory {
		/// <summary>
		/// Creates the collection of view <see cref="IEditorViewMargin"/> objects.
		/// </summary>
		/// <param name="view">The view for which the margins are being created.</param>
		/// <returns>
		/// A collection of view <see cref="IEditorViewMargin"/> objects.
		/// </returns>
		public virtual IEditorViewMarginCollection CreateMargins(IEditorView view) {
			EditorViewMarginCollection margins = new EditorViewMarginCollection();

			// Margins are listed in this order in the returned collection. Each call makes new
			// instances bound to the given view, and the method is virtual so derived factories
			// can change the set.
			margins.Add(new EditorSelectionMargin(view));
			margins.Add(new EditorLineNumberMargin(view));
			margins.Add(new EditorIndicatorMargin(view));
			margins.Add(new EditorOutliningMargin(view));
			margins.Add(new EditorRulerMargin(view));
			margins.Add(new EditorWordWrapGlyphMargin(view));

			return margins;
		}
	}
}
