/*
 * Builds a JavaScript IntelliPrompt completion list from the document's parse data and a fixed
 * keyword set. RequestSession gathers named symbols from the symbol table, leaving out a single
 * use of the word at the caret. It then adds keywords unless the caret follows a dot. Items are
 * keyed by name, so a keyword replaces a symbol with the same name. OnSessionOpening sorts the
 * items and may veto the popup, which opens only if allowed and at least one item exists.
 */
namespace QuaneniaSoftware.Text.Languages.JavaScript.Implementation {
  using System;
  using System.Collections.Generic;
    using System.Linq;
    using QuaneniaSoftware.Text;
    using QuaneniaSoftware.Text.Languages.JavaScript;
  using QuaneniaSoftware.Text.Parsing;
  using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
  using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IntelliPrompt;
  using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IntelliPrompt.Implementation;

  /// <summary>Provides completion information for JavaScript.</summary>
  public class JavaScriptCompletionProvider : CompletionProviderBase {

    /// <summary>
    /// Initializes a new instance of the <see cref="JavaScriptCompletionProvider"/> class.
    /// </summary>
    public JavaScriptCompletionProvider() : base("JavaScript") {
    }

    /// <summary>
    /// Indexer assignment rather than Add, so a repeated name overwrites the earlier item instead
    /// of throwing.
    /// </summary>
    private static void AddKeyword(Dictionary<string, ICompletionItem> items, string name) {
      items[name] = new CompletionItem(name, new CommonImageSourceProvider(CommonImageKind.Keyword));
    }

    /// <summary>
    /// Because items are keyed by name, each keyword here replaces any symbol item of the same name
    /// added before this call.
    /// </summary>
    private static void AddKeywordCompletionItems(Dictionary<string, ICompletionItem> items) {
      AddKeyword(items, "break");
      AddKeyword(items, "case");
      AddKeyword(items, "catch");
      AddKeyword(items, "return");
      AddKeyword(items, "continue");
      AddKeyword(items, "debugger");
      AddKeyword(items, "default");
      AddKeyword(items, "delete");
      AddKeyword(items, "do");
      AddKeyword(items, "else");
      AddKeyword(items, "false");
      AddKeyword(items, "finally");
      AddKeyword(items, "for");
      AddKeyword(items, "function");
      AddKeyword(items, "if");
      AddKeyword(items, "in");
      AddKeyword(items, "instanceof");
      AddKeyword(items, "new");
      AddKeyword(items, "null");
      AddKeyword(items, "switch");
      AddKeyword(items, "this");
      AddKeyword(items, "throw");
      AddKeyword(items, "true");
      AddKeyword(items, "try");
      AddKeyword(items, "typeof");
      AddKeyword(items, "var");
      AddKeyword(items, "void");
      AddKeyword(items, "while");
      AddKeyword(items, "with");
    }

    private static void AddIdentifier(Dictionary<string, ICompletionItem> items, string name) {
      items[name] = new CompletionItem(name, new CommonImageSourceProvider(CommonImageKind.Auto));
    }

    /// <summary>
    /// Walks backward from the reader's position, skipping whitespace; the first other character
    /// decides. For "obj.  " it meets '.' and returns false, for "x = " it returns true, and
    /// reaching the snapshot start (including an empty document) also gives true.
    /// </summary>
    private static bool IsAmbientScope(IEditorView editorView) {
      ITextSnapshotReader reader = editorView.GetReader();
      while (!reader.IsAtSnapshotStart) {
        char prevChar = reader.ReadCharacterReverse();
        if (Char.IsWhiteSpace(prevChar))
          continue;
        return (prevChar != '.');
      }
      return true;
    }

    /// <summary>
    /// If the character at the caret is not an identifier character, as when a space follows "foo",
    /// the offset steps back one so the word before the caret is used; Math.Max keeps it at 0 at
    /// the document start.
    /// </summary>
    private static string GetWord(IEditorView editorView) {
      // Get the word at the caret
      int offset = editorView.Selection.EndOffset;
      ITextBufferReader reader = editorView.CurrentSnapshot.GetReader(offset).BufferReader;
      if ((reader != null) && (!JavaScriptLexer.IsIdentifierPartCharacter(reader.Peek())))
        offset = Math.Max(0, offset - 1);
      TextRange range = editorView.CurrentSnapshot.GetWordTextRange(offset);
      return editorView.CurrentSnapshot.GetSubstring(range);
    }

    /// <summary>Requests a completion session in the specified view.</summary>
    /// <param name="view">The view to request the session.</param>
    /// <param name="canCommitWithoutPopup">Indicates whether to allow the session to commit without requiring the IntelliPrompt popup window.</param>
    /// <returns>
    /// True if a session was opened for the specified view; otherwise false.
    /// </returns>
    public override bool RequestSession(IEditorView view, bool canCommitWithoutPopup) {
      if (view == null)
        return false;

      // When parse data is missing or not JavaScript parse data, the null-conditional chain leaves
      // symbols null and only keywords can be offered.
      IJavaScriptParseData parseData = view.SyntaxEditor.Document.ParseData as IJavaScriptParseData;
      IJavaScriptSymbolTable symbolTable = parseData?.SymbolTable;
      IEnumerable<IJavaScriptSymbol> symbols = symbolTable?.Symbols;

      CompletionSession session = new CompletionSession();
      session.CanCommitWithoutPopup = canCommitWithoutPopup;
      session.MatchOptions = CompletionMatchOptions.UseAcronyms | CompletionMatchOptions.UseShorthand | CompletionMatchOptions.TargetsDisplayText;
      session.CanFilterUnmatchedItems = true;
      // Lets '-' and '$' be typed without ending the session.
      session.AllowedCharacters.Add('-');
      session.AllowedCharacters.Add('$');

      // Generate symbol items
      Dictionary<string, ICompletionItem> items = new Dictionary<string, ICompletionItem>();
      if (symbols != null) {
        string currentWord = GetWord(view);
        foreach (IJavaScriptSymbol symbol in symbols) {
          if (symbol == null)
            continue;
          if (String.IsNullOrEmpty(symbol.Name))
            continue;

          // A symbol named like the word being typed and used only once is skipped, so the partial
          // word does not suggest itself; if "foo" appears elsewhere too, UsageCount is above 1
          // and it stays.
          if ((symbol.UsageCount > 1) || (symbol.Name != currentWord)) {
            AddIdentifier(items, symbol.Name);
          }
        }
      }

      // Add keywords if ambient scope
      if (IsAmbientScope(view))
        AddKeywordCompletionItems(items);

      // The additions are grouped in one batch, and any null item values are filtered out first.
      using (session.Items.CreateBatch()) {
        session.Items.AddRange(items.Values.Where((i) => (i != null)));
      }

      // Allow cancellation of session in an overridden OnSessionOpening
      if ((this.OnSessionOpening(session)) && (session.Items.Count > 0)) {
        // Scrolls the caret into view before the popup opens at it.
        view.Scroller.ScrollToCaret();
        session.Open(view);
        return true;
      }
      return false;
    }

    /// <summary>Called when an <see cref="ICompletionSession"/> is opening.</summary>
    /// <param name="session">The session that is opening.</param>
    protected virtual bool OnSessionOpening(ICompletionSession session) {
      if (session == null)
        throw new ArgumentNullException(nameof(session));

      // Sorting happens here, so an override that calls the base gets sorted items, while an
      // override returning false cancels the session.
      session.SortItems();
      return true;
    }
  }
}
