namespace QuaneniaSoftware.UI.WinForms.Services;

/// <summary>
/// Provides a builder of a prompt that asks the user to open a file, which shows the prompt without blocking.
/// </summary>
public interface IDesignerSafeOpenFilePromptBuilder : IDesignerSafeSelectFilePromptBuilder<IOpenFileOptions, IOpenFileResult>
{
}
