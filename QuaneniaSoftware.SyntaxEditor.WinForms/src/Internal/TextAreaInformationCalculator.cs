using System;
using System.Collections.Generic;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;

namespace QuaneniaSoftware.Internal
{
	/// <summary>
	/// Keeps the width of the widest line that the text area has laid out, which the horizontal scroll bar spans.
	/// </summary>
	internal class TextAreaInformationCalculator
	{
		private int maxWidth;

		/// <summary>
		/// Gets the width of the widest line laid out since the last <see cref="Clear"/>.
		/// </summary>
		public int MaxWidth => maxWidth;

		/// <summary>
		/// Forgets the widths.
		/// </summary>
		public void Clear()
		{
			maxWidth = 0;
		}

		/// <summary>
		/// Called when the snapshot changed; the widths are kept until the changed lines are laid out again.
		/// </summary>
		/// <param name="oldSnapshot">The snapshot before the change.</param>
		/// <param name="newSnapshot">The snapshot after the change.</param>
		public void OnSnapshotChanged(ITextSnapshot oldSnapshot, ITextSnapshot newSnapshot)
		{
		}

		/// <summary>
		/// Takes the widths of lines that were laid out.
		/// </summary>
		/// <param name="viewLines">The lines.</param>
		public void Update(IEnumerable<ITextViewLine> viewLines)
		{
			foreach (ITextViewLine viewLine in viewLines)
				maxWidth = Math.Max(maxWidth, viewLine.Size.Width);
		}
	}
}
