using System;
using System.Drawing.Printing;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Highlighting;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation {

	/// <summary>
	/// Represents the settings with which a <see cref="SyntaxEditor"/> prints its document.
	/// </summary>
	public class PrintSettings : IPrintSettings {

		private bool isDocumentTitleMarginVisible = true;
		private bool isLineNumberMarginVisible = true;
		private bool isPageNumberMarginVisible = true;
		private bool isWordWrapGlyphMarginVisible = true;

		/// <inheritdoc/>
		public bool AreColumnGuidesVisible { get; set; }

		/// <inheritdoc/>
		public bool AreIndentationGuidesVisible { get; set; }

		/// <inheritdoc/>
		public bool AreSquiggleLinesVisible { get; set; }

		/// <summary>
		/// Creates the document that prints the text of an editor with these settings.
		/// </summary>
		/// <param name="syntaxEditor">The <see cref="SyntaxEditor"/> to print.</param>
		/// <returns>A <see cref="PrintDocument"/> named after the <see cref="DocumentTitle"/>.</returns>
		public virtual PrintDocument CreatePrintDocument(SyntaxEditor syntaxEditor) {
			if (syntaxEditor == null)
				throw new ArgumentNullException("syntaxEditor");

			return new SyntaxEditorPrintDocument(syntaxEditor, this);
		}

		/// <inheritdoc/>
		public string DocumentTitle { get; set; }

		/// <inheritdoc/>
		public IHighlightingStyleRegistry HighlightingStyleRegistry { get; set; }

		/// <summary>
		/// Gets or sets whether the document title margin is printed.
		/// </summary>
		/// <value><c>true</c> if the document title margin is printed; otherwise, <c>false</c>. The default is <c>true</c>.</value>
		public bool IsDocumentTitleMarginVisible {
			get { return isDocumentTitleMarginVisible; }
			set { isDocumentTitleMarginVisible = value; }
		}

		/// <summary>
		/// Gets or sets whether the line number margin is printed.
		/// </summary>
		/// <value><c>true</c> if the line number margin is printed; otherwise, <c>false</c>. The default is <c>true</c>.</value>
		public bool IsLineNumberMarginVisible {
			get { return isLineNumberMarginVisible; }
			set { isLineNumberMarginVisible = value; }
		}

		/// <summary>
		/// Gets or sets whether the page number margin is printed.
		/// </summary>
		/// <value><c>true</c> if the page number margin is printed; otherwise, <c>false</c>. The default is <c>true</c>.</value>
		public bool IsPageNumberMarginVisible {
			get { return isPageNumberMarginVisible; }
			set { isPageNumberMarginVisible = value; }
		}

		/// <summary>
		/// Gets or sets whether the word wrap glyph margin is printed.
		/// </summary>
		/// <value><c>true</c> if the word wrap glyph margin is printed; otherwise, <c>false</c>. The default is <c>true</c>.</value>
		public bool IsWordWrapGlyphMarginVisible {
			get { return isWordWrapGlyphMarginVisible; }
			set { isWordWrapGlyphMarginVisible = value; }
		}

	}

}
