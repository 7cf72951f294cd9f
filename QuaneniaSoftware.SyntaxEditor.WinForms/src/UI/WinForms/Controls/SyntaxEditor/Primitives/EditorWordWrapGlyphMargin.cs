using QuaneniaSoftware.UI;
using QuaneniaSoftware.UI.WinForms.Controls;
using QuaneniaSoftware.UI.WinForms.Controls.Extensions;
using QuaneniaSoftware.UI.WinForms.Drawing;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Margins;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives
{
    /// <summary>
    /// Represents the glyph margin for an <see cref="EditorView"/>.
    /// </summary>
    [System.ComponentModel.ToolboxItem(false)]
    public class EditorWordWrapGlyphMargin : EditorViewMarginBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="EditorWordWrapGlyphMargin"/> class, which shows a glyph beside each line
        /// that word wrap breaks.
        /// </summary>
        /// <param name="view">The <see cref="IEditorView"/> that owns the margin.</param>
        public EditorWordWrapGlyphMargin(IEditorView view) : base(view, EditorViewMarginKeys.WordWrapGlyph, EditorViewMarginPlacement.FixedRight, null)
        {
        }

        /// <summary>
        /// Draws the element again after its visual representation has been invalidated.
        /// </summary>
        /// <param name="context">The context in which drawing will occur.</param>
        public override void Draw(TextViewDrawContext context)
        {
            if (context == null)
            {
                // The argument is checked here because the drawing below dereferences context
                // before anything else.
                throw new ArgumentNullException("context");
            }

            var bounds = context.Bounds;

            // Get the brush for the background
            Brush brush = context.WordWrapGlyphMarginBackground;
            // A null background brush leaves the margin unfilled rather than failing.
            if (brush != null)
            {
                context.FillRectangle(bounds, brush);
            }

            // Get the color for the glyph
            var glyphColor = TextViewDrawContext.GetBrushColor(context.WordWrapGlyphMarginForeground) ??
                             DisplayItemClassificationTypeProvider.GetForeColor(DisplayItemClassificationTypeKeys.WordWrapGlyph, null) ??
                             Color.Empty;

            // The glyph colour comes first from the context foreground, then from the provider,
            // then falls back to Color.Empty. An empty colour skips every glyph, though the
            // background was already filled.
            if (!glyphColor.IsEmpty)
            {
                // Loop through view lines
                foreach (ITextViewLine viewLine in this.View.VisibleViewLines)
                {
                    // Draw soft line breaks
                    if (!viewLine.HasHardLineBreak && !viewLine.IsLastLine)
                    {
                        var viewLineBounds = viewLine.TextBounds;

                        // Line bounds are relative to the view, so the margin's Y is added to
                        // them. The glyph spans the full margin width and that one line's height.
                        var y = bounds.Y + viewLineBounds.Y;
                        var glyphBounds = new Rectangle(bounds.X, y, bounds.Width, viewLineBounds.Height);
                        DrawWordWrapSymbol(context, glyphBounds, glyphColor);
                    }
                }
            }
        }

        /// <summary>
        /// Updates the margin's visibility.
        /// </summary>
        public override void UpdateVisibility()
        {
            // Set margin visibility based on editor setting
            this.Visibility = View.SyntaxEditor.IsWordWrapGlyphMarginVisible ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// Draws a word wrap symbol.
        /// </summary>
        /// <param name="context">The context on which drawing is occurring.</param>
        /// <param name="bounds">The bounds of the line for which to draw.</param>
        /// <param name="color">The color for the symbol.</param>
        /// <param name="isErrorSymbol">An optional value indicating if the symbol is an error symbol.</param>
        internal static void DrawWordWrapSymbol(TextViewDrawContext context, Rectangle bounds, Color color, bool isErrorSymbol = false)
        {
            var scale = context.DpiScale;
            var scaleSize = new SizeF(scale, scale);

            // The 9x7 logical glyph box is scaled for DPI. It is centred in the line, then moved
            // down 1 pixel, and the integer division truncates any odd remainder.
            var size = DpiHelper.ScaleSize(new Size(9, 7), scaleSize);
            var x = bounds.X + (bounds.Width - size.Width) / 2;
            var y = bounds.Y + (bounds.Height - size.Height) / 2 + 1;

            if (isErrorSymbol)
            {
                // The error glyph is drawn as vector paths at the computed location. Its
                // coordinates are multiplied by scale directly, not by a transform.
                var location = new Point(x, y);
                var pen = context.GetPen();

                // Draw the outline
                var geometry = new GraphicsPath(new[] {
                    new PointF(0.5f * scale, 0.5f * scale),
                    new PointF(7.5f * scale, 0.5f * scale),
                    new PointF(8.5f * scale, 1.5f * scale),
                    new PointF(8.5f * scale, 3.5f * scale),
                    new PointF(7.5f * scale, 4.5f * scale),
                    new PointF(3.5f * scale, 4.5f * scale)
                },
                    new[] {
                        (byte)PathPointType.Start,
                        (byte)PathPointType.Line,
                        (byte)PathPointType.Line,
                        (byte)PathPointType.Line,
                        (byte)PathPointType.Line,
                        (byte)PathPointType.Line
                        });
                context.DrawGeometry(location, geometry, pen);

                // Draw the arrow head
                geometry = new GraphicsPath(new[] {
                    new PointF(2.5f * scale, 4.5f * scale),
                    new PointF(4.5f * scale, 2.5f * scale),
                    new PointF(4.5f * scale, 6.5f * scale)
                },
                    new[] {
                        (byte)PathPointType.Start,
                        (byte)PathPointType.Line,
                        (byte)(PathPointType.Line | PathPointType.CloseSubpath)
                        });
                // The arrow head is filled with the pen's colour, so the color argument is not
                // used on this path.
                context.FillGeometry(location, geometry, pen.Color);
            }
            else
            {
                using (var path = DrawingHelper.ParseXamlGeometry("M 0.5,0.5 L 7.5,0.5 8.5,1.5 8.5,3.5 7.5,4.5 3.5,4.5"))
                using (var icon = DrawingHelper.ParseXamlGeometry("M 2.5,4.5 L 4.5,2.5 4.5,6.5 Z"))
                using (var img = new Bitmap(size.Width, size.Height))
                using (var gImg = Graphics.FromImage(img))
                {
                    // Half-pixel offset and antialiasing match the .5 coordinates, so the 1-unit
                    // lines land on pixel centres.
                    gImg.PixelOffsetMode = PixelOffsetMode.Half;
                    gImg.SmoothingMode = SmoothingMode.AntiAlias;
                    // The path coordinates are logical units. ScaleTransform maps them onto a
                    // bitmap that is already sized to the scaled 9x7 box.
                    gImg.ScaleTransform(scaleSize.Width, scaleSize.Height);
                    gImg.DrawPath(context.GetPen(), path);
                    using (var whiteBrush = new SolidBrush(color))
                    {
                        gImg.FillPath(whiteBrush, icon);
                        // The bitmap is drawn inside the brush's using block, while every resource
                        // is still alive.
                        context.DrawImage(new Point(x, y), img);
                    }
                }
            }
        }

        /// <summary>
        /// Gets the width of the margin.
        /// </summary>
        private int MarginWidth => (int)Math.Ceiling((double)this.ScaleLogicalValue(11));

        /// <summary>
        /// Provides the behavior for the measure pass of layout.
        /// </summary>
        /// <param name="g">A graphics instance.</param>
        /// <param name="availableSize">The available size that the parent element can give to the child element. </param>
        /// <returns>The size that the element determines it needs during layout, based on its calculations of child element sizes.</returns>
        protected override Size MeasureOverride(Graphics g, Size availableSize)
        {
            // A collapsed margin measures as zero, so it takes no space in the layout.
            if (this.Visibility == Visibility.Collapsed)
                return Size.Empty;
            return new Size(this.MarginWidth, availableSize.Height);
        }
    }
}
