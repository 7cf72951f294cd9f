using System;
using System.Collections.Generic;
using System.Drawing;

namespace QuaneniaSoftware.UI.WinForms.Controls.Rendering;

/// <summary>
/// Represents text that a <see cref="CanvasControl"/> has itemized, shaped and placed with the <see cref="NativeRenderer"/>
/// and broken into lines.
/// </summary>
internal sealed class TextLayout : ITextLayout {

	private readonly List<ITextLayoutLine> lines = new List<ITextLayoutLine>();

	/// <summary>
	/// Lays out the text of a provider in one format.
	/// </summary>
	/// <param name="renderer">The <see cref="NativeRenderer"/> that shapes the text.</param>
	/// <param name="drawCache">The <see cref="CanvasDrawCache"/> holding the fonts.</param>
	/// <param name="textProvider">The text provider.</param>
	/// <param name="maxWidth">The width to wrap at; 0 or less, or <see cref="float.MaxValue"/>, does not wrap.</param>
	/// <param name="format">The format of the text.</param>
	/// <param name="spacers">The spacers inserted in the text, or <c>null</c>.</param>
	public TextLayout(NativeRenderer renderer, CanvasDrawCache drawCache, ITextProvider textProvider, float maxWidth, TextLayoutFormat format, IList<ITextSpacer> spacers) {
		TextProvider = textProvider;
		Spacers = spacers;
		var fontData = drawCache.GetFontData(format);
		renderer.SetFont(fontData);
		SpaceWidth = renderer.MeasureText(" ").Width;

		var formatChanges = new List<TextLayoutFormatChange> { new TextLayoutFormatChange(0, format) };
		var text = textProvider.GetSubstring(0, textProvider.Length);
		var wrapWidth = maxWidth > 0 && maxWidth < float.MaxValue ? maxWidth : float.MaxValue;

		// Each paragraph ends at a line terminator, which stays in the paragraph's last line.
		for (var paragraphStart = 0; paragraphStart < text.Length || paragraphStart == 0;) {
			var terminatorIndex = text.IndexOfAny(new[] { '\r', '\n' }, paragraphStart);
			var contentEnd = terminatorIndex < 0 ? text.Length : terminatorIndex;
			var paragraphEnd = contentEnd;
			if (terminatorIndex >= 0)
				paragraphEnd += (text[terminatorIndex] == '\r' && terminatorIndex + 1 < text.Length && text[terminatorIndex + 1] == '\n') ? 2 : 1;

			LayoutParagraph(renderer, drawCache, text, paragraphStart, contentEnd, paragraphEnd, formatChanges, fontData, wrapWidth);
			if (paragraphEnd >= text.Length)
				break;
			paragraphStart = paragraphEnd;
		}
	}

