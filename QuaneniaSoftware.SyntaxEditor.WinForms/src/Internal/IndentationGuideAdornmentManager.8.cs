using System;
using System.Collections.Generic;
using System.Drawing;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments;using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments.Implementation;using QuaneniaSoftware.Text;

namespace QuaneniaSoftware.Internal{
	/// <summary>
	/// Provides indentation guides within a view.
	/// </summary>
	internal partial class IndentationGuideAdornmentManager : AdornmentManagerBase<ITextView> {
		
		private IAdornment adornment;
		private Dictionary<ITextViewLine, int> lineIndentationCache;
		
		/// <summary>Called after the <see cref="View"/> has been closed.</summary>
		protected override void OnClosed() {
			// Unsubscribing first keeps layout events from running on a closed manager.
			this.View.TextAreaLayout -= this.OnViewTextAreaLayout;
			if (this.adornment != null) this.AdornmentLayer.RemoveAdornment(AdornmentChangeReason.ManagerClosed, this.adornment);
			this.adornment = null;
			base.OnClosed();
		}
		
		/// <summary>
		/// Called when the view is drawing adornments.
		/// </summary>
		private void OnAdornmentDraw(TextViewDrawContext drawContext, IAdornment adornment) {
			var view = this.View;
			if ((this.IsActive) && (view.VisibleViewLines != null)) {
				var textAreaBounds = drawContext.TextAreaBounds;
				
				// Get the tab width
				var tabWidth = view.SyntaxEditor.Document.TabSize;
				
				// Get the space width
				var spaceWidth = view.DefaultSpaceWidth;

				// Render each line
				foreach (var line in view.VisibleViewLines) {
					int lineIndentationAmount;
					if (this.lineIndentationCache.TryGetValue(line, out lineIndentationAmount)) {
						// Computed amounts are stored as their bitwise complement, and ~ recovers
						// them. A computed 0 is stored as -1, so it stays distinct from a line's
						// own 0.
						if (lineIndentationAmount < 0) lineIndentationAmount = ~lineIndentationAmount;
						if (lineIndentationAmount >= tabWidth) {
							// Example with tabWidth 4: an indent of 10 gives 2 guides, at columns
							// 4 and 8. An indent of 8 gives 1, since column 8 is where the text
							// begins, unless the line is only whitespace, which keeps 2.
							var guidesCount = lineIndentationAmount / tabWidth;
							if (lineIndentationAmount % tabWidth == 0) guidesCount -= 1;
							if (lineIndentationAmount % tabWidth == 0 && line.IsPureWhitespace) guidesCount += 1;
							for (var i = 1; i <= guidesCount; i++) {
								// Guide i sits i tab stops right of the line's text start, shifted
								// left by the horizontal scroll. It is one pixel wide and as tall
								// as the line.
								var bounds = RectangleHelper.Normalize(new Rectangle(textAreaBounds.X + line.TextBounds.X + (i * spaceWidth * tabWidth) - view.ScrollState.HorizontalAmount, textAreaBounds.Y + line.Bounds.Y, 1, line.Bounds.Height));
								drawContext.FillRectangle(bounds, drawContext.IndentationGuidesBackground);
							}
						}
					}
				}
			}
		}
		
		/// <summary>
		/// Called after an indvidual view has changed its layout.
		/// </summary>
		private void OnViewTextAreaLayout(object sender, TextViewTextAreaLayoutEventArgs e) {
			// Runs first so IsActive reflects the current print or editor setting before the cache
			// is touched.
			this.UpdatePrintSettings();
			
			// Emptying the cache while inactive keeps values from outliving layout changes made
			// while guides were off.
			if (!this.IsActive) {
				if (this.lineIndentationCache.Count > 0)
					this.lineIndentationCache.Clear();
				return;
			}
			
			if (this.lineIndentationCache.Count > 0) {
				
				// Going all the way to int.MaxValue will essentially cause all removed lines to be discarded
				var firstDirtyPosition = new TextPosition(int.MaxValue, int.MaxValue, false);
				
				foreach (var line in e.RemovedViewLines) {
					// Set first position
					firstDirtyPosition = TextPosition.First(firstDirtyPosition, line.StartPosition);
					
					// Remove line from cache
					this.lineIndentationCache.Remove(line);
				}
				
				foreach (var line in e.AddedOrUpdatedViewLines) {
					// Set first position
					firstDirtyPosition = TextPosition.First(firstDirtyPosition, line.StartPosition);
					
					// Remove line from cache
					this.lineIndentationCache.Remove(line);
				}
				
				// Discard computed mid-line amounts after the first dirty position
				if (this.lineIndentationCache.Count > 0) {
					foreach (var line in e.View.VisibleViewLines) {
						if (!(line.StartPosition > firstDirtyPosition)) continue;
						int value;
						if (this.lineIndentationCache.TryGetValue(line, out value)) {
							// A line's own amount stays valid. Computed amounts are dropped
							// because they come from earlier lines that may have changed.
							if (value >= 0) continue;
							this.lineIndentationCache.Remove(line);
						}
					}
				}
			}
			
			// Understand where to begin reading from	
			Lazy<QuaneniaSoftware.Text.ITextBufferReader> bufferReader = new Lazy<QuaneniaSoftware.Text.ITextBufferReader>(() => this.View.CurrentSnapshot.GetReader(0).BufferReader);
			QuaneniaSoftware.Text.ITextBufferReader reader = null;
			
			// Lines are filled in view order, so the preceding visible lines are already cached
			// when a computed amount is needed.
			foreach (var line in e.View.VisibleViewLines) {
				if (this.lineIndentationCache.ContainsKey(line)) continue;
				
				// A computed amount is stored negated (~) to mark it as not coming from the line itself
				if (((TextViewLineImpl)line).GetFirstTokenCharacterIndex(bufferReader, ref reader) >= line.CharacterCount) {
					this.lineIndentationCache[line] = ~this.ComputeMidLineIndentAmount(line, bufferReader, ref reader);
				} else {
					this.lineIndentationCache[line] = line.IndentAmount;
				}
			}
		}
		
