namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Highlighting;

/// <summary>
/// Provides an <see cref="IHighlightingStyleRegistry"/> whose styles win over those of the registry in use.
/// </summary>
public interface IHighlightingStyleRegistryProvider {
	/// <summary>
	/// Gets the <see cref="IHighlightingStyleRegistry"/> to look styles up in first.
	/// </summary>
	/// <value>The <see cref="IHighlightingStyleRegistry"/>, or <c>null</c>.</value>
	IHighlightingStyleRegistry HighlightingStyleRegistry { get; }
}
