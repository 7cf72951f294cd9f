/*
 * Contract for a design-time customize form that adds toolbars, toolbar command links and popup
 * menu links. It rebinds its category list and updates the selected link. It can be shown
 * modelessly or as a modal dialog with an owner, and it is disposable.
 */
namespace QuaneniaSoftware.UI.WinForms.Controls.Bars {
public interface IBarDesignModeCustomizeForm : System.IDisposable {
#region Methods
void AddToolBar();
void AddToolBarCommandLink(DockableToolBar toolBar, string commandType);
void AddToolBarPopupMenuLink(DockableToolBar toolBar);
void Close();
void RebindCommandCategoryDropDownList();
void Show();
/// <summary>
/// The only modal path here; it returns the DialogResult the form closes with.
/// </summary>
System.Windows.Forms.DialogResult ShowDialog(System.Windows.Forms.IWin32Window owner);
void UpdateSelectedCommandLink(BarCommandLink commandLink);
#endregion 

#region Properties
System.Windows.Forms.Form Owner { get; set; }
bool TopMost { get; set; }
bool Visible { get; set; }
#endregion 
}
}
