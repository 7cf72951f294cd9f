/*
 * Six merge actions; Append is value 0 and so the default value of this type.
 */
namespace QuaneniaSoftware.UI.WinForms.Controls.Bars {
public enum BarMergeAction {
Append,
Insert,
InsertAfter,
MatchOnly,
Remove,
Replace,
}
}
