using System;
using QuaneniaSoftware.Internal;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.EditActions
{
	/// <summary>
	/// Represents an edit action that pastes the clipboard text over the selection.
	/// </summary>
	public class PasteFromClipboardAction : EditActionBase
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="PasteFromClipboardAction"/> class.
		/// </summary>
		public PasteFromClipboardAction()
			: base("PasteFromClipboard")
		{
		}

		/// <inheritdoc/>
		public override bool CanExecute(IEditorView view)
		{
			if (view == null)
				throw new ArgumentNullException("view");

			// Pasting changes text, so it is unavailable while the document is read-only.
			return (!view.SyntaxEditor.Document.IsReadOnly);
		}

		/// <inheritdoc/>
		public override void Execute(IEditorView view)
		{
			if (view == null)
				throw new ArgumentNullException("view");

			// An unreadable or empty clipboard pastes nothing
			IDataStore clipboardData = ClipboardHelper.GetDataStore();
			string text = clipboardData?.GetText();
			if (string.IsNullOrEmpty(text))
				return;

			DataStoreTextKind textKind = clipboardData.TextKind;
			if ((textKind == DataStoreTextKind.FullLine) && view.Selection.IsZeroLength && (view.Selection.Ranges.Count == 1))
			{
				// A whole line that was copied without a selection goes in above the caret's line, and the caret keeps its place
				// in the text
				ITextSnapshotLine line = view.CurrentSnapshot.Lines[view.Selection.CaretPosition.Line];
				view.SyntaxEditor.Document.InsertText(TextChangeTypes.Paste, line.StartOffset, text, new EditorViewTextChangeOptions(view) { CheckReadOnly = true });
				return;
			}

			view.ReplaceSelectedText(TextChangeTypes.Paste, text, new EditorViewTextChangeOptions(view) { CanApplyToMultipleSelections = true, CheckReadOnly = true, IsBlock = (textKind == DataStoreTextKind.Block) });
		}
	}
}
