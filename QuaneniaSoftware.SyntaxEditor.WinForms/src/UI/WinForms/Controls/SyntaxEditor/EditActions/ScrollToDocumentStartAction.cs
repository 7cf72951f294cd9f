using System;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.EditActions
{
	/// <summary>
	/// Represents an action that scrolls the view to the document start.
	/// </summary>
	public class ScrollToDocumentStartAction : EditActionBase
	{
		/// <summary>
		/// Executes the specified view.
		/// </summary>
		/// <param name="view">The <see cref="IEditorView"/> that represents the view.</param>
		public override void Execute(IEditorView view)
		{
			if (view == null)
				throw new ArgumentNullException("view");

			// Scrolls to the very start without moving the caret.
			view.Scroller.ScrollIntoView(TextPosition.Zero, false);
		}
	}
}
