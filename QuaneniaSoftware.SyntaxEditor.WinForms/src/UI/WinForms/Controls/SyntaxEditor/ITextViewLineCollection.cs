using System.Collections.Generic;
using QuaneniaSoftware.Text;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor {

	/// <summary>
	/// Represents the view lines that a text view shows, top to bottom.
	/// </summary>
	public interface ITextViewLineCollection : IList<ITextViewLine> {

		/// <summary>
		/// Gets the first position that is visible in the view.
		/// </summary>
		/// <value>A <see cref="TextPosition"/>.</value>
		TextPosition FirstVisiblePosition { get; }

		/// <summary>
		/// Gets the number of lines that are fully visible, at least one.
		/// </summary>
		/// <value>The number of fully visible lines.</value>
		int FullyVisibleCount { get; }

		/// <summary>
		/// Gets the width of the widest line.
		/// </summary>
		/// <value>The width of the widest line in pixels.</value>
		int MaxWidth { get; }

		/// <summary>
		/// Gets the snapshot range from the start of the first line to the end of the last line.
		/// </summary>
		/// <value>A <see cref="TextSnapshotRange"/>.</value>
		TextSnapshotRange SnapshotRange { get; }

	}

}
