/*
 * Paints highlight and selection backgrounds for the visible lines of an editor view, and wraps a
 * text layout with extra per-line data. HighlightLayer and SelectionLayer are draw layers. Each
 * Draw takes the text-area origin and the negated horizontal scroll amount from the view and
 * paints on the shared draw context. EditorTextLayout forwards formatting and layout calls to an
 * inner ITextLayout. It also keeps its own highlight list, a per-line cache of where leading tabs
 * and spaces end, and intra-line spacer tags. RunTextFormatter clears that cache.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Tagging;
using QuaneniaSoftware.UI.WinForms.Controls.Rendering;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Highlighting;
#pragma warning disable 1591

namespace QuaneniaSoftware.Internal
{

	using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;

	/// <summary>
	/// Paints each highlight of each visible line as rectangles built from its text bounds.
	/// Horizontally touching pieces are merged, so a run is drawn as one shape with one border.
	/// </summary>
	internal class HighlightLayer : TextViewDrawLayer
	{
		
		
		//Methods
		private static void DrawHighlightBounds(TextViewDrawContext context, System.Drawing.Rectangle bounds, IHighlightingStyle style)
		{
			bool hasBackground = style.HasBackground;
			bool hasBorder = style.HasBorder;
			// When the style spans virtual space, the rectangle is widened to 2 pixels past the
			// draw area's right edge. For example, bounds ending at 120 in a context whose right
			// edge is 300 grow by 182. A rectangle already past that point keeps its width.
			if ((style.BackgroundSpansVirtualSpace && (hasBackground || hasBorder)))
			{
				System.Drawing.Rectangle contextBounds = context.Bounds;
				bounds.Width = (bounds.Width + System.Math.Max(0, (contextBounds.Right - bounds.Right + 2)));
			}
			// Rounded and square shapes alike draw the fill first, so the border stays on top;
			// both rounded calls use the same 1.75 value.
			if ((style.BorderCornerKind == HighlightingStyleBorderCornerKind.Rounded))
			{
				if (hasBackground)
				{
					context.FillRoundedRectangle(bounds, 1.75f, style.Background.Value);
				}
				if (hasBorder)
				{
					// Without its own border color the style's foreground is used. If neither has
					// a value, Value throws InvalidOperationException.
					Nullable<System.Drawing.Color> borderColor = (style.BorderColor.HasValue ? style.BorderColor : style.Foreground);
					context.DrawRoundedRectangle(bounds, 1.75f, borderColor.Value, style.BorderKind, 1f);
				}
			}
			else
			{
				if (hasBackground)
				{
					context.FillRectangle(bounds, style.Background.Value);
				}
				if (hasBorder)
				{
					Nullable<System.Drawing.Color> borderColor = (style.BorderColor.HasValue ? style.BorderColor : style.Foreground);
					context.DrawRectangle(bounds, borderColor.Value, style.BorderKind, 1f);
				}
			}
		}

		private static void DrawHighlights(TextViewDrawContext context, int offsetX, int offsetY, ITextViewLineCollection viewLines)
		{
			foreach (ITextViewLine line in viewLines)
			{
				qnX viewLine = (qnX)line;
				foreach (Sni highlight in viewLine.UsV())
				{
					IHighlightingStyle style = highlight.Oup();
					Nullable<System.Drawing.Rectangle> pending = null;
					// Each highlight's range yields text bounds that pass through a single pending
					// rectangle, so touching pieces merge before drawing.
					foreach (QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.TextBounds textBounds in viewLine.GetTextBounds(highlight.Puj()))
					{
						// Empty pieces are dropped before offsetting and clipping.
						if (textBounds.Width <= 0)
							continue;

						System.Drawing.Rectangle rect = textBounds.Rect;
						rect.X += offsetX;
						rect.Y += offsetY;
						rect = nnf.kU3(rect);

						// Pieces outside the clip area are skipped without flushing the pending
						// rectangle.
						if (!context.ClipBounds.IntersectsWith(rect))
							continue;

						if (!pending.HasValue)
						{
							pending = rect;
							continue;
						}

						System.Drawing.Rectangle current = pending.Value;
						// A piece merges only when it starts exactly where the pending one ends
						// and has the same top and height. For example, pending (10,0,20,16) and
						// piece (30,0,8,16) become (10,0,28,16). Any other piece flushes the
						// pending rectangle and starts a new one.
						if ((current.Right == rect.X) && (current.Y == rect.Y) && (current.Height == rect.Height))
						{
							pending = new System.Drawing.Rectangle(current.X, rect.Y, (current.Width + rect.Width), rect.Height);
						}
						else
						{
							DrawHighlightBounds(context, pending.Value, style);
							pending = rect;
						}
					}
					// The last run is flushed here, so all of a highlight's rectangles are drawn
					// before the next highlight's style is used.
					if (pending.HasValue)
					{
						DrawHighlightBounds(context, pending.Value, style);
					}
				}
			}
		}
		
		public override void Draw(TextViewDrawContext context)
		{
			if (context == null)
				return;

			ITextView view = context.View;
			if (view == null)
				return;

			ITextViewLineCollection viewLines = view.VisibleViewLines;
			if (viewLines == null)
				return;

			int x = context.TextAreaBounds.X;
			int y = context.TextAreaBounds.Y;
			TextViewScrollState scrollState = view.ScrollState;
			int horizontalOffset = (-scrollState.HorizontalAmount);
			DrawHighlights(context, (x + horizontalOffset), y, viewLines);
		}
	}

	/// <summary>
	/// Paints the selection ranges with the active brush while the view has focus, and with the
	/// inactive brush otherwise.
	/// </summary>
	internal class SelectionLayer : TextViewDrawLayer
	{
		
		
		//Methods
		private static void DrawSelectionRanges(TextViewDrawContext context, QuaneniaSoftware.Text.ITextPositionRangeCollection ranges, int x, int y, ITextViewLineCollection viewLines, bool isActive)
		{
			QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IEditorView view = context.View as QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IEditorView;
			if ((view == null) || (viewLines.Count == 0))
				return;

			// The scan starts at the index that a binary search for the first visible line's start
			// position returns. A negative result is the bitwise complement of an insertion point,
			// and ~ turns it back into that index. Every range from there to the end of the
			// collection is then processed.
			int index = ranges.BinarySearch(viewLines[0].StartPosition);
			if ((index < 0))
			{
				index = (~index);
			}
			if ((index < ranges.Count))
			{
				// Cn7.hrt is told whether the selection has several ranges and whether it is in
				// block mode. A null result skips the range.
				bool hasMultipleRanges = (ranges.Count > 1);
				while ((index < ranges.Count))
				{
					QuaneniaSoftware.Text.TextPositionRange range = ranges[index++];
					QuaneniaSoftware.Text.TextPositionRange normalizedRange = range.NormalizedTextPositionRange;
					// Zero-length ranges paint nothing.
					if ((normalizedRange.IsZeroLength))
						continue;

					bool isBlock = (view.Selection.Mode == SelectionModes.Block);
					Cn7 selectionGeometry = Cn7.hrt(view, normalizedRange, isBlock, hasMultipleRanges);
					if ((selectionGeometry == null))
						continue;

					System.Drawing.Brush brush = (isActive ? context.SelectedTextBackground : context.InactiveSelectedTextBackground);
					selectionGeometry.irl(context, x, y, brush);
				}
			}
		}
		
		public override void Draw(TextViewDrawContext context)
		{
			if ((context == null))
				return;

			IEditorView view = context.View as IEditorView;
			if ((view == null))
				return;

			bool hasFocus = view.ContainsFocus;
			// An unfocused single-line editor shows no selection; an unfocused multi-line editor
			// still paints it with the inactive brush.
			if ((!hasFocus) && (!view.SyntaxEditor.IsMultiLine))
				return;

			ITextViewLineCollection viewLines = view.VisibleViewLines;
			if ((viewLines == null))
				return;

			int x = context.TextAreaBounds.X;
			int y = context.TextAreaBounds.Y;
			TextViewScrollState scrollState = view.ScrollState;
			int horizontalOffset = (-scrollState.HorizontalAmount);
			DrawSelectionRanges(context, view.Selection.Ranges, (x + horizontalOffset), y, viewLines, hasFocus);
		}
	}
	
	/// <summary>
	/// Wraps an inner ITextLayout. Layout properties and the font, color, underline and
	/// strikethrough setters pass straight through. Highlights, indent ends and spacer tags are
	/// kept in this class.
	/// </summary>
	internal class EditorTextLayout : QuaneniaSoftware.UI.WinForms.Controls.Rendering.ITextLayout, IDisposable
	{
		
		//Fields
		private List<Sni> highlights;
		private cnT lineSource;
		/// <summary>
		/// Holds one slot per layout line, where -1 marks a line not yet computed. The array is
		/// null until the first GetIndentEndIndex call and again after RunTextFormatter.
		/// </summary>
		private int[] indentEndIndexes;
		private IList<TagSnapshotRange<IIntraLineSpacerTag>> intraLineSpacerTags;
		private QuaneniaSoftware.UI.WinForms.Controls.Rendering.ITextLayout textLayout;

		//Constructors
		public EditorTextLayout(cnT a, QuaneniaSoftware.UI.WinForms.Controls.Rendering.ITextLayout e, IList<TagSnapshotRange<IIntraLineSpacerTag>> f)
		{
			RuntimeInitializer.Initialize();
			// The line source and the inner layout are required; the spacer tag list may be null
			// and is stored as given.
			if ((a == null))
			{
				throw new ArgumentNullException(EncodedStrings.Get(33398));
			}
			if ((e == null))
			{
				throw new ArgumentNullException(EncodedStrings.Get(33434));
			}
			lineSource = a;
			textLayout = e;
			intraLineSpacerTags = f;
		}
		
		//Methods
		public void AddHighlight(TextRange range, IHighlightingStyle style)
		{
			Sni highlight = new Sni(range, style);
			// The list is created on the first added highlight, so before that it stays null.
			if ((highlights == null))
			{
				highlights = new List<Sni>();
			}
			highlights.Add(highlight);
		}
		
		/// <summary>
		/// Returns the stored list itself, not a copy, or null if no highlight was ever added.
		/// </summary>
		public IList<Sni> GetHighlights()
		{
			return highlights;
		}
		
		/// <summary>
		/// The inner layout must implement IDisposable, or the cast throws.
		/// </summary>
		public void Dispose()
		{
			((IDisposable)textLayout).Dispose();
		}
		
		/// <summary>
		/// Returns the layout index of the first character on the line that is neither a tab nor a
		/// space, and caches it per line. A line made only of tabs and spaces yields its end before
		/// any hard line break. The reader comes from the factory only when the caller passes null,
		/// and it is handed back through ref so one reader serves many lines.
		/// </summary>
		public int GetIndentEndIndex(Lazy<ITextBufferReader> readerFactory, ref ITextBufferReader reader, int lineIndex)
		{
			if ((indentEndIndexes == null))
			{
				// The cache is sized from the line count when first used, until the text formatter
				// runs again.
				indentEndIndexes = new int[Lines.Count];
				for (int index = (indentEndIndexes.Length - 1); index >= 0; index--)
				{
					indentEndIndexes[index] = -1;
				}
			}
			// Indexes outside the cache throw, so lineIndex must be below the line count seen when
			// the cache was sized.
			if ((lineIndex < 0) || (lineIndex >= indentEndIndexes.Length))
			{
				throw new ArgumentOutOfRangeException(EncodedStrings.Get(33464));
			}

			if ((indentEndIndexes[lineIndex] == -1))
			{
				QuaneniaSoftware.UI.WinForms.Controls.Rendering.ITextLayoutLine line = Lines[lineIndex];
				int startIndex = line.StartCharacterIndex;
				// The end leaves out one character for a hard line break. For example, a line
				// starting at 40 with 10 characters and a break ends at 49. The Math.Max call
				// keeps a line holding only a break from going below its start.
				int endIndex = (startIndex + System.Math.Max(0, (line.CharacterCount - (line.HasHardLineBreak ? 1 : 0))));
				QuaneniaSoftware.UI.WinForms.Controls.Rendering.ITextProvider provider = TextProvider;
				// Layout indexes are translated to snapshot offsets for reading, and the offset
				// that is found is translated back to a layout index.
				int startOffset = provider.Translate(startIndex, TextProviderTranslateModes.SnapshotOffset);
				int endOffset = provider.Translate(endIndex, TextProviderTranslateModes.SnapshotOffset);
				if ((reader == null))
				{
					reader = readerFactory.Value;
				}
				reader.Offset = startOffset;
				while ((!reader.IsAtEnd) && (reader.Offset < endOffset))
				{
					switch (reader.Read())
					{
						case '\t':
						case ' ':
							continue;
					}
					// The reader's offset minus one is taken as the offset of the character just
					// read.
					endOffset = (reader.Offset - 1);
					indentEndIndexes[lineIndex] = provider.Translate(endOffset, TextProviderTranslateModes.BufferOffset);
					break;
				}
				// If no other character appears before the end, the slot is still -1, so the
				// line's end index is cached instead.
				if ((indentEndIndexes[lineIndex] == -1))
				{
					indentEndIndexes[lineIndex] = endIndex;
				}
			}
			return indentEndIndexes[lineIndex];
		}
		
		public IList<TagSnapshotRange<IIntraLineSpacerTag>> GetIntraLineSpacerTags()
		{
			return intraLineSpacerTags;
		}
		
		//Properties
		public IList<QuaneniaSoftware.UI.WinForms.Controls.Rendering.ITextLayoutLine> Lines
		{
			get
			{
				return textLayout.Lines;
			}
		}

		//Methods
		public void RunTextFormatter(IDisposable a)
		{
			textLayout.RunTextFormatter(a);
			// The cache is cleared after the inner formatter runs, and the next GetIndentEndIndex
			// sizes a fresh one from the new line count.
			indentEndIndexes = null;
		}

		public void UpdateSnapshot(ITextSnapshot snapshot)
		{
			lineSource.Wuw(snapshot);
		}
		
		public void SetFontFamily(int a, int e, string f)
		{
			textLayout.SetFontFamily(a, e, f);
		}
		
		public void SetFontSize(int a, int e, float f)
		{
			textLayout.SetFontSize(a, e, f);
		}
		
		public void SetFontStyle(int a, int e, FontStyles f)
		{
			textLayout.SetFontStyle(a, e, f);
		}
		
		public void SetFontWeight(int a, int e, FontWeights f)
		{
			textLayout.SetFontWeight(a, e, f);
		}
		
		public void SetForeground(int a, int e, Nullable<System.Drawing.Color> f)
		{
			textLayout.SetForeground(a, e, f);
		}
		
		public void SetStrikethrough(int a, int e, bool f)
		{
			textLayout.SetStrikethrough(a, e, f);
		}
		
		public void SetStrikethrough(int a, int e, LineKind f, Nullable<System.Drawing.Color> g, TextLineWeight l = TextLineWeight.Default)
		{
			textLayout.SetStrikethrough(a, e, f, g, l);
		}

		public void SetUnderline(int a, int e, bool f)
		{
			textLayout.SetUnderline(a, e, f);
		}

		public void SetUnderline(int a, int e, LineKind f, Nullable<System.Drawing.Color> g, TextLineWeight l = TextLineWeight.Default)
		{
			textLayout.SetUnderline(a, e, f, g, l);
		}
		
		//Properties
		public IList<ITextSpacer> Spacers
		{
			get
			{
				return textLayout.Spacers;
			}
		}
		public int SpaceWidth
		{
			get
			{
				return textLayout.SpaceWidth;
			}
		}
		public int TabSize
		{
			get
			{
				return textLayout.TabSize;
			}
			set
			{
				textLayout.TabSize = value;
			}
		}
		public QuaneniaSoftware.UI.WinForms.Controls.Rendering.ITextProvider TextProvider
		{
			get
			{
				return textLayout.TextProvider;
			}
		}

		//Methods
		public void AdjustOffsets(int delta)
		{
			// The same delta goes to the line source and to each stored highlight; with no
			// highlight list, only the line source receives it.
			lineSource.UuW(delta);
			if ((highlights == null))
				return;

			foreach (Sni highlight in highlights)
			{
				highlight.pu2(delta);
			}
		}
		
		//Properties
		public TextLayoutWrapping TextWrapping
		{
			get
			{
				return textLayout.TextWrapping;
			}
			set
			{
				textLayout.TextWrapping = value;
			}
		}

		//Methods
		public IList<TextRange> GetRanges()
		{
			return lineSource.JuV();
		}
	}

}
