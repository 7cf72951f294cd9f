/*
 * Handles three jobs for the bar manager: keyboard shortcuts, merging one bar control's command
 * links into another and undoing that, and customize-mode drag and drop.
 * ProcessPossibleKeyDownShortcut first tries Alt mnemonics, then looks up keyboardShortcutMap, and
 * keeps lastKeyDown between calls so a two-key chord can span two presses. Merging tags each link
 * it inserts or hides with the source's Guid in MergeGuid and records in MergeVisible which of the
 * two it was; reverting reads those tags to remove inserted clones and restore hidden links. Both
 * directions also update the manager's shortcut registrations. During a drag,
 * CustomizeIsOverValidDropTarget sets CustomizeDropTarget from a hit test, and
 * CustomizeCompleteDrop uses it and then clears it.
 */
using QuaneniaSoftware.UI.WinForms.Controls.Commands;
using QuaneniaSoftware.Win32;
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace QuaneniaSoftware.UI.WinForms.Controls.Bars;

public partial class BarManager : Component, ICommandTarget, ISupportInitialize, IWeakEventListener
{
	/// <summary>
	/// Returns true when the key was consumed. An Alt mnemonic is tried first, then a shortcut or
	/// chord from keyboardShortcutMap. The result depends on lastKeyDown, which earlier calls leave
	/// set while a chord is pending.
	/// </summary>
	internal bool ProcessPossibleKeyDownShortcut(Keys key)
	{
		if ((key & Keys.Modifiers) == Keys.Alt)
		{
			// Masking with 0xFFFF strips the modifier bits and leaves the virtual-key code. Win32
			// MapVirtualKey with map type 2 turns that code into its unshifted character, and
			// returns 0 when the key has no character.
			char c = (char)NativeMethods.MapVirtualKey((uint)key & 0xFFFFu, 2u);
			if (c != 0)
			{
				ArrayList arrayList = new ArrayList();
				// A copy is taken so that moving mainMenuBar to the front does not reorder
				// dockableToolBars itself.
				arrayList.AddRange(dockableToolBars.ToArray());
				// mainMenuBar is moved to the front so that, when several bars share a mnemonic, a link on
				// mainMenuBar is the one that gets selected.
				if (mainMenuBar != null && arrayList.Contains(mainMenuBar))
				{
					arrayList.Remove(mainMenuBar);
					arrayList.Insert(0, mainMenuBar);
				}
				BarCommandLinkCollection barCommandLinkCollection = new BarCommandLinkCollection(null, false);
				for (int i = 0; i < arrayList.Count; i++)
				{
					DockableToolBar dockableToolBar = (DockableToolBar)arrayList[i];
					if (!dockableToolBar.Active)
					{
						continue;
					}
					int linkIndex = 0;
					while (linkIndex < dockableToolBar.CommandLinks.Count)
					{
						BarCommandLink barCommandLink = dockableToolBar.CommandLinks[linkIndex];
						// A link matches only if it is visible and shows its text, so a hidden or
						// icon-only link with the same mnemonic is ignored.
						if (barCommandLink.Mnemonic == c && barCommandLink.VisibleCore && barCommandLink.ShouldDisplayText())
						{
							barCommandLinkCollection.Add(barCommandLink);
						}
						linkIndex++;
					}
				}
				// With exactly one match the link is jumped to at once. With several, the first
				// match is only selected on its bar control, which is made active through
				// BarPopupManager; nothing runs.
				if (barCommandLinkCollection.Count == 1)
				{
					ProcessShortcutJump(barCommandLinkCollection[0], true);
					return true;
				}
				if (barCommandLinkCollection.Count > 0)
				{
					IBarControl barControl = barCommandLinkCollection[0].BarControl;
					BarPopupManager.Instance.SetActiveBarControl(null, barControl);
					barControl.SelectedCommandLink = barCommandLinkCollection[0];
					return true;
				}
			}
		}
		// By the Keys enum values these cases are a modifier key pressed alone: ShiftKey with
		// Shift, ShiftKey|LButton (17, ControlKey) with Control, and ShiftKey|RButton (18, Menu)
		// with Alt. None of them can start or finish a shortcut.
		switch (key)
		{
		case Keys.Shift | Keys.ShiftKey:
		case Keys.Control | Keys.ShiftKey | Keys.LButton:
		case Keys.Alt | Keys.ShiftKey | Keys.RButton:
			return false;
		case Keys.F10:
			// When isKeyF10TogglesMenuFocus is set, F10 is passed on unhandled.
			if (isKeyF10TogglesMenuFocus)
			{
				return false;
			}
			break;
		}
		// lastKeyDown holds the first key of a pending chord. It is None when no chord is in progress.
		if (lastKeyDown == Keys.None)
		{
			// keyboardShortcutMap is keyed first by scope (selectedMode or a fixed default scope), then by first key. A
			// match here means key starts a chord, so it is stored and the next press completes
			// it.
			if (selectedMode != null)
			{
				Hashtable chordKeyMap = (Hashtable)keyboardShortcutMap[selectedMode];
				if (chordKeyMap != null && chordKeyMap[key] != null)
				{
					// KeyTyped is raised with no command so handlers can cancel the chord start. A
					// cancelled start returns false and leaves no chord pending.
					BarKeyTypedEventArgs e = new BarKeyTypedEventArgs(key, Keys.None, null);
					OnKeyTyped(e);
					if (!e.Cancel)
					{
						lastKeyDown = key;
						return true;
					}
					return false;
				}
			}
			// The default scope is the key that ResourceStrings.GetString(7140) returns. It is
			// checked after selectedMode, so a chord start in either scope is accepted.
			Hashtable defaultChordKeyMap = (Hashtable)keyboardShortcutMap[ResourceStrings.GetString(7140)];
			if (defaultChordKeyMap != null && defaultChordKeyMap[key] != null)
			{
				BarKeyTypedEventArgs e2 = new BarKeyTypedEventArgs(key, Keys.None, null);
				OnKeyTyped(e2);
				if (!e2.Cancel)
				{
					lastKeyDown = key;
					return true;
				}
				return false;
			}
		}
		// The selectedMode scope is looked up before the default scope, so a shortcut defined in both
		// scopes runs the selectedMode command.
		if (selectedMode != null)
		{
			Hashtable chordKeyMap = (Hashtable)keyboardShortcutMap[selectedMode];
			if (chordKeyMap != null)
			{
				// The inner table is keyed by lastKeyDown, which is None for a single-key shortcut. The
				// same lookup therefore serves both plain shortcuts and the second key of a chord.
				Hashtable keyMap = (Hashtable)chordKeyMap[lastKeyDown];
				if (keyMap != null)
				{
					BarCommand barCommand = (BarCommand)keyMap[key];
					if (barCommand != null)
					{
						bool isShortcutEnabled = false;
						// A probe with the same scope and keys is built to find the matching entry
						// in the command's KeyboardShortcuts. If no entry is found,
						// isShortcutEnabled stays false and the key event goes out already
						// cancelled.
						BarKeyboardShortcut barKeyboardShortcut = new BarKeyboardShortcut(selectedMode, (int)lastKeyDown, (int)key, false);
						if (barCommand.KeyboardShortcuts != null)
						{
							int shortcutIndex = barCommand.KeyboardShortcuts.IndexOf(barKeyboardShortcut);
							if (shortcutIndex != -1)
							{
								isShortcutEnabled = barCommand.KeyboardShortcuts[shortcutIndex].Enabled;
							}
						}
						// The update event is raised before barCommand.Enabled is read on the next
						// lines.
						RaiseCommandUpdateEvent(new BarCommandLinkEventArgs(this, barCommand));
						BarKeyTypedEventArgs barKeyTypedEventArgs = new BarKeyTypedEventArgs(lastKeyDown, key, barCommand);
						barKeyTypedEventArgs.Cancel = !barCommand.Enabled || !isShortcutEnabled;
						OnKeyTyped(barKeyTypedEventArgs);
						// The pending chord is cleared whatever the outcome, so the next press
						// starts fresh.
						lastKeyDown = Keys.None;
						// When cancelled, the result is the shortcut's own Enabled flag. An
						// enabled shortcut on a disabled command, or one cancelled by a handler,
						// still swallows the key; a disabled shortcut lets it pass with false.
						if (barKeyTypedEventArgs.Cancel)
						{
							return isShortcutEnabled;
						}
						BaseRaiseCommand(barCommand, true);
						return true;
					}
				}
			}
		}
		Hashtable defaultScopeChordKeyMap = (Hashtable)keyboardShortcutMap[ResourceStrings.GetString(7140)];
		if (defaultScopeChordKeyMap != null)
		{
			Hashtable defaultKeyMap = (Hashtable)defaultScopeChordKeyMap[lastKeyDown];
			if (defaultKeyMap != null)
			{
				BarCommand barCommand = (BarCommand)defaultKeyMap[key];
				if (barCommand != null)
				{
					bool isShortcutEnabled = false;
					// Default-scope shortcuts carry a null scope in the probe, while selectedMode
					// ones carry the mode name.
					BarKeyboardShortcut barKeyboardShortcut = new BarKeyboardShortcut((string)null, (int)lastKeyDown, (int)key, false);
					if (barCommand.KeyboardShortcuts != null)
					{
						int shortcutIndex = barCommand.KeyboardShortcuts.IndexOf(barKeyboardShortcut);
						if (shortcutIndex != -1)
						{
							isShortcutEnabled = barCommand.KeyboardShortcuts[shortcutIndex].Enabled;
						}
					}
					RaiseCommandUpdateEvent(new BarCommandLinkEventArgs(this, barCommand));
					BarKeyTypedEventArgs barKeyTypedEventArgs = new BarKeyTypedEventArgs(lastKeyDown, key, barCommand);
					barKeyTypedEventArgs.Cancel = !barCommand.Enabled || !isShortcutEnabled;
					OnKeyTyped(barKeyTypedEventArgs);
					lastKeyDown = Keys.None;
					if (barKeyTypedEventArgs.Cancel)
					{
						return isShortcutEnabled;
					}
					BaseRaiseCommand(barCommand, true);
					return true;
				}
			}
		}
		// Reached only when the second key of a chord matched no command. The failed pair is
		// reported with a null command, the chord is dropped and the key is consumed.
		if (lastKeyDown != Keys.None)
		{
			OnKeyTyped(new BarKeyTypedEventArgs(lastKeyDown, key, null));
			lastKeyDown = Keys.None;
			return true;
		}
		return false;
	}

