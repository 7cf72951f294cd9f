	using QuaneniaSoftware.UI.WinForms.Controls.Commands;
	using QuaneniaSoftware.UI.WinForms.Drawing;
	using System;
	using System.Collections;
	using System.ComponentModel;
	using System.ComponentModel.Design;
	using System.Drawing;
	using System.Linq;
	using System.Windows.Forms;
	using System.IO;
	using System.Xml;
	using Shortcut = System.Windows.Forms.Shortcut;
	using System.Collections.Generic;
	using QuaneniaSoftware.Products.Docking;

	namespace QuaneniaSoftware.UI.WinForms.Controls.Docking {
		/// <summary>Represents a manager that handles docking.</summary>
		public partial class DockManager : Component, IDockObject, IMessageFilter, System.ComponentModel.ISupportInitialize, IWeakEventListener {
			/// <summary>
			/// Floats the given tool windows into a new floating container form; when bounds is
			/// empty it falls back to the resolved floating bounds of toolWindowToActivate, then of
			/// the first tool window. toolWindows is enumerated without a null check, so it must
			/// not be null.
			/// </summary>
			internal void UndockTo(ToolWindow[] toolWindows, Rectangle bounds, bool allowBoundsCheck, ToolWindow toolWindowToActivate, bool boundsAreClientAreaOnly) {
				if ( bounds.IsEmpty && toolWindowToActivate != null ) {
					bounds = toolWindowToActivate.UndockedFloatingBoundsResolved;
				}
				if ( bounds.IsEmpty && toolWindows != null && toolWindows.Length != 0 ) {
					bounds = toolWindows[0].UndockedFloatingBoundsResolved;
				}
				// The on-screen correction runs only when the caller allows it and the toolWindowScreenBoundsCheckEnabled setting
				// is on; otherwise the bounds are used as given, even if off-screen.
				if ( allowBoundsCheck && toolWindowScreenBoundsCheckEnabled ) {
					bounds = EnsureBoundsOnScreen(bounds);
				}
				// Paired with CheckForWindowFocusedChangeIfNotDeferred in the finally block so that the closing call runs even when
				// undocking throws partway through.
				AddSuspendUpdatesReference();
				try {
					// Activating events are raised before any window leaves its current container,
					// and only for windows that are not yet active; the matching activated events
					// are raised at the end.
					foreach (ToolWindow toolWindow in toolWindows) {
						if ( !toolWindow.Active ) {
							RaiseWindowActivatingEvent(new TabbedMdiWindowEventArgs(toolWindow));
						}
					}
					// Layout of parentContainer is suspended and the inner fill removed while the windows are
					// detached; the finally block restores both so the host is not left without
					// its fill if JkF throws.
					this.parentContainer.SuspendLayout();
					this.RemoveInnerFill();
					try {
						RemoveTabbedMdiWindows(toolWindows, true);
					}
					finally {
						this.AddInnerFill();
						this.parentContainer.ResumeLayout();
					}
					ToolWindowContainer toolWindowContainer = CreateToolWindowContainer(toolWindows);
					ToolWindowFloatingContainerForm floatingForm = new ToolWindowFloatingContainerForm(this);
					// When the screen under the target location has a different DPI than the
					// system DPI, the form is first shown at 0,0 and only moved and sized after
					// Show, so the requested bounds are applied once the form is on the target
					// screen.
					bool screenDpiDiffers = DpiHelper.GetScreenDeviceDpi(bounds.Location) != DpiHelper.GetSystemDeviceDpi();
					floatingForm.SuspendLayout();
					try {
						if ( screenDpiDiffers ) {
							floatingForm.Location = new Point(0, 0);
						}
						else if ( boundsAreClientAreaOnly ) {
							floatingForm.Location = bounds.Location;
							floatingForm.ClientSize = bounds.Size;
						}
						else {
							floatingForm.Location = bounds.Location;
							floatingForm.Size = bounds.Size;
						}
						// The container is attached inside the suspended layout so that the form
						// does a single layout pass with the container and its bounds together.
						floatingForm.DockContainer = toolWindowContainer;
					}
					finally {
						floatingForm.ResumeLayout();
					}
					floatingForm.Show();
					if ( screenDpiDiffers ) {
						floatingForm.SuspendLayout();
						try {
							if ( boundsAreClientAreaOnly ) {
								floatingForm.Location = bounds.Location;
								floatingForm.ClientSize = bounds.Size;
							}
							else {
								floatingForm.Location = bounds.Location;
								floatingForm.Size = bounds.Size;
							}
						}
						finally {
							floatingForm.ResumeLayout();
						}
					}
					else if ( boundsAreClientAreaOnly ) {
						// Size is set again after Show only when it differs, because showing and
						// attaching the container can change it; comparing first avoids an extra
						// resize and layout pass.
						if ( floatingForm.ClientSize != bounds.Size ) {
							floatingForm.ClientSize = bounds.Size;
						}
					}
					else if ( floatingForm.Size != bounds.Size ) {
						floatingForm.Size = bounds.Size;
					}
					// The states are not rewritten for a single window already in the Floating
					// state; every other case, including several windows, marks the container
					// DockableOutsideHost and refreshes the dock-state info of all containers.
					if ( toolWindows.Length != 1 || toolWindows[0].State != ToolWindowState.Floating ) {
						toolWindowContainer.UpdateToolWindowStates(ToolWindowState.DockableOutsideHost);
						UpdateAllToolWindowDockStateInfo();
					}
					foreach (ToolWindow toolWindow in toolWindows) {
						if ( !toolWindow.Active ) {
							toolWindow.SetActive(true);
							RaiseWindowActivatedEvent(new TabbedMdiWindowEventArgs(toolWindow));
						}
					}
					toolWindowToActivate?.Activate();
				}
				finally {
					CheckForWindowFocusedChangeIfNotDeferred();
				}
			}
			/// <summary>
			/// With a null form, every DockContainer directly under parentContainer is updated; with a form,
			/// only that form's container is updated. A form without a container, or a null parentContainer,
			/// leaves everything unchanged.
			/// </summary>
			internal void UpdateAllToolWindowDesiredSizes(ToolWindowFloatingContainerForm form, bool forceAll) {
				if (form == null) {
					if (parentContainer != null) {
						foreach (Control control in parentContainer.Controls) {
							if (control is DockContainer) {
								((DockContainer)control).UpdateToolWindowDockedSizes(forceAll);
							}
						}
					}
				}
				else if (form.DockContainer != null) {
					form.DockContainer.UpdateToolWindowDockedSizes(forceAll);
				}
			}
			/// <summary>
			/// Refreshes state info for containers docked in parentContainer and for every floating tool window
			/// form in hostedForms; floating forms with no container are skipped.
			/// </summary>
			internal void UpdateAllToolWindowDockStateInfo() {
				if (parentContainer != null) {
					using (IEnumerator<DockContainer> enumerator = parentContainer.Controls.OfType<DockContainer>().GetEnumerator()) {
						while (enumerator.MoveNext()) {
							enumerator.Current.UpdateToolWindowStateInfo();
						}
					}
				}
				using (IEnumerator<ToolWindowFloatingContainerForm> enumerator2 = hostedForms.OfType<ToolWindowFloatingContainerForm>().GetEnumerator()) {
					while (enumerator2.MoveNext()) {
						enumerator2.Current.DockContainer?.UpdateToolWindowStateInfo();
					}
				}
			}
			/// <summary>
			/// Refreshes the UI of active tool windows in toolWindows only; inactive ones are skipped.
			/// </summary>
			private void UpdateToolWindows() {
				if (toolWindows.GetEnumerator() is IEnumerator enumerator) {
					try {
						while (enumerator.MoveNext()) {
							ToolWindow current = (ToolWindow)enumerator.Current;
							if (current.Active) {
								current.UpdateUI();
							}
						}
					}
					finally {
						if (enumerator is IDisposable disposable) {
							disposable.Dispose();
						}
					}
				}
				return;
			}
			/// <summary>Activates all inactive tool windows.</summary>
			public void ActivateAllInactiveToolWindows() {
				AddSuspendUpdatesReference();
				try {
					// The iteration runs over toolWindows directly, so Activate is expected not to add or
					// remove items from toolWindows while this loop runs.
					foreach (ToolWindow toolWindow in toolWindows) {
						if (!toolWindow.Active) {
							toolWindow.Activate();
						}
					}
				}
				finally {
					CheckForWindowFocusedChangeIfNotDeferred();
				}
			}
			/// <summary>Gets the resolved list of active TabbedMdiWindow objects.</summary>
			[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
			[Browsable(false)]
			public TabbedMdiWindowCollection ActiveDocuments => forms;
			/// <summary>Gets or sets a value indicating whether to automatically create tool windows specified in a tool window layout that don't exist when the layout is loaded.</summary>
			[DefaultValue(true)]
			[Category("Behavior")]
			[Description("Whether to automatically create tool windows specified in a tool window layout that don't exist when the layout is loaded.")]
			public bool AutoCreateToolWindowsForLayoutLoad {
				get => autoCreateToolWindowsForLayoutLoad;
				set => autoCreateToolWindowsForLayoutLoad = value;
			}
			/// <summary>Gets the AutoHideTabStripPanel on the bottom of the control.</summary>
			[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
			[Browsable(false)]
			public AutoHideTabStripPanel AutoHideTabStripPanelBottom => autoHideTabStripPanelBottom;
			/// <summary>Gets the AutoHideTabStripPanel on the left side of the control.</summary>
			[Browsable(false)]
			[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
			public AutoHideTabStripPanel AutoHideTabStripPanelLeft => autoHideTabStripPanelLeft;
			/// <summary>Gets the AutoHideTabStripPanel on the right side of the control.</summary>
			[Browsable(false)]
			[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
			public AutoHideTabStripPanel AutoHideTabStripPanelRight => autoHideTabStripPanelRight;
			/// <summary>Gets the AutoHideTabStripPanel on the top of the control.</summary>
			[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
			[Browsable(false)]
			public AutoHideTabStripPanel AutoHideTabStripPanelTop => autoHideTabStripPanelTop;
			/// <summary>Auto-hides all tool windows currently docked inside the host.</summary>
			public void AutoHideAllToolWindowsDockedInHost() {
				AddSuspendUpdatesReference();
				try {
					foreach (ToolWindow toolWindow in toolWindows) {
						// Only active windows docked inside the host are affected; floating,
						// outside-host or already auto-hidden windows keep their state.
						if (toolWindow.Active && toolWindow.State == ToolWindowState.DockableInsideHost) {
							toolWindow.ToolWindowContainer.AutoHide();
						}
					}
				}
				finally {
					CheckForWindowFocusedChangeIfNotDeferred();
				}
			}
			/// <summary>Gets or sets whether the pressing of the auto-hide button affects the selected tab only.</summary>
			[Category("Behavior")]
			[Description("Whether the pressing of the auto-hide button affects the selected tab only.")]
			[DefaultValue(false)]
			public bool AutoHideButtonAffectsSelectedTabOnly {
				get => autoHideButtonAffectsSelectedTabOnly;
				set => autoHideButtonAffectsSelectedTabOnly = value;
			}
			/// <summary>Gets or sets the delay (in milliseconds) to leave a visible auto-hide window open when the mouse moves away from it.</summary>
			[DefaultValue(1000)]
			[Description("The delay (in milliseconds) to leave a visible auto-hide window open when the mouse moves away from it.")]
			[Category("Behavior")]
			public int AutoHideCloseDelay {
				get => autoHideCloseDelay;
				set => autoHideCloseDelay = value;
			}
			/// <summary>Gets the command for the default auto hide operation.</summary>
			[Browsable(false)]
			[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
			public static Command AutoHideCommand => autoHideWindowCommand;
			/// <summary>Gets or sets the number of steps to use for animation when hiding auto-hide tool windows.</summary>
			[Description("The number of steps to use for animation when hiding auto-hide tool windows.")]
			[Category("Behavior")]
			[DefaultValue(10)]
			public int AutoHideHideSteps {
				get => autoHideHideSteps;
				set => autoHideHideSteps = value;
			}
			/// <summary>Gets or sets whether to show auto-hidden tool windows when the mouse hovers over their tabs.</summary>
			[Category("Behavior")]
			[DefaultValue(true)]
			[Description("Whether to show auto-hidden tool windows when the mouse hovers over their tabs.")]
			public bool AutoHideShowOnMouseHover {
				get => autoHideShowOnMouseHover;
				set => autoHideShowOnMouseHover = value;
			}
			/// <summary>Gets or sets the number of steps to use for animation when showing auto-hide tool windows.</summary>
			[DefaultValue(10)]
			[Category("Behavior")]
			[Description("The number of steps to use for animation when showing auto-hide tool windows.")]
			public int AutoHideShowSteps {
				get => autoHideShowSteps;
				set => autoHideShowSteps = value;
			}
			/// <summary>Gets or sets whether to automatically select a TabbedMdiWindow when a drag operation is moved over its tab.</summary>
			[Category("Behavior")]
			[DefaultValue(true)]
			[Description("Whether to automatically select a TabbedMdiWindow when a drag operation is moved over its tab.")]
			public bool AutoSelectTabOnDragOver {
				get => autoSelectTabOnDragOver;
				set {
					if ( autoSelectTabOnDragOver != value ) {
						autoSelectTabOnDragOver = value;
						// Changing the value refreshes the tab strips of docked containers,
						// floating containers and tabbed MDI containers so the new drag-over
						// behaviour takes effect at once; setting the same value does nothing.
						if (parentContainer != null) {
							IEnumerator enumerator = parentContainer.Controls.GetEnumerator();
							using (enumerator as IDisposable) {
								while (enumerator.MoveNext()) {
									object obj = enumerator.Current;
									if (obj is DockContainer) {
										((DockContainer)obj).UpdateTabStrip();
									}
								}
							}
						}
						IEnumerator enumerator2 = hostedForms.GetEnumerator();
						using (enumerator2 as IDisposable) {
							while (enumerator2.MoveNext()) {
								ToolWindowFloatingContainerForm form = (Form)enumerator2.Current as ToolWindowFloatingContainerForm;
								if (form != null) {
									if (form.DockContainer != null) {
										form.DockContainer.UpdateTabStrip();
									}
								}
							}
						}
						if (tabbedMdiRootContainer != null) {
							IEnumerator enumerator3 = tabbedMdiRootContainer.TabbedMdiContainers.GetEnumerator();
							using (enumerator3 as IDisposable) {
								while (enumerator3.MoveNext()) {
									((TabbedMdiContainer)enumerator3.Current).UpdateTabStrip();
								}
							}
						}
					}
				}
			}
			/// <summary>Arranges the MDI documents in a cascade layout.</summary>
			public void CascadeDocuments() {
				// Cascading applies only when parentForm exists and is an MDI container; in any other
				// case the call does nothing.
				if (parentForm != null && parentForm.IsMdiContainer) {
					parentForm.LayoutMdi(MdiLayout.Cascade);
				}
			}
			/// <summary>Closes all docked and floating document windows.</summary>
			public void CloseAllActiveDocuments(bool force) {
				// The close reason becomes DockManagerDisposing while the manager is being
				// disposed, so handlers can tell shutdown closes apart from programmatic ones.
				CloseAllActiveDocuments(force, isDisposing ? TabbedMdiWindowCloseReason.DockManagerDisposing : TabbedMdiWindowCloseReason.Programmatic);
			}
			/// <summary>Closes all docked and floating document windows for the specified reason.</summary>
			public void CloseAllActiveDocuments(bool force, TabbedMdiWindowCloseReason reason) {
				CloseAllTabbedMdiWindows(force, reason, null);
			}
			/// <summary>Closes all active tool windows.</summary>
			public void CloseAllActiveToolWindows(bool force) {
				CloseAllActiveToolWindows(force, isDisposing ? TabbedMdiWindowCloseReason.DockManagerDisposing : TabbedMdiWindowCloseReason.Programmatic);
			}
			/// <summary>Closes all active tool windows for the specified reason.</summary>
			public void CloseAllActiveToolWindows(bool force, TabbedMdiWindowCloseReason reason) {
				AddSuspendUpdatesReference();
				try {
					// Iterates backwards because closing a window can remove it from toolWindows; a
					// forward index would skip the item that moves into the closed slot. Each
					// window is closed on its own call.
					for (int index = toolWindows.Count - 1; index >= 0; index--) {
						if (toolWindows[index].Active) {
							CloseTabbedMdiWindows(new TabbedMdiWindow[] { toolWindows[index] }, force, reason);
						}
					}
				}
				finally {
					CheckForWindowFocusedChangeIfNotDeferred();
				}
			}
			/// <summary>Closes all docked and floating document windows except for the selected one.</summary>
			public void CloseAllButSelectedActiveDocuments() {
				CloseAllButSelectedActiveDocuments(TabbedMdiWindowCloseReason.Programmatic);
			}
			/// <summary>Closes all docked and floating document windows except for the selected one, for the specified reason.</summary>
			public void CloseAllButSelectedActiveDocuments(TabbedMdiWindowCloseReason reason) {
				// The selected document is captured once before closing starts, so the predicate
				// keeps comparing against that document even if the selection changes as windows
				// close. These closes are never forced.
				TabbedMdiWindow selectedDocument = SelectedDocument;
				CloseAllTabbedMdiWindows(false, reason, window => window != selectedDocument);
			}
			/// <summary>Gets or sets whether the pressing of the close button affects the selected tab only.</summary>
			[Description("Whether the pressing of the close button affects the selected tab only.")]
			[DefaultValue(true)]
			[Category("Behavior")]
			public bool CloseButtonAffectsSelectedTabOnly {
				get => closeButtonAffectsSelectedTabOnly;
				set => closeButtonAffectsSelectedTabOnly = value;
			}
			/// <summary>Gets the command for the default close operation.</summary>
			[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
			[Browsable(false)]
			public static Command CloseCommand => closeWindowCommand;
			/// <summary>Gets or sets the default FormWindowState to assign to MDI windows when they are created.</summary>
			[DefaultValue(FormWindowState.Normal)]
			[Description("The default FormWindowState to assign to MDI windows when they are created.")]
			[Category("Behavior")]
			public FormWindowState DefaultMdiWindowState {
				get => defaultMdiWindowState;
				set => defaultMdiWindowState = value;
			}
			protected override void Dispose(bool disposing) {
				if ( disposing ) {
					// isDisposing is set first so that the close calls below report DockManagerDisposing
					// as their reason.
					isDisposing = true;
					pendingFocusedWindow = null;
					hiddenInnerFillContainer = null;
					// Any drag in progress and the navigation forms are ended before windows are
					// closed, so none of them keep a reference to a closing window.
					TabbedMdiWindowDragTerminate(true);
					ToolWindowDragTerminate(true);
					CloseDockGuideForms();
					CloseNextWindowNavForm(true);
					CloseDockDropTargetForm();
					// Documents and tool windows are closed with force set, so cancellable close
					// handlers cannot keep the manager alive during disposal.
					CloseAllActiveDocuments(true);
					CloseAllActiveToolWindows(true);
					// Leaving tabbed mode before the document windows are disposed tears down the
					// tabbed containers while the windows still exist.
					if (documentMdiStyle == DocumentMdiStyle.Tabbed) {
						DocumentMdiStyle = DocumentMdiStyle.None;
					}
					// Disposed in reverse order because disposing an item can remove it from its
					// collection.
					for (int index = documentWindows.Count - 1; index >= 0; index--) {
						documentWindows[index].Dispose();
					}
					for (int index = toolWindows.Count - 1; index >= 0; index--) {
						toolWindows[index].Dispose();
					}
					ChangeHostControl(null);
				}
				// Renderer event handlers are detached only after the base dispose, so property
				// changes raised during teardown still reach OnRendererDataChanged.
				base.Dispose(disposing);
				if ( disposing ) {
					if (dockRenderer != null) {
						dockRenderer.PropertyChanged -= OnRendererDataChanged;
						dockRenderer = null;
					}
					if (tabbedMdiContainerTabStripRenderer != null) {
						tabbedMdiContainerTabStripRenderer.PropertyChanged -= OnRendererDataChanged;
						tabbedMdiContainerTabStripRenderer = null;
					}
					if (toolWindowContainerTabStripRenderer != null) {
						toolWindowContainerTabStripRenderer.PropertyChanged -= OnRendererDataChanged;
						toolWindowContainerTabStripRenderer = null;
					}
					BindRenderers(typeof(IDockRenderer), false);
					BindRenderers(typeof(IToolWindowTabStripRenderer), false);
					BindRenderers(typeof(IDocumentWindowTabStripRenderer), false);
				}
			}
			/// <summary>Gets or sets whether to automatically dispose DocumentWindow objects after they are closed.</summary>
			[Category("Behavior")]
			[Description("Whether to automatically dispose DocumentWindow objects after they are closed.")]
			[DefaultValue(true)]
			public bool DisposeDocumentWindowsAfterClose {
				get => disposeDocumentWindowsAfterClose;
				set => disposeDocumentWindowsAfterClose = value;
			}
			/// <summary>Gets or sets a DockGuideStyle indicating the style of dock guides to use.</summary>
			[Category("Appearance")]
			[Description("A DockGuideStyle indicating the style of dock guides to use.")]
			[DefaultValue(DockGuideStyle.Modern)]
			public DockGuideStyle DockGuideStyle {
				get => dockGuideStyle;
				set => dockGuideStyle = value;
			}
			/// <summary>Gets or sets a DockHintStyle indicating the style of docking hints to use.</summary>
			[DefaultValue(DockHintStyle.Translucent)]
			[Description("A DockHintStyle indicating the style of docking hints to use.")]
			[Category("Appearance")]
			public DockHintStyle DockHintStyle {
				get => dockHintStyle;
				set => dockHintStyle = value;
			}
			/// <summary>Gets the DockObjectType for this object.</summary>
			public DockObjectType DockObjectType => DockObjectType.Manager;
			/// <summary>Gets or sets the renderer used to render the dock controls.</summary>
			[DefaultValue((string)null)]
			[Category("Appearance")]
			[Description("The renderer used to render the dock controls.")]
			public IDockRenderer DockRenderer {
				get => dockRenderer;
				set {
					// Assigning the same renderer does nothing; otherwise the handler moves from
					// the old renderer to the new one, and the controls are invalidated once
					// either way, including when the renderer is cleared.
					if ( dockRenderer != value ) {
						if (dockRenderer != null) {
							dockRenderer.PropertyChanged -= OnRendererDataChanged;
						}
						dockRenderer = value;
						if (dockRenderer != null) {
							BindRenderers(typeof(IDockRenderer), false);
							dockRenderer.PropertyChanged += OnRendererDataChanged;
						}
						InvalidateItems(InvalidationTypes.ContentOrBorder | InvalidationTypes.TabStrip);
					}
				}
			}
			/// <summary>Gets the resolved IDockRenderer object to use.</summary>
			[Browsable(false)]
			[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
			public IDockRenderer DockRendererResolved {
				get {
					if (dockRenderer != null) {
						return dockRenderer;
					}
					// When no renderer is assigned, the shared renderer from UIRendererManager is
					// used; the lock makes the first-time BindRenderers call and the lookup happen together
					// for this manager.
					lock (this) {
						if (!isDockRendererRegistered) {
							BindRenderers(typeof(IDockRenderer), true);
						}
						return (IDockRenderer)UIRendererManager.GetRendererData(typeof(IDockRenderer)).Renderer;
					}
				}
			}
			/// <summary>Gets or sets the data used to store the layout of the document container.</summary>
			[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
			[Browsable(false)]
			public XmlDocument DocumentLayoutData {
				get {
					// Each get serializes the current layout into a new XmlDocument, so changing
					// the returned document has no effect until it is assigned back.
					XmlDocument xmlDocument = new XmlDocument();
					MemoryStream memoryStream = new MemoryStream();
					try {
						new DocumentLayoutXmlSerializer().Serialize(this, new XmlTextWriter(memoryStream, null));
						memoryStream.Position = 0L;
						xmlDocument.Load(memoryStream);
					}
					finally {
						memoryStream.Close();
					}
					return xmlDocument;
				}
				set {
					MemoryStream memoryStream = new MemoryStream();
					try {
						// The document is written to a memory stream and read back as a reader,
						// because the serializer only reads from an XmlReader. A null value
						// throws.
						value.Save(new XmlTextWriter(memoryStream, null));
						memoryStream.Position = 0L;
						XmlTextReader reader = new XmlTextReader(memoryStream);
						new DocumentLayoutXmlSerializer().Deserialize(this, reader);
					}
					finally {
						memoryStream.Close();
					}
				}
			}
			/// <summary>Gets or sets the type of MDI to use for documents.</summary>
			[DefaultValue(DocumentMdiStyle.None)]
			[Description("The type of MDI to use for documents.")]
			[Category("Appearance")]
			public DocumentMdiStyle DocumentMdiStyle {
				get => documentMdiStyle;
				set {
					// Standard MDI requires the host parentContainer to be a Form; any other host throws
					// before any state changes.
					if ( value == DocumentMdiStyle.Standard && parentContainer != null && !(parentContainer is Form) ) {
						throw new ApplicationException(SR.GetString(7630));
					}
					// While isInitializing is set, only the field is stored and ckS does not run, so the
					// style switch is not carried out at that point.
					if ( isInitializing ) {
						documentMdiStyle = value;
						return;
					}
					if ( documentMdiStyle != value ) {
						ChangeDocumentMdiStyle(value);
					}
				}
			}
			/// <summary>Gets the list of DocumentWindow objects.</summary>
			[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
			[Browsable(false)]
			public DocumentWindowCollection DocumentWindows => documentWindows;
			/// <summary>Gets or sets the global setting for whether document windows can be closed.</summary>
			[Category("Behavior")]
			[Description("The global setting for whether document windows can be closed.")]
			[DefaultValue(true)]
			public bool DocumentWindowsCanClose {
				get => documentWindowsCanClose;
				set {
					if ( documentWindowsCanClose != value ) {
						documentWindowsCanClose = value;
						// Only tabbed MDI containers refresh, since that is where the document
						// close buttons are shown.
						if (tabbedMdiRootContainer != null) {
							IEnumerator enumerator = tabbedMdiRootContainer.TabbedMdiContainers.GetEnumerator();
							using (enumerator as IDisposable) {
								while (enumerator.MoveNext()) {
									((TabbedMdiContainer)enumerator.Current).UpdateTabStrip();
								}
							}
						}
					}
				}
			}
			/// <summary>Gets or sets the global setting for whether document windows may be contained in a floating window.</summary>
			[Category("Behavior")]
			[Description("The global setting for whether document windows may be contained in a floating window.")]
			[DefaultValue(false)]
			public bool DocumentWindowsCanFloat {
				get => documentWindowsCanFloat;
				set => documentWindowsCanFloat = value;
			}
		}
	}
