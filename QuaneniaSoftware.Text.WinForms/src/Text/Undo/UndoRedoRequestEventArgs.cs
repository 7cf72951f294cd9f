using System;

namespace QuaneniaSoftware.Text.Undo {

    /// <summary>
    /// Provides notification parameters based on undo and redo requests.
    /// </summary>
    public class UndoRedoRequestEventArgs : EventArgs {

        /// <summary>
        /// Backs the handled flag exposed through GetHandled and SetHandled, and stays false until
        /// SetHandled is called.
        /// </summary>
        private bool _cancel;
        private ITextDocument _document;
        private bool _isUndo;
        private IUndoableTextChange _textChange;
    
		/// <summary>
		/// Initializes an instance of the <see cref="UndoRedoRequestEventArgs"/> class.
		/// </summary>
		/// <param name="document">The <see cref="ITextDocument"/> affected.</param>
		/// <param name="textChange">The <see cref="IUndoableTextChange"/> to undo.</param>
		/// <param name="isUndo">Whether an undo or redo operation is occurring.</param>
		public UndoRedoRequestEventArgs(ITextDocument document, IUndoableTextChange textChange, bool isUndo) {
			// No argument is checked for null, so Document and TextChange may be null.
			this.Document = document;
			this.TextChange = textChange;
			this.IsUndo = isUndo;
		}

        /// <summary>
        /// Gets whether the request has been handled.
        /// </summary>
        /// <returns><c>true</c> if the request has been handled; otherwise, <c>false</c>.</returns>
        internal bool GetHandled() {
            return _cancel;
        }

        /// <summary>
        /// Sets whether the request has been handled.
        /// </summary>
        /// <param name="value">Whether the request has been handled.</param>
        internal void SetHandled(bool value) {
            _cancel = value;
        }

        /// <summary>
        /// Gets the <see cref="ITextDocument"/> affected.
        /// </summary>
        public ITextDocument Document {
		    get {
			    return _document;
		    }
            // Document and IsUndo are fixed once the constructor has run.
            private set {
                _document = value;
            }
        }

        /// <summary>
        /// Gets whether an undo or redo operation is occurring.
        /// </summary>
	    public bool IsUndo { 
		    get {
			    return _isUndo;
		    }
            private set {
                _isUndo = value;
            }
        }

        /// <summary>
        /// Gets the <see cref="IUndoableTextChange"/> to undo.
        /// </summary>
        public IUndoableTextChange TextChange { 
		    get {
			    return _textChange;
		    }
		    // The setter is internal, so code in this assembly can swap the change after
		    // construction while outside handlers only read it.
		    internal set {
                _textChange = value;
            }
        }
    
    }

}