	/// <summary>
	/// Merges sourceBarControl's links into targetBarControl, using the source's Guid as the merge
	/// tag. revertAllFirst first undoes every earlier merge on the target. A DockableToolBar source
	/// is made inactive, and the target is laid out again at the end.
	/// </summary>
	public static void Merge(IBarControl sourceBarControl, IBarControl targetBarControl, bool revertAllFirst)
	{
		if (revertAllFirst)
		{
			RevertMergedCommandLinks(((IBarObject)targetBarControl).BarManager, null, targetBarControl.CommandLinks);
		}
		if (sourceBarControl is DockableToolBar dockableToolBar)
		{
			dockableToolBar.Active = false;
		}
		MergeCommandLinks(((IBarObject)targetBarControl).BarManager, sourceBarControl.Guid, sourceBarControl.CommandLinks, targetBarControl.CommandLinks);
		targetBarControl.Process(new BarProcessEventArgs(BarProcessFlag.Layout, null));
	}

	/// <summary>
	/// Each source link is matched to the first target link with the same MergeKeyResolved that is
	/// not yet merge-modified, and the source link's MergeAction decides what happens. Append,
	/// Insert and InsertAfter add a clone; Remove hides the match; Replace hides the match and
	/// inserts a clone in its place. Any other action only recurses into a popup pair. Insert and
	/// InsertAfter links with no match are held back and added at the front at the end.
	/// </summary>
	private static void MergeCommandLinks(BarManager barManager, string mergeGuid, BarCommandLinkCollection sourceCommandLinks, BarCommandLinkCollection targetCommandLinks)
	{
		if (sourceCommandLinks == targetCommandLinks)
		{
			// Merging a collection into itself would change the list while it is being read, so it
			// is rejected.
			throw new ApplicationException(ResourceStrings.GetString(7160));
		}
		BarCommandLinkCollection barCommandLinkCollection = new BarCommandLinkCollection(null, false);
		for (int index = targetCommandLinks.Count - 1; index >= 0; index--)
		{
			// Target links that declare Remove themselves are hidden and tagged by any merge,
			// whether or not a source link matches them.
			if (targetCommandLinks[index].MergeAction == BarMergeAction.Remove)
			{
				targetCommandLinks[index].MergeGuid = mergeGuid;
				targetCommandLinks[index].MergeVisible = false;
			}
		}
		foreach (BarCommandLink sourceCommandLink in sourceCommandLinks)
		{
			int matchIndex = -1;
			for (int i = 0; i < targetCommandLinks.Count; i++)
			{
				if (targetCommandLinks[i].MergeKeyResolved == sourceCommandLink.MergeKeyResolved && !targetCommandLinks[i].IsMergeModified)
				{
					matchIndex = i;
					break;
				}
			}
			bool addsCommandLink = false;
			switch (sourceCommandLink.MergeAction)
			{
			case BarMergeAction.Append:
			case BarMergeAction.Insert:
			case BarMergeAction.InsertAfter:
				addsCommandLink = true;
				switch (sourceCommandLink.MergeAction)
				{
				case BarMergeAction.Append:
					// Append ignores the match and always adds at the end.
					matchIndex = targetCommandLinks.Count;
					break;
				case BarMergeAction.InsertAfter:
					// Insert leaves matchIndex as is, so the clone goes before the match. For a
					// 5-link target with the match at 2, Insert puts it at 2 and InsertAfter at 3;
					// a match at 4 gives 5, which equals Count and appends.
					if (matchIndex != -1)
					{
						// The cap keeps matchIndex + 1 within the list when the match is the last link.
						matchIndex = Math.Min(matchIndex + 1, targetCommandLinks.Count);
					}
					break;
				}
				if (matchIndex != -1)
				{
					BarCommandLink barCommandLink2 = sourceCommandLink.CloneForMerge(mergeGuid);
					// A popup source has its children merged into the clone's own child list, so
					// their merge actions apply below this level. BarExpanderButtonLink is
					// excluded from this recursion here and in the revert.
					if (sourceCommandLink is IBarPopupCommandLink barPopupCommandLink2 && !(sourceCommandLink is BarExpanderButtonLink))
					{
						MergeCommandLinks(barManager, mergeGuid, barPopupCommandLink2.CommandLinks, ((IBarPopupCommandLink)barCommandLink2).CommandLinks);
					}
					targetCommandLinks.Insert(matchIndex, barCommandLink2);
				}
				else
				{
					// Insert or InsertAfter with no match is held back and inserted at the front
					// after the loop.
					barCommandLinkCollection.Add(sourceCommandLink);
				}
				break;
			case BarMergeAction.Remove:
				if (matchIndex != -1)
				{
					targetCommandLinks[matchIndex].MergeGuid = mergeGuid;
					targetCommandLinks[matchIndex].MergeVisible = false;
				}
				break;
			case BarMergeAction.Replace:
				if (matchIndex != -1)
				{
					addsCommandLink = true;
					// The hidden original keeps its place in the list, and inserting the clone at
					// matchIndex moves it one step later, so the clone takes its visible slot.
					targetCommandLinks[matchIndex].MergeGuid = mergeGuid;
					targetCommandLinks[matchIndex].MergeVisible = false;
					BarCommandLink barCommandLink = sourceCommandLink.CloneForMerge(mergeGuid);
					if (sourceCommandLink is IBarPopupCommandLink barPopupCommandLink && !(sourceCommandLink is BarExpanderButtonLink))
					{
						MergeCommandLinks(barManager, mergeGuid, barPopupCommandLink.CommandLinks, ((IBarPopupCommandLink)barCommandLink).CommandLinks);
					}
					targetCommandLinks.Insert(matchIndex, barCommandLink);
				}
				break;
			default:
			{
				if (sourceCommandLink is IBarPopupCommandLink barPopupCommandLink4 && !(sourceCommandLink is BarExpanderButtonLink) && matchIndex != -1 && targetCommandLinks[matchIndex] is IBarPopupCommandLink barPopupCommandLink5)
				{
					MergeCommandLinks(barManager, mergeGuid, barPopupCommandLink4.CommandLinks, barPopupCommandLink5.CommandLinks);
				}
				break;
			}
			}
			// For an added link whose command is not in the manager's Commands, each shortcut is
			// unregistered and then registered again against that command, so the shortcut map
			// points at it.
			if (addsCommandLink && barManager != null && !barManager.Commands.Contains(sourceCommandLink.CommandCore))
			{
				foreach (BarKeyboardShortcut keyboardShortcut in sourceCommandLink.CommandCore.KeyboardShortcuts)
				{
					barManager.NotifyKeyboardShortcutRemoved(keyboardShortcut);
					barManager.NotifyKeyboardShortcutAdded(keyboardShortcut, sourceCommandLink.CommandCore);
				}
			}
		}
		// Inserting at j keeps the deferred links in source order at the start of the target.
		// Pending A and B end up at indexes 0 and 1, ahead of every earlier link.
		for (int j = 0; j < barCommandLinkCollection.Count; j++)
		{
			BarCommandLink pendingCommandLink = barCommandLinkCollection[j];
			BarCommandLink clone = pendingCommandLink.CloneForMerge(mergeGuid);
			if (pendingCommandLink is IBarPopupCommandLink barPopupCommandLink6 && !(pendingCommandLink is BarExpanderButtonLink))
			{
				MergeCommandLinks(barManager, mergeGuid, barPopupCommandLink6.CommandLinks, ((IBarPopupCommandLink)clone).CommandLinks);
			}
			targetCommandLinks.Insert(j, clone);
		}
	}

