using System;
using System.Collections;
using System.Collections.Specialized;
using System.Windows.Forms;
using System.ComponentModel;
using System.Xml;
using System.IO;
using QuaneniaSoftware.Products.Bars;
using QuaneniaSoftware.UI.WinForms;
using QuaneniaSoftware.UI.WinForms.Controls;
using QuaneniaSoftware.UI.WinForms.Controls.Commands;
using QuaneniaSoftware.UI.WinForms.Services;
using QuaneniaSoftware.UI.WinForms.Services.Implementation;

namespace QuaneniaSoftware.UI.WinForms.Controls.Bars {
  public partial class BarManager: System.ComponentModel.Component, ICommandTarget, System.ComponentModel.ISupportInitialize, IWeakEventListener {

    /// <summary>Synchronizes the specified command links to commands through an existing BarManager.</summary>
    /// <param name="commandLinks">A collection of BarCommandLink objects to synchronize.</param>
    /// <param name="barManager">The BarManager through which commands are synchronized.</param>
    /// <param name="result">The BarCommandSyncResult to save results to.</param>
    internal static void SyncCommands(BarCommandLinkCollection commandLinks, BarManager barManager, BarCommandSyncResult result) {
      // Sync each command link
      foreach (BarCommandLink commandLink in commandLinks) {
        // A link whose command object is already in this manager's collection is counted and left
        // as is; only links pointing at foreign command instances are matched by name.
        if (barManager.Commands.Contains(commandLink.CommandCore)) {
          result.AlreadySyncedCount++;
        } else {
          // Try to get a matching command
          BarCommand command = barManager.Commands[commandLink.CommandCore.FullName];
          // A name match alone is not enough: when the command reports a root type, both root
          // types must be equal, otherwise the concrete types must be equal, so a differently
          // typed command with the same full name stays unsynced.
          bool matches = false;
          if (command != null) {
            if (command.GetRootType() != null)
              matches = (command.GetRootType() == commandLink.CommandCore.GetRootType());
            else
              matches = (command.GetType() == commandLink.CommandCore.GetType());
          }
          if (matches) {
            // Set the link to the existing command
            commandLink.CommandInternal = command;
            result.SyncedCount++;
          } else {
            result.UnsyncedCount++;
          }
        }
        // Both the command and the link are processed for every link, including already-synced and
        // unsynced ones, so they can update from the same result object; the command is processed
        // before the link.
        commandLink.CommandCore.Process(new BarProcessEventArgs(BarProcessFlag.SyncCommands, barManager, result));
        commandLink.Process(new BarProcessEventArgs(BarProcessFlag.SyncCommands, barManager, result));
      }
    }
    
    /// <summary>Gets a service for displaying prompts to the user.</summary>
    internal IDesignerSafeUserPromptService UserPromptService {
      get {
        // Attempt to get the service from the site
        IDesignerSafeUserPromptService userPromptService = (IDesignerSafeUserPromptService)GetService(typeof(IDesignerSafeUserPromptService));
        // Lookup order is the designer-safe prompt service, then a sited IUserPromptService, then
        // the shared default, so the getter never returns null.
        if (userPromptService == null) {
          // The cast to the designer-safe interface relies on the IUserPromptService
          // implementation also implementing it; an implementation that does not would make this
          // assignment fail.
          userPromptService = (IUserPromptService)GetService(typeof(IUserPromptService));
          if (userPromptService == null) {
            userPromptService = QuaneniaSoftware.UI.WinForms.Services.Implementation.UserPromptService.Default;
          }
        }

        return userPromptService;
      }
    }

    /// <summary>Gets a reference to the active MDI child form.</summary>
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public System.Windows.Forms.Form ActiveMdiChildForm {
      get {
        if (hostForm != null)
          return hostForm.ActiveMdiChild;
        return null;
      }
    }

