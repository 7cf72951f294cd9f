namespace QuaneniaSoftware.UI.WinForms.Services;

/// <summary>
/// Provides a builder of a prompt that asks the user to select a file.
/// </summary>
/// <typeparam name="TOptions">The type of options the prompt supports.</typeparam>
/// <typeparam name="TResult">The type of result the prompt returns.</typeparam>
public interface ISelectFilePromptBuilder<TOptions, TResult> : IDesignerSafeSelectFilePromptBuilder<TOptions, TResult>
	where TOptions : ISelectFileOptions
	where TResult : ISelectFileResult<TOptions>
{
	/// <summary>
	/// Attempts to show a user prompt using the specified options.
	/// </summary>
	/// <returns>The result of the prompt.</returns>
	TResult Show();
}
