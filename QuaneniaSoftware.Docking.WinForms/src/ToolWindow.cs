using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using QuaneniaSoftware.UI.WinForms.Controls.Extensions;
using QuaneniaSoftware.UI.WinForms.Drawing;
using QuaneniaSoftware.Products.Docking;

namespace QuaneniaSoftware.UI.WinForms.Controls.Docking
{
    [DesignerAttribute("QuaneniaSoftware.Products.Docking.Design.Designers.ToolWindowDesigner, QuaneniaSoftware.Docking.WinForms.Design, Version=25.1.0.0, Culture=neutral, PublicKeyToken=c27e062d3c1a4763")]
    public class ToolWindow : TabbedMdiWindow
    {
        private DockManager dockManager;
        private ToolWindowStatePreservationInfo statePreservationInfo = new ToolWindowStatePreservationInfo();
        private bool suspendOnLayout = false;
        private DefaultableBoolean canAttach;
        private DefaultableBoolean canAutoHide;
        private DefaultableBoolean canBecomeDocument;
        private DefaultableBoolean canDockHostBottom;
        private DefaultableBoolean canDockHostLeft;
        private DefaultableBoolean canDockHostRight;
        private DefaultableBoolean canDockHostTop;
        private DefaultableBoolean canDrag;
        private DefaultableBoolean canFloat;
        private DefaultableBoolean canResize;
        private DefaultableBoolean hasOptions;
        private DefaultableBoolean hasTitleBar;
        /// <summary>
        /// Starts as DockableInsideHost so a window never docked before has a target to return to.
        /// </summary>
        private ToolWindowState lastNonUndockedState = ToolWindowState.DockableInsideHost;
        /// <summary>
        /// Point(0,0) is used as "no saved location" together with an empty floating size.
        /// </summary>
        private static Point defaultFloatingLocation = new Point(0, 0);
        private static Size defaultFloatingSize = new Size(200, 200);
        private static Size defaultDockedSize = new Size(200, 200);
        private static Size defaultAutoHideSize = new Size(200, 200);

        /// <summary>Initializes the <see cref="ToolWindow"/> type.</summary>
        static ToolWindow()
        {
            // Register a parent control designer provider so we can have full design-time support within the fallback parent control
            FallbackParentControlDesignerProvider.Register(typeof(ToolWindow));
        }


