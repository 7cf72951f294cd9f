using System.Collections.Generic;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Analysis;

namespace QuaneniaSoftware.Internal;

/// <summary>
/// Provides an implementation for smart selection.
/// </summary>
/// <remarks>
/// This class is considered an internal implementation detail and may change in the future.
/// </remarks>
internal class SmartSelector
{
  /// <summary>
  /// Created lazily and reset to null when empty, so null and empty mean the same thing.
  /// </summary>
  private Stack<TextSnapshotRange> selectHistory;

  /// <summary>
  /// Finds the <see cref="TextSnapshotRange"/> representing the next larger selection range from the specified text range.
  /// </summary>
  /// <param name="currentTextRange">A <see cref="TextSnapshotRange"/> for which to find the next larger text range.</param>
  /// <returns>The next larger <see cref="TextSnapshotRange"/>.</returns>
  /// <remarks>
  /// If there is no next larger text range, a deleted <see cref="TextSnapshotRange"/> instance is returned.
  /// </remarks>
  private static TextSnapshotRange FindBiggerTextRange(TextSnapshotRange currentTextRange)
  {
    // Deleted is used as the "no larger range" result throughout this class.
    if (currentTextRange.IsDeleted)
      return TextSnapshotRange.Deleted;

    // Only code documents with a language that supplies a block finder can grow; other documents
    // always give Deleted.
    if (currentTextRange.Snapshot.Document is ICodeDocument codeDocument)
    {
      ICodeBlockFinder blockFinder = codeDocument.Language?.GetCodeBlockFinder();
      // The finder's result is returned as is, so whether it can equal the input depends on the
      // finder.
      if (blockFinder != null)

        // Find the next larger block
        return blockFinder.FindContaining(currentTextRange);
    }

    return TextSnapshotRange.Deleted;
  }

  /// <summary>
  /// Pushes the specified selection range onto the history stack.
  /// </summary>
  /// <param name="textRange">The <see cref="TextSnapshotRange"/> to push.</param>
  private void PushHistory(TextSnapshotRange textRange)
  {
    if (this.selectHistory == null)
      this.selectHistory = new Stack<TextSnapshotRange>();

    this.selectHistory.Push(textRange);
  }

  /// <summary>
  /// Pops the last <see cref="TextSnapshotRange"/> from the history stack.
  /// </summary>
  /// <returns>The last <see cref="TextSnapshotRange"/> instance in the history stack; or a deleted instance if there are no items.</returns>
  private TextSnapshotRange PopHistory()
  {
    if (this.selectHistory != null)
    {
      // Pop cannot fail here because the stack is dropped as soon as it becomes empty.
      TextSnapshotRange textRange = this.selectHistory.Pop();
      // Dropping the empty stack keeps the rule that a non-null history always holds an item.
      if (this.selectHistory.Count == 0)
        this.ClearHistory();
      return textRange;
    }
    return TextSnapshotRange.Deleted;
  }

  /// <summary>
  /// Clears all <see cref="TextSnapshotRange"/> instances from the history stack.
  /// </summary>
  public void ClearHistory()
  {
    this.selectHistory = null;
  }

  /// <summary>
  /// Retrieves and pops the last <see cref="TextSnapshotRange"/> off of the history stack.
  /// </summary>
  /// <returns>The last <see cref="TextSnapshotRange"/> instance in the history stack; or a deleted instance if there are no items.</returns>
  public TextSnapshotRange GetTextRange()
  {
    // Popping walks the selection back one step, undoing the latest expansion.
    return this.PopHistory();
  }

  /// <summary>
  /// Expands to the next selection range from the given range.
  /// </summary>
  /// <param name="currentTextRange">The current selection <see cref="TextSnapshotRange"/>.</param>
  public TextSnapshotRange SelectBiggerTextRange(TextSnapshotRange currentTextRange)
  {
    TextSnapshotRange resultTextRange = FindBiggerTextRange(currentTextRange);
    // The current range is pushed only when expansion worked, so a failed attempt leaves the
    // history unchanged.
    if (!resultTextRange.IsDeleted)
    {
      // Push the previous text range on the stack
      this.PushHistory(currentTextRange);

      // Return the next larger text range
      return resultTextRange;

    }
    return resultTextRange;
  }
}
