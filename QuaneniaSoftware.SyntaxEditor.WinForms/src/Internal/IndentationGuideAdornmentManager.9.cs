#define CODE_ANALYSIS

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
	/// Represents an <see cref="IAdornmentManager"/> implementation that draws indentation guides on a view.
	/// </summary>
	internal partial class IndentationGuideAdornmentManager : AdornmentManagerBase<ITextView> {
		private IAdornment indentationGuideAdornment;
		private Dictionary<ITextViewLine, int> indentAmountPerViewLine;

		/// <summary>
		/// Updates the <see cref="IAdornmentManager"/> to accurately draw indentation guides on the specified view.
		/// </summary>
		/// <param name="view">The view to manage.</param>
		[SuppressMessage("Microsoft.Usage", "CA1806:DoNotIgnoreMethodResults", MessageId = "QuaneniaSoftware.Windows.Controls.SyntaxEditor.Adornments.Implementation.IndentationGuideAdornmentManager")]
		public static void Connect(ITextView view) {
			// The instance is not kept here; the constructor, not shown, is where it attaches to
			// the view, and the instance stays reachable through those attachments.
			new IndentationGuideAdornmentManager(view);
		}

		/// <summary>
		/// Determines the max indentation amount from previous visible lines.
		/// </summary>
		/// <param name="viewLine"></param>
		/// <param name="readerGetter"></param>
		/// <param name="currentReader"></param>
		/// <returns>The indentation amount.</returns>
		private int PreDetermineIndentationFromVisibleLineRange(ITextViewLine viewLine, Lazy<ITextBufferReader> readerGetter, ref ITextBufferReader currentReader) {
			int result = 0;
			ITextView view = this.View;
			if (view != null) {
				ITextViewLineCollection lines = view.VisibleViewLines;
				if ((lines != null) &&
					(lines.Count > 0)) {
					// If viewLine is not among the visible lines, IndexOf gives -1, the backward
					// loop runs zero times, and the search falls through to the lines above the
					// view.
					int lineIndex = lines.IndexOf(viewLine);
					bool foundMatchingLine = false;
					ITextViewLine tvLine = null;
					// Look for the nearest previous line...
					for (int i = lineIndex - 1; i >= 0; i--) {
						tvLine = lines[i];
						if ((tvLine != null) &&
							this.indentAmountPerViewLine.TryGetValue(tvLine, out int indentation)) {
							// Negative entries mark whitespace-only lines whose amount was
							// borrowed from lines above; the bitwise complement recovers it, so ~0
							// (-1) still stands for zero.
							if (indentation < 0)
								indentation = ~indentation; // Get the real value
							foundMatchingLine = true;
							result = Math.Max(result, indentation);
							break;
						}
					}

					if (!foundMatchingLine) {
						// No earlier visible line had a cached amount, so the search continues
						// above the first visible line.
						tvLine = lines[0];
						// Look to the top of the viewable area...
						if (tvLine != null) {
							int safeGuardUpward = 0;
							tvLine = tvLine.PreviousLine;
							while (tvLine != null) {
								if (((TextViewLineImpl)tvLine).GetLeadingWhitespaceLength(readerGetter, ref currentReader) < tvLine.CharacterCount) {
									foundMatchingLine = true;
									result = Math.Max(result, tvLine.IndentAmount);
									break;
								}

								if (tvLine.IsFirstLine) break;
								// At most about 27 lines above the view are checked, so a long
								// whitespace block cannot stall layout.
								if (safeGuardUpward++ > 25) break;
								tvLine = tvLine.PreviousLine;
							}
						}
					}

					//If still unknown, lets scan upwards until we find real text or we hit the beggining of
					//the document. Note, we limit just incase there are no non-whitespace characters between
					//here and the top or if we are at the bottom of the document.
					if (!foundMatchingLine && tvLine != null) {
						int i = 0;
						var backwardsReader = tvLine.SnapshotRange.Snapshot.GetReader(tvLine.StartOffset);
						while (!backwardsReader.IsAtSnapshotStart) {
							char chr = backwardsReader.ReadCharacterReverse();
							// Look for whitespace
							if (chr == '\t' || chr == '\n' || chr == ' ') {
								// After 10,001 whitespace characters the scan stops and uses the
								// indent of whatever line the reader is on.
								if (i++ <= 10000)
									continue; // Just in case we have like thousands of lines...
							}
							result = Math.Max(result, backwardsReader.SnapshotLine.IndentAmount);
							break;
						}
					}
				}
			}
			return result;
		}

		private void OnDrawAdornment(TextViewDrawContext context, IAdornment adornment) {
			var view = this.View;
			if (this.IsActive &&
				(view.VisibleViewLines != null)) {
				Rectangle viewBounds = context.TextAreaBounds;

				var tabSize = view.SyntaxEditor.Document.TabSize;
				var indentationGuideWidth = view.DefaultSpaceWidth;

				foreach (ITextViewLine viewLine in view.VisibleViewLines) {
					if (!indentAmountPerViewLine.TryGetValue(viewLine, out int indentationAmount))
						continue;
					// Blank lines stored as complements are drawn with the borrowed indent, so
					// guides continue through empty lines.
					if (indentationAmount < 0)
						indentationAmount = ~indentationAmount; //Get Real Value
					if (indentationAmount < tabSize)
						continue;

					// A guide is drawn at each full tab stop inside the indent, except the stop
					// the text starts on. With tab size 4, indent 8 draws 1 guide and indent 10
					// draws 2; a blank line at indent 8 draws 2, since no text covers the second
					// stop.
					int guideCount = indentationAmount / tabSize - (indentationAmount % tabSize == 0 ? 1 : 0);
					if ((indentationAmount % tabSize == 0) && viewLine.IsPureWhitespace)
						guideCount++;

					int x = 1;
					while (x <= guideCount) {
						Rectangle viewBoundsToDraw = viewLine.TextBounds;
						// Guides sit at multiples of tabSize space widths, shifted left by the
						// horizontal scroll.
						viewBoundsToDraw.X += ((x * indentationGuideWidth) * tabSize) - view.ScrollState.HorizontalAmount;
						Rectangle boundsToDraw = new Rectangle(viewBounds.X + viewBoundsToDraw.X, viewBounds.Y + viewLine.Bounds.Y, 1, viewLine.Bounds.Height);
						
						context.FillRectangle(boundsToDraw.ToPixel(), context.IndentationGuidesBackground);

						x++;
					}
				}
			}
		}

		/// <summary>
		/// Updates the active state from the editor or print settings.
		/// </summary>
		private void UpdateIsActive() {
			var printerView = this.View as IPrinterView;
			this.IsActive = (printerView != null ? printerView.SyntaxEditor.PrintSettings.AreIndentationGuidesVisible : this.View.SyntaxEditor.AreIndentationGuidesVisible);
		}

		private void OnTextAreaLayout(object sender, TextViewTextAreaLayoutEventArgs e) {
			this.UpdateIsActive();

			// The cache is emptied while inactive so stale amounts are not drawn when guides are
			// turned back on.
			if (!IsActive) {
				if (indentAmountPerViewLine.Count > 0)
					indentAmountPerViewLine.Clear();
				return;
			}

			if (indentAmountPerViewLine.Count > 0) {
				// Starts at the largest position so the first TextPosition.First call takes the
				// real position of any changed line.
				var documentStartPosition = new TextPosition(int.MaxValue, int.MaxValue, false);

				//Removed
				foreach (var viewLine in e.RemovedViewLines) {
					documentStartPosition = TextPosition.First(documentStartPosition, viewLine.StartPosition);
					indentAmountPerViewLine.Remove(viewLine);
				}

				//AddedOrUpdated
				foreach (var viewLine in e.AddedOrUpdatedViewLines) {
					documentStartPosition = TextPosition.First(documentStartPosition, viewLine.StartPosition);
					indentAmountPerViewLine.Remove(viewLine);
				}

				//Remove stale items...
				if (indentAmountPerViewLine.Count > 0) {
					foreach (var viewLine in e.View.VisibleViewLines) {
						// Lines at or before the earliest change keep their cached values.
						if (viewLine.StartPosition <= documentStartPosition)
							continue;
						if (indentAmountPerViewLine.TryGetValue(viewLine, out int removedIndentationAmount)) {
							//When the view lines shift (ie using tabs), this dictionary should no longer be valid for those view lines.
							if (removedIndentationAmount < 0)
								indentAmountPerViewLine.Remove(viewLine); //Force it to recalculate.
						}
					}
				}
			}

			ITextBufferReader currentTextBufferReader = null;
			// The reader is made only when a line's leading whitespace has to be measured, and one
			// reader is shared across all lines in this pass.
			var backwardsBufferReaderGetter = new Lazy<ITextBufferReader>(() => this.View.CurrentSnapshot.GetReader(0).BufferReader);
			foreach (var viewLine in e.View.VisibleViewLines) {

				if (indentAmountPerViewLine.ContainsKey(viewLine))
					continue;

				// A line whose leading whitespace covers all its characters is blank, so its
				// indent is borrowed from above and stored complemented to mark it as borrowed.
				if (((TextViewLineImpl)viewLine).GetLeadingWhitespaceLength(backwardsBufferReaderGetter, ref currentTextBufferReader) >= viewLine.CharacterCount) {
					int result =  PreDetermineIndentationFromVisibleLineRange(viewLine, backwardsBufferReaderGetter, ref currentTextBufferReader);
					indentAmountPerViewLine[viewLine] = ~result;
				}
				else
					this.indentAmountPerViewLine[viewLine] = viewLine.IndentAmount;
			}
		}

		/// <summary>
		/// Called when this instance is closed.
		/// </summary>
		protected override void OnClosed() {
			// Unsubscribing first stops layout events from reaching a manager whose adornment is
			// being removed.
			View.TextAreaLayout -= OnTextAreaLayout;
			if (indentationGuideAdornment != null)
				AdornmentLayer.RemoveAdornment(AdornmentChangeReason.ManagerClosed, indentationGuideAdornment);
			indentationGuideAdornment = null;

			base.OnClosed();
		}

		/// <summary>
		/// Called when the active state has changed.
		/// </summary>
		protected override void OnIsActiveChanged() {
			base.View.InvalidateRender();
		}
	}
}
