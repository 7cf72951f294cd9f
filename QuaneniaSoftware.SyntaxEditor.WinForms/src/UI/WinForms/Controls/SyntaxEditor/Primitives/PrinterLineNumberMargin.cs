using System;
using System.ComponentModel;
using System.Windows.Forms;
using QuaneniaSoftware.Internal;
using QuaneniaSoftware.UI.WinForms.Controls.Rendering;
using System.Drawing;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Highlighting;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;
using QuaneniaSoftware.Text;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives {
	/// <summary>Represents the margin in a <see cref="PrinterView" /> that is used to show line numbers.</summary>
	[ToolboxItem(false)]
	public class PrinterLineNumberMargin : PrinterViewMarginBase {

		private int minimumWidth;
		private QuaneniaSoftware.UI.WinForms.Drawing.Padding padding;

		/// <summary>
		/// Initializes a new instance of the <see cref="PrinterLineNumberMargin"/> class: the numbers of the lines at the left of
		/// the text.
		/// </summary>
		/// <param name="view">The <see cref="IPrinterView"/> that owns the margin.</param>
		public PrinterLineNumberMargin(IPrinterView view) : base(view, Margins.EditorViewMarginKeys.LineNumber, Margins.PrinterViewMarginPlacement.Left, null) {
			padding = new QuaneniaSoftware.UI.WinForms.Drawing.Padding(4, 0, 8, 0);
			minimumWidth = 20;
		}
		
		/// <summary>
		/// Resolves the line-number font from the LineNumbers highlighting style, falling back to
		/// the view defaults. A null or empty family name, or a size of zero, counts as unset.
		/// </summary>
		private void GetLineNumberFontAndStyle(out string fontFamilyName, out float fontSize, out bool bold, out bool italic) {
			fontFamilyName = null;
			fontSize = 0;
			bold = false;
			italic = false;

			IPrinterView view = View;
			IHighlightingStyle highlightingStyle = (view.HighlightingStyleRegistry != null) ?
				view.HighlightingStyleRegistry[DisplayItemClassificationTypes.LineNumbers] : null;

			if (string.IsNullOrEmpty(fontFamilyName))
				fontFamilyName = (highlightingStyle != null) ? highlightingStyle.FontFamilyName : null;
			if (string.IsNullOrEmpty(fontFamilyName))
				fontFamilyName = view.DefaultFontFamilyName;

			if (fontSize == 0)
				fontSize = (highlightingStyle != null) ? highlightingStyle.FontSize : 0;
			if (fontSize == 0)
				fontSize = view.DefaultFontSize;

			if (highlightingStyle != null) {
				bold = highlightingStyle.Bold.GetValueOrDefault();
				italic = highlightingStyle.Italic.GetValueOrDefault();
			}
		}

		/// <summary>Retrieves the <see cref="ITextViewLineNumberProvider" /> to use for the view.</summary>
		/// <returns>The <see cref="ITextViewLineNumberProvider" /> to use for the view.</returns>
		private ITextViewLineNumberProvider GetTextViewLineNumberProvider() {
			ITextViewLineNumberProvider result = null;

			ICodeDocument document = View.SyntaxEditor.Document;
			ISyntaxLanguage language = document?.Language;
			if (language != null)
				result = language.GetTextViewLineNumberProvider();

			// A language that supplies no provider falls back to the shared default, so callers
			// never receive null.
			return result ?? DefaultTextViewLineNumberProvider.GetInstance();
		}

		/// <summary>Draws the content of the margin.</summary>
		/// <param name="context">A <see cref="Implementation.TextViewDrawContext" /> instance used to draw the view.</param>
		public override void Draw(TextViewDrawContext context) {
			if (context == null)
				throw new ArgumentNullException("context");
			
			ICanvas canvas = context.Canvas;
			
			// Get the margin bounds
			Rectangle contentBounds = context.Bounds;
			// A zero width means the margin is collapsed, so nothing is drawn.
			if (contentBounds.Width == 0)
				return;

			// Calculate the padding
			int rightPadding = padding.Right;

			// Draw the line number background
			Brush lineNumberMarginBackground = context.LineNumberMarginBackground;
			if (lineNumberMarginBackground != null)
				context.FillRectangle(contentBounds, lineNumberMarginBackground);
			
			// Determine the color to use for the line number
			Color lineNumberMarginForeground = TextViewDrawContext.GetBrushColor(context.LineNumberMarginForeground) ?? DisplayItemClassificationTypeProvider.GetForeColor("Gray", false) ?? Color.Empty;
			if (!lineNumberMarginForeground.IsEmpty) {
				// Create a TextBatch to increase performance
				using (var batch = canvas.CreateTextBatch()) {
					// Get the appropriate font metrics and style - will use defaults if not specified
					string fontFamilyName;
					float fontSize;
					bool bold;
					bool italic;
					GetLineNumberFontAndStyle(out fontFamilyName, out fontSize, out bold, out italic);

					ITextViewLineNumberProvider lineNumberProvider = GetTextViewLineNumberProvider();
					
					// Loop through all visible lines
					foreach (ITextViewLine viewLine in View.VisibleViewLines) {
						// Create the text layout
						string lineNumberText = lineNumberProvider.GetLineNumberText(viewLine);

						// Ignore null strings
						if (string.IsNullOrEmpty(lineNumberText))
							continue;
						
						// A max width of 0 is passed, and the code then reads only Lines[0],
						// relying on this producing a single line.
						ITextLayout lineNumberTextLayout = canvas.CreateTextLayout(lineNumberText, 0, fontFamilyName, fontSize, lineNumberMarginForeground);
						try {
							// Apply the styles
							if (bold)
								lineNumberTextLayout.SetFontWeight(0, lineNumberText.Length, true);
							if (italic)
								lineNumberTextLayout.SetFontStyle(0, lineNumberText.Length, true);
							
							// Run the text formatter to generate one line
							lineNumberTextLayout.Update();

							// Update the layout bounds
							ITextLayoutLine textLayoutLine = lineNumberTextLayout.Lines[0];
							// Aligns the number's baseline with the baseline of the view line,
							// rounding half away from zero. For example, baselines of 12.5 and 10
							// give an offset of 3.
							int textBaseline = contentBounds.Y + viewLine.TextBounds.Y + (int)Math.Round(viewLine.Baseline - textLayoutLine.Baseline, MidpointRounding.AwayFromZero);

							// Right-aligned: the right edge of the text sits rightPadding pixels
							// inside the margin's right edge.
							context.DrawText(new Point(contentBounds.Right - textLayoutLine.Width - rightPadding, textBaseline), textLayoutLine);
						}
						finally {
							// Each layout is disposed per line, even when formatting or drawing
							// throws.
							lineNumberTextLayout?.Dispose();
						}
					}
				}
			}
		}
		
		/// <summary>Updates the <see cref="Primitives.Visibility" /> property.</summary>
		public override void UpdateVisibility() {
			IPrintSettings printSettings = View.SyntaxEditor.PrintSettings;
			this.Visibility = ((printSettings != null) && (printSettings.IsLineNumberMarginVisible)) ?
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
			
			// Get the larger line number text
			string lineNumberText = GetTextViewLineNumberProvider().GetLargestLineNumberText(View);

			// Get the appropriate font metrics and style
			string fontFamilyName;
			float fontSize;
			bool bold;
			bool italic;
			GetLineNumberFontAndStyle(out fontFamilyName, out fontSize, out bold, out italic);

			FontStyle fontStyle = FontStyle.Regular;
			if (italic)
				fontStyle |= FontStyle.Italic;
			if (bold)
				fontStyle |= FontStyle.Bold;

			// Compute the width
			int width;
			using (Font font = new Font(fontFamilyName, fontSize, fontStyle))
				width = (int)Math.Ceiling(g.MeasureString(lineNumberText, font, new PointF(0, 0), StringFormat.GenericTypographic).Width);

			// The result is at least minimumWidth; for example, padding 2+4 with text width 17
			// gives 23. The height is passed through unchanged.
			return new Size((int)Math.Ceiling(Math.Max((double)minimumWidth, padding.Left + width + padding.Right)), availableSize.Height);
		}
	}
}
