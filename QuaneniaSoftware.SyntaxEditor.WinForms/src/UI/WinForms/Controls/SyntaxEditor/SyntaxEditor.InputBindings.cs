/*
 * Builds the editor's default keyboard map: each entry added to CommandLinks ties one editor
 * command to one key plus one modifier combination. ResetInputBindings empties the list first and
 * then adds the entries group by group: clipboard, undo/redo, deletion, insertion, IntelliPrompt,
 * text manipulation, overwrite, transposing, movement, search and selection. Find and replace keys
 * are added only when HasSearchOverlayPaneKeyBindings is true. Several commands get more than one
 * key, and one key often reappears under different modifier sets. The method is virtual, so a
 * derived editor can replace or extend the map.
 */
using System.Windows.Forms;
using InputModifierKeys = QuaneniaSoftware.UI.WinForms.Input.ModifierKeys;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor
{
    public partial class SyntaxEditor
    {
        /// <summary>
        ///     Resets the input bindings.
        /// </summary>
        public virtual void ResetInputBindings()
        {
            // Clearing first means repeated calls rebuild the same list instead of appending
            // duplicates; it also discards any links a caller added since the last reset.
            CommandLinks.Clear();

            // Clipboard
            CommandLinks.Add(new Commands.CommandLink(EditorCommands.CopyToClipboard, Keys.C, InputModifierKeys.Control));
            // A command may have several links. Copy is reachable by both Ctrl+C and Ctrl+Insert,
            // just as cut and paste below each have two keys.
            CommandLinks.Add(new Commands.CommandLink(EditorCommands.CopyToClipboard, Keys.Insert,
                InputModifierKeys.Control));
            CommandLinks.Add(new Commands.CommandLink(EditorCommands.CutToClipboard, Keys.X, InputModifierKeys.Control));
            // Delete is split by modifier: Shift+Delete cuts, plain Delete deletes, and
            // Ctrl+Delete deletes to the next word.
            CommandLinks.Add(new Commands.CommandLink(EditorCommands.CutToClipboard, Keys.Delete, InputModifierKeys.Shift));
            // Ctrl+L cuts the line, while Ctrl+Shift+L is bound to DeleteLine further down, so
            // Shift alone separates the two commands.
            CommandLinks.Add(new Commands.CommandLink(EditorCommands.CutLineToClipboard, Keys.L, InputModifierKeys.Control));
            CommandLinks.Add(new Commands.CommandLink(EditorCommands.PasteFromClipboard, Keys.V, InputModifierKeys.Control));
            // Insert also changes meaning by modifier: Ctrl copies, Shift pastes, and with no
            // modifier it toggles overwrite mode.
            CommandLinks.Add(new Commands.CommandLink(EditorCommands.PasteFromClipboard, Keys.Insert,
                InputModifierKeys.Shift));

            // Undo/Redo
            CommandLinks.Add(new Commands.CommandLink(EditorCommands.Redo, Keys.Y, InputModifierKeys.Control));
            // Redo has two keys, Ctrl+Y and Ctrl+Shift+Z. The latter differs from the Undo entry
            // below only by Shift, so the full modifier set, not just the key, must tell the two
            // apart.
            CommandLinks.Add(new Commands.CommandLink(EditorCommands.Redo, Keys.Z,
                InputModifierKeys.Control | InputModifierKeys.Shift));
            CommandLinks.Add(new Commands.CommandLink(EditorCommands.Undo, Keys.Z, InputModifierKeys.Control));

            // Deleting and Backspacing
            CommandLinks.Add(new Commands.CommandLink(EditorCommands.Backspace, Keys.Back, InputModifierKeys.None));
            // Backspace maps to the same command with or without Shift, so Shift has no effect
            // here. Ctrl switches it to deleting back to the previous word.
            CommandLinks.Add(new Commands.CommandLink(EditorCommands.Backspace, Keys.Back, InputModifierKeys.Shift));
            CommandLinks.Add(new Commands.CommandLink(EditorCommands.BackspaceToPreviousWord, Keys.Back,
                InputModifierKeys.Control));
            CommandLinks.Add(new Commands.CommandLink(EditorCommands.Delete, Keys.Delete, InputModifierKeys.None));
            CommandLinks.Add(new Commands.CommandLink(EditorCommands.DeleteLine, Keys.L,
                InputModifierKeys.Control | InputModifierKeys.Shift));
            CommandLinks.Add(new Commands.CommandLink(EditorCommands.DeleteToNextWord, Keys.Delete,
                InputModifierKeys.Control));

            // Inserting
            CommandLinks.Add(new Commands.CommandLink(EditorCommands.InsertLineBreak, Keys.Enter, InputModifierKeys.None));
            // Shift+Enter inserts a plain line break exactly like Enter. Ctrl+Enter and
            // Ctrl+Shift+Enter instead open a new line above or below.
            CommandLinks.Add(new Commands.CommandLink(EditorCommands.InsertLineBreak, Keys.Enter, InputModifierKeys.Shift));
            CommandLinks.Add(new Commands.CommandLink(EditorCommands.OpenLineAbove, Keys.Enter, InputModifierKeys.Control));
            CommandLinks.Add(new Commands.CommandLink(EditorCommands.OpenLineBelow, Keys.Enter,
                InputModifierKeys.Control | InputModifierKeys.Shift));

            // IntelliPrompt
            CommandLinks.Add(new Commands.CommandLink(EditorCommands.RequestIntelliPromptAutoComplete, Keys.Space,
                InputModifierKeys.Control));
            // Ctrl+Space requests auto-complete, and adding Shift requests a parameter-info
            // session instead.
            CommandLinks.Add(new Commands.CommandLink(EditorCommands.RequestIntelliPromptParameterInfoSession,
                Keys.Space, InputModifierKeys.Control | InputModifierKeys.Shift));

            // Text Manipulation
            CommandLinks.Add(new Commands.CommandLink(EditorCommands.InsertTabStopOrIndent, Keys.Tab,
                InputModifierKeys.None));
            // Ctrl+U lowercases and Ctrl+Shift+U uppercases, so the case direction depends only on
            // Shift.
            CommandLinks.Add(new Commands.CommandLink(EditorCommands.MakeLowercase, Keys.U, InputModifierKeys.Control));
            CommandLinks.Add(new Commands.CommandLink(EditorCommands.MakeUppercase, Keys.U,
                InputModifierKeys.Control | InputModifierKeys.Shift));
            // Alt with Up or Down moves the selected lines. Shift+Alt with the same arrows selects
            // a block, and Ctrl with them scrolls, so each modifier set on these arrows picks a
            // different command.
            CommandLinks.Add(new Commands.CommandLink(EditorCommands.MoveSelectedLinesDown, Keys.Down,
                InputModifierKeys.Alt));
            CommandLinks.Add(new Commands.CommandLink(EditorCommands.MoveSelectedLinesUp, Keys.Up, InputModifierKeys.Alt));
            // Shift+Tab undoes what Tab does, removing a tab stop or outdenting, mirroring the
            // unmodified Tab link above.
            CommandLinks.Add(new Commands.CommandLink(EditorCommands.RemoveTabStopOrOutdent, Keys.Tab,
                InputModifierKeys.Shift));

            // Overwrite mode
            CommandLinks.Add(new Commands.CommandLink(EditorCommands.ToggleOverwriteMode, Keys.Insert,
                InputModifierKeys.None));

            // Transposing
            CommandLinks.Add(new Commands.CommandLink(EditorCommands.TransposeCharacters, Keys.T,
                InputModifierKeys.Control));
            // The T key covers three transposes: Ctrl+T for characters, Shift+Alt+T for lines and
            // Ctrl+Shift+T for words.
            CommandLinks.Add(new Commands.CommandLink(EditorCommands.TransposeLines, Keys.T,
                InputModifierKeys.Shift | InputModifierKeys.Alt));
            CommandLinks.Add(new Commands.CommandLink(EditorCommands.TransposeWords, Keys.T,
                InputModifierKeys.Control | InputModifierKeys.Shift));

            // Movement
            CommandLinks.Add(new Commands.CommandLink(EditorCommands.MoveDown, Keys.Down, InputModifierKeys.None));
            CommandLinks.Add(new Commands.CommandLink(EditorCommands.MoveLeft, Keys.Left, InputModifierKeys.None));
            CommandLinks.Add(new Commands.CommandLink(EditorCommands.MovePageDown, Keys.PageDown, InputModifierKeys.None));
            CommandLinks.Add(new Commands.CommandLink(EditorCommands.MovePageUp, Keys.PageUp, InputModifierKeys.None));
            CommandLinks.Add(new Commands.CommandLink(EditorCommands.MoveRight, Keys.Right, InputModifierKeys.None));
            // Ctrl with Home or End jumps to the document's start or end. Without Ctrl, the same
            // keys go to the line's start or end.
            CommandLinks.Add(new Commands.CommandLink(EditorCommands.MoveToDocumentEnd, Keys.End,
                InputModifierKeys.Control));
            CommandLinks.Add(new Commands.CommandLink(EditorCommands.MoveToDocumentStart, Keys.Home,
                InputModifierKeys.Control));
            CommandLinks.Add(new Commands.CommandLink(EditorCommands.MoveToLineEnd, Keys.End, InputModifierKeys.None));
            CommandLinks.Add(new Commands.CommandLink(EditorCommands.MoveToLineStart, Keys.Home, InputModifierKeys.None));
            // OemCloseBrackets is the close-bracket key on a US standard layout. With Ctrl it
            // moves to the matching bracket, and with Ctrl+Shift it selects to it.
            CommandLinks.Add(new Commands.CommandLink(EditorCommands.MoveToMatchingBracket, Keys.OemCloseBrackets,
                InputModifierKeys.Control));
            CommandLinks.Add(new Commands.CommandLink(EditorCommands.MoveToNextWord, Keys.Right,
                InputModifierKeys.Control));
            CommandLinks.Add(new Commands.CommandLink(EditorCommands.MoveToPreviousWord, Keys.Left,
                InputModifierKeys.Control));
            // Ctrl with PageDown or PageUp moves to the bottom or top of the visible area instead
            // of paging.
            CommandLinks.Add(new Commands.CommandLink(EditorCommands.MoveToVisibleBottom, Keys.PageDown,
                InputModifierKeys.Control));
            CommandLinks.Add(new Commands.CommandLink(EditorCommands.MoveToVisibleTop, Keys.PageUp,
                InputModifierKeys.Control));
            CommandLinks.Add(new Commands.CommandLink(EditorCommands.MoveUp, Keys.Up, InputModifierKeys.None));
            // Ctrl with Up or Down scrolls, while the unmodified arrows move the caret.
            CommandLinks.Add(new Commands.CommandLink(EditorCommands.ScrollDown, Keys.Down, InputModifierKeys.Control));
            CommandLinks.Add(new Commands.CommandLink(EditorCommands.ScrollUp, Keys.Up, InputModifierKeys.Control));

            // Find and Replace
            if (HasSearchOverlayPaneKeyBindings)
            {
                // When the flag is false, none of Ctrl+F, the F3 variants or Ctrl+H is bound by
                // this method.
                CommandLinks.Add(new Commands.CommandLink(EditorCommands.Find, Keys.F, InputModifierKeys.Control));
                // F3 searches: plain F3 finds the next match, Shift finds the previous one, Ctrl
                // finds the next occurrence of the selection, and Ctrl+Shift finds the previous
                // occurrence.
                CommandLinks.Add(new Commands.CommandLink(EditorCommands.FindNext, Keys.F3, InputModifierKeys.None));
                CommandLinks.Add(new Commands.CommandLink(EditorCommands.FindNextSelected, Keys.F3,
                    InputModifierKeys.Control));
                CommandLinks.Add(new Commands.CommandLink(EditorCommands.FindPrevious, Keys.F3, InputModifierKeys.Shift));
                CommandLinks.Add(new Commands.CommandLink(EditorCommands.FindPreviousSelected, Keys.F3,
                    InputModifierKeys.Control | InputModifierKeys.Shift));
                CommandLinks.Add(new Commands.CommandLink(EditorCommands.Replace, Keys.H, InputModifierKeys.Control));
            }

            // Incremental Search
            CommandLinks.Add(new Commands.CommandLink(EditorCommands.IncrementalSearch, Keys.I, InputModifierKeys.Control));
            CommandLinks.Add(new Commands.CommandLink(EditorCommands.ReverseIncrementalSearch, Keys.I,
                InputModifierKeys.Control | InputModifierKeys.Shift));

            // Selection
            CommandLinks.Add(new Commands.CommandLink(EditorCommands.AddNextOccurrenceToSelection, Keys.D,
                InputModifierKeys.Control));
            // Keys.Subtract and Keys.Add are the numeric keypad minus and plus keys, not the
            // main-row keys. Ctrl+Shift with them contracts or expands the code-block selection.
            CommandLinks.Add(new Commands.CommandLink(EditorCommands.CodeBlockSelectionContract, Keys.Subtract,
                InputModifierKeys.Control | InputModifierKeys.Shift));
            CommandLinks.Add(new Commands.CommandLink(EditorCommands.CodeBlockSelectionExpand, Keys.Add,
                InputModifierKeys.Control | InputModifierKeys.Shift));
            // Escape with no modifier collapses the selection.
            CommandLinks.Add(new Commands.CommandLink(EditorCommands.CollapseSelection, Keys.Escape,
                InputModifierKeys.None));
            CommandLinks.Add(new Commands.CommandLink(EditorCommands.SelectAll, Keys.A, InputModifierKeys.Control));
            // Shift+Alt arrows extend a block selection one step, and adding Ctrl makes left and
            // right jump by words.
            CommandLinks.Add(new Commands.CommandLink(EditorCommands.SelectBlockDown, Keys.Down,
                InputModifierKeys.Shift | InputModifierKeys.Alt));
            CommandLinks.Add(new Commands.CommandLink(EditorCommands.SelectBlockLeft, Keys.Left,
                InputModifierKeys.Shift | InputModifierKeys.Alt));
            CommandLinks.Add(new Commands.CommandLink(EditorCommands.SelectBlockRight, Keys.Right,
                InputModifierKeys.Shift | InputModifierKeys.Alt));
            CommandLinks.Add(new Commands.CommandLink(EditorCommands.SelectBlockToNextWord, Keys.Right,
                InputModifierKeys.Control | InputModifierKeys.Shift | InputModifierKeys.Alt));
            CommandLinks.Add(new Commands.CommandLink(EditorCommands.SelectBlockToPreviousWord, Keys.Left,
                InputModifierKeys.Control | InputModifierKeys.Shift | InputModifierKeys.Alt));
            CommandLinks.Add(new Commands.CommandLink(EditorCommands.SelectBlockUp, Keys.Up,
                InputModifierKeys.Shift | InputModifierKeys.Alt));
            // The Select entries mirror the Move entries: the same key with Shift added extends
            // the selection instead of only moving. For example, Shift+Down selects down where
            // Down moves down.
            CommandLinks.Add(new Commands.CommandLink(EditorCommands.SelectDown, Keys.Down, InputModifierKeys.Shift));
            CommandLinks.Add(new Commands.CommandLink(EditorCommands.SelectLeft, Keys.Left, InputModifierKeys.Shift));
            CommandLinks.Add(new Commands.CommandLink(EditorCommands.SelectPageDown, Keys.PageDown,
                InputModifierKeys.Shift));
            CommandLinks.Add(new Commands.CommandLink(EditorCommands.SelectPageUp, Keys.PageUp, InputModifierKeys.Shift));
            CommandLinks.Add(new Commands.CommandLink(EditorCommands.SelectRight, Keys.Right, InputModifierKeys.Shift));
            // Ctrl+Shift with Home or End selects to the document's edges, and Shift alone selects
            // to the line's edges, paralleling the movement links.
            CommandLinks.Add(new Commands.CommandLink(EditorCommands.SelectToDocumentEnd, Keys.End,
                InputModifierKeys.Control | InputModifierKeys.Shift));
            CommandLinks.Add(new Commands.CommandLink(EditorCommands.SelectToDocumentStart, Keys.Home,
                InputModifierKeys.Control | InputModifierKeys.Shift));
            CommandLinks.Add(new Commands.CommandLink(EditorCommands.SelectToLineEnd, Keys.End, InputModifierKeys.Shift));
            CommandLinks.Add(new Commands.CommandLink(EditorCommands.SelectToLineStart, Keys.Home,
                InputModifierKeys.Shift));
            CommandLinks.Add(new Commands.CommandLink(EditorCommands.SelectToMatchingBracket, Keys.OemCloseBrackets,
                InputModifierKeys.Control | InputModifierKeys.Shift));
            // Ctrl+Shift with Left or Right selects word by word. Adding Alt turns this into block
            // selection by words.
            CommandLinks.Add(new Commands.CommandLink(EditorCommands.SelectToNextWord, Keys.Right,
                InputModifierKeys.Control | InputModifierKeys.Shift));
            CommandLinks.Add(new Commands.CommandLink(EditorCommands.SelectToPreviousWord, Keys.Left,
                InputModifierKeys.Control | InputModifierKeys.Shift));
            // Ctrl+Shift with PageDown or PageUp selects to the visible bottom or top, matching
            // the Ctrl-only movement links.
            CommandLinks.Add(new Commands.CommandLink(EditorCommands.SelectToVisibleBottom, Keys.PageDown,
                InputModifierKeys.Control | InputModifierKeys.Shift));
            CommandLinks.Add(new Commands.CommandLink(EditorCommands.SelectToVisibleTop, Keys.PageUp,
                InputModifierKeys.Control | InputModifierKeys.Shift));
            CommandLinks.Add(new Commands.CommandLink(EditorCommands.SelectUp, Keys.Up, InputModifierKeys.Shift));
            // Ctrl+Shift+W selects a word. Its key and modifier pair appears nowhere else in the
            // map.
            CommandLinks.Add(new Commands.CommandLink(EditorCommands.SelectWord, Keys.W,
                InputModifierKeys.Control | InputModifierKeys.Shift));
        }
    }
}
