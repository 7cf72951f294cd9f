/*
 * Defines the members shared by the nodes of a text tree and builds replacement on top of them.
 * Replace checks the outer bounds and turns the new text into segments with
 * TextLeaf.BuildFromText. ReplaceCore then joins the kept prefix [0, startOffset), the new text
 * and the kept suffix [endOffset, Length) using Substring and ConcatTextNode.Concatenate. It
 * returns a new segment rather than assigning to this one.
 */
using QuaneniaSoftware.Text;
using System;

namespace QuaneniaSoftware.Internal;

internal abstract class TextSegment
{
    public abstract void CopyTo(int sourceIndex, char[] destination, int destinationIndex, int count);

    public abstract int Depth();

    public abstract int GetLineIndex(int offset);

    public abstract TextRange GetLineTextRange(int lineIndex);

    public abstract bool IsLeaf();

    public abstract TextSegment LeftChild();

    public abstract int Length { get; }

    public abstract int LineCount();

    public abstract TextSegment RightChild();

    public abstract TextSegment Substring(int startIndex, int endIndex);

    public abstract char this[int index] { get; }

    public abstract string ToString(int startIndex, int endIndex);

    public TextSegment Replace(int startOffset, int endOffset, string text)
    {
        if (startOffset < 0)
        {
            throw new ArgumentOutOfRangeException(ResourceStrings.GetString(5998));
        }
        if (endOffset > Length)
        {
            throw new ArgumentOutOfRangeException(ResourceStrings.GetString(6024));
        }
        return ReplaceCore(0, startOffset, TextLeaf.BuildFromText(text), endOffset, Length);
    }

    /// <summary>
    /// Despite their names, the first pair of offsets bounds the kept prefix and the second pair
    /// bounds the kept suffix.
    /// </summary>
    private TextSegment ReplaceCore(int currentStartOffset, int currentEndOffset, TextSegment newText, int newStartOffset, int newEndOffset)
    {
        int prefixLength = currentEndOffset - currentStartOffset;
        int suffixLength = newEndOffset - newStartOffset;
        if (newText == null || newText.Length == 0)
        {
            if (prefixLength == 0)
            {
                return Substring(newStartOffset, newEndOffset);
            }
            if (suffixLength == 0)
            {
                return Substring(currentStartOffset, currentEndOffset);
            }
            // With no new text, a prefix and suffix that together cover the full length mean
            // nothing is removed, so this segment is returned as is.
            if (prefixLength + suffixLength == Length)
            {
                return this;
            }
            return ConcatTextNode.Concatenate(Substring(currentStartOffset, currentEndOffset), Substring(newStartOffset, newEndOffset));
        }
        if (prefixLength == 0)
        {
            if (suffixLength > 0)
            {
                return ConcatTextNode.Concatenate(newText, Substring(newStartOffset, newEndOffset));
            }
            return newText;
        }
        if (suffixLength == 0)
        {
            return ConcatTextNode.Concatenate(Substring(currentStartOffset, currentEndOffset), newText);
        }
        // The shorter of prefix and suffix is joined to the new text first. For Length 100 and a
        // replace of 10..20, the 10-character prefix joins the new text before the 80-character
        // suffix is appended.
        if (prefixLength < suffixLength)
        {
            return ConcatTextNode.Concatenate(ConcatTextNode.Concatenate(Substring(currentStartOffset, currentEndOffset), newText), Substring(newStartOffset, newEndOffset));
        }
        return ConcatTextNode.Concatenate(Substring(currentStartOffset, currentEndOffset), ConcatTextNode.Concatenate(newText, Substring(newStartOffset, newEndOffset)));
    }
}
