namespace QuaneniaSoftware.UI.WinForms.Controls.Docking
{
    using System;
    using System.Drawing;
    using System.Drawing.Design;
    using System.Windows.Forms;
    using System.ComponentModel;
    using System.ComponentModel.Design;
    using QuaneniaSoftware.UI.WinForms;
    using QuaneniaSoftware.UI.WinForms.Drawing;
    using QuaneniaSoftware.UI.WinForms.Controls.Primitives;
    using QuaneniaSoftware.Products.Docking;
    using QuaneniaSoftware.Win32;

    /// <summary>
    /// Represents a tabbed document window.
    /// </summary>
    /// <remarks>
    /// Properties such as <see cref="Text"/>, <see cref="Image"/> and others are used
    /// to populate the document window's tab within the <see cref="TabbedMdiContainer"/>.
    /// Other properties such as <see cref="StandardMdiBounds"/> are used
    /// when the window is shown as a standard MDI form.  Both sets of properties can be assigned independently.
    /// </remarks>
    [ToolboxItem(false)]
    [Designer("System.Windows.Forms.Design.DocumentDesigner, System.Design", typeof(IRootDesigner))]
    public abstract class TabbedMdiWindow : UIContainerControl, IDockObject, IImageListProvider
    {
        internal static readonly Rectangle DefaultStandardMdiBounds = new Rectangle(0, 0, 300, 300);

        private bool                        isActive;
        private BackgroundFill              backgroundFill;
        private SimpleBorder                border;
        /// <summary>
        /// Default means the answer comes from the DockManager settings; see CanCloseResolved.
        /// </summary>
        private DefaultableBoolean          canClose = DefaultableBoolean.Default;
        private Image                       contextImage;
        private TabbedMdiWindowCreationMethod creationMethod;
        private string                      guid;
        private Image                       image;
        /// <summary>
        /// -1 means no index is set. GetImage treats any negative value the same way.
        /// </summary>
        private int                         imageIndex = -1;
        private bool                        isInitialized;
        private string                      key;
        /// <summary>
        /// This starts at construction time, so windows that have never been focused still have a
        /// time to compare.
        /// </summary>
        private DateTime                    lastFocusedDateTime  = DateTime.Now;
        private Rectangle                   standardMdiBounds;
        private string                      titleBarText;
        private string                      toolTipText;

        /// <summary>
        /// Fires after the window is activated from an inactive state and is visible.
        /// </summary>
        [
        Description("Occurs after the window is activated from an inactive state and is visible."),
        Category("Action")
        ]
        public event TabbedMdiWindowEventHandler Activated;

        /// <summary>
        /// Fires before the window is activated from an inactive state.
        /// </summary>
        [
        Description("Occurs before the window is activated from an inactive state."),
        Category("Action")
        ]
        public event TabbedMdiWindowEventHandler Activating;

        /// <summary>
        /// Fires after the window state is deactivated from an active state.
        /// </summary>
        [
        Description("Occurs after the window is deactivated from an active state."),
        Category("Action")
        ]
        public event TabbedMdiWindowEventHandler Closed;

        /// <summary>
        /// Fires before the window state is deactivated from an active state.
        /// </summary>
        [
        Description("Occurs before the window is deactivated from an active state."),
        Category("Action")
        ]
        public event TabbedMdiWindowClosingEventHandler Closing;

        /// <summary>
        /// Fires before the window is first activated, allowing for lazy initialization of the window.
        /// </summary>
        [
        Description("Occurs before the window is activated for the first time, allowing for lazy initialization of the window."),
        Category("Action")
        ]
        public event TabbedMdiWindowEventHandler Initializing;

        /// <summary>
        /// Fires after the window's State property has changed.
        /// </summary>
        [
        Description("Occurs after the window's State property has changed."),
        Category("Action")
        ]
        public event TabbedMdiWindowEventHandler StateChanged;

        /// <summary>
        /// Initializes a new instance of the <see cref="TabbedMdiWindow"/> class.
        /// </summary>
        /// <param name="creationMethod">The <see cref="TabbedMdiWindowCreationMethod"/>.</param>
        protected TabbedMdiWindow(TabbedMdiWindowCreationMethod creationMethod) : base()
        {
            // Initialize fields
            this.creationMethod = creationMethod;

            // Initialize control state
            SetStyle(ControlStyles.ContainerControl, true);
            // Being selectable lets the window take focus itself, which the focus-forwarding step
            // in WndProc depends on.
            SetStyle(ControlStyles.Selectable, true);

            // Generate a new guid for this window
            guid = System.Guid.NewGuid().ToString();

            // Initialize size related properties
            ResetStandardMdiBounds();
        }

