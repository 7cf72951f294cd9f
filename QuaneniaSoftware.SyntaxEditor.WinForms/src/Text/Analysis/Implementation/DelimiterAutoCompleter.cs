namespace QuaneniaSoftware.Text.Analysis.Implementation {
	using System.Collections.Generic;
	using QuaneniaSoftware.Text;
	using QuaneniaSoftware.Text.Implementation;
	using QuaneniaSoftware.Text.Lexing;
	using QuaneniaSoftware.Text.Utility;
	using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;

	/// <summary>
	/// Completes delimiters as they are typed: an open curly brace, parenthesis or square brace, or the quote that opens a
	/// string, gets its closer after the caret, typing that closer just before it steps over it, and a line break typed just
	/// before it puts it on a line of its own.
	/// </summary>
	/// <remarks>The token identifiers tell a delimiter from the same character inside a comment or a string.</remarks>
	public class DelimiterAutoCompleter : IEditorDocumentTextChangeEventSink {

		private readonly List<TextSnapshotOffset> insertedCloserOffsets = new List<TextSnapshotOffset>();

		/// <summary>
		/// Gets or sets whether strings that a single quote opens are completed.
		/// </summary>
		/// <value><c>true</c> if single quotes are completed; otherwise, <c>false</c>.</value>
		public bool CanCompleteSingleQuotes { get; set; }

		/// <summary>
		/// Gets or sets the token identifier of an open curly brace.
		/// </summary>
		public int OpenCurlyBraceTokenId { get; set; } = -1;

		/// <summary>
		/// Gets or sets the token identifier of a string that a double quote opens.
		/// </summary>
		public int OpenDoubleQuoteTokenId { get; set; } = -1;

		/// <summary>
		/// Gets or sets the token identifier of an open parenthesis.
		/// </summary>
		public int OpenParenthesisTokenId { get; set; } = -1;

		/// <summary>
		/// Gets or sets the token identifier of a string that a single quote opens.
		/// </summary>
		public int OpenSingleQuoteTokenId { get; set; } = -1;

		/// <summary>
		/// Gets or sets the token identifier of an open square brace.
		/// </summary>
		public int OpenSquareBraceTokenId { get; set; } = -1;

		/// <summary>
		/// Returns the closer of a typed delimiter whose token is at the offset, or <c>null</c>.
		/// </summary>
		private string GetCloser(ITextSnapshot snapshot, int offset, char character) {
			IToken token = snapshot.GetReader(offset).Token;
			if ((token == null) || (token.StartOffset != offset))
				return null;
			switch (character) {
				case '{':
					return (token.Id == this.OpenCurlyBraceTokenId) ? "}" : null;
				case '(':
					return (token.Id == this.OpenParenthesisTokenId) ? ")" : null;
				case '[':
					return (token.Id == this.OpenSquareBraceTokenId) ? "]" : null;
				case '"':
				case '\'':
					// Only a string that the quote leaves open, which runs to the end of its line
					if (((character == '"') ? (token.Id != this.OpenDoubleQuoteTokenId) : (!this.CanCompleteSingleQuotes || (token.Id != this.OpenSingleQuoteTokenId)))
						|| ((token.Length > 1) && (snapshot[token.EndOffset - 1] == character)))
						return null;
					return character.ToString();
				default:
					return null;
			}
		}

		/// <summary>
		/// Puts a closer that was inserted for a delimiter, when a line break is typed just before it, on a line of its own at
		/// the indent of the opener's line, and indents the new line between them one level deeper.
		/// </summary>
		private void OnLineBreak(SyntaxEditor editor, EditorSnapshotChangedEventArgs e) {
			ITextSnapshot snapshot = editor.Document.CurrentSnapshot;
			int offset = new TextSnapshotOffset(e.NewSnapshot, e.TextChange.Operations[0].InsertionEndOffset).TranslateTo(snapshot, TextOffsetTrackingMode.Negative).Offset;
			foreach (TextSnapshotOffset closerOffset in this.insertedCloserOffsets) {
				if ((closerOffset.Snapshot.Document != snapshot.Document) || (closerOffset.TranslateTo(snapshot, TextOffsetTrackingMode.Positive).Offset != offset)
					|| (offset >= snapshot.Length) || (snapshot[offset] == '"') || (snapshot[offset] == '\''))
					continue;
				ITextSnapshotLine line = snapshot.Lines[snapshot.Lines.IndexOf(offset)];
				ITextSnapshotLine openerLine = snapshot.Lines[line.Index - 1];
				string openerIndent = snapshot.GetSubstring(new TextRange(openerLine.StartOffset, openerLine.FirstNonWhitespaceCharacterOffset));
				string indent = openerIndent + StringHelper.GetIndentText(editor.Document.AutoConvertTabsToSpaces, editor.Document.TabSize, editor.Document.TabSize);
				// Each operation's offsets are in the text as the earlier ones left it. The caret stays before the text inserted at
				// it, the closer's line, and follows the new line break and indent in place of those typed
				ITextChange change = snapshot.CreateTextChange(TextChangeTypes.AutoIndent, new TextChangeOptions() { RetainSelection = true });
				change.InsertText(offset, "\n" + openerIndent);
				change.InsertText(openerLine.EndOffset, "\n" + indent);
				change.DeleteText(new TextRange(openerLine.EndOffset + 1 + indent.Length, offset + 1 + indent.Length));
				change.Apply();
				return;
			}
		}

		void IEditorDocumentTextChangeEventSink.NotifyDocumentTextChanged(SyntaxEditor editor, EditorSnapshotChangedEventArgs e) {
			if ((editor != null) && !editor.Document.IsReadOnly && (e?.TextChange?.Type == TextChangeTypes.Enter) && (e.TextChange.Operations.Count == 1) && !e.TextChange.IsUndo && !e.TextChange.IsRedo)
				this.OnLineBreak(editor, e);
			string typedText = e?.TypedText;
			if ((editor == null) || editor.Document.IsReadOnly || (typedText?.Length != 1))
				return;

			// Another service may have changed the text since, such as an indent provider
			ITextSnapshot snapshot = editor.Document.CurrentSnapshot;
			int offset = new TextSnapshotOffset(e.NewSnapshot, e.TextChange.Operations[0].InsertionEndOffset - 1).TranslateTo(snapshot, TextOffsetTrackingMode.Negative).Offset;
			char character = typedText[0];

			// A closer typed just before one that was inserted for it steps over that one; closers of other documents, or
			// whose text is gone, are forgotten
			for (int index = this.insertedCloserOffsets.Count - 1; index >= 0; index--) {
				TextSnapshotOffset closerOffset = this.insertedCloserOffsets[index];
				if (closerOffset.Snapshot.Document == snapshot.Document)
					closerOffset = closerOffset.TranslateTo(snapshot, TextOffsetTrackingMode.Positive);
				if ((closerOffset.Snapshot != snapshot) || closerOffset.IsDeleted || (closerOffset.Offset >= snapshot.Length)) {
					this.insertedCloserOffsets.RemoveAt(index);
				}
				else if ((closerOffset.Offset == offset + 1) && (snapshot[offset + 1] == character)) {
					this.insertedCloserOffsets.RemoveAt(index);
					ITextChange deletion = snapshot.CreateTextChange(TextChangeTypes.AutoCorrect, new TextChangeOptions() { RetainSelection = true });
					deletion.DeleteText(new TextRange(offset + 1, offset + 2));
					deletion.Apply();
					return;
				}
			}

			string closer = this.GetCloser(snapshot, offset, character);
			if (closer == null)
				return;
			ITextChange change = snapshot.CreateTextChange(TextChangeTypes.AutoCorrect, new TextChangeOptions() { RetainSelection = true });
			change.InsertText(offset + 1, closer);
			change.Apply();
			this.insertedCloserOffsets.Add(new TextSnapshotOffset(editor.Document.CurrentSnapshot, offset + 1));
		}

		void IEditorDocumentTextChangeEventSink.NotifyDocumentTextChanging(SyntaxEditor editor, EditorSnapshotChangingEventArgs e) {
		}

	}
}
