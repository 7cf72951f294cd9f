/*
 * Replays the last recorded macro action. It is offered only when recording is stopped and a last
 * macro action exists. Execute runs that macro on the editor's active view, which is not
 * necessarily the view passed in. CanRecordInMacro returns false, so replaying is not itself
 * recorded.
 */
using System;
using QuaneniaSoftware.Internal;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;
namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.EditActions;

public class RunMacroAction : EditActionBase
{
    public override bool CanExecute(IEditorView view)
    {
        if (view == null)
        {
            throw new ArgumentNullException(EncodedStrings.Get(534));
        }
        if (view.SyntaxEditor.MacroRecording.State == MacroRecordingState.Stopped)
        {
            return view.SyntaxEditor.MacroRecording.LastMacroAction != null;
        }
        return false;
    }

    public override bool CanRecordInMacro => false;

    public override void Execute(IEditorView view)
    {
        if (view == null)
        {
            throw new ArgumentNullException(EncodedStrings.Get(534));
        }
        IMacroAction lastMacroAction = view.SyntaxEditor.MacroRecording.LastMacroAction;
        if (lastMacroAction != null)
        {
            view.SyntaxEditor.ActiveView.ExecuteEditAction(lastMacroAction);
        }
    }
}