        /// <summary>
        /// Gets or sets the <see cref="DockManager"/> that manages the window.
        /// </summary>
        public abstract DockManager DockManager { get; set; }

        /// <summary>
        /// Gets the <see cref="DockObjectType"/> of the window.
        /// </summary>
        public abstract DockObjectType DockObjectType { get; }

        /// <summary>
        /// Gets the <see cref="TabbedMdiContainer"/> that contains the window, if any.
        /// </summary>
        public abstract TabbedMdiContainer TabbedMdiContainer { get; }

        /// <summary>
        /// Gets an <see cref="ImageList"/> control to be used when a <see cref="Image"/> is not explicitly specified.
        /// </summary>
        /// <returns>
        /// An <see cref="ImageList"/> control to be used when a <see cref="Image"/> is not explicitly specified.
        /// </returns>
        ImageList IImageListProvider.GetImageList(object requestor, object context) {
            // Images for ImageIndex come only from the manager's image list. A window without a
            // DockManager has none.
            if (this.DockManager != null)
                return this.DockManager.ImageList;
            return null;
        }

        private void BackgroundFill_PropertyChanged(object sender, EventArgs e) {
            Invalidate(InvalidationLevels.Renderer, InvalidationTypes.OwnerDraw);
        }

        /// <summary>
        /// Gets a value indicating whether the window can be closed, taking all factors into account.
        /// </summary>
        /// <returns>A value indicating whether the window can be closed, taking all factors into account.</returns>
        internal bool CanCloseResolved {
            get {
				// An explicit True or False always wins. Default defers to the manager's per-type
				// setting: document windows use DocumentWindowsCanClose and all other types use
				// ToolWindowsCanClose.
				switch (canClose) {
					case DefaultableBoolean.True:
						return true;
					
					case DefaultableBoolean.False:
						return false;

					default:
						if (this.DockManager != null)
						{
							if (this.DockObjectType == DockObjectType.DocumentWindow)
								return this.DockManager.DocumentWindowsCanClose;
							return this.DockManager.ToolWindowsCanClose;
						}
						break;
				}
			// With Default and no DockManager, the window counts as closable.
			return true;
			}
		}

        /// <summary>
        /// Gets or sets the unique ID assigned to the <see cref="TabbedMdiWindow"/>.
        /// </summary>
        internal string Guid {
			get { return guid; }
			set { guid = value; }
		}

        /// <summary>
        /// Gets or sets the <see cref="DateTime"/> that the <see cref="UI.WinForms.Controls.Docking.TabbedMdiWindow"/> was last focused.
        /// </summary>
        internal DateTime LastFocusedDateTime {
			get { return lastFocusedDateTime; }
			set {
				if (lastFocusedDateTime != value) {
					lastFocusedDateTime = value;
				}
			}
		}

        /// <summary>
        /// Sets whether the window is active.
        /// </summary>
        internal void SetActive(bool value) {
			isActive = value;
		}

        /// <summary>
        /// Sets whether the window has already been initialized.
        /// </summary>
        internal void SetIsInitialized(bool value) {
			isInitialized = value;
		}

        /// <summary>
        /// When overridden in a derived class, sets focus and activate or deactivate the tabbed window, if the tabbed window can be activated.
        /// </summary>
        /// <param name="focus">A value indicating whether the window has focus when activated.</param>
        public abstract void Activate(bool focus);

        /// <summary>
        /// Activates the window with focus, if the tabbed window can be activated.
        /// </summary>
        public void Activate() {
            // This overload always requests focus.
            Activate(true);
        }

        /// <summary>
        /// Gets a value indicating whether the window is active.
        /// </summary>
        /// <value><see langword="true"/> if the <see cref="UI.WinForms.Controls.Docking.TabbedMdiWindow"/> is active; otherwise, <see langword="false"/>.</value>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool Active {
            get { return isActive; }
        }

        /// <summary>
        /// Gets or sets the background to render behind the window.
        /// </summary>
        /// <value>The background to render behind the window.</value>
        [
        Category("Appearance"),
        Description("The BackgroundFill for the window.")
        ]
        public BackgroundFill BackgroundFill {
            get {
                return backgroundFill;
            }
            set {
                // The handler is detached from the old fill before the field is replaced. If this
                // order were reversed, the old fill would keep this window alive and keep
                // triggering repaints.
                if (backgroundFill != value) {
                    if (backgroundFill != null)
                        backgroundFill.PropertyChanged -= new EventHandler(this.BackgroundFill_PropertyChanged);
                    backgroundFill = value;
                    if (backgroundFill != null)
                        backgroundFill.PropertyChanged += new EventHandler(this.BackgroundFill_PropertyChanged);
                    // Assigning null is allowed. It just removes the handler and repaints.
                    Invalidate(InvalidationLevels.Renderer, InvalidationTypes.OwnerDraw);
                }
            }
        }

