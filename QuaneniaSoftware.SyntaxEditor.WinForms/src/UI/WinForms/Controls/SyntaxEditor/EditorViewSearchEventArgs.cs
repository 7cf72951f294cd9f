namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;

using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Searching;

using System;

/// <summary>
/// Provides event arguments for <see cref="ITextEditor"/> search events.
/// </summary>
public class EditorViewSearchEventArgs : EventArgs {

	/// <summary>
	/// Gets the result set for the event.
	/// </summary>
	public ISearchResultSet ResultSet { get; private set; }

	/// <summary>
	/// Gets the view for the event.
	/// </summary>
	public IEditorView View { get; private set; }

	/// <summary>
	/// Initializes a new instance of the <see cref="EditorViewSearchEventArgs"/> class.
	/// </summary>
	/// <param name="view">The view for the event.</param>
	/// <param name="resultSet">The result set for the event.</param>
	public EditorViewSearchEventArgs(IEditorView view, ISearchResultSet resultSet) {
		// Both arguments are stored as given, and the private setters keep the view and result set
		// unchanged for the life of this event data.
		this.View = view;
		this.ResultSet = resultSet;
	}

}
