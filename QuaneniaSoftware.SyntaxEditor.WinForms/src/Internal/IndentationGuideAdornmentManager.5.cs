using System;
using System.Security.Permissions;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Highlighting;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments.Implementation;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IntelliPrompt;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Tagging;
using QuaneniaSoftware.Resources;

#pragma warning disable 1591
namespace QuaneniaSoftware.Internal {
	/// <devdoc>
	/// Provides an adornment manager that highlights indentation guides.
	/// </devdoc>
	internal partial class IndentationGuideAdornmentManager : AdornmentManagerBase<ITextView> {
		/// <summary>
		/// Single paint adornment for all guides; removed on close.
		/// </summary>
		private IAdornment indentationGuidesAdornment;
		/// <summary>
		/// Indent amount per visible view line. Non-blank lines store it as is; blank lines store
		/// its bitwise complement (~level), so any negative value marks a blank line, and ~0 = -1
		/// keeps level 0 distinguishable.
		/// </summary>
		private Dictionary<ITextViewLine, int> previousLevelCache;

		// For textual blank lines and blank lines that contain code, look at previous line for indentation level.
		private int GetTotalIndentLevelForWhitespaceLine(ITextViewLine viewLine, Lazy<ITextBufferReader> lazyBufferReader, ref ITextBufferReader bufferReader) {
			// Zero means no guide when no earlier indented text is found.
			int result = 0;

			ITextView view = this.View;
			if (view != null) {
				ITextViewLineCollection visibleViewLines = view.VisibleViewLines;
				if ((visibleViewLines != null) && (visibleViewLines.Count > 0)) {
					// Walk back through visible lines first, since their levels are already
					// cached.
					int index = visibleViewLines.IndexOf(viewLine);

					bool foundParentLineLevel = false;
					ITextViewLine parentLine = null;

					// Check first for a line before this one that we have already cached
					while (index > 0) {
						parentLine = visibleViewLines[--index];
						if (parentLine != null) {
							int cachedIndentationLevel;
							if (this.previousLevelCache.TryGetValue(parentLine, out cachedIndentationLevel)) {

								// Check if cached level is negative meaning that it was the indentation for a blank line
								if (cachedIndentationLevel < 0)
									cachedIndentationLevel = ~cachedIndentationLevel;

								foundParentLineLevel = true;
								result = Math.Max(result, cachedIndentationLevel);
								break;
							}
						}
					}

					// Didn't find a cached previous line so attempt to find one before it
					if (!foundParentLineLevel) {
						// No cached line above; continue from the line just above the first
						// visible one.
						parentLine = visibleViewLines[0];
						if (parentLine != null) {
							int count = 0;
							parentLine = parentLine.PreviousLine;
							while ((parentLine != null) && !foundParentLineLevel) {
								// A first-non-whitespace position before the end of the line means
								// the line has text, so its indent is used.
								if (((lYd)parentLine).Vgu(lazyBufferReader, ref bufferReader) < parentLine.CharacterCount) {
									foundParentLineLevel = true;
									result = Math.Max(result, parentLine.IndentAmount);
									break;
								}
								else if (parentLine.IsFirstLine)
									break;
								else if (count++ > 25)
									break;

								parentLine = parentLine.PreviousLine;
							}
						}
					}

					// Still haven't found the previous level, look in the parent line (regardless of if the parent line was blank or not) for a tab or largest indent
					//    This is all done using the reader instead of just using the line's cached values because caching a negative level and tab stuffers causes problems
					if ((!foundParentLineLevel) && (parentLine != null)) {
						int count = 0;
						// Last resort: read backwards from the line start past whitespace and
						// newlines to the nearest text and use the indent of that snapshot line.
						ITextSnapshotReader snapshotReader = parentLine.SnapshotRange.Snapshot.GetReader(parentLine.StartOffset);
						while (!snapshotReader.IsAtSnapshotStart) {
							char ch = snapshotReader.ReadCharacterReverse();
							if ((ch == '\t') || (ch == '\n') || (ch == ' ')) {
								// Stops skipping after about 10000 whitespace characters and takes
								// the line reached as the parent.
								if (count++ <= 10000)
									continue;
							}
							// The previous line (which has previous logical line ununindentable text) level is the current level
							result = Math.Max(result, snapshotReader.SnapshotLine.IndentAmount);
							break;
						}
					}
				}
			}

			return result;
		}

