/*
 * Draws the outlining margin beside the editor text and turns pointer input on it into expand,
 * collapse and selection actions. Draw asks the document's outlining manager for each visible
 * line's outlining state and draws a chevron glyph, vertical connector lines, end ticks and a
 * highlight band from those flags. Pointer moves hit-test the editor and set HighlightedRange,
 * which repaints the view. That repaint feeds both Draw and the DrawHighlight adornment callback,
 * and pointer exit clears the range. Presses on a glyph toggle the nodes starting on that line;
 * other double-clicks collapse the line's enclosing node, and other presses start a pointer
 * selection.
 */
namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives;

using QuaneniaSoftware.Internal;
using QuaneniaSoftware.Products.SyntaxEditor;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.UI.WinForms;
using QuaneniaSoftware.UI.WinForms.Controls.Extensions;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Margins;
using QuaneniaSoftware.Text.Utility;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Outlining;
using QuaneniaSoftware.UI.WinForms.Drawing;
using QuaneniaSoftware.UI.WinForms.Input;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// Represents the editor view's outlining margin.
/// </summary>
/// <remarks>
/// This is an internal class and should not be used directly.
/// </remarks>
/// <exclude />
[ToolboxItem(false)]
public class EditorOutliningMargin : EditorViewMarginBase
{
	// Private members
	private InputAdapter inputAdapter;
	/// <summary>
	/// Range of the node under the pointer, or null when the pointer is off the margin, over no
	/// node or highlighting is disabled.
	/// </summary>
	private TextSnapshotRange? highlightedRange;
	/// <summary>
	/// Time and point of the previous primary press, compared with the next press to detect a
	/// double-click; the time is reset to DateTime.MinValue after a glyph toggle.
	/// </summary>
	private DateTime lastClickTime;
	private Point lastClickPoint;

	/// <summary>
	/// Initializes a new instance of the <see cref="EditorOutliningMargin"/> class, which shows the outlining nodes beside the
	/// text and collapses or expands the node that is clicked.
	/// </summary>
	/// <param name="view">The <see cref="IEditorView"/> that owns the margin.</param>
	public EditorOutliningMargin(IEditorView view)
		: base(view, EditorViewMarginKeys.Outlining, EditorViewMarginPlacement.FixedLeft, new[] { new Ordering(EditorViewMarginKeys.Selection, OrderPlacement.Before) })
	{
		// Wires pointer events first, then registers the text-area highlight callback.
		this.InitializeInputAdapter();
		this.AddHighlightAdornment();
	}

	private void AddHighlightAdornment()
	{
		// Without a highlight layer the text-area band is never drawn, but Draw still paints the
		// margin part of the highlight.
		IAdornmentLayer adornmentLayer = this.View.GetAdornmentLayer(AdornmentLayerDefinitions.Highlight);
		if (adornmentLayer == null)
		{
			return;
		}
		// The adornment gets empty bounds; DrawHighlight computes the area to fill on every draw
		// from the current highlightedRange.
		adornmentLayer.AddAdornment(AdornmentChangeReason.Other, new DrawAdornmentCallback(this.DrawHighlight), default(Rectangle), this, null);
	}

	private void InitializeInputAdapter()
	{
		// Pointer exit, move and press are routed to the handlers below; the press handler does
		// all expand, collapse and selection work.
		this.inputAdapter = new InputAdapter(this);
		this.inputAdapter.PointerExited += new EventHandler<InputPointerEventArgs>(this.OnInputAdapterPointerExited);
		this.inputAdapter.PointerMoved += new EventHandler<InputPointerEventArgs>(this.OnInputAdapterPointerMoved);
		this.inputAdapter.PointerPressed += new EventHandler<InputPointerButtonEventArgs>(this.OnInputAdapterPointerPressed);
		this.inputAdapter.AttachedEventKinds = InputAdapterEventKinds.PointerPressed | InputAdapterEventKinds.PointerReleased | InputAdapterEventKinds.PointerMoved | InputAdapterEventKinds.PointerEntered | InputAdapterEventKinds.PointerExited;
	}

