/*
 * Progress bar panel styles, a continuous fill or a marquee; Continuous is value 0 and so the
 * default.
 */
namespace QuaneniaSoftware.UI.WinForms.Controls.Bars {
public enum StatusBarProgressBarPanelStyle {
Continuous,
Marquee,
}
}
