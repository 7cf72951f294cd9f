using System;
using System.Linq;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Outlining;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.EditActions
{
	/// <summary>
	/// Represents an edit action that scrolls up one line.
	/// </summary>
	public partial class ScrollUpAction : EditActionBase
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="ScrollUpAction"/> class.
		/// </summary>
		public ScrollUpAction()
			: this(true)
		{ }

		/// <summary>
		/// Initializes a new instance of the <see cref="ScrollUpAction"/> class.
		/// </summary>
		/// <param name="canKeepCaretVisible">Whether the caret is kept within the visible lines after scrolling.</param>
		public ScrollUpAction(bool canKeepCaretVisible)
		{
			CanKeepCaretVisible = canKeepCaretVisible;
		}

		/// <summary>
		/// Gets whether the caret is kept within the visible lines after scrolling.
		/// </summary>
		public bool CanKeepCaretVisible { get; private set; }

		/// <summary>
		/// Executes the specified target.
		/// </summary>
		/// <param name="view">The <see cref="IEditorView"/> that represents the view.</param>
		public override void Execute(IEditorView view)
		{
			if (view == null)
				throw new ArgumentNullException("view");

			// Scroll the first line
			view.Scroller.ScrollVerticallyByLine(-1);

			// Bail if we don't need to keep the caret visible
			if (!this.CanKeepCaretVisible)
				return;

			// Bail if there is more than one selection
			if (view.Selection.Ranges.Count != 1)
				return;

			// The last fully visible line; partly visible lines are skipped so the caret stays on
			// a whole line.
			var lastFullyVisibleLine = view.VisibleViewLines.LastOrDefault(l => (l.Visibility == TextViewLineVisibility.FullyVisible));
			if (lastFullyVisibleLine != null)
			{
				// The caret is moved only when scrolling left it below that line, including its
				// terminator.
				if (view.Selection.CaretPosition > lastFullyVisibleLine.EndPositionIncludingLineTerminator)
				{
					// The preferred horizontal location keeps the caret in the same column area
					// across moves.
					var caretX = view.Selection.GetPreferredCaretHorizontalLocations()[0];
					var caretPosition = lastFullyVisibleLine.LocationToPosition(caretX, LocationToPositionAlgorithm.BestFit);

					// The batch keeps the preferred location so repeated scrolls hold the original
					// column.
					using (view.Selection.CreateBatch(EditorViewSelectionBatchOptions.NoPreferredCaretHorizontalLocationsUpdate))
						view.Selection.SelectRange(new TextPositionRange(caretPosition), view.Selection.Mode);
				}
			}
		}
	}
}
