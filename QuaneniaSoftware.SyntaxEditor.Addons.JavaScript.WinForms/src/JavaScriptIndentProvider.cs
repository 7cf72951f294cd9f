#define CODE_ANALYSIS

using QuaneniaSoftware.Text.Implementation;
using QuaneniaSoftware.Text.Lexing;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;

namespace QuaneniaSoftware.Text.Languages.JavaScript.Implementation {
  using System;
  using System.Diagnostics.CodeAnalysis;
	using QuaneniaSoftware.Text;
  using QuaneniaSoftware.Text.Lexing.Implementation;
  using QuaneniaSoftware.Text.Utility;
  using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;


	/// <summary>
	/// Provides automatic '{' indenting for the JavaScript implementation.
	/// </summary>
	public class JavaScriptIndentProvider : DelimiterIndentProvider {

		/// <summary>
		/// Initializes a new instance of the <see cref="JavaScriptIndentProvider"/> class.
		/// </summary>
		public JavaScriptIndentProvider() {
			this.CloseCurlyBraceTokenId = JavaScriptTokenId.CloseCurlyBrace;
			this.OpenCurlyBraceTokenId = JavaScriptTokenId.OpenCurlyBrace;
    }

		/// <summary>
		/// Re-indents the line holding snapshotOffset when checkText accepts the trimmed text
		/// before the offset; offset 0 or a deleted offset does nothing.
		/// </summary>
		private void CheckAutoIndentCloser(SyntaxEditor editor, TextSnapshotOffset snapshotOffset, Func<string, bool> checkText) {
			if (editor == null)
				throw new ArgumentNullException(nameof(editor));

			if (!snapshotOffset.IsDeleted) {
				if (snapshotOffset.Offset > 0) {
					ITextSnapshotLine line = snapshotOffset.Snapshot.Lines[snapshotOffset.Position.Line];
					int startOffset = line.FirstNonWhitespaceCharacterOffset;
					if (checkText != null) {
						string text = snapshotOffset.Snapshot.GetSubstring(new TextRange(line.StartOffset, snapshotOffset.Offset)).TrimStart();
						if (!checkText(text))
							return;
					}
					int existingIndentAmount = line.IndentAmount;
					// The indent is computed from the first non-whitespace character, not the
					// caret, so the typed closer is the token being placed.
					int newIndentAmount = this.GetIndentAmount(new TextSnapshotOffset(snapshotOffset.Snapshot, startOffset), existingIndentAmount);
					if (existingIndentAmount != newIndentAmount) {
						string indentText = StringHelper.GetIndentText(editor.Document.AutoConvertTabsToSpaces, editor.Document.TabSize, newIndentAmount);
						// RetainSelection keeps the caret beside the typed character after the
						// leading whitespace is replaced.
						ITextChange textChange = snapshotOffset.Snapshot.CreateTextChange(TextChangeTypes.AutoIndent, new TextChangeOptions() { RetainSelection = true });
						textChange.ReplaceText(new TextRange(line.StartOffset, startOffset), indentText);
						textChange.Apply();
					}
				}
			}
    }


