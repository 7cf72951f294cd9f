/*
 * Turns a text range on the visible view lines into pixel rectangles and later fills them with a
 * brush. KHV adds each line's text bounds through AddRectangle and closes the line with EndLine,
 * so merging compares against the previous line. JH6 paints the list at an offset, VHr gives the
 * column span for block ranges, and qHl computes a separate full-height band.
 */
namespace QuaneniaSoftware.Internal;
using System;
using System.Collections.Generic;
using System.Drawing;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;
using Range = QuaneniaSoftware.Text.Utility.Range;

internal class QDg
{
	private List<Rectangle> rectangles;

	/// <summary>
	/// These two fields mark the index window [lastLineStartIndex, lastLineEndIndex) of rectangles
	/// added for the most recently finished line, and EndLine advances it.
	/// </summary>
	private int lastLineEndIndex;

	private int lastLineStartIndex;

	private bool mergeAdjacentLines;

	private static QDg DEO;

	public QDg(bool mergeAdjacentLines)
	{
		IkO.ThSqmJ();
		rectangles = new List<Rectangle>();
		this.mergeAdjacentLines = mergeAdjacentLines;
	}

	/// <summary>
	/// When merging, each previous-line rectangle whose bottom touches this one's top and overlaps
	/// it horizontally adds a 1-pixel seam over the shared columns, and the new rectangle moves
	/// down 1 pixel and loses 1 of height. For example, previous (10,0,40,16) and new (30,16,50,16)
	/// give seam (30,16,20,1) and body (30,17,50,15).
	/// </summary>
	private void AddRectangle(Rectangle bounds)
	{
		if (mergeAdjacentLines)
		{
			for (int index = lastLineStartIndex; index < lastLineEndIndex; index++)
			{
				Rectangle previous = rectangles[index];
				if (previous.Bottom != bounds.Y || previous.X >= bounds.Right || previous.Right <= bounds.X)
				{
					continue;
				}
				int x = Math.Max(bounds.X, previous.X);
				int width = Math.Max(0, Math.Min(bounds.Right, previous.Right) - x);
				rectangles.Add(new Rectangle(x, bounds.Y, width, 1));
			}
		}
		int offset = (mergeAdjacentLines ? 1 : 0);
		rectangles.Add(new Rectangle(bounds.X, bounds.Y + offset, bounds.Width, Math.Max(0, bounds.Height - offset)));
	}

	private void EndLine()
	{
		// Must run after each line's rectangles are added, or merging would compare against an
		// older line.
		lastLineStartIndex = lastLineEndIndex;
		lastLineEndIndex = rectangles.Count;
	}

	public static QDg KHV(IEditorView view, TextPositionRange range, bool isBlock, bool mergeAdjacentLines)
	{
		// Returns null rather than an empty instance for a zero-length range, no visible lines, or
		// a range wholly above or below the visible lines.
		if (range.IsZeroLength)
		{
			return null;
		}
		range.Normalize();
		ITextViewLineCollection visibleViewLines = view.VisibleViewLines;
		if (visibleViewLines.Count == 0)
		{
			return null;
		}
		ITextViewLine firstLine = visibleViewLines[0];
		ITextViewLine lastLine = visibleViewLines[visibleViewLines.Count - 1];
		if (range.EndPosition < firstLine.StartPosition || range.StartPosition > lastLine.MaxPosition)
		{
			return null;
		}
		Range blockRange = (isBlock ? VHr(view, range) : default(Range));
		QDg result = new QDg(mergeAdjacentLines);
		if (range.StartPosition < firstLine.StartPosition)
		{
			_ = firstLine.PreviousLine;
		}
		foreach (ITextViewLine viewLine in visibleViewLines)
		{
			if (range.EndPosition < viewLine.StartPosition)
			{
				break;
			}
			if (!(range.StartPosition < viewLine.MaxPosition))
			{
				continue;
			}
			TextPositionRange lineRange;
			if (isBlock)
			{
				lineRange = new TextPositionRange(viewLine.LocationToPosition(blockRange.Min, LocationToPositionAlgorithm.BestFit, true), viewLine.LocationToPosition(blockRange.Max, LocationToPositionAlgorithm.BestFit, true));
			}
			else
			{
				TextPosition lineEnd = viewLine.EndPositionIncludingLineTerminator;
				// The start is clamped to this line. The end is the exact range end when the range
				// stops on this line at a hard break or on the last line, otherwise the line
				// terminator's end, and it is then capped at the range end.
				TextPosition start = TextPosition.Last(viewLine.StartPosition, range.StartPosition);
				TextPosition end;
				if ((viewLine.HasHardLineBreak || viewLine.IsLastLine) && range.EndPosition.Line == lineEnd.Line)
				{
					end = range.EndPosition;
				}
				else
				{
					end = TextPosition.Last(range.StartPosition, lineEnd);
				}
				lineRange = new TextPositionRange(start, TextPosition.First(end, range.EndPosition));
			}
			foreach (TextBounds textBounds in viewLine.GetTextBounds(lineRange))
			{
				Rectangle rect = textBounds.Rect;
				// A zero-width bound is widened to 1 pixel so it still paints.
				rect.Width = Math.Max(1, rect.Width);
				result.AddRectangle(rect);
			}
			result.EndLine();
		}
		return result;
	}

