using System;

namespace QuaneniaSoftware.Text
{
	/// <summary>
	/// Provides data for the event raised after the text of a document changed.
	/// </summary>
	public class TextSnapshotChangedEventArgs : EventArgs
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="TextSnapshotChangedEventArgs"/> class.
		/// </summary>
		/// <param name="oldSnapshot">The snapshot before the change.</param>
		/// <param name="newSnapshot">The snapshot after the change.</param>
		/// <param name="textChange">The change.</param>
		public TextSnapshotChangedEventArgs(ITextSnapshot oldSnapshot, ITextSnapshot newSnapshot, ITextChange textChange)
		{
			this.OldSnapshot = oldSnapshot;
			this.NewSnapshot = newSnapshot;
			this.TextChange = textChange;
		}

		/// <summary>
		/// Gets the snapshot after the change.
		/// </summary>
		public ITextSnapshot NewSnapshot { get; private set; }

		/// <summary>
		/// Gets the snapshot before the change.
		/// </summary>
		public ITextSnapshot OldSnapshot { get; private set; }

		/// <summary>
		/// Gets the change.
		/// </summary>
		public ITextChange TextChange { get; private set; }
	}
}