	/// <summary>
	/// The null tag matches every merge tag, so every merge on the target is undone.
	/// </summary>
	public static void RevertAllMerges(IBarControl targetBarControl)
	{
		RevertMergedCommandLinks(((IBarObject)targetBarControl).BarManager, null, targetBarControl.CommandLinks);
		targetBarControl.Process(new BarProcessEventArgs(BarProcessFlag.Layout, null));
	}

	/// <summary>
	/// Only links tagged with the source's Guid are reverted. A null source gives a null tag and
	/// behaves like RevertAllMerges.
	/// </summary>
	public static void RevertMerge(IBarControl sourceBarControl, IBarControl targetBarControl)
	{
		RevertMergedCommandLinks(((IBarObject)targetBarControl).BarManager, (sourceBarControl != null) ? sourceBarControl.Guid : null, targetBarControl.CommandLinks);
		targetBarControl.Process(new BarProcessEventArgs(BarProcessFlag.Layout, null));
	}

	/// <summary>
	/// Undoes merges recursively. A merge-modified link with a matching tag is removed if
	/// MergeVisible is set, since it is an inserted clone, and restored otherwise, since it is a
	/// hidden original. Shortcut registrations follow: a removed clone's shortcuts are unregistered
	/// when its command is not in Commands, and a restored link's shortcuts are registered again
	/// when its command is.
	/// </summary>
	private static void RevertMergedCommandLinks(BarManager barManager, string mergeGuid, BarCommandLinkCollection commandLinks)
	{
		// The loop runs backwards so RemoveAt does not shift links that are still to be visited.
		for (int index = commandLinks.Count - 1; index >= 0; index--)
		{
			BarCommandLink barCommandLink = commandLinks[index];
			IBarPopupCommandLink barPopupCommandLink = barCommandLink as IBarPopupCommandLink;
			if (barPopupCommandLink != null && !(barCommandLink is BarExpanderButtonLink))
			{
				// Popup children are reverted before the link itself, including links that are not
				// merge-modified, because a popup that was merged into can hold clones.
				RevertMergedCommandLinks(barManager, mergeGuid, barPopupCommandLink.CommandLinks);
			}
			if (!barCommandLink.IsMergeModified)
			{
				continue;
			}
			if (mergeGuid != null && barCommandLink.MergeGuid != mergeGuid)
			{
				continue;
			}
			if (barCommandLink.MergeVisible)
			{
				commandLinks.RemoveAt(index);
				if (barManager != null && !barManager.Commands.Contains(barCommandLink.CommandCore))
				{
					foreach (BarKeyboardShortcut keyboardShortcut2 in barCommandLink.CommandCore.KeyboardShortcuts)
					{
						barManager.NotifyKeyboardShortcutRemoved(keyboardShortcut2);
					}
				}
			}
			else
			{
				barCommandLink.MergeGuid = null;
				barCommandLink.MergeVisible = true;
				if (barManager != null && barManager.Commands.Contains(barCommandLink.CommandCore))
				{
					foreach (BarKeyboardShortcut keyboardShortcut in barCommandLink.CommandCore.KeyboardShortcuts)
					{
						barManager.NotifyKeyboardShortcutAdded(keyboardShortcut, barCommandLink.CommandCore);
					}
				}
			}
		}
	}

