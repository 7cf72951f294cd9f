namespace QuaneniaSoftware.UI.WinForms.Services.Implementation;

using System;
using System.Windows.Forms;

/// <summary>
/// Represents a result using <see cref="ISelectFileResult{TOptions}"/> from a select file prompt.
/// </summary>
/// <typeparam name="TOptions">The type of options the prompt supports.</typeparam>
internal abstract class SelectFileResult<TOptions>
	where TOptions : ISelectFileOptions
{
	private readonly DialogResult dialogResult;
	private readonly TOptions options;

	/// <summary>
	/// Initializes a new instance of the <see cref="SelectFileResult{TOptions}"/> class.
	/// </summary>
	/// <param name="dialogResult">The result that the prompt returned.</param>
	/// <param name="options">The options for the prompt.</param>
	internal SelectFileResult(DialogResult dialogResult, TOptions options)
	{
		// Null is rejected because every result must expose the options that carry the chosen file
		// names.
		if (options == null)
			throw new ArgumentNullException(nameof(options));

		// The result keeps the same options object the prompt used, so later changes to the
		// builder's options show through this result as well.
		this.dialogResult = dialogResult;
		// Only a reference is kept; FileName and FileNames are read from the options at the time
		// the caller asks.
		this.options = options;
	}

	/// <summary>
	/// Gets the result that the prompt returned.
	/// </summary>
	public DialogResult DialogResult
		=> this.dialogResult;

	/// <summary>
	/// Gets the options for the prompt.
	/// </summary>
	public TOptions Options
		=> this.options;
}
