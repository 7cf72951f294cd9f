/*
 * Changes the letter casing of the selected text, or of the character after each caret, as one
 * text change on the current snapshot. Subclasses choose the casing through Casing. Execute runs
 * ChangeCasing over each selection range and queues a replacement only when ChangeCasing returns
 * non-null. Block selections get their own pass and are reselected afterwards. Other modes build a
 * new range per selection so that a caret steps past the character it changed. Everything runs
 * inside one selection batch and one ITextChange that is applied once at the end.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using QuaneniaSoftware.Internal;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;
namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.EditActions;

/// <summary>
/// Represents the abstract base class for managing an edit action that changes the casing of the characters in a location.
/// </summary>
/// <seealso cref="T:QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.EditActions.EditorViewCommand" />
public abstract class ChangeCharacterCasingAction : EditActionBase
{
    /// <summary>
    /// Gets the type of letter casing (or <c>null</c> to use language-specific letter casing).
    /// </summary>
    protected abstract CharacterCasing? Casing { get; }

    /// <summary>
    /// Initializes a new instance of the <see cref="T:QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.EditActions.ChangeCharacterCasingAction" /> class.
    /// </summary>
    protected ChangeCharacterCasingAction()
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="T:QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.EditActions.ChangeCharacterCasingAction" /> class.
    /// </summary>
    /// <param name="text">The text.</param>
    protected ChangeCharacterCasingAction(string text)
        : base(text)
    {
        RuntimeInitializer.Initialize();
    }

    /// <summary>
    /// Reads the range character by character and builds its recased copy. Each character maps to
    /// exactly one character, so the result always has the same length as the range. Returns null
    /// when no character was marked as changed, and callers then queue no replacement.
    /// </summary>
    private static string ChangeCasing(TextSnapshotRange snapshotRange, CharacterCasing? casing)
    {
        bool isChanged = false;
        StringBuilder stringBuilder = new StringBuilder();
        ITextSnapshotReader reader = snapshotRange.Snapshot.GetReader(snapshotRange.StartOffset);
        // A range at offset 0 always begins a word. Otherwise the character just before the range
        // decides, so a range that starts mid-word, such as "llo" after "he", is not treated as a
        // word start.
        bool isWordStart = true;
        if (snapshotRange.StartOffset > 0)
        {
            isWordStart = !char.IsLetter(reader.PeekCharacterReverse());
        }

        while (reader.Offset < snapshotRange.EndOffset)
        {
            char c = reader.ReadCharacter();
            if (char.IsLetter(c))
            {
                switch (casing)
                {
                    case CharacterCasing.Lower:
                        {
                            if (char.IsUpper(c))
                            {
                                c = char.ToLower(c, CultureInfo.CurrentCulture);
                                isChanged = true;
                            }

                            break;
                        }
                    // Only the first letter after a non-letter is uppercased, and later letters
                    // keep their case. For example, "hello 2nd" becomes "Hello 2Nd", because the
                    // digit resets the word start. isChanged is set even when that letter was
                    // already uppercase.
                    case CharacterCasing.Capitalize:
                        {
                            if (isWordStart)
                            {
                                isWordStart = false;
                                c = char.ToUpper(c, CultureInfo.CurrentCulture);
                                isChanged = true;
                            }

                            break;
                        }
                    case CharacterCasing.Upper:
                        {
                            if (char.IsLower(c))
                            {
                                c = char.ToUpper(c, CultureInfo.CurrentCulture);
                                isChanged = true;
                            }

                            break;
                        }
                    // Reached for a null casing and for any value without its own case. It swaps
                    // each letter's case, so "aB" becomes "Ab".
                    default:
                        {
                            if (char.IsUpper(c))
                            {
                                c = char.ToLower(c, CultureInfo.CurrentCulture);
                                isChanged = true;
                            }
                            else if (char.IsLower(c))
                            {
                                c = char.ToUpper(c, CultureInfo.CurrentCulture);
                                isChanged = true;
                            }

                            break;
                        }
                }
            }
            else
            {
                // Any character that is not a letter, including digits, underscores and line
                // breaks, starts a new word for Capitalize.
                isWordStart = true;
            }

            stringBuilder.Append(c);
        }

        if (!isChanged)
        {
            return null;
        }

        return stringBuilder.ToString();
    }

    /// <summary>
    /// Returns a value indicating if the <see cref="T:QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.EditActions.EditorViewCommand" /> instance can be executed on the specified view.
    /// </summary>
    /// <param name="view">The <see cref="T:QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IEditorView" /> instance to check.</param>
    /// <returns>
    /// <see langword="true" /> if the command can be executed on the specified view; otherwise, <see langword="false" />.
    /// </returns>
    public override bool CanExecute(IEditorView view)
    {
        if (view == null)
        {
            throw new ArgumentNullException(EncodedStrings.Get(534));
        }
        // Only the document's read-only flag is checked here. The selection may be empty, since
        // Execute then works on the character after the caret.
        return !view.SyntaxEditor.Document.IsReadOnly;
    }

    /// <summary>
    /// Executes the action on the specified view.
    /// </summary>
    /// <param name="view">The <see cref="T:QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IEditorView" /> instance that is the target of the execution.</param>
    public override void Execute(IEditorView view)
    {
        if (view == null)
        {
            throw new ArgumentNullException(EncodedStrings.Get(534));
        }
        // The batch groups the selection updates below into a single change of the selection.
        using (view.Selection.CreateBatch(EditorViewSelectionBatchOptions.None))
        {
            SelectionModes mode = view.Selection.Mode;
            ITextSnapshot textSnapshot = view.CurrentSnapshot;
            EditorViewTextChangeOptions options = new EditorViewTextChangeOptions(view)
            {
                CheckReadOnly = true,
                VirtualCharacterFill = false,
                IsBlock = mode == SelectionModes.Block
            };
            ITextChange textChange = textSnapshot.CreateTextChange(TextChangeTypes.TrimTrailingWhitespace, options);
            bool isCaretMoved = false;
            // Copied before any edit so that later steps can still restore or map the pre-edit
            // ranges.
            TextPositionRange[] originalRanges = view.Selection.Ranges.ToArray();
            if (mode == SelectionModes.Block)
            {
                IList<TextRange> textRanges = view.Selection.GetTextRanges();
                // Ranges are visited from last to first. Because every replacement keeps its
                // length, offsets in the snapshot stay valid either way.
                for (int index = textRanges.Count - 1; index >= 0; index--)
                {
                    TextRange textRange = textRanges[index];
                    if (!textRange.IsZeroLength)
                    {
                        TextSnapshotRange textSnapshotRange = new TextSnapshotRange(textSnapshot, textRange);
                        string text = ChangeCasing(textSnapshotRange, Casing);
                        if (text != null)
                        {
                            textChange.ReplaceText(textSnapshotRange, text);
                        }
                    }
                }

                if (textChange.Operations.Count > 0)
                {
                    textChange.Apply();
                    // The block selection is restored from the first original range only after
                    // text was actually replaced. When nothing changed, the selection is left as
                    // it was.
                    view.Selection.SelectRange(originalRanges[0], SelectionModes.Block);
                }

                return;
            }

            TextPositionRange[] newRanges = new TextPositionRange[originalRanges.Length];
            for (int index = originalRanges.Length - 1; index >= 0; index--)
            {
                TextPositionRange textPositionRange = originalRanges[index];
                TextRange textRange2 = textSnapshot.PositionRangeToTextRange(textPositionRange);
                // A non-empty range is recased in place and kept unchanged as the post-edit
                // selection.
                if (!textPositionRange.IsZeroLength)
                {
                    TextSnapshotRange textSnapshotRange2 = new TextSnapshotRange(textSnapshot, textRange2);
                    string text = ChangeCasing(textSnapshotRange2, Casing);
                    if (text != null)
                    {
                        textChange.ReplaceText(textSnapshotRange2, text);
                    }

                    newRanges[index] = textPositionRange;
                }
                else if (!view.IsVirtualCharacter(textPositionRange.FirstPosition, true))
                {
                    TextSnapshotRange nextCharacterRange = new TextSnapshotRange(textSnapshot, textRange2.EndOffset, textRange2.EndOffset + 1);
                    string text = ChangeCasing(nextCharacterRange, Casing);
                    if (text != null)
                    {
                        textChange.ReplaceText(nextCharacterRange, text);
                    }

                    TextPosition endPosition = textPositionRange.EndPosition;
                    newRanges[index] = new TextPositionRange(endPosition.Line, endPosition.Character + 1, endPosition.Line, endPosition.Character + 1);
                    isCaretMoved = true;
                }
                else
                {
                    // A caret in virtual space changes no text. It moves to the start of the next
                    // line unless its offset is at or past the end of the snapshot, in which case
                    // it stays put.
                    bool isAtDocumentEnd = textRange2.EndOffset >= textSnapshot.Length;
                    newRanges[index] = (isAtDocumentEnd ? textPositionRange : new TextPositionRange(new TextPosition(textPositionRange.EndPosition.Line + 1, 0, false)));
                    isCaretMoved |= !isAtDocumentEnd;
                }
            }

            if (textChange.Operations.Count > 0)
            {
                // The new ranges travel with the change so that applying it also sets the
                // selection, keeping the current primary index.
                textChange.PostSelectionPositionRanges = TextPositionRange.CreateCollection(newRanges, view.Selection.Ranges.PrimaryIndex);
                textChange.Apply();
            }
            else if (isCaretMoved)
            {
                // No text changed, but some caret still has to move, so the selection is set
                // directly.
                view.Selection.SelectRanges(newRanges);
            }
        }
    }
}
