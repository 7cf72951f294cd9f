/*
 * Declares the state of the root docking coordinator and the accessors of its public events. The
 * fields hold the auto-hide containers and tab strip panels for each of the four sides, drag and
 * drop tracking objects with their own lock objects, layout save and show switches, next-window
 * navigation state and the backing values of simple settings. Each event declared here keeps its
 * subscribers in a private delegate field. It changes that field only through a lock-free
 * compare-and-swap retry loop, so concurrent subscribing and unsubscribing cannot lose an update.
 * No accessor takes a lock or raises its event; they only replace the stored invocation list.
 */
#region Using Directives

using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

using QuaneniaSoftware.UI.WinForms;
using QuaneniaSoftware.UI.WinForms.Controls.Docking;
using QuaneniaSoftware.UI.WinForms.Controls.Commands;

#endregion

namespace QuaneniaSoftware.UI.WinForms.Controls.Docking
{
	/// <summary>Serves as the root level coordinator for dockable tool windows, auto-hide panels, docked panels, tabbed MDI, and floating documents/tool windows.</summary>
	[Designer("QuaneniaSoftware.Products.Docking.Design.Designers.DockManagerDesigner, QuaneniaSoftware.Docking.WinForms.Design, Version=25.1.0.0, Culture=neutral, PublicKeyToken=c27e062d3c1a4763")]
	[ToolboxBitmap(typeof(DockManager))]
	[ToolboxItem(true)]
	public partial class DockManager : Component, IDockObject, IMessageFilter, ISupportInitialize, IWeakEventListener
	{
		// Fields
		internal const int DefaultDockContainerDockTolerance = 25;
		/// <summary>
		/// Being const, these limits are compile-time values shared by every instance and cannot be
		/// changed at run time. The extreme minimum of 35 is below the ordinary minimum of 100.
		/// </summary>
		internal const int DefaultDockContainerExtremeMinimumExtent = 35;
		internal const int DefaultDockContainerMinimumExtent = 100;
		/// <summary>
		/// Has no initializer, so it starts as null like the other collection fields without one,
		/// such as floatingDocuments, toolWindows and documentWindows; code reading them must run
		/// after they are assigned.
		/// </summary>
		private TabbedMdiWindowCollection forms;
		private bool hasBeenInitialized;
		private bool suspendUpdates;
		private int disableDockControlLevelRedraws;
		/// <summary>
		/// Fully qualified because System.Threading is also imported and defines its own Timer,
		/// which would make the bare name ambiguous. The Windows Forms timer raises Tick on the UI
		/// thread, through its message loop.
		/// </summary>
		private System.Windows.Forms.Timer redrawTimer;
		/// <summary>
		/// One auto-hide container and one auto-hide tab strip panel per side, four of each, are
		/// kept in separate named fields rather than in a collection keyed by side.
		/// </summary>
		private AutoHideContainer autoHideContainerBottom;
		private AutoHideContainer autoHideContainerLeft;
		private AutoHideContainer autoHideContainerRight;
		private AutoHideContainer autoHideContainerTop;
		/// <summary>
		/// A non-generic ArrayList stores its items as object, so every read needs a cast back to
		/// the element type, and a wrong type only fails at that cast.
		/// </summary>
		private ArrayList autoHideContainerTabs;
		private AutoHideTabStripPanel autoHideTabStripPanelBottom;
		private AutoHideTabStripPanel autoHideTabStripPanelLeft;
		private AutoHideTabStripPanel autoHideTabStripPanelRight;
		private AutoHideTabStripPanel autoHideTabStripPanelTop;
		private int booleanHint;
		private bool compressingStack;
		private int defaultCaptionButtonSpacing;
		private ToolWindow draggingToolWindow;
		private bool endingDrag;
		private bool ignoreWindowState;
		private FormWindowState initialDocumentWindowState;
		private bool isSdiMode;
		private bool isTabWellDoubleClickWindowStateEnabled;
		private DockGuideStyle dockGuideStyle;
		private DockHintStyle dockHintStyle;
		private IDockRenderer dockRenderer;
		private DocumentMdiStyle documentMdiStyle;
		private DocumentWindowCollection floatingDocuments;
		private bool isDisposing;
		private bool isDocumentActivationChanging;
		private ArrayList formStateArray;
		/// <summary>
		/// A weak reference does not keep the tool window alive. Once the window is collected,
		/// Target returns null, so each reader has to test for null before using it.
		/// </summary>
		private WeakReference previouslyActiveToolWindow;
		private string previousDockSizingMessage;
		private bool saveDocumentsInLayout;
		private bool saveMruOrderInLayout;
		private bool saveProfileNamesInLayout;
		private bool saveToolWindowsInLayout;
		private bool saveVersionInLayout;
		private ContainerControl parentContainer;
		private Form parentForm;
		private bool suppressRemovalOnNextTabRelease;
		private ImageList themedImages;
		private bool toolWindowPreviouslyInFloatingWindow;
		private DockContainer undockedFromContainer;
		private bool updatingMdiButtons;
		/// <summary>
		/// DateTime fields without an initializer start at DateTime.MinValue until they are first
		/// assigned.
		/// </summary>
		private DateTime activeFilesMenuLastForeMessageTime;
		private bool activeFilesMenuNeedsFocusFixup;
		private int activeFilesMenuForeMessageId;
		private int activeFilesMenuLastHotMenuItem;
		private bool suppressNextDwmPreviewPixmapFix;
		private bool suppressNextSysCommand;
		private NextWindowNavForm nextWindowNavForm;
		private bool nextWindowNavigationActive;
		private NextWindowNavigationType nextWindowNavigationType;
		private Keys nextWindowNavigationKey;
		private string nextWindowNavigationModifierKeys;
		private int persistId;
		private bool preserveDocumentStateForDisplayParent;
		private TabbedMdiContainerButtonStyle tabbedMdiContainerButtonStyle;
		private ITabStripRenderer tabbedMdiContainerTabStripRenderer;
		private bool tabbedMdiPrecisionDock;
		private int tabbedMdiTabStripHeight;
		private bool tabbedMdiUseTabIcons;
		private TabbedMdiRootContainer tabbedMdiRootContainer;
		private bool tabWellCaptionButtonsVisibleInNonSdiMode;
		private bool tabWellContextMenuDisabled;
		private bool toolWindowFloatingMergingEnabled;
		private bool useToolWindowImageList;
		private ITabStripRenderer autoHideBarTabStripRenderer;
		private ToolWindowCollection toolWindows;
		private bool saveApplicationBarInDockLayout;
		private bool saveAutoHideBarsInDockLayout;
		private bool saveDocumentWindowsInDockLayout;
		private bool saveFloatingContainersInDockLayout;
		private bool suspendContextSwitchingOnDocumentActivation;
		private bool showApplicationBars;
		private bool showAutoHideBars;
		private bool showDocumentWindows;
		private bool showFloatingContainers;
		private bool showMdiDocuments;
		private bool controlLevelActive;
		private bool transientCaptionDisplayed;
		private bool useSmallTabs;
		private bool extendedStateFlag;
		/// <summary>
		/// Hashtable keys and values are untyped objects, and an indexer read of a missing key
		/// returns null rather than throwing.
		/// </summary>
		private Hashtable autoHideClosedForeTimes;
		private int dockContainerDockTolerance;
		/// <summary>
		/// Readonly fields with no initializer can be assigned only in a constructor; if none
		/// assigns them they stay null, and after construction they can never be replaced.
		/// </summary>
		private readonly object instanceKey1;
		private readonly object instanceKey2;
		private readonly object instanceKey3;
		private readonly object instanceKey4;
		private readonly object instanceKey5;
		private readonly object instanceKey6;
		private Control dragHoverControl;
		private Form dragHoverForm;
		private DockDropTargetForm dropTargetForm;
		private Rectangle lastBounds;
		private SizeF lastDpiScaleFactor;
		private IDockDropTargetSource mainDragObject;
		private TabbedMdiWindowDragInfo tabbedMdiWindowDragInfo;
		private ToolWindowDragInfo toolWindowDragInfo;
		/// <summary>
		/// Keyed by DockStyle, so it holds at most one guide form per DockStyle value. Readonly
		/// fixes the dictionary object itself, while entries can still be added or removed.
		/// </summary>
		private readonly Dictionary<DockStyle, DockGuideForm> dockGuideForms;
		/// <summary>
		/// Static, so one value of each of these fields, defaultDockManager included, is shared by
		/// every DockManager instance. Assigning one from any instance changes it for all.
		/// </summary>
		private static Command activateCommand;
		private static Command closeActiveTabbedMdiWindowCommand;
		private static Command closeAnyTabbedMdiWindowCommand;
		private static DockManager defaultDockManager;
		/// <summary>
		/// Private backing delegates of the events; null means no subscriber. Each holds an
		/// immutable invocation list that the accessors replace as a whole rather than edit in
		/// place.
		/// </summary>
		private TabbedMdiWindowContextMenuEventHandler activeFilesContextMenu;
		private TabbedMdiWindowEventHandler autoHideToolWindowDisplaying;
		private TabbedMdiWindowEventHandler autoHideToolWindowHiding;
		private DockLoadCustomToolWindowLayoutDataEventHandler loadCustomToolWindowLayoutData;
		private EventHandler nextWindowNavigationActiveChanged;
		private NextWindowNavigationEventHandler nextWindowNavigationSelectionChanged;
		private DockSaveCustomToolWindowLayoutDataEventHandler saveCustomToolWindowLayoutData;
		private TabbedMdiWindowEventHandler selectedDocumentChanged;
		private EventHandler selectedTabbedMdiContainerChanged;
		private EventHandler toolWindowDragged;
		private CancelEventHandler toolWindowDragging;
		private EventHandler toolWindowLayoutLoaded;
		private EventHandler toolWindowLayoutLoading;
		private TabbedMdiWindowEventHandler windowActivated;
		private TabbedMdiWindowEventHandler windowActivating;
		private TabbedMdiWindowEventHandler windowClosed;
		private TabbedMdiWindowClosingEventHandler windowClosing;
		private TabbedMdiWindowContextMenuEventHandler windowContextMenu;
		private TabbedMdiWindowEventHandler windowDeactivated;
		private TabbedMdiWindowEventHandler windowDeactivating;
		private TabbedMdiWindowEventHandler windowDestroyed;
		private TabbedMdiWindowEventHandler windowDocked;
		private TabbedMdiWindowEventHandler windowUndocked;

