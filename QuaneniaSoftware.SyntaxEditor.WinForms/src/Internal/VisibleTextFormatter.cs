using System;
using System.Collections.Generic;
using System.Drawing;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Tagging;
using QuaneniaSoftware.UI.WinForms.Controls.Rendering;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Highlighting;

namespace QuaneniaSoftware.Internal
{
	/// <summary>
	/// Formats the visible text of a range of a snapshot: it gives the layout of a <see cref="VirtualTextSource"/> the
	/// highlighting styles of its ranges and lays it out in lines, which the view lines of the range share.
	/// </summary>
	internal class VisibleTextFormatter
	{
		private readonly List<TextDecoration> decorations = new List<TextDecoration>();
		private readonly List<HighlightedRange> highlightedRanges = new List<HighlightedRange>();
		private readonly List<TagSnapshotRange<IIntraLineSpacerTag>> intraLineSpacerTags;
		private readonly ITextLayout textLayout;
		private readonly VirtualTextSource textSource;

		/// <summary>
		/// Initializes a new instance of the <see cref="VisibleTextFormatter"/> class.
		/// </summary>
		/// <param name="textSource">The text to format.</param>
		/// <param name="textLayout">The layout of the text.</param>
		/// <param name="intraLineSpacerTags">The intra-line spacers of the range, or <c>null</c>.</param>
		public VisibleTextFormatter(VirtualTextSource textSource, ITextLayout textLayout, List<TagSnapshotRange<IIntraLineSpacerTag>> intraLineSpacerTags)
		{
			this.textSource = textSource ?? throw new ArgumentNullException(nameof(textSource));
			this.textLayout = textLayout ?? throw new ArgumentNullException(nameof(textLayout));
			this.intraLineSpacerTags = intraLineSpacerTags;
		}

		/// <summary>
		/// Gets the lines of the formatted text.
		/// </summary>
		public IList<ITextLayoutLine> Lines => textLayout.Lines;

		/// <summary>
		/// Gets the width of a space.
		/// </summary>
		public int SpaceWidth => textLayout.SpaceWidth;

		/// <summary>
		/// Gets the spacers in the text.
		/// </summary>
		public IList<ITextSpacer> Spacers => textSource.Spacers;

		/// <summary>
		/// Gets or sets the number of spaces between tab stops.
		/// </summary>
		public int TabSize
		{
			get => textLayout.TabSize;
			set => textLayout.TabSize = value;
		}

		/// <summary>
		/// Gets the text that is formatted.
		/// </summary>
		public ITextProvider TextProvider => textSource;

		/// <summary>
		/// Gets or sets how lines wider than the text area are broken.
		/// </summary>
		public TextLayoutWrapping TextWrapping
		{
			get => textLayout.TextWrapping;
			set => textLayout.TextWrapping = value;
		}

		/// <summary>
		/// Gets or sets the number of spaces that the lines of a broken line after the first are indented by.
		/// </summary>
		public int WrappedLineIndentAmount
		{
			get => textLayout.WrappedLineIndentAmount;
			set => textLayout.WrappedLineIndentAmount = value;
		}

		/// <summary>
		/// Returns the index, from the start of the text, of the first character of a line that is not white space; the line's
		/// end when there is none.
		/// </summary>
		/// <param name="readerLazy">Creates a reader of the snapshot when one is needed.</param>
		/// <param name="textBufferReader">The reader, created from <paramref name="readerLazy"/> when first needed.</param>
		/// <param name="wrapIndex">The index of the line.</param>
		/// <returns>The character index.</returns>
		public int GetFirstNonWhitespaceCharacterIndex(Lazy<ITextBufferReader> readerLazy, ref ITextBufferReader textBufferReader, int wrapIndex)
		{
			ITextLayoutLine line = Lines[wrapIndex];
			int end = line.StartCharacterIndex + line.CharacterCount - (line.HasHardLineBreak ? 1 : 0);
			string text = textSource.GetSubstring(line.StartCharacterIndex, end - line.StartCharacterIndex);
			for (int index = 0; index < text.Length; index++)
			{
				if (!char.IsWhiteSpace(text[index]))
					return line.StartCharacterIndex + index;
			}
			return end;
		}

		/// <summary>
		/// Returns the underlines and strikethroughs of the text.
		/// </summary>
		/// <returns>The decorations.</returns>
		public IList<TextDecoration> GetDecorations() => decorations;

