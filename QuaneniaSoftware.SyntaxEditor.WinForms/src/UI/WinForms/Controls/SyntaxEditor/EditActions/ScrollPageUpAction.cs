using System;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.EditActions
{
	/// <summary>
	/// Represents an edit action that scrolls up one page.
	/// </summary>
	public class ScrollPageUpAction : EditActionBase
	{
		/// <summary>
		/// Executes the specified view.
		/// </summary>
		/// <param name="view">The <see cref="IEditorView"/> that represents the view.</param>
		public override void Execute(IEditorView view)
		{
			if (view == null)
				throw new ArgumentNullException("view");

			// The negative page count scrolls up by the fully visible line count.
			view.Scroller.ScrollVerticallyByLine(-view.VisibleViewLines.FullyVisibleCount);
		}
	}
}