	/// <summary>
	/// Unions the tops and bottoms of the visible lines that intersect the range into one band at x
	/// 0 with a fixed width. Returns null when none intersect, since the top then stays at
	/// int.MaxValue.
	/// </summary>
	public static Rectangle? qHl(IEditorView view, ITextRangeProvider textRangeProvider)
	{
		if (textRangeProvider == null)
		{
			throw new ArgumentNullException(EncodedStrings.Get(220220));
		}
		TextRange normalizedTextRange = textRangeProvider.TextRange.NormalizedTextRange;
		if (normalizedTextRange.IsZeroLength)
		{
			return null;
		}
		List<ITextViewLine> list = new List<ITextViewLine>(view.VisibleViewLines);
		if (list == null || list.Count == 0)
		{
			return null;
		}
		int num = int.MaxValue;
		int num2 = 0;
		foreach (ITextViewLine current in list)
		{
			if (!current.TextRange.IntersectsWith(normalizedTextRange))
			{
				continue;
			}
			Rectangle textBounds = current.TextBounds;
			num = Math.Min(num, textBounds.Top);
			num2 = Math.Max(num2, textBounds.Bottom);
		}
		if (num >= num2)
		{
			return null;
		}
		return new Rectangle(0, num, 1000000, num2 - num);
	}

	public static Range VHr(IEditorView view, TextPositionRange range)
	{
		ITextViewLine textViewLine = ((ITextView)view).GetViewLine(range.StartPosition);
		ITextViewLine textViewLine2 = (range.IsZeroLength ? textViewLine : ((ITextView)view).GetViewLine(range.EndPosition));
		TextBounds characterBounds = textViewLine.GetCharacterBounds(range.StartPosition);
		TextBounds characterBounds2 = (range.IsZeroLength ? characterBounds : textViewLine2.GetCharacterBounds(range.EndPosition));
		// Uses each character's leading edge (Left for left-to-right, Right otherwise), rounded
		// away from zero, so 12.5 becomes 13; Normalize then orders the pair.
		Range result = new Range((int)Math.Round((double)(characterBounds.IsLeftToRight ? characterBounds.Left : characterBounds.Right), MidpointRounding.AwayFromZero), (int)Math.Round((double)(characterBounds2.IsLeftToRight ? characterBounds2.Left : characterBounds2.Right), MidpointRounding.AwayFromZero));
		result.Normalize();
		return result;
	}

	/// <summary>
	/// Fills every stored rectangle shifted by (x, y). A null context throws before the brush is
	/// checked.
	/// </summary>
	public void JH6(TextViewDrawContext context, int x, int y, Brush brush)
	{
		if (context != null)
		{
			if (brush != null)
			{
				foreach (Rectangle current in rectangles)
				{
					context.FillRectangle(new Rectangle(x + current.X, y + current.Y, current.Width, current.Height), brush);
				}
				return;
			}
			throw new ArgumentNullException(EncodedStrings.Get(220248));
		}
		throw new ArgumentNullException(EncodedStrings.Get(382));
	}

	internal static bool AES()
	{
		return DEO == null;
	}

	internal static QDg dEo()
	{
		return DEO;
	}
}
