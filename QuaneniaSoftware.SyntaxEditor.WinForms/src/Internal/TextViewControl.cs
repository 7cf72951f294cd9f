using System;
using System.Drawing;

using QuaneniaSoftware.UI.WinForms.Controls.Rendering;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives;

namespace QuaneniaSoftware.Internal {

    /// <summary>
    /// Represents a control that displays a <see cref="TextView" />.
    /// </summary>
    internal class TextViewControl : CanvasControl {

    private TextView textView;

    /// <summary>
    /// Initializes a new instance of the <see cref="TextViewControl" /> class.
    /// </summary>
    /// <param name="textView">The <see cref="TextView" /> to display.</param>
    public TextViewControl(TextView textView) : base(textView is IPrinterView) {
      if (textView == null) throw new ArgumentNullException(EncodedStrings.Get(366));
      this.textView = textView;
    }

    /// <summary>
    /// Renders the contents of the canvas to the printer.
    /// </summary>
    /// <param name="graphics">The <see cref="Graphics"/> printer to render text onto.</param>
    /// <param name="clipRectangle">The clipping rectangle for the printer.</param>
    internal void RenderToPrinterPage(Graphics graphics, Rectangle clipRectangle) {
      // This exposes the base printer rendering so print code can draw one page at a time using
      // its own graphics and clip rectangle.
      this.RenderToPrinter(graphics, clipRectangle);
    }

    /// <summary>
    /// Creates a context used to draw the graphics.
    /// </summary>
    /// <param name="targetCanvas">The target <see cref="ICanvas" />.</param>
    /// <param name="graphics">The <see cref="Graphics" /> in which to draw.</param>
    /// <param name="clipRectangle">The clipping rectangle.</param>
    /// <returns>A context used to draw the graphics.</returns>
    protected override CanvasDrawContext CreateDrawContext(ICanvas targetCanvas, Graphics graphics, Rectangle clipRectangle) {
      // Each paint gets a new context that is bound to this view, so drawing code can reach view
      // state alongside the canvas.
      return new TextViewDrawContext(this.textView, targetCanvas, graphics, clipRectangle);
    }
    }
}
