namespace QuaneniaSoftware.UI.WinForms.Services;

/// <summary>
/// Provides the options of a prompt that asks the user where to save a file.
/// </summary>
public interface ISaveFileOptions : ISelectFileOptions
{
	/// <summary>
	/// Gets or sets whether the prompt asks before it creates a file that does not exist.
	/// </summary>
	bool CreatePrompt { get; set; }

	/// <summary>
	/// Gets or sets whether the prompt asks before it overwrites a file that exists.
	/// </summary>
	bool OverwritePrompt { get; set; }
}
