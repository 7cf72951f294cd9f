/*
 * Wraps another ITextLayout and adds syntax-editor data to it: a parser whose text ranges are
 * exposed, styled ranges built up by AddStyledRange, intra-line spacer tag ranges given at
 * construction, and a cache of each line's first non-whitespace character index. Line, font,
 * decoration, spacing, wrapping and formatting members pass straight through to the inner layout.
 * ShiftOffsets moves the parser's and the styled ranges' offsets together, and Dispose disposes
 * the inner layout.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using QuaneniaSoftware.UI.WinForms.Controls;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Highlighting;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IntelliPrompt;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Implementation;
using QuaneniaSoftware.Text.Searching;
using QuaneniaSoftware.Text.Tagging;

namespace QuaneniaSoftware.Internal {
  using QuaneniaSoftware.UI.WinForms.Controls.Rendering;
  
  internal class SyntaxEditorTextLayout : ITextLayout, IDisposable {
    
    /// <summary>
    /// Stays null until the first AddStyledRange call, so GetStyledRanges returns null for a layout
    /// that has no styled ranges.
    /// </summary>
    private List<StyledTextRange> styledRanges = null;
    
    private SyntaxEditorTextLayoutParser parser;
    
    /// <summary>
    /// One slot per layout line, filled lazily; -1 marks a line not yet computed.
    /// </summary>
    private Int32[] firstNonWhitespaceIndexes = null;
    
    private IList<TagSnapshotRange<IIntraLineSpacerTag>> intraLineSpacerTagRanges;
    
    private ITextLayout innerTextLayout;
    
    private static SyntaxEditorTextLayout defaultInstance = null;
    
    public SyntaxEditorTextLayout(SyntaxEditorTextLayoutParser parser, ITextLayout innerTextLayout, IList<TagSnapshotRange<IIntraLineSpacerTag>> intraLineSpacerTagRanges) {
      // Initialization runs before the argument checks; the parser and inner layout are required,
      // while the spacer tag ranges may be null and are returned as given.
      AssemblyInitializer.Initialize();
      if ((parser == null)) {
        throw new ArgumentNullException(EncodedStrings.Get(33398));
      }
      if ((innerTextLayout == null)) {
        throw new ArgumentNullException(EncodedStrings.Get(33434));
      }
      this.parser = parser;
      this.innerTextLayout = innerTextLayout;
      this.intraLineSpacerTagRanges = intraLineSpacerTagRanges;
    }
    
    public void AddStyledRange(TextRange textRange, IHighlightingStyle highlightingStyle) {
      StyledTextRange styledRange = new StyledTextRange(textRange, highlightingStyle);
      if ((this.styledRanges == null)) {
        this.styledRanges = new List<StyledTextRange>();
      }
      this.styledRanges.Add(styledRange);
    }
    
    public IList<StyledTextRange> GetStyledRanges() {
      return this.styledRanges;
    }
    
    /// <summary>
    /// Disposes only the inner layout, which must implement IDisposable for the cast to succeed;
    /// the parser and styled ranges are left as they are.
    /// </summary>
    public void Dispose() {
      ((IDisposable)(this.innerTextLayout)).Dispose();
    }
    
    /// <summary>
    /// Returns the character index of the first character on the given line that is neither a tab
    /// nor a space, or the line's end before any hard line break when no such character exists.
    /// Results are cached per line, and the reader is created from lazyReader only when first
    /// needed, then handed back through reader so later calls can reuse it.
    /// </summary>
    public Int32 GetFirstNonWhitespaceCharacterIndex(Lazy<ITextBufferReader> lazyReader, ref ITextBufferReader reader, Int32 index) {
      if ((this.firstNonWhitespaceIndexes == null)) {
        // The cache is sized from the line count at first use and is not resized afterwards, so
        // index is checked against that size.
        this.firstNonWhitespaceIndexes = new Int32[this.Lines.Count];
        for (Int32 i = (this.firstNonWhitespaceIndexes.Length - 1); (i >= 0); i--) {
          this.firstNonWhitespaceIndexes[i] = -1;
        }
      }
      if (((index < 0) 
            || (index >= this.firstNonWhitespaceIndexes.Length))) {
        throw new ArgumentOutOfRangeException(EncodedStrings.Get(33464));
      }
      if ((this.firstNonWhitespaceIndexes[index] == -1)) {
        ITextLayoutLine line = this.Lines[index];
        Int32 xGnStart = line.StartCharacterIndex;
        // The end excludes a hard line break: for a line starting at index 10 with 6 characters
        // ending in a break, the search stops at index 15.
        Int32 xGnEnd = (xGnStart + Math.Max(0, (line.CharacterCount - (line.HasHardLineBreak ? 1 : 0))));
        
        // Get the buffer offsets of the line
        ITextProvider textProvider = this.TextProvider;
        // Character indexes are translated to buffer offsets for reading, and the found offset is
        // translated back, so the cached value is a character index.
        Int32 startOffset = textProvider.Translate(xGnStart, TextProviderTranslateModes.AllowEndOfLine);
        Int32 endOffset = textProvider.Translate(xGnEnd, TextProviderTranslateModes.AllowEndOfLine);
        
        // Read characters forward to find the first non-whitespace character
        if ((reader == null)) {
          reader = lazyReader.Value;
        }
        reader.Offset = startOffset;
        while ((!(reader.IsAtEnd) 
                    && (reader.Offset < endOffset))) {
          switch (reader.Read()) {
            case '\t':
              continue;
            case ' ':
              continue;
          }
          // Found a non-whitespace character, so save its index and exit while loop
          endOffset = (reader.Offset - 1);
          this.firstNonWhitespaceIndexes[index] = textProvider.Translate(endOffset, TextProviderTranslateModes.Default);
          break;
        }
        
        // Hit end of line without finding a non-whitespace character
        if ((this.firstNonWhitespaceIndexes[index] == -1)) {
          // An empty or all-whitespace line caches its end index; four spaces and a hard line
          // break starting at index 10 give 14.
          this.firstNonWhitespaceIndexes[index] = xGnEnd;
        }
      }
      return this.firstNonWhitespaceIndexes[index];
    }
    
    public IList<TagSnapshotRange<IIntraLineSpacerTag>> GetIntraLineSpacerTagRanges() {
      return this.intraLineSpacerTagRanges;
    }
    
    public IList<ITextLayoutLine> Lines {
      get {
        return this.innerTextLayout.Lines;
      }
    }
    
    public void RunTextFormatter(System.IDisposable formatterState) {
      this.innerTextLayout.RunTextFormatter(formatterState);
    }
    
    public void ParseSnapshot(ITextSnapshot snapshot) {
      this.parser.ParseSnapshot(snapshot);
    }
    
    public void SetFontFamily(Int32 characterIndex, Int32 characterLength, String fontFamily) {
      this.innerTextLayout.SetFontFamily(characterIndex, characterLength, fontFamily);
    }
    
    public void SetFontSize(Int32 characterIndex, Int32 characterLength, Single fontSize) {
      this.innerTextLayout.SetFontSize(characterIndex, characterLength, fontSize);
    }
    
    public void SetFontStyle(Int32 characterIndex, Int32 characterLength, FontStyles fontStyle) {
      this.innerTextLayout.SetFontStyle(characterIndex, characterLength, fontStyle);
    }
    
    public void SetFontWeight(Int32 characterIndex, Int32 characterLength, FontWeights fontWeight) {
      this.innerTextLayout.SetFontWeight(characterIndex, characterLength, fontWeight);
    }
    
    public void SetForeground(Int32 characterIndex, Int32 characterLength, Nullable<Color> foreground) {
      this.innerTextLayout.SetForeground(characterIndex, characterLength, foreground);
    }
    
    public void SetStrikethrough(Int32 characterIndex, Int32 characterLength, Boolean strikethrough) {
      this.innerTextLayout.SetStrikethrough(characterIndex, characterLength, strikethrough);
    }
    
    public void SetStrikethrough(Int32 characterIndex, Int32 characterLength, LineKind lineKind, Nullable<Color> color, TextLineWeight weight = default(TextLineWeight)) {
      this.innerTextLayout.SetStrikethrough(characterIndex, characterLength, lineKind, color, weight);
    }
    
    public void SetUnderline(Int32 characterIndex, Int32 characterLength, Boolean underline) {
      this.innerTextLayout.SetUnderline(characterIndex, characterLength, underline);
    }
    
    public void SetUnderline(Int32 characterIndex, Int32 characterLength, LineKind lineKind, Nullable<Color> color, TextLineWeight weight = default(TextLineWeight)) {
      this.innerTextLayout.SetUnderline(characterIndex, characterLength, lineKind, color, weight);
    }
    
    public IList<ITextSpacer> Spacers {
      get {
        return this.innerTextLayout.Spacers;
      }
    }
    
    public Int32 SpaceWidth {
      get {
        return this.innerTextLayout.SpaceWidth;
      }
    }
    
    public Int32 TabSize {
      get {
        return this.innerTextLayout.TabSize;
      }
      set {
        this.innerTextLayout.TabSize = value;
      }
    }
    
    public ITextProvider TextProvider {
      get {
        return this.innerTextLayout.TextProvider;
      }
    }
    
    /// <summary>
    /// Only parser and styled range offsets are shifted; the cached first non-whitespace indexes
    /// and the spacer tag ranges are left unchanged.
    /// </summary>
    public void ShiftOffsets(Int32 offset) {
      this.parser.ShiftOffsets(offset);
      if ((this.styledRanges != null)) {
        foreach (StyledTextRange styledRange in this.styledRanges){
          styledRange.ShiftOffsets(offset);
        }
      }
    }
    
    public TextLayoutWrapping TextWrapping {
      get {
        return this.innerTextLayout.TextWrapping;
      }
      set {
        this.innerTextLayout.TextWrapping = value;
      }
    }
    
    public IList<TextRange> GetTextRanges() {
      return this.parser.GetTextRanges();
    }
    
    internal static bool HasNoDefaultInstance() {
      return defaultInstance == null;
    }
    
    internal static SyntaxEditorTextLayout GetDefaultInstance() {
      return defaultInstance;
    }
  }
}
