using System;
using System.Collections.Generic;
using System.Drawing;

namespace QuaneniaSoftware.UI.WinForms.Controls.Rendering;

/// <summary>
/// Represents text that a <see cref="CanvasControl"/> has itemized, shaped and placed with the <see cref="NativeRenderer"/>
/// and broken into lines.
/// </summary>
internal sealed class TextLayout : ITextLayout {

	private readonly CanvasControl canvas;
	private readonly CanvasDrawCache drawCache;
	private readonly TextLayoutFormat[] formats;
	private readonly List<ITextLayoutLine> lines = new List<ITextLayoutLine>();
	private readonly float maxWidth;
	private readonly string text;

	/// <summary>
	/// Lays out the text of a provider in one format.
	/// </summary>
	/// <param name="canvas">The <see cref="CanvasControl"/> that lays the text out again when <see cref="Update"/> is called.</param>
	/// <param name="renderer">The <see cref="NativeRenderer"/> that shapes the text.</param>
	/// <param name="drawCache">The <see cref="CanvasDrawCache"/> holding the fonts.</param>
	/// <param name="textProvider">The text provider.</param>
	/// <param name="maxWidth">The width to wrap at; 0 or less, or <see cref="float.MaxValue"/>, does not wrap.</param>
	/// <param name="format">The format of the text.</param>
	/// <param name="spacers">The spacers inserted in the text, or <c>null</c>.</param>
	public TextLayout(CanvasControl canvas, NativeRenderer renderer, CanvasDrawCache drawCache, ITextProvider textProvider, float maxWidth, TextLayoutFormat format, IList<ITextSpacer> spacers) {
		this.canvas = canvas;
		this.drawCache = drawCache;
		TextProvider = textProvider;
		Spacers = spacers;
		text = textProvider.GetSubstring(0, textProvider.Length);
		formats = new TextLayoutFormat[text.Length];
		for (var i = 0; i < formats.Length; i++)
			formats[i] = format;
		DefaultFormat = format;
		this.maxWidth = maxWidth > 0 && maxWidth < float.MaxValue ? maxWidth : float.MaxValue;
		TextWrapping = this.maxWidth < float.MaxValue ? TextLayoutWrapping.Word : TextLayoutWrapping.None;
		TabSize = 4;

		renderer.SetFont(drawCache.GetFontData(format));
		SpaceWidth = renderer.MeasureText(" ").Width;
		Layout(renderer);
	}

	/// <summary>
	/// Gets the format of the text where no range has another.
	/// </summary>
	private TextLayoutFormat DefaultFormat { get; }

	/// <inheritdoc/>
	public IList<ITextLayoutLine> Lines => lines;

	/// <inheritdoc/>
	public int SpaceWidth { get; }

	/// <inheritdoc/>
	public IList<ITextSpacer> Spacers { get; }

	/// <inheritdoc/>
	public int TabSize { get; set; }

	/// <inheritdoc/>
	public ITextProvider TextProvider { get; }

	/// <inheritdoc/>
	public TextLayoutWrapping TextWrapping { get; set; }

	/// <inheritdoc/>
	public int WrappedLineIndentAmount { get; set; }

	/// <inheritdoc/>
	public void Dispose() => lines.Clear();

	#region Formats

	/// <inheritdoc/>
	public void SetFontFamily(int characterIndex, int characterCount, string fontFamilyName) {
		var index = drawCache.GetFontFamilyIndex(fontFamilyName);
		SetFormats(characterIndex, characterCount, f => new TextLayoutFormat(index, f.FontSizeIndex, f.IsBold, f.IsItalic, f.ForegroundIndex));
	}

	/// <inheritdoc/>
	public void SetFontSize(int characterIndex, int characterCount, float fontSize) {
		var index = drawCache.GetFontSizeIndex(fontSize);
		SetFormats(characterIndex, characterCount, f => new TextLayoutFormat(f.FontFamilyIndex, index, f.IsBold, f.IsItalic, f.ForegroundIndex));
	}

	/// <inheritdoc/>
	public void SetFontStyle(int characterIndex, int characterCount, bool isItalic) =>
		SetFormats(characterIndex, characterCount, f => new TextLayoutFormat(f.FontFamilyIndex, f.FontSizeIndex, f.IsBold, isItalic, f.ForegroundIndex));

