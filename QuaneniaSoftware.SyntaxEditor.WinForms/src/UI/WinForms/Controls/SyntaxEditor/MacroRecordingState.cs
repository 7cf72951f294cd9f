namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor {

	/// <summary>
	/// Specifies the state of a macro recording.
	/// </summary>
	public enum MacroRecordingState {

		/// <summary>
		/// No macro is being recorded.
		/// </summary>
		Stopped,

		/// <summary>
		/// The actions run in the editor are recorded.
		/// </summary>
		Recording,

		/// <summary>
		/// A recording is under way, but the actions run now are not recorded.
		/// </summary>
		Paused,

	}

}
