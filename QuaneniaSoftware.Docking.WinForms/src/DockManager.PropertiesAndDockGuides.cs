namespace QuaneniaSoftware.UI.WinForms.Controls.Docking
{
	using QuaneniaSoftware.UI.WinForms;
	using QuaneniaSoftware.UI.WinForms.Controls.Extensions;
	using QuaneniaSoftware.UI.WinForms.Drawing;
	using System;
	using System.ComponentModel;
	using System.Collections;
	using System.Collections.Generic;
	using System.Drawing;
	using System.IO;
	using System.Linq;
	using System.Resources;
	using System.Security;
	using System.Threading;
	using System.Xml;
	using System.Windows.Forms;
	
	/// <include file='Library\Controls.Docking.xml' path='Controls_Docking/DockManager/Class/*' />
	public partial class DockManager : Component, IDockObject, IMessageFilter, ISupportInitialize, IWeakEventListener
	{
		/// <summary>
		/// Gets or sets the maximum extent of an MDI tab.
		/// </summary>
		/// <value>An <see cref="int" /> that is the maximum extent of an MDI tab.</value>
		[
		Category("Appearance"),
		Description("The maximum extent of an MDI tab."),
		DefaultValue(150),		
		]
		public int TabbedMdiMaximumTabExtent
		{
			get => tabbedMdiMaximumTabExtent;
			set
			{
				// Setting the same value is ignored, which avoids refreshing every tab strip for
				// no change.
				if (tabbedMdiMaximumTabExtent != value)
				{
					tabbedMdiMaximumTabExtent = value;
					// Until the root container exists, only the value is stored; there are no tab
					// strips to refresh yet.
					if (tabbedMdiRootContainer != null)
						foreach (TabbedMdiContainer container in tabbedMdiRootContainer.TabbedMdiContainers)
							container.UpdateTabStrip();
				}
			}
		}
		
		/// <summary>
		/// Gets or sets whether a right-click on a tab selects the related page.
		/// </summary>
		/// <value>
		/// <b>true</b> if a right-click on a tab selects the related page; otherwise, <b>false</b>.
		/// </value>
		[
		Category("Behavior"),
		Description("Whether a right-click on a tab selects the related page."),
		DefaultValue(true),
		]
		public bool TabbedMdiRightClickSelectsTab
		{
			get => tabbedMdiRightClickSelectsTab;
			set
			{
				if (tabbedMdiRightClickSelectsTab != value)
				{
					tabbedMdiRightClickSelectsTab = value;
					if (tabbedMdiRootContainer != null)
						foreach (TabbedMdiContainer container in tabbedMdiRootContainer.TabbedMdiContainers)
							container.UpdateTabStrip();
				}
			}
		}

		/// <summary>
		/// Gets the <see cref="TabbedMdiRootContainer" />.
		/// </summary>
		/// <value>The <see cref="TabbedMdiRootContainer" />.</value>
		[
		Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		]
		public TabbedMdiRootContainer TabbedMdiRootContainer
		{
			get => tabbedMdiRootContainer;
		}
		
		/// <summary>
		/// Gets or sets whether an MDI tab should still be visible if there is only one document open.
		/// </summary>
		[
		Category("Appearance"),
		Description("Whether an MDI tab should still be visible if there is only one document open."),
		DefaultValue(true),
		]
		public bool TabbedMdiSingleTabVisible
		{
			get => tabbedMdiSingleTabVisible;
			set
			{
				if (tabbedMdiSingleTabVisible != value)
				{
					tabbedMdiSingleTabVisible = value;
					if (tabbedMdiRootContainer != null)
						foreach (TabbedMdiContainer container in tabbedMdiRootContainer.TabbedMdiContainers)
							container.UpdateTabStrip();
				}
			}
		}

		/// <summary>
		/// Gets or sets whether images should be displayed in tabbed MDI window tabs.
		/// </summary>
		[
		Category("Appearance"),
		Description("Whether images should be displayed in tabbed MDI window tabs."),
		DefaultValue(false),
		]
		public bool TabbedMdiTabImagesVisible
		{
			get => tabbedMdiTabImagesVisible;
			set
			{
				if (tabbedMdiTabImagesVisible != value)
				{
					tabbedMdiTabImagesVisible = value;
					if (tabbedMdiRootContainer != null)
						foreach (TabbedMdiContainer container in tabbedMdiRootContainer.TabbedMdiContainers)
						{
							// The image list is refreshed before the tab strip, so the strip lays
							// out with the current images.
							container.UpdateImageList();
							container.UpdateTabStrip();
						}
				}
			}
		}
		
		/// <summary>
		/// Gets or sets whether the tabs in tabbed MDI should align on the near side of the tab container.
		/// </summary>
		[
		Category("Appearance"),
		Description("Whether the tabs in tabbed MDI should align on the near side of the tab container."),
		DefaultValue(true),
		]
		public bool TabbedMdiTabsAlignNear
		{
			get => tabbedMdiTabsAlignNear;
			set
			{
				if (tabbedMdiTabsAlignNear != value)
				{
					tabbedMdiTabsAlignNear = value;
					if (tabbedMdiRootContainer != null)
						foreach (TabbedMdiContainer container in tabbedMdiRootContainer.TabbedMdiContainers)
							container.UpdateTabStrip();
				}
			}
		}
		
		/// <summary>
		/// Returns the <see cref="TabbedMdiWindow" /> for a specified <see cref="Control" />.
		/// </summary>
		/// <param name="control">The <see cref="Control" /> for which to retrieve the <see cref="TabbedMdiWindow" />.</param>
		/// <returns>The <see cref="TabbedMdiWindow" /> for the specified <see cref="Control" />, or a <b>null</b> reference (<b>Nothing</b> in Visual Basic) if not found.</returns>
		public static TabbedMdiWindow TabbedMdiWindowFromControl(Control control)
		{
			// The walk starts at the parent, so a control that is itself a TabbedMdiWindow is not
			// returned for itself.
			if (control == null)
				return null;
			Control parent = control.Parent;
			while (parent != null)
			{
				if (parent is TabbedMdiWindow)
					return (TabbedMdiWindow)parent;
				parent = parent.Parent;
			}
			return null;
		}

		/// <summary>
		/// Gets or sets whether new windows placed in the tabbed MDI area insert at the end of the current tab group.
		/// </summary>
		[
		Category("Behavior"),
		Description("Whether new windows placed in the tabbed MDI area insert at the end of the current tab group."),
		DefaultValue(true),
		]
		public bool TabbedMdiWindowsInsertAtEnd
		{
			get => tabbedMdiWindowsInsertAtEnd;
			// No refresh happens here; the setting only affects windows inserted later.
			set => tabbedMdiWindowsInsertAtEnd = value;
		}
		
		/// <summary>
		/// Tiles the MDI window documents horizontally.
		/// </summary>
		public void TileDocumentsHorizontally()
		{
			// LayoutMdi only applies to an MDI container; otherwise the call does nothing.
			if (parentForm != null && parentForm.IsMdiContainer)
				parentForm.LayoutMdi(MdiLayout.TileHorizontal);
		}
		
		/// <summary>
		/// Tiles the MDI window documents vertically.
		/// </summary>
		public void TileDocumentsVertically()
		{
			if (parentForm != null && parentForm.IsMdiContainer)
				parentForm.LayoutMdi(MdiLayout.TileVertical);
		}
		
		/// <summary>
		/// Gets or sets the control-specific <see cref="ITabStripRenderer" /> to use for drawing the <see cref="TabStrip" /> controls in tool window containers.
		/// </summary>
		/// <value>
		/// An <see cref="ITabStripRenderer" /> instance, or <b>null</b> if the control-specific <see cref="ITabStripRenderer" /> renderer instance is not being overridden.
		/// </value>
		/// <remarks>
		/// Set this property to an appropriate <see cref="ITabStripRenderer" /> implementation to use to draw <see cref="TabStrip" /> controls in tool window containers.  This value needs not be a <see cref="IToolWindowTabStripRenderer" /> implementation because any <see cref="ITabStripRenderer" /> or <see cref="TabStrip" />-specific <see cref="IUIRenderer" /> implementation may be specified.
		/// </remarks>
		[
		Category("Appearance"),
		Description("The control-specific ITabStripRenderer to use for drawing the TabStrip controls in tool window containers."),
		DefaultValue(null),
		]
		public ITabStripRenderer ToolWindowContainerTabStripRenderer
		{
			get => toolWindowContainerTabStripRenderer;
			set
			{
				if (toolWindowContainerTabStripRenderer != value)
				{
					// The handler is detached from the old renderer before the field is replaced,
					// so the old renderer no longer raises change notifications into this manager.
					if (!ReferenceEquals(toolWindowContainerTabStripRenderer, null))
						toolWindowContainerTabStripRenderer.PropertyChanged -= OnRendererDataChanged;

					toolWindowContainerTabStripRenderer = value;
					
					if (!ReferenceEquals(toolWindowContainerTabStripRenderer, null))
						BindRenderers(typeof(IToolWindowTabStripRenderer), false);

					if (!ReferenceEquals(toolWindowContainerTabStripRenderer, null))
						toolWindowContainerTabStripRenderer.PropertyChanged += OnRendererDataChanged;
					
					// Only active tool windows that have a container are refreshed.
					foreach (ToolWindow toolWindow in ToolWindows)
						if (toolWindow.Active && (toolWindow.ToolWindowContainer != null))
							toolWindow.ToolWindowContainer.UpdateRenderer();

					// The layout is invalidated as well as the paint, since a different renderer
					// can change tab metrics.
					InvalidateItems(InvalidationTypes.Layout | InvalidationTypes.Paint);
				}
			}
		}

		/// <summary>
		/// Gets the resolved control-specific <see cref="ITabStripRenderer" /> to use for drawing the
		/// <see cref="TabStrip" /> controls in tool window containers.
		/// </summary>
		/// <value>
		/// An <see cref="ITabStripRenderer" /> instance.
		/// </value>
		/// <remarks>
		/// Set the <see cref="ToolWindowContainerTabStripRenderer" /> property to an appropriate <see cref="ITabStripRenderer" />
		/// implementation to use to draw <see cref="TabStrip" /> controls in tool window containers or leave the property set to
		/// <see langword="null" />/<c>Nothing</c> to use the default <see cref="ITabStripRenderer" />.  This value needs not be a
		/// <see cref="IToolWindowTabStripRenderer" /> implementation because any <see cref="ITabStripRenderer" /> or
		/// <see cref="TabStrip" />-specific <see cref="IUIRenderer" /> implementation may be specified.
		/// </remarks>
		[
		Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		]
		public ITabStripRenderer ToolWindowContainerTabStripRendererResolved
		{
			get
			{
				// An explicitly set renderer always wins; the shared renderer data is only
				// consulted when none is set.
				if (toolWindowContainerTabStripRenderer != null)
					return toolWindowContainerTabStripRenderer;

				lock (this)
				{
					// The specific renderer is attached to the control at most once, guarded by
					// the flag and performed under the lock.
					if (!isToolWindowTabStripRendererRegistered)
						BindRenderers(typeof(IToolWindowTabStripRenderer), true);

					return (ITabStripRenderer)UIRendererManager.GetRendererData(typeof(IToolWindowTabStripRenderer)).Renderer;
				}
			}
		}
		
		/// <summary>
		/// Gets or sets the serializable tool window layout information.
		/// </summary>
		[
		Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		]
		public XmlDocument ToolWindowLayoutData
		{
			get => GetToolWindowLayoutData(true);
			set
			{
				// This flag is set before deserialization starts, so it is already in effect for
				// the whole load, including when the load throws.
				hasToolWindowLayoutBeenLoaded = true;

				// Serialize the document then load it back into the loader with the current data
				MemoryStream stream = new MemoryStream();
				try
				{
					// The document is written into a memory stream and read back so the serializer
					// always gets its data through an XmlTextReader; the stream position must be
					// reset to zero first, or the reader would start at the end and see no
					// content.
					value.Save(new XmlTextWriter(stream, null));
					stream.Position = 0;
					XmlTextReader reader = new XmlTextReader(stream);
					// With no resolver, external entities and DTD references in the layout XML are
					// not fetched while it is read.
					reader.XmlResolver = null;
					new ToolWindowLayoutXmlSerializer().Deserialize(this, reader);
				}
				finally
				{
					// Close the stream
					stream.Close();
				}
			}
		}

		/// <summary>
		/// Gets the collection of all tool windows managed by the dock manager.
		/// </summary>
		/// <value>The <see cref="ToolWindowCollection" /> of all tool windows managed by the dock manager.</value>
		[
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		Browsable(false),
		]
		public ToolWindowCollection ToolWindows
		{
			get => toolWindows;
		}

		/// <summary>
		/// Gets or sets the global setting for whether tool windows may be attached to another tool window.
		/// </summary>
		[
		Category("Behavior"),
		Description("The global setting for whether tool windows may be attached to another tool window."),
		DefaultValue(true),
		]
		public bool ToolWindowsCanAttach
		{
			get => toolWindowsCanAttach;
			set => toolWindowsCanAttach = value;
		}

		/// <summary>
		/// Gets or sets the global setting for whether tool windows may be placed in auto-hide mode.
		/// </summary>
		[
		Category("Behavior"),
		Description("The global setting for whether tool windows may be placed in auto-hide mode."),
		DefaultValue(true),
		]
		public bool ToolWindowsCanAutoHide
		{
			get => toolWindowsCanAutoHide;
			set
			{
				// Tool windows are only updated when the value actually changes.
				if (toolWindowsCanAutoHide != value)
				{
					toolWindowsCanAutoHide = value;
					UpdateToolWindows();
				}
			}
		}

		/// <summary>
		/// Gets or sets the global setting for whether tool windows may be placed in a document state.
		/// </summary>
		[
		Category("Behavior"),
		Description("The global setting for whether tool windows may be placed in a document state."),
		DefaultValue(true),
		]
		public bool ToolWindowsCanBecomeDocuments
		{
			get => toolWindowsCanBecomeDocuments;
			set => toolWindowsCanBecomeDocuments = value;
		}

		/// <summary>
		/// Gets or sets the global setting for whether tool windows can be closed.
		/// </summary>
		[
		Category("Behavior"),
		Description("The global setting for whether tool windows can be closed."),
		DefaultValue(true),
		]
		public bool ToolWindowsCanClose
		{
			get => toolWindowsCanClose;
			set
			{
				if (toolWindowsCanClose != value)
				{
					toolWindowsCanClose = value;
					UpdateToolWindows();
				}
			}
		}

		/// <summary>
		/// Gets or sets the global setting for whether tool windows may be docked to the bottom of the host container control.
		/// </summary>
		[
		Category("Behavior"),
		Description("The global setting for whether tool windows may be docked to the bottom of the host container control."),
		DefaultValue(true),
		]
		public bool ToolWindowsCanDockHostBottom
		{
			get => toolWindowsCanDockHostBottom;
			set => toolWindowsCanDockHostBottom = value;
		}

		/// <summary>
		/// Gets or sets the global setting for whether tool windows may be docked to the left of the host container control.
		/// </summary>
		[
		Category("Behavior"),
		Description("The global setting for whether tool windows may be docked to the left of the host container control."),
		DefaultValue(true),
		]
		public bool ToolWindowsCanDockHostLeft
		{
			get => toolWindowsCanDockHostLeft;
			set => toolWindowsCanDockHostLeft = value;
		}

		/// <summary>
		/// Gets or sets the global setting for whether tool windows may be docked to the right of the host container control.
		/// </summary>
		[
		Category("Behavior"),
		Description("The global setting for whether tool windows may be docked to the right of the host container control."),
		DefaultValue(true),
		]
		public bool ToolWindowsCanDockHostRight
		{
			get => toolWindowsCanDockHostRight;
			set => toolWindowsCanDockHostRight = value;
		}

		/// <summary>
		/// Gets or sets the global setting for whether tool windows may be docked to the top of the host container control.
		/// </summary>
		[
		Category("Behavior"),
		Description("The global setting for whether tool windows may be docked to the top of the host container control."),
		DefaultValue(true),
		]
		public bool ToolWindowsCanDockHostTop
		{
			get => toolWindowsCanDockHostTop;
			set => toolWindowsCanDockHostTop = value;
		}

		/// <summary>
		/// Gets or sets the global setting for whether tool windows may be dragged to another location.
		/// </summary>
		[
		Category("Behavior"),
		Description("The global setting for whether tool windows may be dragged to another location."),
		DefaultValue(true),
		]
		public bool ToolWindowsCanDrag
		{
			get => toolWindowsCanDrag;
			set => toolWindowsCanDrag = value;
		}

		/// <summary>
		/// Gets or sets the global setting for whether tool windows may be contained in a floating window.
		/// </summary>
		[
		Category("Behavior"),
		Description("The global setting for whether tool windows may be contained in a floating window."),
		DefaultValue(true),
		]
		public bool ToolWindowsCanFloat
		{
			get => toolWindowsCanFloat;
			set => toolWindowsCanFloat = value;
		}

		/// <summary>
		/// Gets or sets the global setting for whether tool windows may be resized.
		/// </summary>
		[
		Category("Behavior"),
		Description("The global setting for whether tool windows may be resized."),
		DefaultValue(true),
		]
		public bool ToolWindowsCanResize
		{
			get => toolWindowsCanResize;
			set => toolWindowsCanResize = value;
		}
		
		/// <summary>
		/// Gets whether tool windows should be forced back onto a visible <c>Screen</c> when undocked.
		/// </summary>
		[
		Category("Behavior"),
		Description("Whether tool windows should be forced back onto a visible <c>Screen</c> when undocked."),
		DefaultValue(true)
		]
		public bool ToolWindowScreenBoundsCheckEnabled
		{
			get => toolWindowScreenBoundsCheckEnabled;
			set => toolWindowScreenBoundsCheckEnabled = value;
		}
		
		/// <summary>
		/// Gets or sets the global setting for whether tool windows have more options available than the standard options.
		/// </summary>
		[
		Category("Appearance"),
		Description("The global setting for whether tool windows have more options available than the standard options."),
		DefaultValue(true),
		]
		public bool ToolWindowsHaveOptions
		{
			get => toolWindowsHaveOptions;
			set
			{
				if (toolWindowsHaveOptions != value)
				{
					toolWindowsHaveOptions = value;
					UpdateToolWindows();
				}
			}
		}

		/// <summary>
		/// Gets or sets the global setting for whether tool windows display a title bar when docked.
		/// </summary>
		[
		Category("Appearance"),
		Description("The global setting for whether tool windows display a title bar when docked."),
		DefaultValue(true),		
		]
		public bool ToolWindowsHaveTitleBars
		{
			get => toolWindowsHaveTitleBars;
			set
			{
				if (toolWindowsHaveTitleBars != value)
				{
					toolWindowsHaveTitleBars = value;
					UpdateToolWindows();
				}
			}
		}

		/// <summary>
		/// Gets or sets whether the <see cref="DockManager" /> will persist layout information for unknown tool windows
		/// when loading a layout.
		/// </summary>
		/// <value>
		/// <see langword="true" /> preserve serialization/state information for unknown tool windows; otherwise, <see langword="false" />.
		/// </value>
		/// <remarks>
		/// Enabling this property will allow the <see cref="DockManager" /> to save state/serialization information for unknown tool windows so that
		/// those windows may be restored from a layout in the future.  To check if a specified unknown tool window is persisted,
		/// <see cref="UnknownToolWindowStatePreservationInfoExistsFor" />.
		/// </remarks>
		[
		Category("Behavior"),
		DefaultValue(false),
		Description("Whether the DockManager will persist layout information for unknown tool windows when loading a layout."),
		]
		public bool UnknownToolWindowStatePreservationEnabled
		{
			// Enabled means the table exists; turning the setting off discards all preserved info,
			// and turning it on starts with an empty table.
			get => toolWindowStatePreservationInfo != null;
			set
			{
				if (UnknownToolWindowStatePreservationEnabled != value)
					toolWindowStatePreservationInfo = value ? new Hashtable() : null;
			}
		}

		/// <summary>
		/// Returns a value indicating whether state/serialization information exists for an unknown tool window with
		/// a specified key.
		/// </summary>
		/// <param name="key">The key of the unknown tool window.</param>
		/// <returns>
		/// <see langword="true" /> if state/serialization information exists for an unknown tool window with a specified key; otherwise <see langword="false" />.
		/// </returns>
		public bool UnknownToolWindowStatePreservationInfoExistsFor(string key)
		{
			// When preservation is disabled, this returns false without touching the preservation
			// info.
			if (toolWindowStatePreservationInfo == null)
				return false;
			return ToolWindowStatePreservationInfo[key] != null;
		}
		
		/// <summary>
		/// Ensures the docking guide form is closed.
		/// </summary>
		/// <param name="dockStyle">
		/// The <see cref="DockStyle" /> identifying the relevant <see cref="DockGuideForm" />.
		/// </param>
		private void CloseDockGuideForm(DockStyle dockStyle)
		{
			lock (dockGuideFormsLock)
			{
				DockGuideForm dockGuideForm = GetOrCreateDockGuideForm(dockStyle, false);
				if (dockGuideForm != null)
				{
					// The entry is removed before the form is closed, so a lookup made during
					// Close never returns a form that is being torn down.
					guideFormsRemove(dockStyle);
					dockGuideForm.Close();
					dockGuideForm.Dispose();
				}
			}
		}

		/// <summary>
		/// Removes the <see cref="DockGuideForm" /> registered for a specified <see cref="DockStyle" />.
		/// </summary>
		/// <param name="dockStyle">The <see cref="DockStyle" /> identifying the relevant <see cref="DockGuideForm" />.</param>
		private void guideFormsRemove(DockStyle dockStyle)
		{
			dockGuideForms.Remove(dockStyle);
		}
		
		/// <summary>
		/// Closes all <see cref="DockGuideForm" /> instances.
		/// </summary>
		private void CloseDockGuideForms()
		{
			lock (dockGuideFormsLock)
			{
				// The keys are copied to an array first because CloseDockGuideForm removes entries
				// from the dictionary; enumerating the live key collection while removing would
				// throw.
				DockStyle[] dockStyles = dockGuideForms.Keys.ToArray();
				for (int index = 0; index < dockStyles.Length; index++)
					CloseDockGuideForm(dockStyles[index]);
			}
		}

		/// <summary>
		/// Ensures the transient dock drop target form is closed.
		/// </summary>
		private void CloseDockDropTargetForm()
		{
			lock (dropTargetFormLock)
			{
				// Grab the instance
				DockDropTargetForm dockDropTargetForm = Interlocked.Exchange(ref dropTargetForm, null);
				if (dockDropTargetForm != null)
				{
					dockDropTargetForm.Close();
					dockDropTargetForm.Dispose();
				}
				// The drop target source is dropped along with the form; the next
				// PositionReversibleArea call creates a new one.
				mainDragObject = null;
			}
		}

		/// <summary>
		/// Positions a reversible area on the screen using a specified <see cref="Rectangle" />.
		/// <para>
		/// This method is used to provide visual feedback whenever the user is in the middle of a drag operation since the <b>reversible</b> area is one that could be moved back to its original location.
		/// </para>
		/// </summary>
		/// <param name="screenBounds">The desired <see cref="Rectangle" />.</param>
		/// <param name="dockHintStyle">The <see cref="DockHintStyle" /> of the reversible area.</param>
		/// <param name="dpi">The DPI associated with the specified <see cref="Rectangle" />.</param>
		/// <param name="dockStyle">Identifies the type of <see cref="DockStyle" />, which impacts how the reversible area is drawn.</param>
		private void PositionReversibleArea(Rectangle screenBounds, DockHintStyle dockHintStyle, DockStyle dockStyle, int? dpi = null, bool userCanResize = false)
		{
			// Have to lock if we're sharing instances with other threads
			lock (dropTargetFormLock)
			{
				// Also have to ensure that the instance is of the correct type
				if (dropTargetForm != null && dropTargetForm.DockHintStyle != dockHintStyle)
					CloseDockDropTargetForm();

				// Create the drop target if needed
				bool createdDropTargetForm = false;
				// The hint style is fixed when the form is constructed, which is why a form with a
				// different style was closed above and is rebuilt here.
				if (dropTargetForm == null)
				{
					if (mainDragObject == null)
						mainDragObject = new dockDropTargetSource(this);

					createdDropTargetForm = true;
					dropTargetForm = new DockDropTargetForm(mainDragObject, dockHintStyle, DockRendererResolved.ResolvedColorScheme());
					dropTargetForm.MoveSize = screenBounds.Size;
					// When no DPI is given, it falls back to the device DPI of the screen that
					// contains the top-left corner of the requested bounds.
					dropTargetForm.MoveSizeDpi = dpi ?? DpiHelper.GetScreenDeviceDpi(screenBounds.Location);
				}
				
				// Remember the current form that is active (if any) so that we can reactivate it after we display the reversible form
				Form currentActiveForm = createdDropTargetForm && (dockHintStyle == DockHintStyle.RubberBandHatched) ? Form.ActiveForm : null;
				dropTargetForm.TabAlignment = dockStyle;
				
				// Set the new bounds
				if (userCanResize)
					dropTargetForm.MoveTo(screenBounds.Location);
				else
					dropTargetForm.SnapTo(screenBounds);

				// Show if not visible
				if (!dropTargetForm.Visible)
					dropTargetForm.Show();

				// Reactivate if active
				currentActiveForm?.Activate();

				// The bounds and scale factor are read back after positioning, so they reflect
				// what the form actually took, which may differ from the requested rectangle.
				lastBounds = dropTargetForm.Bounds;
				lastDpiScaleFactor = dropTargetForm.DpiScaleFactor;
			}
		}

		/// <summary>
		/// Positions a reversible area on the screen using a specified <see cref="Rectangle" />.
		/// <para>
		/// Hatched reversible areas are used to provide visual feedback whenever the user has a single tool window in a floating tool window in a drag state because the <b>reversible</b> area is one that could be moved back to its original location.
		/// </para>
		/// </summary>
		/// <param name="screenBounds">The desired <see cref="Rectangle" />.</param>
		/// <param name="frameStyle">Identifies the <see cref="DockStyle" />, which impacts how the resizing area is drawn.</param>
		internal void DrawReversibleAreaOnScreen(Rectangle screenBounds, DockStyle frameStyle)
		{
			this.PositionReversibleArea(screenBounds, DockHintStyle.RubberBandHatched, frameStyle);
		}

		/// <summary>
		/// Gets or creates a specified <see cref="DockGuideForm" /> on a per-<see cref="DockStyle" /> basis.
		/// </summary>
		/// <param name="dockStyle">
		/// The <see cref="DockStyle" /> identifying the relevant <see cref="DockGuideForm" />.
		/// </param>
		/// <param name="create">
		/// <see langword="true" /> to create if not already existing; otherwise, <see langword="false" />.
		/// </param>
		/// <returns>
		/// The specified <see cref="DockGuideForm" /> or <see langword="null" />.
		/// </returns>
		private DockGuideForm GetOrCreateDockGuideForm(DockStyle dockStyle, bool create)
		{
			try
			{
				// Monitor locks are reentrant on the same thread, so callers that already hold
				// this lock can call in here without deadlocking.
				Monitor.Enter(dockGuideFormsLock);
				// A missing entry is only created when create is true; otherwise null is returned
				// and the dictionary is left unchanged.
				if (!dockGuideForms.TryGetValue(dockStyle, out DockGuideForm dockGuideForm) && create)
				{
					dockGuideForm = new DockGuideForm(DockRendererResolved.ResolvedColorScheme());
					
					dockGuideForms[dockStyle] = dockGuideForm;
				}
				return dockGuideForm;
			}
			finally
			{
				Monitor.Exit(dockGuideFormsLock);
			}
		}

		/// <summary>
		/// Returns a specified <see cref="DockGuideForm" />.
		/// </summary>
		/// <param name="dockStyle">
		/// The <see cref="DockStyle" /> identifying the relevant <see cref="DockGuideForm" />.
		/// </param>
		/// <returns>
		/// The specified <see cref="DockGuideForm" />.
		/// </returns>
		private DockGuideForm GetDockGuideForm(DockStyle dockStyle)
		{
			return GetOrCreateDockGuideForm(dockStyle, create: false);
		}

		/// <summary>
		/// Returns the first visible <see cref="DockGuideForm.TargetObject" />.
		/// </summary>
		/// <param name="dockStyle">
		/// The <see cref="DockStyle" /> identifying the relevant <see cref="DockGuideForm" />.
		/// </param>
		/// <returns>
		/// The result of <see cref="DockGuideForm.TargetObject" />.
		/// </returns>
		private object GetVisibleDockGuideFormTargetObject(DockStyle dockStyle)
		{
			try
			{
				Monitor.Enter(dockGuideFormsLock);

				DockGuideForm form = GetOrCreateDockGuideForm(dockStyle, false);
				if (form != null && form.Visible)
					return form.TargetObject;
			}
			finally
			{
				Monitor.Exit(dockGuideFormsLock);
			}

			return null;
		}

		/// <summary>
		/// Returns all visible <see cref="DockGuideForm" /> instances.
		/// </summary>
		/// <returns>
		/// An enumerable collection of visible <see cref="DockGuideForm" /> instances (which is empty if not applicable).
		/// </returns>
		private IEnumerable<DockGuideForm> GetVisibleDockGuideForms()
		{
			lock (dockGuideFormsLock)
				return dockGuideForms.Values.Where(f => f.Visible).ToArray();
		}

		/// <summary>
		/// Hides all <see cref="DockGuideForm" /> instances.
		/// </summary>
		private void HideDockGuideForms()
		{
			try
			{
				// Lock for sharing: we're doing both reads and writes
				Monitor.Enter(dockGuideFormsLock);

				foreach (DockGuideForm form in GetVisibleDockGuideForms())
					HideDockGuideForm(form);
			}
			finally
			{
				Monitor.Exit(dockGuideFormsLock);
			}
		}

		/// <summary>
		/// Ensures the specified <see cref="Form" /> is hidden.
		/// </summary>
		/// <param name="dockStyle">
		/// The <see cref="DockStyle" /> identifying the relevant <see cref="DockGuideForm" />.
		/// </param>
		private void HideDockGuideForm(DockStyle dockStyle)
		{
			try
			{
				Monitor.Enter(dockGuideFormsLock);
				HideDockGuideForm(GetOrCreateDockGuideForm(dockStyle, false));
			}
			finally
			{
				Monitor.Exit(dockGuideFormsLock);
			}
		}
		
		/// <summary>
		/// Ensures the specified <see cref="DockGuideForm" /> is hidden.
		/// </summary>
		/// <param name="form">The <see cref="DockGuideForm" />.</param>
		private void HideDockGuideForm(DockGuideForm form)
		{
			try
			{
				Monitor.Enter(dockGuideFormsLock);

				if (form != null && form.Visible)
					form.Hide();
			}
			finally
			{
				Monitor.Exit(dockGuideFormsLock);
			}
		}

		/// <summary>
		/// Hides the reversible area.
		/// </summary>
		internal void HideReversibleAreaOnScreen()
		{
			// Just close the thread-shared instance
			CloseDockDropTargetForm();
		}

		/// <summary>
		/// Returns the first visible <see cref="DockGuideForm" /> <see cref="DockGuideForm.HitTest(bool)" />, and optionally the <see cref="DockGuideForm.OuterGuide" />.
		/// </summary>
		/// <param name="outerGuide">Returns the result of <see cref="DockGuideForm.OuterGuide" />.</param>
		/// <returns>
		/// The result of <see cref="DockGuideForm.OuterGuide" />.
		/// </returns>
		private DockStyle PerformDockGuideFormHitTest(out bool outerGuide)
		{
			try
			{
				// Lock for sharing: we're doing both reads and writes
				Monitor.Enter(dockGuideFormsLock);

				foreach (DockGuideForm form in GetVisibleDockGuideForms())
				{
					// The first visible form whose hit test is not None wins, so when several
					// forms overlap, the result depends on the order of the dictionary values.
					DockStyle hitTest = form.HitTest(true);
					if (hitTest != DockStyle.None)
					{
						outerGuide = form.OuterGuide;
						return hitTest;
					}
				}
			}
			finally
			{
				Monitor.Exit(dockGuideFormsLock);
			}

			// With no visible form reporting a hit, the out value is false and the result is None.
			outerGuide = false;
			return DockStyle.None;
		}
		
		/// <summary>
		/// Shows the docking guide form (for host container).
		/// </summary>
		/// <param name="dockContainer">The <see cref="DockContainer" /> being dragged.</param>
		/// <param name="operationType">The relevant <see cref="DockOperationType" />.</param>
		/// <param name="dockStyle">The <see cref="DockStyle" /> identifying the relevant <see cref="DockGuideForm" />.</param>
		private void ShowDockGuideForm(DockContainer dockContainer, DockOperationType operationType, DockStyle dockStyle)
		{
			if (dockContainer == null)
				throw new ArgumentNullException(nameof(dockContainer));

			// Attaching covers the container's client area, excluding the outer splitter, with a
			// rubber band anchored at the bottom.
			if (operationType == DockOperationType.Attach)
			{
				// Show a rubber band that will cover the whole container
				Rectangle bounds = dockContainer.ClientRectangleNoOuterSplitter;
				// The rubber band position is given in screen coordinates, so the client rectangle
				// is converted before it is passed on.
				PositionReversibleArea(dockContainer.RectangleToScreen(bounds), dockHintStyle, DockStyle.Bottom);
			}
			else
			{
				// Make sure we have a drag state
				try
				{
					Monitor.Enter(dragInfoLock);
					// Without a drag state there is no docked size to show, so no rubber band is
					// drawn.
					if (toolWindowDragInfo != null)
						// Show a rubber band that reflects the dragged tool window size
						PositionReversibleArea(GetDesiredBoundsFromDragAction(dockContainer, toolWindowDragInfo.DockedSize, toolWindowDragInfo.DragStartDeviceDpi, dockStyle, false), dockHintStyle, DockStyle.None);
				}
				finally
				{
					Monitor.Exit(dragInfoLock);
				}
			}
		}
		
		/// <summary>
		/// Shows the <see cref="DockGuideForm" /> for a <see cref="DockContainer" />.
		/// </summary>
		/// <param name="dockContainer">The <see cref="DockContainer" /> being dragged.</param>
		/// <param name="screenBounds">The screen bounds.</param>
		/// <param name="left">Whether to show the left dock guide.</param>
		/// <param name="top">Whether to show the top dock guide.</param>
		/// <param name="right">Whether to show the right dock guide.</param>
		/// <param name="bottom">Whether to show the bottom dock guide.</param>
		/// <param name="attach">Whether to show the attach guide.</param>
		/// <returns>
		/// <see langword="true" /> if the docking guide form is being shown; otherwise, <see langword="false" />.
		/// </returns>
		private bool ShowDockGuideForms(object dockContainer, Rectangle screenBounds, bool left, bool top, bool right, bool bottom, bool attach)
		{
			// Nothing is shown and false is returned when dock guides are turned off.
			if (DockGuideStyleInternal == DockGuideStyle.None)
				return false;

			DockGuideTypes guides = 0;
			if (left)
				guides |= DockGuideTypes.LeftInner;
			if (top)
				guides |= DockGuideTypes.TopInner;
			if (right)
				guides |= DockGuideTypes.RightInner;
			if (bottom)
				guides |= DockGuideTypes.BottomInner;
			if (attach)
				guides |= DockGuideTypes.Attach;
			
			try
			{
				Monitor.Enter(dockGuideFormsLock);
				
				bool result = false;
				// Any set flag makes the value positive; with no guides requested, only the Fill
				// guide form is hidden and false is returned.
				if (guides > 0)
					result = ShowToolWindowDockGuideForm(guides, dockContainer, screenBounds, false);
				else
					HideDockGuideForm(DockStyle.Fill);
				return result;
			}
			finally
			{
				Monitor.Exit(dockGuideFormsLock);
			}
		}
	}
}