		/// <summary>
		/// Paints the adornment.
		/// </summary>
		/// <param name="context">A <see cref="TextViewDrawContext"/> that manages state during rendering.</param>
		/// <param name="adornment">The <see cref="IAdornment"/> being rendered.</param>
		private void OnPaint(TextViewDrawContext context, IAdornment adornment) {
			ITextView view = this.View;
			if (!this.IsActive)
				return;

			if (view.VisibleViewLines == null)
				return;

			Rectangle textAreaBounds = context.TextAreaBounds;

			// Tab size is in character columns; guides fall at each multiple of it.
			int tabWidthInSpaces = view.SyntaxEditor.Document.TabSize;
			int defaultSpaceWidth = view.DefaultSpaceWidth;
			int currentOrigin;

			// Loop through the view lines
			foreach (ITextViewLine viewLine in view.VisibleViewLines) {
				if (!this.previousLevelCache.TryGetValue(viewLine, out currentOrigin))
					continue;

				// Negative entries are blank-line levels; decode them the same way as in the
				// lookup above.
				if (currentOrigin < 0)
					currentOrigin = ~currentOrigin;

				// Indents narrower than one tab stop get no guide.
				if (currentOrigin < tabWidthInSpaces)
					continue;

				// A guide is drawn at each full tab stop strictly inside the indent. Example with
				// tab 4: indent 9 gives 2 guides (columns 4 and 8); indent 8 gives 1, since the
				// guide at column 8 would touch the text.
				int indentationLevel = (currentOrigin / tabWidthInSpaces) - ((currentOrigin % tabWidthInSpaces != 0) ? 0 : 1);
				// A blank line at exactly a tab stop has no text there, so the guide at the
				// boundary is drawn too, letting guides run unbroken through blank lines.
				if ((currentOrigin % tabWidthInSpaces == 0) && (viewLine.IsPureWhitespace))
					indentationLevel++;

				// Draw an indentation guide for each indentation level in the whitespace
				for (int i = 1; i <= indentationLevel; i++) {
					// Assumes fixed-width spacing: each level is tab size times the space width
					// past the line's text origin, shifted by horizontal scroll.
					int xOffset = viewLine.TextBounds.X + (i * defaultSpaceWidth * tabWidthInSpaces) - view.ScrollState.HorizontalAmount;
					// A 1-pixel-wide bar spanning the full height of the view line.
					Rectangle lineRect = XYi.elG(new Rectangle(textAreaBounds.X + xOffset, textAreaBounds.Y + viewLine.Bounds.Y, 1, viewLine.Bounds.Height));

					context.FillRectangle(lineRect, context.IndentationGuidesBackground);
				}
			}
		}

