/*
 * Contract for painting a status bar's background, gripper, label panels and progress bar panels
 * into the given bounds. It also supplies read-only metrics: gripper width, padding, default panel
 * font, image size and margins.
 */
namespace QuaneniaSoftware.UI.WinForms.Controls.Bars {
/// <summary>
/// Uses the same type converter as the bar renderer.
/// </summary>
[System.ComponentModel.TypeConverter(typeof(QuaneniaSoftware.UI.WinForms.GenericExpandableNullableObjectConverter))]
public interface IStatusBarRenderer : IUIRenderer {
#region Methods
void DrawStatusBarBackground(System.Windows.Forms.PaintEventArgs e, System.Drawing.Rectangle bounds, StatusBar statusBar);
void DrawStatusBarGripper(System.Windows.Forms.PaintEventArgs e, System.Drawing.Rectangle bounds, StatusBar statusBar);
void DrawStatusBarLabelPanel(System.Windows.Forms.PaintEventArgs e, System.Drawing.Rectangle bounds, StatusBarLabelPanel panel);
void DrawStatusBarProgressBarPanel(System.Windows.Forms.PaintEventArgs e, System.Drawing.Rectangle bounds, StatusBarProgressBarPanel panel);
#endregion 

#region Properties
/// <summary>
/// Unlike IBarRenderer's metrics, these are get-only, so no caller can change them through this
/// interface.
/// </summary>
int StatusBarGripperWidth { get; }
QuaneniaSoftware.UI.WinForms.Drawing.Padding StatusBarPadding { get; }
System.Drawing.Font StatusBarPanelDefaultFont { get; }
System.Drawing.Size StatusBarPanelImageDefaultSize { get; }
int StatusBarPanelImageTextMargin { get; }
int StatusBarPanelMargin { get; }
#endregion 
}
}
