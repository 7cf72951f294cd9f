using System;
using System.Collections.Generic;
using System.Linq;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Utility;
using QuaneniaSoftware.UI.WinForms;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using SD = System.Drawing;
using SW = System.Windows.Forms;
using System.Windows.Forms;

namespace QuaneniaSoftware.Internal
{
	/// <summary>Tracks the widest text view lines in order to determine the longest line width.
	/// </summary>
	/// <remarks>This type supports the Quanenia Software product infrastructure and should not be used directly.
	/// </remarks>
	internal class OptimizationHelper
	{
	#region Private Members

		private CompilingInfo[] 
			compilingInfoArray;
		private int
			currentCompilingInfoArrayCount;
		private int
			maxViewLineWidth;

		/// <summary>Stores a tracked text snapshot line along with the width of its text view line.
		/// </summary>
		/// <remarks>This type supports the Quanenia Software product infrastructure and should not be used directly.
		/// </remarks>
		private class CompilingInfo
		{
		#region Private Members

			private int
				viewLineWidth;
			private ITextSnapshotLine
				snapshotLine;

		#endregion

		#region Constructor

			/// <summary>Initializes a new instance of the <see cref="CompilingInfo"/> class for the specified <see cref="ITextSnapshotLine"/>.
			/// </summary>
			/// <param name="snapshotLine">The <see cref="ITextSnapshotLine"/> instance.</param>
			/// <param name="viewLineWidth">The width of the <paramref name="snapshotLine"/>.</param>
			/// <exception cref="ArgumentNullException"><paramref name="snapshotLine"/> is a <c>null</c> reference (<c>Nothing</c> in Visual Basic).</exception>
			public CompilingInfo(ITextSnapshotLine snapshotLine, int viewLineWidth)
			{
				if (snapshotLine == null)
					throw new ArgumentNullException("snapshotLine");

				// Init
				this.SnapshotLine = snapshotLine;
				this.ViewLineWidth = viewLineWidth;
			}

		#endregion

		#region Public Properties

			/// <summary>Gets or sets the width of the text view line that renders the text snapshot line.</summary>
			/// <value>The width of the text view line that renders the text snapshot line.</value>
			public int ViewLineWidth
			{
				get
				{
					return this.viewLineWidth;
				}
				set
				{
					this.viewLineWidth = value;
				}
			}

			/// <summary>Gets or sets the tracked text snapshot line.</summary>
			/// <value>The tracked text snapshot line.</value>
			public ITextSnapshotLine SnapshotLine
			{
				get
				{
					return this.snapshotLine;
				}
				set
				{
					this.snapshotLine = value;
				}
			}

		#endregion

		}

	#endregion

	#region Constructor

		/// <summary>Initializes a new instance of the <see cref="OptimizationHelper"/> class.</summary>
		public OptimizationHelper()
		{
			this.compilingInfoArray = new CompilingInfo[20];
			// int.MaxValue marks the maximum as unknown, so the first read of LongestLineWidth
			// computes it.
			this.maxViewLineWidth = int.MaxValue;
		}

	#endregion

	#region Private Methods

		/// <summary>Removes the compiling info at and index by replacing it with the last item.</summary>
		/// <param name="index">Specifies the index.</param>
		private void RemoveFromCompilingInfoArray(int index)
		{			
			// Removing the line that holds the cached maximum drops the cache, so LongestLineWidth
			// rescans the remaining entries. Order is not kept: the last entry moves into the
			// freed slot, so a caller walking the array must revisit the same index.
			if (this.compilingInfoArray[index].ViewLineWidth == this.maxViewLineWidth)
			    this.maxViewLineWidth = int.MaxValue;		
			if (index < this.currentCompilingInfoArrayCount - 1)
			    this.compilingInfoArray[index] = this.compilingInfoArray[this.currentCompilingInfoArrayCount - 1];
			this.currentCompilingInfoArrayCount--;		
		}

