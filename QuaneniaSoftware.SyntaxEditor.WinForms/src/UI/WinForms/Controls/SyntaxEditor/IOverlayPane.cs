using System;
using System.Windows.Forms;
using QuaneniaSoftware.Text.Utility;
using QuaneniaSoftware.UI.WinForms.Input;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor {

	/// <summary>
	/// Represents a pane, such as the search pane, that is shown over the text area of an editor view.
	/// </summary>
	public interface IOverlayPane : IKeyedObject {

		/// <summary>
		/// Occurs when the pane is closed.
		/// </summary>
		event EventHandler Closed;

		/// <summary>
		/// Gets the command that closes the pane.
		/// </summary>
		/// <value>An <see cref="ICommand"/>.</value>
		ICommand CloseCommand { get; }

		/// <summary>
		/// Gets how many instances of the pane may be open at a time.
		/// </summary>
		/// <value>An <see cref="OverlayPaneInstanceKind"/> value.</value>
		OverlayPaneInstanceKind InstanceKind { get; }

		/// <summary>
		/// Gets the control that shows the pane.
		/// </summary>
		/// <value>A <see cref="Control"/>.</value>
		Control VisualElement { get; }

		/// <summary>
		/// Activates the pane, giving it the focus.
		/// </summary>
		void Activate();

		/// <summary>
		/// Closes the pane.
		/// </summary>
		void Close();

	}

}
