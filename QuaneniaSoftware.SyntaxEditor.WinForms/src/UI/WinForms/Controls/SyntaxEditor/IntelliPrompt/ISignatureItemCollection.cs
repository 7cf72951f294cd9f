using QuaneniaSoftware.Text.Utility;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IntelliPrompt {

	/// <summary>
	/// Represents the signatures of a parameter info session.
	/// </summary>
	public interface ISignatureItemCollection : IObservableCollection<ISignatureItem> {
	}

}
