/*
 * Draws each visible line's text layout and, when the view shows whitespace, markers for spaces
 * and tabs. Draw takes the text-area origin and the negated horizontal scroll amount.
 * DrawWhitespace hit-tests each line for the characters inside the layer's width and reads them
 * from the snapshot. Spaces go to DrawSpaceCharacter, which fills a small square or circle, and
 * tabs go to DrawTabCharacter, which draws an arrow.
 */
using System.Drawing;
using QuaneniaSoftware.UI.WinForms.Controls.Rendering;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;

namespace QuaneniaSoftware.Internal
{
  internal partial class WhitespaceDecoratorLayer : LayerBase
  {
    /// <inheritdoc/>
    public override void Draw(TextViewDrawContext drawContext)
    {
      if (drawContext == null)
        return;

      var view = drawContext.View;
      if (view == null)
        return;

      var lines = view.VisibleViewLines;
      if (lines == null)
        return;

      int offsetX = drawContext.TextAreaBounds.X;
      int offsetY = drawContext.TextAreaBounds.Y;
      int horizOffset = -view.ScrollState.HorizontalAmount;

      // Markers are drawn before the text layouts, so the text painted afterwards lies on top of
      // them.
      if (view.IsWhitespaceVisible)
        DrawWhitespace(drawContext, offsetX, horizOffset, offsetY, lines);

      // This method gets the origin already shifted by the scroll amount, while DrawWhitespace
      // gets the two parts separately and adds them itself.
      DrawMiddleDot(drawContext, offsetX + horizOffset, offsetY, lines);
    }

    private static void DrawMiddleDot(TextViewDrawContext context, int offsetX, int offsetY, ITextViewLineCollection lines)
    {
      foreach (var textViewLine in lines)
      {
        // The cast assumes every line in the collection is a TextViewLine; any other type throws
        // InvalidCastException.
        var textLine = (TextViewLine)textViewLine;
        var bounds = textLine.TextBounds;

        context.DrawText(new Point(offsetX + bounds.X, offsetY + bounds.Y), textLine.GetTextLayoutLine());
      }
    }

    private static void DrawWhitespace(TextViewDrawContext context, int offsetX, int horizOffset, int offsetY, ITextViewLineCollection lines)
    {
      var topLayerBounds = context.Bounds;
      // A zero-width layer shows no characters, so no markers are drawn.
      if (topLayerBounds.Width == 0)
        return;

      foreach (var textViewLine in lines)
      {
        var textLine = (TextViewLine)textViewLine;

        // Determine first/last visible characters
        ITextLayoutLine lineLayout = textLine.GetTextLayoutLine();
        // Hit-testing at the scroll amount finds the character at the visible area's left edge; -1
        // means no hit, and the scan starts at index 0.
        int firstCharTest = lineLayout.HitTest(new Point(-horizOffset, 0));
        int first = firstCharTest != -1 ? (firstCharTest - lineLayout.StartCharacterIndex) : 0;

        // The right edge is the scroll amount plus the layer width. With no hit, the scan runs to
        // the line's character count, and at least one character is always scanned.
        int lastCharTest = lineLayout.HitTest(new Point(-horizOffset + topLayerBounds.Width, 0));
        int last = System.Math.Max(1, (lastCharTest != -1 ? lastCharTest - lineLayout.StartCharacterIndex : textLine.CharacterCount));

        var snapshotRange = textLine.SnapshotRange;
        // One reader over the whole snapshot, starting at offset 0, is repositioned for each
        // character.
        var reader = snapshotRange.Snapshot.GetReader(0).BufferReader;
        int lineEndOffset = reader.Length;
        int charIndex = first;
        while (charIndex < last)
        {
          int offset = textLine.CharacterIndexToOffset(charIndex);
          // Offsets at or beyond the reader's length are skipped without reading.
          if (offset < lineEndOffset)
          {
            reader.Offset = offset;
            char c = reader.Read();

            // Only spaces and tabs get markers; any other character is passed over.
            switch (c)
            {
              case ' ':
                var bounds2 = textLine.GetCharacterBounds(offset);
                DrawSpaceCharacter(context, offsetX + horizOffset + bounds2.X, offsetY + bounds2.Y, bounds2.Width, bounds2.Height);
                break;
              case '\t':
                var tabBounds = textLine.GetCharacterBounds(offset);
                DrawTabCharacter(context, offsetX + horizOffset + tabBounds.X, offsetY + tabBounds.Y, tabBounds.Width, tabBounds.Height);
                break;
            }
          }

          charIndex++;
        }
      }
    }

    private static void DrawSpaceCharacter(TextViewDrawContext context, int offsetX, int offsetY, int width, int height)
    {
      // The marker is 2 pixels scaled by DPI, so a DpiScale of 1.5 gives 3.
      int areaSize = (int)(2 * context.DpiScale);
      // Centres the marker in the character cell: a width of 8 with an area of 2 gives x = offsetX
      // + 3.
      int x = (int)System.Math.Round(offsetX + ((double)(width - areaSize) / 2), System.MidpointRounding.AwayFromZero);
      int y = (int)System.Math.Round(offsetY + ((double)(height - areaSize) / 2), System.MidpointRounding.AwayFromZero);
      var rect = new Rectangle(x, y, areaSize, areaSize);

      // Below a scale of 1.25 the marker is a square; at larger scales it is a circle.
      if (context.Scale < 1.25)
        context.FillRectangle(rect, context.VisibleWhitespaceForeground);
      else
        context.FillEllipse(rect, context.VisibleWhitespaceForeground);
    }

    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "width")]
    private static void DrawTabCharacter(TextViewDrawContext context, int offsetX, int offsetY, int width, int height)
    {
      float dpiScale = context.DpiScale;
      offsetX = offsetX + 1;
      // At DpiScale 1 the shaft is 5 pixels long and each arrowhead arm spans 3.
      int arrowWidth = (int)(5 * dpiScale);
      int arrowSize = (int)(3 * dpiScale);
      var pen = context.GetVisibleWhitespacePen();

      // The arrow sits on the vertical middle of the character cell.
      int top = offsetY + height / 2;
      context.DrawLine(new Point(offsetX, top), new Point(offsetX + arrowWidth - 1, top), pen);

      var transferRectangle = pen;

      int offset = (int)((pen.Width - transferRectangle.Width) / 2d);
      // The two arrowhead strokes run from the shaft's tip back by arrowSize, one upward and one
      // downward.
      context.DrawLine(new Point(offsetX + arrowWidth + offset, top + offset), new Point(offsetX + arrowWidth - arrowSize + offset, top - arrowSize + offset), transferRectangle);
      context.DrawLine(new Point(offsetX + arrowWidth + offset, top + offset), new Point(offsetX + arrowWidth - arrowSize + offset, top + arrowSize + offset), transferRectangle);
    }
  }
}