		/// <summary>
		/// Returns the ranges whose background or border a highlighting style draws.
		/// </summary>
		/// <returns>The ranges.</returns>
		public IList<HighlightedRange> GetHighlightedRanges() => highlightedRanges;

		/// <summary>
		/// Returns the intra-line spacers of the range.
		/// </summary>
		/// <returns>The spacers, or <c>null</c> if there are none.</returns>
		public IList<TagSnapshotRange<IIntraLineSpacerTag>> GetIntraLineSpacerTags() => intraLineSpacerTags;

		/// <summary>
		/// Returns the snapshot ranges whose text is visible.
		/// </summary>
		/// <returns>The visible ranges, in order.</returns>
		public IList<TextRange> GetVisibleRanges() => textSource.GetVisibleRanges();

		/// <summary>
		/// Lays the formatted text out in lines.
		/// </summary>
		/// <param name="textBatch">The text batch that is open, in whose renderer the text is shaped.</param>
		public void RunTextFormatter(IDisposable textBatch)
		{
			textLayout.Update();
		}

		/// <summary>
		/// Sets the background and border of a range of the snapshot to a highlighting style's.
		/// </summary>
		/// <param name="textRange">The snapshot range.</param>
		/// <param name="style">The highlighting style.</param>
		/// <param name="opacity">The opacity of the background, or <c>null</c> for the style's own.</param>
		public void SetBackground(TextRange textRange, IHighlightingStyle style, double? opacity)
		{
			highlightedRanges.Add(new HighlightedRange(textRange, style, opacity));
		}

		/// <summary>
		/// Sets the font family of a range of characters.
		/// </summary>
		public void SetFontFamily(int characterIndex, int characterCount, string fontFamilyName) => textLayout.SetFontFamily(characterIndex, characterCount, fontFamilyName);

		/// <summary>
		/// Sets the font size of a range of characters.
		/// </summary>
		public void SetFontSize(int characterIndex, int characterCount, float fontSize) => textLayout.SetFontSize(characterIndex, characterCount, fontSize);

		/// <summary>
		/// Sets the font style of a range of characters.
		/// </summary>
		public void SetFontStyle(int characterIndex, int characterCount, FontStyles fontStyle) => textLayout.SetFontStyle(characterIndex, characterCount, fontStyle == FontStyles.Italic);

		/// <summary>
		/// Sets the font weight of a range of characters.
		/// </summary>
		public void SetFontWeight(int characterIndex, int characterCount, FontWeights fontWeight) => textLayout.SetFontWeight(characterIndex, characterCount, fontWeight == FontWeights.Bold);

		/// <summary>
		/// Sets the colour of a range of characters.
		/// </summary>
		public void SetForeground(int characterIndex, int characterCount, Color foreground) => textLayout.SetForeground(characterIndex, characterCount, foreground);

		/// <summary>
		/// Strikes through a range of characters.
		/// </summary>
		public void SetStrikethrough(int characterIndex, int characterCount, LineKind kind, Color? color, TextLineWeight weight) =>
			decorations.Add(new TextDecoration(characterIndex, characterCount, kind, color, weight, false));

		/// <summary>
		/// Underlines a range of characters.
		/// </summary>
		public void SetUnderline(int characterIndex, int characterCount, LineKind kind, Color? color, TextLineWeight weight) =>
			decorations.Add(new TextDecoration(characterIndex, characterCount, kind, color, weight, true));

		/// <summary>
		/// Sets the snapshot that the offsets of the text refer to.
		/// </summary>
		/// <param name="snapshot">The snapshot.</param>
		public void SetSnapshot(ITextSnapshot snapshot) => textSource.SetSnapshot(snapshot);

		/// <summary>
		/// Moves the snapshot offsets of the text by an amount.
		/// </summary>
		/// <param name="offset">The amount.</param>
		public void ShiftOffsets(int offset) => textSource.ShiftOffsets(offset);
	}

	/// <summary>
	/// Represents an underline or a strikethrough of a range of formatted characters.
	/// </summary>
	internal class TextDecoration
	{
		public TextDecoration(int characterIndex, int characterCount, LineKind kind, Color? color, TextLineWeight weight, bool isUnderline)
		{
			CharacterIndex = characterIndex;
			CharacterCount = characterCount;
			Kind = kind;
			Color = color;
			Weight = weight;
			IsUnderline = isUnderline;
		}

		public int CharacterCount { get; }

		public int CharacterIndex { get; }

		public Color? Color { get; }

		public bool IsUnderline { get; }

		public LineKind Kind { get; }

		public TextLineWeight Weight { get; }
	}
}
