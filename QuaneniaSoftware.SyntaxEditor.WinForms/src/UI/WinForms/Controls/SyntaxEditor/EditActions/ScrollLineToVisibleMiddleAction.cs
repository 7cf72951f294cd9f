using System;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.EditActions
{
	/// <summary>
	/// Represents an action that scrolls the caret line to the center line of the visible viewport.
	/// </summary>
	public class ScrollLineToVisibleMiddleAction : EditActionBase
	{
		/// <summary>
		/// Executes the specified target.
		/// </summary>
		/// <param name="view">The <see cref="IEditorView"/> that represents the view.</param>
		public override void Execute(IEditorView view)
		{
			if (view == null)
				throw new ArgumentNullException("view");

			// Adjust the scroll state marker
			var scrollState = new TextViewScrollState(view.Selection.CaretPosition, TextViewVerticalAnchorPlacement.Center, 0, 0);

			// Perform the scroll
			view.Scroller.ScrollTo(scrollState);
		}
	}
}
