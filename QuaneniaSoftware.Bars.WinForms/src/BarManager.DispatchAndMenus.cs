using System;
using System.Drawing;
using System.Windows.Forms;
using QuaneniaSoftware.Products.Bars;
using QuaneniaSoftware.UI.WinForms.Controls.Commands;
using QuaneniaSoftware.UI.WinForms.Drawing;

namespace QuaneniaSoftware.UI.WinForms.Controls.Bars
{
	public partial class BarManager
	{
		/// <summary>
		/// The category of the commands whose links do not close their popup menu when clicked on a
		/// <see cref="ToolBar"/>. The leading tilde keeps it apart from ordinary category names.
		/// </summary>
		internal const string FileCategory = "~File";

		private bool isBarLayoutSuspended;

		/// <summary>
		/// Gets or sets whether the manager takes changes without any processing, as it does while it is initialized.
		/// </summary>
		internal bool QuietMode
		{
			get { return isLoading; }
			set { isLoading = value; }
		}

		/// <summary>
		/// Passes a request on to every bar control of the manager: its dockable toolbars (the menu bar
		/// among them), its standalone toolbars and its popup menus. The commands take the requests that
		/// are meant for them.
		/// </summary>
		/// <param name="e">A <see cref="BarProcessEventArgs"/> that contains the request.</param>
		internal void Process(BarProcessEventArgs e)
		{
			foreach (DockableToolBar toolBar in dockableToolBars.ToArray())
				((IBarControl)toolBar).Process(e);
			foreach (ToolBar toolBar in toolBars.ToArray())
				((IBarControl)toolBar).Process(e);
			foreach (PopupMenu popupMenu in popupMenus)
				popupMenu.Process(e);
			if (e.Flag == BarProcessFlag.UpdateCommandLinkDesignerDefaults)
			{
				foreach (BarCommand command in commands)
					command.Process(e);
			}
		}

		/// <summary>
		/// Raises the <see cref="CommandClick"/> event and the Click event of the command, after the checks
		/// of a checkable command are updated as <see cref="AutoUpdateChecks"/> and <see cref="AutoUpdateCheckGroups"/> ask.
		/// </summary>
		/// <param name="e">A <see cref="BarCommandLinkEventArgs"/>.</param>
		internal void RaiseCommandClickEvent(BarCommandLinkEventArgs e)
		{
			// Nothing runs in customize mode
			IBarControl barControl = (e.CommandLink != null ? e.CommandLink.BarControl : null);
			if ((barControl != null) && barControl.InCustomizeMode)
				return;

			if (e.CommandLink != null)
			{
				e.CommandLink.LastExecuted = DateTime.Now;
				if ((barControl != null) && barControl.IsOnPopup && (e.CommandLink.CommandCore.StaysOpenOnClick == false))
					barControl.Close(BarPopupCloseReason.LinkClicked);
			}

			IBarCheckableCommand checkableCommand = e.Command as IBarCheckableCommand;
			if ((checkableCommand != null) && checkableCommand.Checkable)
			{
				if (checkableCommand.CheckGroupName != null)
				{
					if (autoUpdateCheckGroups)
						SetCheckGroupValue(checkableCommand.CheckGroupName, checkableCommand);
				}
				else if (autoUpdateChecks)
					checkableCommand.Checked = !checkableCommand.Checked;
			}

			if (e.Command is BarButtonCommand)
				((BarButtonCommand)e.Command).RaiseClickEvent(e);
			else if (e.Command is BarSplitButtonCommand)
				((BarSplitButtonCommand)e.Command).RaiseClickEvent(e);
			else if (e.Command is BarTextBoxCommand)
				((BarTextBoxCommand)e.Command).RaiseClickEvent(e);
			else if (e.Command is BarComboBoxCommand)
				((BarComboBoxCommand)e.Command).RaiseClickEvent(e);

			OnCommandClick(e);
		}

