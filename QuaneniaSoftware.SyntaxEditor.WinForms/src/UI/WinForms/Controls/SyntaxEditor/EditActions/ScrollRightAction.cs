using System;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.EditActions
{
	/// <summary>
	/// Represents an edit action that scrolls right one character.
	/// </summary>
	public class ScrollRightAction : EditActionBase
	{
		/// <summary>
		/// Executes the specified view.
		/// </summary>
		/// <param name="view">The <see cref="IEditorView"/> that represents the view.</param>
		public override void Execute(IEditorView view)
		{
			if (view == null)
				throw new ArgumentNullException("view");

			// One default character width per step, so the distance depends on the font.
			view.Scroller.ScrollHorizontallyByPixels(view.DefaultCharacterWidth);
		}
	}
}
