namespace QuaneniaSoftware.Internal
{
	using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
	using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments;
	using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments.Implementation;
	using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;
	using System;
	using System.Collections.Generic;
	using System.Diagnostics.CodeAnalysis;
	using System.Drawing;
	using System.Linq;
	using QuaneniaSoftware.Text;

	/// <summary>
	/// Provides the management of indentation guide adornments.
	/// </summary>
	internal partial class IndentationGuideAdornmentManager : AdornmentManagerBase<ITextView>
	{
		/// <summary>
		/// Caps the walk over lines above the visible area; the post-increment check allows a few
		/// more than this many lines before stopping.
		/// </summary>
		private const int MaxLineIterationCount = 25;
		/// <summary>
		/// Caps how many whitespace characters the reverse character scan skips before it settles
		/// on the current line.
		/// </summary>
		private const int MaxCharacterIterationCount = 10000;

		// Private fields
		private IAdornment indentAdornment;
		/// <summary>
		/// Indent amount per visible view line. A non-negative value is the line's own indent; a
		/// bitwise-complemented (negative) value is an indent inferred for a blank line from
		/// earlier text. For example, an inferred 8 is stored as ~8, which is -9.
		/// </summary>
		private Dictionary<ITextViewLine, int> cachedIndentationAmounts;