		// State of auto-hide, floating forms, initialization and the tool window tab strip renderer.
		private ToolWindow autoHideClosePendingToolWindow;
		private System.Windows.Forms.Timer hoverTimer;
		/// <summary>
		/// Created with the instance and readonly, so the list object is never null or replaced,
		/// though its contents can still change.
		/// </summary>
		private readonly ArrayList hostedForms = new ArrayList();
		private readonly object uiObjectLock = new object();
		private Keys initialBlipKeys;
		private bool isInitializing;
		private ITabStripRenderer toolWindowContainerTabStripRenderer;

		// Locks of the guide forms, the drop target form, the drag infos, the drag source and drag start.
		private readonly object dockGuideFormsLock = new object();
		/// <summary>
		/// Each lock is a separate private readonly object, so holding one does not block code that
		/// takes another. Because the fields cannot be reassigned, every thread locks the same
		/// monitor. Code that ever holds two of them at once needs one fixed order to avoid
		/// deadlock.
		/// </summary>
		private readonly object dropTargetFormLock = new object();
		private readonly object dragInfoLock = new object();
		private readonly object dragSourceLock = new object();
		private readonly object dragInitializeLock = new object();

		// The control being dragged and its form, the container hidden by RemoveInnerFill, the window whose focus
		// change is pending, and the auto-hide controls created while initializing.
		private Control dragSource;
		private Form dragSourceForm;
		private DockContainer hiddenInnerFillContainer;
		/// <summary>
		/// Weak like previouslyActiveToolWindow: the referenced window can be collected while still
		/// pending, leaving Target null.
		/// </summary>
		private WeakReference pendingFocusedWindow;
		private List<Control> initializationAutoHideControls;

