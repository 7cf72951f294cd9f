/*
 * Connects the bar manager to its host container and form, keeps the four bar dock areas in
 * docking order, and maintains the keyboard shortcut table and keyboard navigation for bar
 * controls. SetHostContainerControl unhooks the previous form, finds or creates the dock areas,
 * and orders them in the container's z-order. It then hooks the new form's events and its
 * MdiClient through SetMdiClient. Form moves and resizes close popups, and MDI activity re-lays
 * out the main menu bar. Shortcuts live in a nested table (mode, then chord key, then key, then
 * command) that BuildShortcuts rebuilds in full and the Notify methods patch while not loading.
 * ProcessMenuKeyDown routes keys to selection changes, mnemonic matching and ProcessShortcutJump.
 */
using QuaneniaSoftware.UI.WinForms;
using QuaneniaSoftware.Win32;
using System;
using System.Collections;
using System.Windows.Forms;

namespace QuaneniaSoftware.UI.WinForms.Controls.Bars;

public partial class BarManager {

  /// <summary>Occurs after a control is removed from the form.</summary>
  /// <param name="sender">The sender.</param>
  /// <param name="e">An <see cref="T:System.Windows.Forms.ControlEventArgs" /> containing data about the control event.</param>
  private void OnFormControlRemoved(object sender, ControlEventArgs e)
  {
    // When the form's MdiClient goes away, SetMdiClient(null) unhooks it and each of its children,
    // so resize events from them no longer reach LayoutBars.
    if (e.Control is MdiClient)
      SetMdiClient(null);
  }

  /// <summary>Called when the MdiClient's active child window is changed.</summary>
  /// <param name="sender">The sender.</param>
  /// <param name="e">An <see cref="T:System.EventArgs" /> containing data about the event.</param>
  private void OnFormMdiChildActivate(object sender, EventArgs e)
  {
    // Every MDI child activation re-lays out the main menu bar; LayoutBars returns at once when
    // there is no main menu bar.
    LayoutBars();
  }

  /// <summary>Called when the form is moved.</summary>
  /// <param name="sender">The sender.</param>
  /// <param name="e">An <see cref="T:System.EventArgs" /> containing data about the event.</param>
  private void OnFormMove(object sender, EventArgs e) => BarPopupManager.Instance.CloseAllPopups(BarPopupCloseReason.CloseCalled, true);

  /// <summary>Called when the form is resized.</summary>
  /// <param name="sender">The sender.</param>
  /// <param name="e">An <see cref="T:System.EventArgs" /> containing data about the event.</param>
  private void OnFormResize(object sender, EventArgs e)
  {
    // Open popups are closed on every resize before layout is suspended or resumed. Minimizing
    // suspends bar layout, and any other window state resumes it.
    BarPopupManager.Instance.CloseAllPopups(BarPopupCloseReason.CloseCalled, true);
    if (hostForm.WindowState != FormWindowState.Minimized)
      ResumeBarLayout();
    else
      SuspendBarLayout();
  }

  /// <summary>Occurs after a control is added to the MDI client.</summary>
  /// <param name="sender">The sender.</param>
  /// <param name="e">An <see cref="T:System.Windows.Forms.ControlEventArgs" /> containing data about the control event.</param>
  private void OnMdiClientControlAdded(object sender, ControlEventArgs e) => e.Control.Resize += OnMdiChildResize;

  /// <summary>Occurs after a control is removed from the MDI client.</summary>
  /// <param name="sender">The sender.</param>
  /// <param name="e">An <see cref="T:System.Windows.Forms.ControlEventArgs" /> containing data about the control event.</param>
  private void OnMdiClientControlRemoved(object sender, ControlEventArgs e) => e.Control.Resize -= OnMdiChildResize;

  /// <summary>Occurs when an MDI child window is resized.</summary>
  /// <param name="sender">The sender.</param>
  /// <param name="e">An <see cref="T:System.EventArgs" /> containing the event data.</param>
  private void OnMdiChildResize(object sender, EventArgs e) => LayoutBars();

  /// <summary>Runs the deferred processing on the host control's thread.</summary>
  /// <param name="sender">The sender.</param>
  /// <param name="e">An <see cref="T:System.EventArgs" /> containing data about the event.</param>
  private void OnHostControlEvent(object sender, EventArgs e)
  {
    // Layout must run on the thread that owns the host control, so calls from another thread are
    // queued with BeginInvoke. When hostContainerControl is null, the comparison is false and
    // LayoutBars runs directly.
    if (hostContainerControl?.InvokeRequired == true)
      hostContainerControl.BeginInvoke(new Action(LayoutBars));
    else
      LayoutBars();
  }