	/// <inheritdoc/>
	public void SetFontWeight(int characterIndex, int characterCount, bool isBold) =>
		SetFormats(characterIndex, characterCount, f => new TextLayoutFormat(f.FontFamilyIndex, f.FontSizeIndex, isBold, f.IsItalic, f.ForegroundIndex));

	/// <inheritdoc/>
	public void SetForeground(int characterIndex, int characterCount, Color foreground) {
		var index = drawCache.GetBrushIndex(foreground);
		SetFormats(characterIndex, characterCount, f => new TextLayoutFormat(f.FontFamilyIndex, f.FontSizeIndex, f.IsBold, f.IsItalic, index));
	}

	private void SetFormats(int characterIndex, int characterCount, Func<TextLayoutFormat, TextLayoutFormat> change) {
		var end = Math.Min(formats.Length, characterIndex + characterCount);
		for (var i = Math.Max(0, characterIndex); i < end; i++)
			formats[i] = change(formats[i]);
	}

	/// <inheritdoc/>
	public void Update() {
		// Inside an open text batch its renderer shapes the text; otherwise a batch is opened for the update.
		var current = canvas?.CurrentTextBatch;
		if (current?.Renderer != null) {
			Layout(current.Renderer);
			return;
		}
		using (var batch = new TextBatch(canvas))
			Layout(batch.Renderer);
	}

	#endregion

	#region Layout

	/// <summary>
	/// Breaks the text into paragraphs at its line terminators and lays out each one.
	/// </summary>
	private void Layout(NativeRenderer renderer) {
		lines.Clear();
		// Each paragraph ends at a line terminator, which stays in the paragraph's last line.
		for (var paragraphStart = 0; paragraphStart < text.Length || paragraphStart == 0;) {
			var terminatorIndex = text.IndexOfAny(new[] { '\r', '\n' }, paragraphStart);
			var contentEnd = terminatorIndex < 0 ? text.Length : terminatorIndex;
			var paragraphEnd = contentEnd;
			if (terminatorIndex >= 0)
				paragraphEnd += (text[terminatorIndex] == '\r' && terminatorIndex + 1 < text.Length && text[terminatorIndex + 1] == '\n') ? 2 : 1;

			LayoutParagraph(renderer, paragraphStart, contentEnd, paragraphEnd);
			if (paragraphEnd >= text.Length)
				break;
			paragraphStart = paragraphEnd;
		}
	}

	/// <summary>
	/// Lays out one paragraph: itemizes it into runs of one script and format, shapes and places each run, then fills
	/// lines with the runs' characters, breaking them where the wrapping says.
	/// </summary>
	private void LayoutParagraph(NativeRenderer renderer, int start, int contentEnd, int end) {
		var defaultFontData = drawCache.GetFontData(DefaultFormat);
		var builder = new LineBuilder(this, start, defaultFontData);
		// Tabs are shaped as spaces, so that they draw as blank, and are widened to the next tab stop as lines fill.
		var content = text.Substring(start, contentEnd - start).Replace('\t', ' ');
		if (content.Length > 0 && NativeRenderer.TextItemize(content, out var items, out var scriptTags)) {
			var formatChanges = new List<TextLayoutFormatChange>();
			for (var i = start; i < contentEnd; i++) {
				if (i == start || !formats[i].Equals(formats[i - 1]))
					formatChanges.Add(new TextLayoutFormatChange(i, formats[i]));
			}
			var formatChangeIndex = 0;
			foreach (var item in TextRunItem.CreateTextRunItems(start, content.Length, content, items, scriptTags, formatChanges, ref formatChangeIndex)) {
				var runText = content.Substring(item.StartCharacterIndex - start, item.EndCharacterIndex - item.StartCharacterIndex);
				var fontData = drawCache.GetFontData(item.Format);
				renderer.SetFont(fontData);

				var analysis = item.Analysis;
				var scriptCache = fontData.ScriptCache;
				var advances = new List<int>();
				var offsets = new List<NativeMethods.GOFFSET>();
				ushort[] glyphs = null;
				ushort[] clusters = null;
				if (renderer.TextShape(ref scriptCache, runText, runText.Length, false, ref analysis, item.ScriptTag, out clusters, out var charProps, out glyphs, out var glyphProps) != NativeRenderer.TextShapeResult.Fail)
					renderer.TextPlace(ref scriptCache, runText, runText.Length, analysis, item.ScriptTag, clusters, charProps, glyphs, glyphProps, advances, offsets);
				fontData.ScriptCache = scriptCache;
				builder.AddRun(item, analysis, fontData, glyphs ?? new ushort[0], clusters, advances.ToArray(), offsets.ToArray());
			}
		}
		builder.Finish(end, end > contentEnd);
	}

