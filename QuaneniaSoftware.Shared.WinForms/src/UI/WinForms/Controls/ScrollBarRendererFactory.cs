using QuaneniaSoftware.UI.WinForms.Drawing;

namespace QuaneniaSoftware.UI.WinForms.Controls {
	/// <summary>
	/// Represents a factory that returns renderers to be used by <see cref="ScrollBar"/> instances.
	/// </summary>
	internal class ScrollBarRendererFactory : IUIRendererFactory {

		private static ScrollBarRendererFactory _default;

		/// <summary>
		/// Creates the appropriate renderer based on the current environment.
		/// </summary>
		/// <returns>The appropriate renderer based on the current environment.</returns>
		IUIRenderer IUIRendererFactory.CreateRenderer() {
			// The scheme is read on every call, so each renderer follows the scheme current when
			// it is created.
			IWindowsColorScheme windowsColorScheme = UIRendererManager.ColorScheme;
			// Only the Blue, Black and Silver base schemes get the Metro renderer. Any other
			// scheme type falls through to the Windows renderer below.
			switch (windowsColorScheme.BaseColorSchemeType) {
				case WindowsColorSchemeType.Blue:
				case WindowsColorSchemeType.Black:
				case WindowsColorSchemeType.Silver:
					return new MetroScrollBarRenderer(windowsColorScheme);
			}

			// Fall back to the Windows scroll bar renderer
			return new WindowsScrollBarRenderer();
		}
	}
}