	/// <summary>
	/// Lays out one paragraph: itemizes it, splits the items into runs, shapes and places each run, and fills lines
	/// with runs until the next run would pass the wrap width.
	/// </summary>
	private void LayoutParagraph(NativeRenderer renderer, CanvasDrawCache drawCache, string text, int start, int contentEnd, int end, IList<TextLayoutFormatChange> formatChanges, FontData defaultFontData, float wrapWidth) {
		var line = new TextLayoutLine(start, defaultFontData);
		var content = text.Substring(start, contentEnd - start);
		if (content.Length > 0 && NativeRenderer.TextItemize(content, out var items, out var scriptTags)) {
			var formatChangeIndex = 0;
			foreach (var item in TextRunItem.CreateTextRunItems(start, content.Length, content, items, scriptTags, formatChanges, ref formatChangeIndex)) {
				var runText = text.Substring(item.StartCharacterIndex, item.EndCharacterIndex - item.StartCharacterIndex);
				var fontData = drawCache.GetFontData(item.Format);
				renderer.SetFont(fontData);

				var analysis = item.Analysis;
				var scriptCache = fontData.ScriptCache;
				var advances = new List<int>();
				var offsets = new List<NativeMethods.GOFFSET>();
				ushort[] glyphs = null;
				if (renderer.TextShape(ref scriptCache, runText, runText.Length, false, ref analysis, item.ScriptTag, out var clusters, out var charProps, out glyphs, out var glyphProps) != NativeRenderer.TextShapeResult.Fail)
					renderer.TextPlace(ref scriptCache, runText, runText.Length, analysis, item.ScriptTag, clusters, charProps, glyphs, glyphProps, advances, offsets);
				fontData.ScriptCache = scriptCache;

				var width = 0;
				foreach (var advance in advances)
					width += advance;
				// A run that would pass the wrap width starts a new line, unless the line is still empty or the
				// run is white space, which may hang past the edge.
				if (line.X + width > wrapWidth && line.Runs.Count > 0 && runText.Trim().Length > 0) {
					line.End = item.StartCharacterIndex;
					lines.Add(line);
					line = new TextLayoutLine(item.StartCharacterIndex, defaultFontData);
				}
				line.Add(new TextLayoutLineRun(item.StartCharacterIndex, item.EndCharacterIndex, analysis, line.X, width, fontData.Height, fontData.Ascent, item.Format, false), glyphs ?? new ushort[0], advances.ToArray(), offsets.ToArray());
			}
		}
		line.End = end;
		line.HasHardLineBreak = end > contentEnd;
		lines.Add(line);
	}

	/// <inheritdoc/>
	public IList<ITextLayoutLine> Lines => lines;

	/// <inheritdoc/>
	public int SpaceWidth { get; }

	/// <inheritdoc/>
	public IList<ITextSpacer> Spacers { get; }

	/// <inheritdoc/>
	public ITextProvider TextProvider { get; }

	/// <inheritdoc/>
	public void Dispose() => lines.Clear();

}

/// <summary>
/// Represents one line of a <see cref="TextLayout"/>: its runs with their shaped glyphs.
/// </summary>
internal sealed class TextLayoutLine : ITextLayoutLine {

	private float baseline;
	private int height;

	/// <summary>
	/// Initializes a new instance of the <see cref="TextLayoutLine"/> class.
	/// </summary>
	/// <param name="start">The index of the line's first character.</param>
	/// <param name="fontData">The font that gives an empty line its height.</param>
	public TextLayoutLine(int start, FontData fontData) {
		StartCharacterIndex = start;
		height = fontData.Height;
		baseline = fontData.Ascent;
	}

	/// <summary>
	/// Adds a run with its glyphs, advances and offsets at the end of the line.
	/// </summary>
	public void Add(TextLayoutLineRun run, ushort[] glyphs, int[] advances, NativeMethods.GOFFSET[] offsets) {
		Runs.Add(run);
		Glyphs.Add(glyphs);
		Advances.Add(advances);
		Offsets.Add(offsets);
		X += run.Width;
		height = Math.Max(height, run.Height);
		baseline = Math.Max(baseline, run.Baseline);
	}

	/// <summary>
	/// Gets the advance widths of each run's glyphs.
	/// </summary>
	public List<int[]> Advances { get; } = new List<int[]>();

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
	public List<ushort[]> Glyphs { get; } = new List<ushort[]>();

	/// <inheritdoc/>
	public bool HasHardLineBreak { get; set; }

	/// <inheritdoc/>
	public int Height => height;

	/// <inheritdoc/>
	public int Length => End - StartCharacterIndex;

	/// <summary>
	/// Gets the glyph offsets of each run.
	/// </summary>
	public List<NativeMethods.GOFFSET[]> Offsets { get; } = new List<NativeMethods.GOFFSET[]>();

	/// <summary>
	/// Gets the runs.
	/// </summary>
	public List<TextLayoutLineRun> Runs { get; } = new List<TextLayoutLineRun>();

	/// <inheritdoc/>
	public int StartCharacterIndex { get; }

	/// <inheritdoc/>
	public int Width => X;

	/// <summary>
	/// Gets the x coordinate where the next run goes.
	/// </summary>
	public int X { get; private set; }

}
