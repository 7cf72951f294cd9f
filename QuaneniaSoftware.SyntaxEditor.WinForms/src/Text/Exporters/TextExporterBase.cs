namespace QuaneniaSoftware.Text.Exporters {
	using System.Collections.Generic;
	using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Highlighting;

	/// <summary>
	/// Provides the base of an <see cref="ITextExporter"/>: the highlighting style registry that styles the exported text
	/// and the line terminator it is written with.
	/// </summary>
	public abstract class TextExporterBase : ITextExporter {

		/// <inheritdoc/>
		public abstract string DataFormat { get; }

		/// <inheritdoc/>
		public abstract string Export(ITextSnapshot snapshot, ICollection<TextRange> ranges);

		/// <summary>
		/// Gets or sets the registry of the highlighting styles with which the text is exported.
		/// </summary>
		/// <value>The <see cref="IHighlightingStyleRegistry"/>; <see langword="null"/> for the ambient registry.</value>
		public IHighlightingStyleRegistry HighlightingStyleRegistry { get; set; }

		/// <summary>
		/// Gets or sets the line terminator with which the text is written.
		/// </summary>
		/// <value>The <see cref="Text.LineTerminator"/>. The default is <see cref="LineTerminator.Newline"/>.</value>
		public LineTerminator LineTerminator { get; set; }

	}

}
