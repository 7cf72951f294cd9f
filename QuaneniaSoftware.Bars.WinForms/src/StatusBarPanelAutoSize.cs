/*
 * Auto-size modes are numbered from 1, so the default value 0 matches no member.
 */
namespace QuaneniaSoftware.UI.WinForms.Controls.Bars {
public enum StatusBarPanelAutoSize {
None = 1,
Spring = 2,
Contents = 3,
}
}
