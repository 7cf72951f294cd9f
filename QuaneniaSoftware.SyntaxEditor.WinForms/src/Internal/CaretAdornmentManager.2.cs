/*
 * Keeps one caret adornment per visible caret in the editor view's adornment layer, and keeps each
 * one's position, size, color and opacity in step with the selection. OnViewTextAreaLayout calls
 * UpdateCarets, which picks the ranges to show: the selection's ranges, or a single position from
 * MB1 when that has a value. UpdateCaretAdornments then walks those ranges against the visible
 * view lines, reuses or creates adornments in order through GetCaretAdornment, and trims any
 * surplus. The primaryIndex field is reset before each walk and links the primary range to its
 * adornment, so UpdateCaretColors and UpdateCaretOpacities can set that caret apart.
 * IsCaretVisible, set through UpdateCaretVisibility, scales every caret's opacity, and each
 * CaretElement paints its own rectangle.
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
		/// Adornments in visible-caret order, created lazily; the adornment at index i belongs to
		/// the i-th caret placed by UpdateCaretAdornments.
		/// </summary>
		private List<IAdornment> caretAdornments;

		/// <summary>
		/// Backing value for IsCaretVisible; changes go through the setter so that opacities are
		/// refreshed.
		/// </summary>
		private bool isCaretVisible;

		/// <summary>
		/// Index in caretAdornments of the primary caret, or -1 when the primary range has no
		/// visible caret; UpdateCarets resets it before each walk.
		/// </summary>
		private int primaryIndex;

		private IAdornment GetCaretAdornment(NDO caretController, int index)
		{
			if (caretAdornments == null)
			{
				caretAdornments = new List<IAdornment>();
			}
			// At most one adornment is added per call, so callers must ask for indexes in order.
			// With three adornments, index 3 creates a fourth and returns it; any larger index
			// would return the last one.
			if (index >= caretAdornments.Count)
			{
				UIElement visualElement = CreateCaretElement(base.View, caretController.PrY(), GetCaretOpacity(caretController));
				IAdornment adornment = base.AdornmentLayer.AddAdornment(AdornmentChangeReason.Other, visualElement, new Point(0, 0), this, null);
				caretAdornments.Add(adornment);
			}
			return caretAdornments[Math.Min(caretAdornments.Count - 1, index)];
		}

		private double GetCaretOpacity(NDO caretController)
		{
			if (!IsCaretVisible)
			{
				return 0.0;
			}
			// Overwrite mode draws the caret at 0.3 opacity, while a hidden caret is fully
			// transparent.
			if (!caretController.IsOverwriteModeActive)
			{
				return 1.0;
			}
			return 0.3;
		}

		private void OnViewTextAreaLayout(object sender, TextViewTextAreaLayoutEventArgs e)
		{
			UpdateCarets();
		}

		private void RemoveCaretAdornments(int startIndex)
		{
			if (caretAdornments != null && startIndex < caretAdornments.Count)
			{
				// Each adornment leaves the layer before the list is shortened. startIndex 0
				// clears everything; with five adornments and startIndex 3, it removes indexes 4
				// and 3, then calls RemoveRange(3, 2).
				for (int index = caretAdornments.Count - 1; index >= startIndex; index--)
				{
					base.AdornmentLayer.RemoveAdornment(AdornmentChangeReason.Other, caretAdornments[index]);
				}
				caretAdornments.RemoveRange(startIndex, caretAdornments.Count - startIndex);
			}
		}

		private void UpdateCaretOpacities(NDO caretController)
		{
			if (caretAdornments != null && caretAdornments.Count > 0)
			{
				double opacity = GetCaretOpacity(caretController);
				for (int index = caretAdornments.Count - 1; index >= 0; index--)
				{
					if (caretAdornments[index].VisualElement is CaretElement)
					{
						// When lrs() is true, every caret gets the same opacity. Otherwise
						// non-primary carets get 40 percent of it, for example 0.4 × 0.3 = 0.12 in
						// overwrite mode.
						if (caretController.lrs())
						{
							((CaretElement)caretAdornments[index].VisualElement).CaretOpacity = opacity;
						}
						else
						{
							((CaretElement)caretAdornments[index].VisualElement).CaretOpacity = ((index != primaryIndex) ? 0.4 : 1.0) * opacity;
						}
					}
				}
			}
		}

		private void UpdateCaretAdornments(ITextPositionRangeCollection ranges, ITextViewLineCollection viewLines)
		{
			int caretCount = 0;
			if (viewLines.Count > 0)
			{
				// Finds the first range at or after the top visible line's start; a negative
				// result is the complement of the insertion point, so ~ turns it back into that
				// index.
				int index = ranges.BinarySearch(viewLines[0].StartPosition);
				if (index < 0)
				{
					index = ~index;
				}
				if (index < ranges.Count)
				{
					// Carets are drawn at each range's EndPosition.
					TextPosition position = ranges[index].EndPosition;
					NDO caretController = base.View.SyntaxEditor.uZ1();
					foreach (ITextViewLine viewLine in viewLines)
					{
						TextPosition startPosition = viewLine.StartPosition;
						TextPosition maxPosition = viewLine.MaxPosition;
						while (index < ranges.Count)
						{
							if (position >= startPosition && position <= maxPosition)
							{
								// A far-affinity position at the end of a soft-wrapped line
								// belongs to the next line, so the loop breaks without advancing
								// and the same position is tried against the next view line.
								if (position.HasFarAffinity && position == maxPosition && !viewLine.HasHardLineBreak && !viewLine.IsLastLine)
								{
									break;
								}
								// The rectangle's Y is relative to the line, which is why the
								// line's TextBounds.Y is added below.
								Rectangle rectangle = caretController.gBM(viewLine, position);
								if (index == ranges.PrimaryIndex)
								{
									primaryIndex = caretCount;
								}
								IAdornment adornment = GetCaretAdornment(caretController, caretCount++);
								adornment.Location = new Point(rectangle.X, viewLine.TextBounds.Y + rectangle.Y);
								CaretElement caretElement = adornment.VisualElement as CaretElement;
								if (caretElement != null)
								{
									caretElement.CaretWidth = rectangle.Width;
									caretElement.CaretHeight = rectangle.Height;
								}
							}
							// A position past this line stays pending for the next line; otherwise
							// the range is consumed, whether or not it was drawn.
							if (position > maxPosition || ++index >= ranges.Count)
							{
								break;
							}
							position = ranges[index].EndPosition;
						}
						if (index >= ranges.Count)
						{
							break;
						}
					}
				}
			}
			// Adornments beyond the carets placed this time are removed, then colors and opacities
			// are applied to the remaining ones.
			RemoveCaretAdornments(caretCount);
			UpdateCaretColors();
		}

		public static CaretAdornmentManager Create(IEditorView view)
		{
			return new CaretAdornmentManager(view);
		}

		public bool IsCaretVisible
		{
			get
			{
				return isCaretVisible;
			}
			private set
			{
				// Opacities are recomputed only when the value actually changes.
				if (isCaretVisible != value)
				{
					isCaretVisible = value;
					UpdateCaretOpacities(base.View.SyntaxEditor.uZ1());
				}
			}
		}

		protected override void OnClosed()
		{
			base.View.TextAreaLayout -= OnViewTextAreaLayout;
			// Index 0 removes every caret adornment from the layer.
			RemoveCaretAdornments(0);
			base.OnClosed();
		}

		public void UpdateCaretColors()
		{
			if (caretAdornments == null || caretAdornments.Count <= 0)
			{
				return;
			}
			NDO caretController = base.View.SyntaxEditor.uZ1();
			UpdateCaretOpacities(caretController);
			// Distinct primary and secondary colors (DrJ and CrS) apply only when there is more
			// than one caret and lrs() is true; otherwise all carets use PrY().
			bool hasMultipleCarets = caretAdornments.Count > 1;
			Color defaultColor = caretController.PrY();
			for (int index = caretAdornments.Count - 1; index >= 0; index--)
			{
				CaretElement caretElement = caretAdornments[index].VisualElement as CaretElement;
				if (caretElement != null)
				{
					Color color = ((!hasMultipleCarets || !caretController.lrs()) ? defaultColor : ((index != primaryIndex) ? caretController.CrS() : caretController.DrJ()));
					if (caretElement.CaretColor != color)
					{
						caretElement.CaretColor = color;
					}
				}
			}
		}

		public void UpdateCarets()
		{
			IEditorView view = base.View;
			if (view != null)
			{
				ITextViewLineCollection visibleViewLines = view.VisibleViewLines;
				if (visibleViewLines != null)
				{
					// When MB1 has a value, a one-range collection at that position, with primary
					// index 0, replaces the selection's ranges.
					TextPosition? textPosition = view.SyntaxEditor.uZ1().MB1(view);
					ITextPositionRangeCollection textRanges = ((!textPosition.HasValue) ? view.Selection.Ranges : TextPositionRange.CreateCollection(new TextPositionRange[1]
					{
						new TextPositionRange(textPosition.Value)
					}, 0));
					// Reset here so that a primary range scrolled out of view leaves no adornment
					// marked as primary.
					primaryIndex = -1;
					UpdateCaretAdornments(textRanges, visibleViewLines);
				}
			}
		}

		public void UpdateCaretVisibility()
		{
			IEditorView view = base.View;
			NDO caretController = view.SyntaxEditor.uZ1();
			// The caret shows only when ArP() is true and either MB1 has a value for this view (if
			// tr8() is true) or the view is active (otherwise).
			IsCaretVisible = caretController.ArP() && ((caretController.tr8()) ? caretController.MB1(view).HasValue : view.IsActive);
		}

		private static UIElement CreateCaretElement(IEditorView view, Color color, double opacity)
		{
			CaretElement caretElement = new CaretElement();
			caretElement.CaretColor = color;
			caretElement.CaretOpacity = opacity;
			caretElement.EditorView = view;
			return caretElement;
		}

		private class CaretElement : UIElement
		{
			private int caretHeight;

			private double caretOpacity;

			private int caretWidth;

			private Color caretColor;

			private IEditorView editorView;

			/// <summary>
			/// Returns false for every point, so the caret never claims a location.
			/// </summary>
			public override bool ContainsLocation(Point location)
			{
				return false;
			}

			public Color CaretColor
			{
				get
				{
					return caretColor;
				}
				set
				{
					caretColor = value;
				}
			}

			public int CaretHeight
			{
				get
				{
					return caretHeight;
				}
				set
				{
					if (caretHeight != value)
					{
						caretHeight = value;
						InvalidateMeasure();
					}
				}
			}

			/// <summary>
			/// The measured size is exactly the caret rectangle set by UpdateCaretAdornments; the
			/// width and height setters invalidate measure so this is rerun.
			/// </summary>
			protected override Size MeasureOverride(Graphics graphics, Size availableSize)
			{
				return new Size(CaretWidth, CaretHeight);
			}

			protected override void OnRender(PaintEventArgs e)
			{
				if (caretOpacity == 0.0)
				{
					return;
				}
				// With UseInvertedCaret, the bounds are queued for inversion instead of being
				// painted, so CaretColor is not used.
				if (caretOpacity > 0.0 && EditorView?.SyntaxEditor?.UseInvertedCaret == true)
				{
					AddPendingGraphicsInversion(base.Bounds);
					return;
				}
				Color color = CaretColor;
				if (caretOpacity < 1.0)
				{
					// Opacity is clamped to 0–1 and becomes the alpha while the RGB of CaretColor
					// is kept; 0.4 gives alpha 102. At 1.0, the color's own alpha is used.
					color = Color.FromArgb((int)(Math.Max(0.0, Math.Min(1.0, caretOpacity)) * 255.0), color);
				}
				SolidBrush solidBrush = new SolidBrush(color);
				try
				{
					e.Graphics.FillRectangle(solidBrush, base.Bounds);
				}
				finally
				{
					if (solidBrush != null)
					{
						solidBrush.Dispose();
					}
				}
			}

			public double CaretOpacity
			{
				get
				{
					return caretOpacity;
				}
				set
				{
					if (caretOpacity != value)
					{
						caretOpacity = value;
						Invalidate();
					}
				}
			}

			public IEditorView EditorView
			{
				get
				{
					return editorView;
				}
				set
				{
					editorView = value;
				}
			}

			public int CaretWidth
			{
				get
				{
					return caretWidth;
				}
				set
				{
					if (caretWidth != value)
					{
						caretWidth = value;
						InvalidateMeasure();
					}
				}
			}
		}
	}
}
