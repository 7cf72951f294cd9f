namespace QuaneniaSoftware.Text.Tagging
{
	using System;

	/// <summary>
	/// Provides data for the event raised when the tags of a range of text have changed.
	/// </summary>
	public class TagsChangedEventArgs : EventArgs
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="TagsChangedEventArgs"/> class.
		/// </summary>
		/// <param name="snapshotRange">The range of text whose tags have changed.</param>
		public TagsChangedEventArgs(TextSnapshotRange snapshotRange)
		{
			this.SnapshotRange = snapshotRange;
		}

		/// <summary>
		/// Gets the range of text whose tags have changed.
		/// </summary>
		public TextSnapshotRange SnapshotRange { get; private set; }
	}
}
