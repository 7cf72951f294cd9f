using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.EditActions{/// <summary>
/// Represents an edit action that cuts any text and appends it to the clipboard text (if any).
/// </summary>
public class CutAndAppendToClipboardAction : CutToClipboardAction
	{/// <summary>
/// Gets a value specifying whether the text should be appended to the existing clipboard
/// text (if any).
/// </summary>
/// <value>If <see langword="true"/>, appends to the existing clipboard text; otherwise,
/// the clipboard text is replaced.</value>
protected override bool Append
		{get
			{
			// Makes a cut place its text after whatever text is already on the clipboard, rather
			// than replacing it.
			return true;
			}
			}
		}
	
	
}