    /// <summary>Gets or sets a value indicating whether all the checkable buttons in a check group auto-update when one of the buttons is clicked.</summary>
    [Category("Behavior")]
    [Description("Whether all the checkable buttons in a check group auto-update when one of the buttons is clicked.")]
    [DefaultValue(true)]
    public bool AutoUpdateCheckGroups {
      get {
        return autoUpdateCheckGroups;
      }
      set {
        if (autoUpdateCheckGroups != value) {
          autoUpdateCheckGroups = value;
        }
      }
    }
    
    /// <summary>Gets or sets a value indicating whether to toggle single checkable buttons when they are clicked.</summary>
    [Category("Behavior")]
    [DefaultValue(true)]
    [Description("Whether to toggle single checkable buttons when they are clicked.")]
    public bool AutoUpdateChecks {
      get {
        return autoUpdateChecks;
      }
      set {
        if (autoUpdateChecks != value) {
          autoUpdateChecks = value;
        }
      }
    }
    
    /// <summary>Gets or sets whether to automatically display the built-in run-time Customize dialog when dialog-customize mode is entered.</summary>
    [Category("Behavior")]
    [DefaultValue(true)]
    [Description("Whether to automatically display the built-in run-time Customize dialog when dialog-customize mode is entered.")]
    public bool BuiltInCustomizeDialogEnabled {
      get {
        return builtInCustomizeDialogEnabled;
      }
      set {
        if (builtInCustomizeDialogEnabled != value) {
          builtInCustomizeDialogEnabled = value;
        }
      }
    }

    /// <summary>Gets a string dictionary that can be used to provide UI localizations for category names.</summary>
    [Category("Appearance")]
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Description("A string dictionary that can be used to provide UI localizations for category names.")]
    public StringDictionary CategoryLocalization {
      get {
        return categoryLocalization;
      }
    }
    
    /// <summary>Gets or sets whether the manager tracks clipboard changes and fires the ClipboardChanged event.</summary>
    [Category("Behavior")]
    [DefaultValue(false)]
    [Description("Whether the manager tracks clipboard changes and fires the ClipboardChanged event.")]
    public bool ClipboardChangedNotificationEnabled {
      get {
        return clipboardChangedNotificationEnabled;
      }
      set {
        if (clipboardChangedNotificationEnabled != value) {
          clipboardChangedNotificationEnabled = value;
          // The notifier is created only outside design mode, so turning this on in the designer
          // sets the flag without any listener; turning it off unhooks and disposes the notifier
          // only if one exists.
          if (clipboardChangedNotificationEnabled) {
            if (!(DesignMode)) {
              clipboardNotification = new ClipboardNotification();
              clipboardNotification.ClipboardChanged += new EventHandler(this.OnClipboardChanged);
            }
          } else {
            if (clipboardNotification != null) {
              clipboardNotification.ClipboardChanged -= new EventHandler(this.OnClipboardChanged);
              clipboardNotification.Dispose();
              clipboardNotification = null;
            }
          }
        }
      }
    }
    
    /// <summary>Gets a collection of commands capable of being mapped to bar elements.</summary>
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    public BarCommandCollection Commands {
      get {
        return commands;
      }
    }

    /// <summary>Gets or sets the delay, in milliseconds, between when rounds of the CommandUpdate event fires.</summary>
    [Category("Behavior")]
    [DefaultValue(0)]
    [Description("The delay, in milliseconds, between when rounds of the CommandUpdate event fires.")]
    public int CommandUpdateEventDelay {
      get {
        return commandUpdateEventDelay;
      }
      set {
        if (commandUpdateEventDelay != value) {
          commandUpdateEventDelay = value;
          // Applied immediately whenever the delay changes.
          UpdateCommandUpdateTimerFromEventDelay();
        }
      }
    }

