using QuaneniaSoftware.Text;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives;

namespace QuaneniaSoftware.Internal {
	partial class ViewScroller {
	
		/// <summary>
		/// Holds a snapshot of an editor view's scroll state and first visible position so a scroll
		/// that moved the view backwards can be undone.
		/// </summary>
		private class ScrollSaver {
			private EditorView editorView;
			private TextPosition firstOldVisibleViewLinePosition;
			private TextViewScrollState scrollState;

			/// <summary>
			/// Initializes a new instance of the <see cref="ScrollSaver"/> class.
			/// </summary>
			/// <param name="editorView">The <see cref="EditorView"/> to save/restore.</param>
			public ScrollSaver(EditorView editorView) : base() {
				this.editorView = editorView;
				this.FirstOldVisibleViewLinePosition = editorView.VisibleViewLines.FirstVisiblePosition;
				this.ScrollState = editorView.ScrollState;
			}

			/// <summary>
			/// Gets the previous <see cref="TextPosition"/> for the first visible line.
			/// </summary>
			/// <value>The previous <see cref="TextPosition"/> for the first visible line.</value>
			public TextPosition FirstOldVisibleViewLinePosition {
				get { return this.firstOldVisibleViewLinePosition; }
				private set { this.firstOldVisibleViewLinePosition = value; }
			}

			/// <summary>
			/// Restores only when the first visible position now comes before the saved one. The
			/// current horizontal amount is kept, so only the vertical part is rolled back.
			/// </summary>
			public void Restore() {
				// Check if its position is now different
				if (this.editorView.VisibleViewLines.FirstVisiblePosition < this.FirstOldVisibleViewLinePosition) {
					TextViewScrollState scrollState = this.ScrollState;
					scrollState.HorizontalAmount = this.editorView.ScrollState.HorizontalAmount;
					this.editorView.Scroller.ScrollTo(scrollState);
				}
			}

			/// <summary>
			/// Gets or sets a <see cref="TextViewScrollState"/> value representing the state of the vertical and horizontal scroll positions.
			/// </summary>
			/// <value>
			/// A <see cref="TextViewScrollState"/> value representing the state of the vertical and horizontal scroll 
			/// positions.  The default is a default initialized <see cref="TextViewScrollState"/> value.
			/// </value>
			public TextViewScrollState ScrollState {
				get { return this.scrollState; }
				private set { this.scrollState = value; }
			}
		}
	}
}
