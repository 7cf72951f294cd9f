namespace QuaneniaSoftware.UI.WinForms.Controls.Docking;

using QuaneniaSoftware.UI.WinForms.Drawing;
using System.Drawing;

/// <summary>The colors that the Metro dock renderer shares with the Metro tab strip renderers.</summary>
partial class MetroDockRenderer {
	/// <summary>Returns the background color used by the <see cref="DockContainer"/> and <see cref="AutoHideTabStripPanel"/> given an <see cref="IWindowsColorScheme"/>.</summary>
	internal static Color CalculatedDockContainerBackColor(IWindowsColorScheme colorScheme)
		=> colorScheme.GetKnownColor(KnownColor.AppWorkspace);

	/// <summary>Returns the border color used by the <see cref="DockContainer"/> and <see cref="AutoHideTabStripPanel"/> given an <see cref="IWindowsColorScheme"/>.</summary>
	internal static Color CalculatedDockContainerBorderColor(IWindowsColorScheme colorScheme) {
		// The result is a blend of ControlDark and Window, using a weight of 0.35.
		return UIColor.FromMix(colorScheme.GetKnownColor(KnownColor.ControlDark), colorScheme.GetKnownColor(KnownColor.Window), 0.35f).ToColor();
	}
}
