/*
 * Pairs a text range with a required highlighting style. The style is fixed after construction,
 * while Shift moves both ends of the range by the same signed amount; for example, 10–15 shifted
 * by -4 becomes 6–11.
 */
using System;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Highlighting;

namespace QuaneniaSoftware.Internal {

	/// <summary>Represents a highlighting style associated to a text range.</summary>
	internal class HighlightingSpan {
		private IHighlightingStyle _highlightingStyle;
		private TextRange _textRange;

		public HighlightingSpan(TextRange textRange, IHighlightingStyle highlightingStyle) {
			if (highlightingStyle == null)
				throw new ArgumentNullException(EncodedStrings.Get(218410));

			this.TextRange = textRange;
			this.HighlightingStyle = highlightingStyle;
		}

		public IHighlightingStyle HighlightingStyle {
			get {
				return _highlightingStyle;
			}
			private set {
				_highlightingStyle = value;
			}
		}

		public TextRange TextRange {
			get {
				return _textRange;
			}
			private set {
				_textRange = value;
			}
		}

		public void Shift(int length) {
			TextRange textRange = this.TextRange;
			this.TextRange = new TextRange(textRange.StartOffset + length, textRange.EndOffset + length);
		}
	}
}
