/*
 * Paints the text of every visible line and, when the view shows whitespace, marks for spaces and
 * tabs beneath it. Draw computes the text area origin and horizontal scroll offset. It draws the
 * whitespace marks first, so text drawn afterwards lies over them, then draws each line's layout
 * line at its text bounds. DrawWhitespace limits the scan to each line's horizontally visible
 * characters. It calls DrawSpace for a space, a small dot centered in the character cell, and
 * DrawTab for a tab, a short arrow.
 */
#define CODE_ANALYSIS
using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Linq;
using QuaneniaSoftware.UI.WinForms.Controls;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Highlighting;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IntelliPrompt;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Implementation;
using QuaneniaSoftware.Text.Searching;
using QuaneniaSoftware.Text.Tagging;

namespace QuaneniaSoftware.Internal {
  using QuaneniaSoftware.UI.WinForms.Controls.Rendering;
  
  internal class TextAndWhitespaceRenderer : SyntaxEditorAdornmentRenderer {
    
    internal static TextAndWhitespaceRenderer defaultInstance = null;
    
    private static void DrawTextLines(TextViewDrawContext drawContext, Int32 xOffset, Int32 yOffset, ITextViewLineCollection visibleViewLines) {
      foreach (TextViewLine viewLine in visibleViewLines){
        drawContext.DrawText(new Point((xOffset + viewLine.TextBounds.X), (yOffset + viewLine.TextBounds.Y)), viewLine.GetTextLayoutLine());
      }
    }
    
    /// <summary>
    /// The dot is 2 pixels scaled by DpiScale and truncated, so it is 3 pixels at 1.5; it is
    /// centered by rounding away from zero, so x 100, width 8 and diameter 3 give left 102.5,
    /// rounded to 103.
    /// </summary>
    private static void DrawSpace(TextViewDrawContext drawContext, Int32 x, Int32 y, Int32 width, Int32 height) {
      Single scale = drawContext.DpiScale;
      
      const Int32 diameter = 2;
      Int32 scaledDiameter = (Int32)((diameter * scale));
      
      // Get the center point of the bounds
      Int32 left = (Int32)Math.Round((x + ((width - scaledDiameter) / 2D)), MidpointRounding.AwayFromZero);
      Int32 top = (Int32)Math.Round((y + ((height - scaledDiameter) / 2D)), MidpointRounding.AwayFromZero);
      Rectangle ellipseRect = new Rectangle(left, top, scaledDiameter, scaledDiameter);
      
      // At a Scale of 1.25 or more the dot is drawn as an ellipse, below that as a filled square.
      if ((drawContext.Scale >= 1.25)) {
        drawContext.FillEllipse(ellipseRect, drawContext.VisibleWhitespaceForeground);
      }
      else {
        drawContext.FillRectangle(ellipseRect, drawContext.VisibleWhitespaceForeground);
      }
    }
    
    [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId="width")]
    private static void DrawTab(TextViewDrawContext drawContext, Int32 x, Int32 y, Int32 width, Int32 height) {
      Single scale = drawContext.DpiScale;
      x++;
      
      // At a DpiScale of 2 the shaft is 10 pixels long and each head stroke spans 6 pixels across
      // and 6 pixels up or down.
      Int32 lineLength = (Int32)((5 * scale));
      Int32 tailLength = (Int32)((3 * scale));
      
      Pen pen = drawContext.GetAdornmentPen();
      Int32 centerY = (y + (height / 2));

      drawContext.DrawLine(new Point(x, centerY), new Point(((x + lineLength) - 1), centerY), pen);
      
      Pen tailPen = pen;
      Int32 shadowOffset = (Int32)(((pen.Width - tailPen.Width) / 2D));
      drawContext.DrawLine(new Point(((x + lineLength) + shadowOffset), (centerY + shadowOffset)), new Point((((x + lineLength) - tailLength) + shadowOffset), ((centerY - tailLength) + shadowOffset)), tailPen);
      drawContext.DrawLine(new Point(((x + lineLength) + shadowOffset), (centerY + shadowOffset)), new Point((((x + lineLength) - tailLength) + shadowOffset), ((centerY + tailLength) + shadowOffset)), tailPen);
    }
    
