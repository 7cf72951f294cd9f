/*
 * Places and updates the visual adornments an editor view draws on top of its text: caret
 * rectangles, placeholders for collapsed regions, column guide lines and the current line
 * highlight. For carets, UpdateLocations picks either the single position ESX yields or the
 * selection's ranges and hands them to UpdateAdornments. UpdateAdornments walks those ranges and
 * the visible lines in step, reuses or appends CaretElement adornments, trims any surplus and then
 * recomputes opacities. Collapsed regions get either a UI element or, on printer views, a draw
 * callback. Column guides and the current line are drawn by callbacks, and the views re-render
 * whenever IsActive changes.
 */
#define CODE_ANALYSIS
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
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
	internal partial class CaretAdornmentManager : AdornmentManagerBase<IEditorView>
	{
		/// <summary>
		/// A rectangle the size of CaretWidth by CaretHeight, filled with CaretColor at an alpha
		/// that CaretOpacity scales.
		/// </summary>
		private class CaretElement : UIElement
		{
			/// <summary>
			/// No point counts as inside a caret, so it never claims a location in hit tests.
			/// </summary>
			public override bool ContainsLocation(Point point)
			{
				return false;
			}

			private Color caretColor;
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

			private int caretHeight;
			public int CaretHeight
			{
				get
				{
					return caretHeight;
				}
				set
				{
					// InvalidateMeasure is called only on a real change, so relayouts that keep
					// the same size do not trigger a new measure pass.
					if (caretHeight != value)
					{
						caretHeight = value;
						InvalidateMeasure();
					}
				}
			}

			protected override Size MeasureOverride(Graphics g, Size availableSize)
			{
				return new Size(CaretWidth, CaretHeight);
			}

			private double caretOpacity;
			/// <summary>
			/// There are three outcomes. Zero opacity draws nothing. A positive opacity in inverted
			/// caret mode queues an inversion of the bounds, so overwrite dimming does not apply
			/// there. Any other case fills the bounds.
			/// </summary>
			protected override void OnRender(PaintEventArgs args)
			{
				if (caretOpacity == 0.0)
				{
					return;
				}
				if (caretOpacity > 0.0 && EditorView?.SyntaxEditor?.UseInvertedCaret == true)
				{
					AddPendingGraphicsInversion(base.Bounds);
					return;
				}
				Color color = CaretColor;
				if (caretOpacity < 1.0)
				{
					// The opacity is clamped to 0..1 and becomes the alpha value. For example, 0.3
					// gives (int)76.5, which is 76, on the caret's own RGB.
					color = Color.FromArgb((int)(Math.Max(0.0, Math.Min(1.0, caretOpacity)) * 255.0), color);
				}
				using (SolidBrush brush = new SolidBrush(color))
				{
					Graphics graphics = args.Graphics;
					Rectangle bounds = base.Bounds;
					graphics.FillRectangle(brush, bounds);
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
					// Opacity does not change the size, so only a repaint is requested, not a
					// remeasure.
					if (caretOpacity != value)
					{
						caretOpacity = value;
						Invalidate();
					}
				}
			}

			private int caretWidth;
			private IEditorView editorView;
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

		/// <summary>
		/// Holds one adornment per caret drawn in the last pass, in the order UpdateAdornments
		/// placed them. It is created lazily and shrunk by TrimAdornments.
		/// </summary>
		private List<IAdornment> adornments;
		/// <summary>
		/// Each call appends at most one adornment, so callers must request indices 0, 1, 2 and so
		/// on in order, as the count++ in UpdateAdornments does. With Count 2, index 2 creates a
		/// third adornment and returns it. A larger gap returns the last adornment because of
		/// Math.Min.
		/// </summary>
		private IAdornment GetOrCreateAdornment(cFg caret, int index)
		{
			if (adornments == null)
			{
				adornments = new List<IAdornment>();
			}
			if (index < adornments.Count)
			{
				return adornments[Math.Min(adornments.Count - 1, index)];
			}
			// A new element starts with the current color and opacity. Its (0,0) location is
			// replaced by the caller.
			UIElement visualElement = CreateElement(View, caret.kSf(), GetOpacity(caret));
			adornments.Add(AdornmentLayer.AddAdornment(AdornmentChangeReason.Other, (IUIElement)visualElement, new Point(0, 0), this));
			return adornments[Math.Min(adornments.Count - 1, index)];
		}

		private bool isVisible;
		public bool IsVisible
		{
			get
			{
				return isVisible;
			}
			private set
			{
				// Every change in visibility pushes new opacities to all existing caret elements.
				if (isVisible != value)
				{
					isVisible = value;
					UpdateOpacities(View.SyntaxEditor.gch());
				}
			}
		}

		/// <summary>
		/// The base opacity is 1.0 when visible in insert mode, 0.3 in overwrite mode and 0.0 when
		/// hidden.
		/// </summary>
		private double GetOpacity(cFg caret)
		{
			if (IsVisible)
			{
				if (!caret.IsOverwriteModeActive)
				{
					return 1.0;
				}
				return 0.3;
			}
			return 0.0;
		}

		private void OnViewTextAreaLayout(object sender, TextViewTextAreaLayoutEventArgs e)
		{
			UpdateLocations();
		}

		/// <summary>
		/// Set by UpdateLocations from the range collection's PrimaryIndex and compared with
		/// adornment indices in UpdateOpacities.
		/// </summary>
		private int primaryIndex;
		/// <summary>
		/// Removes adornments from the layer starting at the end and working down to count, then
		/// drops them from the list in one RemoveRange. A count of 0 clears everything, and a count
		/// at or above Count does nothing.
		/// </summary>
		private void TrimAdornments(int count)
		{
			if (adornments != null)
			{
				if (count < adornments.Count)
				{
					for (int index = adornments.Count - 1; index >= count; index--)
					{
						AdornmentLayer.RemoveAdornment(AdornmentChangeReason.Other, adornments[index]);
					}
					adornments.RemoveRange(count, adornments.Count - count);
				}
			}
		}

		private void UpdateOpacities(cFg caret)
		{
			if (adornments == null || adornments.Count <= 0)
			{
				return;
			}
			double opacity = GetOpacity(caret);
			for (int index = adornments.Count - 1; index >= 0; index--)
			{
				CaretElement element = adornments[index].VisualElement as CaretElement;
				if (element != null)
				{
					// The primary caret gets the full base opacity and the others get 40% of it.
					// Visible in overwrite mode, this gives 0.3 for the primary caret and 0.12 for
					// each other caret.
					element.CaretOpacity = ((index != primaryIndex) ? 0.4 : 1.0) * opacity;
				}
			}
		}

		/// <summary>
		/// BinarySearch finds the first range at or after the first visible line's start, and a
		/// negative result is turned into its insertion point with ~. The loop then places a caret
		/// for each range end that falls between a line's start and max position. A range ending
		/// past the line keeps i unchanged, so that same range is tested against the next line.
		/// </summary>
		private void UpdateAdornments(ITextPositionRangeCollection ranges, ITextViewLineCollection viewLines)
		{
			int count = 0;
			if (viewLines.Count > 0)
			{
				int i = ranges.BinarySearch(viewLines[0].StartPosition);
				if (i < 0)
				{
					i = ~i;
				}
				if (i < ranges.Count)
				{
					TextPositionRange textPositionRange = ranges[i];
					TextPosition endPosition = textPositionRange.EndPosition;
					cFg caret = View.SyntaxEditor.gch();
					foreach (ITextViewLine iTextViewLine in viewLines)
					{
						TextPosition startPosition = iTextViewLine.StartPosition;
						TextPosition maxPosition = iTextViewLine.MaxPosition;
						while (i < ranges.Count)
						{
							if (endPosition >= startPosition && endPosition <= maxPosition)
							{
								// A far-affinity end sitting exactly at the max of a soft-wrapped
								// line that is not the last one is left for the following line, so
								// the caret appears at the start of the wrapped line instead.
								if (endPosition.HasFarAffinity && endPosition == maxPosition && !iTextViewLine.HasHardLineBreak && !iTextViewLine.IsLastLine)
								{
									break;
								}
								Rectangle rectangle = caret.XS0(iTextViewLine, endPosition);
								IAdornment adornment = GetOrCreateAdornment(caret, count++);
								// The caret rectangle's Y is added to the line's TextBounds.Y to
								// get the adornment's location.
								adornment.Location = new Point(rectangle.X, iTextViewLine.TextBounds.Y + rectangle.Y);
								CaretElement element = adornment.VisualElement as CaretElement;
								if (element != null)
								{
									element.CaretWidth = rectangle.Width;
									element.CaretHeight = rectangle.Height;
								}
							}
							// This range ends on a later line, so the inner loop stops and the
							// outer loop moves on with the same range.
							if (endPosition > maxPosition)
							{
								break;
							}
							if (++i >= ranges.Count)
							{
								break;
							}
							textPositionRange = ranges[i];
							endPosition = textPositionRange.EndPosition;
						}
						// Once every range has been consumed, the remaining lines are skipped.
						if (i >= ranges.Count)
						{
							break;
						}
					}
				}
			}
			// Trimming runs even when there are no visible lines, so an empty layout removes every
			// caret.
			TrimAdornments(count);
			UpdateOpacities(View.SyntaxEditor.gch());
		}

		public static CaretAdornmentManager Create(IEditorView view)
		{
			return new CaretAdornmentManager(view);
		}

		protected override void OnClosed()
		{
			// The layout handler is removed before the adornments so that no relayout can recreate
			// carets while closing.
			View.TextAreaLayout -= OnViewTextAreaLayout;
			TrimAdornments(0);
			base.OnClosed();
		}

		public void UpdateColors()
		{
			if (adornments != null && adornments.Count > 0)
			{
				cFg caret = View.SyntaxEditor.gch();
				UpdateOpacities(caret);
				Color color = caret.kSf();
				foreach (IAdornment adornment in adornments)
				{
					// Only elements whose color differs are updated. Opacities are refreshed first
					// so overwrite mode changes take effect together with the color change.
					if (adornment.VisualElement is CaretElement element && element.CaretColor != color)
					{
						element.CaretColor = color;
					}
				}
			}
		}

		public void UpdateLocations()
		{
			IEditorView editorView = View;
			if (editorView != null)
			{
				ITextViewLineCollection visibleViewLines = editorView.VisibleViewLines;
				if (visibleViewLines != null)
				{
					// When ESX yields a position, a one-range collection with primary index 0
					// replaces the selection ranges. A null view or null visible lines leaves the
					// carets untouched.
					TextPosition? textPosition = editorView.SyntaxEditor.gch().ESX(editorView);
					ITextPositionRangeCollection iTextPositionRangeCollection = textPosition.HasValue ? TextPositionRange.CreateCollection(new TextPositionRange[1]
					{
						new TextPositionRange(textPosition.Value)
					}, 0) : editorView.Selection.Ranges;
					primaryIndex = iTextPositionRangeCollection.PrimaryIndex;
					UpdateAdornments(iTextPositionRangeCollection, visibleViewLines);
				}
			}
		}

		public void UpdateVisibility()
		{
			IEditorView editorView = View;
			cFg caret = editorView.SyntaxEditor.gch();
			// jS2() must hold. After that, if eSx() holds, ESX must yield a position; otherwise
			// the view must be active.
			IsVisible = caret.jS2() && (caret.eSx() ? caret.ESX(editorView).HasValue : editorView.IsActive);
		}

		private static UIElement CreateElement(IEditorView view, Color color, double opacity)
		{
			return new CaretElement
			{
				CaretColor = color,
				CaretOpacity = opacity,
				EditorView = view
			};
		}
	}
}
namespace QuaneniaSoftware.Internal
{
	internal partial class CollapsedRegionAdornmentManager : IntraTextAdornmentManagerBase<ITextView, QmB>
	{
		/// <summary>
		/// Printer views register DrawAdornment with the text bounds, tag, line and snapshot range,
		/// so the region is painted by callback. Other views get a CollapsedRegionAdornment element
		/// sized to the text bounds, keyed by the tag's Key and arranged at that same rectangle.
		/// </summary>
		protected override void AddAdornment(AdornmentChangeReason reason, ITextViewLine line, TagSnapshotRange<QmB> range, TextBounds textBounds)
		{
			if (range == null)
			{
				// A null range is rejected before any of its members are read.
				throw new ArgumentNullException(EncodedStrings.Get(27272));
			}
			int x = textBounds.X;
			int y = textBounds.Y;
			int width = textBounds.Width;
			int height = textBounds.Height;
			if (View is IPrinterView)
			{
				AdornmentLayer.AddAdornment(reason, DrawAdornment, new Rectangle(x, y, width, height), range.Tag, line, range.SnapshotRange);
			}
			else
			{
				CollapsedRegionAdornment collapsedRegionAdornment = new CollapsedRegionAdornment(range);
				collapsedRegionAdornment.n84(width);
				collapsedRegionAdornment.A8c(height);
				collapsedRegionAdornment.Content = range.Tag.Text;
				collapsedRegionAdornment.FontSize = View.DefaultFontSize;
				// The offset is the line baseline minus the tag baseline, rounded away from zero.
				// For example, 12.5 minus 10 gives 2.5, which becomes 3.
				collapsedRegionAdornment.A8X((int)Math.Round(line.Baseline - range.Tag.Baseline, MidpointRounding.AwayFromZero));
				collapsedRegionAdornment.FontFamilyName = View.DefaultFontFamilyName;
				IHighlightingStyleRegistry highlightingStyleRegistry = View.HighlightingStyleRegistry;
				IHighlightingStyle highlightingStyle = highlightingStyleRegistry?[pf.CollapsedText];
				// The element's foreground is replaced only when the style defines one.
				if (highlightingStyle != null && highlightingStyle.Foreground.HasValue)
				{
					collapsedRegionAdornment.Foreground = highlightingStyle.Foreground;
				}
				AdornmentLayer.AddAdornment(reason, (IUIElement)collapsedRegionAdornment, new Point(x, y), range.Tag.Key);
				collapsedRegionAdornment.Arrange(new Rectangle(x, y, width, height));
			}
		}

