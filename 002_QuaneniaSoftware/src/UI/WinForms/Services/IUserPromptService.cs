using System.Threading.Tasks;
using System.Windows.Forms;

namespace QuaneniaSoftware.UI.WinForms.Services;

/// <summary>
/// Provides the prompts shown to the user, including those that block until the user answers.
/// </summary>
public interface IUserPromptService : IDesignerSafeUserPromptService
{
	/// <summary>
	/// Builds a standard "Open File" prompt.
	/// </summary>
	/// <returns>The builder of the prompt.</returns>
	new IOpenFilePromptBuilder BuildOpenFilePrompt();

	/// <summary>
	/// Builds a standard "Save File" prompt.
	/// </summary>
	/// <returns>The builder of the prompt.</returns>
	new ISaveFilePromptBuilder BuildSaveFilePrompt();

	/// <summary>
	/// Shows a form as a modal dialog.
	/// </summary>
	/// <param name="form">The form to show.</param>
	/// <returns>One of the <see cref="DialogResult"/> values.</returns>
	DialogResult ShowDialog(Form form);

	/// <summary>
	/// Shows a form as a modal dialog asynchronously.
	/// </summary>
	/// <param name="form">The form to show.</param>
	/// <returns>The task that represents the result of the dialog.</returns>
	Task<DialogResult> ShowDialogAsync(Form form);

	/// <summary>
	/// Shows a standard "Open File" prompt.
	/// </summary>
	/// <param name="options">The options to display.</param>
	/// <returns>The result of the prompt.</returns>
	IOpenFileResult ShowFileOpen(IOpenFileOptions options);

	/// <summary>
	/// Shows a standard "Save File" prompt.
	/// </summary>
	/// <param name="options">The options to display.</param>
	/// <returns>The result of the prompt.</returns>
	ISaveFileResult ShowFileSave(ISaveFileOptions options);

	/// <summary>
	/// Shows a message box.
	/// </summary>
	DialogResult ShowMessageBox(string message, string caption, MessageBoxButtons buttons);

	/// <summary>
	/// Shows a message box.
	/// </summary>
	DialogResult ShowMessageBox(string message, string caption, MessageBoxButtons buttons, MessageBoxIcon icon);

	/// <summary>
	/// Shows a message box.
	/// </summary>
	DialogResult ShowMessageBox(string message, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton);

	/// <summary>
	/// Shows a message box owned by a window.
	/// </summary>
	DialogResult ShowMessageBox(IWin32Window owner, string message, string caption, MessageBoxButtons buttons);

	/// <summary>
	/// Shows a message box owned by a window.
	/// </summary>
	DialogResult ShowMessageBox(IWin32Window owner, string message, string caption, MessageBoxButtons buttons, MessageBoxIcon icon);

	/// <summary>
	/// Shows a message box owned by a window.
	/// </summary>
	DialogResult ShowMessageBox(IWin32Window owner, string message, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton);
}
