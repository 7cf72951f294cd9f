/*
 * Keeps an indicator adornment at the end position of each selection range that lands on a visible
 * view line, or at the single drag position while a drag has one. Adornments live in a list in
 * placement order and are reused between passes: each pass repositions them from index 0 upward,
 * creates any that are missing and removes the leftovers. Opacity comes in two layers. A shared
 * level follows IsDrawingIndicatorsOnTop and overwrite mode, and each element scales it by whether
 * its range is the primary one, so _primaryMatchIndex must be set before a pass places anything.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.UI.WinForms;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.Primitives;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments.Implementation;

namespace QuaneniaSoftware.Internal {
	internal partial class MatchBraceAdornmentManager : AdornmentManagerBase<IEditorView> {

		/// <summary>
		/// Indexed in placement order, so index n is the nth visible range end found during the
		/// current pass.
		/// </summary>
		private List<IAdornment> _adornments;
		private bool _isDrawingIndicatorsOnTop;
		/// <summary>
		/// Position of the primary range in the collection used for the latest pass.
		/// UpdateOpacities compares list indices against it.
		/// </summary>
		private int _primaryMatchIndex;

		private IAdornment CreateAdornment(CaretState state, int index) {
			// Create the adornment element and the adornment if necessary
			if (_adornments == null)
				_adornments = new List<IAdornment>();

			// Callers pass indices 0, 1, 2 and so on in sequence, so a missing element is always
			// appended at the end. The Math.Min below only clamps an index that skips ahead.
			if (index >= this._adornments.Count) {
				UIElement adornmentElement = MatchBraceAdornmentManager.CreateAdornmentElement(this.View, state.GetCaretColor(), this.GetOpacity(state));
				IAdornment adornment = AdornmentLayer.AddAdornment(AdornmentChangeReason.Other, adornmentElement, new Point(0, 0), this);
				this._adornments.Add(adornment);
			}
			return this._adornments[Math.Min(this._adornments.Count - 1, index)];
		}

		private static UIElement CreateAdornmentElement(IEditorView view, Color color, double opacity) {
			IndicatorElement element = new IndicatorElement();
			element.Color = color;
			element.Opacity = opacity;
			element.View = view;
			return element;
		}

		/// <summary>
		/// Gives 0 when indicators are not drawn on top, which hides every element. Otherwise it
		/// gives 0.3 in overwrite mode and 1 in other modes.
		/// </summary>
		private double GetOpacity(CaretState state) {
			if (this.IsDrawingIndicatorsOnTop) {
				if (state.IsOverwriteModeActive)
					return 0.3;
				return 1;
			}
			return 0;
		}
		
		private void OnLayout(object sender, TextViewTextAreaLayoutEventArgs e) {
			this.UpdateAdornments();
		}

		private void RemoveAdornments(int startingIndex) {
			if ((this._adornments == null) || (startingIndex >= this._adornments.Count))
				return;

			// Removes from the layer back to front, then trims the list in one call. Index 0
			// clears everything.
			for (int index = this._adornments.Count - 1; index >= startingIndex; index--)
				AdornmentLayer.RemoveAdornment(AdornmentChangeReason.Other, this._adornments[index]);

			this._adornments.RemoveRange(startingIndex, (this._adornments.Count - startingIndex));
		}

		private void UpdateOpacities(CaretState state) {
			if ((this._adornments == null) || (this._adornments.Count <= 0))
				return;

			double opacity = this.GetOpacity(state);
			// The primary range keeps the full shared level and the others get 0.4 of it: in
			// overwrite mode a secondary indicator ends at 0.4 × 0.3 = 0.12.
			for (int index = this._adornments.Count - 1; index >= 0; index--) {
				IndicatorElement element = this._adornments[index].VisualElement as IndicatorElement;
				if (element != null)
					element.Opacity = (index == this._primaryMatchIndex ? 1 : 0.4) * opacity;
			}
		}

		/// <summary>
		/// Walks the sorted ranges and the visible lines in step, so each is visited at most once.
		/// Ranges and lines must both be in document order.
		/// </summary>
		private void UpdateAdornments(ITextPositionRangeCollection ranges, ITextViewLineCollection viewLines) {
			int adornmentIndex = 0;

			if (viewLines.Count > 0) {
				// A negative result is the complement of the insertion point, which is the first
				// range at or after the first visible line. That range is then compared by its end
				// position.
				int rangeIndex = ranges.BinarySearch(viewLines[0].StartPosition);
				if (rangeIndex < 0)
					rangeIndex = ~rangeIndex;

				if (rangeIndex < ranges.Count) {
					TextPosition position = ranges[rangeIndex].EndPosition;
					CaretState state = this.View.SyntaxEditor.GetCaretState();

					foreach (ITextViewLine viewLine in viewLines) {
						TextPosition startPosition = viewLine.StartPosition;
						TextPosition maxPosition = viewLine.MaxPosition;

						// A position before the line's start is neither drawn nor past the line,
						// so the loop just moves to the next range.
						while (rangeIndex < ranges.Count) {
							if ((position >= startPosition) && (position <= maxPosition)) {
								// A far-affinity position at the end of a wrapped line is shown on the next line
								if (position.HasFarAffinity && (position == maxPosition) && !viewLine.HasHardLineBreak && !viewLine.IsLastLine)
									break;

								// The caret bounds have a Y relative to the line, which is why the
								// line's TextBounds.Y is added below.
								Rectangle caretBounds = state.GetCaretBounds(viewLine, position);
								IAdornment adornment = this.CreateAdornment(state, adornmentIndex++);
								adornment.Location = new Point(caretBounds.X, viewLine.TextBounds.Y + caretBounds.Y);

								IndicatorElement element = adornment.VisualElement as IndicatorElement;
								if (element != null) {
									element.Width = caretBounds.Width;
									element.Height = caretBounds.Height;
								}
							}

							// This position belongs to a later line. The loop keeps the range
							// index, so the same position is tested against the next line.
							if (position > maxPosition)
								break;

							if (++rangeIndex < ranges.Count)
								position = ranges[rangeIndex].EndPosition;
						}

						// All ranges are used up, so the remaining lines cannot hold an indicator.
						if (rangeIndex >= ranges.Count)
							break;
					}
				}
			}

			// Whatever was not reused in this pass, including everything when no lines or ranges
			// matched, is removed before opacities are refreshed.
			this.RemoveAdornments(adornmentIndex);
			this.UpdateOpacities(this.View.SyntaxEditor.GetCaretState());
		}

		public static MatchBraceAdornmentManager Create(IEditorView view) {
			return new MatchBraceAdornmentManager(view);
		}

		/// <summary>
		/// Set only through UpdateVisibility. A real change reapplies opacities to the existing
		/// elements.
		/// </summary>
		public bool IsDrawingIndicatorsOnTop {
			get { return this._isDrawingIndicatorsOnTop; }
			private set {
				if (this._isDrawingIndicatorsOnTop != value) {
					this._isDrawingIndicatorsOnTop = value;
					this.UpdateOpacities(this.View.SyntaxEditor.GetCaretState());
				}
			}
		}

		/// <summary>
		/// Stops layout notifications before removing the adornments, so no later pass recreates
		/// them on the closed layer.
		/// </summary>
		protected override void OnClosed() {
			this.View.TextAreaLayout -= new EventHandler<TextViewTextAreaLayoutEventArgs>(this.OnLayout);
			this.RemoveAdornments(0);

			base.OnClosed();
		}
		
		/// <summary>
		/// Recolors only existing elements with the current caret color. Elements created later
		/// take the caret color when they are built.
		/// </summary>
		public void UpdateColors() {
			if ((this._adornments == null) || (this._adornments.Count <= 0))
				return;

			CaretState state = this.View.SyntaxEditor.GetCaretState();
			this.UpdateOpacities(state);

			Color caretColor = state.GetCaretColor();
			foreach (IAdornment adornment in this._adornments) {
				IndicatorElement element = adornment.VisualElement as IndicatorElement;
				if ((element != null) && (element.Color != caretColor))
					element.Color = caretColor;
			}
		}

		public void UpdateAdornments() {
			IEditorView view = this.View;
			if (view == null)
				return;

			ITextViewLineCollection viewLines = view.VisibleViewLines;
			if (viewLines == null)
				return;

			ITextPositionRangeCollection matchedRanges;
			// While a drag has a target position, that lone position replaces the selection and
			// becomes primary index 0.
			TextPosition? dragPosition = view.SyntaxEditor.GetCaretState().GetDragCaretPosition(view);
			if (dragPosition.HasValue)
				matchedRanges = TextPositionRange.CreateCollection(new TextPositionRange[] { new TextPositionRange(dragPosition.Value) }, 0);
			else
				matchedRanges = view.Selection.Ranges;

			this._primaryMatchIndex = matchedRanges.PrimaryIndex;
			this.UpdateAdornments(matchedRanges, viewLines);
		}

		public void UpdateVisibility() {
			IEditorView view = this.View;
			CaretState state = view.SyntaxEditor.GetCaretState();
			// Visible only when the caret is visible and, during a drag, when a drag position
			// exists, or otherwise when the view is active.
			this.IsDrawingIndicatorsOnTop = state.IsCaretVisible() && (state.IsDragging() ? state.GetDragCaretPosition(view).HasValue : view.IsActive);
		}
			
	}
}
