using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using QuaneniaSoftware.Win32;
namespace QuaneniaSoftware.UI.WinForms.Controls.Docking
{
	/// <summary>
	/// Represents a document that can be docked, tabbed, and floated within a single Docking control.
	/// </summary>
	public class DocumentWindow : TabbedMdiWindow
	{
		// Private internal classes ////////////////////////////////////////////
		internal class DocumentWindowStatePreservationInfo
		{
			// Internal members ////////////////////////////////////////////////
			internal Point FloatingLocation;
			internal Size	FloatingSize;
			internal string	Guid;
			internal DocumentWindowState State;
			// Constructors ////////////////////////////////////////////////////
			public DocumentWindowStatePreservationInfo () {
				// A fresh record starts at the shared default location with an empty size, which
				// UndockedFloatingLocationResolved treats as "never floated" and replaces with the
				// screen's working area.
				FloatingLocation = DocumentWindow.DefaultFloatingLocation;
				FloatingSize = Size.Empty;
			}
		}

		private QuaneniaSoftware.UI.WinForms.DefaultableBoolean _canFloat = QuaneniaSoftware.UI.WinForms.DefaultableBoolean.Default;
		private DockManager	_dockManager;
		private string		_fileName;
		private string		_fileType;
		private bool		_modified;
		private DocumentWindowStatePreservationInfo	_statePreservationInfo = new DocumentWindowStatePreservationInfo();

		private static Point	_defaultFloatingLocation = new Point(0, 0);
		private static Size	_defaultFloatingSize = new Size(300, 300);

