using System;
using System.ComponentModel;
using QuaneniaSoftware.Internal;
using QuaneniaSoftware.UI.WinForms.Controls.Rendering;
using System.Windows.Forms;
using System.Drawing;
using QuaneniaSoftware.UI.WinForms.Drawing;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives {

	/// <summary>Represents the margin in a <see cref="PrinterView" /> that is used as the document title area.</summary>
	[ToolboxItem(false)]
	public class PrinterDocumentTitleMargin : PrinterViewMarginBase {

		private QuaneniaSoftware.UI.WinForms.Drawing.Padding separator;
		private string fontFamilyName;
		private float fontSize;
		private QuaneniaSoftware.UI.WinForms.Drawing.Padding margin;
		private int minimumHeight;
		private QuaneniaSoftware.UI.WinForms.Drawing.Padding padding;

		/// <summary>
		/// Initializes a new instance of the <see cref="PrinterDocumentTitleMargin"/> class: the title at the top of each page,
		/// over a separator line, in the view's font.
		/// </summary>
		/// <param name="view">The <see cref="IPrinterView"/> that owns the margin.</param>
		public PrinterDocumentTitleMargin(IPrinterView view) : base(view, "DocumentTitle", Margins.PrinterViewMarginPlacement.Top, null) {
			fontFamilyName = view.DefaultFontFamilyName;
			fontSize = view.DefaultFontSize;
			margin = new QuaneniaSoftware.UI.WinForms.Drawing.Padding(0, 0, 0, 10);
			padding = new QuaneniaSoftware.UI.WinForms.Drawing.Padding(0, 0, 0, 4);
			separator = new QuaneniaSoftware.UI.WinForms.Drawing.Padding(0, 0, 0, 1);
		}

		/// <summary>Gets the title of the document for the active view.</summary>
		/// <value>The title of the document for the active view.</value>
		public string DocumentTitle {
			get {
				IPrintSettings printSettings = View.SyntaxEditor.PrintSettings;
				string result = (printSettings != null) ? printSettings.DocumentTitle : null;
				// A missing print settings object or a null title becomes an empty string.
				// UpdateVisibility relies on this to collapse the margin.
				if (result == null)
					result = string.Empty;
				return result;
			}
		}

		/// <summary>Draws the content of the margin.</summary>
		/// <param name="context">A <see cref="TextViewDrawContext" /> instance used to draw the view.</param>
		public override void Draw(TextViewDrawContext context) {
			if (context == null)
				throw new ArgumentNullException("context");

			ICanvas canvas = context.Canvas;
			
			// Get the content bounds
			Rectangle contentBounds = context.Bounds;
			// A zero height means the margin is collapsed, so nothing is drawn.
			if (contentBounds.Height == 0)
				return;
			
			contentBounds.X += margin.Left;
			contentBounds.Width = Math.Max(0, contentBounds.Width - margin.Left - margin.Right);
			contentBounds.Y += margin.Top;
			contentBounds.Height = Math.Max(0, contentBounds.Height - margin.Top - margin.Bottom);

			// Only the bottom value of the separator Padding is used, as the thickness of a bar
			// drawn along the bottom of the content area.
			int separatorHeight = separator.Bottom;
			if (separatorHeight > 0) {
				context.FillRectangle(
					new Rectangle(contentBounds.X, contentBounds.Bottom - separatorHeight, contentBounds.Width, separatorHeight), 
					DisplayItemClassificationTypeProvider.PrinterMarginSeparator);

				contentBounds.Height = Math.Max(0, contentBounds.Height - separatorHeight);
			}

			// Only the top padding moves the text. The bottom padding matters only when measuring
			// the height.
			contentBounds.Y += padding.Top;

			// Create and draw text
			string documentTitle = DocumentTitle;
			ITextLayout textLayout = canvas.CreateTextLayout(documentTitle, contentBounds.Width, 
				fontFamilyName, fontSize, 
				DisplayItemClassificationTypeProvider.PrinterMarginForeground);
			if (textLayout.Lines.Count > 0) {
				foreach (ITextLayoutLine line in textLayout.Lines) {
					// Each wrapped line is centred on its own. A line wider than the area gives a
					// negative offset and starts left of the content area.
					int x = (int)(contentBounds.X + ((contentBounds.Width - line.Width) / 2.0));
					context.DrawText(new Point(x, contentBounds.Y), line);
					contentBounds.Y += line.Height;
				}
			}
		}

		/// <summary>Updates the <see cref="Primitives.Visibility" /> property.</summary>
		public override void UpdateVisibility() {
			IPrintSettings printSettings = View.SyntaxEditor.PrintSettings;
			this.Visibility = ((printSettings != null) && (printSettings.IsDocumentTitleMarginVisible) && (!string.IsNullOrEmpty(DocumentTitle))) ?
				Visibility.Visible : Visibility.Collapsed;
		}

		/// <summary>Returns the size to use for the control, given the proposed size from the layout system.</summary>
		/// <param name="g">The <see cref="Graphics" /> object.</param>
		/// <param name="availableSize">The available size.</param>
		/// <returns>A <see cref="Size" /> that represents the desired size.</returns>
		protected override Size MeasureOverride(Graphics g, Size availableSize) {
			if (Visibility == Visibility.Collapsed)
				return new Size(0, 0);
				
			base.MeasureOverride(g, availableSize);
			
			// Get font metrics
			float textHeight;
			using (Font font = new Font(fontFamilyName, fontSize))
				textHeight = font.Height / GraphicsHelper.GetFontDpiScalingFactor(g);

			// The width returned is the available width. The height is
			// at least minimumHeight and is rounded up after summing the fractional text height,
			// for example 2+1+13.4+1+1+2 = 20.4, which becomes 21.
			return new Size(
				availableSize.Width, 
				(int)Math.Ceiling(Math.Max(minimumHeight, margin.Top + padding.Top + textHeight + padding.Bottom + separator.Bottom + margin.Bottom))
			);
		}
	}
}
