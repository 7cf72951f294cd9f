namespace QuaneniaSoftware.UI.WinForms.Services;

/// <summary>
/// Provides a builder of a prompt that asks the user where to save a file.
/// </summary>
public interface ISaveFilePromptBuilder : ISelectFilePromptBuilder<ISaveFileOptions, ISaveFileResult>, IDesignerSafeSaveFilePromptBuilder
{
}