    private static void DrawWhitespace(TextViewDrawContext drawContext, Int32 xOffset, Int32 leftPosition, Int32 yOffset, ITextViewLineCollection visibleViewLines) {
      Rectangle visibleRectangle = drawContext.Bounds;
      if ((visibleRectangle.Width == 0)) {
        return;
      }
      foreach (TextViewLine viewLine in visibleViewLines){
        ITextLayoutLine mimicLine = viewLine.GetTextLayoutLine();
        
        // Calculate clip boundaries
        Int32 firstVisibleCharacterIndex = mimicLine.HitTest(new Point((-leftPosition), 0));
        Int32 firstVisibleOffset = ((firstVisibleCharacterIndex != -1) ? (firstVisibleCharacterIndex - mimicLine.StartCharacterIndex) : 0);
        Int32 lastVisibleCharacterIndex = mimicLine.HitTest(new Point(((-leftPosition) + visibleRectangle.Width), 0));
        // Math.Max keeps the upper limit at 1 or more, so a line whose visible end maps to its
        // start still covers its first character when scanning begins at 0.
        Int32 lastVisibleOffset = Math.Max(1, ((lastVisibleCharacterIndex != -1) ? (lastVisibleCharacterIndex - mimicLine.StartCharacterIndex) : viewLine.CharacterCount));
        
        ITextBufferReader textBuffer = viewLine.SnapshotRange.Snapshot.GetReader(0).BufferReader;
        Int32 bufferLength = textBuffer.Length;
        for (Int32 offset = firstVisibleOffset; (offset < lastVisibleOffset); offset++) {
          
          Int32 rangeOffset = viewLine.CharacterIndexToOffset(offset);
          // Offsets at or past the end of the snapshot are skipped before any read.
          if ((rangeOffset < bufferLength)) {
            textBuffer.Offset = rangeOffset;
            Char c = textBuffer.Read();
            if ((c == '\t')) {
              TextBounds textBounds = viewLine.GetCharacterBounds(rangeOffset);
              DrawTab(drawContext, ((xOffset + leftPosition) + textBounds.X), (yOffset + textBounds.Y), textBounds.Width, textBounds.Height);
            }
            else {
              if ((c == ' ')) {
                TextBounds textBounds = viewLine.GetCharacterBounds(rangeOffset);
                DrawSpace(drawContext, ((xOffset + leftPosition) + textBounds.X), (yOffset + textBounds.Y), textBounds.Width, textBounds.Height);
              }
            }
          }
        }
      }
    }
    
    public override void Draw(TextViewDrawContext drawContext) {
      if ((drawContext != null)) {
        ITextView textView = drawContext.View;
        if ((textView != null)) {
          ITextViewLineCollection visibleViewLines = textView.VisibleViewLines;
          if ((visibleViewLines != null)) {
            Int32 xOffset = drawContext.TextAreaBounds.X;
            Int32 yOffset = drawContext.TextAreaBounds.Y;
            TextViewScrollState scrollState = textView.ScrollState;
            Int32 leftPosition = (-scrollState.HorizontalAmount);
            
            if (textView.IsWhitespaceVisible) {
              DrawWhitespace(drawContext, xOffset, leftPosition, yOffset, visibleViewLines);
            }
            
            DrawTextLines(drawContext, (xOffset + leftPosition), yOffset, visibleViewLines);
          }
        }
      }
    }
    
    internal static bool HasNoDefaultInstance() {
      return defaultInstance == null;
    }
    
    internal static TextAndWhitespaceRenderer GetDefaultInstance() {
      return defaultInstance;
    }
  }
}
