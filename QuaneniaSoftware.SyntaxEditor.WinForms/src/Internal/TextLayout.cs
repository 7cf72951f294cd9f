namespace QuaneniaSoftware.Internal {
	using System;
	using System.Collections.Generic;
	using QuaneniaSoftware.Text;
	using QuaneniaSoftware.Text.Tagging;
	using QuaneniaSoftware.UI.WinForms.Controls.Rendering;
	using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Highlighting;

	/// <summary>
	/// Implements a layout for text.
	/// </summary>
	internal class TextLayout : ITextLayout, IDisposable {
		
		private List<TextRenderingSpan> renderingSpans;
		private TextLayoutProcessor textLayoutProcessor;

		/// <summary>
		/// A value of -1 marks an entry not yet computed.
		/// </summary>
		private Int32[] trimmedWordWrapBreakOffsets; // A cache of the first non-whitespace character index for each layout line
		/// <summary>
		/// The spacer tags may be null; they are kept only so callers can read them back.
		/// </summary>
		private IList<TagSnapshotRange<IIntraLineSpacerTag>> intraLineSpacerTags;
		private ITextLayout textLayout;

		/// <summary>
		/// Initializes an instance of <see cref="TextLayout"/>.
		/// </summary>
		/// <param name="layoutProcessor">The <see cref="TextLayoutProcessor"/> that coordinates layout work.</param>
		/// <param name="textLayout">The internal <see cref="ITextLayout"/> that is actually producing layout line information.</param>
		/// <param name="intraLineSpacerTags">The list of <see cref="IIntraLineSpacerTag"/> intraline spacer elements to use.</param>
		public TextLayout(TextLayoutProcessor layoutProcessor, ITextLayout textLayout, IList<TagSnapshotRange<IIntraLineSpacerTag>> intraLineSpacerTags) {
			// The assembly scope is initialized before the argument checks, so it runs even when
			// the constructor throws.
			QuaneniaSoftware.DesignTime.AssemblyScope._Init();
			
			if (layoutProcessor == null)
				throw new ArgumentNullException("layoutProcessor");

			if (textLayout == null)
				throw new ArgumentNullException("textLayout");

			textLayoutProcessor = layoutProcessor;
			this.textLayout = textLayout;
			this.intraLineSpacerTags = intraLineSpacerTags;
		}

		/// <summary>
		/// Adds a span of rendering information. This is
		/// an accumulating property with new entries appended to existing values.
		/// </summary>
		/// <param name="textRange">A <see cref="TextRange"/> containing the range of text to be affected.</param>
		/// <param name="style">An <see cref="IHighlightingStyle"/> to apply.</param>
		public void AddRenderingSpan(TextRange textRange, IHighlightingStyle style) {
			TextRenderingSpan renderingSpan = new TextRenderingSpan(textRange, style);
			// The span list is created on first use, so RenderingSpans stays null until a span is
			// added.
			if (renderingSpans == null)
				renderingSpans = new List<TextRenderingSpan>();
			renderingSpans.Add(renderingSpan);
		}

		/// <summary>
		/// Gets a list of rendering spans.
		/// </summary>
		/// <value>A <see cref="IList{TextRenderingSpan}"/> collection.</value>
		public IList<TextRenderingSpan> RenderingSpans {
			get { return renderingSpans; }
		}

		/// <summary>
		/// Called to dispose the object.
		/// </summary>
		public void Dispose() {
			((IDisposable)textLayout).Dispose();
		}

		/// <summary>
		/// Returns the character index of the first non-whitespace character in a layout line,
		/// or the end of the line's content if the line holds only whitespace.
		/// </summary>
		public Int32 GetTrimmedWordWrapBreakOffset(Lazy<ITextBufferReader> bufferReader, ref ITextBufferReader textBufferReader, Int32 layoutLineIndex) {
			// The cache is sized from the line count on first call and is never resized, so it
			// assumes the lines stay fixed afterwards.
			if (this.trimmedWordWrapBreakOffsets == null) {
				// Populate the cache with -1s, which are reset to valid values as needed
				this.trimmedWordWrapBreakOffsets = new Int32[this.Lines.Count];
				// Every entry starts at -1 so it can be told apart from a computed offset, which
				// is never negative.
				for (Int32 index = this.trimmedWordWrapBreakOffsets.Length - 1; index >= 0; index--)
					this.trimmedWordWrapBreakOffsets[index] = -1;
			}

			// The index is checked against the cache, which equals the line count at the time it
			// was built.
			if ((layoutLineIndex < 0) || (layoutLineIndex >= this.trimmedWordWrapBreakOffsets.Length))
				throw new ArgumentOutOfRangeException("layoutLineIndex");

			// If the trimmed offset isn't cached...
			if (this.trimmedWordWrapBreakOffsets[layoutLineIndex] == -1) {
				// Get layout line info
				ITextLayoutLine layoutLine = this.Lines[layoutLineIndex];
				Int32 startLayoutOffset = layoutLine.StartCharacterIndex;
				// A hard line break is left out of the scan; Max(0, ...) keeps an empty line from
				// giving a negative length.
				Int32 layoutLineEndOffset = startLayoutOffset + Math.Max(0, layoutLine.CharacterCount - (layoutLine.HasHardLineBreak ? 1 : 0));

				QuaneniaSoftware.UI.WinForms.Controls.Rendering.ITextProvider textProvider = this.TextProvider;
				// Layout indexes are converted to buffer offsets before reading, since spacers can
				// make them differ.
				Int32 startOffset = textProvider.Translate(startLayoutOffset, TextProviderTranslateModes.PreferPreceding);
				Int32 endOffset = textProvider.Translate(layoutLineEndOffset, TextProviderTranslateModes.PreferPreceding);

				// The shared reader is created only on first need and handed back through the ref
				// so later lines reuse it.
				if (textBufferReader == null)
					textBufferReader = bufferReader.Value;
				textBufferReader.Offset = startOffset;
				// The scan stops at the end of the buffer or of the line content.
				while (!textBufferReader.IsAtEnd && (textBufferReader.Offset < endOffset)) {
					switch (textBufferReader.Read()) {
						case '\t':
						case ' ':
							// Only tabs and spaces count as leading whitespace here; other
							// whitespace ends the scan.
							continue;
					}

					// Found the first offset after leading whitespace
					endOffset = textBufferReader.Offset - 1;
					// The buffer offset is translated back to a layout index before it is stored.
					this.trimmedWordWrapBreakOffsets[layoutLineIndex] = textProvider.Translate(endOffset, default(TextProviderTranslateModes));
					break;
				}

				// A line of only whitespace, or an empty one, caches the end of its content.
				if (this.trimmedWordWrapBreakOffsets[layoutLineIndex] == -1)
					this.trimmedWordWrapBreakOffsets[layoutLineIndex] = layoutLineEndOffset;
			}

			return this.trimmedWordWrapBreakOffsets[layoutLineIndex];
		}

		/// <summary>
		/// Gets the list of intraline spacer tags used by the layout.
		/// </summary>
		public IList<TagSnapshotRange<IIntraLineSpacerTag>> IntraLineSpacerTags {
			get { return this.intraLineSpacerTags; }
		}

		/// <summary>
		/// Gets a reference to a collection of lines that make up the layout.
		/// </summary>
		public IList<ITextLayoutLine> Lines {
			get { return this.textLayout.Lines; }
		}

		/// <summary>
		/// If there are pending formatting operations, forces them to run.
		/// </summary>
		/// <param name="formatToken">An <see cref="IDisposable"/> that acts as a formatting token.</param>
		public void RunTextFormatter(IDisposable formatToken) {
			this.textLayout.RunTextFormatter(formatToken);
		}

		/// <summary>
		/// Sets the snapshot associated with the layout.
		/// </summary>
		/// <param name="snapshot">The <see cref="ITextSnapshot"/> associated with the layout.</param>
		public void SetSnapshot(ITextSnapshot snapshot) {
			this.textLayoutProcessor.SetSnapshot(snapshot);
		}

		/// <summary>
		/// Sets the font family for a range of text.
		/// </summary>
		/// <param name="offset">The zero-based character offset within the text content of the layout.</param>
		/// <param name="length">The number of characters to be affected.</param>
		/// <param name="value">The name of the font family being applied.</param>
		public void SetFontFamily(Int32 offset, Int32 length, String value) {
			this.textLayout.SetFontFamily(offset, length, value);
		}

		/// <summary>
		/// Sets the point size of a range of text.
		/// </summary>
		/// <param name="offset">The zero-based character offset within the text content of the layout.</param>
		/// <param name="length">The number of characters to be affected.</param>
		/// <param name="value">The point size being applied.</param>
		public void SetFontSize(Int32 offset, Int32 length, Single value) {
			this.textLayout.SetFontSize(offset, length, value);
		}

		/// <summary>
		/// Sets the style of a range of text.
		/// </summary>
		/// <param name="offset">The zero-based character offset within the text content of the layout.</param>
		/// <param name="length">The number of characters to be affected.</param>
		/// <param name="value">The style being applied.</param>
		public void SetFontStyle(Int32 offset, Int32 length, FontStyles value) {
			this.textLayout.SetFontStyle(offset, length, value);
		}

		/// <summary>
		/// Sets the weight of a range of text.
		/// </summary>
		/// <param name="offset">The zero-based character offset within the text content of the layout.</param>
		/// <param name="length">The number of characters to be affected.</param>
		/// <param name="value">The weight being applied.</param>
		public void SetFontWeight(Int32 offset, Int32 length, FontWeights value) {
			this.textLayout.SetFontWeight(offset, length, value);
		}

		/// <summary>
		/// Sets the foreground color of a range of text.
		/// </summary>
		/// <param name="offset">The zero-based character offset within the text content of the layout.</param>
		/// <param name="length">The number of characters to be affected.</param>
		/// <param name="value">The color of the foreground being applied.</param>
		public void SetForeground(Int32 offset, Int32 length, System.Drawing.Color? value) {
			this.textLayout.SetForeground(offset, length, value);
		}

		/// <summary>
		/// Sets whether strikethrough is used in a range of text.
		/// </summary>
		/// <param name="offset">The zero-based character offset within the text content of the layout.</param>
		/// <param name="length">The number of characters to be affected.</param>
		/// <param name="value">Whether strikethrough is to be used.</param>
		public void SetStrikethrough(Int32 offset, Int32 length, Boolean value) {
			this.textLayout.SetStrikethrough(offset, length, value);
		}

		/// <summary>
		/// Sets whether strikethrough is used in a range of text.
		/// </summary>
		/// <param name="offset">The zero-based character offset within the text content of the layout.</param>
		/// <param name="length">The number of characters to be affected.</param>
		/// <param name="kind">The kind of line formatting to be applied.</param>
		/// <param name="color">The <see cref="System.Drawing.Color"/> to draw the line.</param>
		/// <param name="weight">The line thickness to be used.</param>
		public void SetStrikethrough(Int32 offset, Int32 length, LineKind kind, System.Drawing.Color? color, TextLineWeight weight = default(TextLineWeight)) {
			this.textLayout.SetStrikethrough(offset, length, kind, color, weight);
		}

		/// <summary>
		/// Sets whether underline is used in a range of text.
		/// </summary>
		/// <param name="offset">The zero-based character offset within the text content of the layout.</param>
		/// <param name="length">The number of characters to be affected.</param>
		/// <param name="value">Whether underline is to be used.</param>
		public void SetUnderline(Int32 offset, Int32 length, Boolean value) {
			this.textLayout.SetUnderline(offset, length, value);
		}

		/// <summary>
		/// Sets whether underline is used in a range of text.
		/// </summary>
		/// <param name="offset">The zero-based character offset within the text content of the layout.</param>
		/// <param name="length">The number of characters to be affected.</param>
		/// <param name="kind">The kind of line formatting to be applied.</param>
		/// <param name="color">The <see cref="System.Drawing.Color"/> to draw the line.</param>
		/// <param name="weight">The line thickness to be used.</param>
		public void SetUnderline(Int32 offset, Int32 length, LineKind kind, System.Drawing.Color? color, TextLineWeight weight = default(TextLineWeight)) {
			this.textLayout.SetUnderline(offset, length, kind, color, weight);
		}

		/// <summary>
		/// Gets the spacers of the layout.
		/// </summary>
		public IList<ITextSpacer> Spacers {
			get { return this.textLayout.Spacers; }
		}

		/// <summary>
		/// Gets the width of a space character.
		/// </summary>
		/// <value>A <see cref="Int32"/> indicating the width of a space.</value>
		public Int32 SpaceWidth {
			get { return textLayout.SpaceWidth; }
		}

		/// <summary>
		/// Gets or sets a value indicating the number of spaces to render for a tab character.
		/// </summary>
		/// <value>The tab size.</value>
		public Int32 TabSize {
			get { return this.textLayout.TabSize; }
			set { this.textLayout.TabSize = value; }
		}

		/// <summary>
		/// Gets a reference to the <see cref="ITextProvider"/> that provides layout text.
		/// </summary>
		/// <value>The <see cref="ITextProvider"/> that provides layout text</value>
		public QuaneniaSoftware.UI.WinForms.Controls.Rendering.ITextProvider TextProvider {
			get { return this.textLayout.TextProvider; }
		}

		/// <summary>
		/// Shifts the layout processor and all rendering spans by a given amount.
		/// </summary>
		/// <param name="amount">The amount to increment by.</param>
		public void IncrementOffsets(Int32 amount) {
			// The processor and the rendering spans must shift together or highlights drift from
			// their text.
			this.textLayoutProcessor.IncrementOffsets(amount);
			// Nothing needs shifting when no span was ever added.
			if (renderingSpans != null) {
				foreach (TextRenderingSpan span in renderingSpans)
					span.Increment(amount);
			}
		}

		/// <summary>
		/// Gets or sets a value indicating how text is wrapped in the layout.
		/// </summary>
		public TextLayoutWrapping TextWrapping {
			get { return this.textLayout.TextWrapping; }
			set { this.textLayout.TextWrapping = value; }
		}

		/// <summary>
		/// Gets a <see cref="IList{TextRange}"/> containing text ranges that represent the visible area.
		/// </summary>
		/// <value>A <see cref="IList{TextRange}"/>.</value>
		public IList<TextRange> VisibleTextRanges {
			// Ranges are fetched from the processor on every read.
			get { return this.textLayoutProcessor.GetVisibleTextRanges(); }
		}
	}
}