		/// <summary>Adds the specified view line to the array of compiling info.
		/// </summary>
		/// <param name="viewLine">The <see cref="ITextViewLine"/> instance.</param>
		private void AddToCompilingInfoArray(ITextViewLine viewLine)
		{			
			// While the cache holds int.MaxValue no width can exceed it, so the update below only
			// takes effect once a real maximum has been computed.
			int width = viewLine.Size.Width;

			// Update maxViewLineWidth
			if (width > this.maxViewLineWidth)
			    this.maxViewLineWidth = width;

			// Check for a line replacement first
			ITextSnapshotLine line = viewLine.SnapshotRange.StartLine;
			for (int i = 0; i < this.currentCompilingInfoArrayCount; ++i)
			{
				CompilingInfo compilingInfo = this.compilingInfoArray[i];
				// Lines are matched by start offset, so a line that is laid out again replaces its
				// earlier width rather than adding a duplicate.
				if (compilingInfo.SnapshotLine.StartOffset == line.StartOffset)
				{
					// If the line that held the maximum got narrower, another entry may now be
					// widest, so the cache is dropped. A wider line was already handled by the
					// update above.
					if ((compilingInfo.ViewLineWidth == this.maxViewLineWidth) && (width < this.maxViewLineWidth))
					    this.maxViewLineWidth = int.MaxValue;
					compilingInfo.ViewLineWidth = width;
					return;
				}
			}

			// Next, add the line if there is still room in the array
			if (this.currentCompilingInfoArrayCount < 20)
			{
				this.compilingInfoArray[this.currentCompilingInfoArrayCount++] = new CompilingInfo(line, width);
				return;
			}

			// Look for the index containing the narrowest view line width
			int minViewLineWidth = int.MaxValue;
			int index = 0;			
			// The scan starts at 1, so slot 0 is never chosen as the narrowest and can only be
			// replaced through a start offset match.
			for (int i = 1; i < this.currentCompilingInfoArrayCount; ++i)
			{
				if (this.compilingInfoArray[i].ViewLineWidth < minViewLineWidth)
				{
					minViewLineWidth = this.compilingInfoArray[i].ViewLineWidth;
					index = i;
				}
			}

			// Replace the narrowest line if the new line is wider
			if (width <= minViewLineWidth)
			    return;
			this.compilingInfoArray[index] = new CompilingInfo(line, width);
		}

	#endregion

	#region Public Methods

		/// <summary>Resets the compilation information.</summary>
		public void Reset()
		{
			this.currentCompilingInfoArrayCount = 0;
			this.maxViewLineWidth = int.MaxValue;
		}

		/// <summary>Gets the longest width for any compilation info in the array of compiling info.
		/// </summary>
		/// <value>The longest width for any compilation info in the array of compiling info.</value>
		public int LongestLineWidth
		{
			get
			{
				if (this.maxViewLineWidth != int.MaxValue)
				    return this.maxViewLineWidth;
			
				// The value is cached until an add or remove invalidates it. With no entries the
				// result is 0.
				this.maxViewLineWidth = 0;
				for (int i = 0; i < this.currentCompilingInfoArrayCount; ++i)
				    this.maxViewLineWidth = Math.Max(this.maxViewLineWidth, this.compilingInfoArray[i].ViewLineWidth);
				return this.maxViewLineWidth;
			}
		}

		/// <summary>Translates the array of compiling info to the new <see cref="ITextSnapshot"/>, or resets it if the document changed.
		/// </summary>
		/// <param name="oldSnapshot">The old <see cref="ITextSnapshot"/>.</param>
		/// <param name="newSnapshot">The new <see cref="ITextSnapshot"/>.</param>
		public void UpdateSnapshot(ITextSnapshot oldSnapshot, ITextSnapshot newSnapshot)
		{
			// With nothing tracked there is nothing to translate, so even a document change needs
			// no reset.
			if (this.currentCompilingInfoArrayCount <= 0)
			    return;

			if (oldSnapshot.Document == newSnapshot.Document)
			{
				// Examine each old item being compiled
				for (int i = 0; i < this.currentCompilingInfoArrayCount; ++i)
				{
					CompilingInfo compilingInfo = this.compilingInfoArray[i];
					
					// Calculate the translated snapshot range in the new snapshot
					TextSnapshotRange translatedRange = compilingInfo.SnapshotLine.SnapshotRange.TranslateTo(newSnapshot, 
						TextRangeTrackingModes.DeleteWhenZeroLength);

					// If line invalid, remove it from the array
					if (translatedRange.IsDeleted)
					{
						this.RemoveFromCompilingInfoArray(i);
						// The removal moved the last entry into slot i, so i is stepped back to
						// examine that entry next.
						--i;
					}
					else
					{
						// Set the start line to the translated line
						compilingInfo.SnapshotLine = translatedRange.StartLine;
					}
				}

			}
			else
			{

				// Reset if the document changed
				this.Reset();

			}
		}

		/// <summary>Adds the specified range of view lines to the array of compiling info.
		/// </summary>
		/// <param name="viewLines">A list of <see cref="ITextViewLine"/>.</param>
		public void AddToCompilingInfoArray(IList<ITextViewLine> viewLines)
		{
			if (viewLines != null)
			{
				foreach (ITextViewLine viewLine in viewLines)
				    this.AddToCompilingInfoArray(viewLine);			
			}
		}

	#endregion

	}
}
