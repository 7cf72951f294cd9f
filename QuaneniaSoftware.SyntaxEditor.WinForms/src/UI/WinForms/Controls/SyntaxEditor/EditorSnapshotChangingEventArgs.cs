using QuaneniaSoftware.Text;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor {

	/// <summary>
	/// Provides data for the events that report a pending change of an editor document's text snapshot.
	/// </summary>
	public class EditorSnapshotChangingEventArgs : EditorSnapshotChangedEventArgs {

		/// <summary>
		/// Initializes a new instance of the <see cref="EditorSnapshotChangingEventArgs"/> class.
		/// </summary>
		/// <param name="oldSnapshot">The snapshot before the change.</param>
		/// <param name="newSnapshot">The snapshot that the change would make.</param>
		/// <param name="textChange">The pending <see cref="ITextChange"/>.</param>
		public EditorSnapshotChangingEventArgs(ITextSnapshot oldSnapshot, ITextSnapshot newSnapshot, ITextChange textChange) : base(oldSnapshot, newSnapshot, textChange) {
		}

		/// <summary>
		/// Gets or sets whether the change is cancelled.
		/// </summary>
		/// <value><c>true</c> to cancel the change; otherwise, <c>false</c>.</value>
		public bool Cancel { get; set; }

	}

}
