/*
 * Keeps one caret adornment for each selection range end that falls on a visible view line,
 * reusing adornments by position and removing any left over. qPV is the entry point: it picks the
 * selection ranges, or a single position when Hun().Ag7 yields one, and UpdateAdornments walks
 * ranges and visible lines together to place and size each caret. Opacity is the product of a
 * visibility factor (0 hidden, 1 normal, 0.3 in overwrite mode) and a weight (1 for the primary
 * caret, 0.4 for the rest). lP3 sets visibility, and yPL refreshes opacities and colors on the
 * existing carets.
 */
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Implementation;
using QuaneniaSoftware.UI.WinForms.Controls.Primitives;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments.Implementation;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace QuaneniaSoftware.Internal
{
	internal partial class s9W : AdornmentManagerBase<IEditorView>
	{
		/// <summary>
		/// Renders nothing at opacity 0; at positive opacity with UseInvertedCaret it queues an
		/// inversion of its bounds instead of filling; otherwise it fills its bounds with its
		/// color, alpha-scaled below full opacity.
		/// </summary>
		private class CaretElement : UIElement
		{
			private int height;

			private double opacity;

			private int width;

			private Color caretColor;

			private IEditorView view;

			/// <summary>
			/// Returning false keeps the caret from taking mouse hits away from the text under it.
			/// </summary>
			public override bool ContainsLocation(Point point)
			{
				return false;
			}

			public Color GetColor()
			{
				return caretColor;
			}

			public void SetColor(Color value)
			{
				caretColor = value;
			}

			public int GetHeight()
			{
				return height;
			}

			/// <summary>
			/// Size setters invalidate measure only on a real change; MeasureOverride then reports
			/// width by height.
			/// </summary>
			public void SetHeight(int value)
			{
				if (height != value)
				{
					height = value;
					InvalidateMeasure();
				}
			}

			protected override Size MeasureOverride(Graphics graphics, Size size)
			{
				return new Size(GetWidth(), GetHeight());
			}

			protected override void OnRender(PaintEventArgs e)
			{
				if (opacity == 0.0)
				{
					return;
				}
				if (opacity > 0.0)
				{
					bool? flag = GetView()?.SyntaxEditor?.UseInvertedCaret;
					if (flag.GetValueOrDefault())
					{
						AddPendingGraphicsInversion(base.Bounds);
						return;
					}
				}
				Color color = GetColor();
				if (opacity < 1.0)
				{
					// Opacity is clamped to 0..1 before scaling alpha. Example: a primary
					// overwrite caret at 0.3 gets alpha (int)(0.3*255) = 76.
					color = Color.FromArgb((int)(Math.Max(0.0, Math.Min(1.0, opacity)) * 255.0), color);
				}
				using (SolidBrush brush = new SolidBrush(color))
				{
					e.Graphics.FillRectangle(brush, base.Bounds);
				}
			}

			public double GetOpacity()
			{
				return opacity;
			}

			/// <summary>
			/// Opacity affects only drawing, so it invalidates render rather than measure.
			/// </summary>
			public void SetOpacity(double value)
			{
				if (opacity != value)
				{
					opacity = value;
					Invalidate();
				}
			}

			public IEditorView GetView()
			{
				return view;
			}

			public void SetView(IEditorView value)
			{
				view = value;
			}

			public int GetWidth()
			{
				return width;
			}

			public void SetWidth(int value)
			{
				if (width != value)
				{
					width = value;
					InvalidateMeasure();
				}
			}
		}

		/// <summary>
		/// Created lazily; the list position is the caret's order among the carets placed in the
		/// last update.
		/// </summary>
		private List<IAdornment> adornments;

		private bool isCaretVisible;

		/// <summary>
		/// Index into adornments of the caret for the selection's primary range, or -1 when that
		/// range is not placed.
		/// </summary>
		private int primaryIndex;

		private static s9W instance;

		/// <summary>
		/// Callers request indices in increasing order from 0, so at most one adornment is appended
		/// per call and the Min clamp returns it. New carets start at (0,0) and are positioned by
		/// the caller.
		/// </summary>
		private IAdornment GetAdornment(Rlk caretInfo, int index)
		{
			if (adornments == null)
			{
				adornments = new List<IAdornment>();
			}
			if (index >= adornments.Count)
			{
				UIElement visualElement = CreateCaretElement(View, caretInfo.eg5(), GetCaretOpacity(caretInfo));
				IAdornment iAdornment = AdornmentLayer.AddAdornment(AdornmentChangeReason.Other, visualElement, new Point(0, 0), this, null);
				adornments.Add(iAdornment);
			}
			return adornments[Math.Min(adornments.Count - 1, index)];
		}

		private double GetCaretOpacity(Rlk caretInfo)
		{
			if (!iPi())
			{
				return 0.0;
			}
			if (!caretInfo.IsOverwriteModeActive)
			{
				return 1.0;
			}
			return 0.3;
		}

		private void cP0(object sender, TextViewTextAreaLayoutEventArgs e)
		{
			qPV();
		}

		/// <summary>
		/// Adornments are removed from the layer from the end before the list is trimmed; an index
		/// at or past the count does nothing, and 0 removes all.
		/// </summary>
		private void RemoveAdornmentsFrom(int index)
		{
			if (adornments == null)
			{
				return;
			}
			if (index < adornments.Count)
			{
				for (int num = adornments.Count - 1; num >= index; num--)
				{
					AdornmentLayer.RemoveAdornment(AdornmentChangeReason.Other, adornments[num]);
				}
				adornments.RemoveRange(index, adornments.Count - index);
			}
		}

		private void UpdateOpacities(Rlk caretInfo)
		{
			if (adornments == null || adornments.Count <= 0)
			{
				return;
			}
			double num = GetCaretOpacity(caretInfo);
			for (int num2 = adornments.Count - 1; num2 >= 0; num2--)
			{
				if (!(adornments[num2].VisualElement is CaretElement caretElement))
				{
					continue;
				}
				// Example: a non-primary caret in normal mode gets 0.4*1.0 = 0.4, in overwrite
				// mode 0.4*0.3 = 0.12.
				double value = ((num2 == primaryIndex) ? 1.0 : 0.4) * num;
				caretElement.SetOpacity(value);
			}
		}

		private void UpdateAdornments(ITextPositionRangeCollection ranges, ITextViewLineCollection viewLines)
		{
			int num = 0;
			if (viewLines.Count > 0)
			{
				// A negative search result is complemented into the insertion index, the first
				// range that could end on a visible line.
				int i = ranges.BinarySearch(viewLines[0].StartPosition);
				if (i < 0)
				{
					i = ~i;
				}
				if (i < ranges.Count)
				{
					TextPosition textPosition = ranges[i].EndPosition;
					Rlk rlk = View.SyntaxEditor.Hun();
					foreach (ITextViewLine viewLine in viewLines)
					{
						TextPosition textPosition2 = viewLine.StartPosition;
						TextPosition maxPosition = viewLine.MaxPosition;
						while (i < ranges.Count)
						{
							if (textPosition >= textPosition2 && textPosition <= maxPosition)
							{
								// A far-affinity position at the end of a wrapped line belongs to
								// the next line, so the loop moves to that line without advancing
								// the range.
								if (textPosition.HasFarAffinity && textPosition == maxPosition && !viewLine.HasHardLineBreak && !viewLine.IsLastLine)
								{
									break;
								}
								// The rectangle from egN is line-relative; its Y is shifted by the
								// line's TextBounds.Y.
								Rectangle rectangle = rlk.egN(viewLine, textPosition);
								if (i == ranges.PrimaryIndex)
								{
									primaryIndex = num;
								}
								IAdornment iAdornment = GetAdornment(rlk, num++);
								iAdornment.Location = new Point(rectangle.X, viewLine.TextBounds.Y + rectangle.Y);
								if (iAdornment.VisualElement is CaretElement caretElement)
								{
									caretElement.SetWidth(rectangle.Width);
									caretElement.SetHeight(rectangle.Height);
								}
							}
							// The range advances only when its end lies at or before this line's
							// end; a later end is kept for the following lines.
							if (textPosition <= maxPosition && ++i < ranges.Count)
							{
								textPosition = ranges[i].EndPosition;
								continue;
							}
							break;
						}
						if (i >= ranges.Count)
						{
							break;
						}
					}
				}
			}
			// num counts the carets placed, so any adornments beyond it from an earlier update are
			// discarded.
			RemoveAdornmentsFrom(num);
			UpdateOpacities(View.SyntaxEditor.Hun());
		}

		public static s9W VPC(IEditorView view)
		{
			return new s9W(view);
		}

		public bool iPi()
		{
			return isCaretVisible;
		}

		/// <summary>
		/// Opacities are recomputed only when visibility actually changes.
		/// </summary>
		private void SetIsCaretVisible(bool value)
		{
			if (isCaretVisible != value)
			{
				isCaretVisible = value;
				UpdateOpacities(View.SyntaxEditor.Hun());
			}
		}

		protected override void OnClosed()
		{
			View.TextAreaLayout -= cP0;
			RemoveAdornmentsFrom(0);
			base.OnClosed();
		}

		/// <summary>
		/// Nothing is done until at least one caret adornment exists; colors are updated only where
		/// they differ from eg5().
		/// </summary>
		public void yPL()
		{
			if (adornments == null || adornments.Count <= 0)
			{
				return;
			}
			Rlk caretInfo = View.SyntaxEditor.Hun();
			UpdateOpacities(caretInfo);
			caretInfo.eg5();
			foreach (IAdornment item in adornments)
			{
				if (item.VisualElement is CaretElement caretElement && caretElement.GetColor() != caretInfo.eg5())
				{
					caretElement.SetColor(caretInfo.eg5());
				}
			}
		}

		public void qPV()
		{
			if (View == null)
			{
				return;
			}
			ITextPositionRangeCollection iTextPositionRangeCollection = View.Selection.Ranges;
			if (View.VisibleViewLines != null)
			{
				TextPosition? value = View.SyntaxEditor.Hun().Ag7(View);
				if (value.HasValue)
				{
					// When Ag7 yields a position, it replaces the selection and a single caret is
					// drawn there as the primary one.
					iTextPositionRangeCollection = TextPositionRange.CreateCollection(new TextPositionRange[1]
					{
						new TextPositionRange(value.Value)
					}, 0);
				}
				// Reset before the walk, so when the primary range is off screen every caret gets
				// the 0.4 weight.
				primaryIndex = -1;
				UpdateAdornments(iTextPositionRangeCollection, View.VisibleViewLines);
			}
		}

		public void lP3()
		{
			IEditorView view = View;
			Rlk caretInfo = view.SyntaxEditor.Hun();
			// Visibility requires Kgq(); then, if bgU() holds, Ag7 must yield a position,
			// otherwise the view must be active.
			SetIsCaretVisible(caretInfo.Kgq() && (caretInfo.bgU() ? caretInfo.Ag7(view).HasValue : view.IsActive));
		}

		private static UIElement CreateCaretElement(IEditorView view, Color color, double opacity)
		{
			CaretElement caretElement = new CaretElement();
			caretElement.SetColor(color);
			caretElement.SetOpacity(opacity);
			caretElement.SetView(view);
			return caretElement;
		}

		internal static bool kyz()
		{
			return instance == null;
		}

		internal static s9W VHP()
		{
			return instance;
		}
	}
}
