using QuaneniaSoftware.Text;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor {

	/// <summary>
	/// Represents the state of an <see cref="IEditorViewSelection"/>, captured so that the selection can be restored later.
	/// </summary>
	public interface IEditorViewSelectionState {

		/// <summary>
		/// Gets the selected ranges at the time the state was captured.
		/// </summary>
		/// <value>The <see cref="ITextPositionRangeCollection"/>.</value>
		ITextPositionRangeCollection Ranges { get; }

		/// <summary>
		/// Restores the selection to the captured state.
		/// </summary>
		void Restore();

	}

}
