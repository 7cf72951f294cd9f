/*
 * Provides an extension check that treats both popup-menu display styles of a bar control as one
 * case.
 */
using QuaneniaSoftware.UI.WinForms.Controls;
using QuaneniaSoftware.UI.WinForms.Controls.Bars;

namespace QuaneniaSoftware.UI.WinForms.Controls.Bars
{
	internal static class BarControlDisplayStyleExtensions {

		public static bool IsPopupMenu(this BarControlDisplayStyle displayStyle) {
			// Only PopupMenu and AddRemoveButtonsPopupMenu return true; every other style returns
			// false.
			return ((displayStyle == BarControlDisplayStyle.PopupMenu) || (displayStyle == BarControlDisplayStyle.AddRemoveButtonsPopupMenu));
		}
	}
}
