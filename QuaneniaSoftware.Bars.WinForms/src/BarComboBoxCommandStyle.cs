/*
 * Two combo box command styles; Normal, value 0, is the default.
 */
namespace QuaneniaSoftware.UI.WinForms.Controls.Bars {
public enum BarComboBoxCommandStyle {
Normal,
DropDownList,
}
}
