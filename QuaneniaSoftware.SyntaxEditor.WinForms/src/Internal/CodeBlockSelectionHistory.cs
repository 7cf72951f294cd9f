/*
 * Supports growing a selection to successively larger enclosing code blocks and stepping back
 * again. Expand asks the document language's code block finder for the block that contains a
 * range. When a block is found, Expand pushes the range it started from, and RestorePrevious pops
 * those ranges in reverse order. TextSnapshotRange.Deleted serves as the "no result" value
 * throughout.
 */
namespace QuaneniaSoftware.Internal;

using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Analysis;
using System.Collections.Generic;

internal class CodeBlockSelectionHistory
{
    /// <summary>
    /// Null while empty. It is created on the first push and dropped when the last entry is popped.
    /// </summary>
    private Stack<TextSnapshotRange> rangeStack;

    private static TextSnapshotRange FindContainingCodeBlock(TextSnapshotRange range)
    {
        // Deleted is returned for a deleted range, a document that is not a code document, a
        // missing language or a missing finder.
        if (range.IsDeleted)
            return TextSnapshotRange.Deleted;
        ICodeDocument document = (object) range.Snapshot.Document as ICodeDocument;
        if (document == null || document.Language == null)
            return TextSnapshotRange.Deleted;
        ICodeBlockFinder codeBlockFinder = document.Language.GetCodeBlockFinder();
        if (codeBlockFinder == null)
            return TextSnapshotRange.Deleted;
        return codeBlockFinder.FindContaining(range);
    }

    private TextSnapshotRange PopRange()
    {
        if (this.rangeStack != null)
        {
            TextSnapshotRange snapshotRange = this.rangeStack.Pop();
            // Emptying the stack resets it to null, so a further pop returns Deleted instead of
            // throwing.
            if (this.rangeStack.Count == 0)
                this.Clear();
            return snapshotRange;
        }
        return TextSnapshotRange.Deleted;
    }

    private void PushRange(TextSnapshotRange range)
    {
        if (this.rangeStack == null)
            this.rangeStack = new Stack<TextSnapshotRange>();
        this.rangeStack.Push(range);
    }

    public void Clear()
    {
        this.rangeStack = (Stack<TextSnapshotRange>) null;
    }

    public TextSnapshotRange RestorePrevious()
    {
        return this.PopRange();
    }

    public TextSnapshotRange Expand(TextSnapshotRange range)
    {
        TextSnapshotRange textSnapshotRange = FindContainingCodeBlock(range);
        if (textSnapshotRange.IsDeleted)
            return textSnapshotRange;
        // The range is pushed only after a block is found, so a failed expand leaves the history
        // unchanged.
        this.PushRange(range);
        return textSnapshotRange;
    }
}
