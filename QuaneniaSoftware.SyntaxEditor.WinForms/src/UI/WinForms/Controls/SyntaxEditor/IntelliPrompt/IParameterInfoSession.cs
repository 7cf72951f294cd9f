using QuaneniaSoftware.UI.WinForms.Input;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IntelliPrompt {

	/// <summary>
	/// Represents a parameter info session: a tip that shows the signatures of the call being typed.
	/// </summary>
	public interface IParameterInfoSession : IIntelliPromptSession {

		/// <summary>
		/// Gets the one-based index of the selected signature, as shown in the tip.
		/// </summary>
		int DisplaySelectedIndex { get; }

		/// <summary>
		/// Gets the signatures.
		/// </summary>
		ISignatureItemCollection Items { get; }

		/// <summary>
		/// Gets or sets the selected signature, or <c>null</c>.
		/// </summary>
		ISignatureItem Selection { get; set; }

		/// <summary>
		/// Gets the command that selects the next signature.
		/// </summary>
		ICommand SelectNextCommand { get; }

		/// <summary>
		/// Gets the command that selects the previous signature.
		/// </summary>
		ICommand SelectPreviousCommand { get; }

	}

}
