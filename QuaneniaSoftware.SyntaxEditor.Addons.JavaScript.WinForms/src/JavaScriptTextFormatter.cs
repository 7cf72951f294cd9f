/*
 * Reformats JavaScript text inside one editor change by walking the lexer's tokens once, left to
 * right, over each selected range or over the whole snapshot. Format builds the change, creates a
 * FormatState per range and hands each token to ProcessToken, which dispatches to handlers for
 * whitespace, line breaks, braces, comments and all other tokens. The handlers share the
 * FormatState: where the pending whitespace run starts, whether the position is at a line start,
 * the indent level, and a stack of IndentEntry records that braces, switch and case labels push
 * and pop. Each handler rewrites only the whitespace in front of its token, through ApplyIndent,
 * ApplySpacing or ReplaceIfDifferent, and the parsed AST decides whether a line is the unbraced
 * body of if, else, do, a loop or with. The change is applied once, after EnsureTrailingNewline
 * has handled the end of the text.
 */
#define CODE_ANALYSIS

using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using QuaneniaSoftware.Internal;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Languages.JavaScript.Ast.Implementation;
using QuaneniaSoftware.Text.Lexing;
using QuaneniaSoftware.Text.Parsing;
using QuaneniaSoftware.Text.Utility;

namespace QuaneniaSoftware.Text.Languages.JavaScript.Implementation {

  /// <summary>
  /// Provides text formatting for JavaScript source code.
  /// </summary>
  public partial class JavaScriptTextFormatter : ITextFormatter {
    
    /// <summary>
    /// Backing field for IsOpeningBraceOnNewLine; its default of false makes ProcessOpenBrace pull
    /// a brace standing on its own line up to the end of the previous code line, joined by one
    /// space.
    /// </summary>
    private bool isOpeningBraceOnNewLine;

    /// <summary>
    /// Gets/sets whether an opening brace is placed on a new line; otherwise, <c>false</c> to place the brace at the end of the previous line.
    /// </summary>
    public bool IsOpeningBraceOnNewLine {
      get { return isOpeningBraceOnNewLine; }
      set { isOpeningBraceOnNewLine = value; }
    }

    #region Formatter classes

    #region FormatterContext

    /// <summary>
    /// Provides the base class used for formatter implementations.
    /// </summary>
    internal abstract class FormatterContext {
      private ITextChange change;
      /// <summary>
      /// Indent level in whole steps, not columns; braces, case labels and levels inherited from
      /// the text before the range change it.
      /// </summary>
      private int indentLevel;
      /// <summary>
      /// Reader over the range's snapshot, started at the range start; Format advances it token by
      /// token, and the look-ahead helpers move it forward and then put it back.
      /// </summary>
      private ITextSnapshotReader reader;
      private TextSnapshotRange snapshotRange;
      /// <summary>
      /// Columns per indent step; the constructor uses it to turn the indent provider's column
      /// amount into a level.
      /// </summary>
      private int tabSize;

      /// <summary>
      /// Initializes a new instance of the FormatterContext class.
      /// </summary>
      protected FormatterContext(ITextChange change, TextSnapshotRange range) {
        if (change == null) throw new ArgumentNullException(ResourceStrings.GetString(1908));
        SetChange(change);
        SetSnapshotRange(range);
        // The range's snapshot is preferred; the change's snapshot is used only when the range
        // carries none.
        ITextSnapshot snapshot = range.Snapshot ?? change.Snapshot;
        SetReader(snapshot.GetReader(range.StartOffset));
        // Forward scanning with a token buffer the size of the range, capped at 100000, so a small
        // range does not load far past its end; later loads use the same length.
        GetReader().Options.PrimaryScanDirection = TextScanDirection.Forward;
        GetReader().Options.InitialTokenLoadBufferLength = Math.Min(100000, range.Length);
        GetReader().Options.DefaultTokenLoadBufferLength = GetReader().Options.InitialTokenLoadBufferLength;
        var document = snapshot.Document as ICodeDocument;
        // Without an ICodeDocument there is no tab size or indent provider, so a tab size of 4 is
        // assumed and the indent level keeps its default of 0.
        if (document == null) {
          SetTabSize(4);
          return;
        }
        SetTabSize(document.TabSize);
        SetIndentLevel(0);
        // A range at offset 0 starts at level 0; otherwise the level is the indent provider's
        // column amount at the range start divided by the tab size, e.g. 8 columns with tab size 4
        // gives level 2. Math.Max keeps a tab size of 0 from dividing by zero.
        if (range.StartOffset > 0) {
          var indentProvider = document.Language.GetIndentProvider();
          if (indentProvider != null)
            SetIndentLevel(indentProvider.GetIndentAmount(new TextSnapshotOffset(range.Snapshot, range.StartOffset), 0) / Math.Max(1, GetTabSize()));
        }
      }

      /// <summary>
      /// Gets the change.
      /// </summary>
      public ITextChange GetChange() { 
        return change; 
      }

      /// <summary>
      /// Sets the change.
      /// </summary>
      private void SetChange(ITextChange value) {
        change = value;
      }

      /// <summary>
      /// Gets the indent level.
      /// </summary>
      public int GetIndentLevel() { 
        return indentLevel; 
      }

      /// <summary>
      /// Sets the indent level.
      /// </summary>
      public void SetIndentLevel(int value) {
        indentLevel = value;
      }

      /// <summary>
      /// Gets the reader.
      /// </summary>
      public ITextSnapshotReader GetReader() { 
        return reader; 
      }

      /// <summary>
      /// Sets the reader.
      /// </summary>
      private void SetReader(ITextSnapshotReader value) {
        reader = value;
      }

      /// <summary>
      /// Gets the range.
      /// </summary>
      public TextSnapshotRange GetSnapshotRange() { 
        return snapshotRange; 
      }

      /// <summary>
      /// Sets the range.
      /// </summary>
      private void SetSnapshotRange(TextSnapshotRange value) {
        snapshotRange = value;
      }

      /// <summary>
      /// Gets the tab size.
      /// </summary>
      public int GetTabSize() { 
        return tabSize; 
      }

      /// <summary>
      /// Sets the tab size.
      /// </summary>
      private void SetTabSize(int value) {
        tabSize = value;
      }

    }

