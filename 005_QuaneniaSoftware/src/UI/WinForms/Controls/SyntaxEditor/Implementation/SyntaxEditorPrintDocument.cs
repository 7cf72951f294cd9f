using System;
using System.Drawing;
using System.Drawing.Printing;
using QuaneniaSoftware.Text;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation {

	/// <summary>
	/// Represents the document that prints the text of a <see cref="SyntaxEditor"/>, page by page within the page margins.
	/// </summary>
	internal class SyntaxEditorPrintDocument : PrintDocument {

		private int				lineIndex;
		private IPrintSettings	printSettings;
		private ITextSnapshot	snapshot;
		private SyntaxEditor	syntaxEditor;

		/// <summary>
		/// Initializes a new instance of the <see cref="SyntaxEditorPrintDocument"/> class.
		/// </summary>
		/// <param name="syntaxEditor">The <see cref="SyntaxEditor"/> to print.</param>
		/// <param name="printSettings">The <see cref="IPrintSettings"/> to print with.</param>
		internal SyntaxEditorPrintDocument(SyntaxEditor syntaxEditor, IPrintSettings printSettings) {
			this.syntaxEditor = syntaxEditor;
			this.printSettings = printSettings;
			if (!String.IsNullOrEmpty(printSettings.DocumentTitle))
				this.DocumentName = printSettings.DocumentTitle;
		}

		/// <summary>
		/// Takes the text to print: the editor's text as it is when printing begins.
		/// </summary>
		/// <param name="e">A <see cref="PrintEventArgs"/> that contains the event data.</param>
		protected override void OnBeginPrint(PrintEventArgs e) {
			base.OnBeginPrint(e);
			snapshot = syntaxEditor.Document.CurrentSnapshot;
			lineIndex = 0;
		}

		/// <summary>
		/// Prints the lines that fit on the page, below the page margins.
		/// </summary>
		/// <param name="e">A <see cref="PrintPageEventArgs"/> that contains the event data.</param>
		protected override void OnPrintPage(PrintPageEventArgs e) {
			base.OnPrintPage(e);
			Rectangle bounds = e.MarginBounds;
			using (Font font = new Font(syntaxEditor.Font.FontFamily, syntaxEditor.Font.SizeInPoints)) {
				float lineHeight = font.GetHeight(e.Graphics);
				float y = bounds.Top;
				while ((lineIndex < snapshot.Lines.Count) && (y + lineHeight <= bounds.Bottom)) {
					string text = snapshot.Lines[lineIndex].Text.Replace("\t", new string(' ', syntaxEditor.Document.TabSize));
					if (printSettings.IsLineNumberMarginVisible)
						text = String.Format(System.Globalization.CultureInfo.InvariantCulture, "{0,5}  {1}", lineIndex + 1, text);
					e.Graphics.DrawString(text, font, Brushes.Black, new RectangleF(bounds.Left, y, bounds.Width, lineHeight));
					y += lineHeight;
					lineIndex++;
				}
			}
			e.HasMorePages = (lineIndex < snapshot.Lines.Count);
		}

	}

}