	/// <summary>
	/// Finishes a customize drag. A move takes the link out of its old place first, then inserts it
	/// at customizeDropTarget. Dropping onto the source link itself does nothing.
	/// </summary>
	internal void CustomizeCompleteDrop(BarCommandLink commandLink, bool move)
	{
		if (customizeDropTarget != null && customizeDropTarget.OverSourceCommandLink)
		{
			return;
		}
		IBarControl barControl = null;
		int oldIndex = -1;
		if (move)
		{
			barControl = commandLink.BarControl;
			if (barControl != null)
			{
				oldIndex = barControl.CommandLinks.IndexOf(commandLink);
				// When the moved link started a group, the group start passes to the next visible
				// link so the separator stays after the link is gone.
				if (commandLink.BeginAGroup)
				{
					int nextVisibleIndex = barControl.CommandLinks.FindNextVisibleCommandLink(oldIndex);
					if (nextVisibleIndex != -1)
					{
						barControl.CommandLinks[nextVisibleIndex].BeginAGroup = true;
					}
				}
				barControl.CommandLinks.Remove(commandLink);
			}
			IBarPopupCommandLink barPopupCommandLink = commandLink.OwnerCommandLink as IBarPopupCommandLink;
			// A link inside a popup is also removed from its owner popup link's collection, so
			// both lists stay in step.
			barPopupCommandLink?.CommandLinks.Remove(commandLink);
		}
		// With no target, a move just removes the link and only the old bar is laid out again; a
		// non-move does nothing.
		if (customizeDropTarget == null)
		{
			if (barControl != null)
			{
				barControl.Process(new BarProcessEventArgs(BarProcessFlag.Layout, null));
			}
			return;
		}
		int insertIndex = 0;
		if (customizeDropTarget.CommandLink != null)
		{
			// The index is read after any removal, so a move within the same bar uses positions in
			// the shortened list.
			insertIndex = customizeDropTarget.BarControl.CommandLinks.IndexOf(customizeDropTarget.CommandLink);
			if (!customizeDropTarget.Before)
			{
				insertIndex++;
			}
		}
		if (!move)
		{
			// A non-move drop places a new link, and the created event is raised before it is
			// inserted.
			OnCustomizeCommandLinkCreated(new BarCommandLinkEventArgs(this, commandLink));
		}
		IBarPopupCommandLink barPopupCommandLink2 = customizeDropTarget.BarControl.OwnerCommandLink as IBarPopupCommandLink;
		barPopupCommandLink2?.CommandLinks.Insert(insertIndex, commandLink);
		customizeDropTarget.BarControl.CommandLinks.Insert(insertIndex, commandLink);
		// Dropping just before a link that starts a group takes over the group start, so the new
		// link opens the group.
		if (customizeDropTarget.Before && (customizeDropTarget.CommandLink?.BeginAGroup ?? false))
		{
			commandLink.BeginAGroup = true;
			customizeDropTarget.CommandLink.BeginAGroup = false;
		}
		else
		{
			commandLink.BeginAGroup = false;
		}
		customizeDropTarget.BarControl.Process(new BarProcessEventArgs(BarProcessFlag.Layout, null));
		// When the link came from a different bar, that bar is laid out too.
		if (barControl != null && customizeDropTarget.BarControl != barControl)
		{
			barControl.Process(new BarProcessEventArgs(BarProcessFlag.Layout, null));
		}
		SetCustomizeSelectedCommandLink(commandLink);
		// The field is cleared directly, skipping the setter, so this causes no invalidation.
		customizeDropTarget = null;
	}