		// Renderer registrations, the message filter, deferral counters, the last selected and focused windows,
		// whether a tool window layout was loaded, and when the auto-hide close timer started.
		private bool isDockRendererRegistered;
		private bool isToolWindowTabStripRendererRegistered;
		private bool isDocumentWindowTabStripRendererRegistered;
		private bool isMessageFilterRegistered;
		/// <summary>
		/// As ints these can record more than one outstanding request at a time, unlike the bool
		/// fields isInitializing and suspendUpdates.
		/// </summary>
		private int initializingReferenceCount;
		private int suspendUpdatesReferenceCount;
		private string selectedDocumentId;
		private string lastFocusedWindowId;
		private bool hasToolWindowLayoutBeenLoaded;
		/// <summary>
		/// Until first set this is DateTime.MinValue, so an elapsed time measured from it before
		/// any start would be enormous.
		/// </summary>
		private DateTime autoHideCloseTimerStartTime;

		// Backing fields of the simple properties, each starting at the property's default value.
		private int magnetismGapDistance = 1;
		private int magnetismSnapDistance = 5;
		private DocumentWindowCollection documentWindows;
		private bool tabbedMdiWindowsInsertAtEnd = true;
		private bool multipleTabbedMdiGroupsEnabled = true;
		private bool toolWindowScreenBoundsCheckEnabled = true;
		private Hashtable toolWindowStatePreservationInfo;
		private bool hideUnfocusedAutoHideToolWindowsOnMouseLeave = true;
		private bool keyboardNavigationEnabled = true;
		private bool nextWindowNavigationEnabled = true;
		private bool standardMdiAutoWindowLayoutEnabled = true;
		/// <summary>
		/// The explicit false here equals the bool default, as do tabbedMdiTabImagesVisible,
		/// ignoreAutoHideMouseClicks and documentWindowsCanFloat. FormWindowState.Normal is
		/// likewise the enum's zero value.
		/// </summary>
		private bool autoHideButtonAffectsSelectedTabOnly = false;
		private FormWindowState defaultMdiWindowState = FormWindowState.Normal;
		private int tabbedMdiMaximumTabExtent = 150;
		private bool tabbedMdiRightClickSelectsTab = true;
		private bool tabbedMdiSingleTabVisible = true;
		private bool tabbedMdiTabImagesVisible = false;
		private bool tabbedMdiTabsAlignNear = true;
		private bool toolWindowsCanAutoHide = true;
		private bool toolWindowsCanClose = true;
		private bool toolWindowsHaveOptions = true;
		private bool toolWindowsHaveTitleBars = true;
		private bool disposeDocumentWindowsAfterClose = true;
		private bool hideAutoHideToolWindowsAfterStateChange = true;
		private ImageList imageList;
		private bool tabbedMdiDragDropEnabled = true;
		private bool closeButtonAffectsSelectedTabOnly = true;
		private bool autoSelectTabOnDragOver = true;
		private bool documentWindowsCanClose = true;
		private bool toolWindowsCanAttach = true;
		private bool toolWindowsCanBecomeDocuments = true;
		private bool toolWindowsCanDockHostBottom = true;
		private bool toolWindowsCanDockHostLeft = true;
		private bool toolWindowsCanDockHostRight = true;
		private bool toolWindowsCanDockHostTop = true;
		private bool toolWindowsCanDrag = true;
		private bool toolWindowsCanFloat = true;
		private bool toolWindowsCanResize = true;
		private bool ignoreAutoHideMouseClicks = false;
		private bool autoCreateToolWindowsForLayoutLoad = true;
		private int autoHideCloseDelay = 1000;
		private int autoHideHideSteps = 10;
		private bool autoHideShowOnMouseHover = true;
		private int autoHideShowSteps = 10;
		private bool documentWindowsCanFloat = false;


