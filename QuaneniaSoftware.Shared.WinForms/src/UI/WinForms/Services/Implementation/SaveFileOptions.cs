namespace QuaneniaSoftware.UI.WinForms.Services.Implementation;


/// <summary>
/// Represents common configurable options that can be applied when prompting the user to save a file.
/// </summary>
internal class SaveFileOptions : SelectFileOptions, ISaveFileOptions
{
	/// <summary>
	/// Defaults to false, so saving to a new file name asks for no confirmation.
	/// </summary>
	private bool createPrompt;
	/// <summary>
	/// Set to true by the constructor, so replacing an existing file asks by default.
	/// </summary>
	private bool overwritePrompt;

	/// <summary>
	/// Gets or sets a value indicating whether to prompt the user for permission to create a file if the user specifies a non-existent file name.
	/// </summary>
	public bool CreatePrompt
	{
		// A plain field with no validation; any combination of the two prompt flags is accepted.
		get => this.createPrompt;
		set => this.createPrompt = value;
	}

	/// <summary>
	/// Gets or sets a value indicating whether to prompt the user for permission to overwrite a file if the user specifies the name of a file that already exists.
	/// </summary>
	public bool OverwritePrompt
	{
		get => this.overwritePrompt;
		set => this.overwritePrompt = value;
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="SaveFileOptions"/> class.
	/// </summary>
	public SaveFileOptions()
		=> this.overwritePrompt = true;
}
