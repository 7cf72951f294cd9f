/*
 * Places a panel's image before or after its text; ImageBeforeText is value 0 and so the default.
 */
namespace QuaneniaSoftware.UI.WinForms.Controls.Bars {
public enum StatusBarPanelImageLayoutStyle {
ImageBeforeText,
ImageAfterText,
}
}
