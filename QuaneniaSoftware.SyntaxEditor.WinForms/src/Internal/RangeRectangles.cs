using System.Collections.Generic;
using System.Drawing;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Utility;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;

namespace QuaneniaSoftware.Internal;

internal class RangeRectangles
{
	private List<Rectangle> rectangles;

	private int previousLineEnd;

	private int previousLineStart;

	private bool adaptToFonts;

	private static RangeRectangles? instance;

	/// <summary>
	/// Initializes a new instance of the <see cref="T:QuaneniaSoftware.Internal.RangeRectangles" /> class.
	/// </summary>
	/// <param name="adaptToFonts">Whether to adapt the lines to fonts.</param>
	public RangeRectangles(bool adaptToFonts)
	{
		RuntimeInitializer.Initialize();
		rectangles = new List<Rectangle>();
		this.adaptToFonts = adaptToFonts;
	}

	/// <summary>
	/// Occurs when a bounding <see cref="T:System.Drawing.Rectangle" /> was found.
	/// </summary>
	/// <param name="bounds">A <see cref="T:System.Drawing.Rectangle" /> that has been located.</param>
	private void AddBounds(Rectangle bounds)
	{
		if (adaptToFonts)
		{
			// Only rectangles from the previous line are checked; CompleteLine keeps
			// previousLineStart and previousLineEnd marking that line.
			for (int i = previousLineStart; i < previousLineEnd; i++)
			{
				Rectangle rectangle = rectangles[i];
				// Where the previous line's rectangle ends exactly on this one's top and they
				// overlap horizontally, a one-pixel strip is added over the shared width; for
				// example X 10..50 over X 30..80 gives a strip at X 30, width 20.
				if (rectangle.Bottom == bounds.Y && rectangle.X < bounds.Right && rectangle.Right > bounds.X)
				{
					int num = System.Math.Max(bounds.X, rectangle.X);
					int width = System.Math.Max(0, System.Math.Min(bounds.Right, rectangle.Right) - num);
					rectangles.Add(new Rectangle(num, bounds.Y, width, 1));
				}
			}
		}
		// With font adaptation the rectangle is moved down by one pixel and made one pixel
		// shorter, leaving room for the strip; the height never goes below zero.
		int num2 = (adaptToFonts ? 1 : 0);
		rectangles.Add(new Rectangle(bounds.X, bounds.Y + num2, bounds.Width, System.Math.Max(0, bounds.Height - num2)));
	}

	/// <summary>
	/// Updates the index tracking.
	/// </summary>
	private void CompleteLine()
	{
		// Marks the rectangles added since the last call as the previous line for the next
		// AddBounds.
		previousLineStart = previousLineEnd;
		previousLineEnd = rectangles.Count;
	}

	/// <summary>
	/// Converts the <see cref="T:QuaneniaSoftware.Text.TextPositionRange" /> to rectangles within the current view.
	/// </summary>
	/// <param name="view">The <see cref="T:QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IEditorView" />.</param>
	/// <param name="range">The range.</param>
	/// <param name="useLocationRange">Whether each line covers the horizontal locations of the range's start and end.</param>
	/// <param name="adaptToFonts">Whether to adapt the lines to fonts.</param>
	public static RangeRectangles? FromRange(IEditorView view, TextPositionRange range, bool useLocationRange, bool adaptToFonts)
	{
		if (!range.IsZeroLength)
		{
			// After normalizing, the start is at or before the end, which the checks below rely
			// on.
			range.Normalize();
			ITextViewLineCollection visibleViewLines = view.VisibleViewLines;
			if (visibleViewLines.Count == 0)
			{
				return null;
			}
			ITextViewLine iTextViewLine = visibleViewLines[0];
			ITextViewLine iTextViewLine2 = visibleViewLines[visibleViewLines.Count - 1];
			// A range wholly above or below the visible lines produces no rectangles.
			if (range.EndPosition < iTextViewLine.StartPosition || range.StartPosition > iTextViewLine2.MaxPosition)
			{
				return null;
			}
			Range range2 = (useLocationRange ? GetHorizontalRange(view, range) : default(Range));
			Range range3 = range2;
			RangeRectangles result = new RangeRectangles(adaptToFonts);
			foreach (ITextViewLine item in visibleViewLines)
			{
				if (range.EndPosition < item.StartPosition)
				{
					// Lines are in order, so once a line starts after the range ends no later line
					// can overlap.
					break;
				}
				TextPosition maxPosition = item.MaxPosition;
				// Lines that end at or before the range start are skipped.
				if (!(range.StartPosition < maxPosition))
				{
					continue;
				}
				TextPositionRange range4;
				if (useLocationRange)
				{
					range4 = new TextPositionRange(item.LocationToPosition(range3.Min, LocationToPositionAlgorithm.BestFit, true), item.LocationToPosition(range3.Max, LocationToPositionAlgorithm.BestFit, true));
				}
				else
				{
					TextPosition endPositionIncludingLineTerminator = item.EndPositionIncludingLineTerminator;
					TextPosition first = TextPosition.Last(item.StartPosition, range.StartPosition);
					TextPosition second;
					// The range end is used as is only on a line ending in a hard break or the
					// last line, and only when the end is on that line's terminator line.
					if ((item.HasHardLineBreak || item.IsLastLine) && range.EndPosition.Line == endPositionIncludingLineTerminator.Line)
					{
						second = range.EndPosition;
					}
					else
					{
						second = TextPosition.Last(range.StartPosition, endPositionIncludingLineTerminator);
					}
					range4 = new TextPositionRange(first, TextPosition.First(second, range.EndPosition));
				}
				foreach (TextBounds textBound in item.GetTextBounds(range4))
				{
					Rectangle rectangle = textBound.Rect;
					// Each rectangle is at least one pixel wide, so an empty line inside the range
					// is still visible.
					rectangle.Width = System.Math.Max(1, rectangle.Width);
					result.AddBounds(rectangle);
				}
				result.CompleteLine();
			}
			return result;
		}
		return null;
	}

