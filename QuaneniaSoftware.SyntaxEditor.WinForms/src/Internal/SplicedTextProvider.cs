using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Tagging;
using QuaneniaSoftware.UI.WinForms.Controls.Rendering;

namespace QuaneniaSoftware.Internal;

#region SplicedTextProvider

/// <summary>
/// Provides a splicing implementation of <see cref="ITextProvider"/>.
/// </summary>
internal class SplicedTextProvider : ITextProvider
{
  /// <summary>
  /// Entries are kept in view order. Position is the offset in this provider's view, and
  /// StartOffset and EndOffset are snapshot offsets. A spacer or ghost entry takes exactly one view
  /// character.
  /// </summary>
  private List<ISubstringEntry> substringEntryList;
  private TextRange text;
  private IList<TextRange> textRangeList;
  private ITextSnapshot textSnapshot;
  private int fLength;
  private IList<ITextSpacer>? fSpacers;

  /// <summary>
  /// Initializes a new instance of the <see cref="SplicedTextProvider"/> class.
  /// </summary>
  public SplicedTextProvider(TextSnapshotRange textSnapshotRange, NormalizedTextSnapshotRangeCollection initialTextRanges, NormalizedTextSnapshotRangeCollection finalTextRanges, ICanvas canvas, List<TagSnapshotRange<IIntraTextSpacerTag>>? spacerTags)
  {
    if (finalTextRanges == null)
      throw new ArgumentNullException(nameof(finalTextRanges));
    if (canvas == null)
      throw new ArgumentNullException(nameof(canvas));

    this.textSnapshot = textSnapshotRange.Snapshot;
    this.text = textSnapshotRange.TextRange;

    // Create arrays
    this.textRangeList = finalTextRanges.Select(r => r.TextRange).ToArray();

    // Load substrings (and increment length)
    this.AddSubstrings(canvas, spacerTags);
    // Length is read from the last entry before any ghost entry is added, so the ghost's character
    // is never counted. For example, ranges [10,15) and [20,25) with no spacers give a Length of
    // 10.
    this.Length = ((substringEntryList.Count > 0) ? substringEntryList[substringEntryList.Count - 1].GetEndOffset() : 0);

    // If we got all the way to the end, add one final fake range to help when cursor is AFTER last character
    if ((this.Length > 0) && (textSnapshotRange.EndOffset == this.textSnapshot.Length) && ((initialTextRanges?.Count ?? 0) > 0) && (initialTextRanges.Last().EndOffset == textSnapshotRange.EndOffset))
    {
      ISubstringEntry lastEntry = substringEntryList.Last();
      if (lastEntry.EndOffset < textSnapshotRange.EndOffset)
      {
        // This ghost range will allow the cursor to be positioned after the last character
        substringEntryList.Add(new GhostSubstringEntry(lastEntry.GetEndOffset(), lastEntry.EndOffset, textSnapshotRange.EndOffset));
      }
    }
  }

  /// <summary>
  /// Gets the first index of the entry list that contains a particular offset.
  /// </summary>
  private int BinarySearchEntries(int offset)
  {
    int lo = 0;
    int hi = (substringEntryList.Count - 1);

    while (lo <= hi)
    {
      int i = (hi + lo) / 2;
      if (substringEntryList[i].Contains(offset))
      {
        return i;
      }
      else if (substringEntryList[i].GetEndOffset() <= offset)
      {
        lo = i + 1;
        continue;
      }

      hi = i - 1;
    }

    // If hi is below zero, every probe went left, so the offset lies before entry 0.
    if (hi < 0)
    {
      return -1;
    }
    else if (substringEntryList[hi].GetEndOffset() <= offset)
    {
      // The offset lies past entry hi, so the insertion point is hi + 1. The caller complements
      // the result back.
      return ~(hi + 1);
    }

    return ~hi;
  }

