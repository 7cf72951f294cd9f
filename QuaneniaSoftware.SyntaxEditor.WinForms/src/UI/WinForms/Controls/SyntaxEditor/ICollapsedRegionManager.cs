using QuaneniaSoftware.Text;
using System;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor {
	/// <summary>
	/// Represents a manager of collapsed regions.
	/// </summary>
	public interface ICollapsedRegionManager
	{
		/// <summary>
		/// Gets the visible collapsed range containing a given snapshot offset.
		/// </summary>
		/// <param name="snapshotOffset">The <see cref="TextSnapshotOffset"/> to look for.</param>
		/// <returns>The <see cref="TextSnapshotRange"/> containing the offset if it is within a collapsed region; otherwise, <see cref="TextSnapshotRange.Empty"/>.</returns>
		TextSnapshotRange GetCollapsedRange(TextSnapshotOffset snapshotOffset);

		/// <summary>
		/// Gets the visible collapsed ranges intersecting a given snapshot range.
		/// </summary>
		/// <param name="snapshotRange">The <see cref="TextSnapshotRange"/> to look for.</param>
		/// <returns>The <see cref="NormalizedTextSnapshotRangeCollection"/> containing the intersecting ranges.</returns>
		NormalizedTextSnapshotRangeCollection GetCollapsedRanges(TextSnapshotRange snapshotRange);

		/// <summary>
		/// Gets the visible offset corresponding to a given snapshot offset.
		/// </summary>
		/// <param name="snapshotOffset">The <see cref="TextSnapshotOffset"/> to look for.</param>
		/// <param name="hasFarAffinity">A value indicating whether the returned offset should have far affinity.</param>
		/// <returns>An <see cref="int"/> representing the offset.</returns>
		int GetVisibleOffset(TextSnapshotOffset snapshotOffset, bool hasFarAffinity);

		/// <summary>
		/// Occurs when the regions in a range have been changed asynchronously (e.g., a timer has completed).
		/// </summary>
		event EventHandler<TextSnapshotRangeEventArgs> RegionsChanged;
	}
}
