namespace QuaneniaSoftware.UI.WinForms.Controls.Docking {
	using System;
	using System.ComponentModel;
	using System.IO;
	using System.Windows.Forms;
	using System.Xml;
	using QuaneniaSoftware.UI.WinForms;
	using QuaneniaSoftware.UI.WinForms.Controls.Commands;
	using QuaneniaSoftware.Products.Docking;

	/// <summary>
	/// Manages the display of docked windows including tool and document windows.
	/// </summary>
	public partial class DockManager : Component, IDockObject, System.Windows.Forms.IMessageFilter, ISupportInitialize, IWeakEventListener {
		
		// Events

		#region ActiveFilesContextMenu

		/// <summary>
		/// Raises the <see cref="ActiveFilesContextMenu"/> event.
		/// </summary>
		/// <param name="e">An <see cref="TabbedMdiWindowContextMenuEventArgs"/> that contains the event data.</param>
		protected virtual void OnActiveFilesContextMenu(TabbedMdiWindowContextMenuEventArgs e) {
			// The null-conditional invoke reads the delegate field once, so a handler removed on
			// another thread cannot cause a null call here.
			this.activeFilesContextMenu?.Invoke(this, e);
		}
				
		#endregion
		
		#region AutoHideToolWindowDisplaying

		/// <summary>
		/// Raises the <see cref="AutoHideToolWindowDisplaying"/> event.
		/// </summary>
		/// <param name="e">A <see cref="TabbedMdiWindowEventArgs"/> that contains the event data.</param>
		protected virtual void OnAutoHideToolWindowDisplaying(TabbedMdiWindowEventArgs e) {
			autoHideToolWindowDisplaying?.Invoke(this, e);
		}

		#endregion
		
		#region AutoHideToolWindowHiding

		/// <summary>
		/// Raises the <see cref="AutoHideToolWindowHiding"/> event.
		/// </summary>
		/// <param name="e">A <see cref="TabbedMdiWindowEventArgs"/> that contains the event data.</param>
		protected virtual void OnAutoHideToolWindowHiding(TabbedMdiWindowEventArgs e) {
			autoHideToolWindowHiding?.Invoke(this, e);
		}

		#endregion
		
		#region DockLoadCustomToolWindowLayoutData

		/// <summary>
		/// Raises the <see cref="DockLoadCustomToolWindowLayoutData"/> event.
		/// </summary>
		/// <param name="e">An <see cref="DockLoadCustomToolWindowLayoutDataEventArgs"/> that contains the event data.</param>
		private void OnDockLoadCustomToolWindowLayoutData(DockLoadCustomToolWindowLayoutDataEventArgs e) {
			// This form reads the field twice. It relies on handlers being added and removed on
			// the UI thread.
			if (this.loadCustomToolWindowLayoutData != null)
				this.loadCustomToolWindowLayoutData.Invoke(this, e);
		}

		#endregion
		
		#region HostContainerControlChanged

		/// <summary>
		/// Raises the <see cref="HostContainerControlChanged"/> event.
		/// </summary>
		/// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
		private void OnHostContainerControlChanged(EventArgs e) {
			if (this.HostContainerControlChanged != null)
				this.HostContainerControlChanged.Invoke(this, e);
		}

		#endregion
		
		#region NextWindowNavigationActiveChanged

		/// <summary>
		/// Raises the <see cref="NextWindowNavigationActiveChanged"/> event.
		/// </summary>
		/// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
		private void OnNextWindowNavigationActiveChanged(EventArgs e) {
			this.nextWindowNavigationActiveChanged?.Invoke(this, e);
		}

		#endregion
		
		#region NextWindowNavigation

		/// <summary>
		/// Raises the <see cref="NextWindowNavigation"/> event.
		/// </summary>
		/// <param name="e">A <see cref="NextWindowNavigationEventArgs"/> that contains the event data.</param>
		private void OnNextWindowNavigation(NextWindowNavigationEventArgs e) {
			// The field is read twice here as well, in the null check and again in the call.
			if (this.nextWindowNavigationSelectionChanged != null) {
				this.nextWindowNavigationSelectionChanged(this, e);
			}
		}

		#endregion
		
		#region DockSaveCustomToolWindowLayoutData

		/// <summary>
		/// Raises the <see cref="DockSaveCustomToolWindowLayoutData"/> event.
		/// </summary>
		/// <param name="e">An <see cref="DockSaveCustomToolWindowLayoutDataEventArgs"/> that contains the event data.</param>
		private void OnDockSaveCustomToolWindowLayoutData(DockSaveCustomToolWindowLayoutDataEventArgs e) {
			if (this.saveCustomToolWindowLayoutData != null) {
				this.saveCustomToolWindowLayoutData(this, e);
			}
		}

		#endregion
		
