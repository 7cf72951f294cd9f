/*
 * Starts macro recording when it is stopped. Any other state, whether recording or paused, stops
 * it. CanRecordInMacro returns false, so this toggle stays out of macros.
 */
using System;
using QuaneniaSoftware.Internal;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;
namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.EditActions;

public class ToggleMacroRecordingAction : EditActionBase
{
    public override bool CanRecordInMacro => false;

    public override void Execute(IEditorView view)
    {
        if (view == null)
        {
            throw new ArgumentNullException(EncodedStrings.Get(534));
        }
        if (view.SyntaxEditor.MacroRecording.State == MacroRecordingState.Stopped)
        {
            view.SyntaxEditor.MacroRecording.Record();
        }
        else
        {
            view.SyntaxEditor.MacroRecording.Stop();
        }
    }
}
