namespace QuaneniaSoftware.UI.WinForms.Services;

/// <summary>
/// Provides a builder of a prompt that asks the user to open a file.
/// </summary>
public interface IOpenFilePromptBuilder : ISelectFilePromptBuilder<IOpenFileOptions, IOpenFileResult>, IDesignerSafeOpenFilePromptBuilder
{
}