  /// <summary>Called when a given popup closes.</summary>
  /// <param name="sender">The sender.</param>
  /// <param name="e">An <see cref="T:System.EventArgs" /> containing data about the event.</param>
  private void OnShortcutPopupClosed(object sender, EventArgs e)
  {
    // The sender must be a PopupMenu, and its Tag must hold the command link that the shortcut
    // popup was opened for; either cast throws otherwise.
    PopupMenu popupMenu = (PopupMenu) sender;
    BarCommandLink tag = (BarCommandLink) popupMenu.Tag;
    // Manual enumeration with a finally that disposes a disposable enumerator behaves like
    // foreach, while allowing the early break below.
    IEnumerator enumerator = popupMenu.CommandLinks.GetEnumerator();
    try
    {
      while (enumerator.MoveNext())
      {
        BarCommandLink link = (BarCommandLink) enumerator.Current;
        BarTextBoxLink current = link as BarTextBoxLink;
        // Only the first text box link whose command is named "ShortcutKeysTextBox" is used, and
        // the loop stops after it whether or not anything changed.
        if (current != null && link.CommandCore.Name == "ShortcutKeysTextBox")
        {
          string controlValue = current.Command.ControlValue;
          // The link is written only when the typed value differs from the link's current text.
          // Example: the command text is "Save" and the box holds "Save As", so the link text
          // becomes "Save As". If the box holds "Save" or is empty, tag.Text is set to null
          // instead of storing a duplicate or empty value.
          if (tag.GetText() != controlValue)
          {
            if (!string.IsNullOrEmpty(controlValue) && tag.CommandCore.Text != controlValue)
              tag.Text = controlValue;
            else
              tag.Text = null;
          }
          break;
        }
      }
    }
    finally
    {
      if (enumerator is IDisposable disposable)
        disposable.Dispose();
    }
  }

  /// <summary>Returns the hidden MDI client window.</summary>
  /// <returns>The <see cref="T:System.Windows.Forms.MdiClient" />.</returns>
  private MdiClient GetMdiClient()
  {
    // Returns the first MdiClient among the form's direct child controls, or null when there is no
    // host form or no MdiClient.
    if (hostForm != null)
    {
      foreach (Control control in hostForm.Controls)
      {
        if (control is MdiClient mdiClient)
          return mdiClient;
      }
    }
    return null;
  }

  /// <summary>Reflows the bars on the form to account for possible client area changes.</summary>
  private void LayoutBars()
  {
    // The layout request goes through IBarControl.Process with the Layout flag and no argument.
    if (mainMenuBar == null)
      return;
    ((IBarControl) mainMenuBar).Process(new BarProcessEventArgs(BarProcessFlag.Layout, (object) null));
  }

