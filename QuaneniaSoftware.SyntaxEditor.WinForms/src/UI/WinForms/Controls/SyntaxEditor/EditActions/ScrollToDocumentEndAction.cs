using System;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.EditActions
{
	/// <summary>
	/// Represents an action that scrolls the view to the document end.
	/// </summary>
	public class ScrollToDocumentEndAction : EditActionBase
	{
		/// <summary>
		/// Executes the specified view.
		/// </summary>
		/// <param name="view">The <see cref="IEditorView"/> that represents the view.</param>
		public override void Execute(IEditorView view)
		{
			if (view == null)
				throw new ArgumentNullException("view");

			// The snapshot length as offset is the position just past the last character.
			var position = view.CurrentSnapshot.OffsetToPosition(view.CurrentSnapshot.Length);
			// Only the view scrolls here; the caret is not moved.
			view.Scroller.ScrollIntoView(position, false);
		}
	}
}
