using QuaneniaSoftware.Internal;
using QuaneniaSoftware.Products.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Highlighting.Implementation;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Highlighting {
	/// <summary>
	/// Represents a singleton <see cref="IHighlightingStyleRegistry"/> that uses the out-of-the-box supported elements.
	/// </summary>
	[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
	public sealed class AmbientHighlightingStyleRegistry : HighlightingStyleRegistry {
		/// <summary>
		/// Backing field for Instance. It stays null until the first read and is then reused, so
		/// there is one shared registry.
		/// </summary>
		private static IHighlightingStyleRegistry instanceReadOnly = null;
		internal static AmbientHighlightingStyleRegistry instance = null;

		/// <summary>
		/// Initializes a new instance of the <see cref="AmbientHighlightingStyleRegistry"/> class.
		/// </summary>
		private AmbientHighlightingStyleRegistry() {
			base.Description = SR.GetString(SRName.UIAmbientHighlightingStyleRegistryDescription);
		}

		/// <summary>
		/// Gets the singleton instance.
		/// </summary>
		/// <value>An <see cref="IHighlightingStyleRegistry"/>.</value>
		public static IHighlightingStyleRegistry Instance {
			get {
				// The registry is registered with the theme manager only when it is created, so
				// later reads do not register it again.
				if (instanceReadOnly == null) {
					instanceReadOnly = new AmbientHighlightingStyleRegistry();

					// Manage automatic theme changes
					SyntaxEditorThemeManager.Manage(instanceReadOnly);
				}

				return instanceReadOnly;
			}
		}

		/// <summary>
		/// Returns whether the internal instance has not been set.
		/// </summary>
		/// <returns><c>true</c> if the internal instance is not set; otherwise, <c>false</c>.</returns>
		internal static bool IsInstanceNull() {
			// This checks instance, not instanceReadOnly, so reading Instance does not by itself
			// change the result.
			return instance == null;
		}

		/// <summary>
		/// Returns the internal instance.
		/// </summary>
		/// <returns>The internal instance, which may be <see langword="null"/>.</returns>
		internal static AmbientHighlightingStyleRegistry GetInstance() {
			return instance;
		}
	}
}
