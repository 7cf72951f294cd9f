/*
 * Draws the text view's layers for highlighting-style backgrounds and borders, text with its
 * decorations and visible whitespace, and the selection fill, and hosts overlay pane controls.
 * Every layer derives from TextViewLayerBase, which holds a key and orderings taken from
 * AdornmentLayerDefinitions, and overrides Draw to receive a TextViewDrawContext. The drawing
 * layers stop on a null context, view or visible-line collection. They then shift line-relative
 * bounds by the text area origin and the negated horizontal scroll amount to get control
 * coordinates. The overlay pane layer draws nothing and instead adds pane controls to, or removes
 * them from, the SyntaxEditor that contains its container.
 */
#define CODE_ANALYSIS
#pragma warning disable 1591
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Windows.Forms;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Utility;
using QuaneniaSoftware.UI.WinForms;
using QuaneniaSoftware.UI.WinForms.Controls;
using QuaneniaSoftware.UI.WinForms.Controls.Primitives;
using QuaneniaSoftware.UI.WinForms.Controls.Rendering;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Highlighting;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;
using SyntaxEditorControl = QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.SyntaxEditor;

namespace QuaneniaSoftware.Internal {
	// The highlighting style layer
	internal partial class HighlightingStyleLayer : TextViewLayerBase {
		/// <summary>
		/// The TextBackground key and orderings decide where this layer sits among the other
		/// adornment layers.
		/// </summary>
		public HighlightingStyleLayer() : base(AdornmentLayerDefinitions.TextBackground.Key, AdornmentLayerDefinitions.TextBackground.Orderings) {
		}

		// Draws a highlight using the given style
		private static void DrawHighlight(TextViewDrawContext context, Rectangle bounds, IHighlightingStyle style) {
			bool hasBackground = style.HasBackground;
			bool hasBorder = style.HasBorder;

			// A style that spans virtual space is widened to 2 pixels past the right edge of the
			// context bounds. For example, with bounds.Right 300 and context right 500, the width
			// grows by 202. Max(0, ...) leaves bounds that already reach that far unchanged.
			if (style.BackgroundSpansVirtualSpace && (hasBackground | hasBorder))
				bounds.Width = bounds.Width + Math.Max(0, context.Bounds.Right - bounds.Right + 2);

			// The fill is drawn before the border so the border stays visible on top. Both rounded
			// shapes use a corner radius of 1.75, and the Value reads rely on HasBackground and
			// HasBorder meaning those colors are set.
			if (style.BorderCornerKind == HighlightingStyleBorderCornerKind.Rounded) {
				if (hasBackground)
					context.FillRoundedRectangle(bounds, 1.75f, style.Background.Value);
				if (hasBorder)
					context.DrawRoundedRectangle(bounds, 1.75f, style.BorderColor.Value, style.BorderKind, 1f);
			}
			else {
				if (hasBackground)
					context.FillRectangle(bounds, style.Background.Value);
				if (hasBorder)
					context.DrawRectangle(bounds, style.BorderColor.Value, style.BorderKind, 1f);
			}
		}

		// Draws the highlights of the visible lines
		private static void DrawHighlights(TextViewDrawContext context, int xOffset, int yOffset, ITextViewLineCollection lines) {
			// Each highlighted range that intersects a visible line is drawn as a few merged
			// rectangles, not one per text run, so a bordered style shows no inner edges where
			// runs touch.
			foreach (ViewLine line in lines) {
				foreach (HighlightedRange range in line.GetIntersectingItems()) {
					IHighlightingStyle style = range.GetStyle();
					Rectangle? pendingBounds = null;

					foreach (TextBounds textBounds in line.GetTextBounds(range.GetRange())) {
						// Zero-width runs would add nothing to a fill or a merge, so they are
						// skipped.
						if (textBounds.Width <= 0)
							continue;

						Rectangle bounds = textBounds.Rect;
						bounds.X += xOffset;
						bounds.Y += yOffset;
						bounds = RectangleHelper.Adjust(bounds);

						Rectangle clipBounds = context.ClipBounds;
						// Runs outside the clip area are dropped before merging, so they never
						// start or extend a pending rectangle.
						if (!clipBounds.IntersectsWith(bounds))
							continue;

						if (!pendingBounds.HasValue) {
							pendingBounds = bounds;
							continue;
						}

						Rectangle currentBounds = pendingBounds.Value;
						// Runs merge only when they touch horizontally and share a row and height.
						// For example, a pending rectangle with X 10 and width 20 (right edge 30)
						// and a run at X 30 with width 15 become X 10 with width 35.
						if ((currentBounds.Right == bounds.X) && (currentBounds.Y == bounds.Y) && (currentBounds.Height == bounds.Height)) {
							// Merge adjacent runs
							pendingBounds = new Rectangle(currentBounds.X, bounds.Y, currentBounds.Width + bounds.Width, bounds.Height);
						}
						else {
							// A run that cannot merge flushes the pending rectangle and becomes
							// the new pending one.
							DrawHighlight(context, pendingBounds.Value, style);
							pendingBounds = bounds;
						}
					}

					// The last pending rectangle of each range is drawn here, because the loop
					// only draws when a later run cannot merge.
					if (pendingBounds.HasValue)
						DrawHighlight(context, pendingBounds.Value, style);
				}
			}
		}

