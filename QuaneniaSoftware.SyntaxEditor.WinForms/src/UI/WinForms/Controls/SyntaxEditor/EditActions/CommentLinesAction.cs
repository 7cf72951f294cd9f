/*
 * Comments the selected lines by delegating to the line commenter of the document's language. The
 * action is offered only when the document exists, is not read-only and has a language that
 * supplies a commenter. Execute hands the current snapshot and every selection range to that
 * commenter, with a read-only check, and returns silently when there is no document or language.
 */
using System;
using QuaneniaSoftware.Internal;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;
namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.EditActions;

public class CommentLinesAction : EditActionBase
{
    public override bool CanExecute(IEditorView view)
    {
        if (view == null)
        {
            throw new ArgumentNullException(EncodedStrings.Get(534));
        }
        IEditorDocument editorDocument = view.SyntaxEditor.Document;
        if (editorDocument != null && editorDocument.IsReadOnly == false && editorDocument.Language != null)
        {
            return editorDocument.Language.GetLineCommenter() != null;
        }
        return false;
    }

    public override void Execute(IEditorView view)
    {
        if (view == null)
        {
            throw new ArgumentNullException(EncodedStrings.Get(534));
        }
        IEditorDocument document = view.SyntaxEditor.Document;
        if (document == null || document.Language == null)
        {
            return;
        }
        ILineCommenter lineCommenter = document.Language.GetLineCommenter();
        if (lineCommenter != null)
        {
            lineCommenter.Comment(view.CurrentSnapshot, view.Selection.Ranges, new EditorViewTextChangeOptions(view)
            {
                CheckReadOnly = true
            });
        }
    }
}
