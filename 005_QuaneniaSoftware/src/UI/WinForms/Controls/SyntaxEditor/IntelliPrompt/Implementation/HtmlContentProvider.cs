using System.Text;
using QuaneniaSoftware.UI.WinForms.Controls.MarkupLabel;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IntelliPrompt.Implementation {

	/// <summary>
	/// Provides content from a snippet of HTML, shown in a <see cref="MarkupLabel"/>: bold, italic and underline tags,
	/// spans with color styles, and line breaks.
	/// </summary>
	public class HtmlContentProvider : IContentProvider {

		/// <summary>
		/// Initializes a new instance of the <see cref="HtmlContentProvider"/> class.
		/// </summary>
		/// <param name="htmlSnippet">The snippet of HTML.</param>
		public HtmlContentProvider(string htmlSnippet) {
			this.HtmlSnippet = htmlSnippet;
		}

		/// <summary>
		/// Gets or sets the snippet of HTML.
		/// </summary>
		public string HtmlSnippet { get; set; }

		/// <summary>
		/// Returns the content: a <see cref="MarkupLabel"/> that shows the snippet.
		/// </summary>
		/// <returns>The content.</returns>
		public virtual object GetContent() {
			return new MarkupLabel.MarkupLabel() { Text = this.HtmlSnippet };
		}

		/// <summary>
		/// Returns the text with the characters that HTML reserves escaped.
		/// </summary>
		/// <param name="text">The text.</param>
		/// <param name="preserveWhitespace">Whether spaces become non-breaking and line ends become line breaks, so that they show as in the text.</param>
		/// <returns>The escaped text.</returns>
		public static string GetEscapedText(string text, bool preserveWhitespace) {
			if (string.IsNullOrEmpty(text))
				return string.Empty;

			var builder = new StringBuilder(text.Length);
			foreach (var ch in text) {
				switch (ch) {
					case '&':
						builder.Append("&amp;");
						break;
					case '<':
						builder.Append("&lt;");
						break;
					case '>':
						builder.Append("&gt;");
						break;
					case '"':
						builder.Append("&quot;");
						break;
					case ' ':
						builder.Append(preserveWhitespace ? "&#160;" : " ");
						break;
					case '\r':
						if (!preserveWhitespace)
							builder.Append(ch);
						break;
					case '\n':
						builder.Append(preserveWhitespace ? "<br/>" : "\n");
						break;
					default:
						builder.Append(ch);
						break;
				}
			}
			return builder.ToString();
		}

	}

}