		public override void Draw(TextViewDrawContext context) {
			if (context != null) {
				ITextView view = context.View;
				if (view != null) {
					ITextViewLineCollection lines = view.VisibleViewLines;
					if (lines != null) {
						int x = context.TextAreaBounds.X;
						int y = context.TextAreaBounds.Y;
						// Negating the scroll amount shifts drawing left. Scrolling right by 40
						// pixels moves every highlight 40 pixels left.
						int scrollOffset = -view.ScrollState.HorizontalAmount;
						DrawHighlights(context, x + scrollOffset, y, lines);
					}
				}
			}
		}
	}

	// The text layer
	internal partial class TextLayer : TextViewLayerBase {
		public TextLayer() : base(AdornmentLayerDefinitions.Text.Key, AdornmentLayerDefinitions.Text.Orderings) {
		}

		// Draws the text of the visible lines
		private static void DrawText(TextViewDrawContext context, int x, int y, ITextViewLineCollection lines) {
			// The x passed in already includes the scroll offset, so each line's text bounds only
			// need that origin added.
			foreach (ViewLine line in lines) {
				Rectangle textBounds = line.TextBounds;
				context.DrawText(new Point(x + textBounds.X, y + textBounds.Y), line.GetLayoutLine());
				// Decorations are drawn after the line's text so they lie over the glyphs.
				DrawDecorations(context, x + textBounds.X, y + textBounds.Y, line);
			}
		}

		// Draws the underlines and strikethroughs that the highlighting styles give the line's characters
		private static void DrawDecorations(TextViewDrawContext context, int x, int y, ViewLine line) {
			ITextLayoutLine layoutLine = line.GetLayoutLine();
			VisibleTextFormatter formatter = line.GetLineGroup();
			if ((layoutLine == null) || (formatter == null))
				return;
			// Decorations are clipped to this layout line's character span. For example, with line
			// characters 100 to 140 and a decoration at 90 with count 20, drawing covers 100 to
			// 110. Empty spans and decorations of kind None are skipped.
			int lineStart = layoutLine.StartCharacterIndex;
			int lineEnd = lineStart + layoutLine.CharacterCount;
			foreach (TextDecoration decoration in formatter.GetDecorations()) {
				int start = Math.Max(decoration.CharacterIndex, lineStart);
				int end = Math.Min(decoration.CharacterIndex + decoration.CharacterCount, lineEnd);
				if ((end <= start) || (decoration.Kind == LineKind.None))
					continue;
				Color color = decoration.Color ?? line.View.DefaultForegroundColor;
				// The underline sits below the baseline, the strikethrough through the middle of the lower-case letters
				int lineY = y + (decoration.IsUnderline ? (int)Math.Round(layoutLine.Baseline) + 1 : (int)Math.Round(layoutLine.Baseline * 0.65f));
				foreach (ITextBounds bounds in layoutLine.GetTextBounds(start, end - start, false))
					context.DrawLine(new Point(x + bounds.X, lineY), new Point(x + bounds.X + bounds.Width - 1, lineY), color, decoration.Kind, 1f);
			}
		}

		// Draws a visible space
		private static void DrawSpace(TextViewDrawContext context, int x, int y, int width, int height) {
			float dpiScale = context.DpiScale;
			// The dot is 2 pixels scaled by DPI and truncated, so a scale of 1.5 gives 3. It is
			// centered in the character cell, with midpoints rounded away from zero: width 7 and
			// size 3 give x + 2.
			int size = (int)(2f * dpiScale);
			Rectangle bounds = new Rectangle((int)Math.Round(x + (width - size) / 2d, MidpointRounding.AwayFromZero), (int)Math.Round(y + (height - size) / 2d, MidpointRounding.AwayFromZero), size, size);

			// At a zoom scale of 1.25 or more the dot is drawn round; below that it is a small
			// square.
			if (context.Scale >= 1.25)
				context.FillEllipse(bounds, context.VisibleWhitespaceForeground);
			else
				context.FillRectangle(bounds, context.VisibleWhitespaceForeground);
		}

