using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using QuaneniaSoftware.UI.WinForms;
using QuaneniaSoftware.UI.WinForms.Controls.Primitives;
using QuaneniaSoftware.UI.WinForms.Drawing;

namespace QuaneniaSoftware.UI.WinForms.Controls.Bars;

/// <summary>
/// Represents a control that hosts the <see cref="T:QuaneniaSoftware.UI.WinForms.Controls.Bars.DockableToolBar" /> controls docked to it.
/// </summary>
[ToolboxItem(false)]
[Designer("QuaneniaSoftware.Products.Bars.Design.Designers.BarDockAreaDesigner, QuaneniaSoftware.Bars.WinForms.Design, Version=25.1.0.0, Culture=neutral, PublicKeyToken=c27e062d3c1a4763")]
public class BarDockArea : UIControl, IWeakEventListener
{
    private BarManager BarManager_;

    private BarCommandLink MouseDownCommandLink_;

    private bool IsRendererResolved_;

    private Size LayoutLastSize_;

    private ToolTip ToolTip_;

    private BarCommandLink ToolTipCommandLink_;

    /// <summary>
    /// Gets or sets the BarManager that is managing the dock area.
    /// </summary>
    /// <returns>The current value.</returns>
    [Description("The BarManager that is managing the dock area.")]
    [Category("Behavior")]
    [DefaultValue(null)]
    public BarManager BarManager
    {
        get
        {
            return BarManager_;
        }
        set
        {
            BarManager_ = value;
        }
    }

    /// <summary>
    /// Gets the direction in which the dock area will arrange the rows.  This property is determined by the value of <see cref="P:System.Windows.Forms.Control.Dock" /> and is not intended to be set.
    /// </summary>
    /// <returns>The current value.</returns>
    /// <value>
    /// <see cref="F:System.Windows.Forms.Orientation.Horizontal" /> if this control is docked to the top or bottom of a container; otherwise <see cref="F:System.Windows.Forms.Orientation.Vertical" />.
    /// <para>The default is <see cref="F:System.Windows.Forms.DockStyle.Top" />.</para></value>
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public Orientation Orientation
    {
        get
        {
            DockStyle dock = Dock;
            if (dock == DockStyle.Left || dock == DockStyle.Right)
            {
                return Orientation.Vertical;
            }
            return Orientation.Horizontal;
        }
    }

    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public IBarRenderer RendererResolved
    {
        // With a manager attached, its renderer is used. Otherwise this control takes a usage
        // reference on the shared bar renderer the first time it is needed, and Dispose gives that
        // reference back.
        get
        {
            if (BarManager_ != null)
            {
                return BarManager_.RendererResolved;
            }
            lock (this)
            {
                if (!IsRendererResolved_)
                {
                    UpdateRendererProperties(resolve: true);
                }
                return (IBarRenderer)(object)UIRendererManager.GetRendererData(typeof(IBarRenderer)).Renderer;
            }
        }
    }

    /// <summary>
    /// Gets the collection of <see cref="T:QuaneniaSoftware.UI.WinForms.Controls.Bars.DockableToolBarRow" /> controls docked to the dock area.
    /// </summary>
    /// <returns>The current value.</returns>
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public DockableToolBarRowCollection Rows => (DockableToolBarRowCollection)(object)((ILogicalTreeNode)this).Children;

