/*
 * Contract for drawing and measuring bar parts. Each Draw method paints one kind of link, toolbar,
 * dock area or menu part into the given bounds, using the graphics in the PaintEventArgs. The two
 * Measure methods size a link or a floating toolbar's title bar. The properties hold paddings,
 * extents, margins and the popup arrow style, and all of them are settable. Combo box and text box
 * links also get Arrange calls for their child controls.
 */
namespace QuaneniaSoftware.UI.WinForms.Controls.Bars {
/// <summary>
/// Attaches a type converter to values of this interface type, so tools that go through
/// TypeDescriptor, such as a property grid, convert them with the named converter.
/// </summary>
[System.ComponentModel.TypeConverter(typeof(QuaneniaSoftware.UI.WinForms.GenericExpandableNullableObjectConverter))]
public interface IBarRenderer : IUIRenderer {
#region Methods
/// <summary>
/// The interface has only two Arrange calls, for the two link kinds with a child control: combo box
/// and text box. They get the same paint arguments and bounds as a Draw call.
/// </summary>
void ArrangeComboBoxChildControl(System.Windows.Forms.PaintEventArgs e, System.Drawing.Rectangle bounds, BarComboBoxLink link);
void ArrangeTextBoxChildControl(System.Windows.Forms.PaintEventArgs e, System.Drawing.Rectangle bounds, BarTextBoxLink link);
void DrawButtonLink(System.Windows.Forms.PaintEventArgs e, System.Drawing.Rectangle bounds, BarButtonLink link);
void DrawComboBoxLink(System.Windows.Forms.PaintEventArgs e, System.Drawing.Rectangle bounds, BarComboBoxLink link);
/// <summary>
/// Unlike the other Draw methods, this one gets DrawItemEventArgs and a single list item, as
/// owner-drawn combo box entries use.
/// </summary>
void DrawComboBoxLinkItem(System.Windows.Forms.DrawItemEventArgs e, BarComboBoxLink link, object item);
/// <summary>
/// No other member takes a scale factor; this one also takes a draw state and a flag for drawing
/// the command's name.
/// </summary>
void DrawCommandInCustomizeList(System.Windows.Forms.PaintEventArgs e, System.Drawing.Rectangle bounds, BarManager barManager, BarCommand command, UIElementDrawState drawState, bool useCommandName, System.Drawing.SizeF scaleFactor);
/// <summary>
/// The link counterpart takes a showShortcut flag in place of a scale factor.
/// </summary>
void DrawCommandLinkInCustomizeList(System.Windows.Forms.PaintEventArgs e, System.Drawing.Rectangle bounds, BarManager barManager, BarCommandLink commandLink, UIElementDrawState drawState, bool showShortcut);
void DrawCommandLinkSelectionBorder(System.Windows.Forms.PaintEventArgs e, System.Drawing.Rectangle bounds, BarCommandLink link);
void DrawDockableToolBarBackground(System.Windows.Forms.PaintEventArgs e, System.Drawing.Rectangle bounds, DockableToolBar toolBar);
void DrawDockableToolBarFloatingContainerBackground(System.Windows.Forms.PaintEventArgs e, System.Drawing.Rectangle bounds, DockableToolBar toolBar);
void DrawDockableToolBarFloatingTitleBar(System.Windows.Forms.PaintEventArgs e, System.Drawing.Rectangle bounds, DockableToolBar toolBar);
void DrawDockableToolBarGripper(System.Windows.Forms.PaintEventArgs e, System.Drawing.Rectangle bounds, DockableToolBar toolBar);
void DrawDockableToolBarOptionsButton(System.Windows.Forms.PaintEventArgs e, System.Drawing.Rectangle bounds, DockableToolBar toolBar, BarPopupButtonLink link);
void DrawDockAreaBackground(System.Windows.Forms.PaintEventArgs e, System.Drawing.Rectangle bounds, BarDockArea dockArea);
void DrawExpanderButtonLink(System.Windows.Forms.PaintEventArgs e, System.Drawing.Rectangle bounds, BarExpanderButtonLink link);
void DrawLabelLink(System.Windows.Forms.PaintEventArgs e, System.Drawing.Rectangle bounds, BarLabelLink link);
void DrawMenuBackground(System.Windows.Forms.PaintEventArgs e, System.Drawing.Rectangle bounds, IBarControl menu);
/// <summary>
/// The gripper and the overflow button come as plain IUIElement values, not links; hasDownArrow
/// sets the overflow button's arrow.
/// </summary>
void DrawMenuGripper(System.Windows.Forms.PaintEventArgs e, System.Drawing.Rectangle bounds, IUIElement gripper);
void DrawMenuOverflowButton(System.Windows.Forms.PaintEventArgs e, System.Drawing.Rectangle bounds, IUIElement button, bool hasDownArrow);
/// <summary>
/// Both separator methods take an explicit orientation rather than reading it from the link.
/// </summary>
void DrawMenuSeparator(System.Windows.Forms.PaintEventArgs e, System.Drawing.Rectangle bounds, BarCommandLink link, System.Windows.Forms.Orientation orientation);
void DrawPopupButtonLink(System.Windows.Forms.PaintEventArgs e, System.Drawing.Rectangle bounds, BarPopupButtonLink link);
void DrawSplitButtonLink(System.Windows.Forms.PaintEventArgs e, System.Drawing.Rectangle bounds, BarSplitButtonLink link);
void DrawSystemButtonLink(System.Windows.Forms.PaintEventArgs e, System.Drawing.Rectangle bounds, BarButtonLink link);
void DrawSystemPopupButtonLink(System.Windows.Forms.PaintEventArgs e, System.Drawing.Rectangle bounds, BarPopupButtonLink link);
void DrawTextBoxLink(System.Windows.Forms.PaintEventArgs e, System.Drawing.Rectangle bounds, BarTextBoxLink link);
void DrawToolBarBackground(System.Windows.Forms.PaintEventArgs e, System.Drawing.Rectangle bounds, ToolBar toolBar);
void DrawToolBarSeparator(System.Windows.Forms.PaintEventArgs e, System.Drawing.Rectangle bounds, BarCommandLink link, System.Windows.Forms.Orientation orientation);
/// <summary>
/// Returns a link's size measured with the given Graphics; the floating title bar height has its
/// own measure method.
/// </summary>
System.Drawing.Size MeasureCommandLink(System.Drawing.Graphics g, BarCommandLink link);
int MeasureDockableToolBarFloatingTitleBarHeight(System.Drawing.Graphics g, DockableToolBar toolBar);
#endregion 

#region Properties
/// <summary>
/// Every property below has a setter, so a renderer's paddings, extents and margins can be changed
/// after it is created.
/// </summary>
QuaneniaSoftware.UI.WinForms.Drawing.Padding DockableToolBarDockedPadding { get; set; }
int DockableToolBarFloatingBorderWidth { get; set; }
QuaneniaSoftware.UI.WinForms.Drawing.Padding DockableToolBarFloatingPadding { get; set; }
QuaneniaSoftware.UI.WinForms.Drawing.Padding DockableToolBarFloatingTitleBarPadding { get; set; }
int DockableToolBarGripperExtent { get; set; }
int DockableToolBarOptionsButtonExtent { get; set; }
QuaneniaSoftware.UI.WinForms.Drawing.Padding MenuBarPadding { get; set; }
int MenuDefaultColumnWidth { get; set; }
int MenuGripperHeight { get; set; }
int MenuOverflowButtonHeight { get; set; }
int MenuSeparatorHeight { get; set; }
int MenuSplitButtonPopupExtent { get; set; }
int MenuTextMarginHorizontal { get; set; }
int MenuTextMarginVertical { get; set; }
BarPopupButtonLinkArrowStyle PopupButtonLinkArrowStyle { get; set; }
int ToolBarAscentMargin { get; set; }
int ToolBarExtentMargin { get; set; }
int ToolBarSeparatorExtent { get; set; }
int ToolBarSplitButtonPopupExtent { get; set; }
#endregion 
}
}