    /// <summary>Gets or sets whether customization (via a Customize dialog) is enabled.</summary>
    [Category("Behavior")]
    [DefaultValue(true)]
    [Description("Whether customization (via a Customize dialog) is enabled.")]
    public bool CustomizeEnabled {
      get {
        return customizeEnabled;
      }
      set {
        customizeEnabled = value;
      }
    }

    /// <summary>Gets or sets the customization mode.</summary>
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public BarCustomizeMode CustomizeMode {
      set {
        if (customizeMode != value) {
          // Runs while the old mode is still current, before the new value is stored.
          PrepareForCustomizeModeChange();

          customizeMode = value;
          // The selected link cleared here is what CustomizeSelectedCommandLink returns, so no
          // selection survives a mode change.
          customizeSelectedCommandLink = null;
          customizeDropTarget = null;
          // Close popups
          BarPopupManager.Instance.CloseAllPopups(BarPopupCloseReason.CloseCalled, true);
          // Popups are closed and selection dropped before layout, so layout runs without open
          // popups or a selected element.
          this.Process(new BarProcessEventArgs(BarProcessFlag.Deselect, null));
          // Process layout for controls
          this.Process(new BarProcessEventArgs(BarProcessFlag.Layout, null));

          if (!(DesignMode)) {
            if (customizeMode == BarCustomizeMode.DialogCustomize) {
              // With the built-in dialog disabled, entering dialog-customize mode shows nothing;
              // the form is still disposed when leaving the mode if one exists.
              if (builtInCustomizeDialogEnabled) {
                // Auto-run the customize dialog if necessary
                if (customizeForm == null)
                  customizeForm = new BarCustomizeForm(this);
                // An owner makes the dialog stay above the main form; without one it is made
                // TopMost so it cannot be lost behind the application.
                customizeForm.Owner = hostForm;
                if (customizeForm.Owner == null)
                  customizeForm.TopMost = true;
                // The form is reused when still alive, so entering the mode again does not create
                // a second dialog.
                customizeForm.Show();
              }
            } else if (customizeForm != null) {
              customizeForm.Dispose();
              customizeForm = null;
            }
            // The changed event fires only at run time, after the dialog has been shown or
            // disposed.
            OnCustomizeModeChanged(EventArgs.Empty);
            // Command update timing is reapplied when customization ends.
            if (customizeMode == BarCustomizeMode.None)
              UpdateCommandUpdateTimerFromEventDelay();
          } else {
            // In design mode the designer's own customize form manager replaces the run-time
            // dialog; when none is available, only the mode and layout change.
            IBarDesignModeCustomizeFormManager designModeCustomizeFormManager = this.DesignModeCustomizeFormManager;
            if (designModeCustomizeFormManager != null) {
              if (customizeMode == BarCustomizeMode.DialogCustomize)
                designModeCustomizeFormManager.Show(hostForm);
              else
                designModeCustomizeFormManager.Close();
            }

            IBarDesignModeCustomizeFormManager formManager = this.DesignModeCustomizeFormManager;
            // Quick-add visibility changes the toolbars, so layout is run a second time after it
            // is set.
            if ((formManager != null) && (formManager.IsBarManagerInteractiveModeSupported)) {
              // Show quick toolboxes only while in dialog-customize mode
              foreach (DockableToolBar toolBar in dockableToolBars)
                toolBar.QuickAddVisible = (customizeMode == BarCustomizeMode.DialogCustomize);
              // Process layout for controls
              this.Process(new BarProcessEventArgs(BarProcessFlag.Layout, null));
            }
          }
        }
      }
      get {
        return customizeMode;
      }
    }
    
    /// <summary>Gets the currently selected <see cref="BarCommandLink" /> (if any).</summary>
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public BarCommandLink CustomizeSelectedCommandLink {
      get {
        return customizeSelectedCommandLink;
      }
    }