	/// <summary>
	/// Converts the range to point values within the current view.
	/// </summary>
	/// <param name="view">A <see cref="T:QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IEditorView" />.</param>
	/// <param name="range">A range.</param>
	public static Rectangle? GetLineBounds(IEditorView view, ITextRangeProvider range)
	{
		if (range == null)
		{
			throw new System.ArgumentNullException(EncodedStrings.Get(218280));
		}
		TextRange normalizedTextRange = range.TextRange.NormalizedTextRange;
		if (normalizedTextRange.IsZeroLength)
		{
			return null;
		}
		// Copying the visible lines into a new list means the null check below never succeeds.
		List<ITextViewLine> list = new List<ITextViewLine>(view.VisibleViewLines);
		if (list == null || list.Count == 0)
		{
			return null;
		}
		int num = int.MaxValue;
		int num2 = 0;
		foreach (ITextViewLine item in list)
		{
			if (item.TextRange.IntersectsWith(normalizedTextRange))
			{
				Rectangle textBounds = item.TextBounds;
				num = System.Math.Min(num, textBounds.Top);
				num2 = System.Math.Max(num2, textBounds.Bottom);
			}
		}
		// Without any overlapping line the top stays at int.MaxValue and the bottom at 0, so no
		// rectangle is returned.
		if (num >= num2)
		{
			return null;
		}
		// Spans a fixed width of 1000000 from x = 0 so it reaches across the whole line.
		return new Rectangle(0, num, 1000000, num2 - num);
	}

	/// <summary>
	/// Converts the <see cref="T:QuaneniaSoftware.Text.TextPositionRange" /> to a horizontal location range within the current view.
	/// </summary>
	/// <param name="view">The <see cref="T:QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IEditorView" />.</param>
	/// <param name="range">The range.</param>
	public static Range GetHorizontalRange(IEditorView view, TextPositionRange range)
	{
		ITextViewLine viewLine = view.GetViewLine(range.StartPosition);
		ITextViewLine textViewLine = (range.IsZeroLength ? viewLine : view.GetViewLine(range.EndPosition));
		TextBounds characterBounds = viewLine.GetCharacterBounds(range.StartPosition);
		TextBounds textBounds = (range.IsZeroLength ? characterBounds : textViewLine.GetCharacterBounds(range.EndPosition));
		// For right-to-left text the right edge is the leading edge; the value is rounded half
		// away from zero.
		int min = (int)System.Math.Round((double)(characterBounds.IsLeftToRight ? characterBounds.Left : characterBounds.Right), System.MidpointRounding.AwayFromZero);
		int num;
		if (!textBounds.IsLeftToRight)
		{
			num = textBounds.Right;
		}
		else
		{
			num = textBounds.Left;
		}
		Range result = new Range(min, (int)System.Math.Round((double)num, System.MidpointRounding.AwayFromZero));
		// Normalized so Min <= Max even when the end is left of the start, for example in
		// right-to-left text.
		result.Normalize();
		return result;
	}

	/// <summary>
	/// Draws the rectangles within the context of the specified device and brush.
	/// </summary>
	/// <param name="context">The text view draw context.</param>
	/// <param name="x">The X-offset to draw the rectangles.</param>
	/// <param name="y">The Y-offset to draw the rectangles.</param>
	/// <param name="brush">The brush to draw the rectangles.</param>
	public void Draw(TextViewDrawContext context, int x, int y, Brush brush)
	{
		if (context == null)
		{
			throw new System.ArgumentNullException(EncodedStrings.Get(284));
		}
		if (brush == null)
		{
			throw new System.ArgumentNullException(EncodedStrings.Get(218308));
		}
		foreach (Rectangle item in rectangles)
		{
			// The offsets are added at draw time, so the stored rectangles can be reused at any
			// origin.
			context.FillRectangle(new Rectangle(x + item.X, y + item.Y, item.Width, item.Height), brush);
		}
	}

	internal static bool HasNoInstance()
	{
		return instance == null;
	}

	internal static RangeRectangles GetInstance()
	{
		return instance;
	}
}