		public static CollapsedRegionAdornmentManager Create(ITextView view)
		{
			return new CollapsedRegionAdornmentManager(view);
		}

		protected override void OnClosed()
		{
			AdornmentLayer.RemoveAllAdornments(AdornmentChangeReason.ManagerClosed);
			base.OnClosed();
		}

		/// <summary>
		/// The adornment's location is relative to the text area. The code adds the text area
		/// origin and subtracts the horizontal scroll. For example, a text area X of 40, a location
		/// X of 100 and a scroll of 30 give a left of 110. Drawing is skipped when the result lies
		/// outside the clip bounds.
		/// </summary>
		private void DrawAdornment(TextViewDrawContext context, IAdornment adornment)
		{
			QmB tag = adornment.Tag as QmB;
			ITextView view = View;
			Rectangle textAreaBounds = context.TextAreaBounds;
			int x = textAreaBounds.X + adornment.Location.X;
			TextViewScrollState scrollState = view.ScrollState;
			int left = x - scrollState.HorizontalAmount;
			int top = textAreaBounds.Y + adornment.Location.Y;
			Rectangle rectangle = new Rectangle(new Point(left, top), adornment.Size);
			if (!context.ClipBounds.IntersectsWith(rectangle))
			{
				return;
			}
			IHighlightingStyleRegistry highlightingStyleRegistry = View.HighlightingStyleRegistry;
			IHighlightingStyle highlightingStyle = highlightingStyleRegistry?[pf.CollapsedText];
			// Gray is used unless the style supplies a foreground. The same color is used for both
			// the border and the text.
			Color? color = Color.Gray;
			if (highlightingStyle != null)
			{
				Color? foreground = highlightingStyle.Foreground;
				if (foreground.HasValue)
				{
					foreground = highlightingStyle.Foreground;
					color = foreground.Value;
				}
			}
			context.DrawRoundedRectangle(rectangle, 2f, color.HasValue ? color.GetValueOrDefault() : default, LineKind.Dotted, 1f);
			if (!string.IsNullOrEmpty(tag?.Text))
			{
				ITextLayout iTextLayout = context.Canvas.CreateTextLayout(tag.Text, float.MaxValue, View.DefaultFontFamilyName, View.DefaultFontSize, color.HasValue ? color.GetValueOrDefault() : default);
				try
				{
					// The text is shifted by the same rounded baseline difference used in
					// AddAdornment, and only the layout's first line is drawn.
					int baselineOffset = (int)Math.Round(adornment.ViewLine.Baseline - tag.Baseline, MidpointRounding.AwayFromZero);
					rectangle.Y += baselineOffset;
					context.DrawText(rectangle.Location, iTextLayout.Lines[0]);
				}
				finally
				{
					// The finally block disposes the layout even if measuring or drawing throws.
					if (iTextLayout != null)
					{
						iTextLayout.Dispose();
					}
				}
			}
		}
	}
}
namespace QuaneniaSoftware.Internal
{
	internal partial class ColumnGuideAdornmentManager : AdornmentManagerBase<ITextView>
	{
		private IAdornment adornment;
		private readonly Logger logger;
		/// <summary>
		/// IsActive is refreshed at the start of every draw, and nothing is drawn when the manager
		/// is inactive or there are no guides. Each guide spans the full height of the context
		/// bounds.
		/// </summary>
		private void DrawColumnGuides(TextViewDrawContext context, IAdornment drawnAdornment)
		{
			UpdateIsActive();
			ITextView view = View;
			IColumnGuideCollection columnGuides = view.SyntaxEditor.ColumnGuides;
			if (!IsActive || columnGuides == null || columnGuides.Count <= 0)
			{
				return;
			}
			int num = 1;
			int defaultCharacterWidth = view.DefaultCharacterWidth;
			Rectangle bounds = context.Bounds;
			Rectangle textAreaViewportBounds = view.TextAreaViewportBounds;
			// num is 1, so this is the viewport X minus one. For example, 51 becomes 50.
			int viewportLeft = (textAreaViewportBounds.X - 1) / num;
			foreach (IColumnGuide item in columnGuides)
			{
				ColumnGuidePlacement placement = item.Placement;
				double offset;
				switch (placement)
				{
				case ColumnGuidePlacement.Relative:
					// A relative guide's value is a character count. For example, with a character
					// width of 7, a value of 80 gives 560 pixels. With a viewport left of 50, a
					// left padding of 4 and no scroll, the guide lands at x = 614.
					offset = defaultCharacterWidth * item.PlacementValue;
					break;
				case ColumnGuidePlacement.Absolute:
					offset = item.PlacementValue;
					break;
				default:
					// Any placement other than Relative or Absolute throws, so a new placement
					// kind must be added here.
					throw new NotImplementedException(string.Format(EncodedStrings.Get(35628), item.Placement));
				}
				int x = (int)(viewportLeft + view.TextAreaPadding.Left + offset - view.ScrollState.HorizontalAmount);
				Point point = new Point(x, bounds.Top);
				Point point2 = new Point(point.X, point.Y + bounds.Height);
				// The guide's own color is used when set, and otherwise the color derived from
				// ColumnGuidesBackground.
				Color valueOrDefault = item.Color ?? TextViewDrawContext.TAe(context.ColumnGuidesBackground).Value;
				context.DrawLine(point, point2, valueOrDefault, item.LineKind, (float)item.Thickness);
			}
		}