    /// <summary>Gets or sets the default menu wrap width, in pixels.</summary>
    [Category("Appearance")]
    [DefaultValue(200)]
    [Description("The default menu wrap width, in pixels.")]
    public int DefaultToolBarStyledMenuWrapWidth {
      // Values below 50 are raised to 50, so setting 0 or a negative width yields 50; larger
      // values are kept as given.
      set { this.defaultToolBarStyledMenuWrapWidth = System.Math.Max(50, value); }
      get { return this.defaultToolBarStyledMenuWrapWidth; }
    }

    /// <summary>Gets or sets the differential bar layout data as an XML document.</summary>
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public System.Xml.XmlDocument DifferentialBarLayoutData {
      get {
        System.Xml.XmlDocument xml = new System.Xml.XmlDocument();
        using (MemoryStream memoryStream = new MemoryStream()) {
          BarLayoutXmlSerializer layoutXmlSerializer = new BarLayoutXmlSerializer();
          // The writer is never closed, so the stream is left open for the Load below; the
          // position must be reset to 0 or Load would start reading at the end of what was
          // written.
          XmlTextWriter xmlWriter = new XmlTextWriter(memoryStream, null);
          // The false argument asks the serializer for the differential form, matching this
          // property's name.
          layoutXmlSerializer.Serialize(this, xmlWriter, false);
          memoryStream.Position = 0;
          xml.Load(memoryStream);
          return xml;
        }
      }
      set {
        using (MemoryStream memoryStream = new MemoryStream()) {
          // The document is first written into memory so the serializer can read it as a stream;
          // the position reset makes it read from the start.
          value.Save(new XmlTextWriter(memoryStream, null));
          memoryStream.Position = 0;
          BarLayoutXmlSerializer layoutXmlSerializer = new BarLayoutXmlSerializer();
          layoutXmlSerializer.Deserialize(this, memoryStream);
        }
      }
    }

    /// <summary>Gets a collection of dockable toolbars.</summary>
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    public BarManagerDockableToolBarCollection DockableToolBars {
      get {
        return dockableToolBars;
      }
    }
    
    /// <summary>Gets or sets the global setting for whether dockable toolbars can be closed.</summary>
    [Category("Behavior")]
    [DefaultValue(true)]
    [Description("The global setting for whether dockable toolbars can be closed.")]
    public bool DockableToolBarsCanClose {
      get {
        return dockableToolBarsCanClose;
      }
      set {
        if (dockableToolBarsCanClose != value) {
          dockableToolBarsCanClose = value;
          this.Process(new BarProcessEventArgs(BarProcessFlag.Layout, null));
        }
      }
    }
    
    /// <summary>Gets or sets the global setting for whether dockable toolbars may be docked to the bottom of the host container control.</summary>
    [Category("Behavior")]
    [DefaultValue(true)]
    [Description("The global setting for whether dockable toolbars may be docked to the bottom of the host container control.")]
    public bool DockableToolBarsCanDockHostBottom {
      get {
        return dockableToolBarsCanDockHostBottom;
      }
      set {
        dockableToolBarsCanDockHostBottom = value;
      }
    }
    
    /// <summary>Gets or sets the global setting for whether dockable toolbars may be docked to the left of the host container control.</summary>
    [Category("Behavior")]
    [DefaultValue(true)]
    [Description("The global setting for whether dockable toolbars may be docked to the left of the host container control.")]
    public bool DockableToolBarsCanDockHostLeft {
      get {
        return dockableToolBarsCanDockHostLeft;
      }
      set {
        if (dockableToolBarsCanDockHostLeft != value) {
          dockableToolBarsCanDockHostLeft = value;
        }
      }
    }
    
    /// <summary>Gets or sets the global setting for whether dockable toolbars may be docked to the right of the host container control.</summary>
    [Category("Behavior")]
    [DefaultValue(true)]
    [Description("The global setting for whether dockable toolbars may be docked to the right of the host container control.")]
    public bool DockableToolBarsCanDockHostRight {
      get {
        return dockableToolBarsCanDockHostRight;
      }
      set {
        if (dockableToolBarsCanDockHostRight != value) {
          dockableToolBarsCanDockHostRight = value;
        }
      }
    }
    