    #endregion

    #region IndentEntry

    /// <summary>
    /// Provides support for storing the type of an indent operation.
    /// </summary>
    internal class IndentEntry {
      /// <summary>
      /// Set by a colon and cleared by a semicolon while this entry is on top of the stack;
      /// IsPendingIndentToken reads it when a comma follows.
      /// </summary>
      private bool isActive;
      private IndentKind kind;

      /// <summary>
      /// Gets whether the entry is active.
      /// </summary>
      public bool IsActive() { 
        return isActive; 
      }

      /// <summary>
      /// Sets whether the entry is active.
      /// </summary>
      public void SetActive(bool value) {
        isActive = value;
      }

      /// <summary>
      /// Gets the kind.
      /// </summary>
      public IndentKind GetKind() { 
        return kind; 
      }

      /// <summary>
      /// Sets the kind.
      /// </summary>
      public void SetKind(IndentKind value) {
        kind = value;
      }
    }

    /// <summary>
    /// Specifies the kind of an <see cref="IndentEntry"/>: an indent inherited from the text before the range, the body of a
    /// case label without braces, an open brace, or the switch whose body the next open brace starts.
    /// </summary>
    internal enum IndentKind {
      /// <summary>
      /// Pushed once per inherited level by the FormatState constructor, so closing braces of
      /// blocks opened before the range still lower the level.
      /// </summary>
      Implied,
      /// <summary>
      /// Pushed with one level after a case or default label directly in a switch body; the next
      /// label or the closing brace pops it and its level.
      /// </summary>
      ImpliedOpen,
      /// <summary>
      /// Pushed with one level by each open brace, as long as the stack holds fewer than 1000
      /// entries.
      /// </summary>
      Open,
      /// <summary>
      /// Pushed by the switch keyword with no level of its own; it marks the Open entry pushed
      /// above it as a switch body and is popped with that body's closing brace.
      /// </summary>
      Switch,
    }

    #endregion

    #region FormatState

    /// <summary>
    /// Provides standard formatting logic.
    /// </summary>
    internal class FormatState : FormatterContext {
      /// <summary>
      /// Start of the whitespace run in front of the current token, or null when no whitespace was
      /// seen since the last handled token; handlers rewrite the span from here up to the token.
      /// </summary>
      private int? changeStartOffset;
      /// <summary>
      /// Index 0 is the top of the stack; entries are inserted and removed at the front.
      /// </summary>
      private List<IndentEntry> indentStack;
      /// <summary>
      /// True after a line terminator or a forced line break until the next non-whitespace token,
      /// so that token's leading whitespace is treated as indentation.
      /// </summary>
      private bool atLineStart;
      /// <summary>
      /// Id of the last token handled by the brace or default handlers; comments and line breaks
      /// leave it unchanged, so IsEmbeddedStatement sees the token that ended the previous code
      /// line.
      /// </summary>
      private int? previousTokenId;
      /// <summary>
      /// Id of the previous token on the same line, cleared by line breaks and comments; it picks
      /// the spacing rule and marks a brace that was just opened.
      /// </summary>
      private int? lastBlockTokenId;
      /// <summary>
      /// Offset just past the last line terminator, or where a line break was inserted; used as the
      /// start of the indent range when no whitespace run is recorded.
      /// </summary>
      private int? fallbackOffset;
      /// <summary>
      /// 0 after a brace or comment and 1 after any other token, then raised by one per blank line;
      /// ProcessOpenBrace uses it to find how many lines back the previous token lies.
      /// </summary>
      private int indentDepth;
      /// <summary>
      /// Whether the next line start gets the computed indent level; when false, ApplyIndent keeps
      /// the column width already in the whitespace, as for continuation lines.
      /// </summary>
      private bool pendingIndent;

      /// <summary>
      /// Initializes a new instance of the FormatState class.
      /// </summary>
      public FormatState(ITextChange change, TextSnapshotRange range)
        : base(change, range) {
        // One Implied entry per inherited level keeps the stack as deep as the starting level, so
        // a closing brace of an outer block outside the range has an entry to pop.
        SetIndentStack(new List<IndentEntry>());
        for (int index = 0; index < GetIndentLevel(); index++) {
          var entry = new IndentEntry();
          entry.SetKind(IndentKind.Implied);
          GetIndentStack().Insert(0, entry);
        }
        if (GetReader() != null) {
          // The document start or an offset directly after a line break counts as line start; any
          // other start offset is treated as mid-line until a line terminator is read.
          bool startsLine = GetReader().IsAtSnapshotLineStart;
          SetAtLineStart(startsLine);
          SetPendingIndent(startsLine);
        }
      }

      /// <summary>
      /// Gets the change start offset.
      /// </summary>
      public int? GetChangeStartOffset() { 
        return changeStartOffset; 
      }

      /// <summary>
      /// Sets the change start offset.
      /// </summary>
      public void SetChangeStartOffset(int? value) {
        changeStartOffset = value;
      }

      /// <summary>
      /// Gets the indent stack.
      /// </summary>
      public List<IndentEntry> GetIndentStack() { 
        return indentStack; 
      }

      /// <summary>
      /// Sets the indent stack.
      /// </summary>
      private void SetIndentStack(List<IndentEntry> value) {
        indentStack = value;
      }

      /// <summary>
      /// Gets whether the current position is at the start of a line.
      /// </summary>
      public bool IsAtLineStart() { 
        return atLineStart; 
      }

      /// <summary>
      /// Sets whether the current position is at the start of a line.
      /// </summary>
      public void SetAtLineStart(bool value) {
        atLineStart = value;
      }

      /// <summary>
      /// Gets the previous token ID.
      /// </summary>
      public int? GetPreviousTokenId() { 
        return previousTokenId; 
      }

      /// <summary>
      /// Sets the previous token ID.
      /// </summary>
      public void SetPreviousTokenId(int? value) {
        previousTokenId = value;
      }

      /// <summary>
      /// Gets the last block token ID.
      /// </summary>
      public int? GetLastBlockTokenId() { 
        return lastBlockTokenId; 
      }

      /// <summary>
      /// Sets the last block token ID.
      /// </summary>
      public void SetLastBlockTokenId(int? value) {
        lastBlockTokenId = value;
      }

