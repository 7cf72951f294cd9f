namespace QuaneniaSoftware.UI.WinForms.Services;

/// <summary>
/// Provides the options of a prompt that asks the user to select a file.
/// </summary>
public interface ISelectFileOptions
{
	/// <summary>
	/// Gets or sets whether the default extension is added to a file name that has none.
	/// </summary>
	bool AddExtension { get; set; }

	/// <summary>
	/// Gets or sets whether the prompt checks that the selected file exists.
	/// </summary>
	bool CheckFileExists { get; set; }

	/// <summary>
	/// Gets or sets whether the prompt checks that the selected path exists.
	/// </summary>
	bool CheckPathExists { get; set; }

	/// <summary>
	/// Gets or sets the default file name extension.
	/// </summary>
	string? DefaultExt { get; set; }

	/// <summary>
	/// Gets or sets the selected file name.
	/// </summary>
	string? FileName { get; set; }

	/// <summary>
	/// Gets or sets the file name filter, such as "Text Files (*.txt)|*.txt".
	/// </summary>
	string Filter { get; set; }

	/// <summary>
	/// Gets or sets the one-based index of the selected filter.
	/// </summary>
	int FilterIndex { get; set; }

	/// <summary>
	/// Gets or sets the initial directory.
	/// </summary>
	string? InitialDirectory { get; set; }

	/// <summary>
	/// Gets or sets whether the prompt restores the current directory before it closes.
	/// </summary>
	bool RestoreDirectory { get; set; }

	/// <summary>
	/// Gets or sets the title of the prompt.
	/// </summary>
	string? Title { get; set; }
}
