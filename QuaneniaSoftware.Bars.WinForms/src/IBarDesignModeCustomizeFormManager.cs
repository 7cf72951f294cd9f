/*
 * Repeats the customize form's add, rebind and selection calls, but shows the form with or without
 * an owner Form and not as a dialog. It adds a flag for interactive BarManager mode support and is
 * disposable too.
 */
namespace QuaneniaSoftware.UI.WinForms.Controls.Bars {
public interface IBarDesignModeCustomizeFormManager : System.IDisposable {
#region Methods
void AddToolBar();
void AddToolBarCommandLink(DockableToolBar toolBar, string commandType);
void AddToolBarPopupMenuLink(DockableToolBar toolBar);
void Close();
void RebindCommandCategoryDropDownList();
void Show();
void Show(System.Windows.Forms.Form owner);
void UpdateSelectedCommandLink(BarCommandLink commandLink);
#endregion 

#region Properties
bool IsBarManagerInteractiveModeSupported { get; }
#endregion 
}
}