		/// <summary>
		/// Initializes a new instance of <see cref="DocumentWindow"/>.
		/// </summary>
		public DocumentWindow() : this(TabbedMdiWindowCreationMethod.Designer) {}
		/// <summary>
		/// Initializes a new instance of <see cref="DocumentWindow"/>.
		/// </summary>
		/// <param name="dockManager">Document's Dock Manager</param>
		/// <param name="key">Document's Key</param>
		/// <param name="text">Document's Text</param>
		/// <param name="imageIndex">Document's Image Index</param>
		/// <param name="childControl">Document's Child Control</param>
		public DocumentWindow(DockManager dockManager, string key, string text, int imageIndex, Control childControl) 
			: this( dockManager, key, text, imageIndex, null, childControl ) {
		}
		/// <summary>
		/// Initializes a new instance of <see cref="DocumentWindow"/>.
		/// </summary>
		/// <param name="dockManager">Document's Dock Manager</param>
		/// <param name="key">Document's Key</param>
		/// <param name="text">Document's Text</param>
		/// <param name="image">Document's Image</param>
		/// <param name="childControl">Document's Child Control</param>
		public DocumentWindow(DockManager dockManager, string key, string text, System.Drawing.Image image, Control childControl) 
			: this( dockManager, key, text, -1, image, childControl ) {
		}
		/// <summary>
		/// Initializes a new instance of <see cref="DocumentWindow"/>.
		/// </summary>
		/// <param name="dockManager">Document's Dock Manager</param>
		/// <param name="key">Document's Key</param>
		/// <param name="text">Document's Text</param>
		/// <param name="imageIndex">Document's Image Index</param>
		/// <param name="image">Document's Image</param>
		/// <param name="childControl">Document's Child Control</param>
		private DocumentWindow(DockManager dockManager, string key, string text, int imageIndex, System.Drawing.Image image, Control childControl) 
			: this(TabbedMdiWindowCreationMethod.Programmatic) {
			this.Key = key;
			this.Text = text;
			this.ImageIndex = imageIndex;
			this.Image = image;

			if (childControl != null) {
				childControl.Dock = DockStyle.Fill;
				childControl.Visible = true;
				childControl.Parent = this;
			}
			this.DockManager = dockManager;
		}
		/// <summary>
		/// Initializes a new instance of <see cref="DocumentWindow"/>.
		/// </summary>
		/// <param name="creationMethod">Method of creation</param>
		private DocumentWindow(TabbedMdiWindowCreationMethod creationMethod) : base(creationMethod) {
			// Replaces the field initializer's instance, so each window gets its own record even
			// if the initializer is changed.
			_statePreservationInfo = new DocumentWindowStatePreservationInfo();
		}
		/// <summary>
		/// Gets whether the document is allowed to float based on a lookup of the
		/// source value and possibly the dock manager's value.
		/// </summary>
		internal bool CanFloatResolved {
			get {
				// If this is set to true, always return true
				switch (_canFloat) {
					case QuaneniaSoftware.UI.WinForms.DefaultableBoolean.True:
						return true;
					case DefaultableBoolean.False:
						return false;
					// Otherwise, fallback to trying to return whether the dock manager allows this
					default:
						// Default defers to the dock manager; with no dock manager attached yet,
						// floating is allowed.
						return ((DockManager != null) ? DockManager.DocumentWindowsCanFloat : true);
				}
			}
		}
		/// <summary>
		/// Gets or sets the floating location from preservation.
		/// </summary>
		internal Point FloatingLocationInternal {
			get { return _statePreservationInfo.FloatingLocation; }
			set { _statePreservationInfo.FloatingLocation = value; }
		}
		/// <summary>
		/// Gets or sets the floating size from preservation.
		/// </summary>
		internal Size FloatingSizeInternal {
			get { return _statePreservationInfo.FloatingSize; }
			set { _statePreservationInfo.FloatingSize = value; }
		}
		/// <summary>
		/// Sets the current state of this <see cref="DocumentWindow"/>.
		/// </summary>
		/// <param name="value">State value</param>
		internal void SetState(DocumentWindowState value) {
			if (_statePreservationInfo.State == value)
				return;

			// Stores the state without going through the dock manager; only the State setter asks
			// it to move the window.
			_statePreservationInfo.State = value;
			this.OnStateChanged(new TabbedMdiWindowEventArgs(this));
		}
		/// <summary>
		/// Gets or sets the preservation information from a serialized dock manager.
		/// </summary>
		internal DocumentWindowStatePreservationInfo StatePreservationInfo {
			get { return _statePreservationInfo; }
			set {
				if (_statePreservationInfo == value)
					return;

				_statePreservationInfo = value;
			}
		}
		/// <summary>
		/// Undocks this document window from the TabbedMdiContainer it is contained in.
		/// </summary>
		/// <param name="bounds">The bounds of the window after undocking</param>
		internal void Undock(Rectangle bounds) {
			Size boundSize = bounds.Size;
			// An empty size means the caller gave no bounds; a non-empty size keeps the caller's
			// location even if it is (0, 0).
			if (boundSize.IsEmpty) {
				// A caller-supplied location with an empty size keeps that location but still
				// takes the resolved size.
				if (bounds.Location.IsEmpty)
					bounds.Location = this.UndockedFloatingLocationResolved;
				bounds.Size = this.UndockedFloatingSizeResolved;
			}

			// Requires a dock manager; throws NullReferenceException if none was ever assigned.
			this._dockManager.UndockTo(this, bounds, true);
		}
		/// <summary>
		/// Gets the undocked floating bounds using a lookup of the source values.
		/// </summary>
		internal Rectangle UndockedFloatingBoundsResolved { get { return new Rectangle(this.UndockedFloatingLocationResolved, this.UndockedFloatingSizeResolved); } }
		/// <summary>
		/// Gets the undocked floating location using a lookup of the source values.
		/// </summary>
		internal Point UndockedFloatingLocationResolved {
			get {
				// Only the untouched pair (default location and empty size) counts as "never
				// placed"; a saved size alone keeps the stored location even when it equals the
				// default.
				if (this._statePreservationInfo.FloatingLocation == DefaultFloatingLocation 
					&& this._statePreservationInfo.FloatingSize.IsEmpty) {
					ContainerControl containerControl = (this._dockManager != null ? this._dockManager.HostContainerControl : null);
					if (containerControl != null) {
						// Uses the monitor showing the host so a first float appears where the
						// user is working, e.g. a working area starting at (1920, 0) on a second
						// display.
						Screen screen = Screen.FromControl(containerControl);
						if (screen == null)
							screen = Screen.PrimaryScreen;

						// Falls through to the stored location when there is no dock manager or
						// host container.
						return screen.WorkingArea.Location;
					}
				} 

				return this._statePreservationInfo.FloatingLocation;
			}
		}
		/// <summary>
		/// Gets the undocked floating size using a lookup of the source values.
		/// </summary>
		internal Size UndockedFloatingSizeResolved {
			get {
				Size size = this._statePreservationInfo.FloatingSize;
				// Falls back through the MDI child bounds or display rectangle, then the client
				// size, then DefaultFloatingSize (300 by 300 unless changed), so the result is
				// never empty unless that static is set to empty.
				if (size.IsEmpty) {
					if ((this._dockManager != null) && (this._dockManager.DocumentMdiStyle == DocumentMdiStyle.Standard)) {
						Rectangle bounds = this.StandardMdiBounds;
						size = bounds.Size;
					}
					else
						size = this.DisplayRectangle.Size;
				}
				if (size.IsEmpty) 
					size = this.ClientSize;
				if (size.IsEmpty)
					size = DocumentWindow.DefaultFloatingSize;

				return size;
			}
		}

