using QuaneniaSoftware.Internal;
using QuaneniaSoftware.Text.Parsing.LLParser;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using System;

namespace QuaneniaSoftware.Text.Languages.JavaScript.Implementation {
	/// <summary>
	/// Provides indent support for JSON documents.
	/// </summary>
	public class JsonIndentProvider : UI.WinForms.Controls.SyntaxEditor.Implementation.DelimiterIndentProvider {

		/// <summary>
		/// Initializes a new instance of the <see cref="JsonIndentProvider"/> class.
		/// </summary>
		public JsonIndentProvider() {
			// Square brackets re-indent on their own lines just like curly braces; the token ids
			// tie the base provider's delimiter logic to the JSON lexer.
			CanAutoIndentSquareBraces = true;
			OpenSquareBraceTokenId = (int)JsonTokenId.OpenSquareBrace;
			CloseSquareBraceTokenId = (int)JsonTokenId.CloseSquareBrace;
			OpenCurlyBraceTokenId = (int)JsonTokenId.OpenCurlyBrace;
			CloseCurlyBraceTokenId = (int)JsonTokenId.CloseCurlyBrace;
		}

		/// <summary>
		/// Performs automatic indenting.
		/// </summary>
		/// <param name="editor">The <see cref="SyntaxEditor"/>.</param>
		/// <param name="snapshotOffset">The <see cref="TextSnapshotOffset"/>.</param>
		/// <param name="processedTextTester">A <see cref="Func{String,Boolean}"/> that can test a string to determine if processing should occur.</param>
		void AutoIndent(UI.WinForms.Controls.SyntaxEditor.SyntaxEditor editor, TextSnapshotOffset snapshotOffset, Func<string, bool> processedTextTester) {
			if (editor == null) throw new ArgumentNullException(nameof(editor));

			// Offset 0 has no typed character before it, so there is nothing to re-indent.
			if ((!snapshotOffset.IsDeleted) && (snapshotOffset.Offset > 0)) {
				var snapshotLine = snapshotOffset.Snapshot.Lines[snapshotOffset.Position.Line];
				var snapshotFirstNonWhitespaceCharacterOffset = snapshotLine.FirstNonWhitespaceCharacterOffset;

				if (processedTextTester != null) {
					// Only the text from line start up to the caret is tested, trimmed of leading
					// whitespace, so the line must hold nothing but the typed text for the indent
					// to change.
					var lineText = snapshotOffset.Snapshot.GetSubstring(new TextRange(snapshotLine.StartOffset, snapshotOffset.Offset)).TrimStart();
					if (!processedTextTester(lineText))
						return;
				}

				var originalIndentAmount = snapshotLine.IndentAmount;
				// The indent is computed at the first non-whitespace character, so the token
				// examined is the one that starts the line, not the caret position.
				var indentAmount2 = GetIndentAmount(new TextSnapshotOffset(snapshotOffset.Snapshot, snapshotFirstNonWhitespaceCharacterOffset), originalIndentAmount);

				// When the amount is unchanged no text change is created, so no empty undo entry
				// or change event is raised.
				if (originalIndentAmount != indentAmount2) {
					var text = Text.Utility.StringHelper.GetIndentText(editor.Document.AutoConvertTabsToSpaces, editor.Document.TabSize, indentAmount2);

					// Apply the change
					var change = snapshotOffset.Snapshot.CreateTextChange(TextChangeTypes.AutoIndent, new Text.Implementation.TextChangeOptions() {
						RetainSelection = true
					});
					// Only the leading whitespace is replaced; for example, a 4-column indent with
					// tab size 4 and tabs kept becomes one tab, and the rest of the line is
					// untouched.
					change.ReplaceText(new TextRange(snapshotLine.StartOffset, snapshotFirstNonWhitespaceCharacterOffset), text);
					change.Apply();
				}
			}
		}

