namespace QuaneniaSoftware.UI.WinForms.Services.Implementation;

using System.Windows.Forms;

/// <summary>
/// Represents a provider that can obtain the window that shell dialogs should be associated with.
/// </summary>
/// <remarks><para>Users of <see cref="UserPromptService"/> can declare a component that exposes <see cref="IUserPromptOwnerProvider"/> to provide such a window.</para></remarks>
public abstract class UserPromptOwnerProvider : IUserPromptOwnerProvider
{
	/// <summary>
	/// Represents a value indicating the default priority.
	/// </summary>
	public const int DefaultPriority = 0;

	/// <summary>
	/// Represents a value indicating the highest priority.
	/// </summary>
	public const int HighestPriority = int.MinValue;

	/// <summary>
	/// Represents a value indicating the lowest priority.
	/// </summary>
	public const int LowestPriority = int.MaxValue;

	/// <summary>
	/// Attempts to get the window that will own dialogs as an <see cref="IWin32Window"/> object.
	/// </summary>
	/// <returns>If the dialog owner window is available, the dialog owner window; otherwise, <see langword="null"/> indicating that the dialog should have no owner window.</returns>
	public abstract IWin32Window? GetDialogOwnerWindow();

	/// <summary>
	/// Gets the priority of this provider where a lower value indicates a higher priority.
	/// </summary>
	/// <value>The priority.</value>
	public virtual int Priority
		=> UserPromptOwnerProvider.DefaultPriority;
}
