/*
 * Sources for an expander button's commands; Custom is value 0 and so the default.
 */
namespace QuaneniaSoftware.UI.WinForms.Controls.Bars {
public enum BarExpanderButtonCommandPopulationStyle {
Custom,
ToolBarList,
StandardMdiWindowList,
}
}