	private void CollapseNodeRecursive(IOutliningNode node)
	{
		if (node == null)
		{
			return;
		}
		foreach (IOutliningNode childNode in node)
		{
			if (childNode == null || childNode.IsCollapsed)
			{
				break;
			}
			if (childNode.SnapshotRange.StartPosition.Line != node.SnapshotRange.StartPosition.Line)
			{
				break;
			}
			this.CollapseNodeRecursive(childNode);
		}
		// The parent is collapsed after its same-line children have been processed.
		node.IsCollapsed = true;
	}

	/// <summary>
	/// Builds a square centred in the bounds, with a side of min(width - 2*thickness, height) but
	/// at least 5*thickness. The size is then made even for even thickness and odd for odd
	/// thickness. For thickness 1 and bounds 11x16 the size is 9. The X offset is round(2/2)=1 and
	/// the Y offset is round(3.5)=4, since midpoints round away from zero.
	/// </summary>
	private Rectangle GetGlyphBounds(Rectangle bounds)
	{
		int lineThickness = this.GetLineThickness();
		bool isLineThicknessEven = lineThickness % 2 == 0;
		int size = Math.Max(5 * lineThickness, Math.Min(bounds.Width - 2 * lineThickness, bounds.Height));
		if (isLineThicknessEven)
		{
			if (size % 2 != 0)
			{
				size--;
			}
		}
		else if (size % 2 == 0)
		{
			size--;
		}
		return new Rectangle(bounds.X + (int)Math.Round((bounds.Width - size) / 2.0, MidpointRounding.AwayFromZero), bounds.Y + (int)Math.Round((bounds.Height - size) / 2.0, MidpointRounding.AwayFromZero), size, size);
	}

	/// <summary>
	/// Finds the expanded node a view line belongs to, or null. When nodes start on the line, the
	/// first non-null one decides: if it is collapsed the result is null, otherwise it is returned.
	/// </summary>
	private IOutliningNode GetNodeForViewLine(ITextViewLine viewLine)
	{
		IEditorView view = base.View;
		IOutliningManager outliningManager = view.SyntaxEditor.Document.OutliningManager;
		if (outliningManager == null)
		{
			return null;
		}

		TextSnapshotRange lineRange = new TextSnapshotRange(view.CurrentSnapshot, viewLine.StartOffset, viewLine.EndOffsetIncludingLineTerminator);
		IEnumerable<IOutliningNode> startingNodes = outliningManager.GetStartingNodes(lineRange);
		if (startingNodes == null)
		{
			return null;
		}

		IOutliningNode node = null;
		foreach (IOutliningNode startingNode in startingNodes)
		{
			if (startingNode == null)
			{
				continue;
			}
			if (startingNode.IsCollapsed)
			{
				return null;
			}
			node = startingNode;
			break;
		}

		// No node starts on this line, so the enclosing node is searched by offset, but only if
		// the line has some outlining state.
		if (node == null)
		{
			if (outliningManager.RootNode == null)
			{
				return null;
			}

			OutliningState outliningState = outliningManager.GetOutliningState(lineRange);
			if (outliningState == OutliningState.None)
			{
				return null;
			}

			node = outliningManager.RootNode.FindNodeRecursive(viewLine.StartOffset);
			// A line that is not a wrapped continuation and follows a node's end can miss at its
			// start offset. It then retries one character back, on the previous line's terminator,
			// and keeps that node only if it reaches this line's start.
			if (node == null && !viewLine.IsWrapped && viewLine.StartOffset > 0
				&& (outliningState == OutliningState.HasExpandedNodeEnd || outliningState == OutliningState.IsOpen))
			{
				node = outliningManager.RootNode.FindNodeRecursive(viewLine.StartOffset - 1);
				if (node != null && node.SnapshotRange.EndOffset < viewLine.StartOffset)
				{
					node = null;
				}
			}

			// Climbs past collapsed nodes and the root, so the result is never the root node.
			while (node != null && (node.IsCollapsed || node.IsRoot))
			{
				node = node.ParentNode;
			}
		}
		return node;
	}