		/// <summary>
		/// Raises the <see cref="CommandPopup"/> event and shows the popup menu of a popup command link.
		/// </summary>
		/// <param name="e">A <see cref="BarCommandLinkEventArgs"/>.</param>
		/// <param name="selectFirstLink">True if the first link should be initially selected.</param>
		/// <param name="eventOnly">True if only the event should be raised; false if the popup should also be displayed.</param>
		/// <returns><c>true</c> if the event was raised; <c>false</c> if the link's popup is already open.</returns>
		internal bool RaiseCommandPopupEvent(BarCommandLinkEventArgs e, bool selectFirstLink, bool eventOnly)
		{
			if (e.CommandLink?.HasActivePopup ?? false)
				return false;

			OnCommandPopup(e);
			if (eventOnly)
				return true;

			IBarControl barControl = e.CommandLink?.BarControl;
			Form ownerForm = barControl?.Control?.FindForm();
			bool inCustomizeMode = ((barControl != null) && barControl.InCustomizeMode);
			if (barControl != null)
			{
				e.CommandLink.LastExecuted = DateTime.Now;
				if (BarPopupManager.Instance.IsActiveBarControl(barControl))
					BarPopupManager.Instance.CloseChildPopup(barControl, BarPopupCloseReason.CloseCalled, false, false);
				else
					BarPopupManager.Instance.CloseAllPopups(BarPopupCloseReason.CloseCalled, true);
			}

			IBarPopupCommandLink popupCommandLink = e.CommandLink as IBarPopupCommandLink;
			bool useToolBarStyle = ((popupCommandLink != null) && popupCommandLink.UseToolBarStyleForPopupMenu);
			BarPopupForm popupForm = BarPopupManager.Instance.CreatePopup(e.CommandLink, inCustomizeMode, useToolBarStyle ? defaultToolBarStyledMenuWrapWidth : 0);
			popupForm.MenuControl.BarManager = this;

			// An expander link shows the links of its command in its place, outside customize mode
			BarCommandLinkCollection popupCommandLinks = popupCommandLink?.CommandLinks;
			if (popupCommandLinks != null)
			{
				foreach (BarCommandLink link in popupCommandLinks)
				{
					if ((link is BarExpanderButtonLink) && !inCustomizeMode)
					{
						OnCommandPopup(new BarCommandLinkEventArgs(this, link));
						BarCommandLink[] expanderCommandLinks = ((BarExpanderButtonLink)link).Command.CommandLinks.CloneToArray();
						if (link.BeginAGroup && (expanderCommandLinks.Length > 0))
							expanderCommandLinks[0].BeginAGroup = true;
						popupForm.MenuControl.CommandLinks.AddRange(expanderCommandLinks);
					}
					else
						popupForm.MenuControl.CommandLinks.Add(link);
				}
			}

			foreach (BarCommandLink link in popupForm.MenuControl.CommandLinks)
				RaiseCommandUpdateEvent(new BarCommandLinkEventArgs(this, link));

			if (barControl != null)
			{
				if (barControl.IsOnPopup)
					popupForm.NegotiateLocation(e.CommandLink.ScreenBounds, Corner.TopRight, Orientation.Horizontal, popupTowardsCenter ? 1 : -1);
				else if (barControl.LayoutOrientation == Orientation.Horizontal)
					popupForm.NegotiateLocation(e.CommandLink.ScreenBounds, Corner.BottomLeft, Orientation.Vertical, -1);
				else
					popupForm.NegotiateLocation(e.CommandLink.ScreenBounds, Corner.TopLeft, Orientation.Horizontal, -1);
			}

			if (selectFirstLink)
				((IBarControl)popupForm.MenuControl).SelectNextCommandLink();
			BarPopupManager.Instance.SetActiveBarControl(ownerForm, popupForm.MenuControl);
			popupForm.MenuControl.Update();
			return true;
		}

		/// <summary>
		/// Raises the <see cref="CommandUpdate"/> event.
		/// </summary>
		/// <param name="e">A <see cref="BarCommandLinkEventArgs"/>.</param>
		internal void RaiseCommandUpdateEvent(BarCommandLinkEventArgs e)
		{
			OnCommandUpdate(e);
		}

		/// <summary>
		/// Runs a command as a click on it, or hands it to <see cref="ForwardCommandsTo"/> when that is set.
		/// </summary>
		/// <param name="command">The command.</param>
		/// <param name="closePopups">Whether the open popups are closed first.</param>
		/// <returns><c>true</c> if the command was handled; otherwise, <c>false</c>.</returns>
		private bool BaseRaiseCommand(Command command, bool closePopups)
		{
			if (closePopups)
				BarPopupManager.Instance.CloseAllPopups(BarPopupCloseReason.CloseCalled, true);
			if (lastCommandTarget != null)
				return lastCommandTarget.RaiseCommand(command);

			BarCommand barCommand = command as BarCommand;
			if (barCommand == null)
				return false;
			RaiseCommandClickEvent(new BarCommandLinkEventArgs(this, barCommand));
			return true;
		}