    /// <summary>
    /// Gets or sets the index of the control in the tab order of its container.
    /// </summary>
    /// <returns>The current value.</returns>
    [Browsable(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public int TabIndex
    {
        get
        {
            return base.TabIndex;
        }
        set
        {
            base.TabIndex = value;
        }
    }

    /// <summary>
    /// Gets or sets a value indicating whether the user can give the focus to this control using the TAB key.
    /// </summary>
    /// <returns>
    /// <see langword="true" /> if the control stops on tab stops; otherwise, <see langword="false" />.
    /// </returns>
    [Browsable(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public bool TabStop
    {
        get
        {
            return base.TabStop;
        }
        set
        {
            base.TabStop = value;
        }
    }

    static BarDockArea()
    {
        FallbackParentControlDesignerProvider.Register(typeof(BarDockArea));
    }

    public BarDockArea()
    {
        // The control is made selectable but kept out of the tab order.
        SetStyle(ControlStyles.Selectable, true);
        UpdateStyles();
        TabStop = false;
        ToolTip_ = new ToolTip();
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            if (ToolTip_ != null)
            {
                ToolTip_.Dispose();
                ToolTip_ = null;
            }
            ToolTipCommandLink_ = null;
        }
        base.Dispose(disposing);
        // The renderer reference is released after base disposal, and only when disposing.
        if (disposing)
        {
            UpdateRendererProperties(resolve: false);
        }
    }

    /// <summary>
    /// Receives a weak event.
    /// </summary>
    /// <param name="managerType">The type of the <see cref="T:QuaneniaSoftware.UI.WinForms.IWeakEventManager" /> that is sending the weak event.</param>
    /// <param name="sender">The object that originated the event.</param>
    /// <param name="e">An <see cref="T:System.EventArgs" /> that contains event data.</param>
    /// <returns><see langword="true" /> if the listener handled the event; otherwise, <see langword="false" />.</returns>
    bool IWeakEventListener.ReceiveWeakEvent(Type managerType, object? sender, EventArgs? e)
    {
        // Only renderer property changes are handled; they cause a visual invalidation. Events
        // from any other manager return false, meaning not handled.
        if (managerType != typeof(UIRendererManager.RendererData))
        {
            return false;
        }
        base.Invalidate(InvalidationLevels.VisualChange, InvalidationTypes.RendererChanged);
        return true;
    }

    /// <summary>
    /// Resolves the renderer.
    /// </summary>
    /// <param name="resolve">Indicates whether to resolve the renderer.</param>
    private void UpdateRendererProperties(bool resolve)
    {
        // The resolved flag keeps the increment and decrement paired. Resolving twice takes only
        // one reference, and releasing when nothing was resolved does nothing. The listener is
        // added after the usage count rises and removed before it falls.
        lock (this)
        {
            if (!resolve)
            {
                if (!IsRendererResolved_)
                {
                    return;
                }
                IsRendererResolved_ = false;
                UIRendererManager.GetRendererData(typeof(IBarRenderer))?.RemoveRendererPropertyChangedListener(this);
                UIRendererManager.DecrementUsageCount(typeof(IBarRenderer));
            }
            else if (!IsRendererResolved_)
            {
                IsRendererResolved_ = true;
                UIRendererManager.IncrementUsageCount(typeof(IBarRenderer), new BarRendererFactory());
                UIRendererManager.GetRendererData(typeof(IBarRenderer))?.AddRendererPropertyChangedListener(this);
            }
        }
    }

    /// <summary>
    /// Begins a customize drag of a link. Returns false, with nothing changed, when the link cannot
    /// be clicked or dragged in customize mode. On success it records the link and captures the
    /// mouse, so later moves and the release come to this control even when the pointer leaves it.
    /// </summary>
    internal bool CustomizeCommandLinkDrag(BarCommandLink commandLink)
    {
        if (!commandLink.IsClickableInCustomizeMode)
        {
            return false;
        }
        if (!commandLink.CanCustomizeDragResolved)
        {
            return false;
        }
        MouseDownCommandLink_ = commandLink;
        Capture = true;
        if (BarManager_ != null)
        {
            if (!BarManager_.CustomizeIsOverValidDropTarget(MouseDownCommandLink_))
            {
                if (Cursor.Current != BarManager_.DragDeleteCursor)
                {
                    Cursor.Current = BarManager_.DragDeleteCursor;
                }
            }
            else if ((Control.ModifierKeys & Keys.Control) != Keys.Control)
            {
                if (Cursor.Current != BarManager_.DragMoveCursor)
                {
                    Cursor.Current = BarManager_.DragMoveCursor;
                }
            }
            else if (Cursor.Current != BarManager_.DragCopyCursor)
            {
                Cursor.Current = BarManager_.DragCopyCursor;
            }
        }
        return true;
    }

    /// <summary>
    /// Notifies the command links to use the first render's measured width + height caching algorithm.
    /// </summary>
    internal void NotifyCommandLinksUseCachedMeasurement()
    {
        foreach (DockableToolBarRow row in Rows)
        {
            row.NotifyCommandLinksUseCachedMeasurement();
        }
    }

    /// <summary>
    /// Arranges the rows within the dock area.
    /// </summary>
    /// <param name="finalSize">The size available to the dock area.</param>
    /// <returns>The size used by the dock area.</returns>
    protected override Size ArrangeOverride(Size finalSize)
    {
        if (BarManager_ == null)
        {
            return finalSize;
        }
        int rowSpacing = DpiHelper.ScaleInt32(RendererResolved.ToolBarAscentMargin, base.DpiScaleFactor);
        Form form = FindForm();
        // A minimized form is not rearranged, so the rows keep their positions until the form is
        // restored.
        if (form != null && form.WindowState == FormWindowState.Minimized)
        {
            return finalSize;
        }
        if (Orientation == Orientation.Horizontal)
        {
            // The row spacing is added between rows only, so there is one gap fewer than rows.
            // Zero rows give a height of zero. For example, three rows of height 26 with spacing 2
            // give 3*26 + 2*2 = 82.
            int totalHeight = Math.Max(0, Rows.Count - 1) * rowSpacing;
            foreach (DockableToolBarRow row in Rows)
            {
                totalHeight += row.DesiredSize.Height;
            }
            if (Dock == DockStyle.Top)
            {
                int top = 0;
                foreach (DockableToolBarRow row in Rows)
                {
                    row.Arrange(new Rectangle(0, top, finalSize.Width, row.DesiredSize.Height));
                    top += row.DesiredSize.Height + rowSpacing;
                }
            }
            else
            {
                // Bottom docking stacks the rows upward from the bottom edge, so the first row in
                // the collection sits lowest. Right docking below mirrors this from the right
                // edge.
                int bottom = finalSize.Height;
                foreach (DockableToolBarRow row in Rows)
                {
                    bottom -= row.DesiredSize.Height;
                    row.Arrange(new Rectangle(0, bottom, finalSize.Width, row.DesiredSize.Height));
                    bottom -= rowSpacing;
                }
            }
            return new Size(finalSize.Width, totalHeight);
        }
        // The vertical total adds the row spacing between rows, as the horizontal total above
        // does.
        int totalWidth = Math.Max(0, Rows.Count - 1) * rowSpacing;
        foreach (DockableToolBarRow row in Rows)
        {
            totalWidth += row.DesiredSize.Width;
        }
        if (Dock == DockStyle.Left)
        {
            int left = 0;
            foreach (DockableToolBarRow row in Rows)
            {
                row.Arrange(new Rectangle(left, 0, row.DesiredSize.Width, finalSize.Height));
                left += row.DesiredSize.Width + rowSpacing;
            }
        }
        else
        {
            int right = finalSize.Width;
            foreach (DockableToolBarRow row in Rows)
            {
                right -= row.DesiredSize.Width;
                row.Arrange(new Rectangle(right, 0, row.DesiredSize.Width, finalSize.Height));
                right -= rowSpacing;
            }
        }
        return new Size(totalWidth, finalSize.Height);
    }

    /// <summary>
    /// Lays the rows out and gives the dock area the extent they use: its height when it docks at the top or
    /// bottom, its width when it docks at a side.
    /// </summary>
    public override void UpdateLayout()
    {
        base.UpdateLayout();
        Size usedSize = ArrangeOverride(ClientSize);
        if (Orientation == Orientation.Horizontal)
        {
            if (ClientSize.Height != usedSize.Height)
                ClientSize = new Size(ClientSize.Width, usedSize.Height);
        }
        else if (ClientSize.Width != usedSize.Width)
            ClientSize = new Size(usedSize.Width, ClientSize.Height);
    }

    /// <summary>
    /// When overridden in a derived class, returns a collection that can ensure that the specified parent is the logical owner of each member of the collection.
    /// </summary>
    /// <returns>An <see cref="T:System.Collections.IList" /> instance.</returns>
    protected override IList CreateChildren()
    {
        return new DockableToolBarRowCollection(this);
    }

    /// <summary>
    /// Gets a <see cref="T:QuaneniaSoftware.UI.WinForms.Controls.Bars.DockableToolBar" /> instance that is at the specified location in the dock area, without taking into consideration whether it is visible in client coordinates.
    /// </summary>
    /// <param name="point">The location to hit test.</param>
    /// <returns>A <see cref="T:QuaneniaSoftware.UI.WinForms.Controls.Bars.DockableToolBar" /> instance that is at the specified location in the dock area.</returns>
    public DockableToolBar? HitTestForDockableToolBar(Point point)
    {
        // This is a two-stage hit test: first the row under the point, then the toolbar within
        // that row. It gives null when the point is not on a row, or not on a toolbar within it.
        if (((IUIElement)this).HitTest(new PointHitTestParameters(point)).Element is DockableToolBarRow dockableToolBarRow)
        {
            return ((IUIElement)dockableToolBarRow).HitTest(new PointHitTestParameters(point)).Element as DockableToolBar;
        }
        return null;
    }

    /// <summary>
    /// Raises the <see cref="E:System.Windows.Forms.Control.Layout" /> event.
    /// </summary>
    /// <param name="e">A <see cref="T:System.Windows.Forms.LayoutEventArgs" /> that contains event data.</param>
    protected override void OnLayout(LayoutEventArgs e)
    {
        // Layout is skipped unless the size changed. This keeps repeated layout passes from
        // resetting command link measurement. A change of content alone at the same size does not
        // get past this check.
        if (base.Size == LayoutLastSize_)
        {
            return;
        }
        LayoutLastSize_ = base.Size;
        NotifyCommandLinksUseCachedMeasurement();
        base.OnLayout(e);
    }

    /// <summary>
    /// Raises the <see cref="E:System.Windows.Forms.Control.MouseDown" /> event.
    /// </summary>
    /// <param name="e">A <see cref="T:System.Windows.Forms.MouseEventArgs" /> that contains event data.</param>
    protected override void OnMouseDown(MouseEventArgs e)
    {
        BarManager.BlurFocusFromCustomControl();
        if (BarManager_ != null)
        {
            // Alt+left-click enters quick-customize mode only when no customize mode is already
            // active and quick customize is enabled. The check below then handles this same click
            // as a customize click.
            if (e.Button == MouseButtons.Left && (Control.ModifierKeys & Keys.Alt) == Keys.Alt && BarManager_.QuickCustomizeEnabled && BarManager_.CustomizeMode == BarCustomizeMode.None)
            {
                BarManager_.CustomizeMode = BarCustomizeMode.QuickCustomize;
            }
            // In any customize mode, a click on a command link is consumed here and never reaches
            // the normal run-time handling below. This holds even when the link belongs to another
            // manager or cannot be clicked.
            if (BarManager_.CustomizeMode != BarCustomizeMode.None && ((IUIElement)this).HitTestRecursive(new PointHitTestParameters(new Point(e.X, e.Y))).Element is BarCommandLink barCommandLink)
            {
                if (barCommandLink.IsClickableInCustomizeMode)
                {
                    object barObject = ((IBarObject)barCommandLink.BarControl)?.BarManager;
                    // Only links whose bar control is managed by this same manager can be
                    // selected. A link whose bar control is null gives a null manager here and is
                    // ignored.
                    if (barObject == (object)BarManager_)
                    {
                        BarPopupManager.Instance.CloseAllPopups(BarPopupCloseReason.ApplicationClicked, true);
                        BarManager_.SetCustomizeSelectedCommandLink(barCommandLink);
                        switch (e.Button)
                        {
                            case MouseButtons.Left:
                                // base.OnMouseDown is raised only when the drag actually started.
                                // When the link refuses dragging, the press is swallowed.
                                if (CustomizeCommandLinkDrag(barCommandLink))
                                {
                                    base.OnMouseDown(e);
                                }
                                break;
                            case MouseButtons.Right:
                                BarManager_.ShowCustomizeModifySelectionMenu(this, barCommandLink, RectangleToScreen(new Rectangle(e.X, e.Y, 0, 0)));
                                break;
                        }
                    }
                }
                return;
            }
        }
        base.OnMouseDown(e);
        // Mouse capture taken by the base handler is released while the active bar control is on a
        // popup, so the popup keeps receiving the mouse.
        if (base.Capture && (BarPopupManager.Instance.GetActiveBarControl()?.IsOnPopup ?? false))
        {
            base.Capture = false;
        }
        // The run-time context menu is shown only outside customize mode. In customize mode,
        // right-clicks on links open the modify-selection menu instead.
        if (e.Button == MouseButtons.Right && BarManager_ != null && BarManager_.CustomizeMode == BarCustomizeMode.None)
        {
            BarManager_.ShowRunTimeContextMenu(this, base.PointToScreen(new Point(e.X, e.Y)));
        }
    }

    /// <summary>
    /// Raises the <see cref="E:System.Windows.Forms.Control.MouseLeave" /> event.
    /// </summary>
    /// <param name="e">An <see cref="T:System.EventArgs" /> that contains event data.</param>
    protected override void OnMouseLeave(EventArgs e)
    {
        base.OnMouseLeave(e);
        ToolTipCommandLink_ = null;
        ToolTip? toolTip_ = ToolTip_;
        if (toolTip_ != null)
        {
            toolTip_.SetToolTip(this, null);
        }
    }

    /// <summary>
    /// Raises the <see cref="E:System.Windows.Forms.Control.MouseMove" /> event.
    /// </summary>
    /// <param name="e">A <see cref="T:System.Windows.Forms.MouseEventArgs" /> that contains event data.</param>
    protected override void OnMouseMove(MouseEventArgs e)
    {
        base.OnMouseMove(e);
        if (ToolTip_ == null || base.DesignMode)
        {
            return;
        }
        if (BarManager_ != null && BarManager_.CustomizeMode == BarCustomizeMode.None)
        {
            // The previous link is kept so the tip text is set again only when the pointer reaches
            // a different link. Moving within the same link leaves the tip as it is.
            BarCommandLink value = ToolTipCommandLink_;
            IUIElement iUIElement = ((IUIElement)this).HitTestRecursive(new PointHitTestParameters(new Point(e.X, e.Y))).Element;
            ToolTipCommandLink_ = iUIElement as BarCommandLink;
            // A hit on a child element inside a link, such as its image or text, is traced back to
            // the owning command link.
            if (iUIElement != null && ToolTipCommandLink_ == null)
            {
                ToolTipCommandLink_ = ((ILogicalTreeNode)iUIElement).FindAncestor(typeof(BarCommandLink)) as BarCommandLink;
            }
            if (ToolTipCommandLink_ != null && ToolTipCommandLink_.CommandCore.ToolTipEnabled)
            {
                string text = ToolTipCommandLink_.CommandCore.KeyboardShortcuts.GetApplicableKeyboardShortcutText(BarManager_);
                string toolTipText = ToolTipCommandLink_.GetToolTipText();
                // A link with no tip text leaves the tip and the current link as they are.
                if (toolTipText == null)
                {
                    return;
                }
                if (ToolTipCommandLink_ == value)
                {
                    return;
                }
                // The shortcut text is added in parentheses only when the manager shows shortcuts
                // in tips and the command has an applicable shortcut.
                ToolTip_.SetToolTip(this, toolTipText + ((BarManager_.KeyboardShortcutsVisibleInToolTips && text != null) ? string.Format(" ({0})", new object[1] { text }) : string.Empty));
                return;
            }
        }
        // In customize mode, without a manager, or off any link with tips enabled, the tip is
        // cleared.
        ToolTipCommandLink_ = null;
        ToolTip_.SetToolTip(this, null);
    }

    /// <summary>
    /// Raises the <see cref="E:System.Windows.Forms.Control.MouseUp" /> event.
    /// </summary>
    /// <param name="e">A <see cref="T:System.Windows.Forms.MouseEventArgs" /> that contains event data.</param>
    protected override void OnMouseUp(MouseEventArgs e)
    {
        if (BarManager_ == null)
        {
            base.OnMouseUp(e);
            return;
        }
        // The Ctrl state at release decides the drop, the same way the drag cursor showed it. Ctrl
        // drops a clone and leaves the original in place; otherwise the original link is moved.
        if (MouseDownCommandLink_ != null)
        {
            if ((Control.ModifierKeys & Keys.Control) == Keys.Control)
            {
                BarManager_.CustomizeCompleteDrop(MouseDownCommandLink_.Clone(), move: false);
            }
            else
            {
                BarManager_.CustomizeCompleteDrop(MouseDownCommandLink_, move: true);
            }
        }
        // The drag state, mouse capture and drop target are cleared on every release, even when no
        // drag was active, so no stale drop target remains for the next press.
        MouseDownCommandLink_ = null;
        if (BarManager_ != null)
        {
            BarManager_.CustomizeDropTarget = null;
        }
        // The link under the mouse takes the release while it still holds the capture; the capture
        // is given up after it.
        base.OnMouseUp(e);
        if (base.Capture)
        {
            base.Capture = false;
        }
        // A quick-customize session started by Alt+left-click in OnMouseDown ends when the mouse
        // is released.
        if (BarManager_.CustomizeMode == BarCustomizeMode.QuickCustomize)
        {
            BarManager_.CustomizeMode = BarCustomizeMode.None;
        }
    }

    /// <summary>
    /// Raises the Render event.
    /// </summary>
    /// <param name="e">A <see cref="T:System.Windows.Forms.PaintEventArgs" /> instance that contains the event data.</param>
    protected override void OnRender(PaintEventArgs e)
    {
        RendererResolved.DrawDockAreaBackground(e, base.ClientRectangle, this);
    }

    /// <summary>Processes Windows messages.</summary>
    /// <param name="m">The Windows Message to process.</param>
    protected override void WndProc(ref Message m)
    {
        int msg = m.Msg;
        // When the active form is owned by this control's form, this message is answered here with
        // a result of 3 and never reaches the base handler; otherwise normal processing continues.
        if (msg == Win32.NativeMethods.WM_MOUSEACTIVATE)
        {
            if (Form.ActiveForm != null && Form.ActiveForm.Owner == FindForm())
            {
                m.Result = new IntPtr(Win32.NativeMethods.MA_NOACTIVATE);
                return;
            }
            base.WndProc(ref m);
        }
        else if (msg == Win32.NativeMethods.WM_MOUSEMOVE && MouseDownCommandLink_ != null)
        {
            // If the dragged link has an open popup, it is closed once the pointer leaves the
            // link's screen bounds shrunk by 2 pixels on each side. For example, a 40x20 link at
            // (100,50) keeps its popup only inside (102,52)-(138,68).
            if (MouseDownCommandLink_.HasActivePopup)
            {
                Rectangle screenBounds = MouseDownCommandLink_.ScreenBounds;
                screenBounds.Inflate(-2, -2);
                if (!screenBounds.Contains(Control.MousePosition))
                {
                    BarPopupManager.Instance.CloseChildPopup(MouseDownCommandLink_.BarControl, BarPopupCloseReason.CloseCalled, false, false);
                }
            }
            // This cursor choice repeats the one in CustomizeCommandLinkDrag and has to stay in
            // step with it. Outside a valid drop target the cursor shows delete, Ctrl shows copy,
            // and anything else shows move. Checking first whether the cursor already matches
            // avoids setting it again on every move.
            if (!BarManager_.CustomizeIsOverValidDropTarget(MouseDownCommandLink_))
            {
                if (Cursor.Current != BarManager_.DragDeleteCursor)
                {
                    Cursor.Current = BarManager_.DragDeleteCursor;
                }
            }
            else if ((Control.ModifierKeys & Keys.Control) != Keys.Control)
            {
                if (Cursor.Current != BarManager_.DragMoveCursor)
                {
                    Cursor.Current = BarManager_.DragMoveCursor;
                }
            }
            else if (Cursor.Current != BarManager_.DragCopyCursor)
            {
                Cursor.Current = BarManager_.DragCopyCursor;
            }
        }
        else
        {
            base.WndProc(ref m);
        }
    }
}