	internal TextSnapshotRange? HighlightedRange
	{
		get
		{
			return this.highlightedRange;
		}
		set
		{
			// Repaints only when the value actually changes, and only when the view is an
			// EditorView.
			if (this.highlightedRange != value)
			{
				this.highlightedRange = value;
				if (base.View is EditorView editorView)
				{
					editorView.InvalidateRender();
				}
			}
		}
	}

	private void DrawHighlight(TextViewDrawContext context, IAdornment adornment)
	{
		// Hidden margin, no range, no brush or no on-screen bounds all skip the fill.
		if (this.Visibility != Visibility.Visible || !this.highlightedRange.HasValue)
		{
			return;
		}
		Brush collapsibleRegionBackground = context.CollapsibleRegionBackground;
		if (collapsibleRegionBackground == null)
		{
			return;
		}
		Rectangle? rectangle = SelectionGeometry.GetTextRangeBounds(base.View, new HighlightedRangeProvider { TextRange = this.highlightedRange.Value.TextRange });
		if (!rectangle.HasValue)
		{
			return;
		}
		int top = base.View.VisualElement.Bounds.Top;
		Rectangle value = rectangle.Value;
		// Shifts the range bounds by the viewport and visual element top, divided by the zoom
		// level in integer arithmetic, into draw context coordinates.
		value.Y += (base.View.TextAreaViewportBounds.Y + top) / base.View.ZoomLevel;
		Rectangle clipBounds = context.ClipBounds;
		// Only the part of the range inside the current clip bounds is filled.
		clipBounds.Intersect(value);
		context.FillRectangle(clipBounds, collapsibleRegionBackground);
	}

	private void OnInputAdapterPointerExited(object sender, InputPointerEventArgs e)
	{
		this.HighlightedRange = null;
	}

	private void OnInputAdapterPointerMoved(object sender, InputPointerEventArgs e)
	{
		IEditorView view = this.View;
		if (view == null)
		{
			return;
		}
		if (e == null)
		{
			return;
		}
		// Hit-tests in SyntaxEditor coordinates, so lines are found even though the pointer is
		// over this margin.
		Point position = e.GetPosition(view.SyntaxEditor);
		IHitTestResult hitTestResult = view.SyntaxEditor.HitTest(position);
		this.UpdateHighlightedRange(hitTestResult);
	}

