namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor {

	/// <summary>
	/// Represents the macro recording of a <see cref="SyntaxEditor"/>: while it records, the edit actions run in the editor
	/// are kept, and stopping makes them the last macro, which can be run again.
	/// </summary>
	public interface IMacroRecording {

		/// <summary>
		/// Ends the recording under way and drops what it recorded; the last macro stays.
		/// </summary>
		void Cancel();

		/// <summary>
		/// Gets the last macro that was recorded.
		/// </summary>
		/// <value>The last recorded <see cref="IMacroAction"/>; or <see langword="null"/> if none was recorded yet.</value>
		IMacroAction LastMacroAction { get; }

		/// <summary>
		/// Pauses the recording under way.
		/// </summary>
		void Pause();

		/// <summary>
		/// Starts a recording.
		/// </summary>
		void Record();

		/// <summary>
		/// Resumes a paused recording.
		/// </summary>
		void Resume();

		/// <summary>
		/// Gets the state of the recording.
		/// </summary>
		/// <value>A <see cref="MacroRecordingState"/>.</value>
		MacroRecordingState State { get; }

		/// <summary>
		/// Ends the recording under way and makes what it recorded the last macro.
		/// </summary>
		void Stop();

	}

}