		private void OnViewTextAreaLayout(object sender, TextViewTextAreaLayoutEventArgs e)
		{
			UpdateIsActive();
		}

		private void UpdateIsActive()
		{
			IPrinterView printerView = View as IPrinterView;
			// Printer views follow the print settings' flag, while on-screen views follow the
			// editor's own flag.
			IsActive = ((printerView == null) ? View.SyntaxEditor.AreColumnGuidesVisible : printerView.SyntaxEditor.PrintSettings.AreColumnGuidesVisible);
		}

		public static void Attach(ITextView view)
		{
			// The new manager is not stored here.
			new ColumnGuideAdornmentManager(view);
		}

		protected override void OnClosed()
		{
			View.TextAreaLayout -= OnViewTextAreaLayout;
			if (adornment != null)
			{
				AdornmentLayer.RemoveAdornment(AdornmentChangeReason.ManagerClosed, adornment);
				adornment = null;
			}
			base.OnClosed();
		}

		protected override void OnIsActiveChanged()
		{
			// Each change of IsActive triggers a full repaint so that guides or highlights appear
			// or disappear at once.
			View.InvalidateRender();
		}
	}
}
namespace QuaneniaSoftware.Internal
{
	internal partial class CurrentLineHighlightManager : AdornmentManagerBase<IEditorView>
	{
		private IAdornment adornment;
		private void DrawHighlight(TextViewDrawContext context, IAdornment drawnAdornment)
		{
			IEditorView view = View;
			if (!IsActive)
			{
				return;
			}
			// The highlighted line is the one holding the selection's end position. Nothing is
			// drawn when that line's visibility is the default value.
			ITextViewLine viewLine = view.GetViewLine(view.Selection.EndPosition);
			if (viewLine.Visibility == default)
			{
				return;
			}
			Rectangle textAreaBounds = context.TextAreaBounds;
			Rectangle textBounds = viewLine.TextBounds;
			// The rectangle spans the whole text area width and the vertical extent of the
			// selected line. Fill and border are each drawn only when the context supplies them.
			Rectangle rectangle = eQu.zs2(new Rectangle(textAreaBounds.X, textAreaBounds.Y + textBounds.Y, textAreaBounds.Width, textBounds.Height));
			Brush currentLineBackground = context.CurrentLineBackground;
			if (currentLineBackground != null)
			{
				context.FillRectangle(rectangle, currentLineBackground);
			}
			Pen currentLineBorderPen = context.CurrentLineBorderPen;
			if (currentLineBorderPen != null)
			{
				context.DrawRectangle(rectangle, currentLineBorderPen);
			}
		}