	private void OnInputAdapterPointerPressed(object sender, InputPointerButtonEventArgs e)
	{
		// Only unhandled primary-button presses are processed.
		if (e == null || e.Handled || !e.IsPrimaryButton)
		{
			return;
		}

		IEditorView view = this.View;
		// The previous press is saved before being overwritten, so the double-click test compares
		// the two presses; touch input is flagged to the helper.
		DateTime previousClickTime = this.lastClickTime;
		Point previousClickPoint = this.lastClickPoint;
		this.lastClickTime = DateTime.Now;
		this.lastClickPoint = e.GetPosition(view.SyntaxEditor);
		bool isDoubleClick = ControlHelper.IsDoubleClick(previousClickPoint, this.lastClickPoint, previousClickTime, this.lastClickTime, e.DeviceKind == InputDeviceKind.Touch);
		view.Focus(FocusState.Programmatic);

		IOutliningManager outliningManager = view.SyntaxEditor.Document.OutliningManager;
		if (outliningManager == null)
		{
			return;
		}

		IHitTestResult hitTestResult = view.SyntaxEditor.HitTest(this.lastClickPoint);
		// Presses whose hit test lands outside this margin, or off any line, end here after
		// focusing the view.
		ITextViewLine viewLine = ((object)hitTestResult.ViewMargin == this ? hitTestResult.ViewLine : null);
		if (viewLine == null)
		{
			return;
		}

		int actualWidth = base.ActualWidth;
		Rectangle textBounds = viewLine.TextBounds;
		// Line bounds start at x 0, in margin-local coordinates, matching e.GetPosition(this) and
		// the glyph placement in Draw.
		Rectangle lineBounds = new Rectangle(0, textBounds.Y, actualWidth, textBounds.Height);
		Point position = e.GetPosition(this);
		Rectangle glyphBounds = this.GetGlyphBounds(lineBounds);

		if (glyphBounds.Contains(position))
		{
			e.Handled = true;
			IEnumerable<IOutliningNode> startingNodes = outliningManager.GetStartingNodes(new TextSnapshotRange(view.CurrentSnapshot, viewLine.StartOffset, viewLine.EndOffsetIncludingLineTerminator));
			if (startingNodes != null)
			{
				bool isChanged = false;
				bool isNoneExpanded = true;
				// TextRange.Deleted marks that nothing has been expanded yet in this press.
				TextRange expandedRange = TextRange.Deleted;
				foreach (IOutliningNode node in startingNodes)
				{
					if (node != null && node.IsCollapsed)
					{
						TextRange nodeRange = node.SnapshotRange.TextRange;
						// Once a collapsed node lies inside a range already expanded in this
						// press, the loop stops, so nested collapsed nodes stay collapsed. For
						// example, expanding 10..90 stops before a collapsed 20..40 that follows
						// it.
						if (!expandedRange.IsDeleted && expandedRange.Contains(nodeRange))
						{
							break;
						}
						expandedRange = nodeRange;
						node.IsCollapsed = false;
						isNoneExpanded = false;
						isChanged = true;
					}
				}

				// The glyph collapses only when it expanded nothing; each expanded starting node
				// collapses with its same-line children.
				if (isNoneExpanded)
				{
					foreach (IOutliningNode node in startingNodes)
					{
						if (node != null && !node.IsCollapsed)
						{
							this.CollapseNodeRecursive(node);
							isChanged = true;
						}
					}
				}

				if (isChanged)
				{
					// Clearing the last click time keeps a quick second glyph click from also
					// counting as a double-click.
					this.lastClickTime = DateTime.MinValue;
					return;
				}
			}
		}

		// Reached when the press missed the glyph or the glyph changed nothing. It collapses the
		// nearest expanded node enclosing the line; when there is none, the press is left
		// unhandled.
		if (isDoubleClick)
		{
			IOutliningNode node = this.GetNodeForViewLine(viewLine);
			if (node == null)
			{
				return;
			}
			e.Handled = true;
			node.IsCollapsed = true;
			return;
		}

		// Any other press is marked handled and passed to the view to begin a pointer selection.
		e.Handled = true;
		view.StartPointerSelection(e);
	}

	private void UpdateHighlightedRange(IHitTestResult hitTestResult)
	{
		if (hitTestResult != null)
		{
			IEditorView view = base.View;
			if (view != null && view.SyntaxEditor != null && view.SyntaxEditor.IsCollapsibleRegionHighlightingEnabled)
			{
				ITextViewLine viewLine = hitTestResult.ViewLine;
				// The pointer must be above the bottom of the hit line, so empty space below the
				// last line clears the highlight.
				if (viewLine != null && hitTestResult.TextAreaLocation.Y < viewLine.Bounds.Bottom)
				{
					IOutliningNode node = this.GetNodeForViewLine(viewLine);
					this.HighlightedRange = (node != null ? new TextSnapshotRange?(node.SnapshotRange) : null);
					return;
				}
			}
		}
		this.HighlightedRange = null;
	}