		// Draws a visible tab
		[SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "width")]
		private static void DrawTab(TextViewDrawContext context, int x, int y, int width, int height) {
			float dpiScale = context.DpiScale;
			// The arrow starts 1 pixel right of the cell. Its shaft is 5 pixels scaled by DPI, so
			// at scale 1 it runs from x to x + 4, and the cell width is not used.
			x++;
			int length = (int)(5f * dpiScale);
			int arrowSize = (int)(3f * dpiScale);
			Pen pen = context.GetVisibleWhitespacePen();
			int centerY = y + height / 2;

			context.DrawLine(new Point(x, centerY), new Point(x + length - 1, centerY), pen);

			Pen arrowPen = pen;
			// arrowPen is the same pen, so this offset works out to zero and both arrowhead
			// strokes start at the shaft tip.
			int offset = (int)((pen.Width - arrowPen.Width) / 2d);
			context.DrawLine(new Point(x + length + offset, centerY + offset), new Point(x + length - arrowSize + offset, centerY - arrowSize + offset), arrowPen);
			context.DrawLine(new Point(x + length + offset, centerY + offset), new Point(x + length - arrowSize + offset, centerY + arrowSize + offset), arrowPen);
		}

		// Draws the visible whitespace of the visible lines
		private static void DrawWhitespace(TextViewDrawContext context, int textAreaX, int scrollOffset, int textAreaY, ITextViewLineCollection lines) {
			Rectangle bounds = context.Bounds;
			// A zero-width drawing area has no visible columns to hit-test against.
			if (bounds.Width == 0)
				return;

			foreach (ViewLine line in lines) {
				ITextLayoutLine layoutLine = line.GetLayoutLine();
				// The left and right edges of the visible area are hit-tested to limit the scan to
				// characters on screen. A miss (-1) falls back to the line start or the whole
				// line. Max(1, ...) makes sure index 0 is still examined when the end would be 0.
				int firstHit = layoutLine.HitTest(new Point(-scrollOffset, 0));
				int startIndex = (firstHit != -1 ? firstHit - layoutLine.StartCharacterIndex : 0);
				int lastHit = layoutLine.HitTest(new Point(-scrollOffset + bounds.Width, 0));
				int endIndex = Math.Max(1, (lastHit != -1 ? lastHit - layoutLine.StartCharacterIndex : line.CharacterCount));

				// The reader covers the whole snapshot from offset 0. Each character index is
				// mapped to a snapshot offset and checked against the reader length before it is
				// read.
				ITextBufferReader reader = line.SnapshotRange.Snapshot.GetReader(0).BufferReader;
				int length = reader.Length;

				for (int index = startIndex; index < endIndex; index++) {
					int offset = line.CharacterIndexToOffset(index);
					if (offset < length) {
						reader.Offset = offset;
						char ch = reader.Read();
						if (ch == '\t') {
							TextBounds tabBounds = line.GetCharacterBounds(offset);
							// Character bounds are line-relative, so the text area origin and the
							// scroll offset are both added.
							DrawTab(context, textAreaX + scrollOffset + tabBounds.X, textAreaY + tabBounds.Y, tabBounds.Width, tabBounds.Height);
						}
						else if (ch == ' ') {
							TextBounds spaceBounds = line.GetCharacterBounds(offset);
							DrawSpace(context, textAreaX + scrollOffset + spaceBounds.X, textAreaY + spaceBounds.Y, spaceBounds.Width, spaceBounds.Height);
						}
					}
				}
			}
		}

