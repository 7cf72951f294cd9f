using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Text;
using QuaneniaSoftware.Internal;
using QuaneniaSoftware.Text;

using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Highlighting;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.EditActions{/// <summary>
/// Represents an edit action that copies the selected text to the clipboard.
/// </summary>
public class CopyToClipboardAction : EditActionBase
	{/// <summary>
/// Initializes a new instance of the <see cref="CopyToClipboardAction"/> class.
/// </summary>
public CopyToClipboardAction()
		{
		}
	
/// <summary>
/// Initializes a new instance of the <see cref="CopyToClipboardAction"/> class.
/// </summary>
/// <param name="text">The action's display text.</param>
protected CopyToClipboardAction(string text) : base(text)
		{
		}
	
	/// <summary>Performs the actual copy to clipboard.</summary>
/// <param name="view">The view.</param>
/// <param name="append">Whether the clipboard text should be appended.</param>
/// <param name="cut">Whether a cut operation is occurring.</param>
/// <param name="fullLineMode">Whether full-line drag mode is enabled.</param>
[SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
[SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
internal static void DoCopy(IEditorView view, bool append, bool cut, bool fullLineMode)
		{
		// Store existing data if necessary
		IDataStore clipboardData = null;
		string prependText = null;
		if (append)
			{
			// The old clipboard text must be read now, because the store added later replaces the
			// clipboard contents.
			clipboardData = ClipboardHelper.GetDataStore();
			if (clipboardData != null)
				prependText = clipboardData.GetText();
			}
		// With no readable clipboard text the prefix is empty, so the concatenations below need no
		// null checks.
		if (prependText == null)
			prependText = String.Empty;
		
		// If no transfer store can be created, nothing is copied and a cut deletes nothing.
		clipboardData = ClipboardHelper.CreateDataStore();
		if (clipboardData == null)
			return;
		
		IHighlightingStyleRegistry highlightingStyleRegistry = (view.SyntaxEditor.PrintSettings != null ? view.SyntaxEditor.PrintSettings.HighlightingStyleRegistry : null);
		if (highlightingStyleRegistry == null)
			highlightingStyleRegistry = view.SyntaxEditor.HighlightingStyleRegistry;
		
		ITextSnapshot snapshot = view.CurrentSnapshot;
		List<TextRange> textRangeList = new List<TextRange>();
		
		ITextSnapshotLine cutStartLine = null;
		ITextSnapshotLine cutEndLine = null;
		// A single caret with no selection copies its whole line. Several empty carets take the
		// range path instead, where they copy nothing.
		bool isFullLineCut = (fullLineMode || ((view.Selection.IsZeroLength) && (view.Selection.Ranges.Count == 1)));
		if (isFullLineCut)
			{
			// Virtual lines have no document text behind them, so the action does nothing.
			if (view.IsVirtualLine(view.Selection.FirstPosition.Line) || view.IsVirtualLine(view.Selection.LastPosition.Line))
				return;
			
			ITextViewLine startLine = view.GetViewLine(view.Selection.FirstPosition);
			ITextViewLine endLine = view.GetViewLine(view.Selection.LastPosition);
			if ((startLine == null) || (endLine == null))
				return;
			
			cutStartLine = snapshot.Lines[startLine.StartPosition.Line];
			cutEndLine = snapshot.Lines[endLine.EndPosition.Line];
			string lineText = snapshot.GetSubstring(new TextRange(cutStartLine.StartOffset, cutEndLine.EndOffset), LineTerminator.Newline);
			
			// When CanCutCopyBlankLineWhenNoSelection is false, we don't want to delete the line
			// when it's blank. Simply return.
			if (!fullLineMode && !view.SyntaxEditor.CanCutCopyBlankLineWhenNoSelection && lineText.Trim().Length == 0)
				{
				// A cut still removes the blank line and its terminator, but the clipboard is left
				// unchanged.
				if (cut)
					view.SyntaxEditor.Document.DeleteText(TextChangeTypes.Cut, cutStartLine.StartOffset, cutEndLine.EndOffsetIncludingLineTerminator - cutStartLine.StartOffset, new EditorViewTextChangeOptions(view) { CheckReadOnly = true });
				return;
				}
			
			// The trailing newline marks a whole line. The old text is joined with no separator:
			// clipboard "a\r\n" plus line "b" gives "a\r\nb\r\n".
			clipboardData.SetText(prependText + lineText + "\r\n", DataStoreTextKind.FullLine);
			// The range includes the terminator, so a cut removes the line itself and not just its
			// text.
			textRangeList.Add(new TextRange(cutStartLine.StartOffset, cutEndLine.EndOffsetIncludingLineTerminator));
			}
		else
			{
			bool isBlockModeEnabled = (view.Selection.Mode == SelectionModes.Block);
			StringBuilder transferText = new StringBuilder();
			
			int count = 0;
			foreach (TextRange textRange in view.Selection.GetTextRanges())
				{
				// Empty ranges are kept in block mode so that each line of the block still gets
				// its own row.
				if ((textRange.IsZeroLength) && (!isBlockModeEnabled))
					continue;
				
				textRangeList.Add(textRange);
				// Separators go only between ranges: ranges "ab" and "cd" give "ab\r\ncd".
				if (count++ > 0)
					transferText.Append("\r\n");

				transferText.Append(snapshot.GetSubstring(textRange, LineTerminator.Newline));
				}
			
			// When every range was empty, the clipboard is left untouched and nothing is cut.
			if (textRangeList.Count == 0)
				return;
			
			// With several ranges, a newline keeps the appended text from running into the old
			// clipboard text. A single range is joined directly.
			if ((!String.IsNullOrEmpty(prependText)) && (textRangeList.Count > 1))
				transferText.Insert(0, "\r\n");
			
			DataStoreTextKind dataStoreTextKind = (isBlockModeEnabled ? DataStoreTextKind.Block : DataStoreTextKind.Default);
			clipboardData.SetText(prependText + transferText?.ToString(), dataStoreTextKind);
			}
			
		// Allow derived classes to perform special actions with this transfer object before it gets sent off to the clipboard
		DataStoreBase dataStore = clipboardData as DataStoreBase;
		dataStore?.AddExportData(view.SyntaxEditor, snapshot, textRangeList);
		
		// Handlers see the finished store before it reaches the clipboard.
		view.SyntaxEditor.SendCutCopyDrag(new CutCopyDragEventArgs((cut ? CutCopyDragAction.Cut : CutCopyDragAction.Copy), clipboardData));
		
		ClipboardHelper.SetDataStore(clipboardData);
		
		if (cut)
			{
			if (isFullLineCut)
				{
				// We need to delete the text *after* the dataStoreSerializerRegistry.AddDataStoreToClipboardOrDragData operation
				// to allow other editors to obtain the proper selection information.
				if (cutStartLine.StartOffset < cutEndLine.EndOffsetIncludingLineTerminator)
					view.SyntaxEditor.Document.DeleteText(TextChangeTypes.Cut, cutStartLine.StartOffset, cutEndLine.EndOffsetIncludingLineTerminator - cutStartLine.StartOffset, new EditorViewTextChangeOptions(view) { CheckReadOnly = true });
				}
			else
				view.DeleteSelectedText(TextChangeTypes.Cut, new EditorViewTextChangeOptions(view) { CanApplyToMultipleSelections = true, CheckReadOnly = true, VirtualCharacterFill = false });
			}
		else if (view.SyntaxEditor.SelectionCollapsesOnCopy)
			{
			// A selection made up only of empty block rows is not collapsed.
			if (textRangeList.Any(tr => !tr.IsZeroLength))
				new CollapseSelectionAction().Execute(view);
			}
		}
	
	/// <summary>
/// Gets a value specifying whether the text should be appended to the existing clipboard
/// text (if any).
/// </summary>
/// <value>If <see langword="true"/>, appends to the existing clipboard text; otherwise,
/// the clipboard text is replaced.</value>
protected virtual bool Append
		{get
			{
			return false;
			}
			}
		
	/// <summary>
/// Executes the action.
/// </summary>
/// <param name="view">The view.</param>
public override void Execute(IEditorView view)
		{
		// Do the copy
		DoCopy(view, Append, false, false);
		}
	}
}