	/// <summary>
	/// Returns the width of a spacer that sits at a character, or -1 if no spacer does.
	/// </summary>
	private int GetSpacerWidth(int characterIndex) {
		var spacers = TextProvider.Spacers;
		if (spacers != null) {
			foreach (var spacer in spacers) {
				if (spacer.CharacterIndex == characterIndex)
					return spacer.Size.Width;
			}
		}
		return -1;
	}

	/// <summary>
	/// Fills the lines of a paragraph with the characters of its shaped runs.
	/// </summary>
	private sealed class LineBuilder {

		private readonly TextLayout layout;
		private readonly FontData defaultFontData;
		private TextLayoutLine line;
		// The characters not yet placed in a line: their run, index and advance.
		private readonly List<PendingCharacter> pending = new List<PendingCharacter>();

		public LineBuilder(TextLayout layout, int start, FontData defaultFontData) {
			this.layout = layout;
			this.defaultFontData = defaultFontData;
			line = new TextLayoutLine(start, defaultFontData, 0, layout.SpaceWidth);
		}

		/// <summary>
		/// Adds the characters of a shaped run.
		/// </summary>
		public void AddRun(TextRunItem item, NativeMethods.SCRIPT_ANALYSIS analysis, FontData fontData, ushort[] glyphs, ushort[] clusters, int[] advances, NativeMethods.GOFFSET[] offsets) {
			var run = new ShapedRun(item, analysis, fontData, glyphs, clusters, advances, offsets);
			var count = item.EndCharacterIndex - item.StartCharacterIndex;
			for (var i = 0; i < count; i++)
				Place(run, i);
		}

		/// <summary>
		/// Places a character at the end of the current line, or starts a new line before it when it passes the width.
		/// </summary>
		private void Place(ShapedRun run, int index) {
			var characterIndex = run.Item.StartCharacterIndex + index;
			var character = layout.text[characterIndex];
			var advance = run.GetAdvance(index);
			var spacerWidth = layout.GetSpacerWidth(characterIndex);
			if (spacerWidth >= 0)
				advance = spacerWidth;
			else if (character == '\t') {
				var tabWidth = Math.Max(1, layout.TabSize * layout.SpaceWidth);
				advance = tabWidth - ((line.X - line.Indent) % tabWidth);
			}

			// White space may hang past the width; any other character that passes it starts a new line, unless it is the
			// line's first.
			var wrapping = layout.TextWrapping;
			if (wrapping != TextLayoutWrapping.None && line.X + advance > layout.maxWidth && !char.IsWhiteSpace(character) && line.PlacedCharacterCount > 0) {
				var breakIndex = line.PlacedCharacterCount;
				if (wrapping == TextLayoutWrapping.Word) {
					// The break goes before the last word of the line, if the line has more than that word.
					for (var i = line.PlacedCharacterCount - 1; i > 0; i--) {
						if (char.IsWhiteSpace(layout.text[line.StartCharacterIndex + i - 1]) && !char.IsWhiteSpace(layout.text[line.StartCharacterIndex + i])) {
							breakIndex = i;
							break;
						}
					}
				}
				var carried = line.RemoveFrom(breakIndex);
				line.End = line.StartCharacterIndex + line.PlacedCharacterCount;
				layout.lines.Add(line);
				line = new TextLayoutLine(line.End, defaultFontData, layout.WrappedLineIndentAmount * layout.SpaceWidth, layout.SpaceWidth);
				foreach (var carriedCharacter in carried)
					Place(carriedCharacter.Run, carriedCharacter.Index);
				// A tab's width depends on where it starts, so it is worked out again on the new line.
				if (character == '\t' && spacerWidth < 0) {
					var tabWidth = Math.Max(1, layout.TabSize * layout.SpaceWidth);
					advance = tabWidth - ((line.X - line.Indent) % tabWidth);
				}
			}
			line.AddCharacter(run, index, advance);
		}

