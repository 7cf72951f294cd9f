using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments.Implementation;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;

namespace QuaneniaSoftware.Internal {

	/// <summary>
	/// Represents a <see cref="AdornmentManagerBase{ViewType}"/> that adds indentation guides to the view.
	/// </summary>
	internal partial class IndentationGuideAdornmentManager : AdornmentManagerBase<ITextView> {

		/// <summary>
		/// A single adornment draws every guide line across all visible lines.
		/// </summary>
		private IAdornment indentationGuideAdornment;
		/// <summary>
		/// Values of zero or more are the indent of a line holding text; a negative value is the
		/// bitwise complement of an indent inferred for a blank line, so ~x recovers it and marks
		/// the line for recalculation.
		/// </summary>
		private Dictionary<ITextViewLine, int> lineIndentModes;

		[SuppressMessage("Microsoft.Usage", "CA1806:DoNotIgnoreMethodResults", MessageId = "QuaneniaSoftware.Windows.Controls.SyntaxEditor.Adornments.Implementation.IndentationGuideAdornmentManager")]
		public static void MockImpl(ITextView view) {
			new IndentationGuideAdornmentManager(view);
		}

		/// <summary>
		/// Occurs when the manager has been closed.
		/// </summary>
		protected override void OnClosed() {
			// Detach from the view
			this.View.TextAreaLayout -= new EventHandler<TextViewTextAreaLayoutEventArgs>(this.OnViewTextAreaLayout);

			// Remove the adornment
			if (this.indentationGuideAdornment != null) {
				// The adornment is removed before the field is cleared so the layer does not keep
				// a reference after the manager closes.
				AdornmentLayer.RemoveAdornment(AdornmentChangeReason.ManagerClosed, this.indentationGuideAdornment);
				this.indentationGuideAdornment = null;
			}

			// Call base class
			base.OnClosed();
		}

		/// <summary>
		/// Occurs when the manager becomes active or inactive.
		/// </summary>
		protected override void OnIsActiveChanged() {
			// Guides are drawn only while active, so any change in activity needs a full redraw.
			this.View.InvalidateRender();
		}

		/// <summary>
		/// Occurs when the text area layout of the view changes.
		/// </summary>
		private void OnViewTextAreaLayout(object sender, TextViewTextAreaLayoutEventArgs e) {
			// Activity is re-read on every layout so print and view settings take effect without
			// extra hooks.
			this.InitializeSettings();

			if (!this.IsActive) {
				// Cached indents are dropped while inactive so stale values are not reused once
				// guides come back.
				if (this.lineIndentModes.Count > 0)
					this.lineIndentModes.Clear();
				return;
			}

			if (this.lineIndentModes.Count > 0) {
				// This starts at the largest position so that the earliest start of any removed or
				// changed line wins.
				var offset = new Text.TextPosition(int.MaxValue, int.MaxValue, false);
				foreach (var viewLine in e.RemovedViewLines) {
					offset = Text.TextPosition.First(offset, viewLine.StartPosition);
					this.lineIndentModes.Remove(viewLine);
				}
				foreach (var viewLine in e.AddedOrUpdatedViewLines) {
					offset = Text.TextPosition.First(offset, viewLine.StartPosition);
					this.lineIndentModes.Remove(viewLine);
				}

				if (this.lineIndentModes.Count > 0) {
					// Force calculated indents after the changed lines to be recalculated
					foreach (var viewLine in e.View.VisibleViewLines) {
						// Only inferred (negative) entries past the earliest change are dropped,
						// since they may rest on lines that just changed; indents measured from a
						// line's own text stay valid.
						if ((viewLine.StartPosition > offset) && (this.lineIndentModes.TryGetValue(viewLine, out var indentAmount)) && (indentAmount < 0))
							this.lineIndentModes.Remove(viewLine);
					}
				}
			}

			// Update our dictionary
			var lineReader = new Lazy<Text.ITextBufferReader>(this.GetCurrentSnapshotBufferReader);
			// The reader is created lazily and shared across lines so a layout with every line
			// cached never opens one.
			Text.ITextBufferReader bufferReader = null;
			foreach (var viewLine in e.View.VisibleViewLines) {
				// Skip any line that already has an indent value
				if (this.lineIndentModes.ContainsKey(viewLine))
					continue;

				// A line with a non-whitespace character stores its own indent; a blank line
				// stores the complement of one inferred from lines above it.
				if (((TextViewLine)viewLine).IndexOfNextNonWhitespaceCharacter(lineReader, ref bufferReader) < viewLine.CharacterCount)
					this.lineIndentModes[viewLine] = viewLine.IndentAmount;
				else
					this.lineIndentModes[viewLine] = ~this.CalculateLineIndentMode(viewLine, lineReader, ref bufferReader);
			}
		}

