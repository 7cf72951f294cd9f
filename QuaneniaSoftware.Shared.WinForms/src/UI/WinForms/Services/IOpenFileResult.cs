namespace QuaneniaSoftware.UI.WinForms.Services;

/// <summary>
/// Provides the result of a prompt that asked the user to open a file.
/// </summary>
public interface IOpenFileResult : ISelectFileResult<IOpenFileOptions>
{
}