		#region StateChanged

		/// <summary>
		/// Raises the <see cref="StateChanged"/> event.
		/// </summary>
		/// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
		private void OnStateChanged(EventArgs e) {
			this.StateChanged?.Invoke(this, e);
		}

		#endregion
		
		#region SelectedDocumentChanged

		/// <summary>
		/// Raises the <see cref="SelectedDocumentChanged"/> event.
		/// </summary>
		/// <param name="e">A <see cref="TabbedMdiWindowEventArgs"/> that contains the event data.</param>
		protected virtual void OnSelectedDocumentChanged(TabbedMdiWindowEventArgs e) {
			this.selectedDocumentChanged?.Invoke(this, e);
		}
		
		#endregion
		
		#region SelectedTabbedMdiContainerChanged

		/// <summary>
		/// Raises the <see cref="SelectedTabbedMdiContainerChanged"/> event.
		/// </summary>
		/// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
		protected virtual void OnSelectedTabbedMdiContainerChanged(EventArgs e) {
			selectedTabbedMdiContainerChanged?.Invoke(this, e);
		}
		
		#endregion
		
		#region ToolWindowDragged

		/// <summary>
		/// Called after a <see cref="ToolWindow"/> has completed being dragged.
		/// </summary>
		/// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
		protected virtual void OnToolWindowDragged(EventArgs e) {
			toolWindowDragged?.Invoke(this, e);
		}

		#endregion
		
		#region ToolWindowDragging

		/// <summary>
		/// Called when a <see cref="ToolWindow"/> is about to be dragged.
		/// </summary>
		/// <param name="e">An <see cref="CancelEventArgs"/> that contains the event data.</param>
		protected virtual void OnToolWindowDragging(CancelEventArgs e) {
			toolWindowDragging?.Invoke(this, e);
		}

		#endregion
		
		#region ToolWindowLayoutLoaded

		/// <summary>
		/// Called after a <see cref="ToolWindow"/> layout has been loaded.
		/// </summary>
		/// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
		protected virtual void OnToolWindowLayoutLoaded(EventArgs e) {
			this.toolWindowLayoutLoaded?.Invoke(this, e);
		}
		
		#endregion
		
		#region ToolWindowLayoutLoading

		/// <summary>
		/// Called before a <see cref="ToolWindow"/> layout is loaded.
		/// </summary>
		/// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
		protected virtual void OnToolWindowLayoutLoading(EventArgs e) {
			toolWindowLayoutLoading?.Invoke(this, e);
		}
		
		#endregion
		
		#region WindowActivated

		/// <summary>
		/// Raises the <see cref="WindowActivated"/> event.
		/// </summary>
		/// <param name="e">A <see cref="TabbedMdiWindowEventArgs"/> that contains the event data.</param>
		protected virtual void OnWindowActivated(TabbedMdiWindowEventArgs e) {
			windowActivated?.Invoke(this, e);
		}

		#endregion

		#region WindowActivating

		/// <summary>
		/// Raises the <see cref="WindowActivating"/> event.
		/// </summary>
		/// <param name="e">A <see cref="TabbedMdiWindowEventArgs"/> that contains the event data.</param>
		protected virtual void OnWindowActivating(TabbedMdiWindowEventArgs e) {
			windowActivating?.Invoke(this, e);
		}
				
		#endregion
		
		#region WindowClosed

		/// <summary>
		/// Raises the <see cref="WindowClosed"/> event.
		/// </summary>
		/// <param name="e">A <see cref="TabbedMdiWindowEventArgs"/> that contains the event data.</param>
		protected virtual void OnWindowClosed(TabbedMdiWindowEventArgs e) {
			WindowClosed?.Invoke(this, e);
		}

		#endregion
		
		#region WindowClosing

		/// <summary>
		/// Raises the <see cref="WindowClosing"/> event.
		/// </summary>
		/// <param name="e">A <see cref="TabbedMdiWindowClosingEventArgs"/> that contains the event data.</param>
		protected virtual void OnWindowClosing(TabbedMdiWindowClosingEventArgs e) {
			WindowClosing?.Invoke(this, e);
		}
		
		#endregion
		
		#region WindowContextMenu

		/// <summary>
		/// Raises the <see cref="WindowContextMenu"/> event.
		/// </summary>
		/// <param name="e">An <see cref="TabbedMdiWindowContextMenuEventArgs"/> that contains the event data.</param>
		protected virtual void OnWindowContextMenu(TabbedMdiWindowContextMenuEventArgs e) {
			WindowContextMenu?.Invoke(this, e);
		}
		
		#endregion
		
		#region WindowCreated

