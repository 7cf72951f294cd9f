namespace QuaneniaSoftware.UI.WinForms.Services.Implementation;

using System;
using System.Threading.Tasks;

/// <summary>
/// Provides a base class for a user prompt builder than can be used to prompt the user to select a file.
/// </summary>
/// <typeparam name="TOptions">The type of options the prompt supports.</typeparam>
/// <typeparam name="TResult">The type of result the prompt returns.</typeparam>
internal abstract class SelectFilePromptBuilder<TOptions, TResult> : ISelectFilePromptBuilder<TOptions, TResult>, IDesignerSafeSelectFilePromptBuilder<TOptions, TResult>
	where TOptions : ISelectFileOptions
	where TResult : ISelectFileResult<TOptions>
{
	/// <summary>
	/// One options object lives for the builder's lifetime; every Show call reuses it, so settings
	/// and earlier results carry over between prompts.
	/// </summary>
	private readonly TOptions options;
	private readonly IUserPromptService userPromptService;

	/// <summary>
	/// Initializes a new instance of the <see cref="SelectFilePromptBuilder{TOptions, TResult}"/> class.
	/// </summary>
	/// <param name="userPromptService">The service that is used to show prompts.</param>
	/// <exception cref="ArgumentNullException"><paramref name="userPromptService"/> is <see langword="null"/>.</exception>
	internal SelectFilePromptBuilder(IUserPromptService userPromptService)
	{
		// The service is stored before CreateOptions runs, so an override may already read
		// UserPromptService; any other derived field is still unset at this point.
		this.userPromptService = userPromptService ?? throw new ArgumentNullException(nameof(userPromptService));
		// This is a virtual call from a constructor: a derived constructor body has not run yet,
		// so CreateOptions must rely only on static factories or base state.
		this.options = this.CreateOptions();
	}

	/// <summary>
	/// Creates the options.
	/// </summary>
	protected abstract TOptions CreateOptions();

	/// <summary>
	/// Gets the options used by the prompt.
	/// </summary>
	public TOptions Options
		=> this.options;

	/// <summary>
	/// Gets the service that is used to show prompts.
	/// </summary>
	protected IUserPromptService UserPromptService
		=> this.userPromptService;

	/// <summary>
	/// Attempts to show a user prompt using the specified options.
	/// </summary>
	/// <returns>The result of the prompt.</returns>
	protected abstract TResult ShowCore();

	/// <summary>
	/// Attempts to show a user prompt as part of a modern modal flow without blocking the UI by returning a task.
	/// </summary>
	/// <returns>The task that represents the result of the prompt.</returns>
	protected abstract Task<TResult?> ShowAsyncCore();

	/// <summary>
	/// Attempts to show a user prompt using resilient asynchronous notification to avoid dependencies on Designer-loader lifetime.
	/// </summary>
	/// <param name="resultHandler">A callback method that is invoked to obtain the result of the prompt.</param>
	protected abstract void ShowAsyncCore(Action<TResult?> resultHandler);

	/// <summary>
	/// Attempts to show a user prompt using the specified options.
	/// </summary>
	/// <returns>The result of the prompt.</returns>
	public TResult Show()
		=> this.ShowCore();

	/// <summary>
	/// Attempts to show a user prompt as part of a modern modal flow without blocking the UI by returning a task.
	/// </summary>
	/// <returns>The task that represents the result of the prompt.</returns>
	public Task<TResult?> ShowAsync()
		=> this.ShowAsyncCore();

	/// <summary>
	/// Attempts to show a user prompt using resilient asynchronous notification to avoid dependencies on Designer-loader lifetime.
	/// </summary>
	/// <param name="resultHandler">A callback method that is invoked to obtain the result of the prompt.</param>
	public void ShowAsync(Action<TResult?> resultHandler)
		=> this.ShowAsyncCore(resultHandler);
}