    /// <summary>Gets or sets the global setting for whether dockable toolbars may be docked to the top of the host container control.</summary>
    [Category("Behavior")]
    [DefaultValue(true)]
    [Description("The global setting for whether dockable toolbars may be docked to the top of the host container control.")]
    public bool DockableToolBarsCanDockHostTop {
      get {
        return dockableToolBarsCanDockHostTop;
      }
      set {
        if (dockableToolBarsCanDockHostTop != value) {
          dockableToolBarsCanDockHostTop = value;
        }
      }
    }
    
    /// <summary>Gets or sets the global setting for whether dockable toolbars may be dragged to another location.</summary>
    [Category("Behavior")]
    [DefaultValue(true)]
    [Description("The global setting for whether dockable toolbars may be dragged to another location.")]
    public bool DockableToolBarsCanDrag {
      get {
        return dockableToolBarsCanDrag;
      }
      set {
        if (dockableToolBarsCanDrag != value) {
          dockableToolBarsCanDrag = value;
        }
      }
    }
    
    /// <summary>Gets or sets the global setting for whether dockable toolbars may be contained in a floating window.</summary>
    [Category("Behavior")]
    [DefaultValue(true)]
    [Description("The global setting for whether dockable toolbars may be contained in a floating window.")]
    public bool DockableToolBarsCanFloat {
      get {
        return dockableToolBarsCanFloat;
      }
      set {
        dockableToolBarsCanFloat = value;
      }
    }

    /// <summary>Gets or sets the global setting for whether dockable toolbars have options buttons.</summary>
    [Category("Appearance")]
    [DefaultValue(true)]
    [Description("The global setting for whether dockable toolbars have options buttons.")]
    public bool DockableToolBarsHaveOptionsButtons {
      get {
        return dockableToolBarsHaveOptionsButtons;
      }
      set {
        if (dockableToolBarsHaveOptionsButtons != value) {
          dockableToolBarsHaveOptionsButtons = value;
          this.Process(new BarProcessEventArgs(BarProcessFlag.Layout, null));
        }
      }
    }
    
    /// <summary>Gets or sets whether dockable toolbars hide when the application loses focus.</summary>
    [Category("Appearance")]
    [DefaultValue(true)]
    [Description("Whether dockable toolbars hide when the application loses focus.")]
    public bool DockableToolBarsHideOnApplicationFocusLoss {
      get {
        return dockableToolBarsHideOnApplicationFocusLoss;
      }
      set {
        if (dockableToolBarsHideOnApplicationFocusLoss != value) {
          dockableToolBarsHideOnApplicationFocusLoss = value;
        }
      }
    }
    
    /// <summary>Gets or sets the command target to delegate unhandled commands to.</summary>
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public ICommandTarget ForwardCommandsTo {
      get {
        return lastCommandTarget;
      }
      set {
        lastCommandTarget = value;
      }
    }

    /// <summary>Returns a string array representing all the categories known by the Bar Manager.</summary>
    /// <returns>A string array representing all the categories known by the Bar Manager.</returns>
    public string[] GetAllCategories() {
      // Returns the categories in the order they are held, without sorting.
      return (string[])commandCategories.ToArray(typeof(string));
    }

    /// <summary>Returns a string array representing all the customizable categories known by the Bar Manager.</summary>
    /// <returns>A string array representing all the customizable categories known by the Bar Manager.</returns>
    public string[] GetCustomizableCategories() {
      return (string[])customizeCreateCategories.ToArray(typeof(string));
    }
    
