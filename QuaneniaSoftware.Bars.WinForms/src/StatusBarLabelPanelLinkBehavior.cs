/*
 * Underline rules for label panel links: always, only on hover, or never.
 */
namespace QuaneniaSoftware.UI.WinForms.Controls.Bars {
public enum StatusBarLabelPanelLinkBehavior {
AlwaysUnderline,
HoverUnderline,
NeverUnderline,
}
}
