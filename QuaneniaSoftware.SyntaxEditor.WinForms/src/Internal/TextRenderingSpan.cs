namespace QuaneniaSoftware.Internal {
	using System;
	using QuaneniaSoftware.Text;
	using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Highlighting;

	/// <summary>
	/// Represents rendering information for a span of text.
	/// </summary>
	internal class TextRenderingSpan {

		private IHighlightingStyle style;
		private TextRange textRange;

		/// <summary>
		/// Initializes an instance of <see cref="TextRenderingSpan"/>.
		/// </summary>
		/// <param name="textRange">The <see cref="TextRange"/> that the rendering information applies to.</param>
		/// <param name="style">The <see cref="IHighlightingStyle"/> that indicates how text should be rendered.</param>
		/// <exception cref="ArgumentNullException"><paramref name="style"/> is <b>null</b>.</exception>
		public TextRenderingSpan(TextRange textRange, IHighlightingStyle style) {
			QuaneniaSoftware.DesignTime.AssemblyScope._Init();
			
			// Style is required since the overlay panes read its properties without a null check.
			if (style == null)
				throw new ArgumentNullException("style");

			this.TextRange = textRange;
			Style = style;
		}

		/// <summary>
		/// Gets a reference to the <see cref="IHighlightingStyle"/> that indicates how text should be rendered.
		/// </summary>
		/// <value>A <see cref="IHighlightingStyle"/>.</value>
		public IHighlightingStyle Style {
			get { return style; }
			private set { style = value; }
		}

		/// <summary>
		/// Gets a reference to the <see cref="TextRange"/> that the rendering information applies to.
		/// </summary>
		/// <value>A <see cref="TextRange"/>.</value>
		public TextRange TextRange {
			get { return textRange; }
			private set { textRange = value; }
		}

		/// <summary>
		/// Increments the text range information by a given amount.
		/// </summary>
		/// <param name="amount">The amount to increment by.</param>
		public void Increment(Int32 amount) {
			TextRange textRange = this.TextRange;
			// Both ends move by the same amount, so the length is kept; a negative amount shifts
			// the range left.
			this.TextRange = new TextRange(textRange.StartOffset + amount, textRange.EndOffset + amount);
		}
	}
}
