using System;

namespace QuaneniaSoftware.Text
{
	/// <summary>
	/// Provides data for the event raised before the text of a document changes; a handler may cancel the change.
	/// </summary>
	public class TextSnapshotChangingEventArgs : TextSnapshotChangedEventArgs
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="TextSnapshotChangingEventArgs"/> class.
		/// </summary>
		/// <param name="oldSnapshot">The snapshot before the change.</param>
		/// <param name="textChange">The change.</param>
		public TextSnapshotChangingEventArgs(ITextSnapshot oldSnapshot, ITextChange textChange) : base(oldSnapshot, null, textChange)
		{
		}

		/// <summary>
		/// Gets or sets whether the change is cancelled.
		/// </summary>
		public bool Cancel { get; set; }
	}
}