		/// <summary>
		/// Raises the <see cref="WindowCreated"/> event.
		/// </summary>
		/// <param name="e">A <see cref="TabbedMdiWindowEventArgs"/> that contains the event data.</param>
		protected virtual void OnWindowCreated(TabbedMdiWindowEventArgs e) {
			WindowCreated?.Invoke(this, e);
		}

		#endregion
		
		#region WindowDisposed

		/// <summary>
		/// Raises the <see cref="WindowDisposed"/> event.
		/// </summary>
		/// <param name="e">A <see cref="TabbedMdiWindowEventArgs"/> that contains the event data.</param>
		protected virtual void OnWindowDisposed(TabbedMdiWindowEventArgs e) {
			WindowDisposed?.Invoke(this, e);
		}

		#endregion
		
		#region WindowFocused

		/// <summary>
		/// Raises the <see cref="WindowFocused"/> event.
		/// </summary>
		/// <param name="e">A <see cref="TabbedMdiWindowEventArgs"/> that contains the event data.</param>
		protected virtual void OnWindowFocused(TabbedMdiWindowEventArgs e) {
			this.WindowFocused?.Invoke(this, e);
		}
		
		#endregion
		
		#region WindowInitializing

		/// <summary>
		/// Raises the <see cref="WindowInitializing"/> event.
		/// </summary>
		/// <param name="e">A <see cref="TabbedMdiWindowEventArgs"/> that contains the event data.</param>
		protected virtual void OnWindowInitializing(TabbedMdiWindowEventArgs e) {
			WindowInitializing?.Invoke(this, e);
		}

		#endregion
		
		#region WindowTabToolTipDisplaying

		/// <summary>
		/// Raises the <see cref="WindowTabToolTipDisplaying"/> event.
		/// </summary>
		/// <param name="e">A <see cref="TabbedMdiWindowEventArgs"/> that contains the event data.</param>
		protected virtual void OnWindowTabToolTipDisplaying(TabbedMdiWindowEventArgs e)
			=> WindowTabToolTipDisplaying?.Invoke(this, e);

		#endregion

		// Properties
		#region Properties

		/// <summary>
		/// Gets the <see cref="ToolWindow"/> that has the input focus.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ToolWindow FocusedToolWindow {
			// Both focus and Active are required. A tool window can contain focus without being
			// the active one.
			get {
				foreach (ToolWindow toolWindow in toolWindows) {
					if (toolWindow.ContainsFocus && toolWindow.Active)
						return toolWindow;
				}
				return null;
			}
		}

		/// <summary>
		/// Gets the <see cref="TabbedMdiWindow"/> that has the input focus.
		/// </summary>
		public TabbedMdiWindow FocusedTabbedMdiWindow {
			// Tool windows are checked before documents, so when both report focus the tool window
			// is returned.
			get {
				foreach (ToolWindow toolWindow in toolWindows) {
					if (toolWindow.ContainsFocus && toolWindow.Active)
						return toolWindow;
				}

				foreach (DocumentWindow document in documentWindows) {
					if (document.ContainsFocus && document.Active)
						return document;
				}

				return null;
			}
		}

		/// <summary>
		/// Returns an <see cref="XmlDocument"/> indicating the current <see cref="ToolWindow"/> layout.
		/// </summary>
		/// <param name="saveTextProperties">
		/// If <c>true</c>, the <see cref="ToolWindow.DockAbbreviation"/> and <see cref="ToolWindow.TabText"/> properties are saved.
		/// </param>
		/// <returns>An <see cref="XmlDocument"/> indicating the current <see cref="ToolWindow"/> layout.</returns>
		public XmlDocument GetToolWindowLayoutData(bool saveTextProperties) {
			XmlDocument document = new XmlDocument();

			// The XML goes through an in-memory stream rather than a file, so the result can be
			// handed back as an XmlDocument. A null encoding means the writer uses its default of
			// UTF-8.
			using (MemoryStream stream = new MemoryStream()) {
				// Create a stream for retrieving the XML data.
				XmlTextWriter writer = new XmlTextWriter(stream, null);

				// Serialize the layout into the stream.
				new ToolWindowLayoutXmlSerializer().Serialize(this, writer, saveTextProperties);

				// Move the stream to the beginning and fill the XML document from it.
				stream.Position = 0;
				// The serializer wrote from the start of the stream. Loading only works after the
				// stream has been rewound to position 0.
				document.Load(stream);
				// The writer is not closed before the load, but the serializer flushes it at its
				// end, so the document reads the whole layout.
				stream.Close();
			}

			return document;
		}

		/// <summary>
		/// Gets or sets whether to hide auto-hide tool windows immediately after a state change.
		/// </summary>
		[System.ComponentModel.DefaultValue(true)]
		[System.ComponentModel.Category("Behavior")]
		[System.ComponentModel.Description("Whether to hide auto-hide tool windows immediately after a state change.")]
		public bool HideAutoHideToolWindowsAfterStateChange {
			get { return this.hideAutoHideToolWindowsAfterStateChange; }
			set { this.hideAutoHideToolWindowsAfterStateChange = value; }
		}