      /// <summary>
      /// Gets the fallback offset.
      /// </summary>
      public int? GetFallbackOffset() { 
        return fallbackOffset; 
      }

      /// <summary>
      /// Sets the fallback offset.
      /// </summary>
      public void SetFallbackOffset(int? value) {
        fallbackOffset = value;
      }

      /// <summary>
      /// Gets the indent depth.
      /// </summary>
      public int GetIndentDepth() { 
        return indentDepth; 
      }

      /// <summary>
      /// Sets the indent depth.
      /// </summary>
      public void SetIndentDepth(int value) {
        indentDepth = value;
      }

      /// <summary>
      /// Gets whether an indent is pending.
      /// </summary>
      public bool IsPendingIndent() { 
        return pendingIndent; 
      }

      /// <summary>
      /// Sets whether an indent is pending.
      /// </summary>
      public void SetPendingIndent(bool value) {
        pendingIndent = value;
      }

    }

    #endregion

    #endregion

    #region Private/Internal Methods

    /// <summary>
    /// Processes the close brace.
    /// </summary>
    private static void ProcessCloseBrace(FormatState ctx, IToken token) {
      // The top entry decides how far a closing brace unwinds; with a Switch entry on top, the
      // stack and level stay unchanged.
      if (ctx.GetIndentStack().Count > 0) {
        switch (ctx.GetIndentStack()[0].GetKind()) {
          case IndentKind.Open: {
              ctx.SetIndentLevel(Math.Max(0, ctx.GetIndentLevel() - 1));
              ctx.GetIndentStack().RemoveAt(0);
              // A brace that closes a switch body also drops the Switch marker beneath it, so a
              // later block is not taken for a switch body.
              if (ctx.GetIndentStack().Count > 0 && ctx.GetIndentStack()[0].GetKind() == IndentKind.Switch) {
                ctx.GetIndentStack().RemoveAt(0);
              }
              break;
            }
          // Brace closing a switch whose last label had no block: the label's entry, the body's
          // Open entry and the Switch marker all go and the level drops by two, e.g. from 3 to 1
          // for a switch written at level 1.
          case IndentKind.ImpliedOpen: {
              ctx.SetIndentLevel(Math.Max(0, ctx.GetIndentLevel() - 1));
              ctx.GetIndentStack().RemoveAt(0);
              if (ctx.GetIndentStack().Count > 0 && ctx.GetIndentStack()[0].GetKind() == IndentKind.Open) {
                ctx.SetIndentLevel(Math.Max(0, ctx.GetIndentLevel() - 1));
                ctx.GetIndentStack().RemoveAt(0);
              }
              if (ctx.GetIndentStack().Count > 0 && ctx.GetIndentStack()[0].GetKind() == IndentKind.Switch) {
                ctx.GetIndentStack().RemoveAt(0);
              }
              break;
            }
          // A brace closing a block opened before the range pops one inherited level.
          case IndentKind.Implied: {
              ctx.SetIndentLevel(Math.Max(0, ctx.GetIndentLevel() - 1));
              ctx.GetIndentStack().RemoveAt(0);
              break;
            }
        }
      }

      // A brace on its own line is indented to the lowered level, replacing whitespace from the
      // recorded run or the line start, or inserting the indent at the brace.
      if (ctx.IsAtLineStart()) {
        var change = ctx.GetChange();
        bool prevNewLine = true;
        int startOffset = ctx.GetChangeStartOffset() ?? (ctx.GetFallbackOffset() ?? token.StartOffset);
        ApplyIndent(change, prevNewLine, new TextRange(startOffset, token.StartOffset), ctx.GetIndentLevel());
      } else if (token.StartOffset > 0) {
        if (ctx.GetChangeStartOffset() != null)
          ctx.GetChange().ReplaceText(new TextRange(ctx.GetChangeStartOffset().Value, token.StartOffset), "\n");
        else
          ctx.GetChange().InsertText(token.StartOffset, "\n");
        ApplyIndent(ctx.GetChange(), true, new TextRange(token.StartOffset), ctx.GetIndentLevel());
      }

      // A pending indent makes the next line use the computed level, and depth 0 keeps a following
      // open brace on the next line from being joined onto this one.
      ctx.SetChangeStartOffset(null);
      ctx.SetAtLineStart(false);
      ctx.SetPendingIndent(true);
      ctx.SetIndentDepth(0);
      ctx.SetPreviousTokenId(token.Id);
      ctx.SetLastBlockTokenId(token.Id);
    }

    /// <summary>
    /// Processes a comment token.
    /// </summary>
    private static void ProcessComment(FormatState ctx, IToken token) {
      // A comment keeps its text; only its indentation at a line start changes, and depth 0 keeps
      // an open brace on the next line from being joined to the comment's line.
      ctx.SetIndentDepth(0);
      if (ctx.IsAtLineStart())
        ApplyIndent(ctx.GetChange(), true, new TextRange(ctx.GetChangeStartOffset() ?? (ctx.GetFallbackOffset() ?? token.StartOffset), token.StartOffset), ctx.GetIndentLevel());

      ctx.SetChangeStartOffset(null);
      ctx.SetAtLineStart(false);
      // With no previous token recorded, the next token on the line gets no spacing rule, and a
      // comment right after an open brace is not pushed to a new line.
      ctx.SetLastBlockTokenId(null);
    }

    /// <summary>
    /// Processes a line terminator.
    /// </summary>
    private static void ProcessLineTerminator(FormatState ctx, IToken token) {
      bool removeTrailingWhitespace = true;
      // On a line that is already empty the blank line is counted in the depth; if the next real
      // token is an open brace, this line's whitespace is kept, since ProcessOpenBrace rewrites
      // the whole span from an earlier line up to the brace.
      if (ctx.IsAtLineStart()) {
        ctx.SetIndentDepth(ctx.GetIndentDepth() + 1);
        IToken nextToken = PeekNextToken(ctx.GetReader());
        if ((nextToken != null) && (nextToken.Id == JavaScriptTokenId.OpenCurlyBrace))
          removeTrailingWhitespace = false;
      }

      // Trailing whitespace before the line break is deleted, e.g. 'x;   ' followed by a line
      // break becomes 'x;'.
      if ((removeTrailingWhitespace) && (ctx.GetChangeStartOffset() != null)) {
        ctx.GetChange().DeleteText(new TextRange(ctx.GetChangeStartOffset().Value, token.StartOffset));
        ctx.SetChangeStartOffset(null);
      }

      ctx.SetAtLineStart(true);
      // The next line's indent range starts right after this terminator when no whitespace run is
      // recorded.
      ctx.SetFallbackOffset(token.EndOffset);
      ctx.SetLastBlockTokenId(null);
    }

