using System;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.EditActions
{
	/// <summary>
	/// Represents an action that scrolls left one character.
	/// </summary>
	public class ScrollLeftAction : EditActionBase
	{
		/// <summary>
		/// Executes the specified target.
		/// </summary>
		/// <param name="view">The <see cref="IEditorView"/> that represents the view.</param>
		public override void Execute(IEditorView view)
		{
			if (view == null)
				throw new ArgumentNullException("view");

			// One default character width to the left; a negative pixel count scrolls left.
			view.Scroller.ScrollHorizontallyByPixels(-view.DefaultCharacterWidth);
		}
	}
}
