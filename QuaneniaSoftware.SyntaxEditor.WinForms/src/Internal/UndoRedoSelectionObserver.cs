namespace QuaneniaSoftware.Internal
{
    using System.Collections.Generic;
    using QuaneniaSoftware.Text;
    using QuaneniaSoftware.Text.Analysis;
    
    /// <summary>
    /// Represents a helper that observes undos and redos to determine an operation's most logical selection bounds.
    /// </summary>
    internal class UndoRedoSelectionObserver 
    {
        private Stack<TextSnapshotRange> stack;
        
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="UndoRedoSelectionObserver"/> class.
        /// </summary>
        public UndoRedoSelectionObserver()
        {
        }

        #endregion
        
        #region Internal Methods 
        #region GetCodeBlock
        /// <summary>
        /// Returns a <see cref="TextSnapshotRange"/> for the current undo/redo operation's most logical text selection.
        /// </summary>
        /// <param name="textSnapshotRange">The <see cref="TextSnapshotRange"/>.</param>
        /// <returns>A <see cref="TextSnapshotRange"/> for the current undo/redo operation's most logical text selection.</returns>
        private static TextSnapshotRange GetCodeBlock(TextSnapshotRange textSnapshotRange) 
        {
            // Every path that cannot find a code block, whether the range is deleted, the document
            // is not a code document, or there is no language or no finder, returns Deleted as a
            // "no block" marker.
            if (textSnapshotRange.IsDeleted) return TextSnapshotRange.Deleted;
            var doc = textSnapshotRange.Snapshot.Document as ICodeDocument;
            if (doc == null) return TextSnapshotRange.Deleted;
            ISyntaxLanguage language = doc.Language;
            if (language == null) return TextSnapshotRange.Deleted;
            ICodeBlockFinder codeBlockFinder = language.GetCodeBlockFinder();
            if (codeBlockFinder == null) return TextSnapshotRange.Deleted;
            return codeBlockFinder.FindContaining(textSnapshotRange);
        }
        #endregion
        
        #region PopTextSnapshotRange
        /// <summary>
        /// Pops the current <see cref="TextSnapshotRange"/>.
        /// </summary>
        /// <returns>The current <see cref="TextSnapshotRange"/>.</returns>
        private TextSnapshotRange PopTextSnapshotRange() 
        {
            if (this.stack != null) 
            {
                // When the stack is null, Deleted is returned instead of throwing. A non-null
                // stack is never empty here, because popping the last item resets it to null.
                TextSnapshotRange result = this.stack.Pop();
                // Dropping the empty stack keeps the rule that a non-null stack always holds at
                // least one range.
                if (this.stack.Count == 0)
                    this.Reset();
                return result;
            }
            return TextSnapshotRange.Deleted;
        }
        #endregion
        
        #region PushTextSnapshotRange
        /// <summary>
        /// Pushes a <see cref="TextSnapshotRange"/> onto the stack.
        /// </summary>
        /// <param name="textSnapshotRange">The <see cref="TextSnapshotRange"/>.</param>
        private void PushTextSnapshotRange(TextSnapshotRange textSnapshotRange) 
        {
            // The stack is created only on the first push and released again once it is emptied.
            if (this.stack == null)
                this.stack = new Stack<TextSnapshotRange>();
            this.stack.Push(textSnapshotRange);
        }
        #endregion
        #endregion
        
        #region Public Methods 
        #region Reset
        /// <summary>
        /// Resets the internal data.
        /// </summary>
        public void Reset() 
        {
            this.stack = null;
        }
        #endregion
        
        #region Shift
        /// <summary>
        /// Returns the current popped <see cref="TextSnapshotRange"/>.
        /// </summary>
        /// <returns>The current <see cref="TextSnapshotRange"/>.</returns>
        public TextSnapshotRange Shift() 
        {
            // Despite its name, this pops the range pushed most recently, which is LIFO order, not
            // queue order.
            return this.PopTextSnapshotRange();
        }
        #endregion
        
        #region Unshift
        /// <summary>
        /// Pushes the <see cref="TextSnapshotRange"/> onto the stack.
        /// </summary>
        /// <param name="textSnapshotRange">The <see cref="TextSnapshotRange"/>.</param>
        /// <returns>The code block that contains the <see cref="TextSnapshotRange"/>.</returns>
        public TextSnapshotRange Unshift(TextSnapshotRange textSnapshotRange) 
        {
            // Only ranges that lie inside a code block are recorded. For any other range, Deleted
            // is returned and nothing is pushed, so the stack and the operations it tracks can
            // drift apart.
            TextSnapshotRange last = GetCodeBlock(textSnapshotRange);
            if (last.IsDeleted) return last;
            // The raw range is pushed, not the block that contains it, while the caller receives
            // the block.
            this.PushTextSnapshotRange(textSnapshotRange);
            return last;
        }
        #endregion
        #endregion
    }
    }
