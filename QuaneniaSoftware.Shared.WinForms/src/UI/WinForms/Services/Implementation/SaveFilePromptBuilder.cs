namespace QuaneniaSoftware.UI.WinForms.Services.Implementation;

using System;
using System.Threading.Tasks;

/// <summary>
/// Represents a user prompt builder than can be used to prompt the user to save a file.
/// </summary>
internal class SaveFilePromptBuilder : SelectFilePromptBuilder<ISaveFileOptions, ISaveFileResult>, ISaveFilePromptBuilder, IDesignerSafeSaveFilePromptBuilder
{
	/// <summary>
	/// Initializes a new instance of the <see cref="SaveFilePromptBuilder"/> class.
	/// </summary>
	/// <param name="userPromptService">The service that is used to show prompts.</param>
	/// <exception cref="ArgumentNullException"><paramref name="userPromptService"/> is <see langword="null"/>.</exception>
	internal SaveFilePromptBuilder(IUserPromptService userPromptService)
		: base(userPromptService)
	{ }

	/// <summary>
	/// Creates the options.
	/// </summary>
	protected override ISaveFileOptions CreateOptions()
		=> SelectFileOptions.CreateSave();

	/// <summary>
	/// Attempts to show a user prompt using the specified options.
	/// </summary>
	/// <returns>The result of the prompt.</returns>
	protected override ISaveFileResult ShowCore()
		=> this.UserPromptService.ShowFileSave(this.Options);

	/// <summary>
	/// Attempts to show a user prompt asynchronously using the specified options.
	/// </summary>
	/// <returns>The promise of the result of the prompt.</returns>
	protected override Task<ISaveFileResult> ShowAsyncCore()
		=> ((IDesignerSafeUserPromptService)this.UserPromptService).ShowFileSaveAsync(this.Options);

	/// <summary>
	/// Attempts to show a user prompt asynchronously using the specified options.
	/// </summary>
	/// <param name="resultHandler">A callback method that is invoked to obtain the result of the prompt.</param>
	protected override void ShowAsyncCore(Action<ISaveFileResult?> resultHandler)
		=> ((IDesignerSafeUserPromptService)this.UserPromptService).ShowFileSaveAsync(this.Options, resultHandler);
}
