using System;
using System.Collections.Generic;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation {

	/// <summary>
	/// Records the edit actions that run in a <see cref="SyntaxEditor"/>, as its <see cref="SyntaxEditor.ViewActionExecuting"/>
	/// event reports them, into macros.
	/// </summary>
	public class MacroRecording : IMacroRecording {

		private List<IEditAction>	actions;
		private MacroRecordingState	state;
		private SyntaxEditor		syntaxEditor;

		/// <summary>
		/// Initializes a new instance of the <see cref="MacroRecording"/> class.
		/// </summary>
		/// <param name="syntaxEditor">The <see cref="SyntaxEditor"/> whose actions are recorded.</param>
		public MacroRecording(SyntaxEditor syntaxEditor) {
			if (syntaxEditor == null)
				throw new ArgumentNullException("syntaxEditor");

			this.syntaxEditor = syntaxEditor;
			syntaxEditor.ViewActionExecuting += this.OnSyntaxEditorViewActionExecuting;
		}

		/// <inheritdoc/>
		public void Cancel() {
			if (state != MacroRecordingState.Stopped) {
				actions = null;
				this.SetState(MacroRecordingState.Stopped);
			}
		}

		/// <inheritdoc/>
		public IMacroAction LastMacroAction { get; private set; }

		private void OnSyntaxEditorViewActionExecuting(object sender, EditActionEventArgs e) {
			if ((state == MacroRecordingState.Recording) && !e.Cancel && (e.Action != null) && e.Action.CanRecordInMacro)
				actions.Add(e.Action);
		}

		/// <inheritdoc/>
		public void Pause() {
			if (state == MacroRecordingState.Recording)
				this.SetState(MacroRecordingState.Paused);
		}

		/// <inheritdoc/>
		public void Record() {
			if (state == MacroRecordingState.Stopped) {
				actions = new List<IEditAction>();
				this.SetState(MacroRecordingState.Recording);
			}
		}

		/// <inheritdoc/>
		public void Resume() {
			if (state == MacroRecordingState.Paused)
				this.SetState(MacroRecordingState.Recording);
		}

		private void SetState(MacroRecordingState value) {
			state = value;
			syntaxEditor.SendMacroRecordingStateChanged();
		}

		/// <inheritdoc/>
		public MacroRecordingState State {
			get { return state; }
		}

		/// <inheritdoc/>
		public void Stop() {
			if (state != MacroRecordingState.Stopped) {
				// A recording in which nothing ran leaves the last macro as it was
				if (actions.Count > 0)
					this.LastMacroAction = new MacroAction(actions);
				actions = null;
				this.SetState(MacroRecordingState.Stopped);
			}
		}

	}

}
