namespace QuaneniaSoftware.UI.WinForms.Services;

/// <summary>
/// Provides the options of a prompt that asks the user to open a file.
/// </summary>
public interface IOpenFileOptions : ISelectFileOptions
{
	/// <summary>
	/// Gets or sets the selected file names.
	/// </summary>
	string[]? FileNames { get; set; }

	/// <summary>
	/// Gets or sets whether several files may be selected.
	/// </summary>
	bool Multiselect { get; set; }
}