		/// <summary>Occurs when using tabbed MDI and the Active Files button is clicked, requesting a drop-down menu of active files.</summary>
		[Category("Action")]
		[Description("Occurs when using tabbed MDI and the Active Files button is clicked, requesting a drop-down menu of active files.")]
		public event TabbedMdiWindowContextMenuEventHandler ActiveFilesContextMenu
		{
			// Runs on every += of the event. Delegate.Combine(comparand, null) returns comparand
			// itself, so subscribing null leaves the list unchanged, and the swap writes back the
			// same reference.
			add
			{
				// The first snapshot is read with no lock or barrier. If it is already stale, the
				// compare-and-swap fails and the loop retries, so a stale read costs only one
				// extra pass.
				TabbedMdiWindowContextMenuEventHandler activeFilesContextMenu = this.activeFilesContextMenu;
				TabbedMdiWindowContextMenuEventHandler comparand;
				// This is a lock-free retry loop. Each pass builds a new delegate from the latest
				// snapshot and tries to publish it atomically. Delegates are immutable, so
				// building newHandler never disturbs the list that readers or raisers may be invoking
				// at the same time.
				do
				{
					// comparand must keep the exact instance that was read, because the exit test
					// compares references through the (object) casts. The delegate == operator
					// compares invocation lists by content, so a different but equal list would
					// end the loop even though the swap had failed.
					comparand = activeFilesContextMenu;
					// Worked example: with A already subscribed, Combine(A, B) yields a new list
					// A, B while the field still holds A. If the field was null, Combine(null, B)
					// simply returns B.
					TabbedMdiWindowContextMenuEventHandler newHandler = (TabbedMdiWindowContextMenuEventHandler)Delegate.Combine(comparand, value);
					// CompareExchange stores newHandler only if the field still holds comparand, and
					// it always returns what the field held just before the call. If another
					// thread changed the handler list after the snapshot, the return value differs
					// from comparand. Nothing is written in that case, and the loop retries
					// against the newer list. Without this loop, two concurrent subscribers could
					// each combine against the same old list, and one subscription would be
					// silently lost.
					activeFilesContextMenu = Interlocked.CompareExchange<TabbedMdiWindowContextMenuEventHandler>(ref this.activeFilesContextMenu, newHandler, comparand);
				}
				while ((object)activeFilesContextMenu != (object)comparand);
			}
			// Runs on every -= and uses the same retry loop as add, with Delegate.Remove in place
			// of Combine.
			remove
			{
				TabbedMdiWindowContextMenuEventHandler activeFilesContextMenu = this.activeFilesContextMenu;
				TabbedMdiWindowContextMenuEventHandler comparand;
				do
				{
					comparand = activeFilesContextMenu;
					// Delegate.Remove drops the last occurrence of value's invocation list, so
					// after subscribing A twice, one -= leaves a single A. Removing the only
					// handler yields null. Removing a handler that is not subscribed returns
					// comparand itself, so the loop ends after one pass.
					TabbedMdiWindowContextMenuEventHandler newHandler = (TabbedMdiWindowContextMenuEventHandler)Delegate.Remove(comparand, value);
					// If the field changed since the snapshot, nothing is written and the newer
					// list that is returned becomes the next comparand. The removal is then
					// applied to the latest subscribers rather than undoing another thread's add.
					activeFilesContextMenu = Interlocked.CompareExchange<TabbedMdiWindowContextMenuEventHandler>(ref this.activeFilesContextMenu, newHandler, comparand);
				}
				while ((object)activeFilesContextMenu != (object)comparand);
			}
		}

		/// <summary>Occurs before a tool window in auto-hide mode is displayed.</summary>
		[Description("Occurs before a tool window in auto-hide mode is displayed.")]
		[Category("Action")]
		public event TabbedMdiWindowEventHandler AutoHideToolWindowDisplaying
		{
			add
			{
				TabbedMdiWindowEventHandler autoHideToolWindowDisplaying = this.autoHideToolWindowDisplaying;
				TabbedMdiWindowEventHandler comparand;
				do
				{
					comparand = autoHideToolWindowDisplaying;
					TabbedMdiWindowEventHandler newHandler = (TabbedMdiWindowEventHandler)Delegate.Combine(comparand, value);
					// Trace of a race: threads adding A and B may both read null. The one whose
					// swap lands first publishes A. The other's CompareExchange returns A instead
					// of null, so it loops, combines against A and publishes A, B.
					autoHideToolWindowDisplaying = Interlocked.CompareExchange<TabbedMdiWindowEventHandler>(ref this.autoHideToolWindowDisplaying, newHandler, comparand);
				}
				while ((object)autoHideToolWindowDisplaying != (object)comparand);
			}
			remove
			{
				// A raiser that has already read the field keeps invoking the list it read, since
				// Remove builds a new list and never alters the old one. A handler removed during
				// a raise can therefore still be called once.
				TabbedMdiWindowEventHandler autoHideToolWindowDisplaying = this.autoHideToolWindowDisplaying;
				TabbedMdiWindowEventHandler comparand;
				do
				{
					comparand = autoHideToolWindowDisplaying;
					TabbedMdiWindowEventHandler newHandler = (TabbedMdiWindowEventHandler)Delegate.Remove(comparand, value);
					autoHideToolWindowDisplaying = Interlocked.CompareExchange<TabbedMdiWindowEventHandler>(ref this.autoHideToolWindowDisplaying, newHandler, comparand);
				}
				while ((object)autoHideToolWindowDisplaying != (object)comparand);
			}
		}

