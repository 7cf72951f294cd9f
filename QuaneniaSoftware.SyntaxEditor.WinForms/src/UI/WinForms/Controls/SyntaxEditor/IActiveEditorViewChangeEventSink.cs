using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor {
	/// <summary>
	/// Represents an object that receives <see cref="SyntaxEditor.ActiveEditorViewChanged"/> events.
	/// </summary>
	public interface IActiveEditorViewChangeEventSink
	{
		/// <summary>
		/// Occurs when the current view on an editor instance receiving input has changed.
		/// </summary>
		/// <param name="editor">The <see cref="SyntaxEditor"/> that raised the event.</param>
		/// <param name="e">A <see cref="EditorViewChangedEventArgs"/> object that contains the event data.</param>
		void NotifyActiveEditorViewChanged(SyntaxEditor editor, EditorViewChangedEventArgs e);
	}}
