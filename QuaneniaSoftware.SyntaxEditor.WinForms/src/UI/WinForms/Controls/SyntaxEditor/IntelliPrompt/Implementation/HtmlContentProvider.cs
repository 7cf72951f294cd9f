using System.Linq;
using System.Text;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Tagging;
using QuaneniaSoftware.Text.Tagging.Implementation;
using QuaneniaSoftware.UI.WinForms.Controls.MarkupLabel;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Highlighting;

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
		/// Returns a provider whose content is the text of a range, without its first and last characters, in the colors,
		/// bold and italics of the styles of its classified text.
		/// </summary>
		/// <param name="registry">The registry of the highlighting styles.</param>
		/// <param name="snapshotRange">The range of text.</param>
		/// <param name="startChars">The number of characters left out at the start of the range.</param>
		/// <param name="endChars">The number of characters left out at the end of the range.</param>
		/// <returns>The provider.</returns>
		public static HtmlContentProvider Create(IHighlightingStyleRegistry registry, TextSnapshotRange snapshotRange, int startChars, int endChars) {
			var startOffset = System.Math.Min(snapshotRange.EndOffset, snapshotRange.StartOffset + System.Math.Max(0, startChars));
			var range = new TextSnapshotRange(snapshotRange.Snapshot, startOffset, System.Math.Max(startOffset, snapshotRange.EndOffset - System.Math.Max(0, endChars)));
			var builder = new StringBuilder();
			var offset = range.StartOffset;
			var document = range.Snapshot.Document as ICodeDocument;
			if ((registry != null) && (document != null)) {
				using (var aggregator = new TagAggregator<IClassificationTag>(document)) {
					foreach (var tagRange in aggregator.GetTags(new[] { range }).OrderBy(item => item.SnapshotRange.StartOffset)) {
						var tagTextRange = TextRange.Intersect(tagRange.SnapshotRange.TranslateTo(range.Snapshot, TextRangeTrackingModes.Default).TextRange, range.TextRange);
						var style = (tagRange.Tag?.ClassificationType != null) ? registry[tagRange.Tag.ClassificationType] : null;
						if ((style == null) || tagTextRange.IsDeleted || tagTextRange.IsZeroLength || (tagTextRange.StartOffset < offset))
							continue;

						builder.Append(GetEscapedText(range.Snapshot.GetSubstring(new TextRange(offset, tagTextRange.StartOffset)), true));
						builder.Append("<span style=\"");
						if (style.Foreground.HasValue)
							builder.AppendFormat("color:#{0:X2}{1:X2}{2:X2};", style.Foreground.Value.R, style.Foreground.Value.G, style.Foreground.Value.B);
						if (style.Bold == true)
							builder.Append("font-weight:bold;");
						if (style.Italic == true)
							builder.Append("font-style:italic;");
						builder.Append("\">").Append(GetEscapedText(range.Snapshot.GetSubstring(tagTextRange), true)).Append("</span>");
						offset = tagTextRange.EndOffset;
					}
				}
			}
			builder.Append(GetEscapedText(range.Snapshot.GetSubstring(new TextRange(offset, range.EndOffset)), true));
			return new HtmlContentProvider(builder.ToString());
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
