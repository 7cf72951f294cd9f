/*
 * Manages a form's bars: commands, popup menus, dockable toolbars, the four dock areas, keyboard
 * shortcuts, modes and customize state for one host. The constructor builds the collections that
 * belong to this manager, loads the drag cursors and creates a WinForms timer and a native
 * notification window. During designer loading, the ISupportInitialize pair marks the component as
 * loading, and finishing runs outside design mode only. Requests from child objects arrive as
 * flagged BarProcessEventArgs: some flags are answered here and the rest go to the Process(e)
 * overload. Each update-timer tick raises CommandUpdate for every link on active dockable toolbars
 * and visible toolbars, inside a Begin/EndCommandUpdate bracket, and Dispose releases resources in
 * two phases around base.Dispose.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using QuaneniaSoftware.Products;
using QuaneniaSoftware.Products.Shared;
using QuaneniaSoftware.UI.WinForms.Controls.Commands;
namespace QuaneniaSoftware.UI.WinForms.Controls.Bars
{
	/// <summary>
	/// Encapsulates an area within a user interface in an application that contains BarCommand entities.
	/// </summary>
	[ToolboxItem(true), DefaultEvent("CommandClick"), ToolboxBitmap(typeof(BarManager)), Designer("QuaneniaSoftware.Products.Bars.Design.Designers.BarManagerDesigner, QuaneniaSoftware.Bars.WinForms.Design, Version=25.1.0.0, Culture=neutral, PublicKeyToken=c27e062d3c1a4763")]
	public partial class BarManager : System.ComponentModel.Component, ICommandTarget, System.ComponentModel.ISupportInitialize, QuaneniaSoftware.UI.WinForms.IWeakEventListener
	{
		/// <summary>
		/// A constant whose value is null, so a comparison against it matches only a null mode
		/// string.
		/// </summary>
		internal const string GlobalMode = null;

		/// <summary>
		/// Reserved category names for built-in commands, each starting with a tilde.
		/// </summary>
		internal const string SystemCategoryMdiChildSystem = "~MdiChildSystem";
		internal const string SystemCategoryToolBarVisibility = "~ToolBar";
		internal const string SystemCategoryToolBarCommandLinkVisible = "~ToolBarCommandLinkVisible";
		internal const string SystemCategoryToolBarSystem = "~ToolBarSystem";

		/// <summary>
		/// Built-in command names within those categories; "Close" is used in both the MDI-child
		/// and toolbar sets, so a name identifies a command only together with its category.
		/// </summary>
		internal const string SystemNameMdiChildSystemClose = "Close";
		internal const string SystemNameMdiChildSystemMinimize = "Minimize";
		internal const string SystemNameMdiChildSystemRestore = "Restore";
		internal const string SystemNameToolBarClose = "Close";
		internal const string SystemNameToolBarOptions = "Options";
		internal const string SystemNameToolBarQuickAddBarButton = "BarButton";
		internal const string SystemNameToolBarQuickAddBarComboBox = "BarComboBox";
		internal const string SystemNameToolBarQuickAddBarExpanderButton = "BarExpanderButton";
		internal const string SystemNameToolBarQuickAddBarLabel = "BarLabel";
		internal const string SystemNameToolBarQuickAddBarPopupButton = "BarPopupButton";
		internal const string SystemNameToolBarQuickAddBarSplitButton = "BarSplitButton";
		internal const string SystemNameToolBarQuickAddBarTextBox = "BarTextBox";
		internal const string SystemNameToolBarQuickAddNewMenu = "New Menu";
		/// <summary>
		/// The new-menu name twice, joined by a dot.
		/// </summary>
		internal const string SystemNameToolBarQuickAddNewMenuCommandName = "New Menu.New Menu";

		/// <summary>
		/// Assigned once in the constructor from shared cursor resources and never reassigned in
		/// this class.
		/// </summary>
		internal System.Windows.Forms.Cursor DragCopyCursor;
		internal System.Windows.Forms.Cursor DragDeleteCursor;
		internal System.Windows.Forms.Cursor DragMoveCursor;

		/// <summary>
		/// Static, so every BarManager instance in the process shares this one reference.
		/// </summary>
		internal static BarManager activeManager;

		private bool isCustomizeAllowed = true;
		private bool isCustomizeButtonVisible = true;
		private bool preAopInitialized = true;
		private System.Collections.ArrayList preDesignModeBarDockAreas = new System.Collections.ArrayList();
		private System.Collections.ArrayList preDesignModeBarManagerList = new System.Collections.ArrayList();
		private System.Collections.Specialized.StringDictionary preDesignModeProperties = new System.Collections.Specialized.StringDictionary();
		private System.Drawing.Image preImageRunTimeSignature;
		private ClipboardNotification clipboardNotification;
		private bool isCustomizeSelectedCommandLinkAssigned;
		private CommandLinkCollection commandLinks = new CommandLinkCollection();
		private BarCommandCollection commands;
		private int openingFloatingFormCount;
		private System.Windows.Forms.Timer updateTimer;
		private BarCustomizeDropTarget customizeDropTarget;
		private bool isCustomizeModeWarned = true;
		private BarCustomizeForm customizeForm;
		private BarCustomizeMode customizeMode;
		private BarCommandLink customizeSelectedCommandLink;
		private int doubleClickTime = 200;
		private IBarDesignModeCustomizeFormManager designModeCustomizeFormManager;
		private BarManagerDockableToolBarCollection dockableToolBars;
		private bool isForceShowShortcutKeysOnControls = true;
		private bool isLoaded = true;
		private bool isShowImageMargin = true;
		private bool isShowScreenTips = true;
		private bool isShowShortcutKeysOnScreenTips = true;
		private bool isUpdateActive = true;
		private bool isUseEnhancedColorDisplay = true;
		private bool isUseSystemFont = true;
		private bool isUseSystemPairedColors = true;
		private BarDockArea leftBarDockArea;
		private BarDockArea rightBarDockArea;
		private BarDockArea topBarDockArea;
		private BarDockArea bottomBarDockArea;
		private ICommandTarget lastCommandTarget;
		private bool isLiveDragging;
		private System.Windows.Forms.Control mdiClientControl;
		private System.Windows.Forms.Form hostForm;
		private MdiClientNativeWindow mdiClientNativeWindow;
		private System.Windows.Forms.ImageList imageList;
		private bool isLoading;
		private MenuBar mainMenuBar;
		private bool isAlwaysShowMenuAnimations = true;
		private bool isAlwaysShowMenuFullContents = true;
		private bool isAlwaysShowMenuShadows = true;
		private bool isBeforeOpeningFiresCloseFileEvent = true;
		private bool isResetCommandsDuringDesign = true;
		private bool isAllowImplicitHostCommands = true;
		private bool isAutoMergeEnabled = true;
		private BarModeCollection modes = new BarModeCollection();
		private BarManager.NotificationNativeWindow notificationWindow;
		private PopupMenuCollection popupMenus;
		private bool isProcessingClipboardChanged;
		private KeysCollection shortcuts = new KeysCollection();
		private bool isShowAllShortcutKeysOnControls = true;
		private IBarRenderer renderer;
		private string restoreSelectedModeOnActivate;
		private System.Collections.ArrayList toolBars = new System.Collections.ArrayList();
		private object lastClickedObject;
		private System.Windows.Forms.Keys lastKeyDown;
		private System.Collections.Hashtable rendererToStyleMap = new System.Collections.Hashtable();
		private DockableToolBar dragToolBar;
		private DockableToolBarFloatingContainerForm floatingContainerForm;
		private System.Windows.Forms.Control dragControl;
		private DockableToolBar.DragInfo dragInfo;
		private System.Windows.Forms.Control hostContainerControl;
		private string selectedMode;
		/// <summary>
		/// Keyboard shortcuts by mode (lower case), then by chord key, then by key.
		/// </summary>
		private System.Collections.Hashtable keyboardShortcutMap = new System.Collections.Hashtable();
		private bool isKeyF10TogglesMenuFocus;
		private System.Collections.ArrayList commandCategories = new System.Collections.ArrayList();
		private System.Collections.ArrayList customizeCreateCategories = new System.Collections.ArrayList();
		private bool isDesignModeRendererRegistered;
		private int defaultToolBarStyledMenuWrapWidth = 200;
		private bool autoUpdateCheckGroups = true;
		private bool autoUpdateChecks = true;
		private bool builtInCustomizeDialogEnabled = true;
		private System.Collections.Specialized.StringDictionary categoryLocalization = new System.Collections.Specialized.StringDictionary();
		private bool clipboardChangedNotificationEnabled;
		private int commandUpdateEventDelay;
		private bool customizeEnabled = true;
		private bool dockableToolBarsCanClose = true;
		private bool dockableToolBarsCanDockHostBottom = true;
		private bool dockableToolBarsCanDockHostLeft = true;
		private bool dockableToolBarsCanDockHostRight = true;
		private bool dockableToolBarsCanDockHostTop = true;
		private bool dockableToolBarsCanDrag = true;
		private bool dockableToolBarsCanFloat = true;
		private bool dockableToolBarsHaveOptionsButtons = true;
		private bool dockableToolBarsHideOnApplicationFocusLoss = true;
		private bool keyboardShortcutsEnabled = true;
		private bool keyboardShortcutsVisibleInToolTips = true;
		private bool mdiChildCloseButtonVisible = true;
		private bool mdiChildMinimizeButtonVisible = true;
		private bool mdiChildRestoreButtonVisible = true;
		private bool mdiChildSystemButtonVisible = true;
		private bool popupTowardsCenter;
		private bool quickCustomizeEnabled = true;
		private object tag;

		/// <summary>
		/// Occurs when the contents of the clipboard are changed.
		/// </summary>
		[Category("Action"), Description("Occurs when the contents of the clipboard are changed.")]
		public event System.EventHandler ClipboardChanged;

		/// <summary>
		/// Occurs when a BarCommand is clicked.
		/// </summary>
		[Category("Action"), Description("Occurs when a BarCommand is clicked.")]
		public event BarCommandLinkEventHandler CommandClick;

		/// <summary>
		/// Occurs when a BarCommand that causes a popup is clicked.
		/// </summary>
		[Category("Action"), Description("Occurs when a BarCommand that causes a popup is clicked.")]
		public event BarCommandLinkEventHandler CommandPopup;

		/// <summary>
		/// Occurs when a BarCommand should be updated.
		/// </summary>
		[Category("Action"), Description("Occurs when a BarCommand should be updated.")]
		public event BarCommandLinkEventHandler CommandUpdate;

		/// <summary>
		/// Occurs when a CommandLink is first dropped from the Customize dialog, allowing for initial customization.
		/// </summary>
		[Category("Action"), Description("Occurs when a CommandLink is first dropped from the Customize dialog, allowing for initial customization.")]
		public event BarCommandLinkEventHandler CustomizeCommandLinkCreated;

		/// <summary>
		/// Occurs when the CustomizeMode property is changed, indicating to start or end customize mode.
		/// </summary>
		[Category("Action"), Description("Occurs when the CustomizeMode property is changed, indicating to start or end customize mode.")]
		public event System.EventHandler CustomizeModeChanged;

		/// <summary>
		/// Occurs when the CustomizeSelectedCommandLink property is changed, while in customize mode.
		/// </summary>
		[Category("Action"), Description("Occurs when the CustomizeSelectedCommandLink property is changed, while in customize mode.")]
		public event BarCommandLinkEventHandler CustomizeSelectedCommandLinkChanged;

		/// <summary>
		/// Occurs when a key is typed.
		/// </summary>
		[Category("Action"), Description("Occurs when a key is typed.")]
		public event BarKeyTypedEventHandler KeyTyped;

		/// <summary>
		/// Occurs when a menu is torn-off to create a dockable toolbar.
		/// </summary>
		[Category("Action"), Description("Occurs when a menu is torn-off to create a dockable toolbar.")]
		public event BarControlEventHandler MenuTearOff;

		/// <summary>
		/// Occurs after the SelectedMode property is changed.
		/// </summary>
		[Category("Action"), Description("Occurs after the SelectedMode property is changed.")]
		public event System.EventHandler SelectedModeChanged;

		/// <summary>
		/// Initializes a new instance of the BarManager class.
		/// </summary>
		public BarManager()
		{
			// These collections take the manager as owner, and a field initializer cannot refer to
			// this, so they are built here rather than where their fields are declared.
			commands = new BarCommandCollection(this);
			popupMenus = new PopupMenuCollection(this);
			dockableToolBars = new BarManagerDockableToolBarCollection(this);
			mdiClientNativeWindow = new MdiClientNativeWindow();
			// A new Windows Forms timer starts disabled, so wiring Tick here raises no update
			// events until other code enables it.
			updateTimer = new System.Windows.Forms.Timer();
			updateTimer.Tick += new System.EventHandler(OnUpdateTimerTick);
			DragCopyCursor = QuaneniaSoftware.Products.Shared.AssemblyInfo.Instance.GetCursor(CursorResource.DragCopy);
			DragDeleteCursor = QuaneniaSoftware.Products.Shared.AssemblyInfo.Instance.GetCursor(CursorResource.DragDelete);
			DragMoveCursor = QuaneniaSoftware.Products.Shared.AssemblyInfo.Instance.GetCursor(CursorResource.DragMove);
			QuaneniaLicenseValidator.ValidateLicense(QuaneniaSoftware.Products.Bars.AssemblyInfo.Instance, this.GetType(), this);
			// Created last, after the collections and cursors it may reach through the manager
			// already exist.
			notificationWindow = new BarManager.NotificationNativeWindow(this);
		}

		/// <summary>
		/// Initializes a new instance of the BarManager class and adds it to the specified container.
		/// </summary>
		/// <param name="container">The container that will hold this component.</param>
		public BarManager(System.ComponentModel.IContainer container) : this()
		{
			// Adding to the container means that disposing the container also disposes this
			// component; a null container throws a NullReferenceException here, before anything is
			// registered.
			container.Add(this);
		}

		/// <summary>
		/// Gets the collection of command links that are associated with this target.
		/// </summary>
		CommandLinkCollection ICommandTarget.CommandLinks => commandLinks;

		/// <summary>
		/// Called before the control is initialized.
		/// </summary>
		void System.ComponentModel.ISupportInitialize.BeginInit()
		{
			// Only set here; clearing it is left to the finishing step.
			isLoading = true;
		}

		/// <summary>
		/// Called after the control has been initialized.
		/// </summary>
		void System.ComponentModel.ISupportInitialize.EndInit()
		{
			// In design mode the finishing step is skipped entirely, so anything EndInitialization
			// sets up exists only at run time.
			if (!DesignMode)
			{
				EndInitialization();
			}
		}

		/// <summary>
		/// Gets a value indicating the receiver can handle the specified event.
		/// </summary>
		/// <param name="managerType">The type of the component.</param>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="T:System.EventArgs" /> instance representing the event.</param>
		/// <returns>
		/// <c>true</c> if the receiver can handle the specified event; otherwise, <c>false</c>.
		/// </returns>
		bool QuaneniaSoftware.UI.WinForms.IWeakEventListener.ReceiveWeakEvent(System.Type managerType, object sender, System.EventArgs e)
		{
			// Only renderer-manager events are handled: each one triggers a layout pass with no
			// parameter, and returning false for any other type reports the event as not handled.
			if (managerType == typeof(UIRendererManager.RendererData))
			{
				Process(new BarProcessEventArgs(BarProcessFlag.Layout, null));
				return true;
			}

			return false;
		}

		/// <summary>
		/// Releases the unmanaged resources used by the Component and optionally releases the managed resources.
		/// </summary>
		/// <param name="disposing">True to release both managed and unmanaged resources; False to release only unmanaged resources.</param>
		protected override void Dispose(bool disposing)
		{
			// Managed resources are released before base.Dispose, in dependency order: the timer,
			// the clipboard listener, the design-mode customize manager, the customize form, then
			// open popups and the host container link.
			if (disposing)
			{
				if (updateTimer != null)
				{
					// Disabling before disposing stops further ticks, and nulling the field makes
					// the guard in OnUpdateTimerTick return early if a queued tick still arrives.
					updateTimer.Enabled = false;
					updateTimer.Dispose();
					updateTimer = null;
				}

				if (clipboardNotification != null)
				{
					// Unsubscribing before disposing ensures a late clipboard notification cannot
					// call back into a manager that is being torn down.
					clipboardNotification.ClipboardChanged -= new System.EventHandler(OnClipboardChanged);
					clipboardNotification.Dispose();
					clipboardNotification = null;
				}

				if (designModeCustomizeFormManager != null)
				{
					designModeCustomizeFormManager.Dispose();
					designModeCustomizeFormManager = null;
				}

				if (customizeForm != null)
				{
					customizeForm.Dispose();
					customizeForm = null;
				}

				// Closes every popup held by the shared popup manager, not only popups owned by
				// this instance.
				BarPopupManager.Instance.CloseAllPopups(BarPopupCloseReason.CloseCalled, true);
				// Detaching from the host container here also undoes whatever hooks the manager
				// placed on it.
				SetHostContainerControl(null, false);
			}

			// Component.Dispose removes the component from its site's container and raises
			// Disposed, so the notification window and renderer below still exist while that
			// happens.
			base.Dispose(disposing);

			if (disposing)
			{
				if (notificationWindow != null)
				{
					notificationWindow.Dispose();
					notificationWindow = null;
				}

				if (renderer != null)
				{
					// The renderer is only unhooked and dropped, not disposed, since this manager
					// keeps just a reference to it.
					renderer.PropertyChanged -= new System.EventHandler(OnRendererPropertyChanged);
					renderer = null;
				}

				// Passing false undoes the design-mode renderer registration that this manager may
				// have made.
				UpdateDesignModeRendererRegistration(false);
			}
		}

		/// <summary>
		/// Occurs to process a specific BarProcessFlag flag.
		/// </summary>
		private void Process(object sender, BarProcessEventArgs e)
		{
			// Flags that need manager-level data or bookkeeping are handled here; any other flag
			// falls through to the single-argument Process overload.
			switch (e.Flag)
			{
				case BarProcessFlag.GetBarManager:
					e.ReturnValue = this;
					break;

				case BarProcessFlag.GetModes:
					e.ReturnValue = modes.ToArray();
					break;

				case BarProcessFlag.NotifyCategoryItemAdded:
					// Param1 must be a BarCommand; any other type throws InvalidCastException from
					// the cast.
					NotifyCategoryItemAdded((BarCommand)e.Param1, ((BarCommand)e.Param1).Category);
					break;

				case BarProcessFlag.NotifyCategoryItemRemoved:
					NotifyCategoryItemRemoved(((BarCommand)e.Param1).Category);
					break;

				case BarProcessFlag.NotifyKeyboardShortcutAdded:
					NotifyKeyboardShortcutAdded((BarKeyboardShortcut)e.Param1, (BarCommand)e.Param2);
					break;

				case BarProcessFlag.NotifyKeyboardShortcutRemoved:
					// A non-null Param2 means only the manager's shortcut mapping is cleared; a
					// null Param2 means the shortcut is removed from the collection of the command
					// that owns it.
					if (e.Param2 != null)
					{
						NotifyKeyboardShortcutRemoved((BarKeyboardShortcut)e.Param1);
					}
					else
					{
						BarCommand command = GetCommandForShortcut((BarKeyboardShortcut)e.Param1);
						// When no command owns the shortcut, the null-conditional call makes this
						// a no-op rather than an error.
						command?.KeyboardShortcuts.Remove((BarKeyboardShortcut)e.Param1);
					}
					break;

				case BarProcessFlag.NotifyModeAdded:
					// Null and duplicate modes are ignored; for example, two NotifyModeAdded
					// requests for "Edit" leave one "Edit" entry.
					if (((string)e.Param1 != null) && !modes.Contains((string)e.Param1))
					{
						modes.Add((string)e.Param1);
					}
					break;

				default:
					Process(e);
					break;
			}
		}

		/// <summary>
		/// Occurs when the clipboard has changed.
		/// </summary>
		private void OnClipboardChanged(object sender, System.EventArgs e)
		{
			// Copying the delegate to a local means an unsubscribe between the null check and the
			// call cannot leave it null when invoked.
			System.EventHandler handler = ClipboardChanged;
			if (handler == null)
			{
				return;
			}

			// The manager, not the clipboard listener, is passed as sender, so subscribers see the
			// component they attached to.
			handler(this, e);
		}

		/// <summary>
		/// Occurs when the timer ticks to perform an update.
		/// </summary>
		private void OnUpdateTimerTick(object sender, System.EventArgs e)
		{
			// The timer is nulled in Dispose, so a tick arriving after disposal does nothing.
			if (updateTimer == null)
			{
				return;
			}

			// Every CommandUpdate raised below falls between this call and EndCommandUpdate, so
			// batched work is finished once per tick.
			BeginCommandUpdate();

			foreach (DockableToolBar toolBar in dockableToolBars)
			{
				// Inactive dockable toolbars are skipped. For example, with one active toolbar of
				// three links and one inactive toolbar of five, three CommandUpdate events are
				// raised from this loop.
				if (!toolBar.Active)
				{
					continue;
				}

				foreach (BarCommandLink link in toolBar.CommandLinks)
				{
					RaiseCommandUpdateEvent(new BarCommandLinkEventArgs(this, link));
				}
			}

			// The list is untyped, so foreach casts each element to ToolBar and throws
			// InvalidCastException for any other element; hidden toolbars are skipped the same way
			// inactive dockable ones are.
			foreach (ToolBar toolBar in toolBars)
			{
				if (!toolBar.Visible)
				{
					continue;
				}

				foreach (BarCommandLink link in toolBar.CommandLinks)
				{
					RaiseCommandUpdateEvent(new BarCommandLinkEventArgs(this, link));
				}
			}

			EndCommandUpdate();
		}

		private void OnToolBarDragMouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// A mouse-up ends a drag only when one is under way; the true argument is passed to
			// the terminate routine.
			if (dragInfo.IsDragging)
			{
				ToolBarDragTerminate(true);
			}
		}

		private void OnToolBarDragMouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			ToolBarDragMouseMove();
		}

		private void OnToolBarMouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// Only the left button can begin a toolbar drag; right or middle presses are ignored.
			if (e.Button != System.Windows.Forms.MouseButtons.Left)
			{
				return;
			}

			ToolBarMouseDown();
		}

		private void OnMdiClientControlControlAdded(object sender, System.Windows.Forms.ControlEventArgs e)
		{
			// Only an MdiClient being added is handed on; any other control added to the MDI
			// client container is ignored.
			System.Windows.Forms.MdiClient mdiClient = e.Control as System.Windows.Forms.MdiClient;
			if (mdiClient != null)
			{
				SetMdiClient(mdiClient);
			}
		}
	}
}
