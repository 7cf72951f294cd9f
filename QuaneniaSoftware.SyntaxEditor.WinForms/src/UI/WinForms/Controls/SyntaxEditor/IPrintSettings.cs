using System.Drawing.Printing;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Highlighting;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor {

	/// <summary>
	/// Represents the settings with which a <see cref="SyntaxEditor"/> prints its document.
	/// </summary>
	public interface IPrintSettings {

		/// <summary>
		/// Gets or sets whether column guides are printed.
		/// </summary>
		/// <value><c>true</c> if column guides are printed; otherwise, <c>false</c>.</value>
		bool AreColumnGuidesVisible { get; set; }

		/// <summary>
		/// Gets or sets whether indentation guides are printed.
		/// </summary>
		/// <value><c>true</c> if indentation guides are printed; otherwise, <c>false</c>.</value>
		bool AreIndentationGuidesVisible { get; set; }

		/// <summary>
		/// Gets or sets whether squiggle lines are printed.
		/// </summary>
		/// <value><c>true</c> if squiggle lines are printed; otherwise, <c>false</c>.</value>
		bool AreSquiggleLinesVisible { get; set; }

		/// <summary>
		/// Creates the document that prints the text of an editor with these settings.
		/// </summary>
		/// <param name="syntaxEditor">The <see cref="SyntaxEditor"/> to print.</param>
		/// <returns>A <see cref="PrintDocument"/>.</returns>
		PrintDocument CreatePrintDocument(SyntaxEditor syntaxEditor);

		/// <summary>
		/// Gets or sets the title of the printed document, which the document title margin shows.
		/// </summary>
		/// <value>The title of the printed document.</value>
		string DocumentTitle { get; set; }

		/// <summary>
		/// Gets or sets the highlighting style registry used for printing.
		/// </summary>
		/// <value>The <see cref="IHighlightingStyleRegistry"/> used for printing; <see langword="null"/> for the editor's own.</value>
		IHighlightingStyleRegistry HighlightingStyleRegistry { get; set; }

		/// <summary>
		/// Gets or sets whether the document title margin is printed.
		/// </summary>
		/// <value><c>true</c> if the document title margin is printed; otherwise, <c>false</c>.</value>
		bool IsDocumentTitleMarginVisible { get; set; }

		/// <summary>
		/// Gets or sets whether the line number margin is printed.
		/// </summary>
		/// <value><c>true</c> if the line number margin is printed; otherwise, <c>false</c>.</value>
		bool IsLineNumberMarginVisible { get; set; }

		/// <summary>
		/// Gets or sets whether the page number margin is printed.
		/// </summary>
		/// <value><c>true</c> if the page number margin is printed; otherwise, <c>false</c>.</value>
		bool IsPageNumberMarginVisible { get; set; }

		/// <summary>
		/// Gets or sets whether the word wrap glyph margin is printed.
		/// </summary>
		/// <value><c>true</c> if the word wrap glyph margin is printed; otherwise, <c>false</c>.</value>
		bool IsWordWrapGlyphMarginVisible { get; set; }

	}

}