		/// <summary>
		/// Gets or sets whether to hide unfocused auto-hide tool windows that are displayed when the mouse
		/// leaves them.
		/// </summary>
		[System.ComponentModel.DefaultValue(true)]
		[System.ComponentModel.Category("Behavior")]
		[System.ComponentModel.Description("Whether to hide unfocused auto-hide tool windows that are displayed when the mouse leaves them.")]
		public bool HideUnfocusedAutoHideToolWindowsOnMouseLeave {
			get { return this.hideUnfocusedAutoHideToolWindowsOnMouseLeave; }
			set { this.hideUnfocusedAutoHideToolWindowsOnMouseLeave = value; }
		}

		/// <summary>
		/// Hides a visible auto-hide tool window, if any.
		/// </summary>
		/// <param name="instantaneous">
		/// Whether to hide the window instantaneously or animate the window slide
		/// based on the user's system settings.  
		/// </param>
		/// <returns>Whether an auto-hide window was hidden.</returns>
		public bool HideVisibleAutoHideToolWindow(bool instantaneous) {
			// This hides all auto-hide tool windows, not only one. The return value reports
			// whether any were hidden.
			return this.HideAllAutoHideToolWindows(instantaneous);
		}

		/// <summary>
		/// Gets or sets the <see cref="ContainerControl"/> that should be used as the parent for the docking.
		/// </summary>
		[System.ComponentModel.DefaultValue(null)]
		[System.ComponentModel.Description("The ContainerControl that should be used as the topmost parent for docking.")]
		[System.ComponentModel.Category("Behavior")]
		public ContainerControl HostContainerControl {
			get { return this.parentContainer; }
			set {
				// Assigning the same instance again does nothing, so the guard and the host change
				// below run only on a real change of reference.
				if (!object.ReferenceEquals(this.parentContainer, value)) {
					// Once any tool window or document window exists, the host cannot be swapped
					// for another control. Only the first assignment from null, or a reassignment
					// made while both collections are empty, reaches SetHostContainerControl.
					if ((this.parentContainer != null) && ((this.toolWindows.Count + this.documentWindows.Count) > 0))
						throw new ApplicationException(SR.GetString(SRName.HostContainerControlChangeDeniedError));
					this.ChangeHostControl(value);
					this.OnHostContainerControlChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Gets or sets whether to ignore mouse clicks that would hide a displayed auto-hide window.
		/// </summary>
		[System.ComponentModel.DefaultValue(false)]
		[System.ComponentModel.Category("Behavior")]
		[System.ComponentModel.Description("Whether to ignore mouse clicks that would hide a displayed auto-hide window.")]
		public bool IgnoreAutoHideMouseClicks {
			get { return this.ignoreAutoHideMouseClicks; }
			set { this.ignoreAutoHideMouseClicks = value; }
		}

		/// <summary>
		/// Gets or sets the <see cref="ImageList"/> control used by the control.
		/// </summary>
		[System.ComponentModel.Description("The ImageList control used by the control.")]
		[System.ComponentModel.Category("Appearance")]
		[System.ComponentModel.DefaultValue(null)]
		public ImageList ImageList {
			get { return this.imageList; }
			set {
				// Reassigning the same ImageList skips the whole refresh pass.
				if (!object.ReferenceEquals(this.imageList, value)) {
					this.imageList = value;

					// Update dock containers in the host container control
					if (this.parentContainer != null)
						foreach (Control control in this.parentContainer.Controls) {
							if (control is DockContainer)
								((DockContainer)control).UpdateImageList();
						}

					// Floating forms are not children of the host, so their dock containers are
					// refreshed separately. Other forms in the collection, and floating forms
					// without a dock container, are skipped.
					foreach (Form form in this.hostedForms) {

						// Make sure we have a floating container form
						ToolWindowFloatingContainerForm floatingContainerForm = form as ToolWindowFloatingContainerForm;
						if ((floatingContainerForm != null) && (floatingContainerForm.DockContainer != null)) {

							// Update the image list
							floatingContainerForm.DockContainer.UpdateImageList();
						}
					}

					// Tabbed MDI containers exist only when the tabbed MDI host is present. With
					// no host there are no tab strips to refresh.
					if (this.tabbedMdiRootContainer != null) {
						// Update tabbed MDI container tab strips
						foreach (TabbedMdiContainer tabbedMdiContainer in this.tabbedMdiRootContainer.TabbedMdiContainers)
							tabbedMdiContainer.UpdateImageList();
					}
				}
			}
		}

		/// <summary>
		/// Gets whether the specified menu item is enabled.
		/// </summary>
		/// <param name="menuItemType">The <see cref="DockManagerMenuItemType"/> of the menu item to check.</param>
		/// <returns>Whether the specified menu item is enabled.</returns>
		public virtual bool IsMenuItemEnabled(DockManagerMenuItemType menuItemType) {
			// Cascade and tile are enabled only when the collection checked here is non-empty.
			// Every other item is always reported as enabled.
			switch (menuItemType) {
				case DockManagerMenuItemType.WindowCascade:
				case DockManagerMenuItemType.WindowTileHorizontally:
				case DockManagerMenuItemType.WindowTileVertically:
					// The three window-arrangement items share this count test.
					return this.forms.Count > 0;
			}
			return true;
		}

		/// <summary>
		/// Gets whether the specified menu item is visible.
		/// </summary>
		/// <param name="menuItemType">The <see cref="DockManagerMenuItemType"/> of the menu item to check.</param>
		/// <returns>Whether the specified menu item is visible.</returns>
		public virtual bool IsMenuItemVisible(DockManagerMenuItemType menuItemType) {
			switch (menuItemType) {
				case DockManagerMenuItemType.AutoHideAll: {
					// Auto Hide All is shown only if at least one active tool window is docked
					// inside the host. Otherwise there is nothing to convert to auto-hide.
					foreach (ToolWindow toolWindow in this.toolWindows) {
						if ((toolWindow.State == ToolWindowState.DockableInsideHost) &&
							(toolWindow.Active))
							return true;
					}
					return false;
				}
				case DockManagerMenuItemType.CloseAllDocuments:
					return this.forms.Count > 0;
				case DockManagerMenuItemType.WindowCascade:
				case DockManagerMenuItemType.WindowTileHorizontally:
				case DockManagerMenuItemType.WindowTileVertically:
					// Arrangement items are shown only in standard MDI, since cascade and tile
					// have no meaning for tabbed documents.
					return this.documentMdiStyle == DocumentMdiStyle.Standard;
			}
			// Item types not listed are hidden by default. Note that this differs from
			// IsMenuItemEnabled, which returns true for them.
			return false;
		}

		/// <summary>
		/// Gets or sets whether keyboard navigation is enabled when the <see cref="NextWindowNavigationEnabled"/> is <c>false</c>.
		/// </summary>
		[System.ComponentModel.DefaultValue(true)]
		[System.ComponentModel.Category("Behavior")]
		[System.ComponentModel.Description("Whether keyboard navigation is enabled when the NextWindowNavigationEnabled is false.")]
		public bool KeyboardNavigationEnabled {
			get { return this.keyboardNavigationEnabled; }
			set { this.keyboardNavigationEnabled = value; }
		}

		/// <summary>
		/// Loads the document window layout from the specified file.
		/// </summary>
		/// <param name="path">The path of where to load the file from.</param>
		public void LoadDocumentLayoutFromFile(string path) {
			// A missing file throws FileNotFoundException instead of silently leaving the layout
			// unchanged. The same holds for tool window layouts.
			if (File.Exists(path)) {
				XmlTextReader reader = new XmlTextReader(path);
				// Without a resolver, external DTDs and entities referenced by the file are not
				// fetched while reading.
				reader.XmlResolver = null;
				try {
					// Serialize the layout from the stream.
					new DocumentLayoutXmlSerializer().Deserialize(this, reader);
				}
				finally {
					// The reader is closed even when deserialization throws, which releases the
					// file handle.
					reader.Close();
				}
			}
			else
				throw new FileNotFoundException(string.Format(SR.GetString(SRName.FileNotFoundFormat1), path), path);
		}

		/// <summary>
		/// Loads the tool window layout from the specified file.
		/// </summary>
		/// <param name="path">The path of where to load the file from.</param>
		public void LoadToolWindowLayoutFromFile(string path) {
			if (File.Exists(path)) {
				// The flag is set before deserialization and is not reset in this method,
				// including when deserialization throws.
				this.hasToolWindowLayoutBeenLoaded = true;
				XmlTextReader reader = new XmlTextReader(path);
				reader.XmlResolver = null;
				try {
					// Serialize the layout from the stream.
					new ToolWindowLayoutXmlSerializer().Deserialize(this, reader);
				}
				finally {
					reader.Close();
				}
			}
			else
				throw new FileNotFoundException(string.Format(SR.GetString(SRName.FileNotFoundFormat1), path), path);
		}

		/// <summary>
		/// Gets or sets the distance between windows that are snapped together via magnetism.  The default is 1.
		/// </summary>
		[System.ComponentModel.DefaultValue(1)]
		[System.ComponentModel.Category("Behavior")]
		[System.ComponentModel.Description("The distance between windows that are snapped together via magnetism.")]
		public int MagnetismGapDistance {
			get { return this.magnetismGapDistance; }
			set { this.magnetismGapDistance = value; }
		}

		/// <summary>
		/// Gets or sets the distance at which magnetism begins to snap windows being dragged.  Set to 0 to disable magnetism.  The default is 5.
		/// </summary>
		[System.ComponentModel.DefaultValue(5)]
		[System.ComponentModel.Category("Behavior")]
		[System.ComponentModel.Description("The distance at which magnetism begins to snap windows being dragged.  Set to 0 to disable magnetism.")]
		public int MagnetismSnapDistance {
			get { return this.magnetismSnapDistance; }
			set { this.magnetismSnapDistance = value; }
		}

		/// <summary>
		/// Gets or sets whether multiple tabbed MDI groups are enabled.
		/// </summary>
		[System.ComponentModel.Description("Whether multiple tabbed MDI groups are enabled.  If set to false, run-time end user features for creating new tabbed MDI groups will not display.")]
		[System.ComponentModel.Category("Behavior")]
		[System.ComponentModel.DefaultValue(true)]
		public bool MultipleTabbedMdiGroupsEnabled {
			get { return this.multipleTabbedMdiGroupsEnabled; }
			set { this.multipleTabbedMdiGroupsEnabled = value; }
		}

		/// <summary>
		/// Gets whether next window navigation is active, i.e. the <see cref="NextWindowNavForm"/> is currently displayed.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public bool NextWindowNavigationActive {
			// A non-null navigation form is the sole marker of an active session. Whatever ends
			// navigation must clear it for this to return false.
			get { return (this.nextWindowNavForm != null); }
		}

		/// <summary>
		/// Gets or sets whether next window navigation is enabled.  The default value is <c>true</c>.
		/// </summary>
		[System.ComponentModel.DefaultValue(true)]
		[System.ComponentModel.Category("Behavior")]
		[System.ComponentModel.Description("Whether next window navigation is enabled.")]
		public bool NextWindowNavigationEnabled {
			get { return this.nextWindowNavigationEnabled; }
			set { this.nextWindowNavigationEnabled = value; }
		}

		/// <summary>
		/// Gets or sets the <see cref="Docking.NextWindowNavigationType"/> that is used for next window navigation.
		/// </summary>
		[System.ComponentModel.DefaultValue(NextWindowNavigationType.ToolAndDocumentWindow)]
		[System.ComponentModel.Category("Behavior")]
		[System.ComponentModel.Description("Whether next window navigation is enabled.")]
		public NextWindowNavigationType NextWindowNavigationType {
			get { return this.nextWindowNavigationType; }
			set { this.nextWindowNavigationType = value; }
		}

		/// <summary>
		/// Gets the <see cref="Command"/> for the commands form object of this type.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public static Command OptionsCommand {
			get { return optionsWindowCommand; }
		}

		/// <summary>
		/// Saves the document window layout to the specified file.
		/// </summary>
		/// <param name="path">The path of where to save the file.</param>
		/// <remarks>
		/// All of the necessary data for the document windows is saved as XML, including a copy
		/// of their content if they are not tabbed MDI links.
		/// </remarks>
		public void SaveDocumentLayoutToFile(string path) {
			// XmlTextWriter creates the file or overwrites an existing one. A null encoding writes
			// UTF-8.
			XmlTextWriter writer = new XmlTextWriter(path, null);
			try {
				// Serialize the layout into the stream.
				new DocumentLayoutXmlSerializer().Serialize(this, writer);
				// Flushing before Close pushes the serialized output to the file. Close in the
				// finally block still releases the file if serialization throws.
				writer.Flush();
			}
			finally {
				writer.Close();
			}
		}

		/// <summary>
		/// Saves the tool window layout to the specified file.
		/// </summary>
		/// <param name="path">The path of where to save the file.</param>
		public void SaveToolWindowLayoutToFile(string path) {
			this.SaveToolWindowLayoutToFile(path, true);
		}

		/// <summary>
		/// Saves the tool window layout to the specified file.
		/// </summary>
		/// <param name="path">The path of where to save the file.</param>
		/// <param name="saveTextProperties">
		/// If <c>true</c>, the <see cref="ToolWindow.DockAbbreviation"/> and <see cref="ToolWindow.TabText"/> properties are saved.
		/// </param>
		public void SaveToolWindowLayoutToFile(string path, bool saveTextProperties) {
			// This overload is the one that actually writes; the single-argument overload passes
			// true, so text properties are saved by default.
			XmlTextWriter writer = new XmlTextWriter(path, null);
			try {
				// Serialize the layout into the stream.
				new ToolWindowLayoutXmlSerializer().Serialize(this, writer, saveTextProperties);
				writer.Flush();
			}
			finally {
				writer.Close();
			}
		}

		/// <summary>
		/// Gets the currently selected document <see cref="TabbedMdiWindow"/>.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public TabbedMdiWindow SelectedDocument {
			get {
				// Check for document window appearing as main window with focus
				foreach (object form in this.hostedForms) {
					DocumentWindowFloatingContainerForm documentWindowFloatingContainerForm = form as DocumentWindowFloatingContainerForm;
					if ((documentWindowFloatingContainerForm != null) &&
						(documentWindowFloatingContainerForm.DocumentWindow != null) &&
						(object.ReferenceEquals(Form.ActiveForm, documentWindowFloatingContainerForm)))
						return documentWindowFloatingContainerForm.DocumentWindow;
				}

				// Check document mode
				switch (this.documentMdiStyle) {
					case DocumentMdiStyle.Standard:
						if (this.parentForm != null) {
							// In standard MDI the active child must be a
							// TabbedMdiWindowContainerForm. Any other MDI child yields null.
							TabbedMdiWindowContainerForm form = this.parentForm.ActiveMdiChild as TabbedMdiWindowContainerForm;
							if (form != null)
								return form.TabbedMdiWindow;
						}
						break;
					case DocumentMdiStyle.Tabbed:
						if (this.tabbedMdiRootContainer != null) {
							if (this.tabbedMdiRootContainer.SelectedTabbedMdiContainer != null)
								return this.tabbedMdiRootContainer.SelectedTabbedMdiContainer.SelectedTabbedMdiWindow;
						}

						break;
				}
				return null;
			}
		}