		/// <summary>
		/// Suspends the painting of the dock areas while a round of command updates runs.
		/// </summary>
		private void BeginCommandUpdate()
		{
			foreach (BarDockArea dockArea in new BarDockArea[] { topBarDockArea, bottomBarDockArea, leftBarDockArea, rightBarDockArea })
				dockArea?.SuspendPainting();
		}

		/// <summary>
		/// Resumes the painting of the dock areas after a round of command updates.
		/// </summary>
		private void EndCommandUpdate()
		{
			foreach (BarDockArea dockArea in new BarDockArea[] { topBarDockArea, bottomBarDockArea, leftBarDockArea, rightBarDockArea })
				dockArea?.ResumePainting();
		}

		/// <summary>
		/// Starts the timer that raises <see cref="CommandUpdate"/> for the visible links every
		/// <see cref="CommandUpdateEventDelay"/> milliseconds, or stops it when the delay is 0, at design
		/// time and in customize mode.
		/// </summary>
		private void UpdateCommandUpdateTimerFromEventDelay()
		{
			if (updateTimer == null)
				return;
			updateTimer.Enabled = false;
			if ((commandUpdateEventDelay > 0) && !DesignMode && (customizeMode == BarCustomizeMode.None))
			{
				updateTimer.Interval = commandUpdateEventDelay;
				updateTimer.Enabled = true;
			}
		}

		/// <summary>
		/// Ends what the current customize mode has started before the mode changes: a toolbar drag and
		/// the command updates.
		/// </summary>
		private void PrepareForCustomizeModeChange()
		{
			ToolBarDragTerminate(true);
			if (updateTimer != null)
				updateTimer.Enabled = false;
		}

		/// <summary>
		/// Sets the host container control and builds the dock areas on it.
		/// </summary>
		/// <param name="value">The host container control.</param>
		private void SetHostContainerControlCore(Control value)
		{
			SetHostContainerControl(value, true);
		}

		/// <summary>
		/// Takes the four dock areas off a host that the user has removed.
		/// </summary>
		private void RemoveDockAreas()
		{
			foreach (BarDockArea dockArea in new BarDockArea[] { topBarDockArea, bottomBarDockArea, leftBarDockArea, rightBarDockArea })
			{
				if (dockArea != null)
					dockArea.Parent = null;
			}
			topBarDockArea = bottomBarDockArea = leftBarDockArea = rightBarDockArea = null;
		}

		/// <summary>
		/// Suspends the layout of the dock areas while the host is minimized or a toolbar is dragged.
		/// </summary>
		private void SuspendBarLayout()
		{
			if (isBarLayoutSuspended)
				return;
			isBarLayoutSuspended = true;
			foreach (BarDockArea dockArea in new BarDockArea[] { topBarDockArea, bottomBarDockArea, leftBarDockArea, rightBarDockArea })
				dockArea?.SuspendLayout();
		}

		/// <summary>
		/// Resumes the layout of the dock areas and lays the bars out again.
		/// </summary>
		private void ResumeBarLayout()
		{
			if (isBarLayoutSuspended)
			{
				isBarLayoutSuspended = false;
				foreach (BarDockArea dockArea in new BarDockArea[] { topBarDockArea, bottomBarDockArea, leftBarDockArea, rightBarDockArea })
					dockArea?.ResumeLayout(false);
			}
			ProcessLayout();
		}

		/// <summary>
		/// Ends a toolbar drag when the mouse is pressed again: a drag under way drops the toolbar, one not
		/// yet started is cancelled.
		/// </summary>
		private void ToolBarMouseDown()
		{
			ToolBarDragTerminate(!dragInfo.IsDragging);
		}

