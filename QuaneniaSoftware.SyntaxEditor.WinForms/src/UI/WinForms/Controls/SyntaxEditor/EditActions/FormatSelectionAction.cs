/*
 * Formats only the selected ranges with the language's text formatter, using
 * TextFormatMode.Selection. CanExecute has the same gating as FormatDocumentAction: a writable
 * document whose language provides a formatter.
 */
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;
using System;
using QuaneniaSoftware.Text;

#nullable enable

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.EditActions
{
	public partial class FormatSelectionAction : EditActionBase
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
			// The property patterns bind the language and formatter only when each is non-null, so
			// a missing one makes Execute do nothing instead of throwing.
			if (document?.Language is { } language
				&& language.GetTextFormatter() is { } textFormatter)
				textFormatter.Format(view.CurrentSnapshot, view.Selection.Ranges, TextFormatMode.Selection);
		}
	}
}
