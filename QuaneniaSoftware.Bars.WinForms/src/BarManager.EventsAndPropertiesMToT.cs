using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Xml;
using QuaneniaSoftware.UI.WinForms.Controls.Commands;
using QuaneniaSoftware.Products.Bars;


namespace QuaneniaSoftware.UI.WinForms.Controls.Bars
{
    /// <summary>
    /// Represents a collection of tool bars with which the user can interact.
    /// </summary>
    public partial class BarManager : Component, ICommandTarget, ISupportInitialize, IWeakEventListener
    {
        #region Event Triggers

        /// <summary>
        /// Raises the CommandClick event.
        /// </summary>
        /// <param name="e">A BarCommandLinkEventArgs that contains the event data.</param>
        protected virtual void OnCommandClick(BarCommandLinkEventArgs e)
        {
            if (CommandClick != null) CommandClick.Invoke(this, e);
        }

        /// <summary>
        /// Raises the CommandPopup event.
        /// </summary>
        /// <param name="e">A BarCommandLinkEventArgs that contains the event data.</param>
        protected virtual void OnCommandPopup(BarCommandLinkEventArgs e)
        {
            if (CommandPopup == null)
                return;
            CommandPopup.Invoke(this, e);
        }

        /// <summary>
        /// Raises the CommandUpdate event.
        /// </summary>
        /// <param name="e">A BarCommandLinkEventArgs that contains the event data.</param>
        protected virtual void OnCommandUpdate(BarCommandLinkEventArgs e)
        {
            if (CommandUpdate != null) CommandUpdate.Invoke(this, e);
        }

        /// <summary>
        /// Raises the CustomizeCommandLinkCreated event.
        /// </summary>
        /// <param name="e">A BarCommandLinkEventArgs that contains the event data.</param>
        protected virtual void OnCustomizeCommandLinkCreated(BarCommandLinkEventArgs e)
        {
            if (CustomizeCommandLinkCreated != null) CustomizeCommandLinkCreated.Invoke(this, e);
        }

        /// <summary>
        /// Raises the CustomizeModeChanged event.
        /// </summary>
        /// <param name="e">An EventArgs that contains the event data.</param>
        protected virtual void OnCustomizeModeChanged(EventArgs e)
        {
            if (CustomizeModeChanged != null) CustomizeModeChanged.Invoke(this, e);
        }

        /// <summary>
        /// Raises the CustomizeSelectedCommandLinkChanged event.
        /// </summary>
        /// <param name="e">A BarCommandLinkEventArgs that contains the event data.</param>
        protected virtual void OnCustomizeSelectedCommandLinkChanged(BarCommandLinkEventArgs e)
        {
            if (CustomizeSelectedCommandLinkChanged == null)
                return;
            CustomizeSelectedCommandLinkChanged.Invoke(this, e);
        }

        /// <summary>
        /// Raises the KeyTyped event.
        /// </summary>
        /// <param name="e">A BarKeyTypedEventArgs that contains the event data.</param>
        protected virtual void OnKeyTyped(BarKeyTypedEventArgs e)
        {
            if (KeyTyped != null) KeyTyped.Invoke(this, e);
        }

        /// <summary>
        /// Raises the MenuTearOff event.
        /// </summary>
        /// <param name="e">A BarControlEventArgs that contains the event data.</param>
        protected virtual void OnMenuTearOff(BarControlEventArgs e)
        {
            if (MenuTearOff != null) MenuTearOff.Invoke(this, e);
        }

        /// <summary>
        /// Raises the SelectedModeChanged event.
        /// </summary>
        /// <param name="e">An EventArgs that contains the event data.</param>
        protected virtual void OnSelectedModeChanged(EventArgs e)
        {
            if (SelectedModeChanged != null) SelectedModeChanged.Invoke(this, e);
        }

        #endregion

        #region ICommandTarget Implementation