		private void OnActiveViewChanged(object sender, EditorViewChangedEventArgs e)
		{
			UpdateIsActive();
		}

		private void OnViewTextAreaLayout(object sender, TextViewTextAreaLayoutEventArgs e)
		{
			UpdateIsActive();
		}

		private void UpdateIsActive()
		{
			IEditorView view = View;
			// Highlighting needs both the editor option and an active view. It is re-evaluated
			// when the active view changes and on each layout.
			IsActive = view.SyntaxEditor.IsCurrentLineHighlightingEnabled && view.IsActive;
		}

		[SuppressMessage("Microsoft.Usage", "CA1806:DoNotIgnoreMethodResults", MessageId = "QuaneniaSoftware.Windows.Controls.SyntaxEditor.Adornments.Implementation.CurrentLineHighlightManager")]
		public static void Attach(IEditorView view)
		{
			new CurrentLineHighlightManager(view);
		}

		protected override void OnClosed()
		{
			IEditorView view = View;
			// Both handlers are removed before the adornment so no further callbacks reach this
			// closing manager.
			view.SyntaxEditor.ActiveViewChanged -= OnActiveViewChanged;
			view.TextAreaLayout -= OnViewTextAreaLayout;
			if (adornment != null)
			{
				AdornmentLayer.RemoveAdornment(AdornmentChangeReason.ManagerClosed, adornment);
				adornment = null;
			}
			base.OnClosed();
		}

		protected override void OnIsActiveChanged()
		{
			View.InvalidateRender();
		}
	}
}