  /// <summary>
  /// Adds the substrings and spacers.
  /// </summary>
  private void AddSubstrings(ICanvas canvas, List<TagSnapshotRange<IIntraTextSpacerTag>>? spacerTags)
  {
    // Add all the existing substrings
    int prefixLength = 0;
    this.substringEntryList = new List<ISubstringEntry>();
    foreach (TextRange intersect in textRangeList)
    {
      SubstringEntry substringEntry = new(prefixLength, intersect.StartOffset, intersect.EndOffset);
      substringEntryList.Add(substringEntry);
      prefixLength += substringEntry.CharacterCount;
    }

    // Sort
    if (spacerTags != null)
    {
      // The splice walk below only moves forward through the entry list, so spacers must be in
      // start order or a later spacer would land before an earlier one.
      if (spacerTags.Count > 1)
        spacerTags.Sort((x, y) => x.SnapshotRange.StartOffset.CompareTo(y.SnapshotRange.StartOffset));

      // Inject spacers
      List<ITextSpacer> injectedSpacerList = new List<ITextSpacer>();
      foreach (TagSnapshotRange<IIntraTextSpacerTag> spacerTag in spacerTags)
      {
        IIntraTextSpacerTag intraTextSpacerTag = spacerTag.Tag;
        if (intraTextSpacerTag == null)
          continue;

        // Translate runs before any spacer is spliced in, so each spacer already placed adds one
        // to the index. For example, two spacers that both map to view offset 2 get indexes 2 and
        // 3.
        int characterIndex = Translate(spacerTag.SnapshotRange.StartOffset, TextProviderTranslateModes.SnapInside) + injectedSpacerList.Count;
        ITextSpacer textSpacer = canvas.CreateTextSpacer(characterIndex, spacerTag, intraTextSpacerTag.Size, intraTextSpacerTag.Baseline);
        injectedSpacerList.Add(textSpacer);
      }

      // Splice spacers into main array
      this.Spacers = injectedSpacerList;

      // prefixLengthDelta counts the spacers inserted so far. Each entry's Position is raised by
      // it lazily, when the walk reaches that entry or in the clean-up loop.
      int prefixLengthDelta = 0;
      int entryIndex = 0;
      foreach (ITextSpacer spacer in injectedSpacerList)
      {
        bool wasInserted = false;
        for (; entryIndex < substringEntryList.Count; ++entryIndex)
        {
          SubstringEntry currentEntry = (SubstringEntry)substringEntryList[entryIndex];
          // A spacer at or before the shifted start of this entry goes in front of it. An entry
          // that is not yet shifted still has its old Position here, so the delta is added for the
          // comparison.
          if (spacer.CharacterIndex <= (currentEntry.Position + prefixLengthDelta))
          {
            substringEntryList.Insert(entryIndex++, new SpacerSubstringEntry(spacer.CharacterIndex, spacer));
            ++prefixLengthDelta;
            wasInserted = true;
            break;
          }

          // Adjust downstream position
          currentEntry.Position += prefixLengthDelta;

          // A spacer inside this entry splits it. Split requires an index strictly between
          // Position and the end; the earlier check rules out the low edge and this check rules
          // out the high edge.
          if (spacer.CharacterIndex < currentEntry.GetEndOffset())
          {
            SubstringEntry latterEntry = currentEntry.Split(spacer.CharacterIndex);
            // The latter part is created with the already shifted index. Subtracting the delta
            // here means the later lazy shift gives it the right Position. For example, a split at
            // 2 gives 2, then 3 once the spacer is counted.
            latterEntry.Position -= prefixLengthDelta;
            substringEntryList.Insert(++entryIndex, new SpacerSubstringEntry(spacer.CharacterIndex, spacer));
            ++prefixLengthDelta;
            substringEntryList.Insert(++entryIndex, latterEntry);
            wasInserted = true;
            break;
          }
        }

        // A spacer that lies past every entry is appended at the end.
        if (!wasInserted)
          substringEntryList.Insert(entryIndex++, new SpacerSubstringEntry(spacer.CharacterIndex, spacer));
      }

      // Clean up
      while (entryIndex < substringEntryList.Count)
      {
        ISubstringEntry substringEntry = substringEntryList[entryIndex++];
        substringEntry.Position += prefixLengthDelta;
      }
    }
  }