		/// <summary>
		/// Sets the command link selected in customize mode and raises <see cref="CustomizeSelectedCommandLinkChanged"/>.
		/// </summary>
		/// <param name="commandLink">The command link, or null.</param>
		internal void SetCustomizeSelectedCommandLink(BarCommandLink commandLink)
		{
			if (customizeSelectedCommandLink == commandLink)
				return;
			BarCommandLink oldCommandLink = customizeSelectedCommandLink;
			customizeSelectedCommandLink = commandLink;
			oldCommandLink?.Invalidate(InvalidationLevels.Visual, InvalidationTypes.VisualChanged);
			commandLink?.Invalidate(InvalidationLevels.Visual, InvalidationTypes.VisualChanged);
			OnCustomizeSelectedCommandLinkChanged(new BarCommandLinkEventArgs(this, commandLink));
		}

		/// <summary>
		/// Shows the menu that changes a command link selected in customize mode: delete it, begin a group
		/// with it, or choose how it is displayed.
		/// </summary>
		/// <param name="ownerControl">The control that shows the menu.</param>
		/// <param name="commandLink">The command link.</param>
		/// <param name="screenBounds">The screen bounds the menu opens beside.</param>
		internal void ShowCustomizeModifySelectionMenu(Control ownerControl, BarCommandLink commandLink, Rectangle screenBounds)
		{
			if (commandLink == null)
				return;
			PopupMenu menu = new PopupMenu(this, "CustomizeModifySelection");
			AddMenuCommand(menu.CommandLinks, Resources.RunTimeCustomizeMenu_Delete_Text, false, false, delegate {
				commandLink.BarControl?.CommandLinks.Remove(commandLink);
				SetCustomizeSelectedCommandLink(null);
			});
			AddMenuCommand(menu.CommandLinks, Resources.RunTimeCustomizeMenu_DisplayStyleDefault_Text, true, commandLink.DisplayStyle == BarCommandLinkDisplayStyle.DefaultForCommand, delegate { commandLink.DisplayStyle = BarCommandLinkDisplayStyle.DefaultForCommand; });
			AddMenuCommand(menu.CommandLinks, Resources.RunTimeCustomizeMenu_DisplayStyleTextOnlyAlways_Text, false, commandLink.DisplayStyle == BarCommandLinkDisplayStyle.TextOnly, delegate { commandLink.DisplayStyle = BarCommandLinkDisplayStyle.TextOnly; });
			AddMenuCommand(menu.CommandLinks, Resources.RunTimeCustomizeMenu_DisplayStyleTextOnlyInMenus_Text, false, commandLink.DisplayStyle == BarCommandLinkDisplayStyle.TextOnlyInMenus, delegate { commandLink.DisplayStyle = BarCommandLinkDisplayStyle.TextOnlyInMenus; });
			AddMenuCommand(menu.CommandLinks, Resources.RunTimeCustomizeMenu_DisplayStyleImageAndText_Text, false, commandLink.DisplayStyle == BarCommandLinkDisplayStyle.ImageAndText, delegate { commandLink.DisplayStyle = BarCommandLinkDisplayStyle.ImageAndText; });
			AddMenuCommand(menu.CommandLinks, Resources.RunTimeCustomizeMenu_BeginAGroup_Text, true, commandLink.BeginAGroup, delegate { commandLink.BeginAGroup = !commandLink.BeginAGroup; });
			menu.Show(ownerControl, screenBounds, Corner.BottomLeft, Orientation.Vertical, 0);
		}

		/// <summary>
		/// Shows the run-time context menu of the bars: one checked entry per dockable toolbar, which
		/// shows or hides it, and the entry that opens the Customize dialog.
		/// </summary>
		/// <param name="ownerControl">The control that shows the menu.</param>
		/// <param name="screenLocation">The screen location of the menu.</param>
		internal void ShowRunTimeContextMenu(Control ownerControl, Point screenLocation)
		{
			if (!customizeEnabled)
				return;
			PopupMenu menu = new PopupMenu(this, "RunTimeContextMenu");
			foreach (DockableToolBar toolBar in dockableToolBars.ToArray())
			{
				DockableToolBar menuToolBar = toolBar;
				AddMenuCommand(menu.CommandLinks, toolBar.TitleBarText, false, toolBar.Active, delegate { menuToolBar.SetActive(!menuToolBar.Active); });
			}
			AddMenuCommand(menu.CommandLinks, Resources.RunTimeContextMenu_Customize_Text, true, false, delegate { CustomizeMode = BarCustomizeMode.DialogCustomize; });
			menu.Show(screenLocation);
		}

