/*
 * Reasons passed to IBarControl's three close methods: an application focus change or click, a
 * Close call, or a link click.
 */
namespace QuaneniaSoftware.UI.WinForms.Controls.Bars {
public enum BarPopupCloseReason {
ApplicationFocusChange,
ApplicationClicked,
CloseCalled,
LinkClicked,
}
}