	public override void Draw(TextViewDrawContext context)
	{
		if (context == null)
		{
			throw new ArgumentNullException("context");
		}

		// Line thickness and glyph geometry come from the same helpers used for hit testing in the
		// press handler.
		int lineThickness = this.GetLineThickness();
		Rectangle bounds = context.Bounds;
		Brush outliningMarginBackground = context.OutliningMarginBackground;
		if (outliningMarginBackground != null)
		{
			context.FillRectangle(bounds, outliningMarginBackground);
		}

		IEditorView view = base.View;
		IOutliningManager outliningManager = view.SyntaxEditor.Document.OutliningManager;
		if (outliningManager == null)
		{
			return;
		}

		Brush collapsibleRegionForeground = context.CollapsibleRegionForeground;
		Pen glyphPen = context.GetOutliningGlyphPen();
		Pen linePen = context.GetOutliningLinePen();

		foreach (ITextViewLine viewLine in view.VisibleViewLines)
		{
			// Lines with no outlining state get no glyph, line or highlight.
			OutliningState outliningState = outliningManager.GetOutliningState(new TextSnapshotRange(view.CurrentSnapshot, viewLine.StartOffset, viewLine.EndOffsetIncludingLineTerminator));
			if (outliningState == OutliningState.None)
			{
				continue;
			}

			bool hasExpandedNodeStart = (outliningState & OutliningState.HasExpandedNodeStart) == OutliningState.HasExpandedNodeStart;
			bool hasCollapsedNode = (outliningState & OutliningState.HasCollapsedNode) == OutliningState.HasCollapsedNode;
			bool hasExpandedNodeEnd = (outliningState & OutliningState.HasExpandedNodeEnd) == OutliningState.HasExpandedNodeEnd;
			bool hasNodeStart = hasExpandedNodeStart | hasCollapsedNode;
			bool isTopLevel = (outliningState & OutliningState.IsTopLevel) == OutliningState.IsTopLevel;
			bool isOpen = (outliningState & OutliningState.IsOpen) == OutliningState.IsOpen;

			Rectangle textBounds = viewLine.TextBounds;
			// The glyph is centred on the text bounds before the row is grown by its top and
			// bottom margins. That growth lets the connector lines span the full row and join with
			// the neighbouring lines.
			Rectangle lineBounds = new Rectangle(bounds.X, bounds.Y + textBounds.Y, bounds.Width, textBounds.Height);
			Rectangle glyphBounds = this.GetGlyphBounds(lineBounds);
			lineBounds.Y -= viewLine.TopMargin;
			lineBounds.Height += viewLine.TopMargin + viewLine.BottomMargin;

			int x = glyphBounds.X + glyphBounds.Width / 2;
			// Above and below areas leave a gap of one line thickness around the glyph. For
			// example, with glyph top 4 and row top 0 at thickness 1, the area above is 3 pixels
			// high.
			Rectangle aboveBounds = new Rectangle(lineBounds.X, lineBounds.Y, lineBounds.Width, Math.Max(0, glyphBounds.Top - lineBounds.Top - lineThickness));
			Rectangle belowBounds = new Rectangle(lineBounds.X, glyphBounds.Bottom + lineThickness, lineBounds.Width, Math.Max(0, lineBounds.Bottom - glyphBounds.Bottom - lineThickness));

			if (lineBounds.Height > 0)
			{
				TextSnapshotRange? highlightedRange = this.HighlightedRange;
				// A highlighted row without a node start is filled fully; a row with a glyph is
				// filled above and below it, leaving the glyph unfilled.
				if (highlightedRange.HasValue && highlightedRange.Value.TextRange.IntersectsWith(viewLine.TextRange))
				{
					if (!hasNodeStart)
					{
						context.FillRectangle(lineBounds, collapsibleRegionForeground);
					}
					else
					{
						if (aboveBounds.Height > 0)
						{
							context.FillRectangle(aboveBounds, collapsibleRegionForeground);
						}
						if (belowBounds.Height > 0)
						{
							context.FillRectangle(belowBounds, collapsibleRegionForeground);
						}
					}
				}
			}

			if (hasNodeStart)
			{
				this.DrawGlyph(context, glyphBounds, glyphPen, hasCollapsedNode);
				// Top-level starts have no parent line, so the connector above is drawn only for
				// nested starts.
				if (!isTopLevel && aboveBounds.Height > 0)
				{
					this.DrawVerticalLine(context, x, aboveBounds.Top, aboveBounds.Bottom - 1, linePen);
				}
				// A connector goes down from the glyph when a node is open or an expanded node
				// ends on this line.
				if ((hasExpandedNodeEnd | isOpen) && belowBounds.Height > 0)
				{
					this.DrawVerticalLine(context, x, belowBounds.Top, belowBounds.Bottom - 1, linePen);
				}
			}
			else if (!isTopLevel)
			{
				// Lines inside a node with no glyph get a continuous vertical line unless they are
				// top level.
				this.DrawVerticalLine(context, x, lineBounds.Top, lineBounds.Bottom - 1, linePen);
			}

			// A node end draws a tick at the row bottom from the centre line to the right edge,
			// minus one line thickness.
			if (hasExpandedNodeEnd && lineBounds.Width >= 3)
			{
				this.DrawHorizontalLine(context, lineBounds.Bottom - 1, x, lineBounds.Right - 1 - lineThickness, linePen);
			}
		}
	}