    /// <summary>Returns a string array representing all the known check group names.</summary>
    /// <returns>A string array representing all the known check group names.</returns>
    public string[] GetCheckGroupNames() {
      System.Collections.ArrayList checkGroupNames = null;
      // Get a list of all check group names
      checkGroupNames = new System.Collections.ArrayList();
      // Every checkable command with a non-null group name adds its name once, so a group shared
      // by several commands appears once; the result is sorted.
      foreach (BarCommand barCommand in commands) {
        IBarCheckableCommand checkableCommand = barCommand as IBarCheckableCommand;
        if ((checkableCommand != null) && (checkableCommand.Checkable)) {
          // Add the name to the array
          if ((checkableCommand.CheckGroupName != null) && (!checkGroupNames.Contains(checkableCommand.CheckGroupName)))
            checkGroupNames.Add(checkableCommand.CheckGroupName);
        }
      }
      // Sort the name list
      checkGroupNames.Sort();
      return (string[])checkGroupNames.ToArray(typeof(string));
    }
    
    /// <summary>Gets the checked command within a check group.</summary>
    /// <param name="checkGroupName">Identifies the check group to compare.</param>
    /// <returns>The checked command within a check group (if any).</returns>
    public IBarCheckableCommand GetCheckGroupValue(string checkGroupName) {
      // Walk all the commands looking for a matching check group
      foreach (BarCommand barCommand in commands) {
        IBarCheckableCommand checkableCommand = barCommand as IBarCheckableCommand;
        if ((checkableCommand != null) && (checkableCommand.Checkable)) {
          // Return the command if the name matches and it is checked
          if ((checkableCommand.CheckGroupName == checkGroupName) && (checkableCommand.Checked))
            return checkableCommand;
        }
      }
      return null;
    }
    
    /// <summary>Gets a reference to the root menu parent bar control from the specified control.</summary>
    /// <param name="barControl">The bar control or child control whose parent to find.</param>
    /// <returns>The root menu bar control, or <see langword="null" /> if one is not found.</returns>
    public static IBarControl GetTopLevelBarControl(IBarControl barControl) {
      // Walks up through owning command links until a control has no owner link or that link has
      // no bar control; a null argument returns null.
      while ((barControl != null) && (barControl.OwnerCommandLink != null)) {
        IBarControl parentBarControl = barControl.OwnerCommandLink.BarControl;
        if (parentBarControl == null)
          break;
        barControl = parentBarControl;
      }
      return barControl;
    }
    
    /// <summary>Gets or sets the Control that should be used as the topmost parent for docking.</summary>
    [Category("Behavior")]
    [DefaultValue(null)]
    [Description("The Control that should be used as the topmost parent for docking.")]
    public System.Windows.Forms.Control HostContainerControl {
      get {
        return hostContainerControl;
      }
      set {
        if (hostContainerControl != value) {
          // In quiet mode the field is simply replaced, with no prompt and no setup; otherwise the
          // first host goes through the full setup path.
          if (isLoading) {
            hostContainerControl = value;
          } else if (hostContainerControl == null) {
            SetHostContainerControlCore(value);
          } else {
            // Reached when changing or clearing the host control outside quiet mode; the prompt is
            // asynchronous, so the property is unchanged when the setter returns.
            UserPromptService.ShowMessageBoxAsync(
              "The host container control has already been set and can't be changed unless QuietMode is set to true.  You must explicitly unhook and re-add hosted bars to force a new parent host container control to be used for docking.\n\nDo you want to attempt to set QuietMode to true and change the host container control?",
              "Set Host Container Control",
              MessageBoxButtons.YesNo,
              MessageBoxIcon.Exclamation,
              MessageBoxDefaultButton.Button2,
              result => {
                if (result == DialogResult.Yes) {
                  // Quiet mode is switched on before the retry, so the recursive set takes the
                  // plain assignment branch instead of prompting again.
                  this.QuietMode = true;
                  this.HostContainerControl = value;
                }
              });
          }
        }
      }
    }

