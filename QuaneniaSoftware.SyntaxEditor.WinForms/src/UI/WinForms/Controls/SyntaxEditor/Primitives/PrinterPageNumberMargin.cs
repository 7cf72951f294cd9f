using System;
using System.ComponentModel;
using QuaneniaSoftware.Internal;
using QuaneniaSoftware.Products.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.Rendering;
using System.Windows.Forms;
using System.Drawing;
using QuaneniaSoftware.UI.WinForms.Drawing;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives {

	/// <summary>Represents the margin in a <see cref="PrinterView" /> that is used as the page number area.</summary>
	[ToolboxItem(false)]
	public class PrinterPageNumberMargin : PrinterViewMarginBase {

		private QuaneniaSoftware.UI.WinForms.Drawing.Padding separator;
		private string fontFamilyName;
		private float fontSize;
		private QuaneniaSoftware.UI.WinForms.Drawing.Padding margin;
		private int minimumHeight;
		private QuaneniaSoftware.UI.WinForms.Drawing.Padding padding;

		/// <summary>
		/// Initializes a new instance of the <see cref="PrinterPageNumberMargin"/> class: the page number at the bottom of each
		/// page, under a separator line, in the view's font.
		/// </summary>
		/// <param name="view">The <see cref="IPrinterView"/> that owns the margin.</param>
		public PrinterPageNumberMargin(IPrinterView view) : base(view, "PageNumber", Margins.PrinterViewMarginPlacement.Bottom, null) {
			fontFamilyName = view.DefaultFontFamilyName;
			fontSize = view.DefaultFontSize;
			margin = new QuaneniaSoftware.UI.WinForms.Drawing.Padding(0, 10, 0, 0);
			padding = new QuaneniaSoftware.UI.WinForms.Drawing.Padding(0, 4, 0, 0);
			separator = new QuaneniaSoftware.UI.WinForms.Drawing.Padding(0, 1, 0, 0);
		}

		/// <summary>Gets the text value of the current page number.</summary>
		/// <value>The text value of the current page number.</value>
		public string PageNumberText {
			// The page number and page count are formatted through a localized resource string, so
			// the order and wording can differ by culture.
			get { return SR.GetString(SRName.UIPrinterPageNumberText, View.PageNumber, View.PageCount); }
		}

		/// <summary>Draws the content of the margin.</summary>
		/// <param name="context">A <see cref="TextViewDrawContext" /> instance used to draw the view.</param>
		public override void Draw(TextViewDrawContext context) {
			if (context == null)
				throw new ArgumentNullException("context");

			ICanvas canvas = context.Canvas;
			
			// Get the content bounds
			Rectangle contentBounds = context.Bounds;
			if (contentBounds.Height == 0)
				return;
			
			contentBounds.X += margin.Left;
			contentBounds.Width = Math.Max(0, contentBounds.Width - margin.Left - margin.Right);
			contentBounds.Y += margin.Top;
			contentBounds.Height = Math.Max(0, contentBounds.Height - margin.Top - margin.Bottom);

			// Calculate the padding
			int topPadding = separator.Top;

			// Draw the padding
			if (topPadding > 0) {
				context.FillRectangle(
					new Rectangle(contentBounds.X, contentBounds.Y, contentBounds.Width, topPadding), 
					DisplayItemClassificationTypeProvider.PrinterMarginSeparator);

				contentBounds.Y += topPadding;
				contentBounds.Height = Math.Max(0, contentBounds.Height - topPadding);
			}

			contentBounds.Y += padding.Top;

			// Create and draw text
			ITextLayout textLayout = canvas.CreateTextLayout(PageNumberText, contentBounds.Width, 
				fontFamilyName, fontSize, 
				DisplayItemClassificationTypeProvider.PrinterMarginForeground);
			if (textLayout.Lines.Count > 0) {
				ITextLayoutLine line = textLayout.Lines[0];
				// Only the first layout line is drawn, so a page number text that wraps is cut to
				// its first line.
				int x = (int)(contentBounds.X + ((contentBounds.Width - line.Width) / 2.0));
				context.DrawText(new Point(x, contentBounds.Y), line);
			}
		}
		
		/// <summary>Updates the <see cref="Primitives.Visibility" /> property.</summary>
		public override void UpdateVisibility() {
			IPrintSettings printSettings = View.SyntaxEditor.PrintSettings;
			this.Visibility = ((printSettings != null) && (printSettings.IsPageNumberMarginVisible)) ?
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

			// The width returned is the available width. The height sums
			// the margin, separator, padding and text height, then takes at least minimumHeight
			// and rounds up.
			return new Size(
				availableSize.Width, 
				(int)Math.Ceiling(Math.Max(minimumHeight, margin.Top + separator.Top + padding.Top + textHeight + padding.Bottom + margin.Bottom))
			);
		}
	}
}