		/// <summary>
		/// Shows the next window navigation form.
		/// </summary>
		/// <param name="keys">The <see cref="Keys"/> pressed to activate the form.</param>
		/// <param name="toolWindowMode">Whether to force the use of tool window mode for this navigation.</param>
		/// <param name="selectNext">Whether to select the next window, or the previous window.</param>
		/// <returns>Whether the next window nav form was displayed.</returns>
		public bool ShowNextWindowNavForm(Keys keys, bool toolWindowMode, bool selectNext) {
			// Navigation proceeds when next window navigation is enabled, or when plain keyboard
			// navigation is enabled and tool window mode is not forced. In the second case no
			// navigation form is created, and the window still changes.
			if (this.nextWindowNavigationEnabled || (!toolWindowMode && this.keyboardNavigationEnabled)) {
				bool created = false;
				// The form is built only once per navigation session. A repeated key press reuses
				// the existing form, so the created event fires only for the first press.
				if (this.nextWindowNavigationEnabled && (this.nextWindowNavForm == null)) {
					this.nextWindowNavForm = new NextWindowNavForm(this);
					created = true;
				}

				// Set the navigation keys
				this.initialBlipKeys = keys & Keys.Modifiers;

				// Navigation runs before the form is updated, so the form shows the newly selected
				// window. The created event is raised last, after the form holds its first state.
				this.FlipToNextMDIWindow(toolWindowMode, selectNext);
				this.RegisterMessageFilter();
				if (created)
					this.OnNextWindowNavigationActiveChanged(EventArgs.Empty);
				return true;
			}
			return false;
		}