    /// <summary>Gets or sets the ImageList control used by the control.</summary>
    [Category("Appearance")]
    [DefaultValue(null)]
    [Description("The ImageList control used by the control.")]
    public System.Windows.Forms.ImageList ImageList {
      get {
        return imageList;
      }
      set {
        if (imageList != value) {
          imageList = value;
          Process(new BarProcessEventArgs(BarProcessFlag.Layout, null));
        }
      }
    }
    
    /// <summary>Gets whether the specified key is a chord start key for the specified mode.</summary>
    /// <param name="mode">A string identifying a keyboard mode.</param>
    /// <param name="key">The key to identify as a chord start.</param>
    /// <returns><see langword="true" /> if the specified key is a chord start key for the specified mode; otherwise <see langword="false" />.</returns>
    public bool IsKeyAChordStart(string mode, System.Windows.Forms.Keys key) {
      // A null mode means the "Normal" mode; the table for a mode is keyed by chord key, and a key
      // counts as a chord start when it has an entry there.
      Hashtable keyTable = keyboardShortcutMap[mode == null ? "Normal" : mode] as Hashtable;
      if (keyTable != null)
        return (keyTable[key] != null);
      return false;
    }
    
    /// <summary>Gets whether the specified key is standalone for the specified mode.</summary>
    /// <param name="mode">A string identifying a keyboard mode.</param>
    /// <param name="key">The key to identify as a chord start.</param>
    /// <returns><see langword="true" /> if the specified key is standalone for the specified mode; otherwise <see langword="false" />.</returns>
    public bool IsKeyStandalone(string mode, System.Windows.Forms.Keys key) {
      Hashtable keyTable = keyboardShortcutMap[mode == null ? "Normal" : mode] as Hashtable;
      if (keyTable != null) {
        // Standalone shortcuts are stored under the Keys.None chord entry, keyed by their second
        // key.
        Hashtable commandTable = (Hashtable)keyTable[System.Windows.Forms.Keys.None];
        if (commandTable != null)
          return (commandTable[key] != null);
      }
      return false;
    }

    /// <summary>Gets whether the bar is right-to-left.</summary>
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public bool IsRightToLeft {
      get {
        return ((hostContainerControl != null) && (hostContainerControl.RightToLeft == System.Windows.Forms.RightToLeft.Yes));
      }
    }
    
    /// <summary>Gets whether the <see cref="BarKeyboardShortcut" /> will be intercepted.</summary>
    /// <param name="shortcut">The <see cref="BarKeyboardShortcut" /> to check.</param>
    /// <returns><see langword="true" /> if the shortcut will be intercepted; otherwise, <see langword="false" />.</returns>
    public bool IsShortcutProtected(BarKeyboardShortcut shortcut) {
      // See if a disabled shortcut is registered within the shortcut's own mode
      if (shortcut.Mode != null) {
        Hashtable keyTable = (Hashtable)keyboardShortcutMap[shortcut.Mode];
        if (keyTable != null) {
          Hashtable commandTable = (Hashtable)keyTable[shortcut.ChordKey];
          if (commandTable != null) {
            BarCommand command = (BarCommand)commandTable[shortcut.Key];
            if (command != null) {
              if (command.KeyboardShortcuts != null) {
                int shortcutIndex = command.KeyboardShortcuts.IndexOf(shortcut);
                if (shortcutIndex != -1) {
                  if (!(command.KeyboardShortcuts[shortcutIndex].Enabled))
                    return true;
                }
              }
            }
          }
        }
      }
      
      // See if a disabled shortcut is registered within the Normal mode
      Hashtable normalKeyTable = (Hashtable)keyboardShortcutMap["Normal"];
      if (normalKeyTable != null) {
        Hashtable normalCommandTable = (Hashtable)normalKeyTable[shortcut.ChordKey];
        if (normalCommandTable != null) {
          BarCommand normalCommand = (BarCommand)normalCommandTable[shortcut.Key];
          if (normalCommand != null) {
            if (normalCommand.KeyboardShortcuts != null) {
              // Normal-mode registrations are stored with a null mode, so the lookup shortcut is
              // rebuilt without a mode before searching.
              BarKeyboardShortcut normalShortcut = new BarKeyboardShortcut(null, shortcut.ChordKey, shortcut.Key);
              int shortcutIndex = normalCommand.KeyboardShortcuts.IndexOf(normalShortcut);
              if (shortcutIndex != -1) {
                if (!(normalCommand.KeyboardShortcuts[shortcutIndex].Enabled))
                  return true;
              }
            }
          }
        }
      }

      // Lastly, see whether the keys themselves are protected
      if (((int)shortcut.ChordKey != 0) && (shortcuts.Contains(shortcut.ChordKey)))
        return true;
      return (shortcuts.Contains(shortcut.Key));
    }

