/*
 * Supplies three adornment managers for an editor view's text area. De1 keeps one CaretElement
 * adornment for each selection-range end that falls on a visible view line, reusing them by index.
 * It positions and sizes each from the view lines, removes the surplus, and then sets each one's
 * opacity from caret visibility, overwrite mode and whether it is the primary range. Vem places
 * collapsed-region adornments for tagged ranges: printer views get a drawing callback, and other
 * views get a styled element. NeR draws vertical column guides across the drawing bounds, but only
 * while the editor, or its print settings for printer views, shows guides.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using QuaneniaSoftware.Products.Logging;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Tagging;
using QuaneniaSoftware.UI.WinForms.Controls;
using QuaneniaSoftware.UI.WinForms.Controls.Primitives;
using QuaneniaSoftware.UI.WinForms.Controls.Rendering;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments.Implementation;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Highlighting;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives;

namespace QuaneniaSoftware.Internal
{
	internal partial class De1 : AdornmentManagerBase<IEditorView>
	{
		/// <summary>
		/// A filled rectangle whose measured size is the width and height set through TyU and ujj;
		/// ContainsLocation reports no point as inside it.
		/// </summary>
		private class CaretElement : UIElement
		{
			private int height;

			private double opacity;

			private int width;

			private Color color;

			private IEditorView view;

			public override bool ContainsLocation(Point point)
			{
				return false;
			}

			public Color Sj9()
			{
				return color;
			}

			public void FjV(Color value)
			{
				color = value;
			}

			public int EjS()
			{
				return height;
			}

			public void ujj(int value)
			{
				// Equal values return early to avoid a needless re-measure; a change calls
				// InvalidateMeasure so MeasureOverride reports the new size.
				if (height == value)
				{
					return;
				}
				height = value;
				InvalidateMeasure();
			}

			protected override Size MeasureOverride(Graphics graphics, Size availableSize)
			{
				return new Size(dyr(), EjS());
			}

			protected override void OnRender(PaintEventArgs pe)
			{
				// Zero opacity draws nothing. For positive opacity, an editor with
				// UseInvertedCaret set gets its bounds inverted instead of filled; a missing view
				// or editor counts as false through GetValueOrDefault. Negative opacity skips that
				// check and fills with a clamped alpha of 0.
				if (opacity != 0.0)
				{
					if (opacity > 0.0)
					{
						IEditorView editorView = zyt();
						bool? useInvertedCaret;
						if (editorView == null)
						{
							useInvertedCaret = null;
						}
						else
						{
							SyntaxEditor syntaxEditor = editorView.SyntaxEditor;
							useInvertedCaret = ((syntaxEditor != null) ? new bool?(syntaxEditor.UseInvertedCaret) : null);
						}
						bool? flag = useInvertedCaret;
						if (flag.GetValueOrDefault())
						{
							AddPendingGraphicsInversion(base.Bounds);
							return;
						}
					}
					Color fillColor = Sj9();
					// Example: opacity 0.4 gives alpha (int)(0.4 * 255) = 102 over the stored
					// color's RGB; the clamp keeps alpha within 0..255.
					if (opacity < 1.0)
					{
						fillColor = Color.FromArgb((int)(Math.Max(0.0, Math.Min(1.0, opacity)) * 255.0), fillColor);
					}
					using SolidBrush brush = new SolidBrush(fillColor);
					pe.Graphics.FillRectangle(brush, base.Bounds);
				}
			}

			public double rjb()
			{
				return opacity;
			}

			public void bjz(double val)
			{
				// Opacity does not change the size, so a change only repaints and does not
				// re-measure.
				if (opacity != val)
				{
					opacity = val;
					Invalidate();
				}
			}

			public IEditorView zyt()
			{
				return view;
			}

			public void myh(IEditorView value)
			{
				view = value;
			}

			public int dyr()
			{
				return width;
			}

			public void TyU(int value)
			{
				if (width == value)
				{
					return;
				}
				width = value;
				InvalidateMeasure();
			}
		}

		/// <summary>
		/// Adornments held in the order their caret positions were met on screen; entries are
		/// reused across updates and the tail is removed by TrimAdornments.
		/// </summary>
		private List<IAdornment> caretAdornments;

		private bool isCaretVisible;

		/// <summary>
		/// Index into caretAdornments of the primary range's caret, or -1 after DK5 resets it when
		/// the primary range is not placed.
		/// </summary>
		private int primaryIndex;

		/// <summary>
		/// The only caller passes 0, 1, 2 and so on within one pass, so an index not below Count
		/// equals Count and the appended adornment lands at that index. New ones start at (0,0)
		/// until the caller sets Location.
		/// </summary>
		private IAdornment GetOrCreateAdornment(Srm snapshot, int viewLineIndex)
		{
			if (caretAdornments == null)
			{
				caretAdornments = new List<IAdornment>();
			}
			else if (viewLineIndex < caretAdornments.Count)
			{
				return caretAdornments[Math.Min(caretAdornments.Count - 1, viewLineIndex)];
			}
			UIElement element = CreateCaretElement(View, snapshot.VXi(), GetOpacity(snapshot));
			IAdornment adornment = AdornmentLayer.AddAdornment(AdornmentChangeReason.Other, element, new Point(0, 0), this);
			caretAdornments.Add(adornment);
			return adornment;
		}

		/// <summary>
		/// Example: a visible caret gives 0.3 in overwrite mode and 1.0 otherwise, and a hidden
		/// caret gives 0.0; UpdateOpacities multiplies this by 1.0 or 0.4.
		/// </summary>
		private double GetOpacity(Srm snapshot)
		{
			return GKA() ? (snapshot.IsOverwriteModeActive ? 0.3 : 1.0) : 0.0;
		}

		private void OnViewTextAreaLayout(object sender, TextViewTextAreaLayoutEventArgs e)
		{
			DK5();
		}

		/// <summary>
		/// Removes entries from the layer from the end back to count, then drops them from the
		/// list; count 0 clears all, and a count at or above Count does nothing.
		/// </summary>
		private void TrimAdornments(int count)
		{
			if (caretAdornments != null && count < caretAdornments.Count)
			{
				for (int index = caretAdornments.Count - 1; index >= count; index--)
				{
					AdornmentLayer.RemoveAdornment(AdornmentChangeReason.Other, caretAdornments[index]);
				}
				caretAdornments.RemoveRange(count, caretAdornments.Count - count);
			}
		}

		private void UpdateOpacities(Srm snapshot)
		{
			if (caretAdornments == null || caretAdornments.Count <= 0)
			{
				return;
			}
			double opacity = GetOpacity(snapshot);
			for (int index = caretAdornments.Count - 1; index >= 0; index--)
			{
				if (caretAdornments[index].VisualElement is CaretElement caretElement)
				{
					// Example: in overwrite mode the primary caret gets 1.0 * 0.3 = 0.3 and every
					// other caret gets 0.4 * 0.3 = 0.12.
					caretElement.bjz(((index == primaryIndex) ? 1.0 : 0.4) * opacity);
				}
			}
		}

		/// <summary>
		/// Walks the visible lines and the ordered ranges together, so each range is examined at
		/// most once per pass.
		/// </summary>
		private void UpdateAdornments(ITextPositionRangeCollection ranges, ITextViewLineCollection lines)
		{
			int adornmentCount = 0;
			if (lines.Count > 0)
			{
				// Finds the first range at or after the first visible line's start; a negative
				// result is turned into an index with ~, as BinarySearch results are.
				int rangeIndex = ranges.BinarySearch(lines[0].StartPosition);
				if (rangeIndex < 0)
				{
					rangeIndex = ~rangeIndex;
				}
				if (rangeIndex < ranges.Count)
				{
					TextPositionRange textPositionRange = ranges[rangeIndex];
					TextPosition endPosition = textPositionRange.EndPosition;
					Srm snapshot = View.SyntaxEditor.DEg();
					foreach (ITextViewLine line in lines)
					{
						TextPosition startPosition = line.StartPosition;
						TextPosition maxPosition = line.MaxPosition;
						// Consumes every range whose end falls within this line and places one
						// caret for each; a range ending past the line's max position stays
						// current for the next line.
						while (rangeIndex < ranges.Count)
						{
							if (endPosition >= startPosition && endPosition <= maxPosition)
							{
								// A far-affinity end at the max position of a soft-wrapped line
								// that is not the last line is shown on the next visual line, so
								// the loop breaks without advancing rangeIndex.
								if (endPosition.HasFarAffinity && endPosition == maxPosition && !line.HasHardLineBreak && !line.IsLastLine)
								{
									break;
								}
								Rectangle r = snapshot.dXr(line, endPosition);
								IAdornment adornment = GetOrCreateAdornment(snapshot, adornmentCount++);
								if (rangeIndex == ranges.PrimaryIndex)
								{
									primaryIndex = adornmentCount - 1;
								}
								// The rectangle's Y is relative to the line, so the line's
								// text-bounds top is added.
								adornment.Location = new Point(r.X, line.TextBounds.Y + r.Y);
								if (adornment.VisualElement is CaretElement caretElement)
								{
									caretElement.TyU(r.Width);
									caretElement.ujj(r.Height);
								}
							}
							// Advances only when the end is not past this line; ends before the
							// line's start also advance here without getting a caret.
							if (endPosition <= maxPosition && ++rangeIndex < ranges.Count)
							{
								textPositionRange = ranges[rangeIndex];
								endPosition = textPositionRange.EndPosition;
								continue;
							}
							break;
						}
						// Once every range is used, the remaining lines need no scan.
						if (rangeIndex >= ranges.Count)
						{
							break;
						}
					}
				}
			}
			// Removes carets beyond those placed in this pass, then applies opacities so the new
			// primaryIndex takes effect.
			TrimAdornments(adornmentCount);
			UpdateOpacities(View.SyntaxEditor.DEg());
		}

		public static De1 cKX(IEditorView view)
		{
			return new De1(view);
		}

		public bool GKA()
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
				UpdateOpacities(View.SyntaxEditor.DEg());
			}
		}

		protected override void OnClosed()
		{
			// Detaches the layout handler before removing every caret adornment.
			View.TextAreaLayout -= OnViewTextAreaLayout;
			TrimAdornments(0);
			base.OnClosed();
		}

		/// <summary>
		/// Refreshes the opacity and color of existing carets from the current snapshot; only
		/// elements whose color differs get the new color.
		/// </summary>
		public void uKu()
		{
			if (caretAdornments != null && caretAdornments.Count > 0)
			{
				Srm snapshot = View.SyntaxEditor.DEg();
				UpdateOpacities(snapshot);
				snapshot.VXi();
				foreach (IAdornment adornment in caretAdornments)
				{
					if (!(adornment.VisualElement is CaretElement caretElement))
					{
						continue;
					}
					if (caretElement.Sj9() != snapshot.VXi())
					{
						caretElement.FjV(snapshot.VXi());
					}
				}
			}
		}

		public void DK5()
		{
			IEditorView view = View;
			if (view != null && view.VisibleViewLines is ITextViewLineCollection lines)
			{
				Srm snapshot = view.SyntaxEditor.DEg();
				// When JXU yields a position, a single one-position range, marked as primary at
				// index 0, replaces the view's selection ranges.
				TextPosition? textPosition = snapshot.JXU(view);
				ITextPositionRangeCollection ranges = ((!textPosition.HasValue) ? view.Selection.Ranges : TextPositionRange.CreateCollection(new TextPositionRange[1]
				{
					new TextPositionRange(textPosition.Value)
				}, 0));
				primaryIndex = -1;
				UpdateAdornments(ranges, lines);
			}
		}

		public void KKR()
		{
			Srm snapshot = View.SyntaxEditor.DEg();
			// Visible only when NXk is true and then, if GX6 is true, JXU must yield a position;
			// otherwise the view must be active.
			SetIsCaretVisible(snapshot.NXk() && (snapshot.GX6() ? snapshot.JXU(View).HasValue : View.IsActive));
		}

		private static UIElement CreateCaretElement(IEditorView view, Color color, double opacity)
		{
			CaretElement caretElement = new CaretElement();
			caretElement.FjV(color);
			caretElement.bjz(opacity);
			caretElement.myh(view);
			return caretElement;
		}
	}
	internal partial class Vem : IntraTextAdornmentManagerBase<ITextView, px.nNi>
	{
		/// <summary>
		/// Printer views get a drawing callback keyed to the tag. Other views get a
		/// CollapsedRegionAdornment carrying the tag text, the view's default font, and the
		/// collapsed-text foreground when the registry defines one.
		/// </summary>
		protected override void AddAdornment(AdornmentChangeReason reason, ITextViewLine viewLine, TagSnapshotRange<px.nNi> matchTagRange, TextBounds bounds)
		{
			if (matchTagRange == null)
			{
				throw new ArgumentNullException("matchTagRange");
			}
			int x = bounds.X;
			int y = bounds.Y;
			int width = bounds.Width;
			int height = bounds.Height;
			if (View is IPrinterView)
			{
				AdornmentLayer.AddAdornment(reason, DrawCollapsedRegion, new Rectangle(x, y, width, height), matchTagRange.Tag, viewLine, matchTagRange.SnapshotRange, TextRangeTrackingModes.Default);
				return;
			}
			CollapsedRegionAdornment collapsedRegionAdornment = new CollapsedRegionAdornment(matchTagRange);
			collapsedRegionAdornment.MeH(width);
			collapsedRegionAdornment.SeT(height);
			collapsedRegionAdornment.Content = matchTagRange.Tag.Text;
			collapsedRegionAdornment.FontSize = View.DefaultFontSize;
			// Example: a line baseline of 14.5 and a tag baseline of 12 give 2.5, rounded away
			// from zero to 3.
			collapsedRegionAdornment.@ref((int)Math.Round(viewLine.Baseline - matchTagRange.Tag.Baseline, MidpointRounding.AwayFromZero));
			collapsedRegionAdornment.FontFamilyName = View.DefaultFontFamilyName;
			IHighlightingStyleRegistry highlightingStyleRegistry = View.HighlightingStyleRegistry;
			IHighlightingStyle highlightingStyle = highlightingStyleRegistry?[rc.CollapsedText];
			if (highlightingStyle != null && highlightingStyle.Foreground.HasValue)
			{
				collapsedRegionAdornment.Foreground = highlightingStyle.Foreground;
			}
			AdornmentLayer.AddAdornment(reason, collapsedRegionAdornment, new Point(x, y), matchTagRange.Tag.Key);
			// Arranged after being added, at the tag range's text bounds.
			collapsedRegionAdornment.Arrange(new Rectangle(x, y, width, height));
		}

		public static Vem CK7(ITextView view)
		{
			return new Vem(view);
		}

		protected override void OnClosed()
		{
			AdornmentLayer.RemoveAllAdornments(AdornmentChangeReason.ManagerClosed);
			base.OnClosed();
		}

		/// <summary>
		/// Converts the stored location to drawing coordinates by adding the text-area origin and
		/// subtracting the horizontal scroll, and skips drawing when the result misses the clip.
		/// </summary>
		private void DrawCollapsedRegion(TextViewDrawContext drawContext, IAdornment adornment)
		{
			px.nNi collapsedRegionTag = adornment.Tag as px.nNi;
			ITextView view = View;
			Rectangle textAreaBounds = drawContext.TextAreaBounds;
			Rectangle rectangle = new Rectangle(new Point(textAreaBounds.X + adornment.Location.X - view.ScrollState.HorizontalAmount, textAreaBounds.Y + adornment.Location.Y), adornment.Size);
			if (!drawContext.ClipBounds.IntersectsWith(rectangle))
			{
				return;
			}
			IHighlightingStyleRegistry highlightingStyleRegistry = View.HighlightingStyleRegistry;
			IHighlightingStyle highlightingStyle = highlightingStyleRegistry?[rc.CollapsedText];
			// Gray is used unless the registry defines a collapsed-text foreground.
			Color color = Color.Gray;
			if (highlightingStyle != null && highlightingStyle.Foreground.HasValue)
			{
				color = highlightingStyle.Foreground.Value;
			}
			drawContext.DrawRoundedRectangle(rectangle, 2f, color, LineKind.Solid, 1f);
			if (!string.IsNullOrEmpty(collapsedRegionTag?.Text))
			{
				using ITextLayout textLayout = drawContext.Canvas.CreateTextLayout(collapsedRegionTag.Text, float.MaxValue, View.DefaultFontFamilyName, View.DefaultFontSize, color);
				// The text's Y is moved by the rounded gap between the view line's baseline and
				// the tag's baseline, and only the first layout line is drawn.
				int baselineOffset = (int)Math.Round(adornment.ViewLine.Baseline - collapsedRegionTag.Baseline, MidpointRounding.AwayFromZero);
				rectangle.Y += baselineOffset;
				drawContext.DrawText(rectangle.Location, textLayout.Lines[0]);
			}
		}
	}
	internal partial class NeR : AdornmentManagerBase<ITextView>
	{
		private readonly Logger logger;

		private IAdornment guidesAdornment;

		/// <summary>
		/// Refreshes IsActive before drawing, so a settings change shows up on the next paint.
		/// </summary>
		private void DrawColumnGuides(TextViewDrawContext drawContext, IAdornment adornment)
		{
			UpdateIsActive();
			ITextView view = View;
			IColumnGuideCollection columnGuides = view.SyntaxEditor.ColumnGuides;
			if (!IsActive || columnGuides == null || columnGuides.Count <= 0)
			{
				return;
			}
			int divisor = 1;
			int scale = (int)Math.Round(drawContext.DpiScale, MidpointRounding.AwayFromZero);
			int defaultCharacterWidth = view.DefaultCharacterWidth;
			Rectangle bounds = drawContext.Bounds;
			Rectangle textAreaViewportBounds = view.TextAreaViewportBounds;
			// With a divisor of 1 this is one pixel left of the viewport's X.
			int left = (textAreaViewportBounds.X - 1) / divisor;
			foreach (IColumnGuide item in columnGuides)
			{
				double offset;
				switch (item.Placement)
				{
				case ColumnGuidePlacement.Relative:
				{
					int placementValue = item.PlacementValue;
					// Example: a character width of 8 and a placement value of 80 give an offset
					// of 640 pixels; Absolute uses the value as pixels directly.
					offset = defaultCharacterWidth * placementValue;
					break;
				}
				case ColumnGuidePlacement.Absolute:
					offset = item.PlacementValue;
					break;
				default:
					throw new NotImplementedException($"Column guide placement '{item.Placement}' is not implemented.");
				}
				// The line's X subtracts the horizontal scroll so guides move with the text.
				int lineX = (int)(left + view.TextAreaPadding.Left + offset - view.ScrollState.HorizontalAmount);
				Point point = new Point(lineX, bounds.Top);
				Point point2 = new Point(point.X, point.Y + bounds.Height);
				Color color = item.Color ?? TextViewDrawContext.wnh(drawContext.ColumnGuidesBackground).Value;
				// Thickness is scaled by the rounded DPI scale, so a scale of 1.5 rounds to 2 and
				// a thickness of 1 draws 2 wide; a guide without its own color uses the color
				// derived from ColumnGuidesBackground.
				drawContext.DrawLine(point, point2, color, item.LineKind, (float)(item.Thickness * scale));
			}
		}

		private void OnViewTextAreaLayout(object sender, TextViewTextAreaLayoutEventArgs e)
		{
			UpdateIsActive();
		}

		private void UpdateIsActive()
		{
			IPrinterView printerView = View as IPrinterView;
			// Printer views follow the print settings; other views follow the editor's own flag.
			IsActive = printerView?.SyntaxEditor.PrintSettings.AreColumnGuidesVisible ?? View.SyntaxEditor.AreColumnGuidesVisible;
		}

		public static void wK2(ITextView view)
		{
			// The new manager is not returned to the caller.
			new NeR(view);
		}

		protected override void OnClosed()
		{
			View.TextAreaLayout -= OnViewTextAreaLayout;
			// Removes the guides adornment once and clears the field before the base class closes.
			if (guidesAdornment != null)
			{
				AdornmentLayer.RemoveAdornment(AdornmentChangeReason.ManagerClosed, guidesAdornment);
				guidesAdornment = null;
			}
			base.OnClosed();
		}

		protected override void OnIsActiveChanged()
		{
			// Repaints so guides appear or vanish as soon as activity changes.
			View.InvalidateRender();
		}
	}
}