		/// <summary>Occurs before a tool window in auto-hide mode is hidden.</summary>
		[Description("Occurs before a tool window in auto-hide mode is hidden.")]
		[Category("Action")]
		public event TabbedMdiWindowEventHandler AutoHideToolWindowHiding
		{
			add
			{
				// Each retry uses the value returned by CompareExchange as its new snapshot
				// instead of reading the field again, so the comparand is exactly what the last
				// swap saw.
				TabbedMdiWindowEventHandler autoHideToolWindowHiding = this.autoHideToolWindowHiding;
				TabbedMdiWindowEventHandler comparand;
				do
				{
					comparand = autoHideToolWindowHiding;
					TabbedMdiWindowEventHandler newHandler = (TabbedMdiWindowEventHandler)Delegate.Combine(comparand, value);
					autoHideToolWindowHiding = Interlocked.CompareExchange<TabbedMdiWindowEventHandler>(ref this.autoHideToolWindowHiding, newHandler, comparand);
				}
				while ((object)autoHideToolWindowHiding != (object)comparand);
			}
			remove
			{
				TabbedMdiWindowEventHandler autoHideToolWindowHiding = this.autoHideToolWindowHiding;
				TabbedMdiWindowEventHandler comparand;
				do
				{
					comparand = autoHideToolWindowHiding;
					// As with Combine, Delegate.Remove(comparand, null) returns comparand
					// unchanged, so unsubscribing null is a no-op that still completes in one
					// pass.
					TabbedMdiWindowEventHandler newHandler = (TabbedMdiWindowEventHandler)Delegate.Remove(comparand, value);
					autoHideToolWindowHiding = Interlocked.CompareExchange<TabbedMdiWindowEventHandler>(ref this.autoHideToolWindowHiding, newHandler, comparand);
				}
				while ((object)autoHideToolWindowHiding != (object)comparand);
			}
		}

		/// <summary>Occurs as a tool window layout is being read, allowing for custom data to be loaded.</summary>
		[Category("Action")]
		[Description("Occurs as a tool window layout is being read, allowing for custom data to be loaded.")]
		public event DockLoadCustomToolWindowLayoutDataEventHandler LoadCustomToolWindowLayoutData
		{
			add
			{
				DockLoadCustomToolWindowLayoutDataEventHandler loadCustomToolWindowLayoutData = this.loadCustomToolWindowLayoutData;
				DockLoadCustomToolWindowLayoutDataEventHandler comparand;
				do
				{
					comparand = loadCustomToolWindowLayoutData;
					// The cast is needed because Delegate.Combine returns the base Delegate type.
					// It cannot fail here, since both operands are of this handler type or null.
					DockLoadCustomToolWindowLayoutDataEventHandler newHandler = (DockLoadCustomToolWindowLayoutDataEventHandler)Delegate.Combine(comparand, value);
					loadCustomToolWindowLayoutData = Interlocked.CompareExchange<DockLoadCustomToolWindowLayoutDataEventHandler>(ref this.loadCustomToolWindowLayoutData, newHandler, comparand);
				}
				while ((object)loadCustomToolWindowLayoutData != (object)comparand);
			}
			remove
			{
				DockLoadCustomToolWindowLayoutDataEventHandler loadCustomToolWindowLayoutData = this.loadCustomToolWindowLayoutData;
				DockLoadCustomToolWindowLayoutDataEventHandler comparand;
				do
				{
					comparand = loadCustomToolWindowLayoutData;
					DockLoadCustomToolWindowLayoutDataEventHandler newHandler = (DockLoadCustomToolWindowLayoutDataEventHandler)Delegate.Remove(comparand, value);
					// The generic Interlocked.CompareExchange<T> requires T to be a reference
					// type, which every delegate type is, so the whole delegate reference is
					// swapped in one atomic step.
					loadCustomToolWindowLayoutData = Interlocked.CompareExchange<DockLoadCustomToolWindowLayoutDataEventHandler>(ref this.loadCustomToolWindowLayoutData, newHandler, comparand);
				}
				while ((object)loadCustomToolWindowLayoutData != (object)comparand);
			}
		}

		/// <summary>Occurs when the Next Window Navigation form either shows or hides.</summary>
		[Category("Action")]
		[Description("Occurs when the Next Window Navigation form either shows or hides.")]
		public event EventHandler NextWindowNavigationActiveChanged
		{
			add
			{
				// The local has the same name as the backing field. Every use meant for the field
				// must keep the this. prefix; without it, the ref argument would point at the
				// local and subscriptions would never reach the field.
				EventHandler nextWindowNavigationActiveChanged = this.nextWindowNavigationActiveChanged;
				EventHandler comparand;
				do
				{
					comparand = nextWindowNavigationActiveChanged;
					EventHandler newHandler = (EventHandler)Delegate.Combine(comparand, value);
					nextWindowNavigationActiveChanged = Interlocked.CompareExchange<EventHandler>(ref this.nextWindowNavigationActiveChanged, newHandler, comparand);
				}
				while ((object)nextWindowNavigationActiveChanged != (object)comparand);
			}
			remove
			{
				EventHandler nextWindowNavigationActiveChanged = this.nextWindowNavigationActiveChanged;
				EventHandler comparand;
				do
				{
					comparand = nextWindowNavigationActiveChanged;
					// An EventHandler list built this way is invoked in the order the handlers
					// were combined, so removal keeps the relative order of the remaining
					// subscribers.
					EventHandler newHandler = (EventHandler)Delegate.Remove(comparand, value);
					nextWindowNavigationActiveChanged = Interlocked.CompareExchange<EventHandler>(ref this.nextWindowNavigationActiveChanged, newHandler, comparand);
				}
				while ((object)nextWindowNavigationActiveChanged != (object)comparand);
			}
		}