  /// <summary>Called when the <see cref="P:System.Windows.Forms.Control.Parent" /> property changes.</summary>
  internal void SetHostContainerControl(Control value, bool calledByUser)
  {
    // The previous form is detached first by clearing the MDI client, unregistering it from the
    // popup manager and removing all five handlers. Reassigning the same container therefore never
    // subscribes a handler twice.
    if (hostForm != null)
    {
      SetMdiClient(null);
      BarPopupManager.Instance.RegisterBarManagerHostForm(this, (Form) null);
      hostForm.ControlAdded -= OnMdiClientControlControlAdded;
      hostForm.ControlRemoved -= OnFormControlRemoved;
      hostForm.MdiChildActivate -= OnFormMdiChildActivate;
      hostForm.Move -= OnFormMove;
      hostForm.Resize -= OnFormResize;
    }
    hostContainerControl = value;
    // FindForm returns null when the container is not on a form. In that case no form events are
    // hooked below, although dock areas are still set up.
    hostForm = hostContainerControl?.FindForm();
    if (hostContainerControl != null)
    {
      // Existing BarDockArea children are matched by their Dock side, and a later match overwrites
      // an earlier one. Dock areas docked None or Fill are ignored, and a side with no match keeps
      // its previous field value.
      foreach (Control control in hostContainerControl.Controls)
      {
        if (control is BarDockArea barDockArea)
        {
          switch (control.Dock)
          {
            case DockStyle.Left:
              leftBarDockArea = barDockArea;
              break;
            case DockStyle.Top:
              topBarDockArea = barDockArea;
              break;
            case DockStyle.Right:
              rightBarDockArea = barDockArea;
              break;
            case DockStyle.Bottom:
              bottomBarDockArea = barDockArea;
              break;
          }
        }
      }
      // Each missing side is created through CreateDockArea, and an existing area that sits on
      // another parent is moved into this container.
      if (leftBarDockArea == null)
        leftBarDockArea = CreateDockArea(DockStyle.Left);
      else if (leftBarDockArea.Parent != hostContainerControl)
        leftBarDockArea.Parent = hostContainerControl;
      if (topBarDockArea == null)
        topBarDockArea = CreateDockArea(DockStyle.Top);
      else if (topBarDockArea.Parent != hostContainerControl)
        topBarDockArea.Parent = hostContainerControl;
      if (rightBarDockArea == null)
        rightBarDockArea = CreateDockArea(DockStyle.Right);
      else if (rightBarDockArea.Parent != hostContainerControl)
        rightBarDockArea.Parent = hostContainerControl;
      if (bottomBarDockArea == null)
        bottomBarDockArea = CreateDockArea(DockStyle.Bottom);
      else if (bottomBarDockArea.Parent != hostContainerControl)
        bottomBarDockArea.Parent = hostContainerControl;
      // WinForms docks children from the highest index down, so the control at the end of the
      // collection claims its edge first. startIndex is that last index.
      int startIndex = hostContainerControl.Controls.Count - 1;
      int takenSlots = 0;
      // The scan walks backwards past the four dock areas and past an MdiClient that is not the
      // only child. It stops at the first other control that is either an ActiveX host or docked,
      // and undocked controls are skipped.
      for (int index = startIndex; index >= 0; --index)
      {
        Control control = hostContainerControl.Controls[index];
        if ((!(control is BarDockArea) || control != leftBarDockArea && control != topBarDockArea && control != rightBarDockArea && control != bottomBarDockArea) &&
            (!(control is MdiClient) || hostContainerControl.Controls.Count <= 1))
        {
          // An ActiveX host is moved to the very end so it docks before the bars. takenSlots records that
          // one slot is taken, and the four dock areas shift down by one.
          if (control.GetType().Name.StartsWith("AxHost"))
          {
            hostContainerControl.Controls.SetChildIndex(control, startIndex);
            ++takenSlots;
            break;
          }
          // A docked control that is not an ActiveX host ends the search and leaves takenSlots at
          // 0.
          if (control.Dock != DockStyle.None)
            break;
        }
      }
      // Top, bottom, left and right take descending indices from the end. Top docks first across
      // the full width, bottom next, and left and right fill the height between them. Example:
      // with six children and takenSlots 0, the indices are 5, 4, 3 and 2; with an ActiveX host,
      // takenSlots is 1 and they become 4, 3, 2 and 1.
      hostContainerControl.Controls.SetChildIndex(topBarDockArea, startIndex - takenSlots);
      hostContainerControl.Controls.SetChildIndex(bottomBarDockArea, startIndex - takenSlots - 1);
      hostContainerControl.Controls.SetChildIndex(leftBarDockArea, startIndex - takenSlots - 2);
      hostContainerControl.Controls.SetChildIndex(rightBarDockArea, startIndex - takenSlots - 3);
    }
    else if (calledByUser)
      RemoveDockAreas();
    // Clearing the container removes the dock areas only when the user asked for it. The new form
    // is then bound: its MdiClient is tracked, it is registered with the popup manager, and the
    // five handlers are attached.
    if (hostForm != null)
    {
      SetMdiClient(GetMdiClient());
      BarPopupManager.Instance.RegisterBarManagerHostForm(this, hostForm);
      hostForm.ControlAdded += OnMdiClientControlControlAdded;
      hostForm.ControlRemoved += OnFormControlRemoved;
      hostForm.MdiChildActivate += OnFormMdiChildActivate;
      hostForm.Move += OnFormMove;
      hostForm.Resize += OnFormResize;
    }
  }

