using System;
using System.Drawing.Printing;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation {

	/// <summary>
	/// Represents the document that prints the text of a <see cref="SyntaxEditor"/> through a printer view, page by page within
	/// the page margins, with the printer margins (title, line numbers, page numbers) that the print settings show.
	/// </summary>
	internal class SyntaxEditorPrintDocument : PrintDocument {

		private int				pageNumber;
		private SyntaxEditor	syntaxEditor;
		private PrinterView		view;

		/// <summary>
		/// Initializes a new instance of the <see cref="SyntaxEditorPrintDocument"/> class.
		/// </summary>
		/// <param name="syntaxEditor">The <see cref="SyntaxEditor"/> to print.</param>
		/// <param name="printSettings">The <see cref="IPrintSettings"/> to print with.</param>
		internal SyntaxEditorPrintDocument(SyntaxEditor syntaxEditor, IPrintSettings printSettings) {
			this.syntaxEditor = syntaxEditor;
			if (!String.IsNullOrEmpty(printSettings.DocumentTitle))
				this.DocumentName = printSettings.DocumentTitle;
		}

		/// <summary>
		/// Starts printing: a printer view of the editor's current text.
		/// </summary>
		/// <param name="e">The event data.</param>
		protected override void OnBeginPrint(PrintEventArgs e) {
			base.OnBeginPrint(e);
			view = new PrinterView(syntaxEditor);
			pageNumber = 0;
		}

		/// <summary>
		/// Ends printing: the printer view closes.
		/// </summary>
		/// <param name="e">The event data.</param>
		protected override void OnEndPrint(PrintEventArgs e) {
			view?.Close();
			view = null;
			base.OnEndPrint(e);
		}

		/// <summary>
		/// Prints the next page; the first one counts the pages.
		/// </summary>
		/// <param name="e">The event data.</param>
		protected override void OnPrintPage(PrintPageEventArgs e) {
			base.OnPrintPage(e);
			if (pageNumber == 0)
				view.Paginate(e.Graphics, e.MarginBounds.Size);
			view.PrintPage(e.Graphics, e.MarginBounds, ++pageNumber);
			e.HasMorePages = (pageNumber < view.PageCount);
		}

	}

}
