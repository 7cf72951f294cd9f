using System;

namespace QuaneniaSoftware.Text
{
	/// <summary>
	/// Provides data for an event about a range of a snapshot.
	/// </summary>
	public class TextSnapshotRangeEventArgs : EventArgs
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="TextSnapshotRangeEventArgs"/> class.
		/// </summary>
		/// <param name="snapshotRange">The range.</param>
		public TextSnapshotRangeEventArgs(TextSnapshotRange snapshotRange)
		{
			this.SnapshotRange = snapshotRange;
		}

		/// <summary>
		/// Gets the range.
		/// </summary>
		public TextSnapshotRange SnapshotRange { get; private set; }
	}
}