		/// <summary>
		/// Computes the mid-line indent amount for a transition line.
		/// </summary>
		/// <param name="line">The view line.</param>
		/// <param name="bufferReader">A buffer reader.</param>
		/// <param name="snapshotReader">The snapshot reader.</param>
		/// <returns>The computed indent amount.</returns>
		private int ComputeMidLineIndentAmount(ITextViewLine line, Lazy<QuaneniaSoftware.Text.ITextBufferReader> bufferReader, ref QuaneniaSoftware.Text.ITextBufferReader snapshotReader) {
			int result = 0;
			var view = this.View;
			if (view != null) {
				var visibleViewLines = view.VisibleViewLines;
				if (visibleViewLines != null && visibleViewLines.Count > 0) {
					var index = visibleViewLines.IndexOf(line);
					var found = false;

					ITextViewLine viewLine = null;
					// The nearest preceding visible line with a cached amount wins. A line not in
					// the list gives index -1 and skips this search.
					while (index > 0) {
						viewLine = visibleViewLines[--index];
						int lineIndentAmount;
						if (viewLine != null && this.lineIndentationCache.TryGetValue(viewLine, out lineIndentAmount)) {
							if (lineIndentAmount < 0) lineIndentAmount = ~lineIndentAmount;
							found = true;
							result = Math.Max(result, lineIndentAmount);
							break;
						}
					}
					
					// Look at the lines before the first visible line
					if (!found) {
						viewLine = visibleViewLines[0];
						if (viewLine != null) {
							var sequential = 0;
							viewLine = viewLine.PreviousLine;
							while (viewLine != null) {
								if (((TextViewLineImpl)viewLine).GetFirstTokenCharacterIndex(bufferReader, ref snapshotReader) < viewLine.CharacterCount) {
									found = true;
									result = Math.Max(result, viewLine.IndentAmount);
									break;
								}
								
								if (viewLine.IsFirstLine) break;
								// Bounds the walk to 27 earlier lines.
								if (sequential++ > 25) break;
								viewLine = viewLine.PreviousLine;
							}
						}
					}

					// Fall back to the indentation of the preceding non-whitespace text in the snapshot
					if (found == false && viewLine != null) {
						var sequential = 0;
						var snapReader = viewLine.SnapshotRange.Snapshot.GetReader(viewLine.StartOffset);
						while (!snapReader.IsAtSnapshotStart) {
							var ch = snapReader.ReadCharacterReverse();
							// Tabs, newlines and spaces are skipped backward. After 10001 of them,
							// the next character ends the scan regardless.
							if ((ch == '\t' || ch == '\n' || ch == ' ') && sequential++ <= 10000)
								continue;
							result = Math.Max(result, snapReader.SnapshotLine.IndentAmount);
							break;
						}
					}
				}
			}
			
			return result;
		}		

		/// <summary>
		/// Called when <see cref="IAdornmentManager.IsActive"/> property value changes.
		/// </summary>
		protected override void OnIsActiveChanged() {
			this.View.InvalidateRender();
		}

		/// <summary>
		/// Creates a new <see cref="IndentationGuideAdornmentManager"/> object for the specified <see cref="ITextView"/>.
		/// </summary>
		/// <param name="view">A <see cref="ITextView"/>.</param>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA1806:DoNotIgnoreMethodResults", MessageId = "QuaneniaSoftware.Windows.Controls.SyntaxEditor.Adornments.Implementation.IndentationGuideAdornmentManager")]
		public static void Cache(ITextView view) {
			// The new instance is not kept here, which is what the suppression attribute covers.
			new IndentationGuideAdornmentManager(view);
		}

		/// <summary>
		/// Updates the printer view's print settings to match the current indentation guides settings.
		/// </summary>
		private void UpdatePrintSettings() {
			var printerView = this.View as IPrinterView;
			// Printer views follow the print settings, and other views follow the editor's own
			// setting.
			this.IsActive = (printerView != null ? printerView.SyntaxEditor.PrintSettings.AreIndentationGuidesVisible : this.View.SyntaxEditor.AreIndentationGuidesVisible);
		}
	}
}
