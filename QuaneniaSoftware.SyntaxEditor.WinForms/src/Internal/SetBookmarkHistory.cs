/*
 * Records the ranges where bookmarks were set, on a stack that UndoLast pops last-in, first-out. A
 * range is recorded only if the document's language can find a code block containing it. The stack
 * is created on the first push and dropped again once it empties.
 */
using System.Collections.Generic;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Analysis;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;

namespace QuaneniaSoftware.Internal
{
    internal class SetBookmarkHistory
    {
        private Stack<TextSnapshotRange> undoStack;

        /// <summary>
        /// Returns TextSnapshotRange.Deleted as a "no block" marker in four cases: the range is
        /// deleted, the document is not an ICodeDocument, there is no language, or the language
        /// offers no code block finder.
        /// </summary>
        private static TextSnapshotRange GetCodeBlockRange(TextSnapshotRange range)
        {
            if (!range.IsDeleted && range.Snapshot.Document is ICodeDocument document)
            {
                if (document.Language?.GetCodeBlockFinder() is ICodeBlockFinder codeBlockFinder)
                    return codeBlockFinder.FindContaining(range);
            }
            return TextSnapshotRange.Deleted;
        }

        /// <summary>
        /// Dropping the stack when it empties means an empty stack never exists. UndoLast after the
        /// last pop therefore gets Deleted instead of an exception.
        /// </summary>
        private TextSnapshotRange PopUndoState()
        {
            if (undoStack != null)
            {
                TextSnapshotRange textSnapshotRange = undoStack.Pop();
                if (this.undoStack.Count == 0)
                    Reset();
                return textSnapshotRange;
            }
            return TextSnapshotRange.Deleted;
        }

        private void PushUndoState(TextSnapshotRange snapshotRange)
        {
            if (this.undoStack == null)
                this.undoStack = new Stack<TextSnapshotRange>();
            this.undoStack.Push(snapshotRange);
        }

        public void Reset()
        {
            if (this.undoStack == null)
                return;
            this.undoStack = null;
        }

        public TextSnapshotRange UndoLast() => PopUndoState();

        /// <summary>
        /// The caller gets the containing block's range, but the original range is what is pushed
        /// for undo. A Deleted result means nothing was recorded.
        /// </summary>
        public TextSnapshotRange TrackSetBookmark(TextSnapshotRange range)
        {
            TextSnapshotRange codeBlockRange = GetCodeBlockRange(range);
            if (codeBlockRange.IsDeleted)
                return codeBlockRange;
            PushUndoState(range);
            return codeBlockRange;
        }
    }
}
