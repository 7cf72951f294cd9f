namespace QuaneniaSoftware.Text.Exporters {
	using QuaneniaSoftware.Internal;
	using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Highlighting;

	/// <summary>
	/// Creates the text exporters, each styling the text with the same highlighting style registry.
	/// </summary>
	public class TextExporterFactory {

		private IHighlightingStyleRegistry highlightingStyleRegistry;

		/// <summary>
		/// Initializes a new instance of the <see cref="TextExporterFactory"/> class.
		/// </summary>
		/// <param name="highlightingStyleRegistry">The <see cref="IHighlightingStyleRegistry"/>; <see langword="null"/> for the ambient registry.</param>
		public TextExporterFactory(IHighlightingStyleRegistry highlightingStyleRegistry) {
			this.highlightingStyleRegistry = highlightingStyleRegistry;
		}

		/// <summary>
		/// Creates an exporter that writes an HTML page whose styles are CSS classes.
		/// </summary>
		/// <returns>An <see cref="IHtmlTextExporter"/>.</returns>
		public IHtmlTextExporter CreateHtmlClassBased() {
			return new CssClassHtmlTextExporter { HighlightingStyleRegistry = highlightingStyleRegistry };
		}

		/// <summary>
		/// Creates an exporter that writes HTML in the clipboard's HTML format.
		/// </summary>
		/// <returns>An <see cref="IHtmlTextExporter"/>.</returns>
		public IHtmlTextExporter CreateHtmlClipboard() {
			return new ClipboardHtmlTextExporter { HighlightingStyleRegistry = highlightingStyleRegistry };
		}

		/// <summary>
		/// Creates an exporter that writes an HTML page whose styles are inline.
		/// </summary>
		/// <returns>An <see cref="IHtmlTextExporter"/>.</returns>
		public IHtmlTextExporter CreateHtmlInline() {
			return new InlineCssHtmlTextExporter { HighlightingStyleRegistry = highlightingStyleRegistry };
		}

		/// <summary>
		/// Creates an exporter that writes an HTML fragment whose styles are inline.
		/// </summary>
		/// <returns>An <see cref="IHtmlTextExporter"/>.</returns>
		public IHtmlTextExporter CreateHtmlInlineFragment() {
			return new InlineCssHtmlFragmentTextExporter { HighlightingStyleRegistry = highlightingStyleRegistry };
		}

		/// <summary>
		/// Creates an exporter that writes RTF.
		/// </summary>
		/// <returns>An <see cref="IRtfTextExporter"/>.</returns>
		public IRtfTextExporter CreateRtf() {
			return new RtfTextExporter { HighlightingStyleRegistry = highlightingStyleRegistry };
		}

	}

}