		/// <summary>
		/// Initializes a new instance of the <see cref="IndentationGuideAdornmentManager"/> class.
		/// </summary>
		/// <param name="view">The <see cref="ITextView"/> to which the adornment manager applies.</param>
		[SuppressMessage("Microsoft.Usage", "CA1806:DoNotIgnoreMethodResults", MessageId = "QuaneniaSoftware.Windows.Controls.SyntaxEditor.Adornments.Implementation.IndentationGuideAdornmentManager")]
		public static void Attach(ITextView view)
		{
			new IndentationGuideAdornmentManager(view);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="IndentationGuideAdornmentManager"/> class, whose adornment draws a guide
		/// at each indent level of the visible lines while the guides are visible.
		/// </summary>
		/// <param name="view">The <see cref="ITextView"/> to which the adornment manager applies.</param>
		public IndentationGuideAdornmentManager(ITextView view) : base(view, AdornmentLayerDefinitions.Guides, false)
		{
			this.cachedIndentationAmounts = new Dictionary<ITextViewLine, int>();
			this.View.TextAreaLayout += this.OnTextAreaLayout;
			this.indentAdornment = this.AdornmentLayer.AddAdornment(AdornmentChangeReason.Other, new DrawAdornmentCallback(this.OnDrawAdornment), Rectangle.Empty, this, null);
			this.UpdatePrinting();
		}

		/// <summary>
		/// Returns the indentation amount from an inner line.
		/// </summary>
		/// <param name="viewLine">The <see cref="ITextViewLine"/> for which to retrieve the indentation amount.</param>
		/// <param name="bufferReader">A lazy-initializing <see cref="ITextBufferReader"/> instance that belongs to the underlying document text buffer.</param>
		/// <param name="lazyBufferReader">The initialized <see cref="ITextBufferReader"/> if the instance was created.</param>
		/// <returns>The indentation amount.</returns>
		private int GetIndentationAmount(ITextViewLine viewLine, Lazy<ITextBufferReader> bufferReader, ref ITextBufferReader lazyBufferReader)
		{
			// Starts at zero, so a line with no text found above it gets no guides.
			var indentationAmount = 0;
			var view = this.View;
			if (view != null)
			{
				var viewLines = view.VisibleViewLines;
				if ((viewLines != null) && (viewLines.Count > 0))
				{
					var index = viewLines.IndexOf(viewLine);
					var isIndentationAmountFound = false;

					// First try to search backward from current point
					ITextViewLine cachedViewLine = null;
					// Uses the nearest earlier visible line that is already cached, whether its
					// amount is real or inferred.
					for (var i = index - 1; i >= 0; i--)
					{
						cachedViewLine = viewLines[i];
						int cachedIndentationAmount;
						if ((cachedViewLine != null) && this.cachedIndentationAmounts.TryGetValue(cachedViewLine, out cachedIndentationAmount))
						{
							if (cachedIndentationAmount < 0)
								cachedIndentationAmount = ~cachedIndentationAmount;

							isIndentationAmountFound = true;
							indentationAmount = Math.Max(indentationAmount, cachedIndentationAmount);
							break;
						}
					}

					// Then search backward over the lines before the visible area
					if (!isIndentationAmountFound)
					{
						// Falls back to lines above the first visible line, which are not in the
						// cache.
						cachedViewLine = viewLines[0];
						if (cachedViewLine != null)
						{
							var lineCount = 0;
							cachedViewLine = cachedViewLine.PreviousLine;
							while (cachedViewLine != null)
							{
								// Test if the line has a first non-whitespace character
								if (((ViewLine)cachedViewLine).GetFirstNonWhitespaceCharacterIndex(bufferReader, ref lazyBufferReader) < cachedViewLine.CharacterCount)
								{
									isIndentationAmountFound = true;
									indentationAmount = Math.Max(indentationAmount, cachedViewLine.IndentAmount);
									break;
								}

								// If we are already at the first line in the document, just stop
								if (cachedViewLine.IsFirstLine)
									break;

								// If there have already been many iterations and we haven't found the text earlier, just stop to avoid the performance penalty
								if (lineCount++ > MaxLineIterationCount)
									break;

								cachedViewLine = cachedViewLine.PreviousLine;
							}
						}
					}

					// Then search backward for as long as necessary
					if (!isIndentationAmountFound && (cachedViewLine != null))
					{
						// Last resort: scans characters backward from the line where the previous
						// search stopped until a non-whitespace character is found, then takes the
						// indent of the line holding it.
						var charCount = 0;
						var bufferReaderLocal = cachedViewLine.SnapshotRange.Snapshot.GetReader(cachedViewLine.StartOffset);
						while (!bufferReaderLocal.IsAtSnapshotStart)
						{
							var ch = bufferReaderLocal.ReadCharacterReverse();
							// After the cap is passed, even a whitespace character ends the scan
							// and supplies the indent.
							if (((ch == '\t') || (ch == '\n') || (ch == ' ')) && (charCount++ <= MaxCharacterIterationCount))
								continue;

							indentationAmount = Math.Max(indentationAmount, bufferReaderLocal.SnapshotLine.IndentAmount);
							break;
						}
					}
				}
			}

			return indentationAmount;
		}

		/// <summary>
		/// Called when the adornment layer should be drawn.
		/// </summary>
		/// <param name="drawContext">An <see cref="TextViewDrawContext"/> instance that contains drawing state information.</param>
		/// <param name="o">The object representing the adornment to draw.</param>
		private void OnDrawAdornment(TextViewDrawContext drawContext, IAdornment o)
		{
			var view = this.View;
			if (this.IsActive && (view != null))
			{
				var viewLines = view.VisibleViewLines;
				if (viewLines != null)
				{
					var clipBounds = drawContext.TextAreaBounds;
					var indentWidth = ((ITextDocument)view.SyntaxEditor.Document).TabSize;
					var spaceWidth = view.DefaultSpaceWidth;
					foreach (var viewLine in viewLines)
					{
						int indentAmount;
						if (cachedIndentationAmounts.TryGetValue(viewLine, out indentAmount))
						{
							if (indentAmount < 0)
								indentAmount = ~indentAmount;

							// Indents narrower than one tab width draw no guide.
							if (indentAmount < indentWidth)
								continue;

							// Draw a guide at each full indent level before the text
							var guideCount = (indentAmount / indentWidth) - ((indentAmount % indentWidth) != 0 ? 0 : 1);
							// On a blank line there is no text at the indent column, so a guide is
							// also drawn at the exact indent position; 8 then gives guides at 4
							// and 8.
							if (((indentAmount % indentWidth) == 0) && viewLine.IsPureWhitespace)
								guideCount++;

							for (var guideIndex = 1; guideIndex <= guideCount; guideIndex++)
							{
								// Converts the column to pixels as level × tab size × space width,
								// offset by the line's text start and the horizontal scroll.
								var x = clipBounds.X + ((viewLine.TextBounds.X + (guideIndex * spaceWidth * indentWidth)) - view.ScrollState.HorizontalAmount);
								// A one-pixel-wide rectangle spanning the full height of the line.
								var line = RectangleHelper.Adjust(new Rectangle(x, clipBounds.Y + viewLine.Bounds.Y, 1, viewLine.Bounds.Height));

								drawContext.FillRectangle(line, drawContext.IndentationGuidesBackground);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Called when a visual layout pass is completed.
		/// </summary>
		/// <param name="sender">The sender of the event.</param>
		/// <param name="e">A <see cref="TextViewTextAreaLayoutEventArgs"/> that contains the event data.</param>
		private void OnTextAreaLayout(object sender, TextViewTextAreaLayoutEventArgs e)
		{
			// IsActive must be refreshed first, because it decides whether the cache is kept or
			// discarded below.
			this.UpdatePrinting();

			if (!this.IsActive)
			{
				// Indentation guides are not displayed, so discard the cache
				if (this.cachedIndentationAmounts.Count > 0)
					this.cachedIndentationAmounts.Clear();
				return;
			}

			if (this.cachedIndentationAmounts.Count > 0)
			{
				// Tracks the earliest changed line start. It starts at the maximum position so
				// that any real position replaces it.
				var affectedSnapshotRange = new TextPosition(int.MaxValue, int.MaxValue, false);

				// Remove view lines that were removed from the view
				foreach (var viewLine in e.RemovedViewLines)
				{
					affectedSnapshotRange = TextPosition.First(affectedSnapshotRange, viewLine.StartPosition);
					this.cachedIndentationAmounts.Remove(viewLine);
				}

				// Remove view lines that were added or updated
				foreach (var viewLine in e.AddedOrUpdatedViewLines)
				{
					affectedSnapshotRange = TextPosition.First(affectedSnapshotRange, viewLine.StartPosition);
					this.cachedIndentationAmounts.Remove(viewLine);
				}

				// Remove inferred indentation amounts of lines after the affected position
				if (this.cachedIndentationAmounts.Count > 0)
				{
					// Inferred (negative) amounts below the earliest change may depend on text
					// that changed, so they are dropped. Real amounts of unchanged lines are kept.
					foreach (ViewLine viewLine in e.View.VisibleViewLines)
					{
						int indentAmount;
						if ((viewLine.StartPosition > affectedSnapshotRange) && this.cachedIndentationAmounts.TryGetValue(viewLine, out indentAmount) && (indentAmount < 0))
							this.cachedIndentationAmounts.Remove(viewLine);
					}
				}
			}

			// Initialize lazy buffer reader
			var bufferReader = new Lazy<ITextBufferReader>(() => View.CurrentSnapshot.GetReader(0).BufferReader);
			ITextBufferReader lazyBufferReader = null;

			// Cache the indentation amounts of visible view lines that are not cached yet
			foreach (ViewLine viewLine in e.View.VisibleViewLines)
			{
				if (!this.cachedIndentationAmounts.ContainsKey(viewLine))
				{
					// A first non-whitespace offset at or past the character count means the line
					// is blank, so its indent is inferred and stored complemented.
					if (viewLine.GetFirstNonWhitespaceCharacterIndex(bufferReader, ref lazyBufferReader) < viewLine.CharacterCount)
						this.cachedIndentationAmounts[viewLine] = viewLine.IndentAmount;
					else
						this.cachedIndentationAmounts[viewLine] = ~this.GetIndentationAmount(viewLine, bufferReader, ref lazyBufferReader);
				}
			}
		}

		private void UpdatePrinting()
		{
			var printView = this.View as IPrinterView;
			// Printing follows the print settings; on screen, the editor's own option is used.
			this.IsActive = (printView == null) ? this.View.SyntaxEditor.AreIndentationGuidesVisible : printView.SyntaxEditor.PrintSettings.AreIndentationGuidesVisible;
		}

		/// <summary>
		/// Called when the adornment manager is closed.
		/// </summary>
		protected override void OnClosed()
		{
			// Unsubscribes before removing the adornment so that no later layout pass rebuilds the
			// cache.
			this.View.TextAreaLayout -= this.OnTextAreaLayout;
			if (this.indentAdornment != null)
				this.AdornmentLayer.RemoveAdornment(AdornmentChangeReason.ManagerClosed, this.indentAdornment);
			this.indentAdornment = null;

			base.OnClosed();
		}

		/// <summary>
		/// Called when the <see cref="AdornmentManagerBase.IsActive"/> property has changed.
		/// </summary>
		protected override void OnIsActiveChanged()
		{
			this.View.InvalidateRender();
		}
	}
}
