/*
 * Formats the whole document with the formatter from the document's language. CanExecute requires
 * a document that is not read-only and whose language returns a formatter. Execute fetches the
 * formatter again and returns silently when there is none.
 */
using System;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;

#nullable enable

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.EditActions
{
	public partial class FormatDocumentAction : EditActionBase
	{
		/// <inheritdoc />
		public override bool CanExecute(IEditorView? view)
		{
			if (view == null)
				throw new ArgumentNullException(nameof(view));

			var document = view.SyntaxEditor.Document;
			return
				(document != null) &&
				(!document.IsReadOnly) &&
				(document.Language?.GetTextFormatter() is not null);
		}

		/// <inheritdoc />
		public override void Execute(IEditorView? view)
		{
			if (view == null)
				throw new ArgumentNullException(nameof(view));

			var document = view.SyntaxEditor.Document;
			var textFormatter = document?.Language?.GetTextFormatter();
			if (textFormatter == null)
				return;

			// TextFormatMode.All is passed together with the current selection range, and the
			// formatter works on the current snapshot.
			textFormatter.Format(view.CurrentSnapshot, TextPositionRange.CreateCollection(view.Selection.PositionRange, false), TextFormatMode.All);
		}
	}
}
