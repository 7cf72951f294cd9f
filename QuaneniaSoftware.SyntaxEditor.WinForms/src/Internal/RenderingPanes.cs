#define CODE_ANALYSIS

using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Tagging;
using QuaneniaSoftware.Text.Utility;
using QuaneniaSoftware.UI.WinForms;
using QuaneniaSoftware.UI.WinForms.Controls;
using QuaneniaSoftware.UI.WinForms.Controls.Rendering;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Highlighting;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace QuaneniaSoftware.Internal {


	/// <summary>
	/// Provides the base class for a pane that renders part of a text view.
	/// </summary>
	internal abstract class RenderingPaneBase : uQQ, IOrderable, IKeyedObject {

		#region fields
		private string key;
		private IEnumerable<Ordering> orderings;
		#endregion

		/// <summary>
		/// Initializes a new instance of the <see cref="RenderingPaneBase"/> class.
		/// </summary>
		/// <param name="key">The key that identifies the pane.</param>
		/// <param name="orderings">The orderings of the pane relative to other panes.</param>
		protected RenderingPaneBase(string key, IEnumerable<Ordering> orderings) {
			// The key identifies the pane, so it is required; orderings may be null.
			if (key == null)
				throw new ArgumentNullException(EncodedStrings.Get(29266));

			this.Key = key;
			this.Orderings = orderings;
		}

		/// <summary>
		/// Draws the pane.
		/// </summary>
		/// <param name="context">A <see cref="TextViewDrawContext"/> representing the current drawing context.</param>
		public abstract void Draw(TextViewDrawContext context);

		/// <summary>
		/// Gets the key that identifies the pane.
		/// </summary>
		public string Key {
			get { return this.key; }
			private set { this.key = value; }
		}

		/// <summary>
		/// Gets the orderings of the pane relative to other panes.
		/// </summary>
		public IEnumerable<Ordering> Orderings {
			get { return this.orderings; }
			private set { this.orderings = value; }
		}

		/// <summary>
		/// Gets the visual element of the pane, if any.
		/// </summary>
		public virtual IUIElement VisualElement { get { return null; } }
	}


	/// <summary>
	/// Manages a pane in which the backgrounds and borders of highlighted text ranges are rendered.
	/// </summary>
	internal partial class HighlightingRenderingPane : RenderingPaneBase {

		/// <summary>
		/// Draws the highlighted style.
		/// </summary>
		/// <param name="context">A <see cref="TextViewDrawContext"/> representing the current drawing context.</param>
		/// <param name="bounds">A <see cref="Rectangle"/> representing the bounds to use.</param>
		/// <param name="highlightingStyle">A <see cref="IHighlightingStyle"/> for which the background will be drawn.</param>
		private static void DrawHighlight(TextViewDrawContext context, Rectangle bounds, IHighlightingStyle highlightingStyle) {
			bool isFilled = highlightingStyle.HasBackground;
			bool hasBorder = highlightingStyle.HasBorder;
            if (
                highlightingStyle.BackgroundSpansVirtualSpace &&
                ((isFilled) || (hasBorder))) {
                // Stretches the highlight to the right edge of the drawing area plus 2 pixels so
                // it reaches past the last character into virtual space; Math.Max stops it from
                // shrinking when the range already ends past that edge.
                bounds.Width += Math.Max(0, context.Bounds.Right - bounds.Right + 2);
			}

			if (highlightingStyle.BorderCornerKind == HighlightingStyleBorderCornerKind.Rounded) {
                if (isFilled)
                    context.FillRoundedRectangle(bounds, 1.75f, highlightingStyle.Background !.Value);
                if (hasBorder) {
                    // With no border color the foreground color is used, so a style that asks for
                    // a border is expected to have at least one of the two set.
                    Color? borderColor = highlightingStyle.BorderColor != null ? highlightingStyle.BorderColor : highlightingStyle.Foreground;
                    context.DrawRoundedRectangle(bounds, 1.75f, borderColor!.Value, highlightingStyle.BorderKind, 1);
                }
            }
			else {
                if (isFilled)
                    context.FillRectangle(bounds, highlightingStyle.Background!.Value);
                if (hasBorder) {
                    Color? borderColor = highlightingStyle.BorderColor != null ? highlightingStyle.BorderColor : highlightingStyle.Foreground;
                    context.DrawRectangle(bounds, borderColor!.Value, highlightingStyle.BorderKind, 1);
                }
			}
		}

		/// <summary>
		/// Renders the highlighted ranges of the specified lines.
		/// </summary>
		/// <param name="context">A <see cref="TextViewDrawContext"/> representing the current drawing context.</param>
		/// <param name="x">The x-coordinate.</param>
		/// <param name="y">The y-coordinate.</param>
		/// <param name="lines">The collection of <see cref="ITextViewLine"/> objects to use.</param>
		private static void DrawHighlights(TextViewDrawContext context, int x, int y, ITextViewLineCollection lines) {

			// Render the style for the entire line
			foreach (oQ6 line in lines) {
				// Each line's highlighted ranges are drawn in the order returned, so later ranges
				// paint over earlier ones where they overlap.
				foreach (sQ7 combinedRange in line.PAb()) {
					IHighlightingStyle highlightingStyle = combinedRange.uRp();

					// Gather the consecutive bounds
					Rectangle? clipRect = null;
					foreach (TextBounds textBounds in line.GetTextBounds(combinedRange.DRo())) {
						// Zero-width bounds, such as an empty range or a line break position, add
						// nothing to draw and would split a run of touching rectangles.
						if (textBounds.Width > 0) {
							Rectangle boundsRect = textBounds.Rect;
							boundsRect.X += x;
							boundsRect.Y += y;
							boundsRect = eQu.zs2(boundsRect);
							// Bounds outside the clip area are dropped before merging, so a range
							// clipped in the middle is drawn as two separate pieces.
							if (context.ClipBounds.IntersectsWith(boundsRect)) {
								if (clipRect == null)
									clipRect = boundsRect;
								else if ((clipRect.Value.Right == boundsRect.X) && (clipRect.Value.Y == boundsRect.Y) && (clipRect.Value.Height == boundsRect.Height))
									clipRect = new Rectangle(clipRect.Value.X, boundsRect.Y, clipRect.Value.Width + boundsRect.Width, boundsRect.Height);
								else {
									DrawHighlight(context, clipRect.Value, highlightingStyle);
									clipRect = boundsRect;
								}
							}
						}
					}

					// Draws the last merged run, which the loop only draws when a non-adjacent
					// rectangle follows it.
					if (clipRect != null)
						DrawHighlight(context, clipRect.Value, highlightingStyle);
				}
			}
		}

		/// <summary>
		/// See <see cref="RenderingPaneBase.Draw(TextViewDrawContext)"/>.
		/// </summary>
		public override void Draw(TextViewDrawContext context) {
			if ((context != null) && (context.View is ITextView view) && (view.VisibleViewLines is ITextViewLineCollection lines)) {

				// Get the text area top-left
				Rectangle textAreaBounds = context.TextAreaBounds;
				int x = textAreaBounds.X;
				int y = textAreaBounds.Y;

				// Get the scroll offset
				TextViewScrollState scrollState = view.ScrollState;
				// The horizontal scroll amount is negated so content moves left as the view
				// scrolls right.
				int scrollOffset = -scrollState.HorizontalAmount;

				DrawHighlights(context, x + scrollOffset, y, lines);
			}
		}
	}


	/// <summary>
	/// Manages the text pane in which a text view's text is rendered.
	/// </summary>
	internal partial class TextRenderingPane : RenderingPaneBase {

		/// <summary>
		/// Renders the text of the specified lines.
		/// </summary>
		/// <param name="context">A <see cref="TextViewDrawContext"/> representing the current drawing context.</param>
		/// <param name="x">The x-coordinate.</param>
		/// <param name="y">The y-coordinate.</param>
		/// <param name="lines">The collection of <see cref="ITextViewLineCollection"/> objects to use.</param>
		private static void DrawTextLines(TextViewDrawContext context, int x, int y, ITextViewLineCollection lines) {

			// Render the text for each line
			foreach (oQ6 line in lines) {
				Rectangle textBounds = line.TextBounds;

				context.DrawText(
					new Point(
						x + textBounds.X,
						y + textBounds.Y
					),
					line.hA5()
				);
			}
		}

		/// <summary>
		/// Renders a space.
		/// </summary>
		/// <param name="context">A <see cref="TextViewDrawContext"/> representing the current drawing context.</param>
		/// <param name="x">The x-coordinate.</param>
		/// <param name="y">The y-coordinate.</param>
		/// <param name="width">The width.</param>
		/// <param name="height">The height.</param>
		private static void DrawSpace(TextViewDrawContext context, int x, int y, int width, int height) {
			// Determine dimensions
			float dpiScale = context.DpiScale;
			// Truncating keeps the dot a whole number of pixels, e.g. a DPI scale of 1.5 gives 3
			// pixels and 1.25 gives 2.
			int size = (int)(2 * dpiScale);   // Yes, causes rounding effects

			// Make vertically and horizontally centered
			Rectangle bounds = new Rectangle(
				(int)Math.Round(x + (width - size) / 2d, MidpointRounding.AwayFromZero),
				(int)Math.Round(y + (height - size) / 2d, MidpointRounding.AwayFromZero),
				size, size
			);

			// At 125% zoom and above the dot is large enough for an ellipse to read as round;
			// below that a square is drawn.
			if (context.Scale >= 1.25)
				context.FillEllipse(bounds, context.VisibleWhitespaceForeground);
			else
				context.FillRectangle(bounds, context.VisibleWhitespaceForeground);
		}

		/// <summary>
		/// Renders a tab.
		/// </summary>
		/// <param name="context">A <see cref="TextViewDrawContext"/> representing the current drawing context.</param>
		/// <param name="x">The x-coordinate.</param>
		/// <param name="y">The y-coordinate.</param>
		/// <param name="width">The width.</param>
		/// <param name="height">The height.</param>
		[SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "width")]
		private static void DrawTab(TextViewDrawContext context, int x, int y, int width, int height) {
			// Determine dimensions
			float dpiScale = context.DpiScale;
			// Starts one pixel in so the arrow does not touch the preceding character.
			x += 1;

			// Shaft length and arrowhead size follow DPI, e.g. at a scale of 2 the shaft is 10
			// pixels and the arrow arms are 6.
			int size = (int)(5 * dpiScale);
			int arrowWidth = (int)(3 * dpiScale);
			int center;

			// Draw the horizontal line
			Pen pen = context.CAR();
			center = y + (height / 2);
			context.DrawLine(new Point(x, center), new Point(x + size - 1, center), pen);

			// Draw the arrow head
			Pen childPen = pen;
			// Both pens are the same object, so this offset is always 0; it only shifts the
			// arrowhead when the two pens differ in width.
			int propHalfWidth = (int)((pen.Width - childPen.Width) / 2d);
			context.DrawLine(new Point(x + size + propHalfWidth, center + propHalfWidth), new Point(x + size - arrowWidth + propHalfWidth, center - arrowWidth + propHalfWidth), childPen);
			context.DrawLine(new Point(x + size + propHalfWidth, center + propHalfWidth), new Point(x + size - arrowWidth + propHalfWidth, center + arrowWidth + propHalfWidth), childPen);
		}

		/// <summary>
		/// Renders the visible space and tab characters of the specified lines.
		/// </summary>
		/// <param name="context">A <see cref="TextViewDrawContext"/> representing the current drawing context.</param>
		/// <param name="x">The x-coordinate.</param>
		/// <param name="scrollOffset">The horizontal scroll offset.</param>
		/// <param name="y">The y-coordinate.</param>
		/// <param name="lines">The collection of <see cref="ITextViewLineCollection"/> objects to use.</param>
		private static void DrawWhitespace(TextViewDrawContext context, int x, int scrollOffset, int y, ITextViewLineCollection lines) {
			Rectangle contextBounds = context.Bounds;
			// With a zero-width view, hit testing the right edge would give the same point as the
			// left edge, so nothing is drawn.
			if (contextBounds.Width == 0)
				return;   // Don't draw anything

			// Render the whitespace for each line
			foreach (oQ6 line in lines) {
				ITextLayoutLine textLayoutLine = line.hA5();

				// Find the first visible character
				int startCharacterIndex = textLayoutLine.HitTest(new Point(-scrollOffset, 0));
				// HitTest returns an index into the whole layout, so subtracting the line start
				// makes it relative to this line; a miss (-1) starts scanning from the first
				// character.
				startCharacterIndex = (startCharacterIndex != -1) ? (startCharacterIndex - textLayoutLine.StartCharacterIndex) : 0;

				// Find the last visible character
				int endCharacterIndex = textLayoutLine.HitTest(new Point(-scrollOffset + contextBounds.Width, 0));
				// A miss past the right edge scans to the line's character count; Math.Max keeps
				// at least one character scanned, so a line whose visible end lands at index 0
				// still checks its first character.
				endCharacterIndex = Math.Max(1, (endCharacterIndex != -1) ? endCharacterIndex - textLayoutLine.StartCharacterIndex : line.CharacterCount);

				// Examine the visible characters
				ITextBufferReader textBufferReader = line.SnapshotRange.Snapshot.GetReader(0).BufferReader;
				int bufferLength = textBufferReader.Length;
				for (int characterIndex = startCharacterIndex; characterIndex < endCharacterIndex; characterIndex++) {
					int offset = line.CharacterIndexToOffset(characterIndex);
					// Offsets at or past the buffer end, such as a position after the last
					// character, are skipped so the reader is never placed beyond the text.
					if (offset < bufferLength) {
						textBufferReader.Offset = offset;
						char c = textBufferReader.Read();
						if (c == '\t') {
							TextBounds bounds = line.GetCharacterBounds(offset);
							DrawTab(context, x + scrollOffset + bounds.X, y + bounds.Y, bounds.Width, bounds.Height);
						}
						else if (c == ' ') {
							TextBounds bounds = line.GetCharacterBounds(offset);
							DrawSpace(context, x + scrollOffset + bounds.X, y + bounds.Y, bounds.Width, bounds.Height);
						}
					}
				}
			}
		}

		/// <summary>
		/// See <see cref="RenderingPaneBase.Draw(TextViewDrawContext)"/>.
		/// </summary>
		public override void Draw(TextViewDrawContext context) {
			if ((context != null) && (context.View is ITextView view) && (view.VisibleViewLines is ITextViewLineCollection lines)) {

				// Get the text area top-left
				Rectangle textAreaBounds = context.TextAreaBounds;
				int x = textAreaBounds.X;
				int y = textAreaBounds.Y;

				// Get the scroll offset
				TextViewScrollState scrollState = view.ScrollState;
				int scrollOffset = -scrollState.HorizontalAmount;

				// Draw visible space and tab characters
				if (view.IsWhitespaceVisible)
					DrawWhitespace(context, x, scrollOffset, y, lines);

				// Draw text
				DrawTextLines(context, x + scrollOffset, y, lines);
			}
		}
	}


	/// <summary>
	/// Manages a pane that hosts the controls of overlay panes.
	/// </summary>
	/// <seealso cref="IOverlayPane"/>
	internal partial class OverlayRenderingPane : RenderingPaneBase {

		#region fields
		private Ea container;
		#endregion

		/// <summary>
		/// Notifies the pane manager that the pane has been attached.
		/// </summary>
		/// <param name="pane">The <see cref="IOverlayPane"/> that has been attached.</param>
		public void AttachPane(IOverlayPane pane) {
			if (pane.VisualElement is Control control) {
				// The control is only hosted once the container is inside a SyntaxEditor;
				// otherwise neither the logical child nor the control is added.
				if ((this.container as ILogicalTreeNode).FindAncestor(typeof(SyntaxEditor)) is SyntaxEditor parentEditor) {
					(this.container as ILogicalTreeNode)!.Children.Add(pane);

					parentEditor.Controls.Add(control);
				}
			}
		}

		/// <summary>
		/// See <see cref="RenderingPaneBase.Draw(TextViewDrawContext)"/>.
		/// </summary>
		public override void Draw(TextViewDrawContext context) {

			// Does not draw anything, as it is an "overlay" pane
		}

		/// <summary>
		/// Notifies the pane manager that the pane has been detached.
		/// </summary>
		/// <param name="pane">The <see cref="IOverlayPane"/> that has been detached.</param>
		public void DetachPane(IOverlayPane pane) {
			if (pane.VisualElement is Control control) {
				// A control with no parent is left as is and the pane stays a logical child of the
				// container.
				if (control.Parent is Control parentControl) {
					parentControl.Controls.Remove(control);

					(this.container as ILogicalTreeNode)!.Children.Remove(pane);
				}
			}
		}

		/// <summary>
		/// See <see cref="RenderingPaneBase.VisualElement"/>.
		/// </summary>
		public override IUIElement VisualElement { get { return this.container; } }
	}


	/// <summary>
    /// Manages the text pane in which a text view's selection is rendered.
    /// </summary>
    internal partial class SelectionRenderingPane : RenderingPaneBase {

        /// <summary>
        /// Draws the selection.
        /// </summary>
        private static void DrawSelection (TextViewDrawContext context, ITextPositionRangeCollection selection, int x, int y, ITextViewLineCollection lines, bool editorHasFocus) {
			// Block and stream selection ranges both need an editor view; without visible lines
			// there is no first position to search from.
			if (!(context.View is IEditorView view) || (lines.Count == 0))
				return;

			// Prepare colors
			Brush selectedTextBackground = (editorHasFocus) ? context.SelectedTextBackground : context.InactiveSelectedTextBackground;

			// Determine the first position range that is at least partially visible
			int index = selection.BinarySearch(lines[0].StartPosition);
			if (index < 0)
				index = ~index;

			// Every range lies before the visible lines, so nothing is drawn.
			if (index >= selection.Count)
				return;

			bool hasMultipleRanges = (selection.Count > 1);

			while (index < selection.Count) {
                TextPositionRange range = selection[index++].NormalizedTextPositionRange;

				// Empty ranges are carets and get no background.
				if (range.IsZeroLength)
					continue;

				bool isBlock = view.Selection.Mode == SelectionModes.Block;
				eQh? lineSelectionRange = eQh.BoG(view, range, isBlock, hasMultipleRanges);

				// Draw the current selection range
				if (lineSelectionRange != null)
					lineSelectionRange.pot(context, x, y, selectedTextBackground);
            }
        }

        /// <summary>
        /// See <see cref="RenderingPaneBase.Draw(TextViewDrawContext)"/>.
        /// </summary>
        public override void Draw(TextViewDrawContext context) {
            if ((context != null) && (context.View is IEditorView view)) {
				bool editorHasFocus = view.ContainsFocus;
				// A single-line editor shows its selection only while it has focus; a multi-line
				// editor also shows an inactive selection.
				if ((editorHasFocus || view.SyntaxEditor.IsMultiLine) && (view.VisibleViewLines is ITextViewLineCollection lines)) {

					// Get the text area top-left
					Rectangle textAreaBounds = context.TextAreaBounds;
					int x = textAreaBounds.X;
					int y = textAreaBounds.Y;

					// Get the scroll offset
					TextViewScrollState scrollState = view.ScrollState;
					int scrollOffset = -scrollState.HorizontalAmount;

					DrawSelection(context, view.Selection.Ranges, x + scrollOffset, y, lines, editorHasFocus);
				}
            }
        }
    }


	/// <summary>
	/// Represents a single combined layout information.
	/// </summary>
	internal class CombinedTextLayout : ITextLayout, IDisposable {

		#region fields
		private List<sQ7> highlightedRanges;
		private OQ2 combinedTextProvider;
		private int[] firstNonWhitespaceIndexes;
		private IList<TagSnapshotRange<IIntraLineSpacerTag>> spacers;
		private ITextLayout baseTextLayout;
		#endregion

		/// <summary>
		/// Initializes a new instance of the <see cref="CombinedTextLayout"/> class.
		/// </summary>
		/// <param name="combinedTextProvider">The combined text provider.</param>
		/// <param name="baseTextLayout">A <see cref="ITextLayout"/> that specifies the text layout embedded in the combined text provider.</param>
		/// <param name="spacers">The intra-line spacer tag ranges.</param>
		public CombinedTextLayout(OQ2 combinedTextProvider, ITextLayout baseTextLayout, IList<TagSnapshotRange<IIntraLineSpacerTag>> spacers) {
			if (combinedTextProvider == null)
				throw new ArgumentNullException(EncodedStrings.Get(33364));
			if (baseTextLayout == null)
				throw new ArgumentNullException(EncodedStrings.Get(33400));

			this.combinedTextProvider = combinedTextProvider;
			this.baseTextLayout = baseTextLayout;
		    this.spacers = spacers;
        }

		/// <summary>
		/// Applies the specified highlighting style to the range of characters in the sub-source-text range that begins at a specified character position.
		/// </summary>
		/// <param name="range">A <see cref="TextRange"/> in the sub-source-text that begins the range to highlight.</param>
		/// <param name="highlightingStyle">A <see cref="IHighlightingStyle"/>.</param>
		public void AddHighlightedRange(TextRange range, IHighlightingStyle highlightingStyle) {
			if (this.highlightedRanges == null)
				this.highlightedRanges = new List<sQ7>();
			sQ7 combinedRange = new sQ7(range, highlightingStyle);
			this.highlightedRanges.Add(combinedRange);
		}

		/// <summary>
		/// Returns a read-only list of objects that represent the ranges of characters that are to be rendered using <see cref="IHighlightingStyle"/> .
		/// </summary>
		/// <returns>A read-only list of objects that represent the ranges of characters have been highlighted.</returns>
		public IList<sQ7> GetHighlightedRanges() {
            // Null until a highlighted range has been added, so callers get null rather than an
            // empty list.
            return this.highlightedRanges;
        }

		/// <summary>
		/// Removes all references maintained by this wrapper.
		/// </summary>
		public void Dispose() {
			((IDisposable)this.baseTextLayout).Dispose();
		}

		/// <summary>
		/// Finds the position of first printable text in the specified line.
		/// </summary>
		/// <param name="readerFactory">Creates a buffer reader when none is passed.</param>
		/// <param name="reader">The buffer reader to use, which is created when <c>null</c>.</param>
		/// <param name="virtualWhitespaceLineIndex">The index of the line.</param>
		/// <returns>The character index of the first non-whitespace character, or the line end if there is none.</returns>
		/// <remarks>
		/// Cheaper to perform this when creating the line since you can use a new buffer reader for each line and leverage
		/// that it already populated its buffer, etc.
		/// </remarks>
		/// <exception cref="ArgumentOutOfRangeException">virtualWhitespaceLineIndex is out of range.</exception>
		public int GetFirstNonWhitespaceCharacterIndex(Lazy<ITextBufferReader> readerFactory, ref ITextBufferReader? reader, int virtualWhitespaceLineIndex) {
            // Lazy cache
            if (this.firstNonWhitespaceIndexes == null) {
                this.firstNonWhitespaceIndexes = new int[this.Lines.Count];

                // Set default values to -1 which indicates not cached yet
                for (int index = this.firstNonWhitespaceIndexes.Length - 1; index >= 0; index--)
                    this.firstNonWhitespaceIndexes[index] = -1;
            }

            // The index is checked against the cache length, not against Lines directly, so any
            // out-of-range index throws before any work is done.
            if ((virtualWhitespaceLineIndex < 0) || (virtualWhitespaceLineIndex >= this.firstNonWhitespaceIndexes.Length))
                throw new ArgumentOutOfRangeException(EncodedStrings.Get(33430));

            if (this.firstNonWhitespaceIndexes[virtualWhitespaceLineIndex] == -1) {
                ITextLayoutLine line = this.Lines[virtualWhitespaceLineIndex];
                int startPosition = line.StartCharacterIndex;
                // Excludes the hard line break character so a whitespace-only line maps to the
                // position just before the break; Math.Max keeps an empty line from going below
                // its start, e.g. start 40 with a count of 0 still gives 40.
                int lineEndWithoutHardBreakOffset = startPosition + Math.Max(0, line.CharacterCount - (line.HasHardLineBreak ? 1 : 0));
                ITextProvider textProvider = this.TextProvider;
                int bufferStartOffset = textProvider.Translate(startPosition, TextProviderTranslateModes.CharacterIndexToBufferOffset);
                int bufferLineEndOffset = textProvider.Translate(lineEndWithoutHardBreakOffset, TextProviderTranslateModes.CharacterIndexToBufferOffset);

                // Get a buffer reader for the provider
                // Allow it to be shared between calls (so it should not be disposed)
                if (reader == null)
                    reader = readerFactory.Value;
                reader.Offset = bufferStartOffset;

                // Go forwards until a non-whitespace character is found
                while ((!reader.IsAtEnd) && (reader.Offset < bufferLineEndOffset)) {
                    char ch = reader.Read();
                    switch (ch) {

                        // Skip whitespace
                        case '\t':
                        case ' ':
                            continue;

                        default:
                            // Read already advanced past the found character, so stepping back one
                            // gives its buffer offset, e.g. a line starting at buffer offset 100
                            // with two tabs then 'x' reads 'x' at 102 and leaves Offset at 103, so
                            // 102 is stored after translation.
                            bufferLineEndOffset = reader.Offset - 1;
                            this.firstNonWhitespaceIndexes[virtualWhitespaceLineIndex] = textProvider.Translate(bufferLineEndOffset, TextProviderTranslateModes.BufferOffsetToCharacterIndex);
                            break;
                    }
                    // Reached only after a non-whitespace character, because the whitespace cases
                    // continue the loop; a switch break does not leave the enclosing while.
                    break;
                }

                // Default to use the line end if line empty or whitespace only
                if (this.firstNonWhitespaceIndexes[virtualWhitespaceLineIndex] == -1) 
					this.firstNonWhitespaceIndexes[virtualWhitespaceLineIndex] = lineEndWithoutHardBreakOffset;
            }

            return this.firstNonWhitespaceIndexes[virtualWhitespaceLineIndex];
        }

		/// <summary>
		/// Returns a read-only list of objects that represent the ranges of characters that will be wrapped as spacers.
		/// </summary>
		/// <returns>A read-only list of objects that represent the intra-line spacer tag ranges.</returns>
		public IList<TagSnapshotRange<IIntraLineSpacerTag>> GetSpacerTagRanges() {
			// Returns the list given to the constructor, which may be null.
			return this.spacers;
		}

		/// <summary>
		/// Gets the <see cref="ITextLayoutLine"/> objects.
		/// </summary>
		public IList<ITextLayoutLine> Lines { get { return this.baseTextLayout.Lines; } }

		/// <summary>
		/// Passes the specified object to the text formatter of the underlying layout.
		/// </summary>
		public void RunTextFormatter(IDisposable interopObject) {
			if (this.baseTextLayout != null)
				this.baseTextLayout.RunTextFormatter(interopObject);
			this.firstNonWhitespaceIndexes = null;
		}

		/// <summary>
		/// Passes the specified snapshot to the combined text provider.
		/// </summary>
		public void SetSnapshot(ITextSnapshot snapshot) {
			// Only the combined text provider gets the snapshot; the base layout is only checked
			// for null here.
			if (this.baseTextLayout != null)
				this.combinedTextProvider.mRs(snapshot);
		}

		/// <summary>
		/// Applies the specified font family to the range of characters that begins at a specified character position.
		/// </summary>
		/// <param name="count">The number of characters in the range.</param>
		/// <param name="fontFamily">The new font family.</param>
		public void SetFontFamily(int startCharacterIndex, int count, string fontFamily) {
			this.baseTextLayout.SetFontFamily(startCharacterIndex, count, fontFamily);
		}

		/// <summary>
		/// Applies the specified font size to the range of characters that begins at a specified character position.
		/// </summary>
		/// <param name="count">The number of characters in the range.</param>
		/// <param name="fontSize">The new font size.</param>
		public void SetFontSize(int startCharacterIndex, int count, float fontSize) {
			this.baseTextLayout.SetFontSize(startCharacterIndex, count, fontSize);
		}

		/// <summary>
		/// Applies the specified font style to the range of characters that begins at a specified character position.
		/// </summary>
		/// <param name="count">The number of characters in the range.</param>
		/// <param name="fontStyle">The new font style.</param>
		public void SetFontStyle(int startCharacterIndex, int count, FontStyles fontStyle) {
			if (this.baseTextLayout != null)
				this.baseTextLayout.SetFontStyle(startCharacterIndex, count, fontStyle);
		}

		/// <summary>
		/// Applies the specified font weight to the range of characters that begins at a specified character position.
		/// </summary>
		/// <param name="count">The number of characters in the range.</param>
		/// <param name="fontWeight">The new font weight.</param>
		public void SetFontWeight(int startCharacterIndex, int count, FontWeights fontWeight) {
			if (this.baseTextLayout != null)
				this.baseTextLayout.SetFontWeight(startCharacterIndex, count, fontWeight);
		}

		/// <summary>
		/// Applies the specified foreground to the range of characters that begins at a specified character position.
		/// </summary>
		/// <param name="count">The number of characters in the range.</param>
		/// <param name="foreground">The new foreground.</param>
		public void SetForeground(int startCharacterIndex, int count, Color? foreground) {
			this.baseTextLayout.SetForeground(startCharacterIndex, count, foreground);
		}

		/// <summary>
		/// Applies the specified strikethrough to the range of characters that begins at a specified character position.
		/// </summary>
		/// <param name="count">The number of characters in the range.</param>
		/// <param name="isEnabled"><c>true</c> if this style is enabled; otherwise, <c>false</c>.</param>
		public void SetStrikethrough(int startCharacterIndex, int count, bool isEnabled) {
			if (this.baseTextLayout != null)
				this.baseTextLayout.SetStrikethrough(startCharacterIndex, count, isEnabled);
		}

		/// <summary>
		/// Applies the specified strikethrough to the range of characters that begins at a specified character position.
		/// </summary>
		/// <param name="count">The number of characters in the range.</param>
		/// <param name="lineKind">A <see cref="LineKind"/> indicating the kind of strikethrough.</param>
		/// <param name="color">The color.  If <c>null</c>, the system default will be used.</param>
		/// <param name="weight">A <see cref="TextLineWeight"/> indicating the weight.</param>
		public void SetStrikethrough(int startCharacterIndex, int count, LineKind lineKind, Color? color, TextLineWeight weight = TextLineWeight.Normal) {
			this.baseTextLayout.SetStrikethrough(startCharacterIndex, count, lineKind, color, weight);
		}

		/// <summary>
		/// Applies the specified underline style to the range of characters that begins at a specified character position.
		/// </summary>
		/// <param name="count">The number of characters in the range.</param>
		/// <param name="isEnabled"><c>true</c> if this style is enabled; otherwise, <c>false</c>.</param>
		public void SetUnderline(int startCharacterIndex, int count, bool isEnabled) {
			if (this.baseTextLayout != null)
				this.baseTextLayout.SetUnderline(startCharacterIndex, count, isEnabled);
		}

		/// <summary>
		/// Applies the specified underline style to the range of characters that begins at a specified character position.
		/// </summary>
		/// <param name="count">The number of characters in the range.</param>
		/// <param name="lineKind">A <see cref="LineKind"/> indicating the kind of underline.</param>
		/// <param name="color">The color.  If <c>null</c>, the system default will be used.</param>
		/// <param name="weight">A <see cref="TextLineWeight"/> indicating the weight.</param>
		public void SetUnderline(int startCharacterIndex, int count, LineKind lineKind, Color? color, TextLineWeight weight = TextLineWeight.Normal) {
			this.baseTextLayout.SetUnderline(startCharacterIndex, count, lineKind, color, weight);
		}

		/// <summary>
		/// Gets the listing of <see cref="ITextSpacer"/> objects.
		/// </summary>
		/// <returns>A list containing all spacers.</returns>
		public IList<ITextSpacer> Spacers { get { return this.baseTextLayout.Spacers; } }

		/// <summary>
		/// Gets the space width in pixels.
		/// </summary>
		/// <returns>An <see cref="int"/> that specifies the space width, in pixels.</returns>
		public int SpaceWidth { get { return this.baseTextLayout.SpaceWidth; } }

		/// <summary>
		/// Gets or sets the tab size in pixels.
		/// </summary>
		public int TabSize {
			get { return this.baseTextLayout.TabSize; }
			set {
				if (this.baseTextLayout != null)
					this.baseTextLayout.TabSize = value;
			}
		}

		/// <summary>
		/// Gets an <see cref="ITextProvider"/> representing the source for the text in this layout.
		/// </summary>
		public ITextProvider TextProvider { get { return this.baseTextLayout.TextProvider; } }

		/// <summary>
		/// Applies the specified document offset to the combined text provider and the highlighted ranges.
		/// </summary>
		/// <param name="documentOffset">The offset of the text within the source text of the document.</param>
		public void ApplyDocumentOffset(int documentOffset) {
			// The provider is moved first, then each highlighted range, so both stay in the same
			// document coordinates.
			this.combinedTextProvider.eR9(documentOffset);

			if (this.highlightedRanges != null) {
				foreach (sQ7 combinedRange in this.highlightedRanges)
					combinedRange.fRv(documentOffset);
			}
		}

		/// <summary>
		/// Gets or sets the <see cref="TextLayoutWrapping"/> that indicates how the string is wrapped to the next line when it exceeds the layout width.
		/// </summary>
		public TextLayoutWrapping TextWrapping {
			get { return this.baseTextLayout.TextWrapping; }
			set {
				if (this.baseTextLayout != null)
					this.baseTextLayout.TextWrapping = value;
			}
		}

		/// <summary>
		/// Returns the text ranges of the combined text provider.
		/// </summary>
		/// <returns>The text ranges of the combined text provider.</returns>
		public IList<TextRange> GetTextRanges() {
			return this.combinedTextProvider.WRb();
		}
	}
}