	/// <summary>
	/// Setting the same target again, or null over null, does nothing. Otherwise the old and new
	/// bar controls are each invalidated once, or a single control when both are the same.
	/// </summary>
	internal BarCustomizeDropTarget CustomizeDropTarget
	{
		get
		{
			return customizeDropTarget;
		}
		set
		{
			if ((value == null && customizeDropTarget == null) || (customizeDropTarget != null && customizeDropTarget.Equals(value)))
			{
				return;
			}
			BarCustomizeDropTarget previousDropTarget = customizeDropTarget;
			customizeDropTarget = value;
			if (previousDropTarget != null)
			{
				if (customizeDropTarget == null || previousDropTarget.BarControl == customizeDropTarget.BarControl)
				{
					previousDropTarget.BarControl.Invalidate(InvalidationLevels.All, InvalidationTypes.Display);
					return;
				}
				previousDropTarget.BarControl.Invalidate(InvalidationLevels.All, InvalidationTypes.Display);
				customizeDropTarget.BarControl.Invalidate(InvalidationLevels.All, InvalidationTypes.Display);
			}
			else
			{
				customizeDropTarget.BarControl.Invalidate(InvalidationLevels.All, InvalidationTypes.Display);
			}
		}
	}

	/// <summary>
	/// The row comes from adding up the row ascents. Horizontal rows stack down from bounds.Top and
	/// vertical columns go left from bounds.Right. For ascents 20 and 20, Top 100 and Y 125, row 0
	/// ends at 120 and row 1 at 140, so row 1 is chosen. A point past every row is capped to the
	/// last row.
	/// </summary>
	internal static BarCustomizeDropTarget CustomizeHitTestForCustomizeDropTarget(IBarControl dropTargetBarControl, BarCommandLink sourceCommandLink, ArrayList commandLinkRowAscents, Rectangle bounds, Point point)
	{
		bool isRightToLeft = dropTargetBarControl.IsRightToLeft;
		int rowIndex = 0;
		int ascentSum = 0;
		for (rowIndex = 0; rowIndex < commandLinkRowAscents.Count; rowIndex++)
		{
			ascentSum += (int)commandLinkRowAscents[rowIndex];
			if (dropTargetBarControl.LayoutOrientation == Orientation.Horizontal)
			{
				if (point.Y < bounds.Top + ascentSum)
				{
					break;
				}
			}
			else if (point.X >= bounds.Right - ascentSum)
			{
				break;
			}
		}
		rowIndex = Math.Min(commandLinkRowAscents.Count - 1, rowIndex);
		BarCommandLink barCommandLink = null;
		BarCommandLink barCommandLink2 = null;
		bool before = true;
		// Visible links are walked in order, and barCommandLink keeps the last link the pointer is
		// past. The leading half is the left half of a link (right half in right-to-left) or its
		// top half. The first link whose leading half holds the pointer sets the result: before
		// it, or after the previous link in the two cases tested below.
		foreach (BarCommandLink commandLink in dropTargetBarControl.CommandLinks)
		{
			if (!commandLink.VisibleCore)
			{
				continue;
			}
			if (commandLink.LayoutRowIndex == rowIndex)
			{
				Rectangle screenBounds = commandLink.ScreenBounds;
				bool isInLeadingHalf = (dropTargetBarControl.LayoutOrientation == Orientation.Horizontal && ((isRightToLeft && point.X > screenBounds.Right - screenBounds.Width / 2) || (!isRightToLeft && point.X < screenBounds.Left + screenBounds.Width / 2))) || (dropTargetBarControl.LayoutOrientation == Orientation.Vertical && point.Y < screenBounds.Top + screenBounds.Height / 2);
				if (!isInLeadingHalf)
				{
					barCommandLink = commandLink;
					continue;
				}
				if (barCommandLink != null)
				{
					if (!commandLink.BeginAGroup)
					{
						// If the previous link is the drag source, the target becomes after the
						// source, which marks a drop onto itself.
						if (barCommandLink == sourceCommandLink)
						{
							barCommandLink2 = barCommandLink;
							before = false;
							break;
						}
					}
					else if (barCommandLink.LayoutRowIndex == rowIndex && ((dropTargetBarControl.LayoutOrientation == Orientation.Horizontal && ((isRightToLeft && point.X > screenBounds.Right - (commandLink.Bounds.Left - barCommandLink.Bounds.Right) / 2) || (!isRightToLeft && point.X < screenBounds.Left + (commandLink.Bounds.Left - barCommandLink.Bounds.Right) / 2))) || (dropTargetBarControl.LayoutOrientation == Orientation.Vertical && point.Y < screenBounds.Top - (commandLink.Bounds.Top - barCommandLink.Bounds.Bottom) / 2)))
					{
						// For a link that begins a group, pointing within the first half of the
						// gap before it targets after the previous link, so the drop stays in the
						// earlier group.
						barCommandLink2 = barCommandLink;
						before = false;
						break;
					}
				}
				barCommandLink2 = commandLink;
				before = true;
				break;
			}
			// A link in a later row ends the scan, and links in earlier rows just become the
			// previous link.
			if (commandLink.LayoutRowIndex > rowIndex)
			{
				break;
			}
			barCommandLink = commandLink;
		}
		// When the pointer is past every link's leading half in the row, the drop goes after the
		// last link seen.
		if (barCommandLink2 == null && barCommandLink != null)
		{
			barCommandLink2 = barCommandLink;
			before = false;
		}
		return new BarCustomizeDropTarget(dropTargetBarControl, barCommandLink2, before, sourceCommandLink != null && barCommandLink2 == sourceCommandLink);
	}