        /// <summary>
        /// Initializes a new instance of the <see cref="ToolWindow"/> class.
        /// </summary>
        public ToolWindow() : this(TabbedMdiWindowCreationMethod.Designer)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ToolWindow"/> class.
        /// </summary>
        /// <param name="dockManager">A <see cref="DockManager"/> with which the <see cref="ToolWindow"/> is associated.</param>
        /// <param name="key">A string which identifies the tool window.</param>
        /// <param name="text">The <see cref="String"/> to display in the tab.</param>
        /// <param name="imageIndex">The index in an <see cref="ImageList"/> to display in the tab.</param>
        /// <param name="childControl">The <see cref="Control"/> contained by the tab.</param>
        public ToolWindow(DockManager dockManager, string key, string text, int imageIndex, Control childControl) : this(dockManager, key, text, imageIndex, null, childControl, TabbedMdiWindowCreationMethod.Programmatic)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ToolWindow"/> class.
        /// </summary>
        /// <param name="dockManager">A <see cref="DockManager"/> with which the <see cref="ToolWindow"/> is associated.</param>
        /// <param name="key">A string which identifies the tool window.</param>
        /// <param name="text">The <see cref="String"/> to display in the tab.</param>
        /// <param name="image">An <see cref="Image"/> to display in the tab.</param>
        /// <param name="childControl">The <see cref="Control"/> contained by the tab.</param>
        public ToolWindow(DockManager dockManager, string key, string text, Image image, Control childControl) : this(dockManager, key, text, -1, image, childControl, TabbedMdiWindowCreationMethod.Programmatic)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ToolWindow"/> class.
        /// </summary>
        /// <param name="dockManager">A <see cref="DockManager"/> with which the <see cref="ToolWindow"/> is associated.</param>
        /// <param name="key">A string which identifies the tool window.</param>
        /// <param name="text">The <see cref="String"/> to display in the tab.</param>
        /// <param name="imageIndex">The index in an <see cref="ImageList"/> to display in the tab.</param>
        /// <param name="image">An <see cref="Image"/> to display in the tab.</param>
        /// <param name="childControl">The <see cref="Control"/> contained by the tab.</param>
        /// <param name="creationMethod">Indicates how the <see cref="ToolWindow"/> is being created.</param>
        internal ToolWindow(DockManager dockManager, string key, string text, int imageIndex, Image image, Control childControl, TabbedMdiWindowCreationMethod creationMethod) : this(creationMethod)
        {
            this.Key = key;
            this.Text = text;
            this.ImageIndex = imageIndex;
            this.Image = image;
            if (childControl != null)
            {
                // The child fills the window and is made visible before being parented, so it
                // appears at full size immediately.
                childControl.Dock = DockStyle.Fill;
                childControl.Visible = true;
                childControl.Parent = this;
            }

            // The manager is assigned last because its setter looks up saved state by Key. It also
            // expects Text and the image to be in place.
            this.DockManager = dockManager;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ToolWindow"/> class.
        /// </summary>
        /// <param name="creationMethod">Indicates how the <see cref="ToolWindow"/> is being created.</param>
        private ToolWindow(TabbedMdiWindowCreationMethod creationMethod) : base(creationMethod)
        {
            // The resets run through the public setters, and the two size resets scale the
            // defaults to this window's DPI.
            this.ResetFloatingLocation();
            this.ResetFloatingSize();
            this.ResetDockedSize();
            this.ResetAutoHideSize();
            // The info object is replaced after the resets. The new one starts from the defaults
            // in its own constructor.
            this.statePreservationInfo = new ToolWindowStatePreservationInfo();
        }

        /// <summary>
        /// Returns a value indicating the <see cref="ToolWindowAutoHideStateInfo"/> that describes the current auto-hide location of the <see cref="ToolWindow"/>.
        /// </summary>
        /// <value>The <see cref="ToolWindowAutoHideStateInfo"/> that describes the current auto-hide location of the <see cref="ToolWindow"/>.</value>
        internal ToolWindowAutoHideStateInfo AutoHideStateInfo
        {
            get { return this.statePreservationInfo.AutoHideStateInfo; }
        }

        /// <summary>
        /// Gets whether the tool window may be attached to another tool window resolved by using inherited default values if needed.
        /// </summary>
        /// <value><c>true</c> if the tool window may be attached to another tool window; otherwise, <c>false</c>.</value>
        internal bool CanAttachResolved
        {
            get
            {
                // An explicit True or False on the window wins. Default defers to the manager's
                // setting, or true when there is no manager. The other *Resolved properties follow
                // the same rule.
                switch (this.canAttach)
                {
                    case DefaultableBoolean.True:
                        return true;
                    case DefaultableBoolean.False:
                        return false;
                    default:
                        if (this.DockManager != null)
                            return this.DockManager.ToolWindowsCanAttach;

                        // With no manager, every permission resolves to allowed.
                        return true;
                }
            }
        }

        /// <summary>
        /// Gets whether the tool window may be placed in auto-hide mode resolved by using inherited default values if needed.
        /// </summary>
        /// <value><c>true</c> if the tool window may be placed in auto-hide mode; otherwise, <c>false</c>.</value>
        internal bool CanAutoHideResolved
        {
            get
            {
                switch (this.canAutoHide)
                {
                    case DefaultableBoolean.True:
                        return true;
                    case DefaultableBoolean.False:
                        return false;
                    default:
                        if (this.DockManager != null)
                            return this.DockManager.ToolWindowsCanAutoHide;

                        return true;
                }
            }
        }

        /// <summary>
        /// Gets whether the tool window may be placed in a document state resolved by using inherited default values if needed.
        /// </summary>
        /// <value><c>true</c> if the tool window may be placed in a document state; otherwise, <c>false</c>.</value>
        internal bool CanBecomeDocumentResolved
        {
            get
            {
                switch (this.canBecomeDocument)
                {
                    case DefaultableBoolean.True:
                        return true;
                    case DefaultableBoolean.False:
                        return false;
                    default:
                        if (this.DockManager != null)
                            return this.DockManager.ToolWindowsCanBecomeDocuments;

                        return true;
                }
            }
        }

        /// <summary>
        /// Gets whether the tool window may be docked to the bottom of the host container control resolved by using inherited default values if needed.
        /// </summary>
        /// <value><c>true</c> if the tool window may be docked to the bottom of the host container control; otherwise, <c>false</c>.</value>
        internal bool CanDockHostBottomResolved
        {
            get
            {
                switch (this.canDockHostBottom)
                {
                    case DefaultableBoolean.True:
                        return true;
                    case DefaultableBoolean.False:
                        return false;
                    default:
                        if (this.DockManager != null)
                            return this.DockManager.ToolWindowsCanDockHostBottom;

                        return true;
                }
            }
        }

        /// <summary>
        /// Gets whether the tool window may be docked to the left of the host container control resolved by using inherited default values if needed.
        /// </summary>
        /// <value><c>true</c> if the tool window may be docked to the left of the host container control; otherwise, <c>false</c>.</value>
        internal bool CanDockHostLeftResolved
        {
            get
            {
                switch (this.canDockHostLeft)
                {
                    case DefaultableBoolean.True:
                        return true;
                    case DefaultableBoolean.False:
                        return false;
                    default:
                        if (this.DockManager != null)
                            return this.DockManager.ToolWindowsCanDockHostLeft;

                        return true;
                }
            }
        }

        /// <summary>
        /// Gets whether the tool window may be docked to the right of the host container control resolved by using inherited default values if needed.
        /// </summary>
        /// <value><c>true</c> if the tool window may be docked to the right of the host container control; otherwise, <c>false</c>.</value>
        internal bool CanDockHostRightResolved
        {
            get
            {
                switch (this.canDockHostRight)
                {
                    case DefaultableBoolean.True:
                        return true;
                    case DefaultableBoolean.False:
                        return false;
                    default:
                        if (this.DockManager != null)
                            return this.DockManager.ToolWindowsCanDockHostRight;

                        return true;
                }
            }
        }

        /// <summary>
        /// Gets whether the tool window may be docked to the top of the host container control resolved by using inherited default values if needed.
        /// </summary>
        /// <value><c>true</c> if the tool window may be docked to the top of the host container control; otherwise, <c>false</c>.</value>
        internal bool CanDockHostTopResolved
        {
            get
            {
                switch (this.canDockHostTop)
                {
                    case DefaultableBoolean.True:
                        return true;
                    case DefaultableBoolean.False:
                        return false;
                    default:
                        if (this.DockManager != null)
                            return this.DockManager.ToolWindowsCanDockHostTop;

                        return true;
                }
            }
        }

        /// <summary>
        /// Gets whether the tool window may be undocked into a floating window resolved by using inherited default values if needed.
        /// </summary>
        /// <value><c>true</c> if the tool window may be undocked into a floating window; otherwise, <c>false</c>.</value>
        internal bool CanDragResolved
        {
            get
            {
                switch (this.canDrag)
                {
                    case DefaultableBoolean.True:
                        return true;
                    case DefaultableBoolean.False:
                        return false;
                    default:
                        if (this.DockManager != null)
                            return this.DockManager.ToolWindowsCanDrag;

                        return true;
                }
            }
        }

        /// <summary>
        /// Gets whether the tool window may be contained in a floating window resolved by using inherited default values if needed.
        /// </summary>
        /// <value><c>true</c> if the tool window may be contained in a floating window; otherwise, <c>false</c>.</value>
        internal bool CanFloatResolved
        {
            get
            {
                switch (this.canFloat)
                {
                    case DefaultableBoolean.True:
                        return true;
                    case DefaultableBoolean.False:
                        return false;
                    default:
                        if (this.DockManager != null)
                            return this.DockManager.ToolWindowsCanFloat;

                        return true;
                }
            }
        }

        /// <summary>
        /// Gets whether the tool window may be resized when in a floating state resolved by using inherited default values if needed.
        /// </summary>
        /// <value><c>true</c> if the tool window may be resized when in a floating state; otherwise, <c>false</c>.</value>
        internal bool CanResizeResolved
        {
            get
            {
                switch (this.canResize)
                {
                    case DefaultableBoolean.True:
                        return true;
                    case DefaultableBoolean.False:
                        return false;
                    default:
                        if (this.DockManager != null)
                            return this.DockManager.ToolWindowsCanResize;

                        return true;
                }
            }
        }

        /// <summary>
        /// Returns a value indicating the <see cref="ToolWindowDockedStateInfo"/> that describes the current docked inside host location of the <see cref="ToolWindow"/>.
        /// </summary>
        /// <value>The <see cref="ToolWindowDockedStateInfo"/> that describes the current docked inside host location of the <see cref="ToolWindow"/>.</value>
        internal ToolWindowDockedStateInfo DockedInsideHostStateInfo
        {
            get { return this.statePreservationInfo.DockedInsideHostStateInfo; }
        }

        /// <summary>
        /// Returns a value indicating the <see cref="ToolWindowDockedStateInfo"/> that describes the current docked outside host location of the <see cref="ToolWindow"/>.
        /// </summary>
        /// <value>The <see cref="ToolWindowDockedStateInfo"/> that describes the current docked outside host location of the <see cref="ToolWindow"/>.</value>
        internal ToolWindowDockedStateInfo DockedOutsideHostStateInfo
        {
            get { return this.statePreservationInfo.DockedOutsideHostStateInfo; }
        }

        /// <summary>
        /// Gets or sets the location of the tool window's floating location.
        /// </summary>
        /// <value>The location of the tool window's floating location.</value>
        internal Point FloatingLocationInternal
        {
            get { return this.statePreservationInfo.FloatingLocation; }
            set { this.statePreservationInfo.FloatingLocation = value; }
        }

        /// <summary>
        /// Gets or sets the size of the tool window's floating size.
        /// </summary>
        /// <value>The size of the tool window's floating size.</value>
        internal Size FloatingSizeInternal
        {
            get { return this.statePreservationInfo.FloatingSize; }
            set { this.statePreservationInfo.FloatingSize = value; }
        }

        /// <summary>
        /// Gets whether the tool window has more options available than the standard options resolved by using inherited default values if needed.
        /// </summary>
        /// <value><c>true</c> if the tool window has more options available than the standard options; otherwise, <c>false</c>.</value>
        internal bool HasOptionsResolved
        {
            get
            {
                switch (this.hasOptions)
                {
                    case DefaultableBoolean.True:
                        return true;
                    case DefaultableBoolean.False:
                        return false;
                    default:
                        if (this.DockManager != null)
                            return this.DockManager.ToolWindowsHaveOptions;

                        return true;
                }
            }
        }

        /// <summary>
        /// Gets whether the tool window displays a title bar when docked resolved by using inherited default values if needed.
        /// </summary>
        /// <value><c>true</c> if the tool window displays a title bar when docked; otherwise, <c>false</c>.</value>
        internal bool HasTitleBarResolved
        {
            get
            {
                switch (this.hasTitleBar)
                {
                    case DefaultableBoolean.True:
                        return true;
                    case DefaultableBoolean.False:
                        return false;
                    default:
                        if (this.DockManager != null)
                            return this.DockManager.ToolWindowsHaveTitleBars;

                        return true;
                }
            }
        }

        /// <summary>
        /// Returns the last known tool window state this tool window was in before was not in one of the undocked states.
        /// </summary>
        /// <value>The <see cref="ToolWindowState"/> to which the tool window would be docked.</value>
        internal ToolWindowState LastNonUndockedState
        {
            get { return this.lastNonUndockedState; }
        }

        /// <summary>
        /// Initiates the operations necessary when changing the state of the <see cref="ToolWindow"/>.
        /// </summary>
        /// <param name="value">A new value for <see cref="State"/>.</param>
        internal void SetState(ToolWindowState value)
        {
            // Setting the current state again does nothing: no title-bar refresh and no
            // StateChanged event.
            if (this.statePreservationInfo.State == value)
                return;

            // The outgoing state is recorded before it is overwritten. Only DockableInsideHost,
            // Floating and TabbedDocument are kept, so leaving AutoHide or DockableOutsideHost
            // leaves lastNonUndockedState unchanged.
            switch (this.statePreservationInfo.State)
            {
                case ToolWindowState.DockableInsideHost:
                case ToolWindowState.Floating:
                case ToolWindowState.TabbedDocument:
                    this.lastNonUndockedState = this.statePreservationInfo.State;
                    break;
            }

            this.statePreservationInfo.State = value;
            // The title bar is refreshed only when the window sits in a ToolWindowContainer, since
            // other hosts have no such title bar here.
            if (this.ToolWindowContainer != null)
                this.ToolWindowContainer.InvalidateTitleBar(true);

            // StateChanged is raised after the new state is stored, so handlers see the new value.
            this.OnStateChanged(new TabbedMdiWindowEventArgs(this));
        }

        /// <summary>
        /// Gets or sets the state preservation information.
        /// </summary>
        /// <value>The <see cref="ToolWindowStatePreservationInfo"/>.</value>
        internal ToolWindowStatePreservationInfo StatePreservationInfo
        {
            get { return this.statePreservationInfo; }
            set { this.statePreservationInfo = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the <see cref="ToolWindow"/> will suspend <see cref="Control.OnLayout"/> logic.
        /// </summary>
        /// <value><c>true</c> if the <see cref="ToolWindow"/> will suspend <see cref="Control.OnLayout"/> logic; <c>false</c> if it will not.</value>
        internal bool SuspendOnLayout
        {
            get { return this.suspendOnLayout; }
            set { this.suspendOnLayout = value; }
        }

        /// <summary>
        /// Returns the resolved floating bounds for a <see cref="ToolWindow"/> assuming a situation where it becomes undocked.
        /// </summary>
        /// <value>The resolved bounds for a <see cref="ToolWindow"/> assuming a situation where it becomes undocked.</value>
        internal Rectangle UndockedFloatingBoundsResolved
        {
            // The location and size are resolved independently, so a missing size falls back even
            // when a location was saved.
            get { return new Rectangle(this.UndockedFloatingLocationResolved, this.UndockedFloatingSizeResolved); }
        }

        /// <summary>
        /// Returns the resolved floating location for a <see cref="ToolWindow"/> assuming a situation where it becomes undocked.
        /// </summary>
        /// <value>The resolved floating location for a <see cref="ToolWindow"/> assuming a situation where it becomes undocked.</value>
        internal Point UndockedFloatingLocationResolved
        {
            get
            {
                // If no saved location and size, use the working area of the screen containing the DockManager's host container control
                if (this.statePreservationInfo.FloatingLocation == defaultFloatingLocation && this.statePreservationInfo.FloatingSize.IsEmpty)
                {
                    ContainerControl ownerControl;
                    if (this.dockManager != null)
                        ownerControl = this.dockManager.HostContainerControl;
                    else
                        ownerControl = null;

                    if (ownerControl != null)
                    {
                        // Screen.FromControl normally returns a screen. Falling back to the
                        // primary screen keeps the location defined if it does not.
                        var containingScreen = Screen.FromControl(ownerControl) ?? Screen.PrimaryScreen;
                        var workingScreenBounds = containingScreen.WorkingArea;
                        return workingScreenBounds.Location;
                    }
                }

                // The stored location is used whenever a size or a non-default location exists, or
                // when there is no manager or host control to measure from.
                return this.statePreservationInfo.FloatingLocation;
            }
        }

        /// <summary>
        /// Returns the resolved floating size for a <see cref="ToolWindow"/> assuming a situation where it becomes undocked.
        /// </summary>
        /// <value>The resolved floating size for a <see cref="ToolWindow"/> assuming a situation where it becomes undocked.</value>
        internal Size UndockedFloatingSizeResolved
        {
            get
            {
                // Fallback chain: saved floating size, then docked size, then the class default.
                // For example, with no floating size and a DockedSize of 250x300, the window
                // floats at 250x300. If DockedSize is also empty, it uses DefaultFloatingSize,
                // 200x200 unless changed.
                var result = this.statePreservationInfo.FloatingSize;

                if (result.IsEmpty)
                    result = this.DockedSize;

                if (result.IsEmpty)
                    result = DefaultFloatingSize;

                return result;
            }
        }

        /// <summary>
        /// Activates the window and displays it.
        /// </summary>
        /// <param name="focus">A value indicating whether focus should be applied to the window.</param>
        public override void Activate(bool focus)
        {
            // The current Active value is captured before any restore. An already active window
            // skips the restore step and only reselects itself.
            var modified = Active;
            if (!modified)
            {
                // An inactive window is first put back where its current state says it belongs;
                // each state has its own restore path in the manager.
                switch (this.State)
                {
                    case ToolWindowState.AutoHide:
                        this.DockManager.RestoreToolWindowAutoHideLocation(this);
                        break;
                    case ToolWindowState.DockableInsideHost:
                        this.DockManager.RestoreToolWindowDockedInsideHostLocation(this);
                        break;
                    case ToolWindowState.DockableOutsideHost:
                        this.DockManager.RestoreToolWindowDockedOutsideHostLocation(this);
                        break;
                    case ToolWindowState.Floating:
                        this.Undock();
                        break;
                    case ToolWindowState.TabbedDocument:
                        this.dockManager.DisplayTabbedMdiWindowAsDocument(this);
                        break;
                }
            }

            // Selection happens when the window was already active or focus is requested. The
            // checks go from the most specific host outward: docked container, tabbed MDI
            // container, floating form, then auto-hide container.
            if (modified || focus)
            {
                if (this.ToolWindowContainer != null)
                    this.ToolWindowContainer.SelectedToolWindow = this;
                else if (this.TabbedMdiContainer != null)
                    this.TabbedMdiContainer.SelectedTabbedMdiWindow = this;
                else if (this.Parent is TabbedMdiWindowContainerForm parentForm)
                {
                    // A minimized floating form is restored before activation, otherwise Activate
                    // would leave it hidden.
                    if (parentForm.WindowState == FormWindowState.Minimized)
                        parentForm.WindowState = FormWindowState.Normal;

                    parentForm.Activate();
                }
                else if (this.AutoHideContainer != null)
                    this.DockManager.ShowAutoHideToolWindow(this, true, focus, true);
            }

            // Focus is applied only when the window is Active after the steps above, so a window
            // that failed to restore is not focused.
            if (focus && this.Active)
                this.Focus();
        }

        /// <summary>
        /// Displays this <see cref="ToolWindow"/> in an auto-hidden state.
        /// </summary>
        public void AutoHide()
        {
            // The window passes itself both as the single item to hide and as the selected window
            // of the group.
            this.DockManager.AutoHideToolWindows(new ToolWindow[] { this }, this, DockStyle.None);
        }

        /// <summary>
        /// Displays this <see cref="ToolWindow"/> in an auto-hidden state inside a specified <see cref="Sides"/> location.
        /// </summary>
        /// <param name="side">A <see cref="Sides"/> indicating the location within the <see cref="DockManager"/> to dock the <see cref="ToolWindow"/>.</param>
        public void AutoHide(Sides side)
        {
            // Any side other than the four listed is passed as DockStyle.None, the same value the
            // parameterless overload uses.
            DockStyle dockStyle = DockStyle.None;
            switch (side)
            {
                case Sides.Bottom: dockStyle = DockStyle.Bottom; break;
                case Sides.Left: dockStyle = DockStyle.Left; break;
                case Sides.Right: dockStyle = DockStyle.Right; break;
                case Sides.Top: dockStyle = DockStyle.Top; break;
            }

            this.DockManager.AutoHideToolWindows(new ToolWindow[] { this }, this, dockStyle);
            return;
        }

        /// <summary>
        /// Returns the container control this <see cref="ToolWindow"/> is displayed within when in an auto-hidden state.
        /// </summary>
        /// <value>The container control this <see cref="ToolWindow"/> is displayed within when in an auto-hidden state.</value>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public AutoHideContainer AutoHideContainer
        {
            get
            {
                // Returns null unless the direct parent is an AutoHideContainer; deeper nesting is
                // not searched.
                if (this.Parent != null && this.Parent is AutoHideContainer)
                    return (AutoHideContainer)this.Parent;

                return null;
            }
        }

        /// <summary>
        /// Gets or sets whether this <see cref="ToolWindow"/> is the one selected in its tab group of the auto-hide container;
        /// setting <c>true</c> selects it there.
        /// </summary>
        internal bool IsSelectedInAutoHideContainer
        {
            get { return (this.AutoHideContainer != null) && (this.AutoHideContainer.SelectedToolWindow == this); }
            set
            {
                if (value && (this.AutoHideContainer != null))
                    this.AutoHideContainer.AutoHideTabStripPanel.SelectToolWindow(this);
            }
        }

        /// <summary>
        /// Gets or sets the size of the window when in an auto-hide state.
        /// </summary>
        /// <value>The size of the window when in an auto-hide state.</value>
        [Category("Appearance")]
        [Description("The size of the tool window when it is in an auto-hide state.")]
        public Size AutoHideSize
        {
            get { return this.statePreservationInfo.ScaledAutoHideSize; }
            set { this.statePreservationInfo.ScaledAutoHideSize = value; }
        }

        /// <summary>
        /// Resets the <see cref="ToolWindow"/>'s <see cref="AutoHideSize"/> property to its default value.
        /// </summary>
        public virtual void ResetAutoHideSize()
        {
            // The class default is a logical size, so it is scaled to this window's DPI before
            // being stored as a scaled value.
            this.AutoHideSize = ((IDpiAwareElement)this).ScaleLogicalValue(DefaultAutoHideSize);
        }

        /// <summary>
        /// Returns a value indicating whether the <see cref="ToolWindow.AutoHideSize"/> property should be persisted.
        /// </summary>
        /// <returns>
        /// <c>true</c> if the property should be persisted; otherwise, <c>false</c>.
        /// </returns>
        public virtual bool ShouldSerializeAutoHideSize()
        {
            // The comparison uses the DPI-scaled default, so a window left at the default is not
            // persisted, whatever DPI it runs at.
            return !this.AutoHideSize.Equals(((IDpiAwareElement)this).ScaleLogicalValue(DefaultAutoHideSize));
        }

        /// <summary>
        /// Gets or sets whether the tool window may be attached to another tool window.
        /// </summary>
        /// <value><c>true</c> if the tool window may be attached to another tool window; otherwise, <c>false</c>.</value>
        [Description("Whether the tool window may be attached to another tool window.")]
        [Category("Behavior")]
        [DefaultValue(DefaultableBoolean.Default)]
        public DefaultableBoolean CanAttach
        {
            get { return this.canAttach; }
            set { this.canAttach = value; }
        }

        /// <summary>
        /// Gets or sets whether the tool window may be in an auto-hide state.
        /// </summary>
        /// <value><c>true</c> if the tool window may be in an auto-hide state; otherwise, <c>false</c>.</value>
        [Description("Whether the tool window may be placed in auto-hide mode.")]
        [Category("Behavior")]
        [DefaultValue(DefaultableBoolean.Default)]
        public DefaultableBoolean CanAutoHide
        {
            get { return this.canAutoHide; }
            set
            {
                // UpdateUI runs only on an actual change, keeping redundant title-bar redraws out.
                if (this.canAutoHide != value)
                {
                    this.canAutoHide = value;
                    this.UpdateUI();
                }
            }
        }

        /// <summary>
        /// Gets or sets whether the tool window may be placed in a document state.
        /// </summary>
        /// <value><c>true</c> if the tool window may be placed in a document state; otherwise, <c>false</c>.</value>
        [Description("Whether the tool window may be placed in a document state.")]
        [Category("Behavior")]
        [DefaultValue(DefaultableBoolean.Default)]
        public DefaultableBoolean CanBecomeDocument
        {
            get { return this.canBecomeDocument; }
            set { this.canBecomeDocument = value; }
        }

        /// <summary>
        /// Gets or sets whether the tool window may be docked to the bottom of the host container control.
        /// </summary>
        /// <value><c>true</c> if the tool window may be docked to the bottom of the host container control; otherwise, <c>false</c>.</value>
        [Description("Whether the tool window may be docked to the bottom of the host container control.")]
        [Category("Behavior")]
        [DefaultValue(DefaultableBoolean.Default)]
        public DefaultableBoolean CanDockHostBottom
        {
            get { return this.canDockHostBottom; }
            set { this.canDockHostBottom = value; }
        }

        /// <summary>
        /// Gets or sets whether the tool window may be docked to the left of the host container control.
        /// </summary>
        /// <value><c>true</c> if the tool window may be docked to the left of the host container control; otherwise, <c>false</c>.</value>
        [Description("Whether the tool window may be docked to the left of the host container control.")]
        [Category("Behavior")]
        [DefaultValue(DefaultableBoolean.Default)]
        public DefaultableBoolean CanDockHostLeft
        {
            get { return this.canDockHostLeft; }
            set { this.canDockHostLeft = value; }
        }


        /// <summary>
        /// Gets or sets whether the tool window may be docked to the right of the host container control.
        /// </summary>
        /// <value><c>true</c> if the tool window may be docked to the right of the host container control; otherwise, <c>false</c>.</value>
        [Description("Whether the tool window may be docked to the right of the host container control.")]
        [Category("Behavior")]
        [DefaultValue(DefaultableBoolean.Default)]
        public DefaultableBoolean CanDockHostRight
        {
            get { return this.canDockHostRight; }
            set { this.canDockHostRight = value; }
        }

        /// <summary>
        /// Gets or sets whether the tool window may be docked to the top of the host container control.
        /// </summary>
        /// <value><c>true</c> if the tool window may be docked to the top of the host container control; otherwise, <c>false</c>.</value>
        [Description("Whether the tool window may be docked to the top of the host container control.")]
        [Category("Behavior")]
        [DefaultValue(DefaultableBoolean.Default)]
        public DefaultableBoolean CanDockHostTop
        {
            get { return this.canDockHostTop; }
            set { this.canDockHostTop = value; }
        }

        /// <summary>
        /// Gets or sets whether the tool window may be undocked into a floating window.
        /// </summary>
        /// <value><c>true</c> if the tool window may be undocked into a floating window; otherwise, <c>false</c>.</value>
        [Description("Whether the tool window may be dragged to another location.")]
        [Category("Behavior")]
        [DefaultValue(DefaultableBoolean.Default)]
        public DefaultableBoolean CanDrag
        {
            get { return this.canDrag; }
            set { this.canDrag = value; }
        }

        /// <summary>
        /// Gets or sets whether the tool window may be contained in a floating window.
        /// </summary>
        /// <value><c>true</c> if the tool window may be contained in a floating window; otherwise, <c>false</c>.</value>
        [Description("Whether the tool window may be contained in a floating window.")]
        [Category("Behavior")]
        [DefaultValue(DefaultableBoolean.Default)]
        public DefaultableBoolean CanFloat
        {
            get { return this.canFloat; }
            set { this.canFloat = value; }
        }

        /// <summary>
        /// Gets or sets whether the tool window may be resized when in a floating state.
        /// </summary>
        /// <value><c>true</c> if the tool window may be resized when in a floating state; otherwise, <c>false</c>.</value>
        [Description("Whether the tool window may be resized when in a floating state.")]
        [Category("Behavior")]
        [DefaultValue(DefaultableBoolean.Default)]
        public DefaultableBoolean CanResize
        {
            get { return this.canResize; }
            set { this.canResize = value; }
        }

        /// <summary>
        /// Closes the <see cref="ToolWindow"/>.
        /// </summary>
        /// <param name="reason">The <see cref="TabbedMdiWindowCloseReason"/> for the close.</param>
        public override void Close(TabbedMdiWindowCloseReason reason)
        {
            this.DockManager.CloseTabbedMdiWindows(new TabbedMdiWindow[] { this }, false, reason);
        }

        /// <summary>
        /// Releases the unmanaged resources used by the <see cref="ToolWindow"/> and optionally releases the managed resources.
        /// </summary>
        /// <param name="disposing"><c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && this.dockManager != null)
            {
                var manager = this.dockManager;

                if (this.Active)
                    manager.CloseTabbedMdiWindows(new ToolWindow[] { this }, true, TabbedMdiWindowCloseReason.User);

                if (this.Active)
                    return;

                this.dockManager = null;
                manager.NotifyToolWindowDisposed(this);
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Gets or sets the default size of the <see cref="AutoHideSize"/>.
        /// </summary>
        /// <value>The default size of the <see see cref="AutoHideSize"/>.</value>
        /// <remarks>The <see cref="ToolWindow"/> class defines a size to use whenever no size is specified.  This property allows you to determine whether the default size is currently being applied or if a size was set explicitly.</remarks>
        public static Size DefaultAutoHideSize
        {
            get { return defaultAutoHideSize; }
            set { defaultAutoHideSize = value; }
        }

        /// <summary>
        /// Gets or sets the default size of the <see cref="DockedSize"/>.
        /// </summary>
        /// <value>The default size of the <see see cref="DockedSize"/>.</value>
        /// <remarks>The <see cref="ToolWindow"/> class defines a size to use whenever no size is specified.  This property allows you to determine whether the default size is currently being applied or if a size was set explicitly.</remarks>
        public static Size DefaultDockedSize
        {
            get { return defaultDockedSize; }
            set { defaultDockedSize = value; }
        }

        /// <summary>
        /// Gets or sets the default location of the <see cref="FloatingLocation"/>.
        /// </summary>
        /// <value>The default location of the <see cref="FloatingLocation"/>.</value>
        /// <remarks>The <see cref="ToolWindow"/> class defines a location to use whenever no location is specified.  This property allows you to determine whether the default location is currently being applied or if a location was set explicitly.</remarks>
        public static Point DefaultFloatingLocation
        {
            get { return defaultFloatingLocation; }
            set { defaultFloatingLocation = value; }
        }

        /// <summary>
        /// Gets or sets the default size of the <see cref="FloatingSize"/>.
        /// </summary>
        /// <value>The default size of the <see cref="FloatingSize"/>.</value>
        /// <remarks>The <see cref="ToolWindow"/> class defines a size to use whenever no size is specified.  This property allows you to determine whether the default size is currently being applied or if a size was set explicitly.</remarks>
        public static Size DefaultFloatingSize
        {
            get { return defaultFloatingSize; }
            set { defaultFloatingSize = value; }
        }

        /// <summary>
        /// Gets or sets the size of the control when in a docked state.
        /// </summary>
        /// <value>The size of the control when in a docked state.</value>
        [Category("Appearance")]
        [Description("The size of the tool window when it is in a docked state.")]
        public Size DockedSize
        {
            get { return this.statePreservationInfo.ScaledDockedSize; }
            set { this.statePreservationInfo.ScaledDockedSize = value; }
        }

        /// <summary>
        /// Resets the <see cref="ToolWindow"/>'s <see cref="DockedSize"/> property to its default value.
        /// </summary>
        public virtual void ResetDockedSize()
        {
            // The logical default is scaled first because the DockedSize setter expects a scaled
            // value and descales it again.
            this.DockedSize = ((IDpiAwareElement)this).ScaleLogicalValue(DefaultDockedSize);
        }

        /// <summary>
        /// Returns a value indicating whether the <see cref="ToolWindow.DockedSize"/> property should be persisted.
        /// </summary>
        /// <returns>
        /// <c>true</c> if the property should be persisted; otherwise, <c>false</c>.
        /// </returns>
        public virtual bool ShouldSerializeDockedSize()
        {
            // Same rule as for AutoHideSize: only a size differing from the DPI-scaled default is
            // persisted.
            return !this.DockedSize.Equals(((IDpiAwareElement)this).ScaleLogicalValue(DefaultDockedSize));
        }

        /// <summary>
        /// Gets or sets the <see cref="DockManager"/> to which the <see cref="TabbedMdiWindow"/> belongs.
        /// </summary>
        /// <value>The <see cref="DockManager"/> to which the <see cref="TabbedMdiWindow"/> belongs.</value>
        [Browsable(false)]
        public override DockManager DockManager
        {
            get { return this.dockManager; }
            set
            {
                // A null manager is rejected; the window cannot be detached by assigning null.
                if (value == null)
                    throw new NullReferenceException();

                // Once a manager is assigned, it can only be replaced while that manager reports
                // design mode. Outside design mode a second assignment throws.
                if (this.dockManager != null && !this.dockManager.DesignModeInternal)
                    throw new ApplicationException(SR.GetString("䌉쎛筝讟鈡诣䌥퓧簩讫辭뤯懱観讵육箷鈹缻璽騿졁赃䌅쎇等訋鈍诏䌑퓓簕讗辙뤛懝觟计륣朥轧縩鞫齭闯嵱赳䌵쎷筹讻鉽诿䌁퓃簅譇辉뤋懍見譏車毓觕讗륙柛轝縟鞡默嵣在䌥쎧筩訫鉭误䌱퓳簵讷辺뤼懾覀讂륄柆轈縊鞌黎嵒檔"));

                this.dockManager = value;
                // The manager is told about the window before the saved state is applied, so the
                // State assignment below can already reach a manager that knows this window.
                this.dockManager.NotifyToolWindowCreated(this);

                // Load preservation info if it was saved previously
                if (this.Key != null && this.dockManager.ToolWindowStatePreservationInfo != null)
                {
                    // Key must already be set when DockManager is assigned, or no saved state is
                    // found. This is why the constructor assigns DockManager last.
                    var stateInfo = this.dockManager.ToolWindowStatePreservationInfo[this.Key] as ToolWindowStatePreservationInfo;
                    if (stateInfo != null)
                    {
                        // The saved entry is removed once it is claimed, so a later window with
                        // the same Key does not pick up the same state again.
                        this.dockManager.ToolWindowStatePreservationInfo.Remove(this.Key);

                        // The saved entry takes this window's scale factor before any of its
                        // scaled sizes are read. Its unscaled sizes are then converted at the DPI
                        // this window is using now, not the DPI in effect when they were saved.
                        stateInfo.DpiScaleFactor = this.DpiScaleFactor;
                        // Saved sizes and locations are applied only where the property still
                        // holds its default. A value set explicitly, for example in the designer,
                        // takes priority over the saved layout.
                        if (!this.ShouldSerializeAutoHideSize())
                            this.AutoHideSize = stateInfo.ScaledAutoHideSize;
                        if (!this.ShouldSerializeDockedSize())
                            this.DockedSize = stateInfo.ScaledDockedSize;
                        if (!this.ShouldSerializeFloatingLocation())
                            this.FloatingLocation = stateInfo.FloatingLocation;
                        if (!this.ShouldSerializeFloatingSize())
                            this.FloatingSize = stateInfo.FloatingSize;

                        // A null saved Guid leaves the current Guid unchanged.
                        if (stateInfo.Guid != null)
                            this.Guid = stateInfo.Guid;
                        this.statePreservationInfo.AutoHideStateInfo = stateInfo.AutoHideStateInfo;
                        this.statePreservationInfo.DockedInsideHostStateInfo = stateInfo.DockedInsideHostStateInfo;
                        this.statePreservationInfo.DockedOutsideHostStateInfo = stateInfo.DockedOutsideHostStateInfo;
                        // This goes through the public State setter, not SetState. If the window
                        // is Active, the manager performs the change; otherwise only the stored
                        // state is updated.
                        this.State = stateInfo.State;
                    }
                }
            }
        }

        /// <summary>
        /// Returns a <see cref="DockObjectType"/> describing the type of object.
        /// </summary>
        /// <value>A <see cref="DockObjectType"/> describing the type of object.</value>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override DockObjectType DockObjectType
        {
            get { return DockObjectType.ToolWindow; }
        }

        /// <summary>
        /// Docks this <see cref="ToolWindow"/> to a target <see cref="IDockObject"/>.
        /// </summary>
        /// <param name="targetDockObject">The <see cref="IDockObject"/> to which this <see cref="ToolWindow"/> is to be docked.</param>
        /// <param name="dockOperationType">The <see cref="DockOperationType"/> for the operation.</param>
        public void DockTo(IDockObject targetDockObject, DockOperationType dockOperationType)
        {
            // The current DockedSize and this window's device DPI go with the request, so the
            // manager can size the docked result for the right DPI.
            this.dockManager.DockTo(new ToolWindow[] { this }, targetDockObject, dockOperationType, this.DockedSize, DpiHelper.GetDeviceDpi(this), true, null);
        }

        /// <summary>
        /// Called when the associated window has its scaling factor changed.
        /// </summary>
        /// <param name="scaleFactor">The <see cref="SizeF"/> that specifies the scaling factor of this window.</param>
        public override void DpiScaleChanged(SizeF scaleFactor)
        {
            base.DpiScaleChanged(scaleFactor);

            // The preservation info follows the new scale factor, so scaled sizes read afterwards
            // use the new DPI.
            this.StatePreservationInfo.DpiScaleFactor = scaleFactor;
        }

        /// <summary>
        /// Returns the location the tool window will be set to when it is in the floating state.
        /// </summary>
        /// <value>The location the tool window will be set to when it is in the floating state.</value>
        /// <remarks>Returns the value that was last set if the current state is floating.</remarks>
        [Category("Appearance")]
        [Description("The location of the tool window when it is in a floating state.")]
        public Point FloatingLocation
        {
            get { return this.statePreservationInfo.FloatingLocation; }
            set
            {
                // Unchanged values are skipped, so the floating form is not moved when the value
                // is the same.
                if (this.statePreservationInfo.FloatingLocation != value)
                {
                    this.statePreservationInfo.FloatingLocation = value;

                    // A new floating location moves the window at once only when it is currently
                    // hosted in a floating form. Otherwise it is just remembered for the next
                    // undock.
                    var floatingWindow = this.FindForm() as ToolWindowFloatingContainerForm;
                    if (floatingWindow != null)
                        floatingWindow.Location = value;
                }
            }
        }

        /// <summary>
        /// Resets the <see cref="ToolWindow"/>'s <see cref="FloatingLocation"/> property to its default value.
        /// </summary>
        public virtual void ResetFloatingLocation()
        {
            this.FloatingLocation = DefaultFloatingLocation;
        }

        /// <summary>
        /// Returns a value indicating whether the <see cref="ToolWindow.FloatingLocation"/> property should be persisted.
        /// </summary>
        /// <returns>
        /// <c>true</c> if the property should be persisted; otherwise, <c>false</c>.
        /// </returns>
        public virtual bool ShouldSerializeFloatingLocation()
        {
            // The location is compared against the shared static default, so changing
            // DefaultFloatingLocation changes which windows persist a location.
            return !this.FloatingLocation.Equals(DefaultFloatingLocation);
        }

        /// <summary>
        /// Returns the size the tool window will be set to when it is in the floating state.
        /// </summary>
        /// <value>The size the tool window will be set to when it is in the floating state.</value>
        /// <remarks>Returns the value that was last set if the current state is floating.</remarks>
        [Category("Appearance")]
        [Description("The size of the tool window when it is in a floating state.")]
        public Size FloatingSize
        {
            get { return this.statePreservationInfo.FloatingSize; }
            set
            {
                if (this.statePreservationInfo.FloatingSize != value)
                {
                    this.statePreservationInfo.FloatingSize = value;

                    var floatingWindow = this.FindForm() as ToolWindowFloatingContainerForm;
                    if (floatingWindow != null)
                        floatingWindow.Bounds = new Rectangle(floatingWindow.Location, value);
                }
            }
        }

        /// <summary>
        /// Resets the <see cref="ToolWindow"/>'s <see cref="FloatingSize"/> property to its default value.
        /// </summary>
        public virtual void ResetFloatingSize()
        {
            // The reset value is Size.Empty, not DefaultFloatingSize, so the fallback chain in
            // UndockedFloatingSizeResolved applies.
            this.FloatingSize = Size.Empty;
        }

        /// <summary>
        /// Returns a value indicating whether the <see cref="ToolWindow.FloatingSize"/> property should be persisted.
        /// </summary>
        /// <returns>
        /// <c>true</c> if the property should be persisted; otherwise, <c>false</c>.
        /// </returns>
        public virtual bool ShouldSerializeFloatingSize()
        {
            // An empty floating size means no size was set, so only a non-empty size is persisted.
            // UndockedFloatingSizeResolved treats empty the same way.
            return !this.FloatingSize.IsEmpty;
        }

        /// <summary>
        /// Gets or sets whether the tool window has more options available than the standard options.
        /// </summary>
        /// <value><c>true</c> if the tool window has more options available than the standard options; otherwise, <c>false</c>.</value>
        [Description("Whether the tool window has more options available than the standard options.")]
        [Category("Appearance")]
        [DefaultValue(DefaultableBoolean.Default)]
        public DefaultableBoolean HasOptions
        {
            get { return this.hasOptions; }
            set
            {
                if (this.hasOptions == value)
                    return;

                this.hasOptions = value;
                this.UpdateUI();
            }
        }

        /// <summary>
        /// Gets or sets whether the tool window displays a title bar when docked.
        /// </summary>
        /// <value><c>true</c> if the tool window displays a title bar when docked; otherwise, <c>false</c>.</value>
        [Description("Whether the tool window displays a title bar when docked.")]
        [Category("Appearance")]
        [DefaultValue(DefaultableBoolean.Default)]
        public DefaultableBoolean HasTitleBar
        {
            get { return this.hasTitleBar; }
            set
            {
                if (this.hasTitleBar != value)
                {
                    this.hasTitleBar = value;
                    this.UpdateUI();
                }
            }
        }

        /// <summary>
        /// Gets whether the specified <see cref="TabbedMdiWindowContextMenuItemType"/> should be "checked" in the context menu.
        /// </summary>
        /// <param name="menuItemType">A <see cref="TabbedMdiWindowContextMenuItemType"/> indicating the type of menu item to query.</param>
        /// <returns>
        ///     <c>true</c> if the specified menu item type should be checked; otherwise, <c>false</c>.
        /// </returns>
        public override bool IsMenuItemChecked(TabbedMdiWindowContextMenuItemType menuItemType)
        {
            switch (menuItemType)
            {
                case TabbedMdiWindowContextMenuItemType.AutoHide:
                    return this.State == ToolWindowState.AutoHide;
                case TabbedMdiWindowContextMenuItemType.Dockable:
                    // Both docked states count as checked for the single Dockable item.
                    return (this.State == ToolWindowState.DockableInsideHost) || (this.State == ToolWindowState.DockableOutsideHost);
                case TabbedMdiWindowContextMenuItemType.Floating:
                    return this.State == ToolWindowState.Floating;
                case TabbedMdiWindowContextMenuItemType.TabbedDocument:
                    return this.State == ToolWindowState.TabbedDocument;
            }

            return base.IsMenuItemChecked(menuItemType);
        }

        /// <summary>
        /// Gets whether the specified <see cref="TabbedMdiWindowContextMenuItemType"/> should be "enabled" in the context menu.
        /// </summary>
        /// <param name="menuItemType">A <see cref="TabbedMdiWindowContextMenuItemType"/> indicating the type of menu item to query.</param>
        /// <returns>
        ///     <c>true</c> if the specified menu item type should be enabled; otherwise, <c>false</c>.
        /// </returns>
        public override bool IsMenuItemEnabled(TabbedMdiWindowContextMenuItemType menuItemType)
        {
            switch (menuItemType)
            {
                case TabbedMdiWindowContextMenuItemType.AutoHide:
                    // While the window is not Active, these cases break out and the method returns
                    // false, so state-changing items stay disabled.
                    if (this.Active)
                        return this.CanAutoHideResolved && ((this.State == ToolWindowState.DockableInsideHost) || (this.State == ToolWindowState.AutoHide));
                    break;
                case TabbedMdiWindowContextMenuItemType.Dockable:
                    // Docking is enabled if any one of the four host sides is permitted.
                    if (this.Active) return (CanDockHostTopResolved || CanDockHostLeftResolved || CanDockHostBottomResolved || CanDockHostRightResolved);
                    break;
                case TabbedMdiWindowContextMenuItemType.Floating:
                    if (this.Active)
                    {
                        // Floating is never enabled in the designer.
                        if (this.DesignMode)
                            return false;
                        // Floating is not offered directly from auto-hide.
                        return this.CanFloatResolved && (this.State != ToolWindowState.AutoHide);
                    }
                    break;
                case TabbedMdiWindowContextMenuItemType.TabbedDocument:
                    if (this.Active && this.DockManager != null && this.State != ToolWindowState.AutoHide)
                    {
                        // A tool window cannot become a document in the designer or when the
                        // manager uses the ToolWindowInnerFill or Standard document styles.
                        if (this.DesignMode || (this.DockManager.DocumentMdiStyle == DocumentMdiStyle.ToolWindowInnerFill) || (this.DockManager.DocumentMdiStyle == DocumentMdiStyle.Standard))
                            return false;
                        return this.CanBecomeDocumentResolved;
                    }
                    break;
                case TabbedMdiWindowContextMenuItemType.CloseAllButThis:
                case TabbedMdiWindowContextMenuItemType.MoveToNextTabbedMdiContainer:
                case TabbedMdiWindowContextMenuItemType.MoveToPreviousTabbedMdiContainer:
                case TabbedMdiWindowContextMenuItemType.NewHorizontalTabbedMdiContainer:
                case TabbedMdiWindowContextMenuItemType.NewVerticalTabbedMdiContainer:
                    // These items act on tabbed document groups, so they apply only while the
                    // window is a tabbed document; otherwise the base decides.
                    if (this.State != ToolWindowState.TabbedDocument)
                        return false;
                    return base.IsMenuItemEnabled(menuItemType);
                default:
                    return base.IsMenuItemEnabled(menuItemType);
            }

            // Reached only from the state-changing cases when their conditions above were not met.
            return false;
        }

        /// <summary>
        /// Gets whether the specified <see cref="TabbedMdiWindowContextMenuItemType"/> should be visible in the context menu.
        /// </summary>
        /// <param name="menuItemType">A <see cref="TabbedMdiWindowContextMenuItemType"/> indicating the type of menu item to query.</param>
        /// <returns>
        ///     <c>true</c> if the specified menu item type should be visible; otherwise, <c>false</c>.
        /// </returns>
        public override bool IsMenuItemVisible(TabbedMdiWindowContextMenuItemType menuItemType)
        {
            switch (menuItemType)
            {
                case TabbedMdiWindowContextMenuItemType.AutoHide:
                case TabbedMdiWindowContextMenuItemType.Dockable:
                case TabbedMdiWindowContextMenuItemType.Floating:
                    return true;
                case TabbedMdiWindowContextMenuItemType.TabbedDocument:
                    if (this.DockManager == null)
                        return false;

                    // With the Standard document style, the item is shown but IsMenuItemEnabled
                    // keeps it disabled.
                    if (this.DockManager.DocumentMdiStyle == DocumentMdiStyle.Standard)
                        return true;

                    // The item is otherwise shown only with the Tabbed document style; any other
                    // style hides it.
                    return this.DockManager.DocumentMdiStyle == DocumentMdiStyle.Tabbed;
                case TabbedMdiWindowContextMenuItemType.CloseAllButThis:
                case TabbedMdiWindowContextMenuItemType.MoveToNextTabbedMdiContainer:
                case TabbedMdiWindowContextMenuItemType.MoveToPreviousTabbedMdiContainer:
                case TabbedMdiWindowContextMenuItemType.NewHorizontalTabbedMdiContainer:
                case TabbedMdiWindowContextMenuItemType.NewVerticalTabbedMdiContainer:
                    // Outside the tabbed-document state, these items are hidden; otherwise
                    // visibility is left to the base.
                    if (this.State != ToolWindowState.TabbedDocument)
                        return false;
                    break;
            }

            return base.IsMenuItemVisible(menuItemType);
        }

        /// <summary>
        /// Performs layout logic.
        /// </summary>
        /// <param name="e">An <see cref="LayoutEventArgs"/> that contains the event data.</param>
        protected override void OnLayout(LayoutEventArgs e)
        {
            // While SuspendOnLayout is set, base layout is skipped entirely, so child controls are
            // not arranged until layout runs again with it cleared.
            if (!this.suspendOnLayout)
                base.OnLayout(e);
        }

        /// <summary>
        /// This is called when a key-down is preprocessed, and is used to finish a drag-drop operations when the escape key is pressed.
        /// </summary>
        /// <param name="m">The Windows <see cref="T:System.Windows.Forms.Message"></see> to process.</param>
        /// <param name="keyData">One of the <see cref="T:System.Windows.Forms.Keys"></see> values that represents the key to process.</param>
        /// <returns>true if the character was processed by the control; otherwise, false.</returns>
        protected override bool ProcessCmdKey(ref Message m, Keys keyData)
        {
            // Capture means a drag is in progress. Escape, either Windows key or Alt ends the drag
            // with the terminate flag set. The key is still passed to the base afterwards.
            if (this.Capture && ((keyData == Keys.Escape) || (keyData == Keys.LWin) || (keyData == Keys.RWin) || (keyData == (Keys.Menu | Keys.Alt))))
                this.dockManager.ToolWindowDragTerminate(true);

            return base.ProcessCmdKey(ref m, keyData);
        }

        /// <summary>
        /// Gets or sets the <see cref="ToolWindowState"/> the tool window will be drawn in.
        /// </summary>
        /// <value>The <see cref="ToolWindowState"/> the tool window will be drawn in.</value>
        [Category("Data")]
        [Description("A tool window state.")]
        [DefaultValue(ToolWindowState.DockableInsideHost)]
        [Browsable(false)]
        public ToolWindowState State
        {
            get { return this.statePreservationInfo.State; }
            set
            {
                if (this.statePreservationInfo.State != value)
                {
                    // This records the last non-undocked state the same way SetState does, so both
                    // routes keep LastNonUndockedState consistent.
                    switch (this.statePreservationInfo.State)
                    {
                        case ToolWindowState.DockableInsideHost:
                        case ToolWindowState.Floating:
                        case ToolWindowState.TabbedDocument:
                            this.lastNonUndockedState = this.statePreservationInfo.State;
                            break;
                    }

                    // An Active window is moved by the manager, which is responsible for updating
                    // the stored state. An inactive window just records the value, which is
                    // applied when it is later shown.
                    if (this.Active)
                        this.dockManager.ChangeToolWindowState(this, value);
                    else
                        this.statePreservationInfo.State = value;
                }
            }
        }

        /// <summary>
        /// Gets the <see cref="TabbedMdiContainer"/> within which the <see cref="TabbedMdiWindow"/> is contained.
        /// </summary>
        /// <value>The <see cref="TabbedMdiContainer"/> within which the <see cref="TabbedMdiWindow"/> is contained; otherwise <c>null</c> if the window isn't contained within one.</value>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public override TabbedMdiContainer TabbedMdiContainer
        {
            get
            {
                // The window counts as inside a TabbedMdiContainer only through the exact chain
                // TabStripPage, then TabStrip, then container. Any other parent gives null.
                if (this.Parent is TabStripPage result)
                {
                    if (result.Parent is TabStrip tabStrip)
                    {
                        if (tabStrip.Parent is TabbedMdiContainer container)
                            return container;
                    }
                }

                return null;
            }
        }

        /// <summary>
        /// Returns the <see cref="string"/> representation of the <see cref="ToolWindow"/>, which is the value of the <see cref="Key"/>.
        /// </summary>
        /// <returns>The <see cref="string"/> representation of the <see cref="ToolWindow"/>.</returns>
        public override string ToString()
        {
            // The Key is formatted into a fixed string, so a null Key still yields a string.
            return string.Format(SR.GetString("䌔쎂答讆轈鋎趐伒팔策試趌鋎趐"), this.Key);
        }

        /// <summary>
        /// Returns the container control this <see cref="ToolWindow"/> is contained within when in a docked state.
        /// </summary>
        /// <value>The container control this <see cref="ToolWindow"/> is contained within when in a docked state.</value>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public ToolWindowContainer ToolWindowContainer
        {
            get
            {
                if (this.Parent != null)
                {
                    // A ToolWindowContainer is either the direct parent or reached through a tab
                    // page and tab strip when several windows share the container.
                    if (this.Parent is TabStripPage)
                    {
                        if (this.Parent.Parent is TabStrip)
                        {
                            if (this.Parent.Parent.Parent is ToolWindowContainer)
                                return (ToolWindowContainer)this.Parent.Parent.Parent;
                        }
                    }
                    else if (this.Parent is ToolWindowContainer)
                        return (ToolWindowContainer)this.Parent;
                }

                return null;
            }
        }

        /// <summary>
        /// Undocks this <see cref="ToolWindow"/> to a floating state.
        /// </summary>
        /// <remarks>If the tool window is not in an undocked state, this method returns without any operations being made.</remarks>
        public void Undock()
        {
            Rectangle floatingBounds = Rectangle.Empty;

            // Empty bounds are passed, leaving the floating bounds for the manager to decide.
            this.dockManager.UndockTo(new ToolWindow[] { this }, floatingBounds, true, this, false);
        }

        /// <summary>
        /// Updates the UI elements, such as title bars, within the <see cref="TabbedMdiWindow"/> to reflect changes in its state.
        /// </summary>
        protected internal override void UpdateUI()
        {
            // Title-bar changes go to whichever container draws the bar; only without one does the
            // base update run.
            if (this.ToolWindowContainer != null)
                this.ToolWindowContainer.UpdateTitleBar();
            else if (this.AutoHideContainer != null)
                this.AutoHideContainer.UpdateTitleBar();
            else
                base.UpdateUI();
        }

        #region ToolWindowStatePreservationInfo Class

        /// <summary>
        /// Represents information about a <see cref="ToolWindow"/>'s states for state preservation.
        /// </summary>
        [Serializable()]
        internal class ToolWindowStatePreservationInfo
        {
            /// <summary>
            /// Unscaled sizes start from the static defaults as they are at construction time.
            /// </summary>
            private Size unscaledAutoHideSize = DefaultAutoHideSize;
            private Size unscaledDockedSize = DefaultDockedSize;
            internal ToolWindowAutoHideStateInfo AutoHideStateInfo;                                     // Stores information about the auto-hide state of the tool window
            internal ToolWindowDockedStateInfo DockedInsideHostStateInfo;                               // Stores information about the docked state of the tool window when it is docked inside of the host container control
            internal ToolWindowDockedStateInfo DockedOutsideHostStateInfo;                              // Stores information about the docked state of the tool window when it is docked outside of the host container control
            internal SizeF DpiScaleFactor;
            internal Point FloatingLocation;
            internal Size FloatingSize;
            internal string Guid = null;
            /// <summary>
            /// The initial state is DockableInsideHost, matching the State property's DefaultValue.
            /// </summary>
            internal ToolWindowState State;

            /// <summary>
            /// Initializes a new instance of the <see cref="ToolWindowStatePreservationInfo"/> class.
            /// </summary>
            public ToolWindowStatePreservationInfo()
            {
                // New info starts at the system DPI scale. The DockManager setter and
                // DpiScaleChanged replace it with the window's own factor.
                this.DpiScaleFactor = DpiHelper.GetSystemDpiScale();
                this.FloatingLocation = DefaultFloatingLocation;
                this.FloatingSize = Size.Empty;
                this.State = ToolWindowState.DockableInsideHost;
                this.AutoHideStateInfo = new ToolWindowAutoHideStateInfo();
                // The constructor argument tells the inside-host and outside-host docked state
                // apart.
                this.DockedInsideHostStateInfo = new ToolWindowDockedStateInfo(true);
                this.DockedOutsideHostStateInfo = new ToolWindowDockedStateInfo(false);
            }

            internal Size ScaledAutoHideSize
            {
                // Sizes are stored unscaled and converted through DpiScaleFactor on every read and
                // write, so a saved size follows the window's current DPI instead of the DPI it
                // was saved at.
                get { return DpiHelper.ScaleSize(this.unscaledAutoHideSize, this.DpiScaleFactor); }
                // Writing a scaled size stores it descaled by the current factor. Reading it back
                // at the same factor gives the value that was set, give or take rounding in the
                // DpiHelper conversion.
                set { this.unscaledAutoHideSize = DpiHelper.DescaleSize(value, this.DpiScaleFactor); }
            }

            internal Size ScaledDockedSize
            {
                get { return DpiHelper.ScaleSize(this.unscaledDockedSize, this.DpiScaleFactor); }
                set { this.unscaledDockedSize = DpiHelper.DescaleSize(value, this.DpiScaleFactor); }
            }

            internal Size UnscaledAutoHideSize
            {
                get { return this.unscaledAutoHideSize; }
                set { this.unscaledAutoHideSize = value; }
            }

            internal Size UnscaledDockedSize
            {
                get { return this.unscaledDockedSize; }
                set { this.unscaledDockedSize = value; }
            }
        }
        #endregion
    }
}
