/*
 * Arrow styles held by IBarRenderer.PopupButtonLinkArrowStyle; ImageAndText is value 0 and so the
 * default.
 */
namespace QuaneniaSoftware.UI.WinForms.Controls.Bars {
public enum BarPopupButtonLinkArrowStyle {
ImageAndText,
TextOnly,
ImageOnly,
None,
}
}
