/*
 * Canvas control that draws a TextView. It creates TextViewDrawContext instances bound to that
 * view and offers a printer render path through uju.
 */
using System;
using System.Drawing;
using QuaneniaSoftware.UI.WinForms.Controls.Rendering;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;

namespace QuaneniaSoftware.Internal
{
    internal class zeW : CanvasControl
    {
        /// <summary>
        /// The base argument is evaluated before the null check. Because is yields false for null,
        /// a null view still reaches the throw below.
        /// </summary>
        public zeW(TextView textView) : base(textView is IPrinterView)
        {
            if (textView == null) throw new ArgumentNullException("textView");

            view = textView;
        }

        internal void uju(Graphics graphics, Rectangle bounds)
        {
            base.RenderToPrinter(graphics, bounds);
        }

        protected override CanvasDrawContext CreateDrawContext(ICanvas icanvas, Graphics graphics, Rectangle bounds)
        {
            return new TextViewDrawContext(view, icanvas, graphics, bounds);
        }

        public override void DpiScaleChanged(SizeF newDpiScale)
        {
            base.DpiScaleChanged(newDpiScale);

            // Copied to a local so the null check and the call use the same reference.
            TextView textView = view;
            if (textView == null) return;
            textView.h8O().R4R();
        }

        private TextView view;
    }
}