		/// <summary>Occurs when the selection changes on the Next Window Navigation form.</summary>
		[Category("Action")]
		[Description("Occurs when the selection changes on the Next Window Navigation form.")]
		public event NextWindowNavigationEventHandler NextWindowNavigationSelectionChanged
		{
			add
			{
				NextWindowNavigationEventHandler nextWindowNavigationSelectionChanged = this.nextWindowNavigationSelectionChanged;
				NextWindowNavigationEventHandler comparand;
				do
				{
					comparand = nextWindowNavigationSelectionChanged;
					NextWindowNavigationEventHandler newHandler = (NextWindowNavigationEventHandler)Delegate.Combine(comparand, value);
					// The loop has no retry limit. Under contention it may spin several times, but
					// each failed swap means another thread's update succeeded, so some thread
					// always makes progress.
					nextWindowNavigationSelectionChanged = Interlocked.CompareExchange<NextWindowNavigationEventHandler>(ref this.nextWindowNavigationSelectionChanged, newHandler, comparand);
				}
				while ((object)nextWindowNavigationSelectionChanged != (object)comparand);
			}
			remove
			{
				NextWindowNavigationEventHandler nextWindowNavigationSelectionChanged = this.nextWindowNavigationSelectionChanged;
				NextWindowNavigationEventHandler comparand;
				do
				{
					comparand = nextWindowNavigationSelectionChanged;
					NextWindowNavigationEventHandler newHandler = (NextWindowNavigationEventHandler)Delegate.Remove(comparand, value);
					// If concurrent removals race, each retry removes value from the newest list,
					// so a handler subscribed once is taken out once even when other handlers
					// changed meanwhile.
					nextWindowNavigationSelectionChanged = Interlocked.CompareExchange<NextWindowNavigationEventHandler>(ref this.nextWindowNavigationSelectionChanged, newHandler, comparand);
				}
				while ((object)nextWindowNavigationSelectionChanged != (object)comparand);
			}
		}

		/// <summary>Occurs as a tool window layout is being written, allowing for custom data to be saved.</summary>
		[Description("Occurs as a tool window layout is being written, allowing for custom data to be saved.")]
		[Category("Action")]
		public event DockSaveCustomToolWindowLayoutDataEventHandler SaveCustomToolWindowLayoutData
		{
			add
			{
				DockSaveCustomToolWindowLayoutDataEventHandler saveCustomToolWindowLayoutData = this.saveCustomToolWindowLayoutData;
				DockSaveCustomToolWindowLayoutDataEventHandler comparand;
				do
				{
					comparand = saveCustomToolWindowLayoutData;
					DockSaveCustomToolWindowLayoutDataEventHandler newHandler = (DockSaveCustomToolWindowLayoutDataEventHandler)Delegate.Combine(comparand, value);
					// Combine appends value after the existing handlers, so a handler subscribed
					// later runs after earlier ones whenever the list is invoked.
					saveCustomToolWindowLayoutData = Interlocked.CompareExchange<DockSaveCustomToolWindowLayoutDataEventHandler>(ref this.saveCustomToolWindowLayoutData, newHandler, comparand);
				}
				while ((object)saveCustomToolWindowLayoutData != (object)comparand);
			}
			remove
			{
				DockSaveCustomToolWindowLayoutDataEventHandler saveCustomToolWindowLayoutData = this.saveCustomToolWindowLayoutData;
				DockSaveCustomToolWindowLayoutDataEventHandler comparand;
				do
				{
					comparand = saveCustomToolWindowLayoutData;
					DockSaveCustomToolWindowLayoutDataEventHandler newHandler = (DockSaveCustomToolWindowLayoutDataEventHandler)Delegate.Remove(comparand, value);
					// When the last subscriber is removed, newHandler is null and the field
					// returns to null, the same state as never having subscribers.
					saveCustomToolWindowLayoutData = Interlocked.CompareExchange<DockSaveCustomToolWindowLayoutDataEventHandler>(ref this.saveCustomToolWindowLayoutData, newHandler, comparand);
				}
				while ((object)saveCustomToolWindowLayoutData != (object)comparand);
			}
		}

		/// <summary>Occurs when the value of the SelectedDocument property changes.</summary>
		[Category("Action")]
		[Description("Occurs when the value of the SelectedDocument property changes.")]
		public event TabbedMdiWindowEventHandler SelectedDocumentChanged
		{
			add
			{
				TabbedMdiWindowEventHandler selectedDocumentChanged = this.selectedDocumentChanged;
				TabbedMdiWindowEventHandler comparand;
				do
				{
					comparand = selectedDocumentChanged;
					TabbedMdiWindowEventHandler newHandler = (TabbedMdiWindowEventHandler)Delegate.Combine(comparand, value);
					// Subscribing the same handler twice is allowed; Combine keeps both copies,
					// and the handler would run twice per invocation until one -= removes a copy.
					selectedDocumentChanged = Interlocked.CompareExchange<TabbedMdiWindowEventHandler>(ref this.selectedDocumentChanged, newHandler, comparand);
				}
				while ((object)selectedDocumentChanged != (object)comparand);
			}
			remove
			{
				TabbedMdiWindowEventHandler selectedDocumentChanged = this.selectedDocumentChanged;
				TabbedMdiWindowEventHandler comparand;
				do
				{
					comparand = selectedDocumentChanged;
					TabbedMdiWindowEventHandler newHandler = (TabbedMdiWindowEventHandler)Delegate.Remove(comparand, value);
					// Removal matches by target and method, so a handler built from a different
					// instance's method is not removed even if the method is the same.
					selectedDocumentChanged = Interlocked.CompareExchange<TabbedMdiWindowEventHandler>(ref this.selectedDocumentChanged, newHandler, comparand);
				}
				while ((object)selectedDocumentChanged != (object)comparand);
			}
		}

