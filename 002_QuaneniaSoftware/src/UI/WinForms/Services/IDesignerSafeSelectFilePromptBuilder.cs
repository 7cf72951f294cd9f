using System;
using System.Threading.Tasks;

namespace QuaneniaSoftware.UI.WinForms.Services;

/// <summary>
/// Provides a builder of a prompt that asks the user to select a file, which shows the prompt without blocking.
/// </summary>
/// <typeparam name="TOptions">The type of options the prompt supports.</typeparam>
/// <typeparam name="TResult">The type of result the prompt returns.</typeparam>
public interface IDesignerSafeSelectFilePromptBuilder<TOptions, TResult>
	where TOptions : ISelectFileOptions
	where TResult : ISelectFileResult<TOptions>
{
	/// <summary>
	/// Gets the options used by the prompt.
	/// </summary>
	TOptions Options { get; }

	/// <summary>
	/// Attempts to show a user prompt as part of a modern modal flow without blocking the UI by returning a task.
	/// </summary>
	/// <returns>The task that represents the result of the prompt.</returns>
	Task<TResult?> ShowAsync();

	/// <summary>
	/// Attempts to show a user prompt using resilient asynchronous notification to avoid dependencies on Designer-loader lifetime.
	/// </summary>
	/// <param name="resultHandler">A callback method that is invoked to obtain the result of the prompt.</param>
	void ShowAsync(Action<TResult?> resultHandler);
}
