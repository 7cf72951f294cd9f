using System.Windows.Forms;

namespace QuaneniaSoftware.UI.WinForms.Services;

/// <summary>
/// Provides the window that owns the prompts shown to the user.
/// </summary>
public interface IUserPromptOwnerProvider
{
	/// <summary>
	/// Gets the priority of the provider; lower values are asked first.
	/// </summary>
	int Priority { get; }

	/// <summary>
	/// Gets the window that owns the prompts.
	/// </summary>
	/// <returns>The owner window, or <c>null</c> if the provider has none now.</returns>
	IWin32Window? GetDialogOwnerWindow();
}