		private int CalculateLineIndentMode(ITextViewLine viewLine, System.Lazy<Text.ITextBufferReader> lineReader, ref Text.ITextBufferReader bufferReader) {
			int result = 0;
			var view = this.View;
			if (view != null) {
				var visibleLines = view.VisibleViewLines;
				if ((visibleLines != null) && (visibleLines.Count > 0)) {
					// A line not in the visible list gives -1, so the search upward finds nothing
					// and falls through to the later searches.
					int viewLineIndex = visibleLines.IndexOf(viewLine);
					var beforeLine = default(ITextViewLine);
					var found = false;
					int lineIndex = viewLineIndex;
					// The nearest cached line above is used first, because it needs no buffer
					// read.
					while (--lineIndex >= 0) { // Check visible lines first for performance boost
						beforeLine = visibleLines[lineIndex];
						if ((beforeLine != null) && (this.lineIndentModes.TryGetValue(beforeLine, out var indentAmount))) {
							if (indentAmount < 0) indentAmount = ~indentAmount; // Negative values store the inverse
							found = true;
							result = Math.Max(result, indentAmount);
							break;
						}
					}

					if (!found) {
						beforeLine = visibleLines[0];
						if (beforeLine != null) {
							var iterateCount = 0;
							// The search starts above the first visible line and looks at no more
							// than about 27 lines, bounding the cost in long blank runs.
							beforeLine = beforeLine.PreviousLine;
							while (beforeLine != null) {
								var temp = ((TextViewLine)beforeLine).IndexOfNextNonWhitespaceCharacter(lineReader, ref bufferReader);
								if (temp < beforeLine.CharacterCount) {
									found = true;
									result = Math.Max(result, beforeLine.IndentAmount);
									break;
								} else if (beforeLine.IsFirstLine)
									break;

								if (iterateCount++ > 25)
									break;

								beforeLine = beforeLine.PreviousLine;
							}
						}
					}

					// As a last resort the snapshot is read backward over tabs, spaces and line
					// feeds to the nearest other character; past 10000 such characters the next
					// one is taken as the stopping point.
					if ((!found) && (beforeLine != null)) {
						var iterateCount = 0;
						var reader = beforeLine.SnapshotRange.Snapshot.GetReader(beforeLine.StartOffset);
						while (!reader.IsAtSnapshotStart) {
							char ch = reader.ReadCharacterReverse();
							if (((ch == '\t') || (ch == '\n') || (ch == ' ')) && (iterateCount++ <= 10000))
								continue;
							result = Math.Max(result, reader.SnapshotLine.IndentAmount);
							break;
						}
					}
				}
			}
			// Zero means no indent was found, and then no guides are drawn.
			return result;
		}

		/// <summary>
		/// Occurs when the adornment is drawn.
		/// </summary>
		private void OnDrawHandler(TextViewDrawContext drawContext, IAdornment adornment) {
			var view = this.View;
			if (!this.IsActive)
				return;

			if (view.VisibleViewLines != null) {
				var textAreaBounds = drawContext.TextAreaBounds;
				var tabSize = view.SyntaxEditor.Document.TabSize;
				var spaceWidth = view.DefaultSpaceWidth;
				foreach (var viewLine in view.VisibleViewLines) {
					// Calculate indent
					if (!this.lineIndentModes.TryGetValue(viewLine, out var indentAmount))
						continue;

					if (indentAmount < 0)
						indentAmount = ~indentAmount;

					// Below one tab stop no guide fits, so the line is skipped.
					if (indentAmount < tabSize)
						continue;

					// A guide at the exact indent level is only drawn on whitespace lines
					var indentCount = (indentAmount / tabSize) - ((indentAmount % tabSize) != 0 ? 0 : 1);
					// On a blank line nothing sits at the exact stop, so that guide is drawn too;
					// 8 with tab size 4 then gives 2.
					if (((indentAmount % tabSize) == 0) && (viewLine.IsPureWhitespace))
						indentCount++;

					for (var i = 1; i <= indentCount; i++) {
						// Get the bounds for this indent level on this line
						var textBounds = viewLine.TextBounds;
						// Stop i is i tab widths of spaces from the line's text start; with tab
						// size 4 and space width 7, stop 2 is 56 pixels in.
						int left = textBounds.X + (i * spaceWidth * tabSize);
						var props = view.ScrollState;
						int x = left - props.HorizontalAmount;

						int drawX = textAreaBounds.X + x;
						int drawY = textAreaBounds.Y + viewLine.Bounds.Y;
						// Snapping aligns the one-pixel line to whole device pixels so it stays
						// crisp.
						var indentGuideBounds = TextViewDrawRectangleExtensions.Snap(new Rectangle(drawX, drawY, 1, viewLine.Bounds.Height)); // 1 px wide
						drawContext.FillRectangle(indentGuideBounds, drawContext.IndentationGuidesBackground);
					}
				}
			}
		}

		/// <summary>
		/// Initializes those metadata properties for which this manager serves as an authority.
		/// </summary>
		private void InitializeSettings() {
			var printerView = this.View as IPrinterView;
			// A printer view follows the print settings, while any other view follows the editor's
			// own setting.
			this.IsActive = (printerView != null ? printerView.SyntaxEditor.PrintSettings.AreIndentationGuidesVisible : this.View.SyntaxEditor.AreIndentationGuidesVisible);
		}

		/// <summary>
		/// Returns a buffer reader for the current snapshot.
		/// </summary>
		private Text.ITextBufferReader GetCurrentSnapshotBufferReader() {
			// The reader starts at offset 0 of the current snapshot; each line seeks from there as
			// needed.
			return this.View.CurrentSnapshot.GetReader(0).BufferReader;
		}
	}
}