		/// <summary>
		/// Gets or sets a value indicating whether new windows that display in standard MDI will be automatically positioned
		/// or whether they will be positioned using their TabbedMdiWindow.StandardMdiBounds property value.
		/// Setting this property to true allows user control of the positioning of new workspace links but yields the responsibility
		/// to you to initially place a window's position.
		/// </summary>
		[System.ComponentModel.DefaultValue(true)]
		[System.ComponentModel.Category("Behavior")]
		[System.ComponentModel.Description("Whether new windows that display in standard MDI will be automatically positioned or whether they will be positioned using their TabbedMdiWindow.StandardMdiBounds property value.")]
		public bool StandardMdiAutoWindowLayoutEnabled {
			get { return this.standardMdiAutoWindowLayoutEnabled; }
			set { this.standardMdiAutoWindowLayoutEnabled = value; }
		}

		/// <summary>
		/// Gets or sets the button style to use for accessing tabbed MDI windows in a <see cref="TabbedMdiContainer"/>.
		/// </summary>
		[Description("The button style to use for accessing tabbed MDI windows in a TabbedMdiContainer.")]
		[Category("Appearance")]
		[DefaultValue(TabbedMdiContainerButtonStyle.DropDownButton)]
		public TabbedMdiContainerButtonStyle TabbedMdiContainerButtonStyle {
			get { return this.tabbedMdiContainerButtonStyle; }
			set {
				// On a real change, the new button style is pushed to every existing tabbed MDI
				// container. Containers created later must read it themselves.
				if (this.tabbedMdiContainerButtonStyle != value) {
					this.tabbedMdiContainerButtonStyle = value;

					if (this.tabbedMdiRootContainer != null) {
						foreach (TabbedMdiContainer tabbedMdiContainer in this.tabbedMdiRootContainer.TabbedMdiContainers)
							tabbedMdiContainer.SetTabbedMdiContainerButtonStyle(this.tabbedMdiContainerButtonStyle);
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets the control-specific <see cref="ITabStripRenderer"/> to use for drawing the <see cref="TabStrip"/>
		/// controls in tabbed MDI containers.
		/// </summary>
		[Description("The control-specific ITabStripRenderer to use for drawing the TabStrip controls in tabbed MDI containers.")]
		[Category("Appearance")]
		[DefaultValue(null)]
		public ITabStripRenderer TabbedMdiContainerTabStripRenderer {
			get {
				return this.tabbedMdiContainerTabStripRenderer;
			}
			set {
				// The comparison is by reference. On change, the handler is detached from the old
				// renderer before the new one is stored, so the old renderer no longer triggers
				// repaints here.
				if (this.tabbedMdiContainerTabStripRenderer != value) {
					if (this.tabbedMdiContainerTabStripRenderer != null)
						this.tabbedMdiContainerTabStripRenderer.PropertyChanged -= new EventHandler(this.OnRendererDataChanged);

					this.tabbedMdiContainerTabStripRenderer = value;

					if (this.tabbedMdiContainerTabStripRenderer != null) {
						// Resolution runs with false before the new renderer's handler is
						// attached. The resolved property below calls the same method with true
						// when no renderer is set.
						this.BindRenderers(typeof(IDocumentWindowTabStripRenderer), false);
						this.tabbedMdiContainerTabStripRenderer.PropertyChanged += new EventHandler(this.OnRendererDataChanged);
					}

					if (this.tabbedMdiRootContainer != null) {
						foreach (TabbedMdiContainer tabbedMdiContainer in this.tabbedMdiRootContainer.TabbedMdiContainers)
							tabbedMdiContainer.UpdateRenderer();
					}

					// All containers take the new renderer first, then everything is repainted
					// with it.
					this.InvalidateItems(InvalidationTypes.AllPaint);
				}
			}
		}

		/// <summary>
		/// Gets the actual <see cref="IDocumentWindowTabStripRenderer"/> for drawing the <see cref="TabStrip"/> controls in tabbed MDI containers.
		/// </summary>
		/// <value>The actual tab strip renderer.</value>
		/// <remarks>
		/// If <see cref="TabbedMdiContainerTabStripRenderer"/> is set, the value of this property is the same as <see cref="TabbedMdiContainerTabStripRenderer"/>.
		/// In case <see cref="TabbedMdiContainerTabStripRenderer"/> is not set (DEFAULT), this property eventually goes up to <see cref="UIRendererManager"/>
		/// through <see cref="UIRendererManager.GetRendererData(Type)"/> to obtain the default <see cref="IDocumentWindowTabStripRenderer"/> for this context.
		/// </remarks>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ITabStripRenderer TabbedMdiContainerTabStripRendererResolved {
			get {
				// If the renderer is not specified, use the UIRendererManager to serve it
				if (this.tabbedMdiContainerTabStripRenderer == null) {
					lock (this) {   // Lock serialized resources
						// The flag controls whether resolution runs again. Nothing shown here sets
						// it, so that must happen inside ResolveRenderer or elsewhere.
						if (!this.isDocumentWindowTabStripRendererRegistered)
							this.BindRenderers(typeof(IDocumentWindowTabStripRenderer), true);
						return (ITabStripRenderer)UIRendererManager.GetRendererData(typeof(IDocumentWindowTabStripRenderer)).Renderer;
					}
				}

				// Return the specified renderer
				return this.tabbedMdiContainerTabStripRenderer;
			}
		}

		/// <summary>
		/// Gets or sets whether tabbed MDI tabs support drag/drop.
		/// </summary>
		[System.ComponentModel.Description("Whether tabbed MDI tabs support drag/drop.")]
		[System.ComponentModel.Category("Behavior")]
		[System.ComponentModel.DefaultValue(true)]
		public bool TabbedMdiDragDropEnabled {
			get { return this.tabbedMdiDragDropEnabled; }
			set {
				// Tab strips are rebuilt only when the value changes, so they pick up the new
				// drag/drop setting.
				if (this.tabbedMdiDragDropEnabled != value) {
					this.tabbedMdiDragDropEnabled = value;

					if (this.tabbedMdiRootContainer != null) {
						foreach (TabbedMdiContainer tabbedMdiContainer in this.tabbedMdiRootContainer.TabbedMdiContainers)
							tabbedMdiContainer.UpdateTabStrip();
					}
				}
			}
		}
		
		#endregion
	}
}