    /// <summary>
    /// Processes the specified token.
    /// </summary>
    private void ProcessToken(FormatState ctx, IToken token) {
      // Whitespace only records where its run starts; the handler of the next token rewrites that
      // run.
      switch (token.Id) {
        case JavaScriptTokenId.Whitespace:
          ProcessWhitespace(ctx, token);
          break;
        case JavaScriptTokenId.LineTerminator:
          ProcessLineTerminator(ctx, token);
          break;
        case JavaScriptTokenId.OpenCurlyBrace:
          ProcessOpenBrace(ctx, token);
          break;
        case JavaScriptTokenId.CloseCurlyBrace:
          ProcessCloseBrace(ctx, token);
          break;
        case JavaScriptTokenId.CommentSingleLine:
        case JavaScriptTokenId.CommentMultiLine:
          ProcessComment(ctx, token);
          break;
        default:
          ProcessDefaultToken(ctx, token);
          break;
      }
    }

    /// <summary>
    /// Processes the open brace.
    /// </summary>
    [SuppressMessage("Microsoft.Globalization", "CA1303:Do not pass literals as localized parameters", MessageId = "QuaneniaSoftware.Text.Languages.JavaScript.Implementation.JavaScriptTextFormatter.ReplaceIfDifferent(QuaneniaSoftware.Text.ITextChange,QuaneniaSoftware.Text.TextRange,System.String)")]
    [SuppressMessage("Microsoft.Globalization", "CA1303:Do not pass literals as localized parameters", MessageId="QuaneniaSoftware.Text.ITextChange.InsertText(System.Int32,System.String)")]
    [SuppressMessage("Microsoft.Globalization", "CA1303:Do not pass literals as localized parameters", MessageId="QuaneniaSoftware.Text.Languages.JavaScript.Implementation.JavaScriptTextFormatterBase.ReplaceIfDifferent(QuaneniaSoftware.Text.ITextChange,QuaneniaSoftware.Text.TextRange,System.String)")]
    private void ProcessOpenBrace(FormatState ctx, IToken token) {
      if (this.isOpeningBraceOnNewLine) {
        // With blank lines before the brace (depth above 1), everything from the start of the
        // first blank line up to the brace is replaced by indentation, so 'if (x)', an empty line
        // and '{' lose the empty line.
        if ((ctx.IsAtLineStart()) && (ctx.GetIndentDepth() > 1)) {
          // Collapse the blank lines before the brace
          TextSnapshotRange range = ctx.GetSnapshotRange();
          var start = token.StartPosition;
          var line = range.Snapshot.Lines[Math.Max(0, start.Line - (ctx.GetIndentDepth() - 1))];
          int offset = line.StartOffset;
          ApplyIndent(ctx.GetChange(), true, new TextRange(offset, token.StartOffset), ctx.GetIndentLevel());
        }
        else if (ctx.IsAtLineStart()) {
          ApplyIndent(ctx.GetChange(), true, new TextRange(ctx.GetChangeStartOffset() ?? (ctx.GetFallbackOffset() ?? token.StartOffset), token.StartOffset), ctx.GetIndentLevel());
        }
        else if (token.StartOffset > 0) {
          if (ctx.GetChangeStartOffset() != null)
            ctx.GetChange().ReplaceText(new TextRange(ctx.GetChangeStartOffset().Value, token.StartOffset), "\n");
          else
            ctx.GetChange().InsertText(token.StartOffset, "\n");
          ApplyIndent(ctx.GetChange(), true, new TextRange(token.StartOffset), ctx.GetIndentLevel());
        }
      }
      else {
        // A brace that starts a line after code (depth not 0) is joined to the line that lies
        // depth lines up, replacing everything from that line's end to the brace with one space;
        // e.g. 'if (x)' then '{' with depth 1 becomes 'if (x) {'.
        if ((ctx.IsAtLineStart()) && (ctx.GetIndentDepth() != 0)) {
          // Move the brace to the end of the preceding line
          TextSnapshotRange range = ctx.GetSnapshotRange();
          var start = token.StartPosition;
          var line = range.Snapshot.Lines[Math.Max(0, start.Line - ctx.GetIndentDepth())];
          int offset = line.EndOffset;
          ctx.GetChange().ReplaceText(new TextRange(offset, token.StartOffset), " ");
        }
        else if (ctx.IsAtLineStart()) {
          ApplyIndent(ctx.GetChange(), true, new TextRange(ctx.GetChangeStartOffset() ?? (ctx.GetFallbackOffset() ?? token.StartOffset), token.StartOffset), ctx.GetIndentLevel());
        }
        else if (token.StartOffset > 0) {
          if (ctx.GetChangeStartOffset() != null)
            ReplaceIfDifferent(ctx.GetChange(), new TextRange(ctx.GetChangeStartOffset().Value, token.StartOffset), " ");
          else
            ctx.GetChange().InsertText(token.StartOffset, " ");
        }
      }

      // Beyond 1000 entries, further braces neither push an entry nor raise the level.
      if (ctx.GetIndentStack().Count < 1000) {
        ctx.SetIndentLevel(ctx.GetIndentLevel() + 1);
        var entry = new IndentEntry();
        entry.SetKind(IndentKind.Open);
        ctx.GetIndentStack().Insert(0, entry);
      }

      // Recording the brace as the previous token on the line makes ProcessDefaultToken move the
      // next token on this line to a new line, so '{ x' ends up as '{' and 'x' on separate lines.
      ctx.SetChangeStartOffset(null);
      ctx.SetAtLineStart(false);
      ctx.SetPendingIndent(true);
      ctx.SetIndentDepth(0);
      ctx.SetPreviousTokenId(token.Id);
      ctx.SetLastBlockTokenId(token.Id);
    }

