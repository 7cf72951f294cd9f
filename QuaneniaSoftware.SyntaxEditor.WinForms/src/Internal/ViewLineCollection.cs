using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Linq;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;

namespace QuaneniaSoftware.Internal
{
	/// <summary>
	/// Holds the view lines that a layout of a text view made visible, top to bottom.
	/// </summary>
	internal class ViewLineCollection : Collection<ITextViewLine>, ITextViewLineCollection
	{
		private readonly Size textAreaSize;
		private readonly int defaultLineHeight;

		/// <summary>
		/// Initializes a new instance of the <see cref="ViewLineCollection"/> class with no lines, for a view not laid out yet.
		/// </summary>
		public ViewLineCollection()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ViewLineCollection"/> class.
		/// </summary>
		/// <param name="viewLines">The visible view lines, top to bottom.</param>
		/// <param name="textAreaSize">The size of the text area that the lines were laid out in.</param>
		/// <param name="defaultLineHeight">The height of a line in the view's default font.</param>
		public ViewLineCollection(IEnumerable<ITextViewLine> viewLines, Size textAreaSize, int defaultLineHeight) : base(viewLines.ToList())
		{
			this.textAreaSize = textAreaSize;
			this.defaultLineHeight = defaultLineHeight;
		}

		/// <inheritdoc/>
		public TextPosition FirstVisiblePosition
		{
			get
			{
				ITextViewLine line = this.FirstOrDefault(x => x.Visibility != TextViewLineVisibility.Hidden);
				return line?.VisibleStartPosition ?? TextPosition.Zero;
			}
		}

		/// <inheritdoc/>
		/// <remarks>
		/// Where the lines end before the bottom of the text area, the room below counts in lines of the default height.
		/// </remarks>
		public int FullyVisibleCount
		{
			get
			{
				int count = this.Count(x => x.Visibility == TextViewLineVisibility.FullyVisible);
				ITextViewLine last = this.LastOrDefault();
				if ((last != null) && (this.defaultLineHeight > 0) && (last.Bounds.Bottom < this.textAreaSize.Height))
					count += (this.textAreaSize.Height - last.Bounds.Bottom) / this.defaultLineHeight;
				return System.Math.Max(1, count);
			}
		}

		/// <inheritdoc/>
		public int MaxWidth => this.Count == 0 ? 0 : this.Max(x => x.Size.Width);

		/// <inheritdoc/>
		public TextSnapshotRange SnapshotRange
		{
			get
			{
				if (this.Count == 0)
					return TextSnapshotRange.Deleted;
				ITextViewLine first = this[0];
				return new TextSnapshotRange(first.SnapshotRange.Snapshot, first.StartOffset, this[this.Count - 1].EndOffsetIncludingLineTerminator);
			}
		}
	}
}