  /// <summary>Sets the specified MDI client.</summary>
  /// <param name="mdiClient">The MDI client.</param>
  private void SetMdiClient(MdiClient mdiClient)
  {
    // Passing the client that is already tracked does nothing, which keeps child Resize handlers
    // from being added twice.
    if (mdiClientNativeWindow.MdiClient == mdiClient)
      return;
    // The old client is unhooked fully: its ControlAdded handler, the Resize handler on every
    // current child, and its ControlRemoved handler.
    if (mdiClientNativeWindow.MdiClient != null)
    {
      mdiClientNativeWindow.MdiClient.ControlAdded -= OnMdiClientControlAdded;
      IEnumerator enumerator = mdiClientNativeWindow.MdiClient.Controls.GetEnumerator();
      try
      {
        while (enumerator.MoveNext())
        {
          Control? current = (Control) enumerator.Current;
          current.Resize -= OnMdiChildResize;
        }
      }
      finally
      {
        if (enumerator is IDisposable disposable)
          disposable.Dispose();
      }
      mdiClientNativeWindow.MdiClient.ControlRemoved -= OnMdiClientControlRemoved;
    }
    // A null client leaves nothing tracked and returns before any subscription.
    mdiClientNativeWindow.MdiClient = mdiClient;
    if (mdiClientNativeWindow.MdiClient == null)
      return;
    // ControlAdded is hooked and every existing child gets a Resize handler, so any MDI child
    // resize calls LayoutBars. ControlRemoved later detaches a child's handler when it leaves.
    mdiClientNativeWindow.MdiClient.ControlAdded += OnMdiClientControlAdded;
    IEnumerator childEnumerator = mdiClientNativeWindow.MdiClient.Controls.GetEnumerator();
    try
    {
      while (childEnumerator.MoveNext())
        ((Control) childEnumerator.Current).Resize += OnMdiChildResize;
    }
    finally
    {
      if (childEnumerator is IDisposable disposable)
        disposable.Dispose();
    }
    mdiClientNativeWindow.MdiClient.ControlRemoved += OnMdiClientControlRemoved;
  }

  /// <summary>Assigns the specified command to the specified shortcut.</summary>
  /// <param name="shortcut">The <see cref="T:QuaneniaSoftware.Products.Bars.BarKeyboardShortcut" /> to assign.</param>
  /// <param name="command">The <see cref="T:QuaneniaSoftware.Products.Bars.BarCommand" /> to which the shortcut is assigned.</param>
  private void BuildShortcut(BarKeyboardShortcut shortcut, BarCommand command)
  {
    // A plain F10 shortcut with no mode and no chord key disables F10 menu-focus toggling, so
    // ProcessMenuKeyDown skips its F10 branch.
    if (shortcut.Mode == null && shortcut.ChordKey == Keys.None && shortcut.Key == Keys.F10)
      isKeyF10TogglesMenuFocus = false;
    // A null mode is stored under "", so null and empty modes share one table.
    string lowerInvariant = shortcut.Mode == null ? "" : shortcut.Mode;
    Hashtable chordKeyMap = (Hashtable) keyboardShortcutMap[lowerInvariant];
    if (chordKeyMap == null)
    {
      chordKeyMap = new Hashtable();
      keyboardShortcutMap[lowerInvariant] = chordKeyMap;
    }
    Hashtable keyMap = (Hashtable) chordKeyMap[shortcut.ChordKey];
    if (keyMap == null)
    {
      keyMap = new Hashtable();
      chordKeyMap[shortcut.ChordKey] = keyMap;
    }
    // The Hashtable indexer overwrites, so a later command with the same mode, chord key and key
    // replaces the earlier mapping.
    keyMap[shortcut.Key] = command;
  }

  /// <summary>
  /// Builds the shortcut mapping hashtable from all the manager's commands.
  /// </summary>
  private void BuildShortcuts()
  {
    // The table is rebuilt from every shortcut of every command in collection order, so on a
    // conflict the command enumerated last wins.
    keyboardShortcutMap.Clear();
    IEnumerator commandEnumerator = commands.GetEnumerator();
    try
    {
      while (commandEnumerator.MoveNext())
      {
        BarCommand command = (BarCommand) commandEnumerator.Current;
        IEnumerator shortcutEnumerator = command.KeyboardShortcuts.GetEnumerator();
        try
        {
          while (shortcutEnumerator.MoveNext())
          {
            BarKeyboardShortcut shortcut = (BarKeyboardShortcut) shortcutEnumerator.Current;
            BuildShortcut(shortcut, command);
          }
        }
        finally
        {
          if (shortcutEnumerator is IDisposable disposable)
            disposable.Dispose();
        }
      }
    }
    finally
    {
      if (commandEnumerator is IDisposable disposable)
        disposable.Dispose();
    }
  }

