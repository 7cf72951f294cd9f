using System;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Printing;
using System.Windows.Forms;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives;
using QuaneniaSoftware.UI.WinForms.Controls.Rendering;
using QuaneniaSoftware.UI.WinForms;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;

namespace QuaneniaSoftware.Internal
{
	/// <summary>
	/// Represents a canvas control that renders a text view to a printer.
	/// </summary>
	internal class PrinterControl : CanvasControl
	{
		private TextView textView;

		/// <summary>Initializes a new instance of the PrinterControl class.</summary>
		public PrinterControl(TextView textView) : base(textView is IPrinterView)
		{
			if (textView == null)
				throw new ArgumentNullException(nameof(textView));

			this.textView = textView;
		}

		/// <summary>
		/// This lets code in the same assembly reach the base RenderToPrinter. It draws with the
		/// given graphics within the given bounds.
		/// </summary>
		internal void RenderToPrinter2(Graphics graphics, Rectangle bounds)
		{
			base.RenderToPrinter(graphics, bounds);
		}

		/// <summary>
		/// Creates the draw context for this canvas.
		/// </summary>
		/// <param name="canvas">The canvas using this context.</param>
		/// <param name="graphics">The <see cref="System.Drawing.Graphics"/> used by the canvas.</param>
		/// <param name="bounds">The bounds being rendered to by the canvas.</param>
		protected override CanvasDrawContext CreateDrawContext(ICanvas canvas, Graphics graphics, Rectangle bounds)
		{
			// Every draw pass uses the text view supplied at construction, so the printed page
			// shows that view.
			return new TextViewDrawContext(textView, canvas, graphics, bounds);
		}
	}
}