		/// <summary>
		/// Gets the indent amount (supports Visual Studio "smart" indenting).
		/// </summary>
		/// <param name="snapshotOffset">A <see cref="TextSnapshotOffset"/> identifying the position of the indent.</param>
		/// <param name="defaultAmount">The amount of indent returned if the provider cannot provide a better amount.</param>
    /// <returns>The desired indent amount.</returns>
    [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
		public override int GetIndentAmount(TextSnapshotOffset snapshotOffset, int defaultAmount) {
			// Scans backwards token by token from the offset, using the first structural token met
			// to choose an indent relative to its line.
			if (snapshotOffset.IsDeleted)
				return defaultAmount;

			ICodeDocument document = snapshotOffset.Snapshot.Document as ICodeDocument;
			if (document == null)
				return defaultAmount;
          
      ITextSnapshotReader reader = snapshotOffset.Snapshot.GetReader(snapshotOffset.Offset);
      if (reader == null)
        return defaultAmount;

      IToken token = reader.Token;
      if (!reader.IsAtTokenStart)
        reader.GoToCurrentTokenStart();

      // A line starting with '}' lines up with the matching '{' line; a line starting with '{' is
      // judged from the token before it.
      bool startsWithCloseCurly = (token != null) && (token.Id == JavaScriptTokenId.CloseCurlyBrace);
      bool startsWithOpenCurly = (token != null) && (token.Id == JavaScriptTokenId.OpenCurlyBrace);

      if (startsWithOpenCurly) {
        reader.GoToPreviousToken();
        token = reader.Token;
      }
      // At the snapshot end, where no token stands, the scan starts from the last token.
      else if ((token == null) && reader.GoToPreviousToken())
        token = reader.Token;

      int? returnOffset = null;
      bool isInLet = false;
      bool foundSemicolon = false;
      bool isInCase = false;

      // isInLet marks a keyword-led statement still being continued, isInCase a label colon seen,
      // and returnOffset the line index to indent from if the scan finds no direct answer.
      while (token != null) {
        switch (token.Id) {
          case JavaScriptTokenId.OpenCurlyBrace:
            if (startsWithCloseCurly)
              return reader.SnapshotLine.IndentAmount;
            else { // Indent block
              // Inside a block, one tab deeper than the '{' line, plus one more when continuing a
              // keyword statement.
              return reader.SnapshotLine.IndentAmount + document.TabSize +
                ((isInLet && !startsWithOpenCurly) ? document.TabSize : 0);
            }
          case JavaScriptTokenId.CloseCurlyBrace:
            // A closed '}' block is skipped to its '{', and the indent matches that statement's
            // line.
            reader.GoToPreviousMatchingTokenById(JavaScriptTokenId.CloseCurlyBrace, JavaScriptTokenId.OpenCurlyBrace);
            if (startsWithCloseCurly)
              return reader.SnapshotLine.IndentAmount;
            else
              return reader.SnapshotLine.IndentAmount + (((isInLet && !startsWithOpenCurly)) ? document.TabSize : 0);
          case JavaScriptTokenId.CloseSquareBrace:
            // Bracketed and parenthesised groups are skipped whole, so their contents do not
            // affect the indent.
            reader.GoToPreviousMatchingTokenById(JavaScriptTokenId.CloseSquareBrace, JavaScriptTokenId.OpenSquareBrace);
            break;
          case JavaScriptTokenId.CloseParenthesis:
            reader.GoToPreviousMatchingTokenById(JavaScriptTokenId.CloseParenthesis, JavaScriptTokenId.OpenParenthesis);
            break;
          case JavaScriptTokenId.Colon:
            if (!isInCase) {
              isInCase = true;
              if (isInLet)
                break;
              // Only the first colon counts; with tokens from a keyword statement already seen it
              // is not taken as the reference line.
              returnOffset = reader.SnapshotLine.Index;
            }
            break;
          case JavaScriptTokenId.SemiColon:
            foundSemicolon = true;
            break;
          case JavaScriptTokenId.Arrow:
          case JavaScriptTokenId.KeywordReturn:
            if (token.Id == JavaScriptTokenId.KeywordReturn) {
              // Peeks one token ahead and back again: a bare "return;" leads to the enclosing
              // function, while a return with a value is treated as an ordinary statement.
              reader.ReadToken();
              token = reader.Token;
              bool nextTokenIsSemicolon = (token != null) && (token.Id == JavaScriptTokenId.SemiColon);
              reader.ReadTokenReverse();
              if (!nextTokenIsSemicolon)
                break;
            }
            // Can shortcut return here, since we know we are in a function declaration
            reader.GoToPreviousTokenWithId(JavaScriptTokenId.KeywordFunction);
            // Example with tab 4: function line at 4, no leading '{', and no semicolon seen (the
            // arrow's body goes on) gives 4 + 4 + 4 = 12; a semicolon ended the statement.
            return reader.SnapshotLine.IndentAmount +
              (!startsWithOpenCurly ? document.TabSize : 0) +
              (!foundSemicolon ? document.TabSize : 0);
          case JavaScriptTokenId.KeywordNew:
          case JavaScriptTokenId.KeywordThrow:
          case JavaScriptTokenId.OperatorAssignment:
          case JavaScriptTokenId.KeywordCase:
          case JavaScriptTokenId.KeywordDefault:
            if (startsWithOpenCurly)
              return reader.SnapshotLine.IndentAmount;
            else if (token.StartOffset < snapshotOffset.Offset)
              return reader.SnapshotLine.IndentAmount + (((!isInCase || isInLet) && !foundSemicolon) ? document.TabSize : 0);
            break;
          default:
            if (!isInLet) {
              if (isInCase)
                break;
              else if (!foundSemicolon && (token.StartOffset < snapshotOffset.Offset) && JavaScriptTokenId.IsKeywordClassificationType(token.Id)) {
                isInLet = true;
                returnOffset = reader.SnapshotLine.Index;
              }
            };
            break;
        }

        // Reaching the snapshot start without an answer anchors on line 0.
        if (!reader.GoToPreviousToken()) {
          if (reader.IsAtSnapshotStart) {
            returnOffset = 0;
          }
          break;
        }
        else
          token = reader.Token;
      }

      // returnOffset is a line index, not a character offset.
      if (returnOffset == null)
        return defaultAmount;
      else {
        if (startsWithOpenCurly)
          return snapshotOffset.Snapshot.Lines[returnOffset.Value].IndentAmount;
        else
          return snapshotOffset.Snapshot.Lines[returnOffset.Value].IndentAmount +
            ((isInLet) ? document.TabSize : 0);
      }
		}

		/// <summary>
		/// Gets the indent mode.
		/// </summary>
		/// <value>The indent mode.</value>
		public override IndentMode Mode {
			get {
				return IndentMode.Smart;
			}
		}

		/// <summary>
		/// Called after the document text has changed.
		/// </summary>
		/// <param name="editor">The <see cref="SyntaxEditor"/> where the event originated.</param>
		/// <param name="e">An <see cref="EditorSnapshotChangedEventArgs"/> that contains the event data.</param>
    protected override void OnDocumentTextChanged(SyntaxEditor editor, EditorSnapshotChangedEventArgs e) {
			// If the document is editable
			if ((editor != null) && (!editor.Document.IsReadOnly)) {
				string typedText = e?.TypedText;

				// Auto-indent a '{' typed as the only text on its line
				if ((typedText == "{") && (e.TextChange?.Operations?.Count == 1))
          this.CheckAutoIndentCloser(editor, new TextSnapshotOffset(e.NewSnapshot, e.TextChange.Operations[0].InsertionEndOffset), (s) => { return (s == "{"); });

				// Auto-indent a '}' typed as the only text on its line
        else if ((typedText == "}") && (e.TextChange?.Operations?.Count == 1))
          this.CheckAutoIndentCloser(editor, new TextSnapshotOffset(e.NewSnapshot, e.TextChange.Operations[0].InsertionEndOffset), (s) => { return (s == "}"); });

        // Auto-indent a case label when its ':' is typed
				else if ((typedText == ":") && (e.TextChange?.Operations?.Count == 1))
          this.CheckAutoIndentCloser(editor, new TextSnapshotOffset(e.NewSnapshot, e.TextChange.Operations[0].InsertionEndOffset), (s) => { return ((s == "case") || (s.StartsWith("case ", StringComparison.Ordinal))); });
			}

			base.OnDocumentTextChanged(editor, e);
		}

		/// <summary>
		/// Called when the document text is about to change.
		/// </summary>
		/// <param name="editor">The <see cref="SyntaxEditor"/> where the event originated.</param>
		/// <param name="e">An <see cref="EditorSnapshotChangingEventArgs"/> that contains the event data.</param>
		protected override void OnDocumentTextChanging(SyntaxEditor editor, EditorSnapshotChangingEventArgs e) {
			base.OnDocumentTextChanging(editor, e);
		}
	}
}
