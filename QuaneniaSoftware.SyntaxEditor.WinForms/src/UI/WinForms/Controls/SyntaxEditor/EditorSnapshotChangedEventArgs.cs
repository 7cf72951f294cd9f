using QuaneniaSoftware.Text;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor {

	/// <summary>
	/// Provides data for the events that report a change of an editor document's text snapshot.
	/// </summary>
	public class EditorSnapshotChangedEventArgs : TextSnapshotChangedEventArgs {

		/// <summary>
		/// Initializes a new instance of the <see cref="EditorSnapshotChangedEventArgs"/> class.
		/// </summary>
		/// <param name="oldSnapshot">The snapshot before the change.</param>
		/// <param name="newSnapshot">The snapshot after the change.</param>
		/// <param name="textChange">The <see cref="ITextChange"/> that made the change.</param>
		public EditorSnapshotChangedEventArgs(ITextSnapshot oldSnapshot, ITextSnapshot newSnapshot, ITextChange textChange) : base(oldSnapshot, newSnapshot, textChange) {
		}

		/// <summary>
		/// Gets the range of the new snapshot that the change touched: from the start of its first operation to the end of the
		/// text its last one inserted.
		/// </summary>
		/// <value>The changed <see cref="TextSnapshotRange"/>; or <see cref="TextSnapshotRange.Deleted"/> if there is no change.</value>
		public TextSnapshotRange ChangedSnapshotRange {
			get {
				ITextChange change = this.TextChange;
				if ((change == null) || (this.NewSnapshot == null) || (change.Operations.Count == 0))
					return TextSnapshotRange.Deleted;
				int start = int.MaxValue, end = 0;
				foreach (ITextChangeOperation operation in change.Operations) {
					start = System.Math.Min(start, operation.StartOffset);
					end = System.Math.Max(end, operation.InsertionEndOffset);
				}
				end = System.Math.Min(end, this.NewSnapshot.Length);
				return new TextSnapshotRange(this.NewSnapshot, System.Math.Min(start, end), end);
			}
		}

		/// <summary>
		/// Gets or sets whether an event sink has handled the change, so that later sinks skip it.
		/// </summary>
		/// <value><c>true</c> if the change has been handled; otherwise, <c>false</c>.</value>
		public bool Handled { get; set; }

		/// <summary>
		/// Gets the text that was typed, when the change is typing at one place.
		/// </summary>
		/// <value>The typed text; or <c>null</c> if the change is no typing (an undo or redo of typing is none) or was made at several places.</value>
		public string TypedText {
			get {
				ITextChange change = this.TextChange;
				if ((change == null) || (change.Type != TextChangeTypes.Typing) || (change.Operations.Count != 1) || change.IsUndo || change.IsRedo)
					return null;
				return change.Operations[0].InsertedText;
			}
		}

	}

}