		/// <summary>
		/// Ends the paragraph's last line.
		/// </summary>
		public void Finish(int end, bool hasHardLineBreak) {
			line.End = end;
			line.HasHardLineBreak = hasHardLineBreak;
			layout.lines.Add(line);
		}

	}

	#endregion

}

/// <summary>
/// Represents a run of one script and format that the native renderer has shaped and placed.
/// </summary>
internal sealed class ShapedRun {

	public ShapedRun(TextRunItem item, NativeMethods.SCRIPT_ANALYSIS analysis, FontData fontData, ushort[] glyphs, ushort[] clusters, int[] advances, NativeMethods.GOFFSET[] offsets) {
		Item = item;
		Analysis = analysis;
		FontData = fontData;
		Glyphs = glyphs;
		Clusters = clusters;
		Advances = advances;
		Offsets = offsets;
	}

	public int[] Advances { get; }

	public NativeMethods.SCRIPT_ANALYSIS Analysis { get; }

	public ushort[] Clusters { get; }

	public FontData FontData { get; }

	public ushort[] Glyphs { get; }

	public TextRunItem Item { get; }

	public NativeMethods.GOFFSET[] Offsets { get; }

	/// <summary>
	/// Returns the first glyph and the number of glyphs of a character: a cluster's glyphs belong to its first character.
	/// </summary>
	public void GetGlyphs(int index, out int firstGlyph, out int glyphCount) {
		var count = Item.EndCharacterIndex - Item.StartCharacterIndex;
		if (Clusters == null || Clusters.Length < count || Glyphs.Length == 0) {
			firstGlyph = Math.Min(index, Glyphs.Length);
			glyphCount = index < Glyphs.Length ? 1 : 0;
			return;
		}
		if (index > 0 && Clusters[index] == Clusters[index - 1]) {
			firstGlyph = Clusters[index];
			glyphCount = 0;
			return;
		}
		firstGlyph = Clusters[index];
		var next = Glyphs.Length;
		for (var i = index + 1; i < count; i++) {
			if (Clusters[i] != Clusters[index]) {
				next = Clusters[i];
				break;
			}
		}
		glyphCount = Math.Max(0, next - firstGlyph);
	}

	/// <summary>
	/// Returns the advance of a character: the sum of its glyphs' advances.
	/// </summary>
	public int GetAdvance(int index) {
		GetGlyphs(index, out var firstGlyph, out var glyphCount);
		var advance = 0;
		for (var i = firstGlyph; i < firstGlyph + glyphCount && i < Advances.Length; i++)
			advance += Advances[i];
		return advance;
	}

}

/// <summary>
/// Represents one line of a <see cref="TextLayout"/>: its runs with their shaped glyphs, and where each character sits.
/// </summary>
internal sealed class TextLayoutLine : ITextLayoutLine {

	private float baseline;
	private int height;
	private readonly List<PendingCharacter> characters = new List<PendingCharacter>();
	private readonly List<int> characterX = new List<int>();
	private readonly FontData defaultFontData;
	private readonly int spaceWidth;
	private bool areRunsValid;

	/// <summary>
	/// Initializes a new instance of the <see cref="TextLayoutLine"/> class.
	/// </summary>
	/// <param name="start">The index of the line's first character.</param>
	/// <param name="fontData">The font that gives an empty line its height.</param>
	/// <param name="indent">The width that the line's first character starts at.</param>
	/// <param name="spaceWidth">The width of a space, which a line terminator and each character of virtual space take.</param>
	public TextLayoutLine(int start, FontData fontData, int indent, int spaceWidth) {
		StartCharacterIndex = start;
		this.spaceWidth = Math.Max(1, spaceWidth);
		defaultFontData = fontData;
		height = fontData.Height;
		baseline = fontData.Ascent;
		Indent = indent;
		X = indent;
	}

	/// <summary>
	/// Adds a character of a shaped run at the end of the line.
	/// </summary>
	public void AddCharacter(ShapedRun run, int index, int advance) {
		characters.Add(new PendingCharacter(run, index, advance));
		characterX.Add(X);
		X += advance;
		height = Math.Max(height, run.FontData.Height);
		baseline = Math.Max(baseline, run.FontData.Ascent);
		areRunsValid = false;
	}