		/// <summary>
		/// Called after the text areas in the editor have been layed out, such as when scrolling or changing the view's size.
		/// </summary>
		private void OnTextAreaLayout(object sender, TextViewTextAreaLayoutEventArgs e) {
			// Re-evaluated on every layout because the visibility setting can change at any time.
			this.SetIsActive();

			// Cache is emptied while hidden so stale lines are not reused once guides return.
			if (!this.IsActive) {
				// Clear the cache while guides are hidden
				if (this.previousLevelCache.Count > 0)
					this.previousLevelCache.Clear();
				return;
			}

			// Remove changed logical lines from cache
			if (this.previousLevelCache.Count > 0) {
				// Tracks the earliest changed position; the maximum values mean nothing has
				// changed yet.
				TextPosition startPosition = new TextPosition(int.MaxValue, int.MaxValue, false);

				// Remove removed lines
				foreach (ITextViewLine removedViewLine in e.RemovedViewLines) {
					startPosition = TextPosition.First(startPosition, removedViewLine.StartPosition);
					this.previousLevelCache.Remove(removedViewLine);
				}

				// Remove all added or updated lines
				foreach (ITextViewLine viewLine in e.AddedOrUpdatedViewLines) {
					startPosition = TextPosition.First(startPosition, viewLine.StartPosition);
					this.previousLevelCache.Remove(viewLine);
				}

				// Remove cached blank lines that occur after the first changed line
				if (this.previousLevelCache.Count > 0) {
					int cachedIndentationLevel;
					foreach (ITextViewLine viewLine in e.View.VisibleViewLines) {
						if (viewLine.StartPosition > startPosition) {
							if ((this.previousLevelCache.TryGetValue(viewLine, out cachedIndentationLevel)) && (cachedIndentationLevel < 0))
								this.previousLevelCache.Remove(viewLine);
						}
					}
				}
			}

			// The buffer reader is created only if some line actually needs scanning, and then
			// shared by all lines.
			Lazy<ITextBufferReader> lazyBufferReader = new Lazy<ITextBufferReader>(() => this.View.CurrentSnapshot.GetReader(0).BufferReader);

			// Loop through all visible lines and add any missing indent levels
			ITextBufferReader bufferReader = null;
			foreach (ITextViewLine viewLine in e.View.VisibleViewLines) {
				if (!this.previousLevelCache.ContainsKey(viewLine)) {
					// Check if it is a blank line (only whitespace)
					if (((lYd)viewLine).Vgu(lazyBufferReader, ref bufferReader) >= viewLine.CharacterCount) {
						// Find the parent indentation
						this.previousLevelCache[viewLine] = ~this.GetTotalIndentLevelForWhitespaceLine(viewLine, lazyBufferReader, ref bufferReader);
					}
					else if (!this.previousLevelCache.ContainsKey(viewLine))
						this.previousLevelCache[viewLine] = viewLine.IndentAmount;
				}
			}
		}

		/// <summary>
		/// Sets the IsActive property to the appropriate value for handling adornments.
		/// </summary>
		private void SetIsActive() {
			// Printing has its own visibility setting, separate from the on-screen editor option.
			IPrinterView printerView = this.View as IPrinterView;
			this.IsActive = printerView != null ?
				printerView.SyntaxEditor.PrintSettings.AreIndentationGuidesVisible :
				this.View.SyntaxEditor.AreIndentationGuidesVisible;
		}

		/// <summary>
		/// Creates a new instance of the adornment manager for the specified view.
		/// </summary>
		/// <param name="view">The view this manager should handle adornments for.</param>
		[SuppressMessage("Microsoft.Usage", "CA1806:DoNotIgnoreMethodResults", MessageId = "QuaneniaSoftware.Windows.Controls.SyntaxEditor.Adornments.Implementation.IndentationGuideAdornmentManager")]
		public static void Create(ITextView view) {
			// Kept alive by the view's event subscriptions; the result is deliberately dropped.
			new IndentationGuideAdornmentManager(view);
		}

		/// <summary>
		/// Called when the manager is closed.
		/// </summary>
		protected override void OnClosed() {
			// Unsubscribe to events
			this.View.TextAreaLayout -= new EventHandler<TextViewTextAreaLayoutEventArgs>(this.OnTextAreaLayout);

			// Check if there is an adornment to remove
			if (this.indentationGuidesAdornment != null) {
				this.AdornmentLayer.RemoveAdornment(AdornmentChangeReason.ManagerClosed, this.indentationGuidesAdornment);
				this.indentationGuidesAdornment = null;
			}

			// Call the inherited handler
			base.OnClosed();
		}

		/// <summary>
		/// Called when the IsActive property is reset with a new value.
		/// </summary>
		protected override void OnIsActiveChanged() {
			// Refresh the view
			this.View.InvalidateRender();
		}
	}
}
#pragma warning restore 1591