		public override void Draw(TextViewDrawContext context) {
			if (context == null)
				return;

			ITextView view = context.View;
			if (view == null)
				return;

			ITextViewLineCollection lines = view.VisibleViewLines;
			if (lines == null)
				return;

			int x = context.TextAreaBounds.X;
			int y = context.TextAreaBounds.Y;
			int scrollOffset = -view.ScrollState.HorizontalAmount;

			// Whitespace marks are drawn before the text so glyphs cover them. The scroll offset
			// is passed separately because the hit tests need it on its own.
			if (view.IsWhitespaceVisible)
				DrawWhitespace(context, x, scrollOffset, y, lines);

			DrawText(context, x + scrollOffset, y, lines);
		}
	}

	// The base class for text view layers
	internal abstract class TextViewLayerBase : IViewLayer, IOrderable, IKeyedObject {
		/// <summary>
		/// The key must not be null, as the constructor throws otherwise. Orderings are stored
		/// without a check.
		/// </summary>
		private string key;
		private IEnumerable<Ordering> orderings;

		public abstract void Draw(TextViewDrawContext context);

		protected TextViewLayerBase(string key, IEnumerable<Ordering> orderings) {
			if (key == null)
				throw new ArgumentNullException(nameof(key));

			this.Key = key;
			this.Orderings = orderings;
		}

		public string Key {
			get {
				return key;
			}
			private set {
				key = value;
			}
		}

		public IEnumerable<Ordering> Orderings {
			get {
				return orderings;
			}
			private set {
				orderings = value;
			}
		}

		/// <summary>
		/// By default a layer hosts no element; OverlayPaneLayer returns its container here.
		/// </summary>
		public virtual IUIElement VisualElement {
			get {
				return null;
			}
		}
	}

	// The overlay pane layer
	internal partial class OverlayPaneLayer : TextViewLayerBase {
		/// <summary>
		/// The container's logical children track the panes that are currently added.
		/// </summary>
		private OverlayPaneContainer container = new OverlayPaneContainer();

		public OverlayPaneLayer() : base(AdornmentLayerDefinitions.OverlayPanes.Key, AdornmentLayerDefinitions.OverlayPanes.Orderings) {
		}

		// Adds an overlay pane
		public void AddOverlayPane(IOverlayPane pane) {
			Control control = pane.VisualElement;
			if (control == null)
				return;

			// The editor is found through the container's logical ancestors. If the container is
			// not yet under a SyntaxEditor, the pane is neither recorded nor shown.
			SyntaxEditorControl editor = ((ILogicalTreeNode)container).FindAncestor(typeof(SyntaxEditorControl)) as SyntaxEditorControl;
			if (editor == null)
				return;

			((ILogicalTreeNode)container).Children.Add(pane);
			editor.Controls.Add(control);
		}

		/// <summary>
		/// Panes are real controls that paint themselves, so this layer draws nothing.
		/// </summary>
		public override void Draw(TextViewDrawContext context) {
		}

		// Removes an overlay pane
		public void RemoveOverlayPane(IOverlayPane pane) {
			Control control = pane.VisualElement;
			if (control == null)
				return;

			// Removal uses the control's actual parent. A control without a parent returns early
			// and leaves the pane in the logical children.
			Control parent = control.Parent;
			if (parent == null)
				return;

			parent.Controls.Remove(control);
			((ILogicalTreeNode)container).Children.Remove(pane);
		}

		public override IUIElement VisualElement {
			get {
				return container;
			}
		}
	}

	// The selection layer
	internal partial class SelectionLayer : TextViewLayerBase {
		public SelectionLayer() : base(AdornmentLayerDefinitions.Selection.Key, AdornmentLayerDefinitions.Selection.Orderings) {
		}

		// Draws the selected ranges
		private static void DrawSelection(TextViewDrawContext context, ITextPositionRangeCollection ranges, int x, int y, ITextViewLineCollection lines, bool isActive) {
			IEditorView view = context.View as IEditorView;
			if (view == null)
				return;

			if (lines.Count == 0)
				return;

			// A negative search result is complemented into the insertion index, so scanning
			// starts at the range the search lands on for the first visible line's start.
			int index = ranges.BinarySearch(lines[0].StartPosition);
			if (index < 0)
				index = ~index;

			if (index >= ranges.Count)
				return;

			// The geometry is told whether more than one range exists.
			bool hasMultipleRanges = ranges.Count > 1;

			// Every remaining range is visited. Zero-length ranges and ranges for which no
			// geometry is created are skipped.
			while (index < ranges.Count) {
				TextPositionRange range = ranges[index++];
				TextPositionRange normalizedRange = range.NormalizedTextPositionRange;
				if (normalizedRange.IsZeroLength)
					continue;

				bool isBlock = view.Selection.Mode == SelectionModes.Block;
				SelectionGeometry geometry = SelectionGeometry.Create(view, normalizedRange, isBlock, hasMultipleRanges);
				if (geometry == null)
					continue;

				// Focused views use the selected-text brush and unfocused ones the inactive brush.
				Brush brush = (isActive ? context.SelectedTextBackground : context.InactiveSelectedTextBackground);
				geometry.Fill(context, x, y, brush);
			}
		}

		public override void Draw(TextViewDrawContext context) {
			if (context == null)
				return;

			IEditorView view = context.View as IEditorView;
			if (view == null)
				return;

			bool isActive = view.ContainsFocus;
			// An unfocused single-line editor shows no selection, while an unfocused multi-line
			// editor still draws it with the inactive brush.
			if ((!isActive) && (!view.SyntaxEditor.IsMultiLine))
				return;

			ITextViewLineCollection lines = view.VisibleViewLines;
			if (lines == null)
				return;

			int x = context.TextAreaBounds.X;
			int y = context.TextAreaBounds.Y;
			int scrollOffset = -view.ScrollState.HorizontalAmount;

			DrawSelection(context, view.Selection.Ranges, x + scrollOffset, y, lines, isActive);
		}
	}
}
#pragma warning restore 1591
