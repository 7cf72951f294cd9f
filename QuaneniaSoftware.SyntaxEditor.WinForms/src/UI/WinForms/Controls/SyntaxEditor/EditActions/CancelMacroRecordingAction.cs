using System;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.EditActions {
	/// <summary>
	/// Cancels recording a macro.
	/// </summary>
	public class CancelMacroRecordingAction : EditActionBase {
		/// <summary>
		/// Returns a value indicating whether the action can execute on the specified view.
		/// </summary>
		/// <param name="view">The <see cref="IEditorView"/> to test.</param>
		/// <returns>
		/// A value indicating whether the action can execute on the specified view.
		/// </returns>
		public override bool CanExecute(IEditorView view) {
			// Verify arguments
			if (view == null)
				throw new ArgumentNullException(nameof(view));

			// Cancel is offered only while recording or paused. Every other state falls to the
			// discard arm and disables the action.
			MacroRecordingState state = view.SyntaxEditor.MacroRecording.State;
			return state switch {
				MacroRecordingState.Recording => true,
				MacroRecordingState.Paused => true,
				_ => false,
			};
		}

		/// <summary>
		/// Gets a value indicating whether the action can be recorded in a macro.
		/// </summary>
		/// <value><see langword="true"/> if the action can be recorded; otherwise, <see langword="false"/>.</value>
		public override bool CanRecordInMacro => false;

		/// <summary>
		/// When implemented by a derived class, executes the action on the specified view.
		/// </summary>
		/// <param name="view">The <see cref="IEditorView"/> on which to execute the action.</param>
		public override void Execute(IEditorView view) {
			// Verify arguments
			if (view == null)
				throw new ArgumentNullException(nameof(view));

			// This action reports CanRecordInMacro as false, so it asks not to be captured in the
			// recording it cancels.
			view.SyntaxEditor.MacroRecording.Cancel();
		}
	}
}
