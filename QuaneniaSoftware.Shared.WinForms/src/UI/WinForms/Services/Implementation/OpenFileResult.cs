namespace QuaneniaSoftware.UI.WinForms.Services.Implementation;

using System.Windows.Forms;

/// <summary>
/// Represents a result from an open file prompt.
/// </summary>
internal class OpenFileResult : SelectFileResult<IOpenFileOptions>, IOpenFileResult
{
	/// <summary>
	/// Initializes a new instance of the <see cref="OpenFileResult"/> class.
	/// </summary>
	/// <param name="dialogResult">The result that the prompt returned.</param>
	/// <param name="options">The options for the prompt.</param>
	internal OpenFileResult(DialogResult dialogResult, IOpenFileOptions options)
		: base(dialogResult, options)
	{ }
}
