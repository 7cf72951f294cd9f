namespace QuaneniaSoftware.UI.WinForms.Controls;

/// <summary>
/// Provides a factory that creates the renderer for the current color scheme.
/// </summary>
public interface IUIRendererFactory
{
	/// <summary>
	/// Creates the renderer that matches <see cref="UIRendererManager.ColorScheme"/>.
	/// </summary>
	/// <returns>The <see cref="IUIRenderer"/>.</returns>
	IUIRenderer CreateRenderer();
}
