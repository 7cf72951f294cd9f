using System;
using System.Linq;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Outlining;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.EditActions
{
	/// <summary>
	/// Represents an edit action that scrolls down one line.
	/// </summary>
	public partial class ScrollDownAction : EditActionBase
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="ScrollDownAction"/> class.
		/// </summary>
		public ScrollDownAction()
			: this(true)
		{ }

		/// <summary>
		/// Initializes a new instance of the <see cref="ScrollDownAction"/> class.
		/// </summary>
		/// <param name="canKeepCaretVisible">Whether the caret is kept within the visible lines after scrolling.</param>
		public ScrollDownAction(bool canKeepCaretVisible)
		{
			CanKeepCaretVisible = canKeepCaretVisible;
		}

		/// <summary>
		/// Gets whether the caret is kept within the visible lines after scrolling.
		/// </summary>
		public bool CanKeepCaretVisible { get; private set; }

		/// <summary>
		/// Executes the specified view.
		/// </summary>
		/// <param name="view">The <see cref="IEditorView"/> that represents the view.</param>
		public override void Execute(IEditorView view)
		{
			// The scroll happens first, so the visible lines read below already reflect the new
			// position.
			if (view == null)
				throw new ArgumentNullException("view");

			// Scroll the first line
			view.Scroller.ScrollVerticallyByLine(1);

			// Bail if we don't need to keep the caret visible
			if (!this.CanKeepCaretVisible)
				return;

			// Bail if there is more than one selection
			if (view.Selection.Ranges.Count != 1)
				return;

			// The first fully visible line; partly visible lines are skipped so the caret never
			// lands on a clipped line.
			var lastFullyVisibleLine = view.VisibleViewLines.FirstOrDefault(l => (l.Visibility == TextViewLineVisibility.FullyVisible));
			if (lastFullyVisibleLine != null)
			{
				// The caret is moved only when scrolling left it above that line.
				if (view.Selection.CaretPosition < lastFullyVisibleLine.StartPosition)
				{
					// The preferred horizontal location keeps the caret in the same column area as
					// it moves line to line.
					var caretX = view.Selection.GetPreferredCaretHorizontalLocations()[0];
					var caretPosition = lastFullyVisibleLine.LocationToPosition(caretX, LocationToPositionAlgorithm.BestFit);

					// The batch stops the preferred location from being reset, so repeated scrolls
					// keep the original column.
					using (view.Selection.CreateBatch(EditorViewSelectionBatchOptions.NoPreferredCaretHorizontalLocationsUpdate))
						view.Selection.SelectRange(new TextPositionRange(caretPosition), view.Selection.Mode);
				}
			}
		}
	}
}
