/*
 * Stores a start and an end offset that are set only through the constructor's private setters,
 * and compares ranges by value. Nothing checks that the start lies before the end.
 */
namespace QuaneniaSoftware.Internal;

using System.Runtime.CompilerServices;

internal class TextRange
{
    
    // Fields
    private int fStartOffset;
    private int fEndOffset;
    internal static TextRange Instance;

    // Methods
    public TextRange(int startOffset, int endOffset)
    {
        this.StartOffset = startOffset;
        this.EndOffset = endOffset;
    }

    public override bool Equals(object obj)
    {
        // Null and non-TextRange objects compare unequal, and instances of subclasses pass the
        // type test.
        if ((obj == null) || !(obj is TextRange))
        {
            return false;
        }
        TextRange range = (TextRange) obj;
        if (this.StartOffset != range.StartOffset)
        {
            return false;
        }
        return (this.EndOffset == range.EndOffset);
    }

    public override int GetHashCode()
    {
        // Equal ranges hash alike. XOR also makes swapped pairs collide: (3,5) and (5,3) both give
        // 6.
        return (this.StartOffset ^ this.EndOffset);
    }

    public override string ToString()
    {
        // For example, a range from 3 to 5 yields "TextRange: 3 to 5.".
        return "TextRange: " + this.StartOffset.ToString() + " to " + this.EndOffset.ToString() + ".";
    }

    internal static bool IsInstanceNull()
    {
        return Instance == null;
    }

    internal static TextRange GetInstance()
    {
        return Instance;
    }

    // Properties
    public int StartOffset
    {
        get
        {
            return this.fStartOffset;
        }
        private set
        {
            this.fStartOffset = value;
        }
    }

    public int EndOffset
    {
        get
        {
            return this.fEndOffset;
        }
        private set
        {
            this.fEndOffset = value;
        }
    }
}