  /// <summary>
  /// Gets the command for the passed-in keyboard shortcut (sequence of one or more keys).
  /// </summary>
  /// <param name="shortcut">The <see cref="T:QuaneniaSoftware.Products.Bars.BarKeyboardShortcut" /> defining the keys for which to search.</param>
  /// <returns>
  /// The <see cref="T:QuaneniaSoftware.Products.Bars.BarCommand" /> corresponding to the key sequence or <see langword="null" /> if one does not exist.
  /// </returns>
  internal BarCommand? GetCommandForShortcut(BarKeyboardShortcut shortcut)
  {
    // The lookup follows the same three levels as BuildShortcut, and any missing level yields
    // null. Example: mode null, chord Ctrl+K and key Ctrl+C are read from map[""][Ctrl+K][Ctrl+C].
    string key = shortcut.Mode == null ? "" : shortcut.Mode;
    Hashtable chordKeyMap = (Hashtable) keyboardShortcutMap[key];
    if (chordKeyMap == null)
      return null;
    Hashtable keyMap = (Hashtable) chordKeyMap[shortcut.ChordKey];
    return keyMap == null ? (BarCommand) null : (BarCommand) keyMap[shortcut.Key];
  }

  /// <summary>Gets whether the F10 key toggles menu focus.</summary>
  [System.ComponentModel.Description("Whether the F10 key toggles menu focus.")]
  [System.ComponentModel.DefaultValue(true)]
  [System.ComponentModel.Category("Behavior")]
  internal bool KeyF10TogglesMenuFocus => isKeyF10TogglesMenuFocus;

  /// <summary>
  /// Notifies the bar manager that a command has added a keyboard shortcut.
  /// </summary>
  /// <param name="shortcut">The <see cref="T:QuaneniaSoftware.Products.Bars.BarKeyboardShortcut" /> that has been added.</param>
  /// <param name="command">The <see cref="T:QuaneniaSoftware.Products.Bars.BarCommand" /> to which the shortcut was added.</param>
  internal void NotifyKeyboardShortcutAdded(BarKeyboardShortcut shortcut, BarCommand command)
  {
    // While isLoading is set, incremental updates are skipped. The map is expected to be rebuilt as a
    // whole through BuildShortcuts.
    if (isLoading)
      return;
    // Outside loading, a single added shortcut is merged into the existing table with the same
    // overwrite rule as a full rebuild.
    BuildShortcut(shortcut, command);
  }

  /// <summary>
  /// Notifies the bar managed that a command has removed a previously added keyboard shortcut.
  /// </summary>
  /// <param name="shortcut">The <see cref="T:QuaneniaSoftware.Products.Bars.BarKeyboardShortcut" /> that has been removed.</param>
  internal void NotifyKeyboardShortcutRemoved(BarKeyboardShortcut shortcut)
  {
    // During loading, removals are skipped just like additions.
    if (isLoading)
      return;
    string key = shortcut.Mode == null ? "" : shortcut.Mode;
    Hashtable chordKeyMap = (Hashtable) keyboardShortcutMap[key];
    // The method returns when either the mode table or the chord table is missing, so removing an
    // unknown shortcut does nothing.
    if (chordKeyMap == null || !(chordKeyMap[shortcut.ChordKey] is Hashtable keyMap))
      return;
    // Removing the plain F10 shortcut turns F10 menu-focus toggling back on.
    if (shortcut.Mode == null && shortcut.ChordKey == Keys.None && shortcut.Key == Keys.F10)
      isKeyF10TogglesMenuFocus = true;
    // After the key is removed, empty tables are pruned upward: chord first, then mode. This keeps
    // the table free of empty levels, and lookups return null the same way either way.
    keyMap.Remove(shortcut.Key);
    if (keyMap.Count == 0)
      chordKeyMap.Remove(shortcut.ChordKey);
    if (chordKeyMap.Count != 0)
      return;
    keyboardShortcutMap.Remove(key);
  }

  /// <summary>
  /// Closes the specified popups and selects the specified command link.
  /// </summary>
  /// <param name="commandLink">The selected command link.</param>
  /// <param name="invokeClick">
  /// <see langword="true" /> to invoke the command.
  /// </param>
  private static void ProcessShortcutJump(BarCommandLink commandLink, bool invokeClick)
  {
    // Null or disabled links, and links that are not on any bar control, are ignored.
    if (commandLink == null || !commandLink.GetEnabled())
      return;
    IBarControl sourceBarControl = commandLink.BarControl;
    if (sourceBarControl == null)
      return;
    IBarControl topLevelBarControl = GetTopLevelBarControl(sourceBarControl);
    // For buttons and split buttons, the selection is cleared and every popup is closed as an
    // application click. Only after that does the top-level bar control raise the click event for
    // the link.
    if (invokeClick && (commandLink is BarButtonLink || commandLink is BarSplitButtonLink))
    {
      sourceBarControl.SelectedCommandLink = null;
      BarPopupManager.Instance.CloseAllPopups(BarPopupCloseReason.ApplicationClicked, true);
      if (topLevelBarControl == null)
        return;
      topLevelBarControl.Process(new BarProcessEventArgs(BarProcessFlag.RaiseCommandClickEvent, commandLink));
      return;
    }
    // Invoking combo box and text box links only clears the selection and closes popups; no click
    // event is raised.
    if (invokeClick && (commandLink is BarComboBoxLink || commandLink is BarTextBoxLink))
    {
      sourceBarControl.SelectedCommandLink = null;
      BarPopupManager.Instance.CloseAllPopups(BarPopupCloseReason.ApplicationClicked, true);
      return;
    }
    // A popup-bearing link is selected, and the top-level bar raises its popup event. Selection
    // then advances inside the child popup if one is open. With invokeClick false, this is the
    // only branch that acts.
    if (commandLink is IBarPopupCommandLink)
    {
      sourceBarControl.SelectedCommandLink = commandLink;
      if (topLevelBarControl != null)
        topLevelBarControl.Process(new BarProcessEventArgs(BarProcessFlag.RaiseCommandPopupEvent, commandLink));
      IBarControl childPopup = BarPopupManager.Instance.GetChildPopup(sourceBarControl);
      if (childPopup != null)
        childPopup.SelectNextCommandLink();
    }
  }

