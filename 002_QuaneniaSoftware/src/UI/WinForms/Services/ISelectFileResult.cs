using System.Windows.Forms;

namespace QuaneniaSoftware.UI.WinForms.Services;

/// <summary>
/// Provides the result of a prompt that asked the user to select a file.
/// </summary>
/// <typeparam name="TOptions">The type of options the prompt supports.</typeparam>
public interface ISelectFileResult<TOptions>
	where TOptions : ISelectFileOptions
{
	/// <summary>
	/// Gets the result that the prompt returned.
	/// </summary>
	DialogResult DialogResult { get; }

	/// <summary>
	/// Gets the options for the prompt, which hold the selected file names.
	/// </summary>
	TOptions Options { get; }
}