		/// <summary>Occurs after the selected tabbed MDI container is changed.</summary>
		[Description("Occurs after the selected tabbed MDI container is changed.")]
		[Category("Action")]
		public event EventHandler SelectedTabbedMdiContainerChanged
		{
			add
			{
				EventHandler selectedTabbedMdiContainerChanged = this.selectedTabbedMdiContainerChanged;
				EventHandler comparand;
				do
				{
					comparand = selectedTabbedMdiContainerChanged;
					EventHandler newHandler = (EventHandler)Delegate.Combine(comparand, value);
					// If the CompareExchange sees the snapshot unchanged it stores newHandler and
					// returns comparand, which ends the loop on the first pass in the uncontended
					// case.
					selectedTabbedMdiContainerChanged = Interlocked.CompareExchange<EventHandler>(ref this.selectedTabbedMdiContainerChanged, newHandler, comparand);
				}
				while ((object)selectedTabbedMdiContainerChanged != (object)comparand);
			}
			remove
			{
				EventHandler selectedTabbedMdiContainerChanged = this.selectedTabbedMdiContainerChanged;
				EventHandler comparand;
				do
				{
					comparand = selectedTabbedMdiContainerChanged;
					EventHandler newHandler = (EventHandler)Delegate.Remove(comparand, value);
					selectedTabbedMdiContainerChanged = Interlocked.CompareExchange<EventHandler>(ref this.selectedTabbedMdiContainerChanged, newHandler, comparand);
				}
				while ((object)selectedTabbedMdiContainerChanged != (object)comparand);
			}
		}

		/// <summary>Occurs after one or more tool windows are dragged by the user.</summary>
		[Description("Occurs after one or more tool windows are dragged by the user.")]
		[Category("Action")]
		public event EventHandler ToolWindowDragged
		{
			add
			{
				EventHandler toolWindowDragged = this.toolWindowDragged;
				EventHandler comparand;
				do
				{
					comparand = toolWindowDragged;
					EventHandler newHandler = (EventHandler)Delegate.Combine(comparand, value);
					// Lost-update example without the loop: threads adding A and B both read null,
					// one writes A, and the other then writes B over it, leaving only B. The retry
					// prevents that.
					toolWindowDragged = Interlocked.CompareExchange<EventHandler>(ref this.toolWindowDragged, newHandler, comparand);
				}
				while ((object)toolWindowDragged != (object)comparand);
			}
			remove
			{
				EventHandler toolWindowDragged = this.toolWindowDragged;
				EventHandler comparand;
				do
				{
					comparand = toolWindowDragged;
					EventHandler newHandler = (EventHandler)Delegate.Remove(comparand, value);
					toolWindowDragged = Interlocked.CompareExchange<EventHandler>(ref this.toolWindowDragged, newHandler, comparand);
				}
				while ((object)toolWindowDragged != (object)comparand);
			}
		}

		/// <summary>Occurs before one or more tool windows are dragged by the user.</summary>
		[Category("Action")]
		[Description("Occurs before one or more tool windows are dragged by the user.")]
		public event CancelEventHandler ToolWindowDragging
		{
			add
			{
				CancelEventHandler toolWindowDragging = this.toolWindowDragging;
				CancelEventHandler comparand;
				do
				{
					comparand = toolWindowDragging;
					// Handlers are combined in subscription order, so whenever this list is
					// invoked they run in the order they were added.
					CancelEventHandler newHandler = (CancelEventHandler)Delegate.Combine(comparand, value);
					toolWindowDragging = Interlocked.CompareExchange<CancelEventHandler>(ref this.toolWindowDragging, newHandler, comparand);
				}
				while ((object)toolWindowDragging != (object)comparand);
			}
			remove
			{
				CancelEventHandler toolWindowDragging = this.toolWindowDragging;
				CancelEventHandler comparand;
				do
				{
					comparand = toolWindowDragging;
					CancelEventHandler newHandler = (CancelEventHandler)Delegate.Remove(comparand, value);
					toolWindowDragging = Interlocked.CompareExchange<CancelEventHandler>(ref this.toolWindowDragging, newHandler, comparand);
				}
				while ((object)toolWindowDragging != (object)comparand);
			}
		}

