namespace QuaneniaSoftware.UI.WinForms.Services.Implementation;

using System;
using System.Threading.Tasks;

/// <summary>
/// Represents a user prompt builder than can be used to prompt the user to open a file.
/// </summary>
internal class OpenFilePromptBuilder : SelectFilePromptBuilder<IOpenFileOptions, IOpenFileResult>, IOpenFilePromptBuilder, IDesignerSafeOpenFilePromptBuilder
{
	/// <summary>
	/// Initializes a new instance of the <see cref="OpenFilePromptBuilder"/> class.
	/// </summary>
	/// <param name="userPromptService">The service that is used to show prompts.</param>
	/// <exception cref="ArgumentNullException"><paramref name="userPromptService"/> is <see langword="null"/>.</exception>
	internal OpenFilePromptBuilder(IUserPromptService userPromptService)
		: base(userPromptService)
	{ }

	/// <summary>
	/// Creates the options.
	/// </summary>
	protected override IOpenFileOptions CreateOptions()
		=> SelectFileOptions.CreateOpen();

	/// <summary>
	/// Attempts to show a user prompt using the specified options.
	/// </summary>
	/// <returns>The result of the prompt.</returns>
	protected override IOpenFileResult ShowCore()
		=> this.UserPromptService.ShowFileOpen(this.Options);

	/// <summary>
	/// Attempts to show a user prompt asynchronously using the specified options.
	/// </summary>
	/// <returns>The promise of the result of the prompt.</returns>
	protected override Task<IOpenFileResult> ShowAsyncCore()
		=> ((IDesignerSafeUserPromptService)this.UserPromptService).ShowFileOpenAsync(this.Options);

	/// <summary>
	/// Attempts to show a user prompt asynchronously using the specified options.
	/// </summary>
	/// <param name="resultHandler">A callback method that is invoked to obtain the result of the prompt.</param>
	protected override void ShowAsyncCore(Action<IOpenFileResult?> resultHandler)
		=> ((IDesignerSafeUserPromptService)this.UserPromptService).ShowFileOpenAsync(this.Options, resultHandler);
}