        /// <summary>
        /// Resets the <see cref="BackgroundFill"/> property to its default value.
        /// </summary>
        public virtual void ResetBackgroundFill() {
            BackgroundFill = null;
        }

        /// <summary>
        /// Determines whether the <see cref="BackgroundFill"/> property should be serialized.
        /// </summary>
        /// <returns>
        /// <see langword="true"/> if the <see cref="BackgroundFill"/> property should be serialized; otherwise, <see langword="false"/>.
        /// </returns>
        public virtual bool ShouldSerializeBackgroundFill() {
            return (BackgroundFill != null);
        }

        /// <summary>
        /// Gets or sets the border for the window.
        /// </summary>
        /// <value>The border for the window.</value>
        [
        Category("Appearance"),
        Description("The SimpleBorder for the window.")
        ]
        public SimpleBorder Border {
            get {
                return border;
            }
            set {
                // The border reuses the background-fill change handler, so a border property
                // change triggers the same renderer repaint.
                if (border != value) {
                    if (border != null)
                        border.PropertyChanged -= new EventHandler(this.BackgroundFill_PropertyChanged);
                    border = value;
                    if (border != null)
                        border.PropertyChanged += new EventHandler(this.BackgroundFill_PropertyChanged);
                    // Layout is also invalidated because the border width shrinks
                    // DisplayRectangle.
                    Invalidate(InvalidationLevels.Renderer, InvalidationTypes.OwnerDraw | InvalidationTypes.Layout);
                }
            }
        }

        /// <summary>
        /// Resets the <see cref="Border"/> property to its default value.
        /// </summary>
        public virtual void ResetBorder() {
            Border = null;
        }

        /// <summary>
        /// Determines whether the <see cref="Border"/> property should be serialized.
        /// </summary>
        /// <returns>
        /// <see langword="true"/> if the <see cref="Border"/> property should be serialized; otherwise, <see langword="false"/>.
        /// </returns>
        public virtual bool ShouldSerializeBorder() {
            return (Border != null);
        }

        /// <summary>
        /// Gets or sets a value indicating whether the tabbed window may be closed.
        /// </summary>
        /// <value>The default is <see cref="DefaultableBoolean.Default"/>.</value>
        [
        Category("Behavior"),
        Description("Whether the window may be closed."),
        DefaultValue((object)DefaultableBoolean.Default)
        ]
        public DefaultableBoolean CanClose {
            get {
                return canClose;
            }
            set {
                if (canClose != value) {
                    canClose = value;
                    UpdateUI();
                }
            }
        }

        /// <summary>
        /// Closes the window using the <see cref="TabbedMdiWindowCloseReason.Programmatic"/> reason.
        /// </summary>
        public void Close() {
            // Calling Close() without a reason is treated as a programmatic close.
            Close(TabbedMdiWindowCloseReason.Programmatic);
        }

        /// <summary>
        /// When overridden in a derived class, closes the tabbed window using the specified <see cref="TabbedMdiWindowCloseReason"/>.
        /// </summary>
        /// <param name="reason">One of the <see cref="TabbedMdiWindowCloseReason"/> values.</param>
        public abstract void Close(TabbedMdiWindowCloseReason reason);

        /// <summary>
        /// Gets or sets the context image that is displayed for the window on the opposite side of the tab.
        /// </summary>
        /// <value>The 16x16 image that is displayed for the window on the opposite side of the tab.</value>
        /// <remarks>
        /// To set the <see cref="ContextImage"/> from an <see cref="ImageList"/> control, use the <see cref="DockManager"/>
        /// component's <see cref="DockManager.ImageList"/> property for the <see cref="IImageListProvider"/> interface implementation.
        /// </remarks>
        [
        Category("Appearance"),
        Description("The context image that is displayed for the window on the opposite side of the tab."),
        DefaultValue((Image)null)
        ]
        public Image ContextImage {
            get {
                return contextImage;
            }
            set {
                if (contextImage != value) {
                    contextImage = value;
                    UpdateUI();
                }
            }
        }