    /// <summary>
    /// Processes a token that has no dedicated handler.
    /// </summary>
    [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
    private static void ProcessDefaultToken(FormatState ctx, IToken token) {
      // Colon and semicolon toggle the Active flag of the top entry, which decides whether a comma
      // inside braces makes the next line use the computed indent.
      switch (token.Id) {
        case JavaScriptTokenId.Colon: {
            if (ctx.GetIndentStack().Count > 0) {
              ctx.GetIndentStack()[0].SetActive(true);
            }
            break;
          }
        case JavaScriptTokenId.SemiColon: {
            if (ctx.GetIndentStack().Count > 0) {
              ctx.GetIndentStack()[0].SetActive(false);
            }
            break;
          }
        // A new label ends the previous label's body, so that body's ImpliedOpen entry and level
        // are dropped before the label is indented, aligning it with the earlier label.
        case JavaScriptTokenId.KeywordCase:
        case JavaScriptTokenId.KeywordDefault: {
            if (ctx.GetIndentStack().Count > 0 && ctx.GetIndentStack()[0].GetKind() == IndentKind.ImpliedOpen) {
              ctx.SetIndentLevel(Math.Max(0, ctx.GetIndentLevel() - 1));
              ctx.GetIndentStack().RemoveAt(0);
            }
            break;
          }
        // The Switch marker is pushed before the body's brace and adds no level; the brace then
        // pushes Open above it.
        case JavaScriptTokenId.KeywordSwitch: {
            var entry = new IndentEntry();
            entry.SetKind(IndentKind.Switch);
            ctx.GetIndentStack().Insert(0, entry);
            break;
          }
      }

      // A token right after an open brace on the same line is moved to a new line: its leading
      // whitespace becomes a line break, or one is inserted, and the state is set as if a line
      // terminator had been read there.
      if (ctx.GetLastBlockTokenId() == JavaScriptTokenId.OpenCurlyBrace) {
        if (ctx.GetChangeStartOffset() != null)
          ctx.GetChange().ReplaceText(new TextRange(ctx.GetChangeStartOffset().Value, token.StartOffset), "\n");
        else
          ctx.GetChange().InsertText(token.StartOffset, "\n");
        ctx.SetChangeStartOffset(null);
        ctx.SetAtLineStart(true);
        ctx.SetFallbackOffset(token.StartOffset);
        ctx.SetPendingIndent(true);
        ctx.SetLastBlockTokenId(null);
      }

      // At a line start the leading whitespace becomes indentation; the unbraced body of if, else,
      // do, a loop or with gets one extra level, e.g. level 1 plus 1 for 'b();' on the line after
      // 'if (a)'.
      if (ctx.IsAtLineStart()) {
        int indentOffset = 0;
        if (ctx.GetPreviousTokenId() != null) {
          if (IsEmbeddedStatement(ctx, token)) {
            ctx.SetPendingIndent(true);
            indentOffset++;
          }
        }
        ApplyIndent(ctx.GetChange(), ctx.IsPendingIndent(), new TextRange(ctx.GetChangeStartOffset() ?? (ctx.GetFallbackOffset() ?? token.StartOffset), token.StartOffset), ctx.GetIndentLevel() + indentOffset);
      }
      else {
        // Mid-line, the whitespace between the previous token on this line and this one is
        // normalized by ApplySpacing; after a comment there is no previous token and the spacing
        // is left as is.
        int? nonWhitespaceId = ctx.GetLastBlockTokenId();
        if (nonWhitespaceId != null)
          ApplySpacing(ctx.GetChange(), new TextRange(ctx.GetChangeStartOffset() ?? token.StartOffset, token.StartOffset),
                       nonWhitespaceId.Value, token.Id);
      }

      // Statements under a case or default label placed directly in a switch body are indented one
      // level deeper unless the label is followed by a block, e.g. 'case 1:' then 'f();' gets one
      // more level, while 'case 1: {' leaves the indent to the brace.
      switch (token.Id) {
        case JavaScriptTokenId.KeywordCase:
        case JavaScriptTokenId.KeywordDefault: {
            if (ctx.GetIndentStack().Count > 1 &&
              (ctx.GetIndentStack()[0].GetKind() == IndentKind.Open && ctx.GetIndentStack()[1].GetKind() == IndentKind.Switch)
              && !IsLabelFollowedByBlock(ctx.GetReader())) {
              ctx.SetIndentLevel(ctx.GetIndentLevel() + 1);
              var entry = new IndentEntry();
              entry.SetKind(IndentKind.ImpliedOpen);
              ctx.GetIndentStack().Insert(0, entry);
            }
            break;
          }
      }

      // After colons, semicolons and commas inside an active brace entry the next line uses the
      // computed level; after other tokens it keeps its own indentation.
      ctx.SetChangeStartOffset(null);
      ctx.SetAtLineStart(false);
      ctx.SetPendingIndent(IsPendingIndentToken(ctx, token.Id));
      ctx.SetIndentDepth(1);
      ctx.SetPreviousTokenId(token.Id);
      ctx.SetLastBlockTokenId(token.Id);
    }

    /// <summary>
    /// Processes whitespace.
    /// </summary>
    private static void ProcessWhitespace(FormatState ctx, IToken token) {
      // Only the first whitespace token of a run is recorded, so a run split into several tokens
      // is still rewritten as one span.
      if (ctx.GetChangeStartOffset() == null)
        ctx.SetChangeStartOffset(token.StartOffset);
    }

    #region Miscellaneous Internal Static Methods

    /// <summary>
    /// Replaces a range within the change with new text if the text does not already exist in the range.
    /// </summary>
    /// <param name="change">The document change containing the snapshot and where changes are added.</param>
    /// <param name="range">The range to replace.</param>
    /// <param name="text">The replacement text.</param>
    internal static void ReplaceIfDifferent(ITextChange change, TextRange range, string text) {
      // No-op edits are skipped: an empty range with empty text, or a range that already holds the
      // text.
      if ((range.Length == 0) && (String.IsNullOrEmpty(text))) return;
      if (change.Snapshot.GetSubstring(range) == text) return;

      change.ReplaceText(range, text);
    }

    /// <summary>
    /// Replaces the specified range with the indent text for the indent level.
    /// </summary>
    /// <param name="change">The document change containing the snapshot and where changes are added.</param>
    /// <param name="useIndentLevel">Whether to use the indent level; otherwise, the indent amount already in the range is kept.</param>
    /// <param name="range">The range to replace.</param>
    /// <param name="indentLevel">The indent level.</param>
    internal static void ApplyIndent(ITextChange change, bool useIndentLevel, TextRange range, int indentLevel) {
      // The target width is counted in columns, level times tab size, e.g. level 2 with tab size 4
      // gives 8 columns.
      int tabSize = change.Snapshot.Document.TabSize;
      int indentAmount = indentLevel * tabSize;
      // Without a pending indent the existing whitespace's column width is kept and only rewritten
      // in the document's tab or space style.
      if (!useIndentLevel)
        indentAmount = StringHelper.GetIndentAmount(change.Snapshot.GetSubstring(range), tabSize);
      string indentText = StringHelper.GetIndentText(change.Snapshot.Document.AutoConvertTabsToSpaces, tabSize, indentAmount);
      ReplaceIfDifferent(change, range, indentText);
    }

    #endregion

    [SuppressMessage("Microsoft.Globalization", "CA1303:Do not pass literals as localized parameters", MessageId="QuaneniaSoftware.Text.Languages.JavaScript.Implementation.JavaScriptTextFormatterBase.ReplaceIfDifferent(QuaneniaSoftware.Text.ITextChange,QuaneniaSoftware.Text.TextRange,System.String)")]
    [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
    [SuppressMessage("Microsoft.Globalization", "CA1303:Do not pass literals as localized parameters", MessageId = "QuaneniaSoftware.Text.Languages.JavaScript.Implementation.JavaScriptTextFormatter.ReplaceIfDifferent(QuaneniaSoftware.Text.ITextChange,QuaneniaSoftware.Text.TextRange,System.String)")]
    private static void ApplySpacing(ITextChange change, TextRange range, int prevType, int newType) {
      // An empty string removes the whitespace between the two tokens; a single space sets it to
      // one space, inserting one when the range is empty.
      string text = String.Empty;

      // After a keyword a space follows, except that break, debugger, default, false, null, this
      // and true take none before brackets, parentheses, dots, commas, colons, semicolons or a
      // line end, e.g. 'this.x' or 'break;'.
      if (JavaScriptTokenId.IsKeywordClassificationType(prevType)) {
        switch (prevType) {
          case JavaScriptTokenId.KeywordBreak:
          case JavaScriptTokenId.KeywordDebugger:
          case JavaScriptTokenId.KeywordDefault:
          case JavaScriptTokenId.KeywordFalse:
          case JavaScriptTokenId.KeywordNull:
          case JavaScriptTokenId.KeywordThis:
          case JavaScriptTokenId.KeywordTrue:
            {
              switch (newType) {
                case JavaScriptTokenId.LineTerminator:
                case JavaScriptTokenId.OpenSquareBrace:
                case JavaScriptTokenId.CloseSquareBrace:
                case JavaScriptTokenId.OpenParenthesis:
                case JavaScriptTokenId.CloseParenthesis:
                case JavaScriptTokenId.Dot:
                case JavaScriptTokenId.Comma:
                case JavaScriptTokenId.Colon:
                case JavaScriptTokenId.SemiColon:
                  break;
                default:
                  text = " ";
                  break;
              }
              break;
            }
          case JavaScriptTokenId.OperatorSubtraction:
            {
              if (JavaScriptTokenId.IsNumberClassificationType(newType))
                return;
              text = " ";
              break;
            }
          default: {
              text = " ";
              break;
            }
        }
      }
      else if (JavaScriptTokenId.IsOperatorClassificationType(prevType)) {
        switch (prevType) {
          case JavaScriptTokenId.OperatorIncrement:
          case JavaScriptTokenId.OperatorDecrement:
          case JavaScriptTokenId.OperatorNegation:
          case JavaScriptTokenId.OperatorOnesComplement:
            break;
          default: {
              text = " ";
              break;
            }
        }
      }
      else {
        // After other tokens: none after an opening bracket, opening parenthesis or dot, and one
        // space after a comma, semicolon or question mark.
        switch (prevType) {
          case JavaScriptTokenId.OpenSquareBrace:
          case JavaScriptTokenId.OpenParenthesis:
          case JavaScriptTokenId.Dot:
            break;
          case JavaScriptTokenId.Comma:
          case JavaScriptTokenId.SemiColon:
          case JavaScriptTokenId.QuestionMark:
            text = " ";
            break;
          // After a closing bracket or parenthesis a space follows unless punctuation or ++/--
          // comes next, e.g. 'f(a) + b' but 'f(a).c'.
          case JavaScriptTokenId.CloseSquareBrace:
          case JavaScriptTokenId.CloseParenthesis:
            {
              switch (newType) {
                case JavaScriptTokenId.LineTerminator:
                case JavaScriptTokenId.OpenSquareBrace:
                case JavaScriptTokenId.CloseSquareBrace:
                case JavaScriptTokenId.OpenParenthesis:
                case JavaScriptTokenId.CloseParenthesis:
                case JavaScriptTokenId.Dot:
                case JavaScriptTokenId.Comma:
                case JavaScriptTokenId.SemiColon:
                case JavaScriptTokenId.OperatorIncrement:
                case JavaScriptTokenId.OperatorDecrement:
                  break;
                default:
                  text = " ";
                  break;
              }
              break;
            }
          // After literals and identifiers, the spacing before a colon, question mark, less-than
          // or greater-than is left untouched, none is kept before punctuation or ++/--, and one
          // space goes before anything else, e.g. 'a+b' gets a space after 'a'.
          case JavaScriptTokenId.LiteralDecimalInteger:
          case JavaScriptTokenId.LiteralDoubleQuoteString:
          case JavaScriptTokenId.LiteralHexadecimalInteger:
          case JavaScriptTokenId.LiteralReal:
          case JavaScriptTokenId.LiteralRegularExpression:
          case JavaScriptTokenId.LiteralSingleQuoteString:
          case JavaScriptTokenId.Identifier:
            {
              switch (newType) {
                case JavaScriptTokenId.Colon:
                case JavaScriptTokenId.QuestionMark:
                case JavaScriptTokenId.OperatorLessThan:
                case JavaScriptTokenId.OperatorGreaterThan:
                  return;
                case JavaScriptTokenId.LineTerminator:
                case JavaScriptTokenId.OpenSquareBrace:
                case JavaScriptTokenId.CloseSquareBrace:
                case JavaScriptTokenId.OpenParenthesis:
                case JavaScriptTokenId.CloseParenthesis:
                case JavaScriptTokenId.Dot:
                case JavaScriptTokenId.Comma:
                case JavaScriptTokenId.SemiColon:
                case JavaScriptTokenId.OperatorIncrement:
                case JavaScriptTokenId.OperatorDecrement:
                  break;
                default:
                  text = " ";
                  break;
              }
              break;
            }
          // Any other previous token leaves the existing spacing untouched.
          default:
            return;
        }
      }

      ReplaceIfDifferent(change, range, text);
    }

    /**
     * Returns whether the token starts a statement that is embedded in the statement introduced by the previous token.
     */
    [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
    private static bool IsEmbeddedStatement(FormatState ctx, IToken token) {
      if (ctx.GetPreviousTokenId() != null) {
        int[] statementContainerNodeTypes = null;

        // Only a line ending in ')', 'do' or 'else' can introduce an embedded statement; each of
        // these selects the statement kinds that could own it.
        switch (ctx.GetPreviousTokenId().Value) {
          case JavaScriptTokenId.CloseParenthesis:
            statementContainerNodeTypes = new int[] { JavaScriptAstNodeId.ForInStatement, JavaScriptAstNodeId.ForOfStatement, JavaScriptAstNodeId.ForStatement, JavaScriptAstNodeId.IfStatement, JavaScriptAstNodeId.WithStatement, JavaScriptAstNodeId.WhileStatement };
            break;

          case JavaScriptTokenId.KeywordDo:
            statementContainerNodeTypes = new int[] { JavaScriptAstNodeId.DoStatement };
            break;

          case JavaScriptTokenId.KeywordElse:
            statementContainerNodeTypes = new int[] { JavaScriptAstNodeId.IfStatement };
            break;
        }

        if (statementContainerNodeTypes != null) {
          // The reader has not yet moved past the current token, so this is the AST node at that
          // token.
          IAstNode node = FindAstNodeAtOffset(ctx.GetReader());
          if (node != null) {
            IStatement statement = null;
            // Climbs while nodes start exactly at the token and stops at the first statement; node
            // is then that statement's parent, the candidate container.
            while ((node != null) && (node.StartOffset == token.StartOffset)) {
              statement = node as IStatement;

              node = node.Parent;
              if (statement != null) break;
            }

            // True only when the statement is the container's own body, or either branch of an if;
            // for the ')' of a call such as 'foo(x)' the parent is no container and the result is
            // false.
            if (statement != null && node != null && statementContainerNodeTypes.Contains(node.Id)) {
              switch (node.Id) {
                case JavaScriptAstNodeId.DoStatement:
                  return (((DoStatement)node).ChildStatement == statement);
                case JavaScriptAstNodeId.ForInStatement:
                  return (((ForInStatement)node).ChildStatement == statement);
                case JavaScriptAstNodeId.ForOfStatement:
                  return (((ForOfStatement)node).ChildStatement == statement);
                case JavaScriptAstNodeId.ForStatement:
                  return (((ForStatement)node).ChildStatement == statement);
                case JavaScriptAstNodeId.IfStatement:
                  var ifStatement = (IfStatement)node;
                  return ((ifStatement.TrueStatement == statement) || (ifStatement.FalseStatement == statement));
                case JavaScriptAstNodeId.WithStatement:
                  return (((WithStatement)node).ChildStatement == statement);
                case JavaScriptAstNodeId.WhileStatement:
                  return (((WhileStatement)node).ChildStatement == statement);
              }
            }
          }
        }
      }

      return false;
    }

    /**
     * Reads the next token from the reader and restores the reader's offset.
     */
    private static IToken PeekNextToken(ITextSnapshotReader ctx) {
      // Skips whitespace and line breaks to the next real token, then restores the offset so the
      // formatting loop continues where it was.
      int offset = ctx.Offset;
      ctx.GoToNextToken(delegate(IToken t) {
        return (t != null) && (t.Id != JavaScriptTokenId.Whitespace) && (t.Id != JavaScriptTokenId.LineTerminator); 
      });
      IToken token = ctx.Token;
      ctx.Offset = offset;
      return token;
    }

    /// <summary>
    /// Returns whether the label following the reader's token is followed by a block.
    /// </summary>
    private static bool IsLabelFollowedByBlock(ITextSnapshotReader ctx) {
      int offset = ctx.Offset;
      // The reader is on the label keyword; stepping past it starts the scan at the label's
      // expression.
      ctx.GoToNextToken();

      try {
        bool hasOccurred = false;

        // Read the next token
        for (IToken token = ctx.ReadToken(); token != null; token = ctx.ReadToken()) {
          switch (token.Id) {
            case JavaScriptTokenId.Whitespace:
            case JavaScriptTokenId.LineTerminator:
            case JavaScriptTokenId.Dot:
            case JavaScriptTokenId.CommentSingleLine:
            case JavaScriptTokenId.CommentMultiLine:
            case JavaScriptTokenId.LiteralDecimalInteger:
            case JavaScriptTokenId.LiteralDoubleQuoteString:
            case JavaScriptTokenId.LiteralHexadecimalInteger:
            case JavaScriptTokenId.LiteralReal:
            case JavaScriptTokenId.LiteralRegularExpression:
            case JavaScriptTokenId.LiteralSingleQuoteString:
            case JavaScriptTokenId.Identifier:
              continue;
            case JavaScriptTokenId.Colon:
              if (hasOccurred)
                return false;
              hasOccurred = true;
              continue;
            case JavaScriptTokenId.OpenCurlyBrace:
              return hasOccurred;
            default:
              return false;
          }
        }
      }
      finally {
        // The reader offset is restored on every path, including the early returns.
        ctx.Offset = offset;
      }

      return false;
    }

    /// <summary>
    /// Returns whether an indent is pending after the specified token.
    /// </summary>
    private static bool IsPendingIndentToken(FormatState ctx, int nonWhitespaceId) {
      // A comma gives a full indent only inside braces whose entry was activated by a colon, e.g.
      // between members of '{ a: 1, b: 2 }'; in any other place it yields false.
      if (nonWhitespaceId == JavaScriptTokenId.Comma) {
        if (ctx.GetIndentStack().Count > 0 && ctx.GetIndentStack()[0].GetKind() == IndentKind.Open)
          return ctx.GetIndentStack()[0].IsActive();
      }

      switch (nonWhitespaceId) {
        case JavaScriptTokenId.Colon:
        case JavaScriptTokenId.SemiColon:
          return true;
      }

      return false;
    }

    /// <summary>
    /// Returns the topmost AST node or the descendant that contains the specified reader's offset.
    /// </summary>
    internal static IAstNode FindAstNodeAtOffset(ITextSnapshotReader ctx) {
      // Without an ICodeDocument or a parsed AST the result is null, and IsEmbeddedStatement then
      // returns false.
      var document = ctx.Snapshot.Document as ICodeDocument;
      if (document != null) {
        IJavaScriptParseData parseData = document.ParseData as IJavaScriptParseData;
        if ((parseData != null) && (parseData.Ast != null)) {
          TextSnapshotOffset offset = JavaScriptTextFormatter.TranslateOffset(parseData, new TextSnapshotOffset(ctx.Snapshot, ctx.Offset));

          // Falls back to the root when no descendant contains the offset.
          IAstNode node = parseData.Ast.FindDescendantNode((int)offset);
          if (node == null)
            node = parseData.Ast;

          return node;
        }
      }

      return null;
    }

    /// <summary>
    /// Returns the offset according to the parse data.
    /// </summary>
    private static TextSnapshotOffset TranslateOffset(IJavaScriptParseData parseData, TextSnapshotOffset offset) {
      if (parseData != null) {
        if (parseData.Snapshot != null) {
          // Parse data may belong to an older snapshot of the same document, so the offset is
          // mapped into that snapshot with Negative tracking before the AST is searched; offsets
          // from another document pass through unchanged.
          if (offset.Snapshot.Document == parseData.Snapshot.Document)
            offset = offset.TranslateTo(parseData.Snapshot, TextOffsetTrackingMode.Negative);
        }
      }

      return offset;
    }

    #endregion

    /// <summary>
    /// Formats the snapshot using a language-specific formatting algorithm.
    /// </summary>
    /// <param name="snapshot">The snapshot to format.</param>
    /// <param name="selectionPositionRanges">The position ranges of the selection.</param>
    /// <param name="mode">The kind of formatting to perform.</param>
    public void Format(ITextSnapshot snapshot, ITextPositionRangeCollection selectionPositionRanges, TextFormatMode mode = TextFormatMode.Selection) {
      if (snapshot == null) throw new ArgumentNullException("snapshot");
      // An empty selection collection is rejected with the same exception as a null one.
      if ((selectionPositionRanges == null) || (selectionPositionRanges.Count == 0)) throw new ArgumentNullException("selectionPositionRanges");

      // Create the change
      var options = new QuaneniaSoftware.Text.Implementation.TextChangeOptions() {
        OffsetDelta = TextChangeOffsetDelta.SequentialOnly,
        RetainSelection = true,
      };
      // All edits collect in one AutoFormat change that keeps the selection; the handlers add them
      // in ascending offset order as the tokens are walked.
      ITextChange change = snapshot.Document.CreateTextChange(TextChangeTypes.AutoFormat, options);

      // Selection mode formats each selected range; All mode formats the whole snapshot as a
      // single range.
      var ranges = (mode != TextFormatMode.All ? selectionPositionRanges.Select(pr => new TextSnapshotRange(snapshot, snapshot.PositionRangeToTextRange(pr))).ToArray() : new TextSnapshotRange[] { snapshot.SnapshotRange });
      FormatState ctx = null;

      // minOffset skips tokens that start before the end of the previous range, so text shared by
      // overlapping ranges is formatted once.
      int minOffset = 0;
      foreach (var range in ranges) {
        // Each range gets fresh state, with its indent level inherited from the text before it.
        ctx = new FormatState(change, range);
        IToken token = ctx.GetReader().Token;
        // Tokens are handled until the reader offset reaches the range end or no token remains.
        while (token != null && ctx.GetReader().Offset < range.EndOffset) {
          if (token.StartOffset >= minOffset)
            ProcessToken(ctx, token);
          ctx.GetReader().GoToNextToken();
          token = ctx.GetReader().Token;
        }
        minOffset = range.EndOffset;
      }

      // Adjust the offset back
      JavaScriptTextFormatter.EnsureTrailingNewline(ctx, ctx.GetChangeStartOffset());

      // Apply the change
      change.Apply();
    }

    #region Internal Static Methods

    /// <summary>
    /// Adjusts the end of the range.
    /// </summary>
    internal static void EnsureTrailingNewline(FormatterContext ctx, int? anchorOffset) {
      // A whitespace run still open at the end is deleted up to the reader's final offset.
      if (anchorOffset != null)
        ctx.GetChange().DeleteText(new TextRange(anchorOffset.Value, ctx.GetReader().Offset));

      // Automatically append a new-line to the end of the document?
      ITextSnapshot snapshot = ctx.GetSnapshotRange().Snapshot;
      // Only when the whole non-empty snapshot was formatted is a line break appended, and then
      // only if trailing whitespace was just removed or the text does not end in '\n'.
      if ((ctx.GetSnapshotRange().Length > 0) && (snapshot.SnapshotRange == ctx.GetSnapshotRange()) && (anchorOffset.HasValue || (snapshot[snapshot.Length - 1] != '\n'))) {
        ctx.GetChange().InsertText(ctx.GetSnapshotRange().EndOffset, "\n");
      }
    }

    #endregion

  } // JavaScriptTextFormatter

} // QuaneniaSoftware.Text.Languages.JavaScript.Implementation