	/// <summary>
	/// Climbs from the control under the mouse to a bar container and resolves the bar control
	/// inside it. Other managers' bars are rejected, as are standalone ToolBars outside design mode
	/// and points beside a floating toolbar. It then stores the hit test as CustomizeDropTarget;
	/// every false return clears it.
	/// </summary>
	internal bool CustomizeIsOverValidDropTarget(BarCommandLink sourceCommandLink)
	{
		Point mousePosition = Control.MousePosition;
		Control control = NativeMethods.ControlFromPoint(mousePosition.X, mousePosition.Y);
		if (control == null)
		{
			CustomizeDropTarget = null;
			return false;
		}
		while (control != null && !(control is BarDockArea) && !(control is ToolBar) && !(control is BarMenuControl) && !(control is DockableToolBarFloatingContainerForm.DockableToolBarFloatingContainer))
		{
			control = control.Parent;
		}
		IBarControl barControl = null;
		if (control is BarDockArea barDockArea)
		{
			if (barDockArea.BarManager != this)
			{
				CustomizeDropTarget = null;
				return false;
			}
			DockableToolBar dockableToolBar = barDockArea.HitTestForDockableToolBar(barDockArea.PointToClient(mousePosition));
			if (dockableToolBar == null)
			{
				CustomizeDropTarget = null;
				return false;
			}
			barControl = dockableToolBar;
		}
		else if (control is ToolBar toolBar)
		{
			if (toolBar.BarManager != this)
			{
				CustomizeDropTarget = null;
				return false;
			}
			if (!DesignMode)
			{
				CustomizeDropTarget = null;
				return false;
			}
			barControl = toolBar;
		}
		else if (control is BarMenuControl barMenuControl)
		{
			if (((IBarObject)barMenuControl).BarManager != this)
			{
				CustomizeDropTarget = null;
				return false;
			}
			barControl = barMenuControl;
		}
		else if (control is DockableToolBarFloatingContainerForm.DockableToolBarFloatingContainer dockableToolBarFloatingContainer)
		{
			DockableToolBar toolBar2 = dockableToolBarFloatingContainer.ToolBar;
			Rectangle bounds = toolBar2.Bounds;
			if (!bounds.Contains(control.PointToClient(mousePosition)))
			{
				CustomizeDropTarget = null;
				return false;
			}
			barControl = toolBar2;
		}
		if (barControl == null)
		{
			CustomizeDropTarget = null;
			return false;
		}
		// It is assigned through the property so the bars are invalidated, then checked through
		// the field.
		CustomizeDropTarget = barControl.HitTestForCustomizeDropTarget(sourceCommandLink, mousePosition);
		if (customizeDropTarget == null)
		{
			CustomizeDropTarget = null;
			return false;
		}
		// Hovering over another link can open its popup, so the drag can go into a submenu.
		// Otherwise that link's bar control is made active, and other popups are closed first if
		// it was not active.
		if (customizeDropTarget.CommandLink != null && !customizeDropTarget.CommandLink.HasActivePopup && customizeDropTarget.CommandLink != sourceCommandLink)
		{
			if (customizeDropTarget.CommandLink is IBarPopupCommandLink barPopupCommandLink && barPopupCommandLink.CanPopupInCustomizeMode)
			{
				Rectangle screenBounds = customizeDropTarget.CommandLink.ScreenBounds;
				if (screenBounds.Contains(mousePosition))
				{
					barPopupCommandLink.ShowPopup();
					return true;
				}
			}
			IBarControl barControl2 = customizeDropTarget.CommandLink.BarControl;
			if (!BarPopupManager.Instance.IsActiveBarControl(barControl2))
			{
				BarPopupManager.Instance.CloseAllPopups(BarPopupCloseReason.CloseCalled, true);
			}
			BarPopupManager.Instance.SetActiveBarControl(control, barControl2);
		}
		return true;
	}

