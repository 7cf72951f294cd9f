using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.EditActions{/// <summary>
/// Represents an edit action that copies the selected text to the clipboard and appends to
/// the existing clipboard text (if any).
/// </summary>
public class CopyAndAppendToClipboardAction : CopyToClipboardAction
	{/// <summary>
/// Gets a value specifying whether the text should be appended to the existing clipboard
/// text (if any).
/// </summary>
/// <value>If <see langword="true"/>, appends to the existing clipboard text; otherwise,
/// the clipboard text is replaced.</value>
protected override bool Append
		{get
			{
			// Makes DoCopy read the current clipboard text first and place the newly copied text
			// after it, instead of replacing it.
			return true;
			}
			}
		}
	
	
	
}
