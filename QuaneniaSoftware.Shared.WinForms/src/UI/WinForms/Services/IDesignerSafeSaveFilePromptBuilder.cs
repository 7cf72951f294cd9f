namespace QuaneniaSoftware.UI.WinForms.Services;

/// <summary>
/// Provides a builder of a prompt that asks the user where to save a file, which shows the prompt without blocking.
/// </summary>
public interface IDesignerSafeSaveFilePromptBuilder : IDesignerSafeSelectFilePromptBuilder<ISaveFileOptions, ISaveFileResult>
{
}