  /// <summary>
  /// Processes keys for the active bar control when menu focus mode is not important.
  /// </summary>
  /// <param name="activeBarControl">The active <see cref="T:QuaneniaSoftware.UI.WinForms.Controls.Bars.IBarControl" />.</param>
  /// <param name="key">The key to process.</param>
  /// <returns>
  /// <see langword="false" /> to let the form process further; otherwise, <see langword="true" />.
  /// </returns>
  internal static bool ProcessMenuKeyDown(IBarControl? activeBarControl, Keys key)
  {
    // F10 is consumed when there is no manager or the manager allows toggling, and popups are
    // closed unless the bar is in customize mode.
    if (key == Keys.F10 && (activeBarControl?.BarManager == null || activeBarControl.BarManager.KeyF10TogglesMenuFocus))
    {
      if (!activeBarControl.InCustomizeMode)
        BarPopupManager.Instance.CloseAllPopups(BarPopupCloseReason.CloseCalled, true);
      return true;
    }
    // keyCode drops the modifiers for the switch, while the selected link below still sees the
    // full key.
    Keys keyCode = key & Keys.KeyCode;
    // The selected link gets the first chance at the key. False passes the key on to the form,
    // True consumes it, and any other value falls through to the default handling.
    if (activeBarControl.SelectedCommandLink != null)
    {
      DefaultableBoolean keyDownHandled = activeBarControl.SelectedCommandLink.ProcessKeyDown(key);
      if (keyDownHandled == DefaultableBoolean.False)
        return false;
      if (keyDownHandled == DefaultableBoolean.True)
        return true;
    }
    switch (keyCode)
    {
      // Plain Tab selects the next link and Shift+Tab the previous one. Ctrl+Tab closes popups and
      // returns false, so the form also handles it. In customize mode, and for other modifier
      // combinations, the result is false.
      case Keys.Tab:
        if (!activeBarControl.InCustomizeMode)
        {
          switch (key & Keys.Modifiers)
          {
            case Keys.None:
              activeBarControl.SelectNextCommandLink();
              return true;
            case Keys.Control:
              BarPopupManager.Instance.CloseAllPopups(BarPopupCloseReason.CloseCalled, true);
              break;
            case Keys.Shift:
              activeBarControl.SelectPreviousCommandLink();
              return true;
          }
        }
        return false;
      // The link that opened this popup is remembered before closing. If the newly active bar
      // contains it, that link is selected again, so focus goes back to the opener. The key is
      // still passed on.
      case Keys.Escape:
        BarCommandLink ownerCommandLink = activeBarControl.OwnerCommandLink;
        activeBarControl.Close(BarPopupCloseReason.CloseCalled);
        activeBarControl = BarPopupManager.Instance.GetActiveBarControl();
        if (ownerCommandLink != null && activeBarControl.CommandLinks?.Contains(ownerCommandLink) == true)
          activeBarControl.SelectedCommandLink = ownerCommandLink;
        return false;
      // The selected link is invoked, or in a menu the link under the mouse. Return is consumed
      // outside customize mode even when nothing is invoked.
      case Keys.Return:
        if (!activeBarControl.InCustomizeMode)
        {
          if (activeBarControl.SelectedCommandLink != null)
          {
            ProcessShortcutJump(activeBarControl.SelectedCommandLink, true);
            return true;
          }
          if (activeBarControl is BarMenuControl barMenuControl)
          {
            BarCommandLink mouseOverCommandLink = barMenuControl.GetMouseOverCommandLink();
            if (mouseOverCommandLink != null)
            {
              ProcessShortcutJump(mouseOverCommandLink, true);
              return true;
            }
          }
        }
        return true;
      // In a menu opened from a link, Left closes only this menu when the opener is itself on a
      // popup. Otherwise it closes the top-level bar's child popup and moves to the previous
      // top-level item, opening that item's popup. On a toolbar, Left selects the previous link.
      case Keys.Left:
        if (!activeBarControl.InCustomizeMode)
        {
          if (activeBarControl is BarMenuControl)
          {
            IBarControl? barControl = activeBarControl.OwnerCommandLink?.BarControl;
            if (barControl != null)
            {
              IBarControl topLevelBarControl = GetTopLevelBarControl(activeBarControl);
              if (barControl.IsOnPopup)
              {
                activeBarControl.Close(BarPopupCloseReason.CloseCalled);
              }
              else
              {
                topLevelBarControl.CloseChildPopup(BarPopupCloseReason.CloseCalled);
                if (topLevelBarControl.SelectPreviousCommandLink() != null)
                  ProcessShortcutJump(topLevelBarControl.SelectedCommandLink, false);
              }
            }
          }
          else if (activeBarControl is DockableToolBar)
            activeBarControl.SelectPreviousCommandLink();
          return true;
        }
        return false;
      // Up moves up in a menu. On a toolbar it opens the selected link's popup, which does nothing
      // unless that link is enabled and popup-bearing.
      case Keys.Up:
        if (!activeBarControl.InCustomizeMode)
        {
          if (activeBarControl is BarMenuControl)
            activeBarControl.SelectPreviousCommandLink();
          else if (activeBarControl is DockableToolBar)
            ProcessShortcutJump(activeBarControl.SelectedCommandLink, false);
          return true;
        }
        return false;
      // Right opens an enabled submenu. Otherwise it moves to the next top-level item and opens
      // it, unless the top-level bar is itself a popup.
      case Keys.Right:
        if (!activeBarControl.InCustomizeMode)
        {
          if (activeBarControl is BarMenuControl)
          {
            if (activeBarControl.SelectedCommandLink is IBarPopupCommandLink && activeBarControl.SelectedCommandLink.GetEnabled())
            {
              ProcessShortcutJump(activeBarControl.SelectedCommandLink, false);
            }
            else
            {
              IBarControl topLevelBarControl = GetTopLevelBarControl(activeBarControl);
              if (!topLevelBarControl.IsOnPopup)
              {
                topLevelBarControl.CloseChildPopup(BarPopupCloseReason.CloseCalled);
                if (topLevelBarControl.SelectNextCommandLink() != null)
                  ProcessShortcutJump(topLevelBarControl.SelectedCommandLink, false);
              }
            }
          }
          else if (activeBarControl is DockableToolBar)
            activeBarControl.SelectNextCommandLink();
          return true;
        }
        return false;
      // Down mirrors Up: the next item in a menu, or opening the selected link's popup on a
      // toolbar.
      case Keys.Down:
        if (!activeBarControl.InCustomizeMode)
        {
          switch (activeBarControl)
          {
            case BarMenuControl _:
              activeBarControl.SelectNextCommandLink();
              break;
            case DockableToolBar _:
              ProcessShortcutJump(activeBarControl.SelectedCommandLink, false);
              break;
          }
          return true;
        }
        return false;
      // These keys close popups outside customize mode. Only Keys.Menu is consumed, so the Windows
      // keys still reach the form.
      case Keys.Menu:
      case Keys.LWin:
      case Keys.RWin:
      case Keys.Alt:
        if (!activeBarControl.InCustomizeMode)
          BarPopupManager.Instance.CloseAllPopups(BarPopupCloseReason.CloseCalled, true);
        return keyCode == Keys.Menu;
      default:
        // Mnemonic matching runs only for keys with no modifier or with Alt alone.
        if (!activeBarControl.InCustomizeMode)
        {
          if ((key & Keys.Modifiers) == Keys.None || (key & Keys.Modifiers) == Keys.Alt)
          {
            // MapVirtualKey with map type 2 turns the virtual key into its unshifted character,
            // which is upper-cased to compare against Mnemonic.
            char upper = char.ToUpper((char) NativeMethods.MapVirtualKey((uint) keyCode, 2U));
            // On a toolbar, the search covers every dockable toolbar of the manager, with the menu
            // bar moved to the front so its matches come first.
            if (activeBarControl is DockableToolBar activeToolBar)
            {
              BarManager barManager = activeToolBar.BarManager;
              ArrayList arrayList = new ArrayList();
              arrayList.AddRange(barManager.DockableToolBars.ToArray());
              if (barManager.MenuBar != null && arrayList.Contains(barManager.MenuBar))
              {
                arrayList.Remove(barManager.MenuBar);
                arrayList.Insert(0, barManager.MenuBar);
              }
              // Every visible, text-showing link with this mnemonic on an active toolbar is
              // collected. A match that is already selected on the active toolbar is remembered so
              // the search can cycle past it.
              BarCommandLink selectedMatch = null;
              BarCommandLinkCollection barCommandLinkCollection = new BarCommandLinkCollection(null, false);
              foreach (DockableToolBar toolBar in arrayList)
              {
                if (toolBar.Active)
                {
                  foreach (BarCommandLink commandLink in (IEnumerable) toolBar.CommandLinks)
                  {
                    if (commandLink.Mnemonic == upper && commandLink.VisibleCore && commandLink.ShouldDisplayText())
                    {
                      barCommandLinkCollection.Add(commandLink);
                      if (toolBar == activeBarControl && activeBarControl.SelectedCommandLink == commandLink)
                        selectedMatch = commandLink;
                    }
                  }
                }
              }
              if (barCommandLinkCollection.Count > 0)
              {
                activeBarControl.SelectedCommandLink = null;
                // The link after the selected match is chosen, wrapping to the first. Example:
                // with three matches and the third selected, index + 1 = 3 is not below the count,
                // so index becomes -1 and match 0 is taken. With no selected match, match 0 is
                // taken as well.
                int index = selectedMatch != null ? barCommandLinkCollection.IndexOf(selectedMatch) : -1;
                if (index + 1 >= ((LogicalTreeNodeCollection) barCommandLinkCollection).Count)
                  index = -1;
                IBarControl barControl = barCommandLinkCollection[index + 1].BarControl;
                // The match's bar becomes the active bar control, the match is selected, and a
                // popup-bearing match opens its popup right away.
                BarPopupManager.Instance.SetActiveBarControl((Control) null, barControl);
                barControl.SelectedCommandLink = barCommandLinkCollection[index + 1];
                if (barCommandLinkCollection[index + 1] is IBarPopupCommandLink popupCommandLink)
                  popupCommandLink.ShowPopup();
              }
            }
            else if (activeBarControl.CommandLinks != null)
            {
              // On a popup or menu, visible links whose non-zero mnemonic equals the character are
              // counted.
              int matchCount = 0;
              foreach (BarCommandLink commandLink in (IEnumerable) activeBarControl.CommandLinks)
              {
                if (commandLink.VisibleCore && commandLink.Mnemonic != '\0' && commandLink.Mnemonic == upper)
                  ++matchCount;
              }
              // A single match is acted on at once: buttons are clicked, text and combo links
              // close popups, and popup links open.
              if (matchCount == 1)
              {
                foreach (BarCommandLink commandLink in (IEnumerable) activeBarControl.CommandLinks)
                {
                  if (commandLink.Mnemonic == upper && commandLink.VisibleCore)
                  {
                    ProcessShortcutJump(commandLink, true);
                    break;
                  }
                }
              }
              else if (matchCount > 1)
              {
                // Several matches only move the selection, starting after the current link and
                // then wrapping from the start. Example: with matches at 1 and 4 and link 4
                // selected, the forward scan from 5 finds nothing and the wrap scan finds 1.
                int index = -1;
                if (activeBarControl.SelectedCommandLink != null)
                  index = activeBarControl.CommandLinks.IndexOf(activeBarControl.SelectedCommandLink);
                bool found = false;
                for (int nextIndex = index + 1; nextIndex < ((LogicalTreeNodeCollection) activeBarControl.CommandLinks).Count; ++nextIndex)
                {
                  if (activeBarControl.CommandLinks[nextIndex].Mnemonic == upper)
                  {
                    activeBarControl.SelectedCommandLink = activeBarControl.CommandLinks[nextIndex];
                    found = true;
                    break;
                  }
                }
                if (!found)
                {
                  for (int wrappedIndex = 0; wrappedIndex < index; ++wrappedIndex)
                  {
                    if (activeBarControl.CommandLinks[wrappedIndex].Mnemonic == upper)
                    {
                      activeBarControl.SelectedCommandLink = activeBarControl.CommandLinks[wrappedIndex];
                      break;
                    }
                  }
                }
              }
            }
          }
          // Outside customize mode the key is consumed even when nothing matched; in customize
          // mode it goes to the form.
          return true;
        }
        return false;
    }
  }
}