		/// <summary>Occurs after tool window layout is loaded.</summary>
		[Description("Occurs after tool window layout is loaded.")]
		[Category("Action")]
		public event EventHandler ToolWindowLayoutLoaded
		{
			add
			{
				EventHandler toolWindowLayoutLoaded = this.toolWindowLayoutLoaded;
				EventHandler comparand;
				do
				{
					comparand = toolWindowLayoutLoaded;
					EventHandler newHandler = (EventHandler)Delegate.Combine(comparand, value);
					// The snapshot is taken by value into a local, so the loop never observes the
					// field changing mid-pass; only CompareExchange reads it atomically.
					toolWindowLayoutLoaded = Interlocked.CompareExchange<EventHandler>(ref this.toolWindowLayoutLoaded, newHandler, comparand);
				}
				while ((object)toolWindowLayoutLoaded != (object)comparand);
			}
			remove
			{
				EventHandler toolWindowLayoutLoaded = this.toolWindowLayoutLoaded;
				EventHandler comparand;
				do
				{
					comparand = toolWindowLayoutLoaded;
					EventHandler newHandler = (EventHandler)Delegate.Remove(comparand, value);
					toolWindowLayoutLoaded = Interlocked.CompareExchange<EventHandler>(ref this.toolWindowLayoutLoaded, newHandler, comparand);
				}
				while ((object)toolWindowLayoutLoaded != (object)comparand);
			}
		}

		/// <summary>Occurs before tool window layout is loaded.</summary>
		[Description("Occurs before tool window layout is loaded.")]
		[Category("Action")]
		public event EventHandler ToolWindowLayoutLoading
		{
			add
			{
				EventHandler toolWindowLayoutLoading = this.toolWindowLayoutLoading;
				EventHandler comparand;
				do
				{
					comparand = toolWindowLayoutLoading;
					EventHandler newHandler = (EventHandler)Delegate.Combine(comparand, value);
					// The field is read and written only through CompareExchange inside the loop,
					// so an interleaved add and remove on other threads are each applied exactly
					// once.
					toolWindowLayoutLoading = Interlocked.CompareExchange<EventHandler>(ref this.toolWindowLayoutLoading, newHandler, comparand);
				}
				while ((object)toolWindowLayoutLoading != (object)comparand);
			}
			remove
			{
				EventHandler toolWindowLayoutLoading = this.toolWindowLayoutLoading;
				EventHandler comparand;
				do
				{
					comparand = toolWindowLayoutLoading;
					EventHandler newHandler = (EventHandler)Delegate.Remove(comparand, value);
					toolWindowLayoutLoading = Interlocked.CompareExchange<EventHandler>(ref this.toolWindowLayoutLoading, newHandler, comparand);
				}
				while ((object)toolWindowLayoutLoading != (object)comparand);
			}
		}

		/// <summary>Occurs after a window is activated from an inactive state and is visible.</summary>
		[Description("Occurs after a window is activated from an inactive state and is visible.")]
		[Category("Action")]
		public event TabbedMdiWindowEventHandler WindowActivated
		{
			add
			{
				TabbedMdiWindowEventHandler windowActivated = this.windowActivated;
				TabbedMdiWindowEventHandler comparand;
				do
				{
					comparand = windowActivated;
					TabbedMdiWindowEventHandler newHandler = (TabbedMdiWindowEventHandler)Delegate.Combine(comparand, value);
					// An unchanged snapshot makes the swap succeed on the first try, so in
					// single-threaded use each subscription costs one Combine and one
					// CompareExchange.
					windowActivated = Interlocked.CompareExchange<TabbedMdiWindowEventHandler>(ref this.windowActivated, newHandler, comparand);
				}
				while ((object)windowActivated != (object)comparand);
			}
			remove
			{
				TabbedMdiWindowEventHandler windowActivated = this.windowActivated;
				TabbedMdiWindowEventHandler comparand;
				do
				{
					comparand = windowActivated;
					TabbedMdiWindowEventHandler newHandler = (TabbedMdiWindowEventHandler)Delegate.Remove(comparand, value);
					windowActivated = Interlocked.CompareExchange<TabbedMdiWindowEventHandler>(ref this.windowActivated, newHandler, comparand);
				}
				while ((object)windowActivated != (object)comparand);
			}
		}

		/// <summary>Occurs before a window is activated from an inactive state.</summary>
		[Description("Occurs before a window is activated from an inactive state.")]
		[Category("Action")]
		public event TabbedMdiWindowEventHandler WindowActivating
		{
			add
			{
				TabbedMdiWindowEventHandler windowActivating = this.windowActivating;
				TabbedMdiWindowEventHandler comparand;
				do
				{
					comparand = windowActivating;
					TabbedMdiWindowEventHandler newHandler = (TabbedMdiWindowEventHandler)Delegate.Combine(comparand, value);
					// Combine never alters comparand; if the swap fails, the unused newHandler is
					// simply discarded and rebuilt from the newer list on the next pass.
					windowActivating = Interlocked.CompareExchange<TabbedMdiWindowEventHandler>(ref this.windowActivating, newHandler, comparand);
				}
				while ((object)windowActivating != (object)comparand);
			}
			remove
			{
				TabbedMdiWindowEventHandler windowActivating = this.windowActivating;
				TabbedMdiWindowEventHandler comparand;
				do
				{
					comparand = windowActivating;
					TabbedMdiWindowEventHandler newHandler = (TabbedMdiWindowEventHandler)Delegate.Remove(comparand, value);
					// Removing from a null field yields null. The swap then writes null over null
					// and returns null, which equals comparand, so the loop exits at once.
					windowActivating = Interlocked.CompareExchange<TabbedMdiWindowEventHandler>(ref this.windowActivating, newHandler, comparand);
				}
				while ((object)windowActivating != (object)comparand);
			}
		}
	}
}
