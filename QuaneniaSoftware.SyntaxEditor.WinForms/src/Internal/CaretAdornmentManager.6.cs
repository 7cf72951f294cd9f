/*
 * Shows one caret adornment for each selection range end that falls on a visible view line, or for
 * the single position that PXc returns when it has a value. UpdateCarets chooses the ranges, and
 * UpdateCaretPositions walks the visible lines and ranges together to place carets in order. It
 * reuses existing adornments, removes any left over, records which one is primary and then
 * recomputes opacities. Opacity is 0 when the caret is hidden, 0.3 in overwrite mode and 1
 * otherwise; non-primary carets get 0.4 of that. Closing unhooks layout events and removes every
 * caret.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Collections.Generic;
using System.Windows.Forms;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments.Implementation;
using QuaneniaSoftware.UI.WinForms;
using QuaneniaSoftware.UI.WinForms.Controls.Primitives;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;

namespace QuaneniaSoftware.Internal {

	internal partial class CaretAdornmentManager : AdornmentManagerBase<IEditorView> {
		/// <summary>
		/// Caret bounds depend on line layout, so every text area layout repositions all carets.
		/// </summary>
		private void OnTextAreaLayout(object sender, TextViewTextAreaLayoutEventArgs e) {
			this.UpdateCarets();
		}

		private double GetCaretOpacity(H9r editor) {
			if (this.IsCaretVisible)
				return editor.IsOverwriteModeActive ? 0.3 : 1.0;
			return 0.0;
		}

		/// <summary>
		/// Removes from the end back to startIndex, first from the adornment layer and then from
		/// the list. A startIndex at or past the count does nothing, and 0 clears all carets.
		/// </summary>
		private void RemoveCarets(int startIndex) {
			if (this.carets != null && startIndex < this.carets.Count) {
				for (var k = this.carets.Count - 1; k >= startIndex; k--)
					base.AdornmentLayer.RemoveAdornment(AdornmentChangeReason.Other, this.carets[k]);
				this.carets.RemoveRange(startIndex, this.carets.Count - startIndex);
			}
		}
		
		/// <summary>
		/// UpdateCaretPositions asks for consecutive indexes, so appending a single new adornment
		/// at (0, 0) is enough to grow the list. It uses the current caret color and opacity, and
		/// Math.Min returns the last caret if an index ever skips ahead.
		/// </summary>
		private IAdornment GetCaret(H9r editor, int index) {
			if (this.carets == null) 
				this.carets = new List<IAdornment>();
			if (index >= this.carets.Count)
				this.carets.Add(base.AdornmentLayer.AddAdornment(AdornmentChangeReason.Other, CreateCaretElement(this.View, editor.AXn(), this.GetCaretOpacity(editor)), new Point(0, 0), this, null));
			return this.carets[Math.Min(this.carets.Count - 1, index)];
		}
		
		private List<IAdornment> carets;
		
		private bool isCaretVisible;
		
		/// <summary>
		/// Index into carets of the caret for the primary selection range, or -1 when that range
		/// has no visible caret.
		/// </summary>
		private int primaryIndex;

		public static CaretAdornmentManager Create(IEditorView view) {
			return new CaretAdornmentManager(view);
		}
		
		/// <summary>
		/// For example, with the caret visible in overwrite mode the base opacity is 0.3: the
		/// primary caret gets 0.3 and each other caret gets 0.4 × 0.3 = 0.12.
		/// </summary>
		private void UpdateCaretOpacities(H9r editor) {
			if (this.carets != null && this.carets.Count > 0) {
				double opacity = this.GetCaretOpacity(editor);
				for (int index = this.carets.Count - 1; index >= 0; index--) {
					CaretElement element = this.carets[index].VisualElement as CaretElement;
					if (element != null)
						element.CaretOpacity = (index == this.primaryIndex ? 1.0 : 0.4) * opacity;
				}
			}
		}

		public bool IsCaretVisible {
			get {
				return this.isCaretVisible;
			}
			// Opacities are recomputed only when the value actually changes.
			private set {
				if (this.isCaretVisible != value) {
					this.isCaretVisible = value;
					this.UpdateCaretOpacities(this.View.SyntaxEditor.x01());
				}
			}
		}
		
		protected override void OnClosed() {
			base.View.TextAreaLayout -= new EventHandler<TextViewTextAreaLayoutEventArgs>(this.OnTextAreaLayout);
			this.RemoveCarets(0);
			base.OnClosed();
		}

		public void UpdateCaretAppearance() {
			if (this.carets != null && this.carets.Count > 0) {
				H9r editor = this.View.SyntaxEditor.x01();
				this.UpdateCaretOpacities(editor);
				foreach (IAdornment caret in this.carets) {
					CaretElement element = caret.VisualElement as CaretElement;
					if (element != null && element.CaretColor != editor.AXn())
						element.CaretColor = editor.AXn();
				}
			}
		}

		/// <summary>
		/// When PXc yields a position, a one-range collection with primary index 0 replaces the
		/// selection ranges. Nothing happens if there is no view or no visible lines.
		/// </summary>
		public void UpdateCarets() {
			IEditorView view = this.View;
			if (view != null) {
				ITextViewLineCollection lines = view.VisibleViewLines;
				if (lines != null) {
					TextPosition? position = view.SyntaxEditor.x01().PXc(view);
					ITextPositionRangeCollection ranges = position.HasValue ? TextPositionRange.CreateCollection(new TextPositionRange[] { new TextPositionRange(position.Value) }, 0) : view.Selection.Ranges;
					this.UpdateCaretPositions(ranges, lines);
				}
			}
		}
		
		/// <summary>
		/// Relies on ranges being sorted, so one forward pass over both lines and ranges places
		/// every visible caret.
		/// </summary>
		private void UpdateCaretPositions(ITextPositionRangeCollection ranges, ITextViewLineCollection lines) {
			int caretIndex = 0;
			int primaryCaretIndex = -1;
			if (lines.Count > 0) {
				// A negative result is the complement of the insertion point, which is the first
				// range at or after the first visible line start.
				int rangeIndex = ranges.BinarySearch(lines[0].StartPosition);
				if (rangeIndex < 0)
					rangeIndex = ~rangeIndex;
				if (rangeIndex < ranges.Count) {
					TextPositionRange range = ranges[rangeIndex];
					TextPosition position = range.EndPosition;
					H9r editor = this.View.SyntaxEditor.x01();
					foreach (ITextViewLine line in lines) {
						TextPosition startPosition = line.StartPosition;
						TextPosition maxPosition = line.MaxPosition;
						while (rangeIndex < ranges.Count) {
							if (position >= startPosition && position <= maxPosition) {
								// An end position with far affinity at the end of a soft-wrapped
								// line is left for the next line, so it is drawn at the start of
								// the continuation line instead.
								if (position.HasFarAffinity && position == maxPosition && !line.HasHardLineBreak && !line.IsLastLine)
									break;
								Rectangle bounds = editor.MXT(line, position);
								if (rangeIndex == ranges.PrimaryIndex)
									primaryCaretIndex = caretIndex;
								IAdornment caret = this.GetCaret(editor, caretIndex++);
								caret.Location = new Point(bounds.X, line.TextBounds.Y + bounds.Y);
								CaretElement element = caret.VisualElement as CaretElement;
								if (element != null) {
									element.CaretWidth = bounds.Width;
									element.CaretHeight = bounds.Height;
								}
							}
							// A position past this line stays pending, and the outer loop retries
							// it against the next line.
							if (position > maxPosition)
								break;
							if (++rangeIndex >= ranges.Count)
								break;
							range = ranges[rangeIndex];
							position = range.EndPosition;
						}
						if (rangeIndex >= ranges.Count)
							break;
					}
				}
			}
			// caretIndex now equals the number of carets placed, which is 0 with no lines or no
			// ranges in view, so surplus carets from the previous pass are removed.
			this.RemoveCarets(caretIndex);
			this.primaryIndex = primaryCaretIndex;
			this.UpdateCaretOpacities(this.View.SyntaxEditor.x01());
		}

		/// <summary>
		/// Requires XXd(). When SXB() is true, the caret also needs a PXc position; otherwise it
		/// needs the view to be active.
		/// </summary>
		public void UpdateIsCaretVisible() {
			IEditorView view = this.View;
			H9r editor = view.SyntaxEditor.x01();
			this.IsCaretVisible = editor.XXd() && (editor.SXB() ? editor.PXc(view).HasValue : view.IsActive);
		}

		private static UIElement CreateCaretElement(IEditorView view, Color color, double opacity) {
			CaretAdornmentManager.CaretElement element = new CaretAdornmentManager.CaretElement(); 
			element.CaretColor = color;
			element.CaretOpacity = opacity;
			element.EditorView = view;
			return element;
		}

		/// <summary>
		/// Never hit-tested, and sized only from CaretWidth and CaretHeight.
		/// </summary>
		private class CaretElement : UIElement {
			public override bool ContainsLocation(Point location) {
				return false;
			}

			public Color CaretColor {
				get {
					return this.caretColor;
				}
				set {
					this.caretColor = value;
				}
			}

			public int CaretHeight {
				get {
					return this.caretHeight;
				}
				set {
					if (this.caretHeight != value) {
						this.caretHeight = value;
						this.InvalidateMeasure();
					}
				}
			}

			protected override Size MeasureOverride(Graphics graphics, Size availableSize) {
				return new Size(this.CaretWidth, this.CaretHeight);
			}

			/// <summary>
			/// Opacity 0 draws nothing. With an inverted caret, any positive opacity queues an
			/// inversion of the bounds and ignores the color. Otherwise alpha is the opacity
			/// clamped to 0–1 times 255, so 0.4 gives 102.
			/// </summary>
			protected override void OnRender(PaintEventArgs e) {
				if (this.caretOpacity == 0)
					return;
				if (this.caretOpacity > 0 && (this.EditorView?.SyntaxEditor?.UseInvertedCaret ?? false)) {
					base.AddPendingGraphicsInversion(base.Bounds);
					return;
				}
				Color color = this.CaretColor;
				if (this.caretOpacity < 1)
					color = Color.FromArgb((int)(Math.Max(0.0, Math.Min(1.0, this.caretOpacity)) * 255), color);
				using (SolidBrush brush = new SolidBrush(color))
					e.Graphics.FillRectangle(brush, base.Bounds);
			}

			public double CaretOpacity {
				get {
					return this.caretOpacity;
				}
				set {
					// Changing opacity needs only a repaint, while a width or height change
					// remeasures.
					if (this.caretOpacity != value) {
						this.caretOpacity = value;
						this.Invalidate();
					}
				}
			}

			public IEditorView EditorView {
				get {
					return this.editorView;
				}
				set {
					this.editorView = value;
				}
			}

			public int CaretWidth {
				get {
					return this.caretWidth;
				}
				set {
					if (this.caretWidth != value) {
						this.caretWidth = value;
						this.InvalidateMeasure();
					}
				}
			}

			private int caretHeight;
			private double caretOpacity;
			private int caretWidth;
			private Color caretColor;
			private IEditorView editorView;
		}
	}
}