  /// <summary>
  /// Gets whether the last entry is a ghost entry.
  /// </summary>
  private bool HasGhostEntry
  {
    get
    {
      ISubstringEntry? lastEntry = substringEntryList.LastOrDefault();
      // Only the ghost entry is a spacer with no Spacer object attached.
      if ((lastEntry != null) && (lastEntry.IsSpacer))
        return (lastEntry.Spacer == null);
      return false;
    }
  }

  #region ITextProvider Implementation

  /// <summary>
  /// Gets the index of the first non-whitespace character in the text provider.
  /// </summary>
  /// <value>The index of the first non-whitespace character in the text provider.</value>
  public int FirstNonWhitespaceCharacterIndex
  {
    get
    {
      // A spacer counts as the first non-whitespace character. If every entry is whitespace, the
      // result is Length.
      foreach (ISubstringEntry entry in substringEntryList)
      {
        if (!entry.IsSpacer)
        {
          for (int i = entry.StartOffset; i < entry.EndOffset; ++i)
          {
            if (!char.IsWhiteSpace(textSnapshot![i]))
              return (entry.Position + i - entry.StartOffset);
          }
        }
        else
        {
          return entry.Position;
        }
      }

      return this.Length;
    }
  }

  /// <summary>
  /// Gets a substring at a specified position.
  /// </summary>
  /// <param name="offset">The offset at which the substring begins.</param>
  /// <param name="length">The length of the substring.</param>
  /// <returns>The substring.</returns>
  public string GetSubstring(int offset, int length)
  {
    int index = 0;

    // Quick check to see if we're fetching our entire range and we have a single non-spacer entry
    if ((offset == 0) && (length == this.Length) && (substringEntryList.Count == 1) && ((Spacers?.Count ?? 0) == 0))
      return textSnapshot!.GetSubstring(new TextRange(substringEntryList[0].StartOffset, substringEntryList[0].EndOffset));

    // Else we must do a spliced fetch
    int stopOffset = (offset + length);
    StringBuilder? stringBuilder = null;
    for (int i = 0; i < substringEntryList.Count; ++i)
    {
      ISubstringEntry substringEntry = substringEntryList[i];
      int entryPosition = index;
      if (index < offset)
      {
        int delta = (offset - index);
        if (delta >= substringEntry.CharacterCount)
        {
          // Skip whole entry
          index += substringEntry.CharacterCount;
          continue;
        }
        else
        {
          // Skip partial
          index += delta;
        }
      }

      int substringLength;
      string substring;
      if (substringEntry.IsSpacer)
      {
        substringLength = substringEntry.CharacterCount;
        substring = string.Empty;
      }
      else
      {
        int substringOffset = substringEntry.StartOffset + (index - entryPosition);
        // The read is clamped to whichever comes first, the end of the entry or the requested
        // stop.
        substringLength = Math.Min(substringEntry.EndOffset, (substringOffset + (stopOffset - index))) - substringOffset;
        substring = textSnapshot!.GetSubstring(substringOffset, substringLength);
      }

      // Append to builder (optimized for single fetch)
      if ((stringBuilder != null) || (substringEntryList.Count > 1))
      {
        // Create builder if needed (this is where our optimization kicks in)
        if (stringBuilder == null)
          stringBuilder = new StringBuilder();

        // Append to builder
        stringBuilder.Append(substring);
      }
      else
      {
        // Return immediately
        return substring;
      }

      index += substringLength;
      if (index >= stopOffset)
        break;
    }

    return (stringBuilder != null) ? stringBuilder.ToString() : string.Empty;
  }

  /// <summary>
  /// Gets the number of characters in the text provider.
  /// </summary>
  /// <value>The number of characters in the text provider.</value>
  public int Length
  {
    get => fLength;
    private set => fLength = value;
  }

