using System;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace QuaneniaSoftware.UI.WinForms.Services;

/// <summary>
/// Provides the prompts shown to the user that do not block, and so are safe to show from a designer.
/// </summary>
public interface IDesignerSafeUserPromptService
{
	/// <summary>
	/// Adds the specified owner provider.
	/// </summary>
	/// <param name="ownerProvider">The owner provider.</param>
	void AddOwnerProvider(IUserPromptOwnerProvider ownerProvider);

	/// <summary>
	/// Removes the specified owner provider.
	/// </summary>
	/// <param name="ownerProvider">The owner provider.</param>
	void RemoveOwnerProvider(IUserPromptOwnerProvider ownerProvider);

	/// <summary>
	/// Builds a standard "Open File" prompt.
	/// </summary>
	/// <returns>The builder of the prompt.</returns>
	IDesignerSafeOpenFilePromptBuilder BuildOpenFilePrompt();

	/// <summary>
	/// Builds a standard "Save File" prompt.
	/// </summary>
	/// <returns>The builder of the prompt.</returns>
	IDesignerSafeSaveFilePromptBuilder BuildSaveFilePrompt();

	/// <summary>
	/// Shows an error message.
	/// </summary>
	/// <param name="message">The message.</param>
	void ShowError(string message);

	/// <summary>
	/// Shows the message of an exception as an error.
	/// </summary>
	/// <param name="ex">The exception.</param>
	void ShowError(Exception ex);

	/// <summary>
	/// Shows an error message about an exception.
	/// </summary>
	/// <param name="ex">The exception.</param>
	/// <param name="message">The message, or <c>null</c> to show the message of the exception.</param>
	void ShowError(Exception ex, string message);

	/// <summary>
	/// Shows a standard "Open File" prompt asynchronously.
	/// </summary>
	/// <param name="options">The options to display.</param>
	/// <returns>The task that represents the result of the prompt.</returns>
	Task<IOpenFileResult> ShowFileOpenAsync(IOpenFileOptions options);

	/// <summary>
	/// Shows a standard "Open File" prompt asynchronously.
	/// </summary>
	/// <param name="options">The options to display.</param>
	/// <param name="handler">The action to perform when the result is available.</param>
	void ShowFileOpenAsync(IOpenFileOptions options, Action<IOpenFileResult> handler);

	/// <summary>
	/// Shows a standard "Save File" prompt asynchronously.
	/// </summary>
	/// <param name="options">The options to display.</param>
	/// <returns>The task that represents the result of the prompt.</returns>
	Task<ISaveFileResult> ShowFileSaveAsync(ISaveFileOptions options);

	/// <summary>
	/// Shows a standard "Save File" prompt asynchronously.
	/// </summary>
	/// <param name="options">The options to display.</param>
	/// <param name="handler">The action to perform when the result is available.</param>
	void ShowFileSaveAsync(ISaveFileOptions options, Action<ISaveFileResult> handler);

	/// <summary>
	/// Shows a message.
	/// </summary>
	/// <param name="message">The message.</param>
	void ShowMessage(string message);

	/// <summary>
	/// Shows a message with a caption.
	/// </summary>
	/// <param name="message">The message.</param>
	/// <param name="caption">The caption.</param>
	void ShowMessage(string message, string caption);

	/// <summary>
	/// Shows a message box asynchronously.
	/// </summary>
	void ShowMessageBoxAsync(string message, string caption, MessageBoxButtons buttons, Action<DialogResult> handler);

	/// <summary>
	/// Shows a message box asynchronously.
	/// </summary>
	void ShowMessageBoxAsync(string message, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, Action<DialogResult> handler);

	/// <summary>
	/// Shows a message box asynchronously.
	/// </summary>
	void ShowMessageBoxAsync(string message, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton, Action<DialogResult> handler);

	/// <summary>
	/// Shows a message box asynchronously.
	/// </summary>
	Task<DialogResult> ShowMessageBoxAsync(string message, string caption, MessageBoxButtons buttons);

	/// <summary>
	/// Shows a message box asynchronously.
	/// </summary>
	Task<DialogResult> ShowMessageBoxAsync(string message, string caption, MessageBoxButtons buttons, MessageBoxIcon icon);

	/// <summary>
	/// Shows a message box asynchronously.
	/// </summary>
	Task<DialogResult> ShowMessageBoxAsync(string message, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton);

	/// <summary>
	/// Shows a warning message.
	/// </summary>
	/// <param name="message">The message.</param>
	void ShowWarning(string message);

	/// <summary>
	/// Shows a warning message with a caption.
	/// </summary>
	/// <param name="message">The message.</param>
	/// <param name="caption">The caption.</param>
	void ShowWarning(string message, string caption);
}
