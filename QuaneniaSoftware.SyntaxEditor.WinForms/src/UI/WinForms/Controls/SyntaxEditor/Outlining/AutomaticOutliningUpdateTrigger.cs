namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Outlining {

	/// <summary>
	/// Specifies the document event after which automatic outlining asks the language's outliner for a new outlining source.
	/// </summary>
	public enum AutomaticOutliningUpdateTrigger {

		/// <summary>
		/// The text of the document changed.
		/// </summary>
		TextChanged,

		/// <summary>
		/// The parse data of the document changed.
		/// </summary>
		ParseDataChanged,

	}

}