  /// <summary>
  /// Sets the snapshot from which text is read.
  /// </summary>
  /// <param name="textSnapshot">The text snapshot.</param>
  public void SetSnapshot(ITextSnapshot textSnapshot)
  {
    this.textSnapshot = textSnapshot;
  }

  /// <summary>
  /// Gets an enumerable collection of spacers.
  /// </summary>
  /// <value>An enumerable collection of spacers.</value>
  public IList<ITextSpacer>? Spacers
  {
    get => fSpacers;
    private set => fSpacers = value;
  }

  /// <summary>
  /// Translates an offset between the text's coordinate space and the provider's coordinate space.
  /// </summary>
  /// <param name="offset">The offset to translate.</param>
  /// <param name="translateMode">The translation mode.</param>
  /// <returns>The translated offset.</returns>
  public int Translate(int offset, TextProviderTranslateModes translateMode)
  {
    bool isForward = ((translateMode & TextProviderTranslateModes.Forward) == TextProviderTranslateModes.Forward);
    bool isInside = false;
    int n = substringEntryList.Count;
    switch (translateMode)
    {
      case TextProviderTranslateModes.SnapInside:
      case TextProviderTranslateModes.SnapInsideBackwards:
      {
        int textOffset = offset;
        // When a ghost entry exists, the end of the text is resolved by the walk instead, so the
        // offset can land on the ghost.
        if ((textOffset >= text.EndOffset) && (!this.HasGhostEntry))
        {
          // Position after the last entry
          offset = ((n > 0) ? substringEntryList[n - 1].GetEndOffset() : 0);
          isInside = true;
        }
        else if (textOffset > text.StartOffset)
        {
          offset = 0;
          foreach (ISubstringEntry substringEntry in substringEntryList)
          {
            if (substringEntry.IsSpacer)
            {
              // Only collapsed regions hide text
              if (!substringEntry.IsCollapsedRegion)
                continue;

              if (textOffset < substringEntry.StartOffset)
                break;

              if (textOffset < substringEntry.EndOffset)
              {
                offset = substringEntry.Position;
                break;
              }
            }
            else
            {
              if (textOffset < substringEntry.StartOffset)
                break;

              if (textOffset < substringEntry.EndOffset)
              {
                offset = substringEntry.Position + (textOffset - substringEntry.StartOffset);
                isInside = true;
                break;
              }
            }

            // If the offset falls in a gap between entries, the result is the view end of the last
            // entry passed.
            offset = substringEntry.GetEndOffset();
          }
        }
        else
        {
          offset = 0;
        }

        // In forward mode, an offset that did not land inside text is returned complemented, so
        // callers can tell a snapped result from an exact one.
        if ((isForward) && (!isInside))
          offset = ~offset;
        return offset;
      }
      case TextProviderTranslateModes.OutsideBackwards:
      case TextProviderTranslateModes.Outside:
      {
        int index = BinarySearchEntries(offset);
        if (index < 0)
          index = ~index;

        // A view offset past all entries maps by extrapolating from the last text entry, clamped
        // to the end of the text.
        if (index >= n)
        {
          if (n <= 0)
            return text.EndOffset;

          ISubstringEntry lastEntry = substringEntryList[n - 1];
          if (!lastEntry.IsText)
            return lastEntry.EndOffset;

          return Math.Min(text.EndOffset, lastEntry.StartOffset + (offset - lastEntry.Position));
        }

        ISubstringEntry substringEntry = substringEntryList[index];
        // An offset inside an entry maps linearly. For a one-character spacer this only happens at
        // its own Position.
        if (substringEntry.Position != offset)
          return substringEntry.StartOffset + (offset - substringEntry.Position);

        if ((!substringEntry.IsSpacer) || (substringEntry.IsCollapsedRegion))
          return substringEntry.StartOffset;

        // At the exact position of a plain spacer, forward mode moves to the start of the next
        // text entry, and backward mode moves to the end of the previous one.
        if (isForward)
        {
          // Move to the next text entry
          while (++index < n)
          {
            substringEntry = substringEntryList[index];
            if (!substringEntry.IsSpacer)
              return substringEntry.StartOffset;
          }

          return text.EndOffset;
        }
        else
        {
          // Move to the previous text entry
          while (--index >= 0)
          {
            substringEntry = substringEntryList[index];
            if (!substringEntry.IsSpacer)
              return substringEntry.EndOffset;
          }

          return text.StartOffset;
        }
      }
      default:
        return offset;
    }
  }

