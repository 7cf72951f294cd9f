/*
 * Holds a plain string as a leaf of the TextSegment tree, with its line-break offsets computed
 * once in the constructor, and answers length, character, copy, substring and line queries
 * straight from that string. BuildFromText turns text into segments: empty input yields one shared
 * empty leaf, and longer input is cut into leaves of at most 10000 characters joined by
 * ConcatTextNode.Concatenate.
 */
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Utility;
using System;

namespace QuaneniaSoftware.Internal;

internal sealed class TextLeaf : TextSegment
{
    private string text;

    private int length;

    /// <summary>
    /// Searched with Array.BinarySearch, so it must be in ascending order.
    /// </summary>
    private int[] lineBreakOffsets;

    /// <summary>
    /// One leaf shared by every null or empty input to BuildFromText.
    /// </summary>
    private static readonly TextSegment emptyText;

    private TextLeaf(string text)
    {
        this.text = text;
        length = text.Length;
        lineBreakOffsets = StringHelper.GetLineBreakOffsets(text);
    }

    internal static TextSegment BuildFromText(string text)
    {
        if (string.IsNullOrEmpty(text))
        {
            return emptyText;
        }
        int textLength = text.Length;
        if (textLength <= 10000)
        {
            return new TextLeaf(text);
        }
        TextSegment result = new TextLeaf(text.Substring(0, 10000));
        int i = 10000;
        // The strict comparison leaves the final chunk, whether full or partial, to the tail
        // branch, so no empty leaf is made: 25000 characters give leaves 0-9999, 10000-19999 and
        // 20000-24999, and 20000 characters give two full leaves.
        while (i + 10000 < textLength)
        {
            result = ConcatTextNode.Concatenate(result, new TextLeaf(text.Substring(i, 10000)));
            i += 10000;
        }
        if (i < textLength)
        {
            result = ConcatTextNode.Concatenate(result, new TextLeaf(text.Substring(i, textLength - i)));
        }
        return result;
    }

    public sealed override void CopyTo(int sourceIndex, char[] destination, int destinationIndex, int count)
    {
        text.CopyTo(sourceIndex, destination, destinationIndex, count);
    }

    public sealed override int Depth()
    {
        return 0;
    }

    public sealed override int GetLineIndex(int offset)
    {
        if (offset < 0 || offset > length)
        {
            throw new ArgumentOutOfRangeException(ResourceStrings.GetString(6046));
        }
        // A match returns its own index, and a miss returns the complement of the insertion point;
        // with breaks [4, 9], offset 4 gives 0, offset 5 gives 1 and offset 10 gives 2.
        int index = Array.BinarySearch(lineBreakOffsets, offset);
        if (index < 0)
        {
            return ~index;
        }
        return index;
    }

    public sealed override TextRange GetLineTextRange(int lineIndex)
    {
        int[] breakOffsets = lineBreakOffsets;
        int breakCount = breakOffsets.Length;
        // A line starts one past the previous break and ends at its own break, or at length for
        // the last line: breaks [4, 9] in 12 characters give (0,4), (5,9) and (10,12).
        int startOffset = ((lineIndex < 0 || lineIndex > breakCount) ? throw new ArgumentOutOfRangeException(ResourceStrings.GetString(5976)) : ((lineIndex != 0) ? (breakOffsets[lineIndex - 1] + 1) : 0));
        int endOffset = ((lineIndex < breakCount) ? breakOffsets[lineIndex] : length);
        return new TextRange(startOffset, endOffset);
    }

    public sealed override bool IsLeaf()
    {
        return true;
    }

    public sealed override TextSegment LeftChild()
    {
        return null;
    }

    public sealed override int Length
    {
        get
        {
            return length;
        }
    }

    public sealed override int LineCount()
    {
        return lineBreakOffsets.Length;
    }

    public sealed override TextSegment RightChild()
    {
        return null;
    }

    public sealed override TextSegment Substring(int startIndex, int endIndex)
    {
        if (startIndex < 0)
        {
            throw new ArgumentOutOfRangeException(ResourceStrings.GetString(5998));
        }
        if (endIndex > length)
        {
            throw new ArgumentOutOfRangeException(ResourceStrings.GetString(6024));
        }
        // Given the bounds above, a span as long as the leaf is the whole leaf, so it is reused.
        if (endIndex - startIndex == length)
        {
            return this;
        }
        return BuildFromText(text.Substring(startIndex, endIndex - startIndex));
    }

    public sealed override char this[int index]
    {
        get
        {
            return text[index];
        }
    }

    public sealed override string ToString()
    {
        return text;
    }

    public sealed override string ToString(int startIndex, int endIndex)
    {
        return text.Substring(startIndex, endIndex - startIndex);
    }

    static TextLeaf()
    {
        emptyText = new TextLeaf(string.Empty);
    }
}