	/// <summary>
	/// Removes the characters from an index on and returns them.
	/// </summary>
	public List<PendingCharacter> RemoveFrom(int index) {
		var removed = characters.GetRange(index, characters.Count - index);
		characters.RemoveRange(index, characters.Count - index);
		X = index < characterX.Count ? characterX[index] : X;
		characterX.RemoveRange(index, characterX.Count - index);
		height = defaultFontData.Height;
		baseline = defaultFontData.Ascent;
		foreach (var character in characters) {
			height = Math.Max(height, character.Run.FontData.Height);
			baseline = Math.Max(baseline, character.Run.FontData.Ascent);
		}
		areRunsValid = false;
		return removed;
	}

	/// <summary>
	/// Gets the advance widths of each run's glyphs.
	/// </summary>
	public List<int[]> Advances {
		get {
			EnsureRuns();
			return advances;
		}
	}
	private readonly List<int[]> advances = new List<int[]>();

	/// <inheritdoc/>
	public float Baseline => baseline;

	/// <inheritdoc/>
	public int CharacterCount => Length;

	/// <summary>
	/// Gets or sets the index after the line's last character.
	/// </summary>
	public int End { get; set; }

	/// <summary>
	/// Gets the glyphs of each run.
	/// </summary>
	public List<ushort[]> Glyphs {
		get {
			EnsureRuns();
			return glyphs;
		}
	}
	private readonly List<ushort[]> glyphs = new List<ushort[]>();

	/// <inheritdoc/>
	public bool HasHardLineBreak { get; set; }

	/// <inheritdoc/>
	public int Height => height;

	/// <summary>
	/// Gets the width before the line's first character.
	/// </summary>
	public int Indent { get; }

	/// <inheritdoc/>
	public int Length => End - StartCharacterIndex;

	/// <summary>
	/// Gets the glyph offsets of each run.
	/// </summary>
	public List<NativeMethods.GOFFSET[]> Offsets {
		get {
			EnsureRuns();
			return offsets;
		}
	}
	private readonly List<NativeMethods.GOFFSET[]> offsets = new List<NativeMethods.GOFFSET[]>();

	/// <summary>
	/// Gets the runs.
	/// </summary>
	public List<TextLayoutLineRun> Runs {
		get {
			EnsureRuns();
			return runs;
		}
	}
	private readonly List<TextLayoutLineRun> runs = new List<TextLayoutLineRun>();

	/// <inheritdoc/>
	public int StartCharacterIndex { get; }

	/// <inheritdoc/>
	public int Width => X;

	/// <summary>
	/// Gets the x coordinate where the next character goes.
	/// </summary>
	public int X { get; private set; }

	/// <summary>
	/// Gets the number of characters placed in the line, not counting its line terminator.
	/// </summary>
	internal int PlacedCharacterCount => characters.Count;

	/// <summary>
	/// Groups the line's characters into runs of their shaped run, with the glyphs and advances that draw them.
	/// </summary>
	private void EnsureRuns() {
		if (areRunsValid)
			return;
		areRunsValid = true;
		runs.Clear();
		glyphs.Clear();
		advances.Clear();
		offsets.Clear();
		for (var i = 0; i < characters.Count;) {
			var run = characters[i].Run;
			var end = i;
			var runGlyphs = new List<ushort>();
			var runAdvances = new List<int>();
			var runOffsets = new List<NativeMethods.GOFFSET>();
			var width = 0;
			while (end < characters.Count && characters[end].Run == run) {
				run.GetGlyphs(characters[end].Index, out var firstGlyph, out var glyphCount);
				var glyphAdvance = 0;
				for (var g = firstGlyph; g < firstGlyph + glyphCount && g < run.Glyphs.Length; g++) {
					runGlyphs.Add(run.Glyphs[g]);
					var advance = g < run.Advances.Length ? run.Advances[g] : 0;
					runAdvances.Add(advance);
					runOffsets.Add(g < run.Offsets.Length ? run.Offsets[g] : default(NativeMethods.GOFFSET));
					glyphAdvance += advance;
				}
				// A character widened past its glyphs, such as a tab or a spacer, gives its last glyph the extra width.
				var extra = characters[end].Advance - glyphAdvance;
				if (extra != 0 && runAdvances.Count > 0)
					runAdvances[runAdvances.Count - 1] += extra;
				width += characters[end].Advance;
				end++;
			}
			var startIndex = run.Item.StartCharacterIndex + characters[i].Index;
			var endIndex = run.Item.StartCharacterIndex + characters[end - 1].Index + 1;
			runs.Add(new TextLayoutLineRun(startIndex, endIndex, run.Analysis, characterX[i], width, run.FontData.Height, run.FontData.Ascent, run.Item.Format, false));
			glyphs.Add(runGlyphs.ToArray());
			advances.Add(runAdvances.ToArray());
			offsets.Add(runOffsets.ToArray());
			i = end;
		}
	}