  /// <summary>
  /// Updates the text provider after insertion of new text has occurred.
  /// </summary>
  /// <param name="insertionLength">The length of the inserted text.</param>
  public void Update(int insertionLength)
  {
    // Always update growing text range
    this.text = new TextRange(this.text.StartOffset + insertionLength, this.text.EndOffset + insertionLength);

    // Update substring entries
    if (substringEntryList != null)
    {
      for (int i = (substringEntryList.Count - 1); i >= 0; --i)
      {
        substringEntryList[i].Update(insertionLength);
      }
    }

    // Update raw text ranges
    for (int j = (textRangeList.Count - 1); j >= 0; --j)
    {
      textRangeList[j] = new TextRange(textRangeList[j].StartOffset + insertionLength, textRangeList[j].EndOffset + insertionLength);
    }
  }

  #endregion

  /// <summary>
  /// Gets the final text ranges that are getting rendered.
  /// </summary>
  public IList<TextRange> FinalTextRanges
   => this.textRangeList;

  /// <summary>
  /// Represents a substring entry.
  /// </summary>
  private class SubstringEntry : ISubstringEntry
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="SubstringEntry"/> class.
    /// </summary>
    public SubstringEntry(int position, int startOffset, int endOffset)
    {
      this.Position = position;
      this.StartOffset = startOffset;
      this.EndOffset = endOffset;
    }

    /// <summary>
    /// Gets the number of characters represented by this substring entry.
    /// </summary>
    public int CharacterCount => EndOffset - StartOffset;

    /// <summary>
    /// Gets a value indicating if this substring contains the specified offset.
    /// </summary>
    /// <param name="offset">The offset to check.</param>
    /// <returns>Whether this substring contains the specified offset.</returns>
    public bool Contains(int offset)
     => offset >= this.Position && offset < this.GetEndOffset();

    /// <summary>
    /// Gets the exclusive offset after the last character in this substring entry.
    /// </summary>
    public int GetEndOffset()
     => this.Position + this.CharacterCount;

    /// <summary>
    /// Gets the absolute exclusive offset at the end of the substring represented by this object.
    /// </summary>
    public int EndOffset { get; private set; }

    /// <summary>
    /// Gets a value indicating whether this represents a collapsed region.
    /// </summary>
    /// <value>
    /// true if the entry is a collapsed region; otherwise, false.
    /// </value>
    public bool IsCollapsedRegion
     => false;

    /// <summary>
    /// Gets a value indicating whether this is a spacer substring.
    /// </summary>
    public bool IsSpacer
     => false;

    /// <summary>
    /// Gets a value indicating whether this substring holds text.
    /// </summary>
    public bool IsText
     => true;

    /// <summary>
    /// Gets the spacer (may be null if not a spacer).
    /// </summary>
    public ITextSpacer? Spacer
     => null;

    /// <summary>
    /// Gets the initial offset.
    /// </summary>
    public int Position { get; set; }

    /// <summary>
    /// Gets the absolute offset at the beginning of the substring represented by this object.
    /// </summary>
    public int StartOffset { get; private set; }

