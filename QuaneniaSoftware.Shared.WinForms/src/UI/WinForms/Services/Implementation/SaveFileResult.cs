namespace QuaneniaSoftware.UI.WinForms.Services.Implementation;

using System.Windows.Forms;

/// <summary>
/// Represents a result from a save file prompt.
/// </summary>
internal class SaveFileResult : SelectFileResult<ISaveFileOptions>, ISaveFileResult
{
	/// <summary>
	/// Initializes a new instance of the <see cref="SaveFileResult"/> class.
	/// </summary>
	/// <param name="dialogResult">The result that the prompt returned.</param>
	/// <param name="options">The options for the prompt.</param>
	internal SaveFileResult(DialogResult dialogResult, ISaveFileOptions options)
		: base(dialogResult, options)
	{ }
}