		/// <summary>
		/// Activates the document window.
		/// </summary>
		/// <param name="focus"><b>true</b> if the child control is to be focused after activation; otherwise, <b>false</b></param>
		public override void Activate(bool focus) {
			// Ensure the document window is displayed
			bool active = this.Active;
			// Showing the window first lets the later selection find its TabbedMdiContainer.
			if (!active)
				this._dockManager.DisplayTabbedMdiWindowAsDocument( this );

			// An already active window is always brought forward; an inactive one only when focus
			// was requested.
			if (active || focus) {
				if (this.TabbedMdiContainer != null)
					this.TabbedMdiContainer.SelectedTabbedMdiWindow = this;
				else {
					// Detect if the document window is in a form
					Form form = (this.Parent as TabbedMdiWindowContainerForm);
					if (form == null)
						form = (this.Parent as DocumentWindowFloatingContainerForm);

					// Activate the form
					if (form != null) {
						// A minimized floating form would be activated but stay invisible, so it
						// is restored first.
						if (form.WindowState == FormWindowState.Minimized)
							form.WindowState = FormWindowState.Normal;

						form.Activate();
					}
				}
			}

			// Focus the child control
			if ((focus) && (this.Active))
				base.Focus();
		}
		/// <summary>
		/// Gets or sets whether the document window should be able to float.
		/// </summary>
		[
		Category("Behavior"),
		DefaultValue(QuaneniaSoftware.UI.WinForms.DefaultableBoolean.Default),
		Description("Whether the document window may be contained in a floating window.")
		]
		public QuaneniaSoftware.UI.WinForms.DefaultableBoolean CanFloat {
			get { return _canFloat; }
			set { _canFloat = value; }
		}
		/// <summary>
		/// Closes the tabbed MDI window.
		/// </summary>
		/// <param name="reason">The reason for the close</param>
		public override void Close(TabbedMdiWindowCloseReason reason) {
			
			_dockManager.CloseTabbedMdiWindows(new TabbedMdiWindow[] {this}, false, reason);
		}
		/// <summary>
		/// Gets or sets the value for <see cref="FloatingLocation"/> when document windows are first floated if no previous
		/// location has been used.
		/// </summary>
		public static Point DefaultFloatingLocation {
			get { return _defaultFloatingLocation; }
			set { _defaultFloatingLocation = value; }
		}
		/// <summary>
		/// Gets or sets the value for <see cref="FloatingSize"/> when document windows are first floated if no previous
		/// size has been used.
		/// </summary>
		public static Size DefaultFloatingSize {
			get { return _defaultFloatingSize; }
			set { _defaultFloatingSize = value; }
		}
		/// <summary>
		/// Releases the resources used by the component.
		/// </summary>
		/// <param name="disposing">Whether the dispose method is being called explicitly (as opposed to via the CLR finalizer)</param>
		protected override void Dispose(bool disposing) {
			// Captured before base disposal, since tearing down the window can shift activation
			// away from the host form.
			bool shouldRestoreActiveForm = false;
			Form lastActiveForm = null;
			if (disposing) {
				lastActiveForm = ((_dockManager != null) && (_dockManager.HostContainerControl != null) ? _dockManager.HostContainerControl.FindForm() : null);
				// Only restored in tabbed style, and only if the host form was active when
				// disposal began.
				shouldRestoreActiveForm = ((lastActiveForm != null) && (_dockManager.DocumentMdiStyle == DocumentMdiStyle.Tabbed) ? Form.ActiveForm == lastActiveForm : false);

				if (_dockManager != null) {
					DockManager dockManager = _dockManager;
					// Cleared before closing so re-entrant calls during the close see no dock
					// manager.
					_dockManager = null;

					if (this.Active)
						dockManager.CloseTabbedMdiWindows(new TabbedMdiWindow[] {this}, true, TabbedMdiWindowCloseReason.User);

					// If the close left the window active, it is cancelled and the rest of
					// disposal, including base.Dispose, is skipped.
					if (this.Active)
						return;

					dockManager.NotifyDocumentWindowDisposed(this);
				}
			}

			base.Dispose (disposing);

			if (disposing) {
				// Activation is not pulled back from a floating tool window the user switched to.
				if ((shouldRestoreActiveForm) && (Form.ActiveForm != lastActiveForm) && (!(Form.ActiveForm is ToolWindowFloatingContainerForm)))
					lastActiveForm.Activate();
			}
		}
		/// <summary>
		/// Gets or sets the dock manager that owns this document window.
		/// </summary>
		[
		Browsable(false)
		]
		public override DockManager DockManager {
			get { return _dockManager; }
			set {
				// A null dock manager is rejected; once set it may only be replaced while the
				// manager is in design mode.
				if (value == null)
					throw new NullReferenceException();

				if ((_dockManager != null) && (!_dockManager.DesignModeInternal))
					throw new ApplicationException("The dock manager of a document window cannot be changed.");

				_dockManager = value;
				// Registration happens on every assignment, including design-time reassignment.
				_dockManager.NotifyDocumentWindowCreated(this);
			}
		}
		/// <summary>
		/// Gets the <see cref="DockObjectType"/> for this dock window.
		/// </summary>
		[
		Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
		]
		public override DockObjectType DockObjectType { get { return QuaneniaSoftware.UI.WinForms.Controls.Docking.DockObjectType.DocumentWindow; } }
		/// <summary>
		/// Gets or sets the file name represented by this document window.
		/// </summary>
		[
		Category("Data"),
		DefaultValue(null),
		Description("The file name represented by this document window."),
		Localizable(true)
		]
		public string FileName {
			get { return this._fileName; }
			set { this._fileName = value; }
		}
		/// <summary>
		/// Gets or sets the file type represented by this document window.
		/// </summary>
		[
		Category("Data"),
		DefaultValue(null),
		Description("The file type represented by this document window."),
		Localizable(true)
		]
		public string FileType {
			get { return _fileType; }
			set {
				if (this._fileType == value)
					return;

				this._fileType = value;
			}
		}
		/// <summary>
		/// Gets or sets the floating location of this dock window.
		/// </summary>
		[
		Category("Appearance"),
		Description("The location of the document window when it is in a floating state.")
		]
		public Point FloatingLocation {
			get { return _statePreservationInfo.FloatingLocation; }
			set {
				if (_statePreservationInfo.FloatingLocation == value)
					return;

				_statePreservationInfo.FloatingLocation = value;

				// Update the floating form bounds
				DocumentWindowFloatingContainerForm containerForm = FindForm() as DocumentWindowFloatingContainerForm;
				if (containerForm != null)
					containerForm.Location = value;
			}
		}
		/// <summary>
		/// Resets the <see cref="FloatingLocation"/> property to its default value.
		/// </summary>
		public virtual void ResetFloatingLocation() {
			// Resets to the tool window default, not DocumentWindow.DefaultFloatingLocation; the
			// two statics differ if either is changed.
			this.FloatingLocation = ToolWindow.DefaultFloatingLocation;
		}
		/// <summary>
		/// Returns whether the <see cref="FloatingLocation"/> property should be persisted.
		/// </summary>
		/// <returns><b>true</b> if the <see cref="FloatingLocation"/> property should be persisted; otherwise, <b>false</b></returns>
		public virtual bool ShouldSerializeFloatingLocation() {
			return !this.FloatingLocation.Equals(ToolWindow.DefaultFloatingLocation);
		}
		/// <summary>
		/// Gets or sets the floating size of this dock window.
		/// </summary>
		[
		Category("Appearance"),
		Description("The size of the document window when it is in a floating state.")
		]
		public Size FloatingSize {
			get { return this._statePreservationInfo.FloatingSize; }
			set {
				if (this._statePreservationInfo.FloatingSize == value)
					return;

				this._statePreservationInfo.FloatingSize = value;

				// Update the floating form bounds
				DocumentWindowFloatingContainerForm containerForm = this.FindForm() as DocumentWindowFloatingContainerForm;
				if (containerForm != null)
					containerForm.Bounds = new Rectangle(containerForm.Location, value);
			}
		}
		/// <summary>
		/// Resets the <see cref="FloatingSize"/> property to its default value.
		/// </summary>
		public virtual void ResetFloatingSize() {
			// Empty size is the "unset" marker that UndockedFloatingSizeResolved replaces with a
			// computed size.
			this.FloatingSize = Size.Empty;
		}
		/// <summary>
		/// Returns whether the <see cref="FloatingSize"/> property should be persisted.
		/// </summary>
		/// <returns><b>true</b> if the <see cref="FloatingSize"/> property should be persisted; otherwise, <b>false</b></returns>
		public virtual bool ShouldSerializeFloatingSize() {
			return !this.FloatingSize.Equals(Size.Empty);
		}
		/// <summary>
		/// Returns whether the context menu item of the specified type is checked.
		/// </summary>
		/// <param name="menuItemType">Type of context menu item</param>
		/// <returns><b>true</b> if the item is checked; otherwise, <b>false</b></returns>
		public override bool IsMenuItemChecked(TabbedMdiWindowContextMenuItemType menuItemType) {
			// Let the base object handle its menu items
			switch (menuItemType) {
					case TabbedMdiWindowContextMenuItemType.Floating:
						return (this.State == DocumentWindowState.Floating);
					case TabbedMdiWindowContextMenuItemType.TabbedDocument:
						return (this.State == DocumentWindowState.TabbedDocument);
					default:
						return base.IsMenuItemChecked(menuItemType);
			}
		}
		/// <summary>
		/// Returns whether the context menu item of the specified type is enabled.
		/// </summary>
		/// <param name="menuItemType">Type of context menu item</param>
		/// <returns><b>true</b> if the item is enabled; otherwise, <b>false</b></returns>
		public override bool IsMenuItemEnabled(TabbedMdiWindowContextMenuItemType menuItemType) {
			// Let the base object handle its menu items
			switch (menuItemType) {
				case TabbedMdiWindowContextMenuItemType.CloseAllButThis:
				case TabbedMdiWindowContextMenuItemType.NewHorizontalTabbedMdiContainer:
				case TabbedMdiWindowContextMenuItemType.NewVerticalTabbedMdiContainer:
				case TabbedMdiWindowContextMenuItemType.MoveToNextTabbedMdiContainer:
				case TabbedMdiWindowContextMenuItemType.MoveToPreviousTabbedMdiContainer:
					return ((this.State == DocumentWindowState.TabbedDocument) && base.IsMenuItemEnabled(menuItemType));
				case TabbedMdiWindowContextMenuItemType.Floating:
					// Floating is offered only at run time, for a window already shown by the dock
					// manager.
					if (this.Active && (!this.DesignMode))
						return this.CanFloatResolved;
					else
						return false;
				case TabbedMdiWindowContextMenuItemType.TabbedDocument:
					// Tabbed mode makes no sense when documents fill a tool window or are not
					// hosted at all.
					return ((this.Active) && (this._dockManager != null) && (!this.DesignMode) 
						&& ((this._dockManager.DocumentMdiStyle != DocumentMdiStyle.ToolWindowInnerFill) 
						&& (this._dockManager.DocumentMdiStyle != DocumentMdiStyle.None)));
				default:
					return base.IsMenuItemEnabled(menuItemType);
			}
		}
		/// <summary>
		/// Returns whether the context menu item of the specified type is visible.
		/// </summary>
		/// <param name="menuItemType">Type of context menu item</param>
		/// <returns><b>true</b> if the item is visible; otherwise, <b>false</b></returns>
		public override bool IsMenuItemVisible(TabbedMdiWindowContextMenuItemType menuItemType) {
			// Let the base object handle its menu items
			switch (menuItemType) {
				case TabbedMdiWindowContextMenuItemType.CloseAllButThis:
				case TabbedMdiWindowContextMenuItemType.NewHorizontalTabbedMdiContainer:
				case TabbedMdiWindowContextMenuItemType.NewVerticalTabbedMdiContainer:
				case TabbedMdiWindowContextMenuItemType.MoveToNextTabbedMdiContainer:
				case TabbedMdiWindowContextMenuItemType.MoveToPreviousTabbedMdiContainer:
					return ((this.State == DocumentWindowState.TabbedDocument) && base.IsMenuItemVisible(menuItemType));
				case TabbedMdiWindowContextMenuItemType.Floating:
					// Visibility follows only the dock manager setting, so a window with CanFloat
					// False still shows a disabled item.
					return ((this._dockManager != null) && (this._dockManager.DocumentWindowsCanFloat));
				case TabbedMdiWindowContextMenuItemType.TabbedDocument:
					return ((this._dockManager != null) && ((this._dockManager.DocumentMdiStyle == DocumentMdiStyle.Standard)
						|| (this._dockManager.DocumentMdiStyle == DocumentMdiStyle.Tabbed)));
				default:
					return base.IsMenuItemVisible(menuItemType);
			}
		}
		/// <summary>
		/// Gets or sets whether the document window's data has been modified.
		/// </summary>
		[
		Category("Data"),
		DefaultValue(false),
		Description("Whether the document window's data has been modified.")
		]
		public bool Modified {
			get { return this._modified; }
			set {
				if (this._modified == value)
					return;

				this._modified = value;
				// Refreshes the title, for example to mark unsaved changes.
				this.UpdateUI();
			}
		}
		/// <summary>
		/// Gets or sets the state of the document window.
		/// </summary>
		[
		Category("Data"),
		DefaultValue(DocumentWindowState.TabbedDocument),
		Browsable(false),
		Description("The document window state.")
		]
		public DocumentWindowState State {
			get { return this._statePreservationInfo.State; }
			set {
				if (this._statePreservationInfo.State == value)
					return;

				// An active window must be moved by the dock manager, which updates the state; an
				// inactive one just records it for when it is shown.
				if (this.Active)
					this._dockManager.ChangeDocumentWindowState(this, value);
				else {
					this._statePreservationInfo.State = value;
					return;
				}
			}
		}
		/// <summary>
		/// Gets the tabbed MDI container that owns the document window.
		/// </summary>
		[
		Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
		]
		public override TabbedMdiContainer TabbedMdiContainer {
			get {
				// Only the exact page, strip, container parent chain counts; a floating or
				// standard MDI host returns null.
				TabStripPage page = (this.Parent as TabStripPage);
				if (page != null) {
					TabStrip tabStrip = (page.Parent as TabStrip);
					if (tabStrip != null) {
						TabbedMdiContainer container = (tabStrip.Parent as TabbedMdiContainer);
						if (container != null)
							return container;
					}
				}
				return null;
			}
		}
		/// <summary>
		/// Undocks this document window from the MDI child container it is contained in.
		/// </summary>
		public void Undock() {
			this.Undock(Rectangle.Empty);
		}
		/// <summary>
		/// Updates the text and state of the user interface.
		/// </summary>
		protected internal override void UpdateUI() {
			DocumentWindowFloatingContainerForm parentForm = (this.Parent as DocumentWindowFloatingContainerForm);

			if (parentForm != null) {
				// A floating form draws the title itself, so the base update is skipped.
				parentForm.UpdateTitleBar();
				return;
			}

			base.UpdateUI ();
		}
	}
}
