using System;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.EditActions
{
	/// <summary>
	/// Represents an edit action that scrolls down one page.
	/// </summary>
	public class ScrollPageDownAction : EditActionBase
	{
		/// <summary>
		/// Executes the specified view.
		/// </summary>
		/// <param name="view">The <see cref="IEditorView"/> that represents the view.</param>
		public override void Execute(IEditorView view)
		{
			if (view == null)
				throw new ArgumentNullException("view");

			// A page equals the fully visible line count, e.g. 30 lines shown with 29 fully
			// visible scrolls 29 lines.
			view.Scroller.ScrollVerticallyByLine(view.VisibleViewLines.FullyVisibleCount);
		}
	}
}
