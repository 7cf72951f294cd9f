using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Implementation;
using QuaneniaSoftware.Text.Lexing;
using QuaneniaSoftware.Text.Utility;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation {

	/// <summary>
	/// Provides the base of a smart <see cref="IIndentProvider"/> for a language whose blocks open and close with delimiter
	/// tokens, such as curly braces: a close delimiter typed as the first text of its line moves to the indent that the
	/// language gives it.
	/// </summary>
	public abstract class DelimiterIndentProvider : IIndentProvider, IEditorDocumentTextChangeEventSink {

		/// <summary>
		/// Gets or sets whether a close square brace typed as the first text of its line is indented as a close curly brace is.
		/// </summary>
		/// <value><c>true</c> if square braces are indented too; otherwise, <c>false</c>.</value>
		public bool CanAutoIndentSquareBraces { get; set; }

		/// <summary>
		/// Gets or sets the token identifier of a close curly brace.
		/// </summary>
		public int CloseCurlyBraceTokenId { get; set; } = -1;

		/// <summary>
		/// Gets or sets the token identifier of a close square brace.
		/// </summary>
		public int CloseSquareBraceTokenId { get; set; } = -1;

		/// <summary>
		/// Gets or sets the token identifier of an open curly brace.
		/// </summary>
		public int OpenCurlyBraceTokenId { get; set; } = -1;

		/// <summary>
		/// Gets or sets the token identifier of an open square brace.
		/// </summary>
		public int OpenSquareBraceTokenId { get; set; } = -1;

		/// <summary>
		/// Gets how new lines are indented.
		/// </summary>
		/// <value><see cref="IndentMode.Smart"/>.</value>
		public virtual IndentMode Mode => IndentMode.Smart;

		/// <summary>
		/// Returns the indent amount, in columns, of a line that starts at an offset.
		/// </summary>
		/// <param name="snapshotOffset">The offset where the line's text starts.</param>
		/// <param name="defaultAmount">The indent amount that block indentation would give.</param>
		/// <returns>The indent amount.</returns>
		public abstract int GetIndentAmount(TextSnapshotOffset snapshotOffset, int defaultAmount);

		/// <summary>
		/// Called after the text of the editor's document changed: a close delimiter typed as the first text of its line is
		/// indented.
		/// </summary>
		/// <param name="editor">The <see cref="SyntaxEditor"/>.</param>
		/// <param name="e">The data of the change.</param>
		protected virtual void OnDocumentTextChanged(SyntaxEditor editor, EditorSnapshotChangedEventArgs e) {
			// A derived provider that already changed the text has handled the typing.
			if ((editor == null) || (e == null) || editor.Document.IsReadOnly || (e.TypedText?.Length != 1) || (e.NewSnapshot != editor.Document.CurrentSnapshot))
				return;

			int offset = e.TextChange.Operations[0].InsertionEndOffset - 1;
			IToken token = e.NewSnapshot.GetReader(offset).Token;
			if ((token == null) || (token.StartOffset != offset)
				|| ((token.Id != this.CloseCurlyBraceTokenId) && (!this.CanAutoIndentSquareBraces || (token.Id != this.CloseSquareBraceTokenId))))
				return;

			ITextSnapshotLine line = e.NewSnapshot.Lines[token.StartPosition.Line];
			if (line.FirstNonWhitespaceCharacterOffset != offset)
				return;
			int indentAmount = this.GetIndentAmount(new TextSnapshotOffset(e.NewSnapshot, offset), line.IndentAmount);
			if (indentAmount != line.IndentAmount) {
				ITextChange change = e.NewSnapshot.CreateTextChange(TextChangeTypes.AutoIndent, new TextChangeOptions() { RetainSelection = true });
				change.ReplaceText(new TextRange(line.StartOffset, offset), StringHelper.GetIndentText(editor.Document.AutoConvertTabsToSpaces, editor.Document.TabSize, indentAmount));
				change.Apply();
			}
		}

		/// <summary>
		/// Called before the text of the editor's document changes.
		/// </summary>
		/// <param name="editor">The <see cref="SyntaxEditor"/>.</param>
		/// <param name="e">The data of the change.</param>
		protected virtual void OnDocumentTextChanging(SyntaxEditor editor, EditorSnapshotChangingEventArgs e) {
		}

		void IEditorDocumentTextChangeEventSink.NotifyDocumentTextChanged(SyntaxEditor editor, EditorSnapshotChangedEventArgs e) {
			this.OnDocumentTextChanged(editor, e);
		}

		void IEditorDocumentTextChangeEventSink.NotifyDocumentTextChanging(SyntaxEditor editor, EditorSnapshotChangingEventArgs e) {
			this.OnDocumentTextChanging(editor, e);
		}

	}

}
