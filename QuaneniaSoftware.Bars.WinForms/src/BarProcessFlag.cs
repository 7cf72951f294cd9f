/*
 * Operations a process request can name, from layout and painting to command sync, mode, category
 * and shortcut notices, and raising click or popup events. The values are numbered from 0 without
 * the Flags attribute, so each one is a single choice, not a bit to combine.
 */
namespace QuaneniaSoftware.UI.WinForms.Controls.Bars {
public enum BarProcessFlag {
Layout,
TextChanged,
ImageChanged,
Paint,
Deselect,
RemoveCommandLinksForCommand,
UpdateCommandLinkMnemonics,
UpdateCommandLinkDesignerDefaults,
SyncCommands,
GetBarManager,
GetModes,
NotifyModeAdded,
RaiseCommandClickEvent,
RaiseCommandPopupEvent,
NotifyCategoryItemRemoved,
NotifyCategoryItemAdded,
NotifyKeyboardShortcutAdded,
NotifyKeyboardShortcutRemoved,
}
}