        /// <summary>
        /// Raises the specified command.
        /// </summary>
        /// <param name="command">The command to raise.</param>
        /// <returns><see langword="true"/> if the command was handled; otherwise, <see langword="false"/>.</returns>
        public virtual bool RaiseCommand(Command command)
        {
            return BaseRaiseCommand(command, false);
        }

        #endregion

        #region ResetDockableToolBarLayout

        /// <summary>
        /// Resets the layout of all <see cref="DockableToolBar"/> controls in the host container to their default settings;
        /// all DockableToolBar properties that affect the initial layout are reset.  The toolbars will be laid out in the order
        /// that they are <b>currently</b> positioned in the <see cref="BarManagerDockableToolBarCollection"/>; all toolbars originally at the
        /// same dock location will end up back at that dock location.
        /// </summary>
        public void ResetDockableToolBarLayout()
        {
            if (leftBarDockArea != null)
            {
                leftBarDockArea.SuspendLayout();
                leftBarDockArea.SuspendPainting();
            }
            if (topBarDockArea != null)
            {
                topBarDockArea.SuspendLayout();
                topBarDockArea.SuspendPainting();
            }
            if (rightBarDockArea != null)
            {
                rightBarDockArea.SuspendLayout();
                rightBarDockArea.SuspendPainting();
            }
            if (bottomBarDockArea != null)
            {
                bottomBarDockArea.SuspendLayout();
                bottomBarDockArea.SuspendPainting();
            }

            // Layout and painting of all four containers stay suspended across the hide, reset and
            // restore steps, so the user never sees intermediate layouts.
            try
            {
                //
                // Hide all DockableToolBar controls in the collection temporarily
                //
                var visibleToolBars = new ArrayList();
                // Only active, non-floating toolbars are hidden and remembered; floating and
                // inactive ones are reset but not shown again by this method.
                foreach (DockableToolBar dockableToolBar in dockableToolBars)
                {
                    //
                    // Hide the toolbar if it is active and not floating
                    //
                    if ((dockableToolBar.Active) && (dockableToolBar.Position != DockableToolBarPosition.Floating))
                    {
                        visibleToolBars.Add(dockableToolBar);
                        ToolBarHide(dockableToolBar, true, false);
                    }

                    //
                    // Reset the layout for the toolbar
                    //
                    dockableToolBar.ResetPosition();
                    dockableToolBar.ResetDockedRow();
                    dockableToolBar.ResetDockedColumn();
                    dockableToolBar.ResetDockedStateInfo();
                    // Every layout property is reset while the toolbar is hidden, so the restore
                    // below places it at its default dock location.
                    dockableToolBar.Reset();
                }

                //
                // Show all DockableToolBar controls in the collection
                //
                Array.Sort(dockableToolBars.ToArray(), new DockableToolBar.DockableToolBarDockPositionComparer());
                // Toolbars are restored in the order they were hidden, which is their current
                // order in the collection, as the summary promises.
                foreach (DockableToolBar dockableToolBar in visibleToolBars)
                {
                    ToolBarRestore(dockableToolBar);
                }
            }
            finally
            {
                if (leftBarDockArea != null)
                {
                    leftBarDockArea.ResumeLayout();
                    leftBarDockArea.ResumePainting();
                }
                if (topBarDockArea != null)
                {
                    topBarDockArea.ResumeLayout();
                    topBarDockArea.ResumePainting();
                }
                if (rightBarDockArea != null)
                {
                    rightBarDockArea.ResumeLayout();
                    rightBarDockArea.ResumePainting();
                }
                if (bottomBarDockArea != null)
                {
                    bottomBarDockArea.ResumeLayout();
                    bottomBarDockArea.ResumePainting();
                }
            }

            //
            // Update all docked states
            //
            UpdateAllDockableToolBarDockedStates();
        }

        #endregion

        #region SaveBarLayoutToFile

