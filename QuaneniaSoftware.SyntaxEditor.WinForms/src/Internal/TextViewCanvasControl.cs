using System;
using System.Drawing;
using QuaneniaSoftware.UI.WinForms;
using QuaneniaSoftware.UI.WinForms.Controls.Rendering;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;

namespace QuaneniaSoftware.Internal {
    /// <summary>
    /// Acts as the view host for a text view.
    /// </summary>
    internal class TextViewCanvasControl : CanvasControl {
        private TextView textView;
        internal static TextViewCanvasControl defaultInstance;

        /// <summary>
        /// Initializes a new instance of the <see cref="TextViewCanvasControl"/> class.
        /// </summary>
        /// <param name="textView">The <see cref="TextView"/> to render.</param>
        public TextViewCanvasControl(TextView textView)
            : base(textView is IPrinterView) {
            // The base constructor has already been given whether the view is an IPrinterView. A
            // null view makes that test false, so a null argument still reaches this throw.
            if (textView == null) throw new ArgumentNullException("textView");
            this.textView = textView;
            // The view's editor keeps the focus, and takes the keys, when the canvas is clicked.
            this.SetStyle(System.Windows.Forms.ControlStyles.Selectable, false);
        }

        /// <summary>
        /// Creates the collection of the canvas's elements: the view's margins and the elements of its layers.
        /// </summary>
        /// <returns>A <see cref="UIElementCollection"/>.</returns>
        protected override System.Collections.IList CreateChildren() {
            return new QuaneniaSoftware.UI.WinForms.Controls.UIElementCollection(this);
        }

        /// <summary>
        /// Keeps the places that the view gives its margins and layers.
        /// </summary>
        /// <param name="finalSize">The size of the canvas.</param>
        /// <returns>The size of the canvas.</returns>
        protected override Size ArrangeOverride(Size finalSize) {
            return finalSize;
        }

        /// <summary>
        /// Prints the associated text view to the specified <see cref="Graphics"/> object, constrained to the specified <see cref="Rectangle"/>.
        /// </summary>
        /// <param name="graphics">The <see cref="Graphics"/> in which to draw.</param>
        /// <param name="bounds">The bounds in which to draw.</param>
        /// <summary>
        /// Gets the view that this canvas renders.
        /// </summary>
        internal TextView View => this.textView;

        /// <summary>
        /// Returns the view whose canvas holds the specified element (the margins, adornments and other elements of a
        /// view live in its canvas's element tree), or the view itself when the element is one.
        /// </summary>
        /// <param name="node">The element.</param>
        internal static TextView FindView(ILogicalTreeNode node) {
            for (; node != null; node = node.Parent) {
                if (node is TextViewCanvasControl canvas)
                    return canvas.textView;
                if (node is TextView view)
                    return view;
            }
            return null;
        }

        internal void Print(Graphics graphics, Rectangle bounds) {
            RenderToPrinter(graphics, bounds);
        }

        /// <summary>
        /// Creates the draw context for the canvas.
        /// </summary>
        /// <param name="canvas">The <see cref="ICanvas"/> implementation.</param>
        /// <param name="graphics">The <see cref="Graphics"/> for the draw context.</param>
        /// <param name="bounds">The <see cref="Rectangle"/> bounds of the <i>graphics</i>.</param>
        /// <returns>A <see cref="CanvasDrawContext"/> instance.</returns>
        protected override CanvasDrawContext CreateDrawContext(ICanvas canvas, Graphics graphics, Rectangle bounds) {
            // Every draw context carries the hosted view, so renderers reach the view through the
            // context instead of through the control.
            return new TextViewDrawContext(this.textView, canvas, graphics, bounds);
        }

        /// <summary>
        /// Called when the DPI scale factor of the control changes, and notifies the associated text view.
        /// </summary>
        /// <param name="factor">The new scale factor of the control.</param>
        public override void DpiScaleChanged(System.Drawing.SizeF factor) {
            // The base class is updated before the view is notified, so the view sees the
            // control's new scale state.
            base.DpiScaleChanged(factor);

            // The field is read once into a local, so the null test and the following call act on
            // the same reference.
            TextView view = this.textView;
            if (view != null) view.ExtensionHost.OnDpiScaleChanged();
        }

        internal static bool HasNoInstance() {
            return defaultInstance == null;
        }

        internal static TextViewCanvasControl GetInstance() {
            return defaultInstance;
        }

    }
}