		/// <summary>
		/// Shows the options menu of a dockable toolbar: reset the toolbar, or open the Customize dialog.
		/// </summary>
		/// <param name="ownerControl">The control that shows the menu.</param>
		/// <param name="element">The options button of the toolbar.</param>
		internal void ShowToolBarQuickAddMenu(Control ownerControl, DockableToolBar.QuickAdd element)
		{
			PopupMenu menu = new PopupMenu(this, "ToolBarOptions");
			AddToolBarOptionsMenuCommands(menu.CommandLinks, element.ToolBar);
			menu.Show(ownerControl, element.ScreenBounds, Corner.BottomLeft, Orientation.Vertical, 0);
		}

		/// <summary>
		/// Fills the popup of a docked toolbar's options button before it opens: the Add or Remove Buttons item, whose
		/// popup lists the toolbar's buttons to show or hide, then the items of the toolbar's options menu.
		/// </summary>
		/// <param name="toolBar">The toolbar.</param>
		/// <param name="optionsLink">The options button of the toolbar.</param>
		internal void PopulateToolBarOptions(DockableToolBar toolBar, BarPopupButtonLink optionsLink)
		{
			BarAddRemoveButtonsPopupButtonLink addRemoveLink = new BarAddRemoveButtonsPopupButtonLink(SystemCategoryToolBarSystem, "AddOrRemoveButtons", Resources.RunTimeToolBarOptionsMenu_AddOrRemoveButtons_Text, -1, true, false);
			foreach (BarCommandLink link in toolBar.CommandLinks)
			{
				BarCommandLink toolBarLink = link;
				AddMenuCommand(addRemoveLink.CommandLinks, link.GetText(), false, link.Visible, delegate { toolBarLink.Visible = !toolBarLink.Visible; }).Tag = link;
			}
			optionsLink.CommandLinks.Clear();
			optionsLink.CommandLinks.Add(addRemoveLink);
			AddToolBarOptionsMenuCommands(optionsLink.CommandLinks, toolBar);
		}

		/// <summary>
		/// Adds the items of a dockable toolbar's options menu: reset the toolbar, or open the Customize dialog.
		/// </summary>
		/// <param name="commandLinks">The command links of the menu.</param>
		/// <param name="toolBar">The toolbar.</param>
		private void AddToolBarOptionsMenuCommands(BarCommandLinkCollection commandLinks, DockableToolBar toolBar)
		{
			AddMenuCommand(commandLinks, Resources.RunTimeToolBarOptionsMenu_ResetToolBar_Text, false, false, delegate { toolBar.Reset(); });
			if (customizeEnabled)
				AddMenuCommand(commandLinks, Resources.RunTimeToolBarOptionsMenu_Customize_Text, false, false, delegate { CustomizeMode = BarCustomizeMode.DialogCustomize; });
		}

		/// <summary>
		/// Lays the bars out again when a property of the renderer changes.
		/// </summary>
		/// <param name="sender">The renderer.</param>
		/// <param name="e">The event data.</param>
		private void OnRendererPropertyChanged(object sender, EventArgs e)
		{
			ProcessLayout();
		}

		/// <summary>
		/// Adds a button that runs an action to the command links of a menu that the manager shows.
		/// </summary>
		/// <param name="commandLinks">The command links of the menu.</param>
		/// <param name="text">The text of the button.</param>
		/// <param name="beginAGroup">Whether the button begins a group.</param>
		/// <param name="isChecked">Whether the button is shown checked.</param>
		/// <param name="action">The action the button runs.</param>
		/// <returns>The link of the button.</returns>
		private BarCommandLink AddMenuCommand(BarCommandLinkCollection commandLinks, string text, bool beginAGroup, bool isChecked, Action action)
		{
			BarButtonCommand command = new BarButtonCommand(SystemCategoryToolBarSystem, text, text, -1, true, isChecked, isChecked);
			command.Click += delegate { action(); };
			BarCommandLink link = command.CreateCommandLink();
			link.BeginAGroup = beginAGroup;
			commandLinks.Add(link);
			return link;
		}
	}
}