    /// <summary>
    /// Splits this entry at the specified position and returns the latter part.
    /// </summary>
    /// <param name="position">The position at which to split.</param>
    /// <returns>The entry for the latter part.</returns>
    public SubstringEntry Split(int position)
    {
      if ((position <= this.Position) || (position >= this.GetEndOffset()))
        throw new ArgumentOutOfRangeException(nameof(position));

      // The view and snapshot offsets advance together inside a text entry, so the split point in
      // the snapshot is StartOffset plus the distance from Position.
      int splitOffset = this.StartOffset + (position - this.Position);
      SubstringEntry latterEntry = new SubstringEntry(position, splitOffset, this.EndOffset);
      this.EndOffset = splitOffset;
      return latterEntry;
    }

    /// <summary>
    /// Updates the values in this substring entry.
    /// </summary>
    /// <param name="insertionLength">The length of the inserted text.</param>
    public void Update(int insertionLength)
    {
      this.StartOffset += insertionLength;
      this.EndOffset += insertionLength;
    }
  }

  /// <summary>
  /// Represents a spacer substring entry.
  /// </summary>
  private class SpacerSubstringEntry : ISubstringEntry
  {
    private ITextSpacer? spacer;

    /// <summary>
    /// Initializes a new instance of the <see cref="SpacerSubstringEntry"/> class.
    /// </summary>
    public SpacerSubstringEntry(int position, ITextSpacer spacer)
    {
      this.Position = position;
      this.Spacer = spacer;

      // The snapshot span comes from the spacer's tag range when the key has that type. Otherwise
      // it stays at zero.
      if (this.Spacer.Key is TagSnapshotRange<IIntraTextSpacerTag> spacerKey)
      {
        this.StartOffset = spacerKey.SnapshotRange.StartOffset;
        this.EndOffset = spacerKey.SnapshotRange.EndOffset;
      }
    }

    /// <summary>
    /// Gets the number of characters represented by this substring entry.
    /// </summary>
    public int CharacterCount
      => 1;

    /// <summary>
    /// Gets a value indicating if this substring contains the specified offset.
    /// </summary>
    /// <param name="offset">The offset to check.</param>
    /// <returns>Whether this substring contains the specified offset.</returns>
    public bool Contains(int offset)
     => offset >= this.Position && offset < this.GetEndOffset();

    /// <summary>
    /// Gets the exclusive offset after the last character in this substring entry.
    /// </summary>
    public int GetEndOffset()
     => this.Position + this.CharacterCount;

    /// <summary>
    /// Gets the absolute exclusive offset at the end of the substring represented by this object.
    /// </summary>
    public int EndOffset { get; private set; }

    /// <summary>
    /// Gets a value indicating whether this represents a collapsed region.
    /// </summary>
    /// <value>
    /// true if the entry is a collapsed region; otherwise, false.
    /// </value>
    public bool IsCollapsedRegion
    {
      get
      {
        var key = this.Spacer?.Key as TagSnapshotRange<IIntraTextSpacerTag>;
        return (key is not null && key.Tag is ICollapsedRegionTag);
      }
    }

    /// <summary>
    /// Gets a value indicating whether this is a spacer substring.
    /// </summary>
    public bool IsSpacer
     => true;

    /// <summary>
    /// Gets a value indicating whether this substring holds text.
    /// </summary>
    public bool IsText
     => false;

    /// <summary>
    /// Gets the spacer (may be null if not a spacer).
    /// </summary>
    public ITextSpacer? Spacer
    {
      get => spacer;
      private set => spacer = value;
    }

    /// <summary>
    /// Gets the initial offset.
    /// </summary>
    public int Position { get; set; }

    /// <summary>
    /// Gets the absolute offset at the beginning of the substring represented by this object.
    /// </summary>
    public int StartOffset { get; private set; }

    /// <summary>
    /// Updates the values in this substring entry.
    /// </summary>
    /// <param name="insertionLength">The length of the inserted text.</param>
    public void Update(int insertionLength)
    {
      this.StartOffset += insertionLength;
      this.EndOffset += insertionLength;
    }
  }

  /// <summary>
  /// Represents a ghost substring entry.
  /// </summary>
  private class GhostSubstringEntry : ISubstringEntry
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="GhostSubstringEntry"/> class.
    /// </summary>
    public GhostSubstringEntry(int position, int startOffset, int endOffset)
    {
      this.Position = position;
      this.StartOffset = startOffset;
      this.EndOffset = endOffset;
    }

    /// <summary>
    /// Gets the number of characters represented by this substring entry.
    /// </summary>
    public int CharacterCount
      => 1;

    /// <summary>
    /// Gets a value indicating if this substring contains the specified offset.
    /// </summary>
    /// <param name="offset">The offset to check.</param>
    /// <returns>Whether this substring contains the specified offset.</returns>
    public bool Contains(int offset)
     => offset >= this.Position && offset < this.GetEndOffset();

    /// <summary>
    /// Gets the exclusive offset after the last character in this substring entry.
    /// </summary>
    public int GetEndOffset()
     => this.Position + this.CharacterCount;

    /// <summary>
    /// Gets the absolute exclusive offset at the end of the substring represented by this object.
    /// </summary>
    public int EndOffset { get; private set; }

    /// <summary>
    /// Gets a value indicating whether this represents a collapsed region.
    /// </summary>
    /// <value>
    /// true if the entry is a collapsed region; otherwise, false.
    /// </value>
    public bool IsCollapsedRegion
     => false;

    /// <summary>
    /// Gets a value indicating whether this is a spacer substring.
    /// </summary>
    public bool IsSpacer
     => true;

    /// <summary>
    /// Gets a value indicating whether this substring holds text.
    /// </summary>
    public bool IsText
     => false;

    /// <summary>
    /// Gets the spacer (may be null if not a spacer).
    /// </summary>
    public ITextSpacer? Spacer
     => null;

    /// <summary>
    /// Gets the initial offset.
    /// </summary>
    public int Position { get; set; }

    /// <summary>
    /// Gets the absolute offset at the beginning of the substring represented by this object.
    /// </summary>
    public int StartOffset { get; private set; }

    /// <summary>
    /// Updates the values in this substring entry.
    /// </summary>
    /// <param name="insertionLength">The length of the inserted text.</param>
    public void Update(int insertionLength)
    {
      this.StartOffset += insertionLength;
      this.EndOffset += insertionLength;
    }
  }

  /// <summary>
  /// Defines an object that represents a substring.
  /// </summary>
  private interface ISubstringEntry
  {
    /// <summary>
    /// Gets the number of characters represented by this substring entry.
    /// </summary>
    int CharacterCount { get; }

    /// <summary>
    /// Gets a value indicating if this substring contains the specified offset.
    /// </summary>
    /// <param name="offset">The offset to check.</param>
    /// <returns>Whether this substring contains the specified offset.</returns>
    bool Contains(int offset);

    /// <summary>
    /// Gets the exclusive offset after the last character in this substring entry.
    /// </summary>
    int GetEndOffset();

    /// <summary>
    /// Gets the absolute exclusive offset at the end of the substring represented by this object.
    /// </summary>
    int EndOffset { get; }

    /// <summary>
    /// Gets a value indicating whether this represents a collapsed region.
    /// </summary>
    bool IsCollapsedRegion { get; }

    /// <summary>
    /// Gets a value indicating whether this is a spacer substring.
    /// </summary>
    bool IsSpacer { get; }

    /// <summary>
    /// Gets a value indicating whether this substring holds text.
    /// </summary>
    bool IsText { get; }

    /// <summary>
    /// Gets the spacer (may be null if not a spacer).
    /// </summary>
    ITextSpacer? Spacer { get; }

    /// <summary>
    /// Gets the initial offset.
    /// </summary>
    int Position { get; set; }

    /// <summary>
    /// Gets the absolute offset at the beginning of the substring represented by this object.
    /// </summary>
    int StartOffset { get; }

    /// <summary>
    /// Updates the values in this substring entry.
    /// </summary>
    /// <param name="insertionLength">The length of the inserted text.</param>
    void Update(int insertionLength);
  }
}

#endregion
