namespace QuaneniaSoftware.UI.WinForms.Services.Implementation;


/// <summary>
/// Represents common configurable options that can be applied when prompting the user to open a file.
/// </summary>
internal class OpenFileOptions : SelectFileOptions, IOpenFileOptions
{
	/// <summary>
	/// The multiselect file names.
	/// </summary>
	private string[]? fileNames;

	/// <summary>
	/// Defaults to false, so an open prompt allows a single selection unless a caller opts in.
	/// </summary>
	private bool multiselect;

	/// <summary>
	/// Gets or sets an array of strings filled with the fully qualified file names that were selected, as returned from an Open Files dialog.
	/// </summary>
	public string[]? FileNames
	{
		// Holds the selected names only after a prompt fills it; stays null until then, and with a
		// single selection FileName carries the choice.
		get => this.fileNames;
		set => this.fileNames = value;
	}

	/// <summary>
	/// Gets or sets a value indicating whether the user can select multiple files.
	/// </summary>
	public bool Multiselect
	{
		get => this.multiselect;
		set => this.multiselect = value;
	}
}