	/// <summary>
	/// Forwards to the top dock area, and does nothing when there is none.
	/// </summary>
	internal void CustomizeMenuControlCommandLinkDrag(BarCommandLink commandLink)
	{
		topBarDockArea?.CustomizeCommandLinkDrag(commandLink);
	}

	internal void NotifyPopupMenuAdded(PopupMenu popupMenu)
	{
	}

	internal void NotifyPopupMenuRemoved(PopupMenu popupMenu)
	{
	}

	internal void NotifyDockableToolBarAdded(DockableToolBar toolBar)
	{
		// The first MenuBar added becomes mainMenuBar, unless isLoading is set or mainMenuBar is already assigned.
		if (!isLoading && mainMenuBar == null)
		{
			MenuBar menuBar = toolBar as MenuBar;
			if (menuBar != null)
			{
				mainMenuBar = menuBar;
			}
		}
	}

	internal void NotifyDockableToolBarRemoved(DockableToolBar toolBar)
	{
		// The bar is hidden before the mainMenuBar reference is cleared.
		ToolBarHide(toolBar, true, false);
		if (mainMenuBar == toolBar)
		{
			mainMenuBar = null;
		}
	}

	internal void NotifyStandaloneToolBarAdded(ToolBar toolBar)
	{
		// Duplicates are ignored, so adding the same toolbar twice leaves one entry.
		if (!toolBars.Contains(toolBar))
		{
			toolBars.Add(toolBar);
		}
	}

	internal void NotifyStandaloneToolBarRemoved(ToolBar toolBar)
	{
		if (toolBars.Contains(toolBar))
		{
			toolBars.Remove(toolBar);
		}
	}
}
