/*
 * Switches macro recording between recording and paused. The action is offered only while a
 * recording is running or paused, and in the stopped state Execute does nothing. CanRecordInMacro
 * returns false, so this action is not captured into the macro it controls.
 */
using System;
using QuaneniaSoftware.Internal;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;
namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.EditActions;

public class PauseResumeMacroRecordingAction : EditActionBase
{
    public override bool CanExecute(IEditorView view)
    {
        if (view == null)
        {
            throw new ArgumentNullException(EncodedStrings.Get(534));
        }
        MacroRecordingState state = view.SyntaxEditor.MacroRecording.State;
        if (state == MacroRecordingState.Recording || state == MacroRecordingState.Paused)
        {
            return true;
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
        switch (view.SyntaxEditor.MacroRecording.State)
        {
            case MacroRecordingState.Recording:
                view.SyntaxEditor.MacroRecording.Pause();
                break;
            case MacroRecordingState.Paused:
                view.SyntaxEditor.MacroRecording.Resume();
                break;
        }
    }
}
