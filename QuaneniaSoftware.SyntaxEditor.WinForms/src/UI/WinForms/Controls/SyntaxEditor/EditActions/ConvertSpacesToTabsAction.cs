/*
 * Replaces runs of spaces that fill a whole tab stop with the replacement string from
 * EncodedStrings.Get(29512). Spaces directly in front of a tab are deleted.
 * CreateConvertTextChange builds one unapplied ITextChange by running ConvertRange over each range
 * with a shared buffer reader. Execute converts either the caret's whole line or the selected text
 * ranges, then applies the change so the caret or selection follows the edited text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QuaneniaSoftware.Internal;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.EditActions;

/// <summary>Represents an edit action that converts multiple spaces to tabs in the selection ranges.</summary>
/// <seealso cref="T:QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.EditActions.EditorViewCommand" />
/// <preliminary />
public class ConvertSpacesToTabsAction : EditActionBase
{
    /// <summary>
    /// column counts characters within the current tab stop, starting from limit.StartOffset and
    /// from each newline. spaceCount holds the pending run of spaces. ignoreDoubleSpaces stops
    /// counting spaces once a non-space, non-tab character has appeared on the line.
    /// </summary>
    private static void ConvertRange(ITextBufferReader reader, TextRange limit, ITextChange textChange, int tabSize, bool ignoreDoubleSpaces)
    {
        limit.Normalize();
        reader.Offset = limit.StartOffset;
        bool pastIndentation = false;
        int spaceCount = 0;
        int column = 0;
        while (reader.Offset < limit.EndOffset)
        {
            char c = reader.Read();
            if (c == '\n')
            {
                pastIndentation = false;
                spaceCount = 0;
                column = 0;
                continue;
            }

            if (c == ' ' && (!pastIndentation || !ignoreDoubleSpaces))
            {
                spaceCount++;
            }
            else
            {
                if (spaceCount > 0)
                {
                    // Spaces directly before a tab lie inside that tab's stop, so they are
                    // dropped. For example, "  \t" deletes the two spaces, starting at the offset
                    // after the tab minus 2 minus 1.
                    if (c == '\t')
                    {
                        textChange.DeleteText(reader.Offset - spaceCount - 1, spaceCount);
                    }

                    spaceCount = 0;
                }

                if (c == '\t')
                {
                    // Setting column to tabSize - 1 makes the increment below close the current
                    // tab stop, because a tab always ends it.
                    column = tabSize - 1;
                }
                else
                {
                    pastIndentation = true;
                }
            }

            column++;
            if (column == tabSize)
            {
                // Only a stop made entirely of spaces is replaced. With tabSize 4, "    x" has its
                // four spaces replaced, while "ab  x" reaches column 4 with a spaceCount of 2 and
                // is left alone.
                if (spaceCount > 0 && spaceCount == column)
                {
                    textChange.ReplaceText(reader.Offset - spaceCount, spaceCount, EncodedStrings.Get(29512));
                }

                spaceCount = 0;
                column = 0;
            }
        }
    }

    /// <summary>
    /// Sets OffsetDelta on the caller's options object before creating the change. The one reader
    /// is repositioned by each ConvertRange call, so ranges may be processed in any order. The
    /// returned change is not applied yet.
    /// </summary>
    internal static ITextChange CreateConvertTextChange(ITextSnapshot snapshot, IList<TextRange> limits, ITextChangeOptions options, int tabSize, bool ignoreDoubleSpaces)
    {
        options.OffsetDelta = TextChangeOffsetDelta.StartPositionToEndPosition;
        ITextChange textChange = snapshot.CreateTextChange(TextChangeTypes.ConvertSpacesToTabs, options);
        ITextBufferReader reader = snapshot.GetReader(0).BufferReader;
        foreach (TextRange limit in limits)
        {
            ConvertRange(reader, limit, textChange, tabSize, ignoreDoubleSpaces);
        }

        return textChange;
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
        // With no selection, the whole line holding the caret is converted. The caret's offset is
        // passed as a zero-length range so that it is tracked through the edit.
        if (view.Selection.Length <= 0)
        {
            int lineIndex = view.CurrentSnapshot.Lines.IndexOf(view.Selection.EndOffset);
            ITextSnapshotLine line = view.CurrentSnapshot.Lines[lineIndex];
            if (line.Length > 0)
            {
                ITextChange textChange = CreateConvertTextChange(view.CurrentSnapshot, new TextRange[1] { ((ITextRangeProvider)line).TextRange }, new EditorViewTextChangeOptions(view)
                {
                    CheckReadOnly = true
                }, view.SyntaxEditor.Document.TabSize, ignoreDoubleSpaces: false);
                textChange.Apply(new TextRange[1] { new TextRange(view.Selection.EndOffset) }, view.Selection.Ranges.PrimaryIndex, TextRangeTrackingModes.Default);
            }
        }
        else
        {
            IList<TextRange> textRanges = view.Selection.GetTextRanges();
            ITextChange textChange2 = CreateConvertTextChange(view.CurrentSnapshot, textRanges, new EditorViewTextChangeOptions(view)
            {
                CheckReadOnly = true
            }, view.SyntaxEditor.Document.TabSize, ignoreDoubleSpaces: false);
            // When there are no selection ranges, the selection's position range, with its block
            // flag, becomes the post-edit selection. Otherwise, the selected ranges are tracked
            // with ExpandBothEdges so that they keep covering the converted text.
            if (view.Selection.Ranges.Count < 1)
            {
                textChange2.PostSelectionPositionRanges = TextPositionRange.CreateCollection(view.Selection.PositionRange, view.Selection.Mode == SelectionModes.Block);
                textChange2.Apply();
            }
            else
            {
                textChange2.Apply(textRanges, view.Selection.Ranges.PrimaryIndex, TextRangeTrackingModes.ExpandBothEdges);
            }
        }
    }
}