        /// <summary>
        /// Saves the layout settings of the <see cref="BarManager"/> to an XML file at the specified path.
        /// </summary>
        /// <param name="path">The path to a valid XML file.</param>
        /// <param name="isComplete">A value indicating whether the generated XML file should be complete or should only include settings that vary from the defaults.</param>
        public void SaveBarLayoutToFile(string path, bool isComplete)
        {
            // A null encoding makes the writer use UTF-8. An existing file at the path is
            // overwritten.
            var writer = new XmlTextWriter(path, null);
            try
            {
                new BarLayoutXmlSerializer().Serialize(this, writer, isComplete);
                writer.Flush();
            }
            finally
            {
                ((IDisposable)(writer))?.Dispose();
            }
        }

        #endregion

        #region SetAsBaselineLayout
        /// <summary>
        /// Causes the bar manager to regard the current bar layout as the default layout when the layout is reset.
        /// </summary>
        public void SetAsBaselineLayout()
        {
            //Set the current look as the look to revert to
            var enumerator = dockableToolBars.GetEnumerator();
            try
            {
                while (enumerator.MoveNext())
                {
                    var dockableToolBar = (DockableToolBar)enumerator.Current;
                    // The defaults are always cleared first, so a toolbar with no command links
                    // ends up with an empty default set instead of keeping an old one.
                    dockableToolBar.DefaultCommandLinks.Clear();
                    if (dockableToolBar.CommandLinks.Count > 0)
                    {
                        // Clones are stored so later edits to the live command links do not change
                        // the baseline.
                        dockableToolBar.DefaultCommandLinks.AddRange(dockableToolBar.CommandLinks.CloneToArray());
                    }
                }
            }
            finally
            {
                if (enumerator is IDisposable)
                {
                    ((IDisposable)enumerator).Dispose();
                }
            }

            //
            // Process the layout
            //
            Process(new BarProcessEventArgs(BarProcessFlag.UpdateCommandLinkDesignerDefaults, null));
        }
        #endregion

        #region SetCheckGroupValue
        /// <summary>
        /// Sets the checked state of a group of commands bound to the specified check group name.
        /// </summary>
        /// <param name="checkGroupName">The check group name as defined by the <see cref="IBarCheckableCommand.CheckGroupName"/> property.</param>
        /// <param name="commandToCheck">The <see cref="IBarCheckableCommand"/> instance whose <see cref="IBarCheckableCommand.Checked"/> property should be true.</param>
        public void SetCheckGroupValue(string checkGroupName, IBarCheckableCommand commandToCheck)
        {
            // A null group name does nothing; without this check, checkable commands with no group
            // would all be matched.
            if (checkGroupName == null)
                return;
            
            var enumerator = commands.GetEnumerator();
            try
            {
                while (enumerator.MoveNext())
                {
                    // Commands that do not implement IBarCheckableCommand are skipped.
                    var command = ((object)((BarCommand)enumerator.Current)) as IBarCheckableCommand;
                    if (command == null)
                        continue;
                    if ((command.Checkable) && (command.CheckGroupName == checkGroupName))
                        command.Checked = object.ReferenceEquals(command, commandToCheck);
                }
            }
            finally
            {
                if (enumerator is IDisposable)
                {
                    ((IDisposable)(enumerator)).Dispose();
                }
            }
        }
        #endregion

        #region UpdateHostContainerForShowingBars

        private void ProcessLayout()
        {
            Process(new BarProcessEventArgs(BarProcessFlag.Layout, null));
        }

        #endregion

        #region Class NotificationNativeWindow

        internal class NotificationNativeWindow : NativeWindow, IDisposable
        {
            private BarManager barManager;
            internal NotificationNativeWindow(BarManager barManager)
            {
                this.barManager = barManager;
                // An empty CreateParams creates a window that is never shown; it exists only to
                // receive the key messages handled in WndProc.
                CreateHandle(new CreateParams { Caption = String.Empty });
            }

            public void Dispose()
            {
                // The handle is destroyed before the manager reference is dropped, so no message
                // can reach WndProc with a null manager after disposal.
                DestroyHandle();
                barManager = null;
            }