		/// <summary>
		/// Gets the appropriate amount to indent at the specified offset.
		/// </summary>
		/// <param name="snapshotOffset">The <see cref="TextSnapshotOffset"/> for which an indent amount is being requested.</param>
		/// <param name="defaultAmount">The default indent amount based on the editor's current indent settings.</param>
		/// <returns>The indent amount to use.</returns>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
		public override int GetIndentAmount(TextSnapshotOffset snapshotOffset, int defaultAmount) {
			if (snapshotOffset.IsDeleted)
				return defaultAmount;

			var document = snapshotOffset.Snapshot.Document as Text.ICodeDocument;
			if (document == null)
				return defaultAmount;

			var reader = snapshotOffset.Snapshot.GetReader(snapshotOffset.Offset);
			if (reader == null)
				return defaultAmount;

			var token = reader.Token;
			if (!reader.IsAtTokenStart)
				reader.GoToCurrentTokenStart();

			// These flags record the token at the requested offset before the reader moves, so
			// later cases can tell a closing line from a content line.
			bool isCloseCurlyBrace = ((token != null) && (token.Id == (int)JsonTokenId.CloseCurlyBrace));
			bool isCloseSquareBrace = ((token != null) && (token.Id == (int)JsonTokenId.CloseSquareBrace));
			bool isOpenCurlyBrace = ((token != null) && (token.Id == (int)JsonTokenId.OpenCurlyBrace));
			bool isOpenSquareBrace = ((token != null) && (token.Id == (int)JsonTokenId.OpenSquareBrace));
			// An opening bracket takes its indent from what comes before it, so the walk starts at
			// the previous token; without one there is no context and the default is used.
			if (isOpenCurlyBrace || isOpenSquareBrace) {
				if (!reader.GoToPreviousToken())
					return defaultAmount;
				token = reader.Token;
			}

			int? lineIndex = null;
			// The walk goes backward until it finds an enclosing opener or a completed bracketed
			// block, remembering the line of the latest ordinary token as a fallback.
			while (token != null) {
				switch (token.Id) {
					case (int)JsonTokenId.OpenCurlyBrace:
						// Content inside an object is one tab size deeper than the opening line,
						// while a closing brace lines up with it.
						return reader.SnapshotLine.IndentAmount + (isCloseCurlyBrace ? 0 : document.TabSize);

					case (int)JsonTokenId.CloseCurlyBrace:
						// A complete earlier object is skipped to its opening brace, and that
						// opening line's indent is reused.
						reader.GoToPreviousMatchingTokenById((int)JsonTokenId.CloseCurlyBrace, (int)JsonTokenId.OpenCurlyBrace);
						return reader.SnapshotLine.IndentAmount;

					case (int)JsonTokenId.CloseParenthesis:
						// Parenthesised groups are skipped as a whole so their contents do not set
						// the indent.
						reader.GoToPreviousMatchingTokenById((int)JsonTokenId.CloseParenthesis, (int)JsonTokenId.OpenParenthesis);
						break;

					case (int)JsonTokenId.OpenSquareBrace:
						return reader.SnapshotLine.IndentAmount + (isCloseSquareBrace ? 0 : document.TabSize);

					case (int)JsonTokenId.CloseSquareBrace:
						reader.GoToPreviousMatchingTokenById((int)JsonTokenId.CloseSquareBrace, (int)JsonTokenId.OpenSquareBrace);
						return reader.SnapshotLine.IndentAmount;

					default:
						lineIndex = reader.SnapshotLine.Index;
						break;
				}

				if (!reader.GoToPreviousToken()) {
					// Reaching the document start without an enclosing bracket falls back to line
					// 0's indent.
					if (reader.IsAtSnapshotStart)
						lineIndex = 0;
					break;
				}
				token = reader.Token;
			}

			// No ordinary token and no bracket was found, so the editor's default applies.
			if (!lineIndex.HasValue)
				return defaultAmount;

			return reader.Snapshot.Lines[lineIndex.Value].IndentAmount;
		}

		/// <summary>
		/// Gets the <see cref="IndentMode"/>.
		/// </summary>
		public override IndentMode Mode {
			get { return IndentMode.Smart; }
		}

		/// <summary>
		/// Called when the <see cref="TextBuffer"/> has changed.
		/// </summary>
		/// <param name="editor">The <see cref="SyntaxEditor"/> the text buffer is associated with.</param>
		/// <param name="e">A <see cref="EditorSnapshotChangedEventArgs"/> that contains event data.</param>
		protected override void OnDocumentTextChanged(UI.WinForms.Controls.SyntaxEditor.SyntaxEditor editor, EditorSnapshotChangedEventArgs e) {
			if ((editor != null) && (!editor.Document.IsReadOnly) && (e != null)) {
				// Only a change with exactly one operation counts as typing; multi-range edits
				// such as a paste or replace are ignored.
				var insertedSegmentCount = e.TextChange?.Operations?.Count ?? 0;
				if (insertedSegmentCount == 1) {
					var typedText = e.TypedText;

					if ((typedText == ResourceStrings.GetString(572)) || (typedText == ResourceStrings.GetString(578))
						|| (typedText == ResourceStrings.GetString(820)) || (typedText == ResourceStrings.GetString(826))) {
						var offset = ((ITextChangeRangedOperation)e.TextChange.Operations[0]).InsertionEndOffset;
						var snapshotOffset = new TextSnapshotOffset(e.NewSnapshot, offset);
						// The tester makes re-indenting happen only when the typed text is the
						// whole of the line's content.
						this.AutoIndent(editor, snapshotOffset, (text) => (text == typedText));
					}
				}
			}

			base.OnDocumentTextChanged(editor, e);
		}

		/// <summary>
		/// Called when the <see cref="Text.TextBuffer"/> is changing.
		/// </summary>
		/// <param name="editor">The <see cref="SyntaxEditor"/> the text buffer is associated with.</param>
		/// <param name="e">A <see cref="EditorSnapshotChangingEventArgs"/> that contains event data.</param>
		protected override void OnDocumentTextChanging(UI.WinForms.Controls.SyntaxEditor.SyntaxEditor editor, EditorSnapshotChangingEventArgs e) {
			base.OnDocumentTextChanging(editor, e);
		}

	}
}
