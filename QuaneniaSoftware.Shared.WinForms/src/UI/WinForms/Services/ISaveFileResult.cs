namespace QuaneniaSoftware.UI.WinForms.Services;

/// <summary>
/// Provides the result of a prompt that asked the user where to save a file.
/// </summary>
public interface ISaveFileResult : ISelectFileResult<ISaveFileOptions>
{
}