    /// <summary>Gets or sets whether keyboard shortcuts are enabled.</summary>
    [Category("Behavior")]
    [DefaultValue(true)]
    [Description("Whether keyboard shortcuts are enabled.")]
    public bool KeyboardShortcutsEnabled {
      get {
        return keyboardShortcutsEnabled;
      }
      set {
        if (keyboardShortcutsEnabled != value) {
          keyboardShortcutsEnabled = value;
        }
      }
    }
    
    /// <summary>Gets or sets whether keyboard shortcuts should be visible in tooltips.</summary>
    [Category("Appearance")]
    [DefaultValue(true)]
    [Description("Whether keyboard shortcuts should be visible in tooltips.")]
    public bool KeyboardShortcutsVisibleInToolTips {
      get {
        return keyboardShortcutsVisibleInToolTips;
      }
      set {
        if (keyboardShortcutsVisibleInToolTips != value) {
          keyboardShortcutsVisibleInToolTips = value;
        }
      }
    }

    /// <summary>Loads the bar layout from an XML file.</summary>
    /// <param name="path">A string that specifies the file to load.</param>
    public void LoadBarLayoutFromFile(string path) {
      // Checks the path first to throw a FileNotFoundException with this manager's own message.
      if (!(File.Exists(path)))
        throw new FileNotFoundException(ExceptionStrings.CannotLoadBarLayoutXmlFileNotFound, path);
      // Load from file
      using (FileStream fileStream = File.OpenRead(path)) {
        BarLayoutXmlSerializer layoutXmlSerializer = new BarLayoutXmlSerializer();
        layoutXmlSerializer.Deserialize(this, fileStream);
      }
    }

    /// <summary>Gets the menu bar(s).</summary>
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public MenuBar MenuBar {
      get {
        return mainMenuBar;
      }
    }

    /// <summary>Gets or sets whether maximized MDI child windows display a close button on the menubar.</summary>
    [Category("Appearance")]
    [DefaultValue(true)]
    [Description("Whether maximized MDI child windows (in standard MDI mode) display a close button on the menubar.")]
    public bool MdiChildCloseButtonVisible {
      get {
        return mdiChildCloseButtonVisible;
      }
      set {
        if (mdiChildCloseButtonVisible != value) {
          mdiChildCloseButtonVisible = value;
          this.Process(new BarProcessEventArgs(BarProcessFlag.Layout, null));
        }
      }
    }
    
    /// <summary>Gets or sets whether maximized MDI child windows display a minimize button on the menubar.</summary>
    [Category("Appearance")]
    [DefaultValue(true)]
    [Description("Whether maximized MDI child windows (in standard MDI mode) display a minimize button on the menubar.")]
    public bool MdiChildMinimizeButtonVisible {
      get {
        return mdiChildMinimizeButtonVisible;
      }
      set {
        if (mdiChildMinimizeButtonVisible != value) {
          mdiChildMinimizeButtonVisible = value;
          this.Process(new BarProcessEventArgs(BarProcessFlag.Layout, null));
        }
      }
    }
  }
}