	/// <summary>
	/// Returns the x coordinate of a character, relative to the line; past the placed characters, the line's width.
	/// </summary>
	private int GetX(int characterIndex) {
		var index = characterIndex - StartCharacterIndex;
		if (index <= 0)
			return index < 0 ? 0 : (characterX.Count > 0 ? characterX[0] : Indent);
		return index < characterX.Count ? characterX[index] : X;
	}

	/// <inheritdoc/>
	public ITextBounds GetCharacterBounds(int characterIndex, bool allowVirtualSpace) {
		var index = characterIndex - StartCharacterIndex;
		if (index >= 0 && index < characters.Count)
			return new LayoutTextBounds(characterX[index], 0, characters[index].Advance, height, characters[index].Run.Analysis.IsRightToLeft);
		var pastEnd = Math.Max(0, index - characters.Count);
		var x = X + (allowVirtualSpace ? pastEnd * spaceWidth : 0);
		return new LayoutTextBounds(x, 0, spaceWidth, height, false);
	}

	/// <inheritdoc/>
	public int GetNextCaretCharacterIndex(int characterIndex) {
		var index = characterIndex - StartCharacterIndex;
		// Characters that add no width, such as the low half of a surrogate pair, are not caret stops.
		var next = index + 1;
		while (next < characters.Count && characters[next].Advance == 0)
			next++;
		return StartCharacterIndex + Math.Min(next, Length);
	}

	/// <inheritdoc/>
	public IEnumerable<ITextBounds> GetTextBounds(int characterIndex, int characterCount, bool allowVirtualSpace) {
		var start = GetCharacterBounds(characterIndex, allowVirtualSpace);
		if (characterCount <= 0) {
			yield return new LayoutTextBounds(start.X, 0, 0, height, start.IsRightToLeft);
			yield break;
		}
		var last = GetCharacterBounds(characterIndex + characterCount - 1, allowVirtualSpace);
		yield return new LayoutTextBounds(start.X, 0, Math.Max(0, last.X + last.Width - start.X), height, start.IsRightToLeft);
	}

	/// <inheritdoc/>
	public int HitTest(Point point) {
		if (point.X < 0)
			return -1;
		for (var i = 0; i < characters.Count; i++) {
			if (point.X < characterX[i] + characters[i].Advance)
				return StartCharacterIndex + i;
		}
		// The line terminator takes a space's width after the text.
		if (HasHardLineBreak && point.X < X + GetCharacterBounds(End, false).Width)
			return StartCharacterIndex + characters.Count;
		return -1;
	}

}

/// <summary>
/// Represents a character of a shaped run, with its advance, while its line is laid out.
/// </summary>
internal struct PendingCharacter {

	public PendingCharacter(ShapedRun run, int index, int advance) {
		Run = run;
		Index = index;
		Advance = advance;
	}

	public int Advance { get; }

	public int Index { get; }

	public ShapedRun Run { get; }

}

/// <summary>
/// Represents the bounds of laid out text within a line.
/// </summary>
internal sealed class LayoutTextBounds : ITextBounds {

	public LayoutTextBounds(int x, int y, int width, int height, bool isRightToLeft) {
		X = x;
		Y = y;
		Width = width;
		Height = height;
		IsRightToLeft = isRightToLeft;
	}

	public int Height { get; }

	public bool IsRightToLeft { get; }

	public Rectangle Rect => new Rectangle(X, Y, Width, Height);

	public int Width { get; }

	public int X { get; }

	public int Y { get; }

}