        /// <summary>
        /// Gets the <see cref="TabbedMdiWindowCreationMethod"/> used to create the window.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public TabbedMdiWindowCreationMethod CreationMethod {
            get {
                return creationMethod;
            }
        }

        /// <summary>
        /// Gets the default size.
        /// </summary>
        /// <value>The default size.</value>
        protected override Size DefaultSize {
            get {
                // Every window, document windows included, defaults to the docked size of a tool
                // window.
                return ToolWindow.DefaultDockedSize;
            }
        }

        /// <summary>
        /// Gets the display rectangle taking into account the border.
        /// </summary>
        public override Rectangle DisplayRectangle {
            get {
                var rect = base.DisplayRectangle;
                // A null border counts as zero width. For example, a width of 2 on a 100x80 client
                // area gives a 96x76 display rectangle, offset by 2 on each side.
                int borderWidth = (border != null ? border.GetBorderWidth() : 0);
                if (borderWidth > 0)
                    rect.Inflate(-borderWidth, -borderWidth);
                return rect;
            }
        }

        /// <summary>
        /// Gets the <see cref="Image"/> to use, taking into account values for properties <see cref="Image"/>
        /// and <see cref="ImageIndex"/>.
        /// </summary>
        /// <returns>A <see cref="Image"/> to use, taking into account values for properties <see cref="Image"/>
        /// and <see cref="ImageIndex"/>.</returns>
        public Image GetImage() {
            // An explicit Image always takes priority over ImageIndex.
            if (image != null)
                return image;

            // An index of -1, or an index at or beyond the list count, yields null instead of
            // throwing. No image list is available when there is no DockManager.
            if (imageIndex > -1) {
                var imageList = ((IImageListProvider)this).GetImageList(this, null);
                if ((imageList != null) && (imageIndex < imageList.Images.Count))
                    return imageList.Images[imageIndex];
            }

            return null;
        }

        /// <summary>
        /// Gets or sets the <see cref="Image"/> to use to represent the window.
        /// </summary>
        /// <value>The <see cref="Image"/> to use to represent the window.</value>
        /// <remarks>
        /// To set the <see cref="Image"/> from an <see cref="ImageList"/> control, use the <see cref="DockManager"/>
        /// component's <see cref="DockManager.ImageList"/> property for the <see cref="IImageListProvider"/> interface implementation.
        /// </remarks>
        [
        Category("Appearance"),
        Description("The image of the window."),
        DefaultValue((Image)null)
        ]
        public Image Image {
            get {
                return image;
            }
            set {
                if (image != value) {
                    image = value;
                    UpdateUI();
                }
            }
        }

        /// <summary>
        /// Gets or sets the index of an image within an <see cref="ImageList"/> to be displayed
        /// if the <see cref="Image"/> property is not set.
        /// </summary>
        /// <value>The index of an image within an <see cref="ImageList"/> to be displayed
        /// if the <see cref="Image"/> property is not set.  The default value is -1.</value>
        [
        Category("Appearance"),
        Description("The index of an image within an ImageList to be displayed."),
        DefaultValue(-1),
        Editor("QuaneniaSoftware.Products.Shared.Design.Editors.ImageIndexEditor, QuaneniaSoftware.Shared.WinForms.Design, Version=25.1.0.0, Culture=neutral, PublicKeyToken=c27e062d3c1a4763", typeof(UITypeEditor)),
        ImageIndex(),
        TypeConverter(typeof(System.Windows.Forms.ImageIndexConverter))
        ]
        public int ImageIndex {
            get {
                return imageIndex;
            }
            set {
                if (imageIndex != value) {
                    imageIndex = value;
                    UpdateUI();
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether the window has already been initialized.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public bool IsInitialized {
            get { return isInitialized; }
        }

        /// <summary>
        /// Returns whether a <see cref="TabbedMdiWindowContextMenuItemType"/> is checked.
        /// </summary>
        /// <param name="menuItemType">The <see cref="TabbedMdiWindowContextMenuItemType"/> to check.</param>
        /// <returns><see langword="true"/> if the <see cref="TabbedMdiWindowContextMenuItemType"/> is checked; otherwise, <see langword="false"/>.</returns>
        public virtual bool IsMenuItemChecked(TabbedMdiWindowContextMenuItemType menuItemType) {
            return false;
        }

        /// <summary>
        /// Returns whether a <see cref="TabbedMdiWindowContextMenuItemType"/> is enabled.
        /// </summary>
        /// <param name="menuItemType">The <see cref="TabbedMdiWindowContextMenuItemType"/> to check.</param>
        /// <returns><see langword="true"/> if the <see cref="TabbedMdiWindowContextMenuItemType"/> is enabled; otherwise, <see langword="false"/>.</returns>
        public virtual bool IsMenuItemEnabled(TabbedMdiWindowContextMenuItemType menuItemType) {
            switch (menuItemType) {
                case TabbedMdiWindowContextMenuItemType.Close:
                    // An inactive window always reports Close as disabled, even if it could
                    // otherwise be closed.
                    return (this.Active ? this.CanCloseResolved : false);
                case TabbedMdiWindowContextMenuItemType.CloseAllButThis:
                    // This is enabled only when at least one other open document could actually
                    // close. A lone document, or other documents whose resolved CanClose is false,
                    // leave it disabled. The loop stops at the first closable match.
                    if (this.Active && (this.DockManager != null) && (this.DockManager.ActiveDocuments.Count > 1)) {
                        bool canCloseAny = false;
                        foreach (TabbedMdiWindow document in this.DockManager.ActiveDocuments) {
                            if (document != this) {
                                if (document.CanCloseResolved) {
                                    canCloseAny = true;
                                    break;
                                }
                            }
                        }
                        return canCloseAny;
                    }
                    return false;
                case TabbedMdiWindowContextMenuItemType.NewHorizontalTabbedMdiContainer:
                case TabbedMdiWindowContextMenuItemType.NewVerticalTabbedMdiContainer:
                case TabbedMdiWindowContextMenuItemType.MoveToNextTabbedMdiContainer:
                case TabbedMdiWindowContextMenuItemType.MoveToPreviousTabbedMdiContainer:
                    // Enabled state for the container commands follows visibility exactly, so a
                    // visible command is never shown greyed out.
                    return this.IsMenuItemVisible(menuItemType);
                default:
                    break;
            }
            // Menu item types not handled above are disabled by default. Derived classes override
            // this method to enable their own items.
            return false;
        }

        /// <summary>
        /// Returns whether a <see cref="TabbedMdiWindowContextMenuItemType"/> is visible.
        /// </summary>
        /// <param name="menuItemType">The <see cref="TabbedMdiWindowContextMenuItemType"/> to check.</param>
        /// <returns><see langword="true"/> if the <see cref="TabbedMdiWindowContextMenuItemType"/> is visible; otherwise, <see langword="false"/>.</returns>
        public virtual bool IsMenuItemVisible(TabbedMdiWindowContextMenuItemType menuItemType) {
            switch (menuItemType) {
                case TabbedMdiWindowContextMenuItemType.Close:
                case TabbedMdiWindowContextMenuItemType.CloseAllButThis:
                    return true;

                case TabbedMdiWindowContextMenuItemType.NewHorizontalTabbedMdiContainer:
                case TabbedMdiWindowContextMenuItemType.NewVerticalTabbedMdiContainer:
                case TabbedMdiWindowContextMenuItemType.MoveToNextTabbedMdiContainer:
                case TabbedMdiWindowContextMenuItemType.MoveToPreviousTabbedMdiContainer:
                    break;

                default:
                    return false;
            }

            // Container commands only apply to an active window in a tabbed MDI area that allows multiple groups
            if ((!this.Active) || (this.DockManager == null) || (this.DockManager.DocumentMdiStyle != DocumentMdiStyle.Tabbed) ||
                (!this.DockManager.MultipleTabbedMdiGroupsEnabled) || (this.TabbedMdiContainer == null))
                return false;

            // The container commands need either a split this window can leave (more than one tab
            // here) or another group to move into (more than one container). With a single tab in
            // the only container, none of the four commands applies.
            bool hasMultipleWindows = (this.TabbedMdiContainer.TabbedMdiWindows.Count > 1);
            int index = this.DockManager.TabbedMdiRootContainer.TabbedMdiContainers.IndexOf(this.TabbedMdiContainer);
            int count = this.DockManager.TabbedMdiRootContainer.TabbedMdiContainers.Count;
            if ((!hasMultipleWindows) && (count <= 1))
                return false;

            switch (menuItemType) {
                case TabbedMdiWindowContextMenuItemType.NewHorizontalTabbedMdiContainer:
                    if (!hasMultipleWindows)
                        return false;
                    // A new horizontal group is offered only when the root has a single group or
                    // is already horizontal, so a split never mixes orientations in the root. For
                    // example, with 2 groups in a vertical root, only the vertical command stays
                    // visible.
                    return ((count == 1) || (this.DockManager.TabbedMdiRootContainer.Orientation == Orientation.Horizontal));

                case TabbedMdiWindowContextMenuItemType.NewVerticalTabbedMdiContainer:
                    if (!hasMultipleWindows)
                        return false;
                    return ((count == 1) || (this.DockManager.TabbedMdiRootContainer.Orientation == Orientation.Vertical));

                case TabbedMdiWindowContextMenuItemType.MoveToNextTabbedMdiContainer:
                    // The index comes from the root's container list. With 3 containers, "next" is
                    // visible at index 0 or 1 and hidden at index 2. "Previous" below is hidden
                    // only at index 0.
                    return (index < count - 1);

                case TabbedMdiWindowContextMenuItemType.MoveToPreviousTabbedMdiContainer:
                    return (index > 0);

                default:
                    break;
            }

            return false;
        }

        /// <summary>
        /// Gets or sets the text tag that is used to uniquely reference an object inside a collection of objects.
        /// </summary>
        /// <remarks>This tag is used by the SelectObject method of a <see cref="DockManager"/>.</remarks>
        /// <value>The text tag that is used to uniquely reference an object inside a collection of objects.</value>
        [
        Category("Data"),
        Description("A string-based key that identifies an object within its parent collection."),
        DefaultValue((string)null)
        ]
        public string Key {
            get {
                return key;
            }
            set {
                if (key != value) {
                    // Make sure there isn't already another window with this key
                    if (this.DockManager != null) {
                        object toolWindow = this.DockManager.ToolWindows[value];
                        object documentWindow = this.DockManager.DocumentWindows[value];
                        // The comparisons are reference comparisons through object, so a different
                        // window with the same key is always rejected.
                        if (((toolWindow != null) && (toolWindow != (object)this)) || ((documentWindow != null) && (documentWindow != (object)this)))
                            throw new ApplicationException(string.Format(SR.GetString(SRName.DockingCannotAssignDuplicateKey), value));
                    }

                    // The field changes only after the duplicate check passes, so a rejected value
                    // leaves the old key in place.
                    key = value;
                }
            }
        }

        /// <summary>
        /// Moves the <see cref="TabbedMdiWindow"/> to a new <see cref="TabbedMdiContainer"/> above its current <see cref="TabbedMdiContainer"/>.
        /// </summary>
        /// <exception cref="System.InvalidOperationException">
        /// The window is not within a tabbed MDI container.
        /// </exception>
        public void MoveToNewHorizontalTabbedMdiContainer() {
            // This forwards straight to the manager. With no DockManager set, the call fails with
            // a null reference rather than the documented exception.
            DockManager.MoveTabbedMdiWindowToNewTabbedMdiContainer(this, Orientation.Horizontal);
        }

        /// <summary>
        /// Moves the <see cref="TabbedMdiWindow"/> to a new <see cref="TabbedMdiContainer"/> to the right of the current <see cref="TabbedMdiContainer"/>.
        /// </summary>
        /// <exception cref="System.InvalidOperationException">
        /// The window is not within a tabbed MDI container.
        /// </exception>
        public void MoveToNewVerticalTabbedMdiContainer() {
            DockManager.MoveTabbedMdiWindowToNewTabbedMdiContainer(this, Orientation.Vertical);
        }

        /// <summary>
        /// Moves the <see cref="TabbedMdiWindow"/> to the next adjacent<see cref="TabbedMdiContainer"/>.
        /// </summary>
        /// <exception cref="System.InvalidOperationException">
        /// The window is not within a tabbed MDI container.
        /// </exception>
        public void MoveToNextTabbedMdiContainer() {
            DockManager.MoveTabbedMdiWindowToAdjacentTabbedMdiContainer(this, true);
        }

        /// <summary>
        /// Moves the <see cref="TabbedMdiWindow"/> to a different position in the current <see cref="TabbedMdiContainer"/>.
        /// </summary>
        /// <param name="index">The index position to move the window to.</param>
        public void MoveToPositionInTabbedMdiContainer(int index) {
            DockManager.MoveTabbedMdiWindowToPositionInTabbedMdiContainer(this, index);
        }

        /// <summary>
        /// Moves the <see cref="TabbedMdiWindow"/> to the previous adjacent<see cref="TabbedMdiContainer"/>.
        /// </summary>
        /// <exception cref="System.InvalidOperationException">
        /// The window is not within a tabbed MDI container.
        /// </exception>
        public void MoveToPreviousTabbedMdiContainer() {
            DockManager.MoveTabbedMdiWindowToAdjacentTabbedMdiContainer(this, false);
        }

        /// <summary>
        /// Invokes the <see cref="Activated"/> event.
        /// </summary>
        /// <param name="e">A <see cref="TabbedMdiWindowEventArgs"/> that contains the event data.</param>
        protected internal virtual void OnActivated(TabbedMdiWindowEventArgs e) {
            Activated?.Invoke(this, e);
        }

        /// <summary>
        /// Invokes the <see cref="Activating"/> event.
        /// </summary>
        /// <param name="e">A <see cref="TabbedMdiWindowEventArgs"/> that contains the event data.</param>
        protected internal virtual void OnActivating(TabbedMdiWindowEventArgs e) {
            Activating?.Invoke(this, e);
        }

        /// <summary>
        /// Invokes the <see cref="Closing"/> event.
        /// </summary>
        /// <param name="e">A <see cref="TabbedMdiWindowClosingEventArgs"/> that contains the event data.</param>
        protected internal virtual void OnClosing(TabbedMdiWindowClosingEventArgs e) {
            Closing?.Invoke(this, e);
        }

        /// <summary>
        /// Invokes the <see cref="Closed"/> event.
        /// </summary>
        /// <param name="e">A <see cref="TabbedMdiWindowEventArgs"/> that contains the event data.</param>
        protected internal virtual void OnClosed(TabbedMdiWindowEventArgs e) {
            Closed?.Invoke(this, e);
        }

        /// <summary>
        /// Raises the <see cref="Control.Enter"/> event.
        /// </summary>
        /// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
        protected override void OnEnter(EventArgs e) {
            base.OnEnter(e);
            // The manager is told about focus on every Enter. This is how focus reaches the
            // manager, and LastFocusedDateTime has no other setter here.
            if (this.DockManager != null)
                this.DockManager.NotifyTabbedMdiWindowFocused(this);
        }

        /// <summary>
        /// Invokes the <see cref="Initializing"/> event.
        /// </summary>
        /// <param name="e">A <see cref="TabbedMdiWindowEventArgs"/> that contains the event data.</param>
        protected internal virtual void OnInitializing(TabbedMdiWindowEventArgs e) {
            Initializing?.Invoke(this, e);
        }

        /// <summary>
        /// Raises the <see cref="Control.Leave"/> event.
        /// </summary>
        /// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
        protected override void OnLeave(EventArgs e) {
            base.OnLeave(e);
        }

        /// <summary>
        /// Overrides the base <see cref="OnRender"/> to support custom rendering
        /// by the <see cref="DockManager"/>'s renderer.
        /// </summary>
        /// <param name="e">A <see cref="PaintEventArgs"/> that contains the event data.</param>
        protected override void OnRender(PaintEventArgs e) {
            // Without a manager there is no renderer, so the clip area is filled with the system
            // control color.
            if (this.DockManager == null) {
                e.Graphics.FillRectangle(SystemBrushes.Control, e.ClipRectangle);
                return;
            }

            // The whole client rectangle is passed, not the clip rectangle, so the renderer can
            // draw fills that depend on the full bounds.
            this.DockManager.DockRendererResolved.DrawTabbedMdiWindowBackground(e, this.ClientRectangle, this);
        }

        /// <summary>
        /// Raises the <see cref="StateChanged"/> event.
        /// </summary>
        /// <param name="e">A <see cref="TabbedMdiWindowEventArgs"/> that contains the event data.</param>
        protected virtual void OnStateChanged(TabbedMdiWindowEventArgs e) {
            StateChanged?.Invoke(this, e);
        }

        /// <summary>
        /// Gets or sets the bounds of the standard MDI form, if the window is currently in the MDI area and standard MDI mode is active.
        /// </summary>
        /// <value>The default value equals {0, 0, 300, 300}.</value>
        [
        Category("Appearance"),
        Description("The bounds of the standard MDI form, if the window is currently in the MDI area and standard MDI mode is active.")
        ]
        public Rectangle StandardMdiBounds { 
			get { return standardMdiBounds; }
			set {
				// The field is always stored. The hosting form is resized only when this window is
				// currently parented by a standard MDI container form and the bounds differ.
				standardMdiBounds = value;
				if (this.Parent is TabbedMdiWindowContainerForm) {
					if (((TabbedMdiWindowContainerForm)this.Parent).Bounds != standardMdiBounds)
						((TabbedMdiWindowContainerForm)this.Parent).Bounds = standardMdiBounds;
				}
			}
		}

        /// <summary>
        /// Resets the <see cref="StandardMdiBounds"/> property to its default value.
        /// </summary>
        public virtual void ResetStandardMdiBounds() {
            // This is called from the constructor, so each window starts with the 0,0,300,300
            // default, and ShouldSerialize below reports false until it changes.
            StandardMdiBounds = DefaultStandardMdiBounds;
        }

        /// <summary>
        /// Determines whether the <see cref="StandardMdiBounds"/> property should be serialized.
        /// </summary>
        /// <returns>
        /// <see langword="true"/> if the <see cref="StandardMdiBounds"/> property should be serialized; otherwise, <see langword="false"/>.
        /// </returns>
        public virtual bool ShouldSerializeStandardMdiBounds() {
            return (StandardMdiBounds != DefaultStandardMdiBounds);
        }

        /// <summary>
        /// Gets or sets the text associated with the window.
        /// </summary>
        /// <remarks>
        /// You can set a value for the <see cref="TitleBarText"/> property that overrides the <see cref="Text"/> property
        /// that is shown in the window's title bar.
        /// </remarks>
        /// <value>The text associated with the window.</value>
        [
        Category("Appearance"),
        DefaultValue(null),
        Localizable(true),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
        Browsable(true),
        Description("The text that is displayed in tabs for the window.")
        ]
        public override string Text {
            get {
                return base.Text;
            }
            set {
                if (base.Text != value) {
                    base.Text = value;
                    UpdateUI();
                }
            }
        }

        /// <summary>
        /// Gets or sets the text that is displayed in title bars for the window.
        /// </summary>
        /// <remarks>
        /// You can set a value for the <see cref="TitleBarText"/> property that overrides the <see cref="Text"/> property
        /// that is shown in the window's title bar.
        /// </remarks>
        /// <value>The text that is displayed in title bars for the window.  The default value is a <see langword="null"/>
        /// reference (<b>Nothing</b> in Visual Basic), which means the <see cref="Text"/> property
        /// will be shown.</value>
        [
        Category("Appearance"),
        DefaultValue(null),
        Localizable(true),
        Description("The text that is displayed in title bars for the window.")
        ]
        public string TitleBarText {
            get {
                return titleBarText;
            }
            set {
                if (titleBarText != value) {
                    titleBarText = value;
                    UpdateUI();
                }
            }
        }

        /// <summary>
        /// Gets or sets the text used for tool tips on the window.
        /// </summary>
        /// <value>The text used for tool tips on the window.</value>
        [
        Category("Appearance"),
        DefaultValue(null),
        Localizable(true),
        Description("The text that is displayed on a tool tip for the window.")
        ]
        public string ToolTipText {
            get {
                return toolTipText;
            }
            set {
                // Unlike the other display properties, this setter triggers no UI update, so a new
                // tooltip takes effect only when it is next read.
                toolTipText = value;
            }
        }

        /// <summary>
        /// Updates the UI.
        /// </summary>
        protected internal virtual void UpdateUI() {
            // A tabbed container takes priority. The standard MDI form title bar is refreshed only
            // when the window is not in a tab strip. When neither applies, nothing is refreshed.
            if (this.TabbedMdiContainer != null)
                this.TabbedMdiContainer.UpdateTabStrip();
            else if (Parent is TabbedMdiWindowContainerForm)
                ((TabbedMdiWindowContainerForm)this.Parent).UpdateTitleBar();
        }

        /// <summary>
        /// Gets a value indicating whether to use extended double buffering, which buffers all of the contents of this
        /// <see cref="UIContainerControl"/> and its child controls.
        /// </summary>
        protected override bool UseExtendedDoubleBuffering {
            // Extended double buffering is turned off, so child controls are not buffered together
            // with this container.
            get { return false; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the control is visible.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool Visible {
            get {
                // The cast reaches the base Control property, which this one hides from the
                // designer and from serialization.
                return ((Control)this).Visible;
            }
            set {
                ((Control)this).Visible = value;
            }
        }

        /// <summary>
        /// Overrides the base <see cref="Control"/> method to support custom message processing.
        /// </summary>
        /// <param name="m">A <see cref="Message"/> to process.</param>
        protected override void WndProc(ref Message m)
        {
            // When this message arrives, focus is passed on to the next child in tab order,
            // starting from the current active control and wrapping around, before the base
            // handling runs. Nested controls are included and only tab stops count. Without this
            // step the container itself would keep focus instead of one of its children.
            if (m.Msg == NativeMethods.WM_SETFOCUS)
            {
                // Forward focus to next child control via tab order instead
                base.SelectNextControl(base.ActiveControl, true, true, true, false);
            }

            // Base processing still runs for every message, including the one handled above, so
            // normal focus and window behavior are kept.
            base.WndProc(ref m);
        }
    }
}
