using System;
using System.Windows.Forms;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Highlighting;

namespace QuaneniaSoftware.Internal
{
  /// <summary>
  /// Contains utility methods related to the syntax editor.
  /// </summary>
  internal static class SyntaxEditorUtility
  {
    /// <summary>
    /// Returns the highlighting style for the given classification type.
    /// </summary>
    /// <param name="styles">The <see cref="IHighlightingStyleRegistry" />.</param>
    /// <param name="sender">The sender of this operation whose highlighting style registry will be preferred.</param>
    /// <param name="classificationType">The <see cref="IClassificationType" /> whose highlighting style should be retrieved.</param>
    /// <returns>The registered <see cref="IHighlightingStyle" />, or <c>null</c> if no mapping to a style exists.</returns>
    public static IHighlightingStyle? GetHighlightingStyle(this IHighlightingStyleRegistry styles, object sender, IClassificationType? classificationType)
    {
      if (styles == null)
        throw new ArgumentNullException(nameof (styles));
      // The sender's own registry is tried first; the given registry is used only when the sender
      // has none or it yields no style.
      IHighlightingStyleRegistryProvider? registryProvider = sender as IHighlightingStyleRegistryProvider;
      IHighlightingStyle highlightingStyle = (IHighlightingStyle) null!;
      if (registryProvider != null)
      {
        IHighlightingStyleRegistry highlightingStyleRegistry = registryProvider.HighlightingStyleRegistry;
        if (highlightingStyleRegistry != null)
          highlightingStyle = highlightingStyleRegistry[classificationType!];
      }
      // A null result from the sender's registry falls through to the given registry, so null is
      // returned only when both have no mapping.
      if (highlightingStyle == null)
        highlightingStyle = styles[classificationType!];
      return highlightingStyle;
    }
  }
}