            protected override void WndProc(ref Message m)
            {
                switch (m.Msg)
                {
                    case Win32.NativeMethods.WM_ProcessPossibleKeyDownShortcut:
                        // The key code and the current modifier keys are OR'd together, so this
                        // matches only when F10 is pressed with no modifier held; Shift+F10 or
                        // Ctrl+F10 fall through to the shortcut check below. A result of 1 tells
                        // the sender the key was consumed.
                        if (((m.WParam.ToInt32() | (int)System.Windows.Forms.Control.ModifierKeys) == (int)System.Windows.Forms.Keys.F10) && (barManager.KeyF10TogglesMenuFocus))
                        {
                            m.Result = new IntPtr(1);
                            return;
                        }

                        if (!barManager.KeyboardShortcutsEnabled)
                        {
                            break;
                        }

                        // The key code in WParam is passed on without modifier bits; a result of 1
                        // is returned only when a shortcut actually handled the key.
                        if (barManager.ProcessPossibleKeyDownShortcut((System.Windows.Forms.Keys)m.WParam.ToInt32()))
                        {
                            m.Result = new IntPtr(1);
                            return;
                        }

                        break;
                    default:
                        // Every other message goes to the default handling, which keeps the hidden
                        // window's normal lifetime messages working.
                        base.WndProc(ref m);
                        return;
                }

                // A result of 0 is reached only for this message when shortcuts are disabled or no
                // shortcut matched, telling the sender the key was not consumed.
                m.Result = new IntPtr(0);
                return;
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets a value indicating whether maximized MDI child windows (in standard MDI mode) display a restore button on the menubar.
        /// </summary>
        /// <value><see langword="true"/> if maximized MDI child windows (in standard MDI mode) display a restore button on the menubar; otherwise, <see langword="false"/>.</value>
        [Category("Appearance")]
        [DefaultValue(true)]
        [Description("Whether maximized MDI child windows (in standard MDI mode) display a restore button on the menubar.")]
        public bool MdiChildRestoreButtonVisible
        {
            get { return mdiChildRestoreButtonVisible; }
            set
            {
                // An unchanged value skips the relayout.
                if (mdiChildRestoreButtonVisible == value)
                    return;
                mdiChildRestoreButtonVisible = value;
            
                Process(new BarProcessEventArgs(BarProcessFlag.Layout, null));
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether maximized MDI child windows (in standard MDI mode) display a system button on the menubar.
        /// </summary>
        /// <value><see langword="true"/> if maximized MDI child windows (in standard MDI mode) display a system button on the menubar; otherwise, <see langword="false"/>.</value>
        [Category("Appearance")]
        [DefaultValue(true)]
        [Description("Whether maximized MDI child windows (in standard MDI mode) display a system button on the menubar.")]
        public bool MdiChildSystemButtonVisible
        {
            get { return mdiChildSystemButtonVisible; }
            set
            {
                // An unchanged value skips the relayout.
                if (mdiChildSystemButtonVisible == value)
                    return;
                mdiChildSystemButtonVisible = value;
            
                Process(new BarProcessEventArgs(BarProcessFlag.Layout, null));
            }
        }

        /// <summary>
        /// Gets a collection of names defining the modes that the application can change to.
        /// </summary>
        /// <value>A collection of names defining the modes that the application can change to.</value>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [Category("Data")]
        [Description("A BarModeCollection containing the names of the modes in which the manager may be placed.")]
        public BarModeCollection Modes
        {
            get { return modes; }
        }

        /// <summary>
        /// Gets a collection mapping the menubar to tool bars and popup menus.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [Browsable(false)]
        public PopupMenuCollection PopupMenus
        {
            get { return popupMenus; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to display popups from DockableToolBar controls towards the center of the host container control.
        /// </summary>
        [Category("Behavior")]
        [DefaultValue(false)]
        [Description("Whether to display popups from DockableToolBar controls towards the center of the host container control.")]
        public bool PopupTowardsCenter
        {
            get { return popupTowardsCenter; }
            set { popupTowardsCenter = value; }
        }

        /// <summary>
        /// Gets a collection of keys that must be pressed atomically with another key to activate a keyboard shortcut.
        /// </summary>
        /// <value>A <see cref="KeysCollection"/> containing the protected keys.</value>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public KeysCollection ProtectedKeys
        {
            get { return shortcuts; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether quick customization (started by holding Alt and clicking on a toolbar button) is enabled.
        /// </summary>
        [Category("Behavior")]
        [DefaultValue(true)]
        [Description("Whether quick customization (started by holding Alt and clicking on a toolbar button) is enabled.")]
        public bool QuickCustomizeEnabled
        {
            get { return quickCustomizeEnabled; }
            set { quickCustomizeEnabled = value; }
        }

        /// <summary>
        /// Gets or sets the <see cref="IBarRenderer"/> used to render the bar controls.
        /// </summary>
        [Category("Appearance")]
        [DefaultValue(null)]
        [Description("The control-specific IBarRenderer used to render the bar controls.")]
        public IBarRenderer Renderer
        {
            get { return renderer; }
            set
            {
                // Assigning the same instance does nothing, which avoids subscribing twice and
                // running an extra layout.
                if (object.ReferenceEquals(renderer, value))
                    return;
                // The old renderer is unsubscribed before it is replaced, so it no longer triggers
                // measurement updates on this manager.
                if (renderer != null)
                    renderer.PropertyChanged -= this.OnRendererPropertyChanged;

                renderer = value;

                if (renderer != null)
                    UpdateDesignModeRendererRegistration(false);

                // The new renderer is subscribed only after its state has been updated, so changes
                // made during that update do not raise the measurement handler.
                if (renderer != null)
                    renderer.PropertyChanged += this.OnRendererPropertyChanged;

                // A relayout always follows a renderer change, including a change to null, which
                // falls back to the resolved global renderer.
                Process(new BarProcessEventArgs(BarProcessFlag.Layout, null));
            }
        }

        /// <summary>
        /// Gets the resolved <see cref="IBarRenderer"/> used to render the bar controls.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IBarRenderer RendererResolved
        {
            get
            {
                // An explicitly assigned renderer always wins; the shared renderer is used only
                // when none is set.
                if (renderer != null)
                    return renderer;
                
                // The lock keeps the one-time state update and the shared lookup from running
                // twice when called from several threads.
                lock (this)
                {
                    if (!isDesignModeRendererRegistered)
                    {
                        UpdateDesignModeRendererRegistration(true);
                    }
                    return (IBarRenderer)UIRendererManager.GetRendererData(typeof(IBarRenderer)).Renderer;
                }
            }
        }

        /// <summary>
        /// Gets or sets the name of the mode that the application is currently in.
        /// </summary>
        [Category("Behavior")]
        [DefaultValue(null)]
        [Description("The name of the mode that the application is currently in.")]
        public string SelectedMode
        {
            get { return selectedMode; }
            set
            {
                //No empty string allowed
                if (value == string.Empty)
                    value = null;

                //Only update if different
                if (selectedMode == value)
                    return;

                //Allow blank mode, if present
                if (value != null)
                {
                    // A non-null mode must already be in Modes; otherwise an exception is thrown
                    // before any state changes.
                    if (!modes.Contains(value))
                        throw new ApplicationException(string.Format(SR.Bars.Exception.BarModeCollectionInvalidMode, value));
                }

                // The new mode is stored before the toolbars are toggled because the loops below
                // test membership against it.
                selectedMode = value;

                //
                // Temporarily turn off layout and painting
                //
                if (leftBarDockArea != null)
                {
                    leftBarDockArea.SuspendLayout();
                    leftBarDockArea.SuspendPainting();
                }
                if (topBarDockArea != null)
                {
                    topBarDockArea.SuspendLayout();
                    topBarDockArea.SuspendPainting();
                }
                if (rightBarDockArea != null)
                {
                    rightBarDockArea.SuspendLayout();
                    rightBarDockArea.SuspendPainting();
                }
                if (bottomBarDockArea != null)
                {
                    bottomBarDockArea.SuspendLayout();
                    bottomBarDockArea.SuspendPainting();
                }

                // The resume calls sit in finally so a failing hide or restore cannot leave the
                // containers with layout and painting suspended.
                try
                {
                    //
                    // Toggle docking management to hide toolbars that are not for the current mode
                    //
                    DockableToolBar[] dockableToolBars = this.dockableToolBars.ToArray();
                    // Toolbars are handled in dock-position order so that restores rebuild rows
                    // and columns in their original sequence.
                    Array.Sort(dockableToolBars, new DockableToolBar.DockableToolBarDockPositionComparer());
                    foreach (DockableToolBar dockableToolBar in dockableToolBars)
                    {
                        // A toolbar with no modes, or with AutoShowForMode off, is never shown or
                        // hidden by a mode change.
                        if ((dockableToolBar.AutoShowForMode) && (dockableToolBar.Modes.Count > 0))
                        {
                            // Only toolbars that are active but not listed for the new mode are
                            // hidden here. All hides run before any restore, so restored toolbars
                            // are placed after the freed space is known.
                            if ((dockableToolBar.Active != dockableToolBar.Modes.Contains(selectedMode)) && (dockableToolBar.Active))
                            {
                                ToolBarHide(dockableToolBar, false, false);
                            }
                        }
                    }

                    //
                    // Toggle docking management to restore toolbars that are for the current mode
                    //
                    foreach (DockableToolBar dockableToolBar in dockableToolBars)
                    {
                        if ((dockableToolBar.AutoShowForMode) && (dockableToolBar.Modes.Count > 0))
                        {
                            if (dockableToolBar.Active != dockableToolBar.Modes.Contains(selectedMode))
                            {
                                // Only inactive toolbars that belong to the new mode are restored;
                                // already active ones are left in place.
                                if (!dockableToolBar.Active)
                                {
                                    // Cached measurements are used so that restoring many toolbars
                                    // during a mode switch does not re-measure every command link.
                                    dockableToolBar.NotifyCommandLinksUseCachedMeasurement();
                                    ToolBarRestore(dockableToolBar);
                                }
                            }
                        }
                    }
                }
                finally
                {
                    //
                    // Restore layout and update painting
                    //
                    if (leftBarDockArea != null)
                    {
                        leftBarDockArea.ResumeLayout();
                        leftBarDockArea.ResumePainting();
                    }
                    if (topBarDockArea != null)
                    {
                        topBarDockArea.ResumeLayout();
                        topBarDockArea.ResumePainting();
                    }
                    if (rightBarDockArea != null)
                    {
                        rightBarDockArea.ResumeLayout();
                        rightBarDockArea.ResumePainting();
                    }
                    if (bottomBarDockArea != null)
                    {
                        bottomBarDockArea.ResumeLayout();
                        bottomBarDockArea.ResumePainting();
                    }
                }
                // The event is raised after layout and painting resume, so handlers see the final
                // toolbar arrangement. It is not raised when the value did not change.
                OnSelectedModeChanged(EventArgs.Empty);
            }
        }

        /// <summary>
        /// Gets or sets an arbitrary object value that can be used to store custom information about this <see cref="BarManager"/>.
        /// </summary>
        [Category("Data")]
        [DefaultValue(null)]
        [Description("The object that contains user-defined data about the object.")]
        [TypeConverter(typeof(StringConverter))]
        public object Tag
        {
            get { return tag; }
            set { tag = value; }
        }

        #endregion

        private sealed class HostContainerClosure
        {
            public BarManager Manager;
            public Control Parent;

            internal void OnConfirmationResult(DialogResult result)
            {
                // The host container is changed only when the user answers Yes; any other result
                // leaves it as it was.
                if (result == DialogResult.Yes)
                    this.SetHostContainer();
            }

            internal void SetHostContainer()
            {
                this.Manager.SetHostContainerControl(this.Parent, true);
            }
        }
    }
}
