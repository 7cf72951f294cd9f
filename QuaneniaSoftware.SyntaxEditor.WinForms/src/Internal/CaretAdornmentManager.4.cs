/*
 * Keeps one caret adornment for each visible caret in an editor view's adornment layer, and sets
 * its place, size and fade from the current ranges. UpdateCaretBounds picks either a one-range
 * collection built from vjW's position or the view's selection ranges, resets primaryIndex to -1
 * and passes them to UpdateAdornments. UpdateAdornments walks the visible lines and the ranges
 * together, reuses or creates adornments by index through GetAdornment, and trims any extra ones
 * with RemoveAdornments. The adornments list, isCaretVisible and primaryIndex are shared state
 * read by UpdateOpacity, which runs after each layout pass, on visibility changes and from
 * UpdateCaretAppearance. OnViewTextAreaLayout reruns the bounds update, and OnClosed unsubscribes
 * it and removes every adornment.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.UI.WinForms.Controls.Primitives;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments.Implementation;

namespace QuaneniaSoftware.Internal
{
	internal partial class CaretAdornmentManager : AdornmentManagerBase<IEditorView>
	{
		/// <summary>
		/// Adornments in the order UpdateAdornments places carets on the visible lines, so slot i
		/// holds the i-th caret found; the list is created on first use and grows one entry at a
		/// time in GetAdornment.
		/// </summary>
		private List<IAdornment> adornments;

		private bool isCaretVisible;

		/// <summary>
		/// Slot in adornments of the caret for the primary range, or -1 when the last bounds update
		/// found none on the visible lines; UpdateOpacity draws only that slot at full strength.
		/// </summary>
		private int primaryIndex;

		/// <summary>
		/// Returns the adornment in slot index and creates one when index is at or past the end.
		/// Callers pass 0, 1, 2 and so on in turn, so each call adds at most one; the Math.Min
		/// clamp returns the newest adornment if an index skips ahead.
		/// </summary>
		private IAdornment GetAdornment(dsE editor, int index)
		{
			if (this.adornments == null)
			{
				this.adornments = new List<IAdornment>();
			}
			if (index >= this.adornments.Count)
			{
				UIElement element = CreateCaretElement(this.View, editor.bjc(), this.GetOpacity(editor));
				// New adornments start at the origin; UpdateAdornments moves them as soon as this
				// returns.
				IAdornment adornment = base.AdornmentLayer.AddAdornment(AdornmentChangeReason.Other, element, new Point(0, 0), this, null);
				this.adornments.Add(adornment);
			}
			return this.adornments[Math.Min(this.adornments.Count - 1, index)];
		}

		/// <summary>
		/// Base opacity shared by all carets: 0 when hidden, 0.3 in overwrite mode, otherwise 1.
		/// UpdateOpacity scales it per caret, so a secondary caret in overwrite mode gets 0.4 × 0.3
		/// = 0.12.
		/// </summary>
		private double GetOpacity(dsE editor)
		{
			if (!this.IsCaretVisible)
			{
				return 0.0;
			}
			if (!editor.IsOverwriteModeActive)
			{
				return 1.0;
			}
			return 0.3;
		}

		private void OnViewTextAreaLayout(object sender, TextViewTextAreaLayoutEventArgs e)
		{
			this.UpdateCaretBounds();
		}

		/// <summary>
		/// Removes slots from startIndex to the end from both the layer and the list; 0 clears all,
		/// and an index at or past Count does nothing.
		/// </summary>
		private void RemoveAdornments(int startIndex)
		{
			if (this.adornments == null || startIndex >= this.adornments.Count)
			{
				return;
			}
			// Each adornment leaves the layer from the back, and then the list is cut in one
			// RemoveRange call.
			for (int i = this.adornments.Count - 1; i >= startIndex; i--)
			{
				base.AdornmentLayer.RemoveAdornment(AdornmentChangeReason.Other, this.adornments[i]);
			}
			this.adornments.RemoveRange(startIndex, this.adornments.Count - startIndex);
		}

		private void UpdateOpacity(dsE editor)
		{
			if (this.adornments == null || this.adornments.Count <= 0)
			{
				return;
			}
			double opacity = this.GetOpacity(editor);
			for (int index = this.adornments.Count - 1; index >= 0; index--)
			{
				CaretElement element = this.adornments[index].VisualElement as CaretElement;
				if (element != null)
				{
					// The primary caret keeps the base opacity and the others get 40% of it; while
					// primaryIndex is -1, every caret is dimmed.
					element.CaretOpacity = ((index == this.primaryIndex) ? 1.0 : 0.4) * opacity;
				}
			}
		}

		/// <summary>
		/// Matches each range's EndPosition to the visible lines in one forward pass, which depends
		/// on both being ordered by position. A caret inside a line gets the next adornment slot, a
		/// caret before the line is skipped, and a caret past the line waits for a later line.
		/// Afterwards any surplus slots are removed and opacity is refreshed.
		/// </summary>
		private void UpdateAdornments(ITextPositionRangeCollection ranges, ITextViewLineCollection viewLines)
		{
			int adornmentCount = 0;
			if (viewLines.Count > 0)
			{
				// A negative result is treated as the complement of an insertion index, so -3
				// becomes 2, the first range at or after the first visible line's start.
				int rangeIndex = ranges.BinarySearch(viewLines[0].StartPosition);
				if (rangeIndex < 0)
				{
					rangeIndex = ~rangeIndex;
				}
				if (rangeIndex < ranges.Count)
				{
					TextPosition caretPosition = ranges[rangeIndex].EndPosition;
					dsE editor = this.View.SyntaxEditor.FFE();
					foreach (ITextViewLine viewLine in viewLines)
					{
						TextPosition startPosition = viewLine.StartPosition;
						TextPosition maxPosition = viewLine.MaxPosition;
						while (rangeIndex < ranges.Count)
						{
							if (caretPosition >= startPosition && caretPosition <= maxPosition)
							{
								// A far-affinity caret at the very end of a wrapped line is left
								// for the next view line: breaking without advancing rangeIndex
								// retries the same caret there. It is drawn on this line only when
								// the line ends with a hard break or is the last line.
								if (caretPosition.HasFarAffinity && caretPosition == maxPosition && !viewLine.HasHardLineBreak && !viewLine.IsLastLine)
								{
									break;
								}
								Rectangle caretBounds = editor.QjP(viewLine, caretPosition);
								// Remembers which slot shows the primary range so UpdateOpacity
								// can draw it at full strength.
								if (rangeIndex == ranges.PrimaryIndex)
								{
									this.primaryIndex = adornmentCount;
								}
								IAdornment adornment = this.GetAdornment(editor, adornmentCount++);
								Rectangle lineBounds = viewLine.TextBounds;
								// caretBounds.Y is added to the line's Y, while X is used as
								// returned.
								adornment.Location = new Point(caretBounds.X, lineBounds.Y + caretBounds.Y);
								CaretElement element = adornment.VisualElement as CaretElement;
								if (element != null)
								{
									element.CaretWidth = caretBounds.Width;
									element.CaretHeight = caretBounds.Height;
								}
							}
							// A caret beyond this line stays current for the next line instead of
							// being skipped.
							if (caretPosition > maxPosition)
							{
								break;
							}
							rangeIndex++;
							if (rangeIndex >= ranges.Count)
							{
								break;
							}
							caretPosition = ranges[rangeIndex].EndPosition;
						}
						// Once every range is placed, the remaining lines are not scanned.
						if (rangeIndex >= ranges.Count)
						{
							break;
						}
					}
				}
			}
			// Drops slots left from earlier passes; going from 3 carets to 1 removes slots 1 and
			// 2.
			this.RemoveAdornments(adornmentCount);
			// Runs after primaryIndex is final, so the primary caret is the one drawn at full
			// strength.
			this.UpdateOpacity(this.View.SyntaxEditor.FFE());
		}

		public static CaretAdornmentManager Create(IEditorView view)
		{
			return new CaretAdornmentManager(view);
		}

		public bool IsCaretVisible
		{
			get
			{
				return this.isCaretVisible;
			}
			private set
			{
				// Only a real change refreshes opacity.
				if (this.isCaretVisible == value)
				{
					return;
				}
				this.isCaretVisible = value;
				this.UpdateOpacity(this.View.SyntaxEditor.FFE());
			}
		}

		protected override void OnClosed()
		{
			this.View.TextAreaLayout -= this.OnViewTextAreaLayout;
			this.RemoveAdornments(0);
			base.OnClosed();
		}

		/// <summary>
		/// Reapplies opacity, which depends on visibility, overwrite mode and primaryIndex, and the
		/// colour from bjc to existing adornments. It does nothing before any adornment exists.
		/// </summary>
		public void UpdateCaretAppearance()
		{
			if (this.adornments == null || this.adornments.Count <= 0)
			{
				return;
			}
			dsE editor = this.View.SyntaxEditor.FFE();
			this.UpdateOpacity(editor);
			foreach (IAdornment adornment in this.adornments)
			{
				CaretElement element = adornment.VisualElement as CaretElement;
				if (element != null && element.CaretColor != editor.bjc())
				{
					element.CaretColor = editor.bjc();
				}
			}
		}

		public void UpdateCaretBounds()
		{
			IEditorView view = this.View;
			if (view == null)
			{
				return;
			}
			ITextViewLineCollection visibleViewLines = view.VisibleViewLines;
			if (visibleViewLines != null)
			{
				// When vjW returns a position, only a one-range collection built from it is laid
				// out; otherwise every selection range gets a caret.
				TextPosition? textPosition = view.SyntaxEditor.FFE().vjW(view);
				ITextPositionRangeCollection textPositionRangeCollection = (textPosition != null) ? TextPositionRange.CreateCollection(new TextPositionRange[]
				{
					new TextPositionRange(textPosition.Value)
				}, 0) : view.Selection.Ranges;
				// Reset first, so a primary range outside the visible lines leaves no slot marked
				// primary.
				this.primaryIndex = -1;
				this.UpdateAdornments(textPositionRangeCollection, visibleViewLines);
			}
		}

		public void UpdateCaretVisibility()
		{
			IEditorView view = this.View;
			dsE editor = view.SyntaxEditor.FFE();
			// Visible only when Vjk() holds and then, if RjJ() holds, when vjW finds a position
			// for this view, or otherwise when the view is active.
			bool visible = editor.Vjk() && (editor.RjJ() ? editor.vjW(view).HasValue : view.IsActive);
			this.IsCaretVisible = visible;
		}

		private static UIElement CreateCaretElement(IEditorView view, Color color, double opacity)
		{
			return new CaretElement
			{
				CaretColor = color,
				CaretOpacity = opacity,
				EditorView = view
			};
		}

		/// <summary>
		/// Visual for one caret. It fills its bounds with CaretColor at an alpha taken from
		/// CaretOpacity, or queues an inversion when the editor sets UseInvertedCaret. It never
		/// claims a point for hit testing.
		/// </summary>
		private class CaretElement : UIElement
		{
			private int height;

			private double opacity;

			private int width;

			private Color color;

			private IEditorView view;

			public CaretElement()
			{
				RuntimeInitializer.Initialize();
			}

			public override bool ContainsLocation(Point point)
			{
				return false;
			}

			public Color CaretColor
			{
				get
				{
					return this.color;
				}
				set
				{
					this.color = value;
				}
			}

			/// <summary>
			/// Width and height changes trigger a new measure, since MeasureOverride reports
			/// exactly CaretWidth × CaretHeight.
			/// </summary>
			public int CaretHeight
			{
				get
				{
					return this.height;
				}
				set
				{
					if (this.height != value)
					{
						this.height = value;
						base.InvalidateMeasure();
					}
				}
			}

			/// <summary>
			/// Opacity changes need only a repaint, not a new measure.
			/// </summary>
			public double CaretOpacity
			{
				get
				{
					return this.opacity;
				}
				set
				{
					if (this.opacity != value)
					{
						this.opacity = value;
						base.Invalidate();
					}
				}
			}

			public int CaretWidth
			{
				get
				{
					return this.width;
				}
				set
				{
					if (this.width != value)
					{
						this.width = value;
						base.InvalidateMeasure();
					}
				}
			}

			public IEditorView EditorView
			{
				get
				{
					return this.view;
				}
				set
				{
					this.view = value;
				}
			}

			protected override Size MeasureOverride(Graphics graphics, Size availableSize)
			{
				return new Size(this.CaretWidth, this.CaretHeight);
			}

			protected override void OnRender(PaintEventArgs e)
			{
				if (this.opacity == 0.0)
				{
					return;
				}
				// In inverted mode the bounds are handed to a pending inversion instead of being
				// filled; a missing view or SyntaxEditor counts as not inverted.
				if (this.opacity > 0.0)
				{
					IEditorView editorView = this.EditorView;
					bool? useInvertedCaret = editorView?.SyntaxEditor?.UseInvertedCaret;
					if (useInvertedCaret.GetValueOrDefault())
					{
						base.AddPendingGraphicsInversion(base.Bounds);
						return;
					}
				}
				Color fillColor = this.CaretColor;
				// Below full opacity the value is clamped to 0..1 and scaled to an alpha byte: 0.4
				// gives (int)(0.4 × 255) = 102.
				if (this.opacity < 1.0)
				{
					fillColor = Color.FromArgb((int)(Math.Max(0.0, Math.Min(1.0, this.opacity)) * 255.0), fillColor);
				}
				using (SolidBrush brush = new SolidBrush(fillColor))
				{
					e.Graphics.FillRectangle(brush, base.Bounds);
				}
			}
		}
	}
}
