/*
 * Drawing support for a text editor's view. SelectionRangeDrawService walks the selection ranges
 * that reach the visible lines, builds per-line rectangles through
 * SelectionLineDividerRectangleCollection.Create and fills them with the active or inactive
 * selection brush. EditorHighlightingDrawService fills and outlines each visible line's highlight
 * ranges, merging segments that touch. Both shift their rectangles by the text area origin minus
 * the horizontal scroll amount. OverlayPanel places overlay pane controls in the enclosing
 * SyntaxEditor and its logical tree, UIRendererFactoryImplementation picks a renderer from the
 * color scheme, and DirectRenderControl creates the TextViewDrawContext used for drawing and
 * printing.
 */
using QuaneniaSoftware.UI.WinForms.Controls;
using QuaneniaSoftware.UI.WinForms.Controls.Rendering;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Highlighting;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Utility;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace QuaneniaSoftware.Internal
{
	/// <summary>
	/// Holds the rectangles that cover one selection range on the visible lines, grouped by view
	/// line, ready to be filled at an offset origin.
	/// </summary>
	internal class SelectionLineDividerRectangleCollection
	{
		/// <summary>
		/// Rectangles in the order added; each view line's group lies between the indices that
		/// lineStart takes on.
		/// </summary>
		private List<Rectangle> items;

		/// <summary>
		/// Index in items where the current view line's rectangles begin; FlattenLine moves it
		/// forward.
		/// </summary>
		private int lineStart = 0;

		/// <summary>
		/// Index where the previous view line's rectangles begin, so the indices from
		/// previousLineStart up to lineStart hold the previous line's group.
		/// </summary>
		private int previousLineStart = 0;

		/// <summary>
		/// When true, each rectangle loses its top pixel row, and that row is filled only where it
		/// overlaps a previous-line rectangle ending exactly there, leaving a one pixel divider
		/// elsewhere.
		/// </summary>
		private bool compactToRight = false;

		public SelectionLineDividerRectangleCollection(bool compactToRight)
		{
			this.items = new List<Rectangle>();
			this.compactToRight = compactToRight;
		}

		private void AddAndCompactWithinLine(Rectangle rect)
		{
			List<Rectangle> list = this.items;
			if (this.compactToRight)
			{
				// Example: a previous-line rect spanning X 10..60 with Bottom 20 and a new rect
				// spanning X 30..90 at Y 20 add a strip X 30..60 at Y 20, height 1; the new rect
				// becomes Y 21, one pixel shorter, so X 60..90 at Y 20 stays unfilled.
				for (int i = this.previousLineStart; i < this.lineStart; i++)
				{
					Rectangle item = list[i];
					// Skips previous-line rectangles that do not end exactly at this rectangle's
					// top or do not overlap it horizontally.
					if (item.Bottom != rect.Y || item.X >= rect.Right || item.Right <= rect.X)
					{
						continue;
					}
					int x = Math.Max(rect.X, item.X);
					int width = Math.Max(0, Math.Min(rect.Right, item.Right) - x);
					list.Add(new Rectangle(x, rect.Y, width, 1));
				}
			}
			// Math.Max keeps a zero-height rectangle from getting a negative height once its top
			// row is dropped.
			int y = (this.compactToRight ? 1 : 0);
			list.Add(new Rectangle(rect.X, rect.Y + y, rect.Width, Math.Max(0, rect.Height - y)));
		}

		/// <summary>
		/// Closes the current view line, so its group becomes the one the next line compares
		/// against. A line that added nothing leaves an empty previous group, and the next line
		/// gets no strips.
		/// </summary>
		private void FlattenLine()
		{
			this.previousLineStart = this.lineStart;
			this.lineStart = this.items.Count;
		}

		/// <summary>
		/// Returns null when the range is empty, no lines are visible, or the range lies wholly
		/// before the first or after the last visible line. Otherwise each visible line the range
		/// touches adds its text bounds, and FlattenLine closes that line.
		/// </summary>
		public static SelectionLineDividerRectangleCollection Create(IEditorView editorView, TextPositionRange normalizedTextPositionRange, bool includeMultilineBoundaries, bool compactToRight)
		{
			SelectionLineDividerRectangleCollection selectionLineDividerRectangleCollection;
			if (normalizedTextPositionRange.IsZeroLength)
			{
				selectionLineDividerRectangleCollection = null;
			}
			else
			{
				// Puts the start no later than the end, so the comparisons below can treat
				// StartPosition as the earlier end.
				normalizedTextPositionRange.Normalize();
				ITextViewLineCollection visibleViewLines = editorView.VisibleViewLines;
				if (visibleViewLines.Count != 0)
				{
					ITextViewLine iTextViewLine = visibleViewLines[0];
					ITextViewLine textViewLine = visibleViewLines[visibleViewLines.Count - 1];
					if (normalizedTextPositionRange.EndPosition >= iTextViewLine.StartPosition && normalizedTextPositionRange.StartPosition <= textViewLine.MaxPosition)
					{
						// In block mode one horizontal pixel span, taken from the start and end
						// positions, is applied to every line; otherwise this value is not read.
						QuaneniaSoftware.Text.Utility.Range value = (!includeMultilineBoundaries) ? default(QuaneniaSoftware.Text.Utility.Range) : GetLocationRange(editorView, normalizedTextPositionRange);
						SelectionLineDividerRectangleCollection selectionLineDividerRectangleCollection2 = new SelectionLineDividerRectangleCollection(compactToRight);
						if (normalizedTextPositionRange.StartPosition < iTextViewLine.StartPosition)
						{
							ITextViewLine previousLine = iTextViewLine.PreviousLine;
						}
						foreach (ITextViewLine item in visibleViewLines)
						{
							// Lines come in order, so once a line starts after the range end, no
							// later line can touch the range.
							if (normalizedTextPositionRange.EndPosition < item.StartPosition)
							{
								break;
							}
							TextPosition maxPosition = item.MaxPosition;
							// Lines that end at or before the range start are skipped.
							if (!(normalizedTextPositionRange.StartPosition < maxPosition))
							{
								continue;
							}
							TextPositionRange textPositionRange;
							if (includeMultilineBoundaries)
							{
								// Maps the pixel span back to positions on this line, so a block
								// selection covers the same horizontal span on each line.
								textPositionRange = new TextPositionRange(item.LocationToPosition(value.Min, LocationToPositionAlgorithm.BestFit, true), item.LocationToPosition(value.Max, LocationToPositionAlgorithm.BestFit, true));
							}
							else
							{
								TextPosition endPositionIncludingLineTerminator = item.EndPositionIncludingLineTerminator;
								TextPosition first = TextPosition.Last(item.StartPosition, normalizedTextPositionRange.StartPosition);
								TextPosition endPosition = normalizedTextPositionRange.EndPosition;
								TextPosition last = ((item.HasHardLineBreak || item.IsLastLine) && endPosition.Line == endPositionIncludingLineTerminator.Line) ? normalizedTextPositionRange.EndPosition : TextPosition.Last(normalizedTextPositionRange.StartPosition, endPositionIncludingLineTerminator);
								textPositionRange = new TextPositionRange(first, TextPosition.First(last, normalizedTextPositionRange.EndPosition));
							}
							foreach (TextBounds textBound in item.GetTextBounds(textPositionRange))
							{
								Rectangle rect = textBound.Rect;
								// Forces at least one pixel of width, so zero-width bounds still
								// produce a visible mark.
								rect.Width = Math.Max(1, rect.Width);
								selectionLineDividerRectangleCollection2.AddAndCompactWithinLine(rect);
							}
							selectionLineDividerRectangleCollection2.FlattenLine();
						}
						selectionLineDividerRectangleCollection = selectionLineDividerRectangleCollection2;
					}
					else
					{
						selectionLineDividerRectangleCollection = null;
					}
				}
				else
				{
					selectionLineDividerRectangleCollection = null;
				}
			}
			return selectionLineDividerRectangleCollection;
		}

		/// <summary>
		/// Returns a band from the top of the highest to the bottom of the lowest visible line
		/// whose text range intersects the range, at x 0 with a fixed width of 1000000. Returns
		/// null when the range is empty, no lines are visible or no line intersects.
		/// </summary>
		public static Rectangle? GetBounds(IEditorView editorView, ITextRangeProvider textRangeProvider)
		{
			if (textRangeProvider == null)
			{
				throw new ArgumentNullException("textRangeProvider");
			}
			QuaneniaSoftware.Text.TextRange normalizedTextRange = textRangeProvider.TextRange.NormalizedTextRange;
			if (normalizedTextRange.IsZeroLength)
			{
				return null;
			}
			List<ITextViewLine> list = new List<QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.ITextViewLine>((IEnumerable<ITextViewLine>)editorView.VisibleViewLines);
			if (list == null || list.Count == 0)
			{
				return null;
			}
			// Starting top at int.MaxValue and bottom at 0 makes the check below return null when
			// no line matched.
			int val = int.MaxValue;
			int num = 0;
			foreach (ITextViewLine item in list)
			{
				if (item.TextRange.IntersectsWith(normalizedTextRange))
				{
					Rectangle textBounds = item.TextBounds;
					val = Math.Min(val, textBounds.Top);
					num = Math.Max(num, textBounds.Bottom);
				}
			}
			if (val >= num)
			{
				return null;
			}
			return new Rectangle(0, val, 1000000, num - val);
		}

		/// <summary>
		/// Gives the horizontal pixel span between the start and end positions, using each
		/// character's Left edge for left-to-right text and its Right edge otherwise. Example: a
		/// start at x 120 and an end at x 40 give 40..120 after Normalize. A zero-length range
		/// reuses the start line and bounds, so its span is empty.
		/// </summary>
		public static QuaneniaSoftware.Text.Utility.Range GetLocationRange(IEditorView editorView, TextPositionRange positionRange)
		{
			ITextViewLine viewLine = ((ITextView)editorView).GetViewLine(positionRange.StartPosition);
			ITextViewLine viewLine2 = positionRange.IsZeroLength ? viewLine : ((ITextView)editorView).GetViewLine(positionRange.EndPosition);
			TextBounds characterBounds = viewLine.GetCharacterBounds(positionRange.StartPosition);
			TextBounds characterBounds2 = positionRange.IsZeroLength ? characterBounds : viewLine2.GetCharacterBounds(positionRange.EndPosition);
			int num = characterBounds.IsLeftToRight ? characterBounds.Left : characterBounds.Right;
			int num2 = characterBounds2.IsLeftToRight ? characterBounds2.Left : characterBounds2.Right;
			QuaneniaSoftware.Text.Utility.Range result = new QuaneniaSoftware.Text.Utility.Range((int)Math.Round((double)num, MidpointRounding.AwayFromZero), (int)Math.Round((double)num2, MidpointRounding.AwayFromZero));
			result.Normalize();
			return result;
		}

		/// <summary>
		/// Fills each stored rectangle shifted by the origin; throws ArgumentNullException for a
		/// null drawContext or brush.
		/// </summary>
		public void DrawRectangles(TextViewDrawContext drawContext, int originX, int originY, Brush brush)
		{
			if (drawContext == null)
			{
				throw new ArgumentNullException("drawContext");
			}
			if (brush == null)
			{
				throw new ArgumentNullException("brush");
			}
			foreach (Rectangle item in items)
			{
				drawContext.FillRectangle(new Rectangle(originX + item.X, originY + item.Y, item.Width, item.Height), brush);
			}
		}
	}

	/// <summary>
	/// Event data carrying a single string key, set once at construction.
	/// </summary>
	internal class PositionPromptFactoryMapKeyEventArgs:EventArgs
	{
		public string Key { get; private set; }
		public PositionPromptFactoryMapKeyEventArgs(string key)
		{
			this.Key = key;
		}
	}

	internal class UIRendererFactoryImplementation:IUIRendererFactory
	{
		/// <summary>
		/// Metro light and dark base schemes get a Metro renderer built with the current scheme;
		/// all other scheme types get the default SyntaxEditorRenderer.
		/// </summary>
		IUIRenderer IUIRendererFactory.CreateRenderer()
		{
			QuaneniaSoftware.UI.WinForms.Drawing.IWindowsColorScheme colorScheme = UIRendererManager.ColorScheme;
			SyntaxEditorRenderer result;
			switch (colorScheme.BaseColorSchemeType)
			{
			default:
				result = new SyntaxEditorRenderer();
				break;
			case QuaneniaSoftware.UI.WinForms.Drawing.WindowsColorSchemeType.MetroLight:
			case QuaneniaSoftware.UI.WinForms.Drawing.WindowsColorSchemeType.MetroDark:
				result = new MetroSyntaxEditorRenderer(colorScheme);
				break;
			}
			return result;
		}
		public UIRendererFactoryImplementation()
		{

		}
	}

	internal class EditorHighlightingDrawService:AbstractEditorService
	{
		/// <summary>
		/// Fills and then outlines one highlight rectangle with the style's background and border,
		/// using rounded corners with radius 1.75 when the style asks for them. The border color
		/// falls back to the style's foreground when no border color is set.
		/// </summary>
		private static void RenderCanvas(TextViewDrawContext drawContext, Rectangle visualBounds, IHighlightingStyle style)
		{
			bool hasBackground = style.HasBackground;
			bool hasBorder = style.HasBorder;
			// Widens the rectangle to two pixels past the draw bounds' right edge. Example: a rect
			// at X 10 with width 50 (Right 60) and bounds Right 200 grows by 142 to width 192; a
			// rect already past that edge keeps its width.
			if (style.BackgroundSpansVirtualSpace && (hasBackground || hasBorder))
			{
				visualBounds.Width = visualBounds.Width + Math.Max(0, drawContext.Bounds.Right - visualBounds.Right + 2);
			}
			if (style.BorderCornerKind == HighlightingStyleBorderCornerKind.Rounded)
			{
				if (hasBackground)
				{
					drawContext.FillRoundedRectangle(visualBounds, 1.75f, style.Background.Value);
				}
				if (!hasBorder)
				{
					return;
				}
				Color? borderColor = style.BorderColor.HasValue ? style.BorderColor : style.Foreground;
				drawContext.DrawRoundedRectangle(visualBounds, 1.75f, borderColor.Value, style.BorderKind, 1f);
			}
			else
			{
				if (hasBackground)
				{
					drawContext.FillRectangle(visualBounds, style.Background.Value);
				}
				if (hasBorder)
				{
					Color? value = style.BorderColor.HasValue ? style.BorderColor : style.Foreground;
					drawContext.DrawRectangle(visualBounds, value.Value, style.BorderKind, 1f);
				}
			}
		}

		/// <summary>
		/// For each visible line and each of its highlights, turns the highlight's text bounds into
		/// view coordinates and draws them as few rectangles as possible.
		/// </summary>
		private static void DrawLineAreas(TextViewDrawContext drawContext, int originX, int originY, ITextViewLineCollection viewLines)
		{
			foreach (ViewLine item in viewLines)
			{
				foreach (LineHighlight item2 in item.GetHighlights())
				{
					IHighlightingStyle style = item2.GetStyle();
					Rectangle? val = default(Rectangle?);
					foreach (TextBounds textBound in item.GetTextBounds(item2.GetTextPositionRange()))
					{
						// Zero-width bounds, and bounds outside the clip area below, are dropped
						// without flushing the pending rectangle.
						if (textBound.Width <= 0)
						{
							continue;
						}
						Rectangle rect = textBound.Rect;
						rect.X += originX;
						rect.Y += originY;
						rect = TextBoundsRectangleHelper.AlignRectangleToPixels(rect);
						Rectangle val2 = drawContext.ClipBounds;
						if (!val2.IntersectsWith(rect))
						{
							continue;
						}
						if (val.HasValue)
						{
							val2 = val.Value;
							// Merges a rectangle that starts exactly where the pending one ends,
							// with the same Y and height. Example: pending (10,0,20,16) and next
							// (30,0,5,16) become (10,0,25,16), drawn with one border instead of
							// two boxes.
							if (val2.Right == rect.X && val2.Y == rect.Y && val2.Height == rect.Height)
							{
								val = new Rectangle(val2.X, rect.Y, val2.Width + rect.Width, rect.Height);
								continue;
							}
							// A gap or a change of row flushes the pending rectangle and starts a
							// new one.
							RenderCanvas(drawContext, val.Value, style);
							val = new Rectangle?(rect);
						}
						else
						{
							val = new Rectangle?(rect);
						}
					}
					// Draws the last pending rectangle of this highlight.
					if (val.HasValue)
					{
						RenderCanvas(drawContext, val.Value, style);
					}
				}
			}
		}

		/// <summary>
		/// Does nothing without a draw context, a view or visible lines.
		/// </summary>
		public override void Draw(TextViewDrawContext drawContext)
		{
			if (drawContext == null)
			{
				return;
			}
			QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.ITextView view = drawContext.View;
			if (view == null)
			{
				return;
			}
			ITextViewLineCollection visibleViewLines = view.VisibleViewLines;
			if (visibleViewLines != null)
			{
				int x = drawContext.TextAreaBounds.X;
				Rectangle val = drawContext.TextAreaBounds;
				int y = val.Y;
				QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.TextViewScrollState scrollState = view.ScrollState;
				// The X origin is the text area's left edge minus the horizontal scroll amount.
				// Example: a text area at X 40 scrolled by 100 gives -60, shifting the text bounds
				// left by the scroll.
				int num = -scrollState.HorizontalAmount;
				DrawLineAreas(drawContext, x + num, y, visibleViewLines);
			}
		}

	}

	/// <summary>
	/// Editor service whose visual element is the overlay pane container; it draws nothing itself
	/// and hosts overlay pane controls.
	/// </summary>
	internal class OverlayPanel:AbstractEditorService
	{
		private OverlayPaneContainer container;
		/// <summary>
		/// Adds nothing when the pane has no control or the container has no SyntaxEditor ancestor.
		/// Otherwise the pane joins the container's logical children and its control joins the
		/// editor's Controls.
		/// </summary>
		public void AddOverlayPane(IOverlayPane overlayPane)
		{
			Control visualElement = overlayPane.VisualElement;
			if (visualElement == null)
			{
				return;
			}
			SyntaxEditor syntaxEditor = ((QuaneniaSoftware.UI.WinForms.ILogicalTreeNode)container).FindAncestor(typeof(QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.SyntaxEditor)) as SyntaxEditor;
			if (syntaxEditor == null)
			{
				return;
			}
			((QuaneniaSoftware.UI.WinForms.ILogicalTreeNode)container).Children.Add(overlayPane);
			syntaxEditor.Controls.Add(visualElement);
		}

		public override void Draw(TextViewDrawContext drawContext)
		{
		}
		/// <summary>
		/// Removes the control from whatever parent holds it, then removes the pane from the
		/// container's logical children. A pane whose control has no parent stays in the logical
		/// tree.
		/// </summary>
		public void RemoveOverlayPane(IOverlayPane overlayPane)
		{
			Control visualElement = overlayPane.VisualElement;
			if (visualElement == null)
			{
				return;
			}
			Control parent = visualElement.Parent;
			if (parent == null)
			{
				return;
			}
			parent.Controls.Remove(visualElement);
			((QuaneniaSoftware.UI.WinForms.ILogicalTreeNode)container).Children.Remove(overlayPane);
		}

		public override QuaneniaSoftware.UI.WinForms.Controls.IUIElement VisualElement
		{
			get
			{
				return container;
			}
		}
	}

	internal class SelectionRangeDrawService:AbstractEditorService
	{
		/// <summary>
		/// Starts at the range that BinarySearch finds for the first visible line's start, turning
		/// a negative result into an index with ~, and draws every remaining non-empty range;
		/// Create returns null for ranges past the visible lines. Block mode sets
		/// includeMultilineBoundaries, and more than one range turns on the one pixel dividers.
		/// </summary>
		private static void DrawLineRectangles(TextViewDrawContext drawContext, ITextPositionRangeCollection normalizedTextPositionRanges, int originX, int originY, ITextViewLineCollection viewLines, bool activeView)
		{
			IEditorView editorView = drawContext.View as IEditorView;
			if (editorView == null || viewLines.Count == 0)
			{
				return;
			}
			int index = normalizedTextPositionRanges.BinarySearch(viewLines[0].StartPosition);
			if (index < 0)
			{
				index = ~index;
			}
			bool hasMultipleRanges = normalizedTextPositionRanges.Count > 1;
			while (index < normalizedTextPositionRanges.Count)
			{
				TextPositionRange range = normalizedTextPositionRanges[index++].NormalizedTextPositionRange;
				if (range.IsZeroLength)
				{
					continue;
				}
				bool isBlock = editorView.Selection.Mode == SelectionModes.Block;
				SelectionLineDividerRectangleCollection rectangles = SelectionLineDividerRectangleCollection.Create(editorView, range, isBlock, hasMultipleRanges);
				if (rectangles != null)
				{
					// A focused view uses the selected-text brush; any other view uses the
					// inactive one.
					Brush brush = activeView ? drawContext.SelectedTextBackground : drawContext.InactiveSelectedTextBackground;
					rectangles.DrawRectangles(drawContext, originX, originY, brush);
				}
			}
		}

		public override void Draw(TextViewDrawContext drawContext)
		{
			if (drawContext == null)
			{
				return;
			}
			QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IEditorView editorView = drawContext.View as QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IEditorView;
			if (editorView == null)
			{
				return;
			}
			bool hasFocus = editorView.ContainsFocus;
			// An unfocused single-line editor shows no selection, while an unfocused multi-line
			// editor draws it with the inactive brush.
			if (!hasFocus && !editorView.SyntaxEditor.IsMultiLine)
			{
				return;
			}
			ITextViewLineCollection visibleViewLines = editorView.VisibleViewLines;
			if (visibleViewLines == null)
			{
				return;
			}
			int originX = drawContext.TextAreaBounds.X;
			Rectangle val = drawContext.TextAreaBounds;
			int y = val.Y;
			QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.TextViewScrollState scrollState = editorView.ScrollState;
			int num = -scrollState.HorizontalAmount;
			DrawLineRectangles(drawContext, editorView.Selection.Ranges, originX + num, y, visibleViewLines, hasFocus);
		}

	}

	/// <summary>
	/// Canvas control that draws a TextView through a TextViewDrawContext; the base is told to use
	/// printer mode when the view is an IPrinterView.
	/// </summary>
	internal class DirectRenderControl : CanvasControl
	{
		private TextView textView;
		public DirectRenderControl(TextView textView)
			: base(textView is IPrinterView)
		{
			// When textView is null, the base constructor has already run with false, because a
			// null reference is never an IPrinterView.
			if (textView == null)
			{
				throw new ArgumentNullException("textView");
			}
			this.textView = textView;
		}
		/// <summary>
		/// Renders through the base printer path into the given graphics and bounds.
		/// </summary>
		internal void Print(Graphics graphics, System.Drawing.Rectangle bounds)
		{
			base.RenderToPrinter(graphics, bounds);
		}
		protected override CanvasDrawContext CreateDrawContext(ICanvas canvas, Graphics graphics, System.Drawing.Rectangle bounds)
		{
			return new TextViewDrawContext(textView, canvas, graphics, bounds);
		}
		/// <summary>
		/// After the base handles the scale change, this clears the view's text formatter cache.
		/// </summary>
		public override void DpiScaleChanged(SizeF oldScale)
		{
			base.DpiScaleChanged(oldScale);
			TextView textView2 = textView;
			if (textView2 != null)
			{
				textView2.GetTextFormatter().ResetCache();
			}
		}
	}

}
