using System;
using System.Drawing;
using QuaneniaSoftware.UI.WinForms.Controls.Rendering;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives;

namespace QuaneniaSoftware.Internal {
    /// <summary>
    /// A <see cref="CanvasControl"/> specifically used by the <see cref="TextView"/> during printing that automatically hosts a <see cref="Canvas"/> for rendering text.
    /// </summary>
    internal class PrintCanvasControl : CanvasControl {

        private TextView textView;

        /// <summary>
        /// The base flag is set from whether the text view also acts as a printer view, and is
        /// evaluated before the null check below.
        /// </summary>
        public PrintCanvasControl(TextView textView) : base((object)textView is QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IPrinterView) {
            if ((object)textView == null) {
                throw new ArgumentNullException("textView");
            }

            this.textView = textView;
        }

        internal void Print(System.Drawing.Graphics graphics, System.Drawing.Rectangle bounds) {
            this.RenderToPrinter(graphics, bounds);
        }

        /// <summary>
        /// Drawing goes through a text view draw context, so printed output is produced by the same
        /// text view rendering used on screen.
        /// </summary>
        protected override CanvasDrawContext CreateDrawContext(ICanvas canvas, Graphics graphics, Rectangle bounds) {
            return new QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation.TextViewDrawContext(this.textView, canvas, graphics, bounds);
        }
    }
} //namespace