	/// <inheritdoc />
	/// <exclude />
	public override void UpdateVisibility()
	{
		// Collapsed visibility makes MeasureOverride return an empty size.
		this.Visibility = (this.View.SyntaxEditor.IsOutliningMarginVisible ? Visibility.Visible : Visibility.Collapsed);
	}

	private void DrawGlyph(TextViewDrawContext context, Rectangle bounds, Pen pen, bool isCollapsed)
	{
		// The chevron arm size is a quarter of the smaller side, truncated, and the small offset
		// applies only from size 3 up. For a 9x9 glyph, size is 2 and offset 0. An expanded glyph
		// then runs from (cx, cy+2) to (cx-4, cy-2) and (cx+4, cy-2), pointing down; a collapsed
		// glyph points right.
		int size = (int)Math.Min(bounds.Width / 4.0, bounds.Height / 4.0);
		Point center = new Point(bounds.X + (int)(bounds.Width / 2.0), bounds.Y + (int)(bounds.Height / 2.0));
		int offset = (size >= 3 ? 1 : 0);

		// The shadow is drawn one pixel right or down in the pen colour shifted by 0.4, darkened
		// when the colour is light and lightened otherwise.
		UIColor shadowColor = UIColor.FromColor(pen.Color);
		if (shadowColor.IsLight)
		{
			shadowColor.Darken(0.4);
		}
		else
		{
			shadowColor.Lighten(0.4);
		}

		using (Pen shadowPen = new Pen((Color)shadowColor))
		{
			if (isCollapsed)
			{
				context.DrawLine(new Point(center.X + size, center.Y), new Point(center.X - size + offset, center.Y - 2 * size + offset), pen);
				context.DrawLine(new Point(center.X + size, center.Y), new Point(center.X - size + offset, center.Y + 2 * size - offset), pen);
				context.DrawLine(new Point(center.X + size + 1, center.Y), new Point(center.X - size + offset + 1, center.Y - 2 * size + offset), shadowPen);
				context.DrawLine(new Point(center.X + size + 1, center.Y), new Point(center.X - size + offset + 1, center.Y + 2 * size - offset), shadowPen);
			}
			else
			{
				context.DrawLine(new Point(center.X, center.Y + size), new Point(center.X - 2 * size + offset, center.Y - size + offset), pen);
				context.DrawLine(new Point(center.X, center.Y + size), new Point(center.X + 2 * size - offset, center.Y - size + offset), pen);
				context.DrawLine(new Point(center.X, center.Y + size + 1), new Point(center.X - 2 * size + offset, center.Y - size + offset + 1), shadowPen);
				context.DrawLine(new Point(center.X, center.Y + size + 1), new Point(center.X + 2 * size - offset, center.Y - size + offset + 1), shadowPen);
			}
		}
	}

