/*
 * Maps a range of a text snapshot onto the character sequence a syntax editor renders, made of
 * source text parts with one-character spacers placed between them. The constructor turns each
 * source range into a part with a consecutive character index. GenerateTextParts then sorts the
 * spacer tags and asks the canvas for an ITextSpacer for each tag anchored in the range. It
 * splices a spacer part into the list for each one, splitting a source part when the spacer falls
 * inside it. Translate converts between snapshot offsets and rendered character indexes by
 * scanning or binary-searching this ordered list, and GetSubstring reads text through it. The
 * snapshot can be swapped and all source offsets shifted later, but character indexes and Length
 * stay as built.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Tagging;
using QuaneniaSoftware.UI.WinForms.Controls.Rendering;

namespace QuaneniaSoftware.Internal {

  /// <summary>
  /// The text provider used by syntax editors when rendering.
  /// </summary>
  internal class TextProvider : ITextProvider {

    #region BaseTextPart Class

    // Represents a chunk of text that is a TextRange within the original TextSnapshot
    private abstract class BaseTextPart {

      #region Abstract

      /// <summary>
      /// A part occupies CharacterCount rendered characters starting at CharacterIndex and is tied
      /// to the snapshot span StartOffset to EndOffset; every implementation below tests Contains
      /// against the half-open span from CharacterIndex to EndCharacterIndex.
      /// </summary>
      abstract public bool Contains(int characterIndex);
      abstract public int EndOffset { get; }
      abstract public int CharacterCount { get; }
      abstract public bool IsElided();
      abstract public bool IsSpacer();
      abstract public bool IsSpacerBefore { get; }
      abstract public bool IsTextualSubstitution();
      abstract public ITextSpacer Spacer { get; }
      abstract public int StartOffset { get; }
      /// <summary>
      /// Shifts only the snapshot offsets; the character index is left alone, so the rendered
      /// layout does not move.
      /// </summary>
      abstract public void TranslateSourceBy(int offset);

      #endregion

      #region CharacterIndex

      /// <summary>
      /// Position of the part's first character in the rendered text, counting every spacer
      /// character before it; GenerateTextParts rewrites it as spacers are spliced in.
      /// </summary>
      private int characterIndex;

      public int CharacterIndex {
        get { return this.characterIndex; }
        set { this.characterIndex = value; }
      }

      #endregion

      #region EndCharacterIndex

      /// <summary>
      /// One past the last rendered character; a part at 4 with count 1 ends at 5, which is where
      /// the next part starts.
      /// </summary>
      public int EndCharacterIndex {
        get { return this.CharacterIndex + this.CharacterCount; }
      }

      #endregion

    }

    #endregion

    #region ReplacingTextPart Class

    // Represents a chunk of text that replaced another TextRange within the original TextSnapshot
    private class ReplacingTextPart : BaseTextPart {

      #region Data Members

      /// <summary>
      /// Stands for a whole source span with a single rendered character and carries no
      /// ITextSpacer, so HasOpenEndSpacer treats it as an open spacer when it is the last part.
      /// </summary>
      private int endOffset;
      private int startOffset;

      #endregion

      #region Constructor

      public ReplacingTextPart(int characterIndex, int sourceOffset, int endSourceOffset) {
        this.CharacterIndex = characterIndex;
        this.startOffset = sourceOffset;
        this.endOffset = endSourceOffset;
      }

      #endregion

      #region Base Class Overrides

      #region CharacterCount

      /// <summary>
      /// One character however long the replaced source span is.
      /// </summary>
      public override int CharacterCount {
        get { return 1; }
      }

      #endregion

      #region Contains

      public override bool Contains(int characterIndex) {
        return (characterIndex >= this.CharacterIndex) && (characterIndex < this.EndCharacterIndex);
      }

      #endregion

      #region EndOffset

      public override int EndOffset {
        get { return this.endOffset; }
      }

      #endregion

      #region IsElided

      public override bool IsElided() {
        return false;
      }

      #endregion

      #region IsSpacer

      /// <summary>
      /// Reported as a spacer that is not elided and sits before its position, so the forward scan
      /// in Translate passes over it without stopping.
      /// </summary>
      public override bool IsSpacer() {
        return true;
      }

      #endregion

      #region IsSpacerBefore

      public override bool IsSpacerBefore {
        get { return true; }
      }

      #endregion

      #region IsTextualSubstitution

      public override bool IsTextualSubstitution() {
        return false;
      }

      #endregion

      #region Spacer

      /// <summary>
      /// A null spacer here is what HasOpenEndSpacer looks for.
      /// </summary>
      public override ITextSpacer Spacer {
        get { return null; }
      }

      #endregion

      #region StartOffset

      public override int StartOffset {
        get { return this.startOffset; }
      }

      #endregion

      #region TranslateSourceBy

      public override void TranslateSourceBy(int offset) {
        this.startOffset += offset;
        this.endOffset += offset;
      }

      #endregion

      #endregion

    }

    #endregion

    #region SpacerTextPart Class

    // Represents a chunk of pseudo (non-real) text that is inserted as a spacer by an ITextSpacer within the original TextSnapshot
    private class SpacerTextPart : BaseTextPart {

      #region Data Members

      /// <summary>
      /// Source span of the spacer's tag, read in the constructor; both stay zero when the key is
      /// not a TagSnapshotRange of IIntraTextSpacerTag.
      /// </summary>
      private int endOffset;
      private int startOffset;
      private ITextSpacer spacer;

      #endregion

      #region Constructor

      public SpacerTextPart(int characterIndex, ITextSpacer spacer) {
        this.CharacterIndex = characterIndex;
        this.spacer = spacer;

        // The key is dereferenced, so spacer must not be null; the as-cast leaves both offsets at
        // zero for any other key type.
        TagSnapshotRange<IIntraTextSpacerTag> tagSnapshotRange = this.Spacer.Key as TagSnapshotRange<IIntraTextSpacerTag>;
        if (tagSnapshotRange != null)
          this.startOffset = tagSnapshotRange.SnapshotRange.StartOffset;
        if (tagSnapshotRange != null)
          this.endOffset = tagSnapshotRange.SnapshotRange.EndOffset;
      }

      #endregion

      #region Base Class Overrides

      #region CharacterCount

      public override int CharacterCount {
        get { return 1; }
      }

      #endregion

      #region Contains

      public override bool Contains(int characterIndex) {
        return (characterIndex >= this.CharacterIndex) && (characterIndex < this.EndCharacterIndex);
      }

      #endregion

      #region EndOffset

      public override int EndOffset {
        get { return this.endOffset; }
      }

      #endregion

      #region IsElided

      public override bool IsElided() {
        // Elided means the tag is a collapsed-region tag; such a spacer stands in for its whole
        // source span, which Translate maps onto the spacer's single character.
        return ((this.IsSpacer()) && (this.Spacer.Key is TagSnapshotRange<IIntraTextSpacerTag> tag) && (tag.Tag is ICollapsedRegionTag));
      }

      #endregion

      #region IsSpacer

      public override bool IsSpacer() {
        return true;
      }

      #endregion

      #region IsSpacerBefore

      public override bool IsSpacerBefore {
        // Follows the tag when there is one, defaults to true when the tag is null, and is false
        // when the key is not a tag range.
        get {
          if (this.IsSpacer())
            if (this.Spacer.Key is TagSnapshotRange<IIntraTextSpacerTag> tag) {
              QuaneniaSoftware.Text.Tagging.IIntraTextSpacerTag tagValue = tag.Tag;
              if (tagValue != null)
                return tagValue.IsSpacerBefore;

              return true;
            }

          return false;
        }
      }

      #endregion

      #region IsTextualSubstitution

      public override bool IsTextualSubstitution() {
        return false;
      }

      #endregion

      #region Spacer

      public override ITextSpacer Spacer {
        get { return this.spacer; }
      }

      #endregion

      #region StartOffset

      public override int StartOffset {
        get { return this.startOffset; }
      }

      #endregion

      #region TranslateSourceBy

      public override void TranslateSourceBy(int offset) {
        this.startOffset += offset;
        this.endOffset += offset;
      }

      #endregion

      #endregion

    }

    #endregion

    #region SourceTextPart Class

    // Represents a chunk of text that is mapped directly to the original TextSnapshot
    private class SourceTextPart : BaseTextPart {

      #region Data Members

      /// <summary>
      /// Maps rendered characters one-to-one onto the snapshot span, so CharacterCount is the span
      /// length and index CharacterIndex + k is offset StartOffset + k.
      /// </summary>
      private int startOffset;

      #endregion

      #region Constructor

      internal SourceTextPart(int characterIndex, int sourceOffset, int endSourceOffset) {
        this.CharacterIndex = characterIndex;
        this.startOffset = sourceOffset;
        this.endOffset = endSourceOffset;
      }

      #endregion

      #region Base Class Overrides

      #region CharacterCount

      public override int CharacterCount {
        get { return this.EndOffset - this.StartOffset; }
      }

      #endregion

      #region Contains

      public override bool Contains(int characterIndex) {
        return ((characterIndex >= this.CharacterIndex) && (characterIndex < this.EndCharacterIndex));
      }

      #endregion

      #region EndOffset

      /// <summary>
      /// Lowered by SplitAt when a spacer cuts the part.
      /// </summary>
      private int endOffset;

      public override int EndOffset {
        get {
          return this.endOffset;
        }
      }

      #endregion

      #region IsElided

      public override bool IsElided() {
        return false;
      }

      #endregion

      #region IsSpacer

      public override bool IsSpacer() {
        return false;
      }

      #endregion

      #region IsSpacerBefore

      public override bool IsSpacerBefore {
        get { return true; }
      }

      #endregion

      #region IsTextualSubstitution

      /// <summary>
      /// Only source parts report true; Translate's backward mode uses this to decide whether an
      /// index past the end can be extended into the source.
      /// </summary>
      public override bool IsTextualSubstitution() {
        return true;
      }

      #endregion

      #region Spacer

      public override ITextSpacer Spacer {
        get { return null; }
      }

      #endregion

      #region StartOffset

      public override int StartOffset {
        get {
          return this.startOffset;
        }
      }

      #endregion

      #region TranslateSourceBy

      public override void TranslateSourceBy(int offset) {
        this.startOffset += offset;
        this.endOffset += offset;
      }

      #endregion

      #endregion

      #region Method

      /// <summary>
      /// Cuts the part at a rendered index strictly inside it: this part keeps the text before it
      /// and the returned part, starting at that index, takes the rest. For a part at index 2 over
      /// offsets 50 to 60, SplitAt(5) leaves this part over 50 to 53 and returns a part at index 5
      /// over 53 to 60.
      /// </summary>
      internal SourceTextPart SplitAt(int characterIndex) {
        // Splitting at either end would leave an empty part, so both ends are rejected.
        if (characterIndex >= this.EndCharacterIndex)
          throw new ArgumentOutOfRangeException();
        if (characterIndex <= this.CharacterIndex)
          throw new ArgumentOutOfRangeException();

        int tempOffset = this.StartOffset + (characterIndex - this.CharacterIndex);

        SourceTextPart resultPart = new SourceTextPart(characterIndex, tempOffset, this.EndOffset);

        this.endOffset = tempOffset;

        return resultPart;
      }

      #endregion

    }

    #endregion

    #region Data Members

    /// <summary>
    /// Parts in rendered order, ascending by CharacterIndex, each starting where the previous one
    /// ends; BinaryIndexOfCharacterIndex relies on that order.
    /// </summary>
    private List<BaseTextPart> textParts;
    /// <summary>
    /// The whole snapshot range being rendered; Translate clamps results to its ends.
    /// </summary>
    private TextRange translationTextRange;
    /// <summary>
    /// Source ranges that become the source parts, in order; the same list is returned by
    /// GetCollapsibleMarkupRanges and shifted by OffsetCollapsibleRegionsBy.
    /// </summary>
    private IList<TextRange> translationTextRanges;
    private ITextSnapshot textSnapshot;
    /// <summary>
    /// Rendered length fixed in the constructor, before any trailing ReplacingTextPart is appended.
    /// </summary>
    private int textLength;
    private IList<ITextSpacer> textSpacers;

    #endregion

    #region Constructor

    /// <summary>
    /// collapsibleMarkupRanges is only consulted to decide whether a trailing ReplacingTextPart is
    /// needed and may be null; the parts themselves come from hiddenRanges and the spacer tags.
    /// </summary>
    public TextProvider(TextSnapshotRange sourceSnapshotRange, NormalizedTextSnapshotRangeCollection collapsibleMarkupRanges, NormalizedTextSnapshotRangeCollection hiddenRanges, QuaneniaSoftware.UI.WinForms.Controls.Rendering.ICanvas canvas, List<TagSnapshotRange<IIntraTextSpacerTag>> spacers) {
      if (hiddenRanges == null)
        throw new ArgumentNullException(nameof(collapsibleMarkupRanges));
      if (canvas == null)
        throw new ArgumentNullException(nameof(canvas));

      this.textSnapshot = sourceSnapshotRange.Snapshot;
      this.translationTextRange = (TextRange)sourceSnapshotRange;
      // ToArray gives a fixed-size array, which OffsetCollapsibleRegionsBy later overwrites in
      // place through the IList indexer.
      this.translationTextRanges = hiddenRanges.Select(x => x.TextRange).ToArray();

      this.GenerateTextParts(canvas, spacers);
      // Length counts every source character and every spacer; with parts at 0 (4 chars), 4
      // (spacer) and 5 (6 chars) it is 11.
      this.textLength = (this.textParts.Count > 0 ? this.textParts[this.textParts.Count - 1].EndCharacterIndex : 0);

      // Ensure that a provider ends with a terminating region
      if ((this.textLength > 0) && (sourceSnapshotRange.EndOffset == this.textSnapshot.Length) && ((collapsibleMarkupRanges?.Count ?? 0) > 0) && (collapsibleMarkupRanges.Last().EndOffset == sourceSnapshotRange.EndOffset)) {
        // Check to see if the last TextPart ends before sourceSnapshotRange.EndOffset
        BaseTextPart lastTextPart = this.textParts.Last();
        // The appended part starts at Length and is not counted in it; having no ITextSpacer, it
        // makes HasOpenEndSpacer true, so forward translations no longer take the end-of-range
        // shortcut in Translate.
        if (lastTextPart.EndOffset < sourceSnapshotRange.EndOffset)
          this.textParts.Add(new ReplacingTextPart(lastTextPart.EndCharacterIndex, lastTextPart.EndOffset, sourceSnapshotRange.EndOffset));
      }
    }

    #endregion

    #region BinaryIndexOfCharacterIndex

    /// <summary>
    /// Finds the part whose character span holds characterIndex, or returns the bitwise complement
    /// of the slot where the search ended. With parts at 0 (4 chars), 4 (spacer) and 5 (6 chars),
    /// index 4 returns 1 and index 20 returns ~3, one past the last part. -1 comes back when the
    /// list is empty or every part starts after the index, and callers read it as ~0.
    /// </summary>
    private int BinaryIndexOfCharacterIndex(int characterIndex) {
      int min = 0;
      int mid;
      int max = textParts.Count - 1;

      while (min <= max) {
        mid = (min + max) / 2;

        if (textParts[mid].CharacterIndex > characterIndex)
          max = mid - 1;
        else if (textParts[mid].Contains(characterIndex))
          return mid;
        else
          min = mid + 1;
      }

      // Will return ~X for the closest lower index, or -1 if out of range
      if (max >= 0) {
        if (textParts[max].CharacterIndex > characterIndex)
          return ~max;
        return ~(max + 1);
      }

      // Out of range
      return -1;
    }

    #endregion

    #region GenerateTextPartsWithSpacers

    /// <summary>
    /// Runs in two passes: source ranges first become consecutive source parts, then each accepted
    /// spacer is spliced in. Spacer positions are computed with Translate while the list still
    /// holds only source parts, so this must finish its first pass before any spacer part exists.
    /// </summary>
    private void GenerateTextParts(QuaneniaSoftware.UI.WinForms.Controls.Rendering.ICanvas canvas, List<TagSnapshotRange<IIntraTextSpacerTag>> spacers) {
      this.textParts = new List<BaseTextPart>();

      int characterIndex = 0;
      foreach (TextRange translationTextRange in this.translationTextRanges) {
        SourceTextPart part = new SourceTextPart(characterIndex, translationTextRange.StartOffset, translationTextRange.EndOffset);
        this.textParts.Add(part);
        characterIndex += part.CharacterCount;
      }

      if (spacers != null) {
        // Sort due to postions between marker direction changes
        if (spacers.Count > 1)
          spacers.Sort((x, y) => (x.Tag.IsSpacerBefore ? x.SnapshotRange.StartOffset : x.SnapshotRange.EndOffset).CompareTo(y.Tag.IsSpacerBefore ? y.SnapshotRange.StartOffset : y.SnapshotRange.EndOffset));

        // Initialize arrays
        List<ITextSpacer> textSpacers = new List<ITextSpacer>();

        // Process
        foreach (TagSnapshotRange<IIntraTextSpacerTag> spacer in spacers) {
          IIntraTextSpacerTag spacerTag = spacer.Tag;
          if (spacerTag != null) {
            // A before-spacer anchors at the start of its tag range and an after-spacer at the
            // end, matching the sort key above.
            int start = (spacerTag.IsSpacerBefore ? spacer.SnapshotRange.StartOffset : spacer.SnapshotRange.EndOffset);

            // Spacers anchored outside the rendered range are dropped, apart from the case below.
            bool isAdded = this.translationTextRange.Contains(start);
            // An after-spacer at the very end of the snapshot is still kept when the rendered
            // range is empty or the last snapshot character is not a newline.
            if (!isAdded && (!spacerTag.IsSpacerBefore))
              isAdded = (start == this.textSnapshot.Length) && (this.translationTextRange.IsZeroLength || ((start > 0) && (this.textSnapshot[start - 1] != '\n')));

            // The index is the source-only position plus one for each spacer accepted earlier,
            // since the sort places those before it; a spacer at an offset translating to 4, after
            // one earlier spacer, gets index 5.
            if (isAdded) {
              // Determine position of the spacer so that we can insert it within the character array
              int charIndex = this.Translate(start, TextProviderTranslateModes.Forward) + textSpacers.Count;

              // Create a text spacer with calculated character index
              QuaneniaSoftware.UI.WinForms.Controls.Rendering.ITextSpacer textSpacer = canvas.CreateTextSpacer(charIndex, spacer, spacerTag.Size, spacerTag.Baseline);
              textSpacers.Add(textSpacer);
            }
          }
        }
        // Accepted spacers in sort order; GetSubstring's fast path checks this list.
        this.Spacers = textSpacers;

        // extraChars counts spacer parts inserted so far; parts from searchStart onward still hold
        // source-only indexes and are shifted by extraChars when passed.
        int extraChars = 0;
        int searchStart = 0;

        // Calculate index for spacers
        foreach (ITextSpacer spacer in textSpacers) {
          bool wasInserted = false;

          while (searchStart < this.textParts.Count) {
            // The cast holds because searchStart always rests on a source part: each insertion
            // below leaves it on the original or the split-off part.
            SourceTextPart part = (SourceTextPart)this.textParts[searchStart];
            // The spacer goes before this part when its index is not past the part's shifted
            // start; the part itself is shifted later.
            if (spacer.CharacterIndex <= part.CharacterIndex + extraChars) {
              // Insert right here! Simples!
              this.textParts.Insert(searchStart++, new SpacerTextPart(spacer.CharacterIndex, spacer));
              extraChars++;
              wasInserted = true;
              break;
            }

            // Check to see if we need to update the target part index
            part.CharacterIndex = part.CharacterIndex + extraChars;

            // Check to see if the spacer may break this part in two
            if (spacer.CharacterIndex < part.EndCharacterIndex) {
              // A part at 0 over offsets 100 to 110 with a spacer at 4 becomes a part over 100 to
              // 104, the spacer at 4, and a part over 104 to 110 whose index is later shifted to
              // 5.
              SourceTextPart newPart = part.SplitAt(spacer.CharacterIndex);
              // SplitAt gives the new part the spacer's shifted index; subtracting extraChars
              // restores a source-only index, so the pending shift, which will include this
              // spacer, is applied once.
              newPart.CharacterIndex = newPart.CharacterIndex - extraChars;

              this.textParts.Insert(++searchStart, new SpacerTextPart(spacer.CharacterIndex, spacer));
              extraChars++;
              this.textParts.Insert(++searchStart, newPart);

              wasInserted = true;
              break;
            }
            searchStart++;
          }

          // A spacer past every part is appended at the end.
          if (!wasInserted)
            this.textParts.Insert(searchStart++, new SpacerTextPart(spacer.CharacterIndex, spacer));
        }

        // Update the remaining parts
        while (searchStart < this.textParts.Count) {
          // Parts after the last insertion have not been shifted yet.
          BaseTextPart part = this.textParts[searchStart++];
          part.CharacterIndex = part.CharacterIndex + extraChars;
        }
      }
    }

    #endregion

    #region HasOpenEndSpacer

    /// <summary>
    /// True only when the last part is a spacer part with no ITextSpacer, which among the part
    /// types here is the ReplacingTextPart the constructor may append.
    /// </summary>
    private bool HasOpenEndSpacer() {
      BaseTextPart lastPart = this.textParts.LastOrDefault();
      if ((lastPart != null) && (lastPart.IsSpacer()))
        return (lastPart.Spacer == null);

      return false;
    }

    #endregion

    #region ITextProvider Members

    /// <summary>
    /// Returns the rendered index of the first non-whitespace source character, stopping at the
    /// first spacer part of any kind, or Length when all text is whitespace.
    /// </summary>
    public int FirstNonWhitespaceCharacterIndex {
      get {
        foreach (BaseTextPart part in this.textParts) {
          int offset;

          // Spacers and text substitutions at the very beginning need this
          if (part.IsSpacer())
            return part.CharacterIndex;

          else {
            offset = part.StartOffset;

            while (offset < part.EndOffset) {
              if (!char.IsWhiteSpace(this.textSnapshot[offset]))
                return (part.CharacterIndex + (offset - part.StartOffset));

              ++offset;
            }
          }
        }

        return this.Length;
      }
    }

    /// <summary>
    /// Builds the rendered text for a character span by walking the parts, with one "\0" per
    /// spacer. With parts at 0 over offsets 100 to 104, a spacer at 4 and a part at 5 over 104 to
    /// 110, GetSubstring(3, 4) yields the character at 103, "\0", then the characters at 104 and
    /// 105.
    /// </summary>
    public string GetSubstring(int characterIndex, int characterCount) {
      // Quick path when the whole text maps to a single part without spacers
      if ((characterIndex == 0) && (characterCount == this.Length) && (this.textParts.Count == 1) && ((this.Spacers?.Count ?? 0) == 0))
        return this.textSnapshot.GetSubstring(new TextRange(this.textParts[0].StartOffset, this.textParts[0].EndOffset), LineTerminator.Newline);

      int currentIndex = 0;
      int endIndex = characterIndex + characterCount;
      StringBuilder resultString = null;

      for (int idx = 0; idx < this.textParts.Count; idx++) {
        BaseTextPart part = this.textParts[idx];
        // Rendered index where this part starts, needed to turn a partial skip into a source
        // offset.
        int partIndex = currentIndex;

        // Skip parts that are before the requested character index
        if (currentIndex < characterIndex) {
          int skipCount = characterIndex - currentIndex;
          // A spacer is skipped whole, since its count is one.
          if (skipCount >= part.CharacterCount) {
            currentIndex += part.CharacterCount;
            continue;
          }
          currentIndex += skipCount;
        }

        int partCount;
        string partString;
        if (part.IsSpacer()) {
          partCount = part.CharacterCount;
          partString = "\0";
        }
        else {
          int startOffset = part.StartOffset + (currentIndex - partIndex);
          // Takes the rest of the part or what remains of the request, whichever is shorter.
          partCount = Math.Min(part.EndOffset, startOffset + (endIndex - currentIndex)) - startOffset;
          partString = this.textSnapshot.GetSubstring(startOffset, partCount, LineTerminator.Newline);
        }

        // A single part needs no string builder
        if ((resultString == null) && (this.textParts.Count <= 1))
          return partString;

        if (resultString == null)
          resultString = new StringBuilder();
        resultString.Append(partString);

        currentIndex += partCount;
        if (currentIndex >= endIndex)
          break;
      }

      // Return the text we have accumulated
      if (resultString != null)
        return resultString.ToString();

      // Reached when no part lies at or after characterIndex, including an empty part list.
      return string.Empty;
    }

    public int Length {
      get { return this.textLength; }
      private set { this.textLength = value; }
    }

    /// <summary>
    /// Only the snapshot is replaced; parts keep their offsets, which OffsetCollapsibleRegionsBy
    /// shifts separately.
    /// </summary>
    public void OnSnapshotChanged(ITextSnapshot newSnapshot) {
      this.textSnapshot = newSnapshot;
    }

    public IList<QuaneniaSoftware.UI.WinForms.Controls.Rendering.ITextSpacer> Spacers {
      get { return this.textSpacers; }
      private set { this.textSpacers = value; }
    }

    /// <summary>
    /// Forward modes turn a snapshot offset into a rendered index and backward modes do the
    /// reverse; any other mode returns the argument unchanged. The Before flag complements an
    /// inexact forward result and picks the search direction past a spacer going backward.
    /// </summary>
    public int Translate(int sourceIndex, QuaneniaSoftware.UI.WinForms.Controls.Rendering.TextProviderTranslateModes translateMode) {
      // This flag is set for ForwardBefore and for BackwardBefore.
      bool useBinaryOrBefore = ((translateMode & QuaneniaSoftware.UI.WinForms.Controls.Rendering.TextProviderTranslateModes.ForwardBefore) == QuaneniaSoftware.UI.WinForms.Controls.Rendering.TextProviderTranslateModes.ForwardBefore) || (translateMode == QuaneniaSoftware.UI.WinForms.Controls.Rendering.TextProviderTranslateModes.BackwardBefore);

      switch (translateMode) {
        case QuaneniaSoftware.UI.WinForms.Controls.Rendering.TextProviderTranslateModes.Forward:
        case QuaneniaSoftware.UI.WinForms.Controls.Rendering.TextProviderTranslateModes.ForwardBefore: {
            int nextIndexBefore = sourceIndex;
            bool foundPart = false;

            // End of the source text is reached and the text does not end with an open spacer
            if ((nextIndexBefore >= this.translationTextRange.EndOffset) && !this.HasOpenEndSpacer()) {
              // At or past the range end the result is the total rendered length, counted as an
              // exact match.
              sourceIndex = (this.textParts.Count > 0 ? this.textParts[this.textParts.Count - 1].EndCharacterIndex : 0);
              foundPart = true;
            }

            else if (nextIndexBefore <= this.translationTextRange.StartOffset) {
              // At or before the range start the result is 0; it is exact only when the first part
              // is non-empty source text starting at this very offset.
              sourceIndex = 0;
              foundPart = (this.textParts.Count > 0) && !this.textParts[0].IsSpacer() && (nextIndexBefore == this.textParts[0].StartOffset) && (nextIndexBefore < this.textParts[0].EndOffset);
            }

            else {
              // Scans parts in order, carrying the end index of the last part passed, so an offset
              // between parts maps to the end of the text before it. With parts at 0 over 100 to
              // 104, a non-elided spacer at 4 and a part at 5 over 104 to 110, offset 106 maps to
              // 5 + 2 = 7.
              sourceIndex = 0;
              foreach (BaseTextPart part in this.textParts) {
                if (!part.IsSpacer()) {
                  // A source part starting after the offset means the offset falls in no part, so
                  // the previous end index stands.
                  if (nextIndexBefore >= part.StartOffset) {
                    if (nextIndexBefore < part.EndOffset) {
                      sourceIndex = part.CharacterIndex + (nextIndexBefore - part.StartOffset);
                      foundPart = true;
						          break;
					          }
					          else
						          sourceIndex = part.EndCharacterIndex;
				          } 
				          else 
					          break;
			          }
			          else {
				          // A collapsed spacer covers its whole source span: offsets inside map to
				          // the spacer's own index, offsets past it to the index after it.
				          if (part.IsElided()) {
					          if (nextIndexBefore >= part.StartOffset) {
						          if (nextIndexBefore >= part.EndOffset)
							          sourceIndex = part.EndCharacterIndex;
						          else {
							          sourceIndex = part.CharacterIndex;
							          break;
						          }
					          }
					          else 
						          break;
				          }
				          else if ((part.IsSpacer()) && (nextIndexBefore == part.EndOffset)) {		// Needed because of collapsible regions & backtracking
					          // An after-spacer ending at this offset stops the scan, leaving the
					          // index before the spacer rather than that of the text that follows
					          // it.
					          if (!part.IsSpacerBefore)
						          break;
				          }
			          }
		          }
            }

            // An offset between parts under ForwardBefore thus yields ~4 instead of 4, telling
            // callers it hit no source character.
            if ((useBinaryOrBefore) && (!foundPart))
              sourceIndex = ~sourceIndex;

            return sourceIndex;
          }
        case QuaneniaSoftware.UI.WinForms.Controls.Rendering.TextProviderTranslateModes.Backward:
        case QuaneniaSoftware.UI.WinForms.Controls.Rendering.TextProviderTranslateModes.BackwardBefore: {
            int count = this.textParts.Count;
            // An inexact search result is complemented back to a slot, so quotient names either
            // the containing part or the first part after the index.
            int quotient = this.BinaryIndexOfCharacterIndex(sourceIndex);
            if (quotient < 0)
              quotient = ~quotient;
            if (quotient < count) {
              BaseTextPart part = this.textParts[quotient];
              if (part.CharacterIndex == sourceIndex) {
                // At the start of a non-elided spacer there is no source character, so the offset
                // comes from the nearest source part: the next one's start for Before modes, the
                // previous one's end otherwise, or the range end or start when none exists.
                if (part.IsSpacer()) {
                  if (!part.IsElided()) { 
                    if (useBinaryOrBefore) {
                      // Search forward for the source offset of a non-spacer
                      while (++quotient < count) {
                        part = this.textParts[quotient];
                        if (!part.IsSpacer())
                          return part.StartOffset;
                      }
                      return this.translationTextRange.EndOffset;
                    }

                    // Search backwards for the source offset of a non-spacer
                    while (--quotient >= 0) {
                      part = this.textParts[quotient];
                      if (!part.IsSpacer())
                        return part.EndOffset;
                    }
                    return this.translationTextRange.StartOffset;
                  }
                }
                // Source parts and collapsed spacers map their first character to their start
                // offset.
                return part.StartOffset;
              }
              else {
                // Inside a source part the offset is the start plus the distance into the part; a
                // part at 5 over 104 to 110 maps index 7 to 106.
                part = this.textParts[quotient];
                return part.StartOffset + (sourceIndex - part.CharacterIndex);
              }
            }
            else {
              // If the index extends past the full text, extend the last source part with the virtual space
              if (count > 0) {
                BaseTextPart lastPart = this.textParts[count - 1];
                // With a final source part at 5 over 104 to 110 and a range ending at 120, index
                // 13 gives 112; a range ending at 110 clamps it to 110.
                if (lastPart.IsTextualSubstitution())
                  return Math.Min(this.translationTextRange.EndOffset, lastPart.StartOffset + (sourceIndex - lastPart.CharacterIndex));

                // A final spacer part gives its own end offset.
                return lastPart.EndOffset;
              }
              // With no parts, the range end is returned.
              return this.translationTextRange.EndOffset;
            }
          }
      }

      // Reached only for modes neither case above handles.
      return sourceIndex;
    }

    /// <summary>
    /// Offsets the collapsible regions by the specified offset.
    /// </summary>
    /// <param name="offset">The offset to apply to the collapsible regions.</param>
    public void OffsetCollapsibleRegionsBy(int offset) {
      // Translate the translation base range
      this.translationTextRange = new TextRange(this.translationTextRange.StartOffset + offset, this.translationTextRange.EndOffset + offset);

      // Translate the translation text ranges
      int idx = this.translationTextRanges.Count - 1;
      // The array from the constructor is overwritten in place, so a list obtained earlier from
      // GetCollapsibleMarkupRanges sees the shift too.
      while (idx >= 0) {
        this.translationTextRanges[idx] = new TextRange(this.translationTextRanges[idx].StartOffset + offset, this.translationTextRanges[idx].EndOffset + offset);
        --idx;
      }

      // Translate the text parts after (spacers)
      if (this.textParts != null) {
        // Only snapshot offsets move; character indexes, Length and the ITextSpacer objects stay
        // as they are.
        idx = this.textParts.Count - 1;
        while (idx >= 0) {
          this.textParts[idx].TranslateSourceBy(offset);
          --idx;
        }
      }
    }

    /// <summary>
    /// Returns the collection of collapsible markup ranges.
    /// </summary>
    /// <returns>The collection of collapsible markup ranges.</returns>
    public IList<TextRange> GetCollapsibleMarkupRanges() {
      // Returns the field itself, not a copy.
      return this.translationTextRanges;
    }

    #endregion

  }
}
