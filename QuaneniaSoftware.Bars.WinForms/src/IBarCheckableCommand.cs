/*
 * Check state for a command: whether it can be checked, its checked flag, a check group name and a
 * read-only full name.
 */
namespace QuaneniaSoftware.UI.WinForms.Controls.Bars {
public interface IBarCheckableCommand {
#region Properties
bool Checkable { get; set; }
bool Checked { get; set; }
string CheckGroupName { get; set; }
string FullName { get; }
#endregion 
}
}