	private void DrawHorizontalLine(TextViewDrawContext context, int y, int x1, int x2, Pen pen)
	{
		// Thick lines are drawn two pixels past each end and clipped back to the span, so the
		// painted extent stays within the endpoints; PopClip runs even if drawing throws.
		if (this.GetLineThickness() > 1)
		{
			int left = Math.Min(x1, x2);
			int right = Math.Max(x1, x2);
			Rectangle clipBounds = new Rectangle(left, context.Bounds.Y, right - left + 1, context.Bounds.Height);
			try
			{
				context.PushClip(clipBounds);
				context.DrawLine(new Point(left - 2, y), new Point(right + 2, y), pen);
			}
			finally
			{
				context.PopClip();
			}
		}
		else
		{
			context.DrawLine(new Point(x1, y), new Point(x2, y), pen);
		}
	}

	private void DrawVerticalLine(TextViewDrawContext context, int x, int y1, int y2, Pen pen)
	{
		if (this.GetLineThickness() > 1)
		{
			int top = Math.Min(y1, y2);
			int bottom = Math.Max(y1, y2);
			Rectangle clipBounds = new Rectangle(context.Bounds.X, top, context.Bounds.Width, bottom - top + 1);
			try
			{
				context.PushClip(clipBounds);
				context.DrawLine(new Point(x, top - 2), new Point(x, bottom + 2), pen);
			}
			finally
			{
				context.PopClip();
			}
		}
		else
		{
			context.DrawLine(new Point(x, y1), new Point(x, y2), pen);
		}
	}

	private float GetFontSizeScale()
	{
		return base.View.DefaultFontSize / 10f;
	}

	private int GetLineThickness()
	{
		// Scales the DPI width factor by the font scale, which never goes below 1, and subtracts
		// 0.0001 before rounding so exact halves round down. At DPI 1.5 and font 10, 1.4999 gives
		// 1; at DPI 2 and font 12, 2.4 gives 2.
		return (int)Math.Round((double)(base.DpiScaleFactor.Width * Math.Max(1f, this.GetFontSizeScale()) - 0.0001f), MidpointRounding.AwayFromZero);
	}

	private int MarginWidth
	{
		get
		{
			// Eleven scaled logical units, times the font scale, but never below nine scaled
			// units. If those scale to 11 and 9 at font size 8, round(8.8) gives 9.
			int width = this.ScaleLogicalValue(11);
			width = (int)Math.Round((double)(width * this.GetFontSizeScale()), MidpointRounding.AwayFromZero);
			return Math.Max(this.ScaleLogicalValue(9), width);
		}
	}

	/// <inheritdoc />
	/// <exclude />
	public override Cursor GetCursor(Point point)
	{
		// The same reversed arrow is shown over every point of the margin.
		return CustomCursors.ReverseArrow;
	}

	protected override Size MeasureOverride(Graphics g, Size availableSize)
	{
		// A collapsed margin takes no width; otherwise it takes MarginWidth and the full available
		// height.
		if (base.Visibility == Visibility.Collapsed)
		{
			return Size.Empty;
		}
		return new Size(this.MarginWidth, availableSize.Height);
	}

	/// <summary>
	/// Hands the highlighted range to the bounds lookup.
	/// </summary>
	private sealed class HighlightedRangeProvider : ITextRangeProvider
	{
		/// <summary>
		/// Carries the highlighted text range into SelectionGeometry.GetTextRangeBounds.
		/// </summary>
		public TextRange TextRange { get; set; }
	}
}

