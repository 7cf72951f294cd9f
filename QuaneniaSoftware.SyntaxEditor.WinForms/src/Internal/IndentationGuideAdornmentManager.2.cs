namespace QuaneniaSoftware.Internal {
	using System;
	using System.Collections.Generic;
	using System.Diagnostics.CodeAnalysis;
	using System.Drawing;
	using QuaneniaSoftware.Text;
	using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
	using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments;
	using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments.Implementation;
	using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;

	/// <summary>
	/// Manages the indentation guide adornment for a view.
	/// </summary>
	internal partial class IndentationGuideAdornmentManager : AdornmentManagerBase<ITextView> {

		private IAdornment? indentationGuideAdornment;
		private Dictionary<ITextViewLine, int>? indentAmounts;
		
		/// <summary>
		/// Estimates the indent amount of a line without content from the lines that precede it.
		/// </summary>
		/// <param name="relativeLine">The origin <see cref="ITextViewLine"/>.</param>
		/// <param name="textBufferReader">A <see cref="Lazy{T}"/> representing the lazily-initialized text buffer reader.</param>
		/// <param name="cachedReader">The cached <see cref="ITextBufferReader"/> that may be used.</param>
		/// <returns>
		/// The estimated indent amount.
		/// </returns>
		private int GetIndentAmountEstimate(ITextViewLine relativeLine, Lazy<ITextBufferReader> textBufferReader, ref ITextBufferReader? cachedReader) {
			// Try to find an indent amount from a non-empty line
			var result = 0;
			if (this.View is ITextView view) {
				var lines = view.VisibleViewLines;
				if ((lines != null) && (lines.Count > 0)) {
					// The estimate first looks upward among visible lines for one with a cached
					// amount; IndexOf gives -1 when the line is absent, which skips the loop.
					var lineIndex = lines.IndexOf(relativeLine);
					var hasFoundEstimate = false;
					ITextViewLine? previousLine = null;
					while (lineIndex > 0) {
						previousLine = lines[--lineIndex];
						if ((previousLine != null) && (this.indentAmounts!.TryGetValue(previousLine, out var previousLineIndentAmount))) {
							// Negative entries are estimates stored as bitwise complements; ~
							// restores the amount, for example ~(-5) = 4.
							if (previousLineIndentAmount < 0)
								previousLineIndentAmount = ~previousLineIndentAmount;
							hasFoundEstimate = true;
							result = Math.Max(result, previousLineIndentAmount);
							break;
						}
					}
					if (!hasFoundEstimate) {
						// Search backwards using the lines before the first view line
						previousLine = lines[0];
						if (previousLine != null) {
							var counter = 0;
							previousLine = previousLine.PreviousLine;
							while (previousLine != null) {
								var cp = ((TextViewLine)previousLine).GetFirstNonWhitespaceCharacterIndex(textBufferReader, ref cachedReader);
								// A first non-whitespace index below the character count means the
								// line has content, so its own indent amount is used.
								if (cp < previousLine.CharacterCount) {
									hasFoundEstimate = true;
									result = Math.Max(result, previousLine.IndentAmount);
									break;
								}
								if (previousLine.IsFirstLine)
									break;
								// Stop after 25 iterations
								if (counter++ > 25)
									break;

								previousLine = previousLine.PreviousLine;
							}
						}
					}
					// As a last resort the snapshot is read backwards past tabs, newlines and
					// spaces, at most about 10000 of them, and the line reached supplies the
					// amount.
					if ((!hasFoundEstimate) && (previousLine != null)) {
						var currentOffset = previousLine.SnapshotRange.Snapshot.GetReader(previousLine.StartOffset);
						var counter = 0;
						while (!currentOffset.IsAtSnapshotStart) {
							var c = currentOffset.ReadCharacterReverse();
							if ((c == '\t') || (c == '\n') || (c == ' ')) {
								if (counter++ <= 10000)
									continue;
							}
							result = Math.Max(result, currentOffset.SnapshotLine.IndentAmount);
							break;
						}
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Draws the indentation guides of the visible view lines.
		/// </summary>
		/// <param name="graphicsContext">The <see cref="TextViewDrawContext"/> to use.</param>
		/// <param name="adornment">The <see cref="IAdornment"/> being drawn.</param>
		private void DrawIndentationGuides(TextViewDrawContext graphicsContext, IAdornment adornment) {
			var view = this.View!;
			if (this.IsActive && (view.VisibleViewLines != null)) {
				var textAreaBounds = graphicsContext.TextAreaBounds;
				var spaceWidth = view.DefaultSpaceWidth;
				var tabWidth = view.SyntaxEditor.Document.TabSize;
				foreach (var line in view.VisibleViewLines) {
					if (this.indentAmounts!.TryGetValue(line, out var indentAmount)) {
						// Estimated entries are complemented back to plain amounts before drawing.
						if (indentAmount < 0)
							indentAmount = ~indentAmount;
						// Lines indented by less than one tab stop have no guide.
						if (indentAmount < tabWidth)
							continue;

						// Guides sit at each full tab stop strictly inside the indent; with tab 4,
						// an indent of 8 gives one guide and 10 gives two.
						var maximumIndent = (indentAmount / tabWidth) - ((indentAmount % tabWidth) == 0 ? 1 : 0);
						// Whitespace-only lines also show the guide at their own indentation level
						if (((indentAmount % tabWidth) == 0) && line.IsPureWhitespace)
							maximumIndent++;

						for (var i = 1; i <= maximumIndent; ++i) {
							// Guide x is the tab stop times the space width, offset from the
							// line's text start and shifted by horizontal scroll.
							var x = line.TextBounds.X + i * spaceWidth * tabWidth - view.ScrollState.HorizontalAmount;
							graphicsContext.FillRectangle(DrawingHelper.CalculatePixelAlignedRectangle(new Rectangle(textAreaBounds.X + x, textAreaBounds.Y + line.Bounds.Y, 1, line.Bounds.Height)), graphicsContext.IndentationGuidesBackground!);
						}
					}
				}
			}
		}

		/// <summary>
		/// Called when a view's text area layout has changed.
		/// </summary>
		/// <param name="sender">The object that sent the event.</param>
		/// <param name="e">A <see cref="TextViewTextAreaLayoutEventArgs"/> that contains the event data.</param>
		private void view_TextAreaLayout(object? sender, TextViewTextAreaLayoutEventArgs e) {
			this.UpdateIsActive();
			if (this.IsActive) {
				if (this.indentAmounts!.Count > 0) {
					// Remove line entries
					var earliestChangedPosition = new TextPosition(int.MaxValue, int.MaxValue, false);
					foreach (var line in e.RemovedViewLines!) {
						earliestChangedPosition = TextPosition.First(earliestChangedPosition, line.StartPosition);
						this.indentAmounts.Remove(line);
					}

					// Added or updated line entries
					foreach (var line in e.AddedOrUpdatedViewLines!) {
						earliestChangedPosition = TextPosition.First(earliestChangedPosition, line.StartPosition);
						this.indentAmounts.Remove(line);
					}

					// Estimated entries after the earliest change may be stale
					if (this.indentAmounts.Count > 0) {
						foreach (var line in e.View.VisibleViewLines!) {
							// Estimated, negative entries below the earliest change may depend on
							// changed lines above them, so they are dropped and recomputed;
							// measured entries are kept.
							if (line.StartPosition > earliestChangedPosition) {
								if (this.indentAmounts.TryGetValue(line, out var lineIndentAmount) && (lineIndentAmount < 0))
									this.indentAmounts.Remove(line);
							}
						}
					}
				}

				ITextBufferReader? textBufferReader = null;
				// The buffer reader is created lazily and shared, so a pass with no empty lines
				// never opens one.
				var lazyTextBufferReader = new Lazy<ITextBufferReader>(() => this.View!.CurrentSnapshot.GetReader(0).BufferReader);

				// Calculate the indent amount for each line
				foreach (var line in e.View.VisibleViewLines!) {
					// Only lines without a cached entry are measured, which keeps each layout pass
					// proportional to the changed lines.
					if (!this.indentAmounts.ContainsKey(line)) {
						// Empty lines act based on the surrounding view lines
						var cp = ((TextViewLine)line).GetFirstNonWhitespaceCharacterIndex(lazyTextBufferReader, ref textBufferReader);
						if (cp < line.CharacterCount)
							this.indentAmounts[line] = line.IndentAmount;
						else
							this.indentAmounts[line] = ~this.GetIndentAmountEstimate(line, lazyTextBufferReader, ref textBufferReader);
					}
				}
			} else if (this.indentAmounts!.Count > 0)
				this.indentAmounts.Clear();
		}

		/// <summary>
		/// Loads the settings for the manager.
		/// </summary>
		private void UpdateIsActive() {
			var printerView = this.View as IPrinterView;		
			// Printer views follow print settings; all other views follow the editor's own
			// setting.
			this.IsActive = (printerView != null ? printerView.SyntaxEditor.PrintSettings.AreIndentationGuidesVisible : this.View!.SyntaxEditor.AreIndentationGuidesVisible);
		}

		/// <summary>
		/// Initializes a manager for the specified view.
		/// </summary>
		/// <param name="view">The view to manage.</param>
		[SuppressMessage("Microsoft.Usage", "CA1806:DoNotIgnoreMethodResults", MessageId = "QuaneniaSoftware.Windows.Controls.SyntaxEditor.Adornments.Implementation.IndentationGuideAdornmentManager")]
		public static void InitializeForView(ITextView view) {
			new IndentationGuideAdornmentManager(view);
		}

		/// <inheritdoc/>
		protected override void OnClosed() {
			this.View!.TextAreaLayout -= this.view_TextAreaLayout;
			if (this.indentationGuideAdornment != null) {
				this.AdornmentLayer!.RemoveAdornment(AdornmentChangeReason.ManagerClosed, this.indentationGuideAdornment);
				this.indentationGuideAdornment = null;
			}
			base.OnClosed();
		}

		/// <inheritdoc/>
		protected override void OnIsActiveChanged() {
			this.View!.InvalidateRender();
		}

	}
	
}
