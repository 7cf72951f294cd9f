namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IntelliPrompt {

	/// <summary>
	/// Represents a quick info session: a tip that shows information about the text at a location.
	/// </summary>
	public interface IQuickInfoSession : IIntelliPromptSession {

		/// <summary>
		/// Gets or sets the content shown in the tip: a control, or text.
		/// </summary>
		object Content { get; set; }

		/// <summary>
		/// Gets or sets the context from which the provider made the content; equal contexts show the same tip.
		/// </summary>
		object Context { get; set; }

	}

}
