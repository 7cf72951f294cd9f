/*
 * Builds a tabbed dialog that edits one bar manager's toolbars, the commands offered for dragging,
 * and keyboard shortcuts. Every list is filled from the manager and rebuilt after each edit, so
 * the manager stays the single source of state. Selecting an item in one list raises
 * SelectedIndexChanged, and the handler fills the dependent list or updates the buttons. Changes
 * go to the manager as soon as they are made, and closing the form only ends customize mode. The
 * constructor must create the controls, then hand over the manager, then fill the lists, in that
 * order.
 */
using QuaneniaSoftware.Win32;
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

namespace QuaneniaSoftware.UI.WinForms.Controls.Bars
{
	/// <summary>
	/// Represents a dialog box that can be used to customize a bar manager.
	/// </summary>
	internal class BarCustomizeForm : DpiAwareForm
	{
		#region Fields
		
		/// <summary>
		/// The manager that every list reads from and every edit writes to. It is set once in the
		/// constructor and shared with the command list box.
		/// </summary>
		private readonly BarManager				barManager;
		/// <summary>
		/// Used for the "currently assigned to" entries: {0} is the command's full name and {1} is
		/// the shortcut's description.
		/// </summary>
		private	const string					keyFormat = "{0} ({1})";

		#region Designer Fields

		/// <summary>
		/// Disposed with the form when it is not null.
		/// </summary>
		private	IContainer				components;
		private	Button					buttonClose;
		private	TabControl				tabControl;
		private	TabPage					tabPageUI;
		private	Button					deleteToolBarButton;
		private	Button					buttonNewToolBar;
		private	CheckedListBox			checkedListBoxToolBars;
		private	TabPage					tabPageBasic;
		private	BarCommandListBox		commandListBox;
		private	Label					labelToolBars;
		private	Button					renameToolBarButton;
		private	Button					resetToolBarButton;
		private	ListBox					listBoxCategories;
		private	Label					labelObjects;
		private	Label					labelStandardToolbars;
		private	Label					labelCommandFilter;
		private	Label					labelObject;
		private	Label					objectLabel;
		private	Button					modifySelectionButton;
		private	TabPage					tabPageAccelerators;
		private	Label					labelKeyList;
		private	TextBox					textBoxCommandFilter;
		/// <summary>
		/// Holds command full names as strings, not command objects. Handlers use the selected text
		/// to look the command up again in the manager.
		/// </summary>
		private	ListBox					keyListObjects;
		private	ComboBox				comboBoxKeys;
		private	Button					deleteButton;
		/// <summary>
		/// Entry 0 is the placeholder for no mode, and the manager's modes follow it.
		/// </summary>
		private	ComboBox				comboBoxShortcuts;
		private	Button					keyButton;
		private	ComboBox				comboBoxKeyUsage;
		/// <summary>
		/// Supplies the chord key and key for new shortcuts. Its text is non-empty only while keys
		/// have been entered.
		/// </summary>
		private	BarKeyboardShortcutTextBox	keyBox;
		private	Label					labelKeyUsage;
		private	Label					labelNewShortcut;
		private	Label					labelModes;
		private	Label					labelShortcutsForCommand;
		private	TableLayoutPanel		panelLeft;
		private	TableLayoutPanel		panelToolBars;
		private FlowLayoutPanel			panelLeftTable;
		private	TableLayoutPanel		panelBasic;
		private	Panel					objectPanel;
		private	TableLayoutPanel		panelCommands;
		private Panel					panelRightTable;
		private	TableLayoutPanel		panelUIBottom;

		#endregion

		#endregion

		#region Methods

		/// <summary>
		/// Initializes a new instance of the <see cref="BarCustomizeForm"/> class.
		/// </summary>
		public BarCustomizeForm(BarManager barManager)
		{
			// Runs first so that every control exists before the manager is assigned and the lists
			// are filled.
			this.InitializeComponent();
			// The list box and this form share one manager; it must be set before _Initialize
			// fills the lists.
			this.commandListBox.BarManager = this.barManager = barManager;
			this._Initialize();
		}

		/// <summary>
		/// Widens only the drop-down part of the mode box to fit the longest entry, capped at three
		/// times the box width. For a 116-pixel box whose longest entry measures 300 pixels with a
		/// 17-pixel scrollbar, the width becomes 317. An entry measuring 400 pixels would give 417,
		/// which is capped at 348.
		/// </summary>
		void comboBoxShortcuts_DropDown(object sender, EventArgs e)
		{
			// Get max width
			int maxWidth = this.comboBoxShortcuts.Width, scrollbarWidth;
			Font font = this.comboBoxShortcuts.Font;
			// The scrollbar width is added only when the list has more items than fit in the
			// drop-down.
			if (this.comboBoxShortcuts.Items.Count <= this.comboBoxShortcuts.MaxDropDownItems) scrollbarWidth = 0;
			else scrollbarWidth = SystemInformation.VerticalScrollBarWidth;
			// The box's own width is the starting value, so the drop-down never becomes narrower
			// than the box.
			foreach (string key in this.comboBoxShortcuts.Items)
				maxWidth = Math.Max(maxWidth, TextRenderer.MeasureText(key, font).Width + scrollbarWidth);

			// Set new width
			this.comboBoxShortcuts.DropDownWidth = Math.Min(maxWidth, this.comboBoxShortcuts.Width * 3);
		}

		/// <summary>
		/// Initialize.
		/// </summary>
		private void _Initialize()
		{
			// Give the tab pages a window background
			if (VisualStyleRenderer.IsSupported)
			{
				// Runs only when visual styles are supported; otherwise the pages keep their
				// default background.
				foreach (TabPage page in this.tabControl.TabPages)
					page.BackColor = System.Drawing.SystemColors.Window;
			}

			// Setting the selected index in these fills raises SelectedIndexChanged. That updates
			// the toolbar buttons and, through the category handler, fills the command list.
			this.ShowToolBars(0);
			this.ShowCategories();

			// The placeholder is added before the modes so that it always stays at index 0.
			this.comboBoxShortcuts.Items.Add(ResourcesUI.GetString(ResourcesUISpellingConstants.BarNoneComboBoxEntry));
			// Index 0 is always the placeholder entry, so the mode entries start at index 1.
			if (this.barManager.Modes.Count > 0) this.comboBoxShortcuts.Items.AddRange(this.barManager.Modes.ToArray());
			// New shortcuts therefore start with no mode until the user picks one.
			this.comboBoxShortcuts.SelectedIndex = 0;
		}

		/// <summary>
		/// Fills the command list with the commands of the selected category.
		/// </summary>
		private void ShowCommands(int selectedIndex)
		{
			// With no category selected, every command that can be created by customizing is
			// shown.
			string selectedCategory = null;
			// The list shows localized category text, so the comparison below uses the localized
			// name of each command's category.
			if (this.listBoxCategories.SelectedIndex != -1)
				selectedCategory = this.listBoxCategories.Text;

			this.commandListBox.Items.Clear();

			// Matching commands are collected first so that they can be sorted once and added in
			// one call.
			ArrayList commands = new ArrayList();
			foreach (BarCommand command in this.barManager.Commands)
			{
				if (!command.CanCustomizeCreate) continue;

				string category = command.Category;
				// A category with no entry in the localization map is shown under its raw name.
				if (this.barManager.CategoryLocalization.ContainsKey(category))
					category = this.barManager.CategoryLocalization[category];

				// The localized category is compared with the list text, ignoring case.
				if ((selectedCategory == null) || (String.Compare(category, selectedCategory, true) == 0))
					commands.Add(command);
			}

			object[] items = commands.ToArray();
			// Sorts by CommandComparer, so the list order follows the shown text rather than the
			// manager's order.
			Array.Sort(items, new CommandComparer());
			this.commandListBox.Items.AddRange(items);

			// The caller's index is kept when it is in range. The category handler always passes
			// 0, which selects the first command.
			if (this.commandListBox.Items.Count > 0)
			{
				// An index past the end selects the last command; an empty list leaves nothing
				// selected.
				if (selectedIndex < this.commandListBox.Items.Count)
					this.commandListBox.SelectedIndex = selectedIndex;
				else
					this.commandListBox.SelectedIndex = this.commandListBox.Items.Count - 1;
			}
		}

		/// <summary>
		/// Fills the category list.
		/// </summary>
		private void ShowCategories()
		{
			// Text is read before Clear because clearing drops the selection.
			string selectedCategory = this.listBoxCategories.Text;
			this.listBoxCategories.Items.Clear();

			// Only categories the manager reports as customizable are listed.
			string[] categories = this.barManager.GetCustomizableCategories();
			for (int index = 0; index < categories.Length; index++)
			{
				string category = categories[index];
				if (this.barManager.CategoryLocalization.ContainsKey(category))
					category = this.barManager.CategoryLocalization[category];

				this.listBoxCategories.Items.Add(category);
				// The saved text is compared with the unlocalized name, so a localized category is
				// not reselected after a refill and falls back to index 0. The loop also stops at
				// the first match, leaving later categories out of the list.
				if (categories[index] == selectedCategory)
				{
					this.listBoxCategories.SelectedIndex = index;
					break;
				}
			}

			// When nothing was reselected, the first category is chosen, and its
			// SelectedIndexChanged fills the command list.
			if ((this.listBoxCategories.SelectedIndex == -1) && (this.listBoxCategories.Items.Count > 0))
				this.listBoxCategories.SelectedIndex = 0;
		}

		/// <summary>
		/// Fills the toolbar list.
		/// </summary>
		private void ShowToolBars(int selectedIndex)
		{
			// Clear also drops the selection, so no row is selected while the list is refilled.
			this.checkedListBoxToolBars.Items.Clear();
			// Each row shows the toolbar's TitleBarText, while the items themselves stay toolbar
			// objects.
			this.checkedListBoxToolBars.DisplayMember = "TitleBarText";
			foreach (DockableToolBar toolBar in this.barManager.DockableToolBars)
			{
				int index = this.checkedListBoxToolBars.Items.Add(toolBar);
				// Checking a row raises ItemCheck. With no row selected during the refill, the
				// handler returns without changing the toolbar.
				this.checkedListBoxToolBars.SetItemChecked(index, toolBar.Active);
			}

			if (this.checkedListBoxToolBars.Items.Count > 0)
			{
				// A value of -1, as passed after creating a toolbar, or any out-of-range index
				// selects the last row, which is where a newly added toolbar appears.
				if ((selectedIndex >= 0) && (selectedIndex < this.checkedListBoxToolBars.Items.Count))
					this.checkedListBoxToolBars.SelectedIndex = selectedIndex;
				else
					this.checkedListBoxToolBars.SelectedIndex = this.checkedListBoxToolBars.Items.Count - 1;
			}
		}

		/// <summary>
		/// Lists the commands that already use the key combination entered.
		/// </summary>
		private void SetKeys()
		{
			// Cleared first, so an empty key box leaves the usage list empty.
			this.comboBoxKeyUsage.Items.Clear();
			if (this.keyBox.Text.Length > 0)
			{
				foreach (BarCommand command in this.barManager.Commands)
				{
					foreach (BarKeyboardShortcut shortcut in command.KeyboardShortcuts)
					{
						// A shortcut matches on chord key and key only, so uses in every mode are
						// listed.
						if ((this.keyBox.ChordKey == shortcut.ChordKey) && (this.keyBox.Key == shortcut.Key))
							this.comboBoxKeyUsage.Items.Add(String.Format(keyFormat, command.FullName, shortcut.Description));
					}
				}

				// Selects the first use so the box shows text without being opened.
				if (this.comboBoxKeyUsage.Items.Count > 0)
					this.comboBoxKeyUsage.SelectedIndex = 0;
			}
		}

		/// <summary>
		/// Lists the keyboard shortcuts of the selected command.
		/// </summary>
		private void ShowKeyboardShortcuts()
		{
			// Cleared first, so when no command is selected the shortcut list stays empty and
			// Remove is disabled.
			this.comboBoxKeys.Items.Clear();
			if (this.keyListObjects.SelectedIndex != -1)
			{
				// The command is looked up by its full name, which is the text shown in this list.
				BarCommand command = this.barManager.Commands[this.keyListObjects.Text];
				// A name with no matching command leaves the list empty.
				if (command != null)
				{
					// Shortcut objects are stored, and the box's DisplayMember shows each one's
					// Key property. OnDeleteButtonClick casts the selected item back to a
					// shortcut.
					foreach (BarKeyboardShortcut shortcut in command.KeyboardShortcuts)
						this.comboBoxKeys.Items.Add(shortcut);
				}
			}

			if (this.comboBoxKeys.Items.Count > 0)
				this.comboBoxKeys.SelectedIndex = 0;
			// Remove is enabled only while a shortcut is selected.
			this.deleteButton.Enabled = (this.comboBoxKeys.SelectedIndex != -1);
		}

		/// <summary>
		/// Fills the command list of the keyboard page using the filter text.
		/// </summary>
		private void SetFilter()
		{
			// The filter is a case-insensitive substring match on the full name; an empty or blank
			// filter lists every command whose keyboard shortcuts can be customized.
			string filter = this.textBoxCommandFilter.Text.Trim().ToUpper();
			// Rebuilt from scratch on every change to the filter text. For example, the filter "
			// op " becomes "OP" and matches any full name containing "op" in any case.
			this.keyListObjects.Items.Clear();
			foreach (BarCommand command in this.barManager.Commands)
			{
				// Commands whose shortcuts cannot be customized are never listed, whatever the
				// filter.
				if (!command.CanCustomizeKeyboardShortcuts) continue;

				if ((filter.Length == 0) || (command.FullName.ToUpper().IndexOf(filter) != -1))
					this.keyListObjects.Items.Add(command.FullName);
			}

			// The list is sorted, so index 0 is the first name alphabetically. Selecting it fills
			// the shortcut list for that command.
			if (this.keyListObjects.Items.Count > 0)
				this.keyListObjects.SelectedIndex = 0;
		}

		/// <summary>
		/// Updates the toolbar buttons for the selected toolbar.
		/// </summary>
		private void UpdateToolBarButtons()
		{
			// The value is null when no row is selected, and then all three buttons are disabled.
			DockableToolBar toolBar = (DockableToolBar)this.checkedListBoxToolBars.SelectedItem;
			// Only custom toolbars can be renamed or deleted; only built-in ones can be reset.
			this.renameToolBarButton.Enabled = (toolBar != null) && (toolBar.CreationStyle == DockableToolBarCreationStyle.Custom);
			this.deleteToolBarButton.Enabled = (toolBar != null) && (toolBar.CreationStyle == DockableToolBarCreationStyle.Custom);
			this.resetToolBarButton.Enabled = (toolBar != null) && (toolBar.CreationStyle != DockableToolBarCreationStyle.Custom);
		}

		/// <summary>
		/// Called when a key combination is added.
		/// </summary>
		private void OnKeyButtonClick(object sender, EventArgs e)
		{
			// Create a new shortcut
			BarCommand command = this.barManager.Commands[this.keyListObjects.Text];
			// Nothing happens when no command is selected, because the lookup by empty text finds
			// no command.
			if (command == null) return;

			// The placeholder entry at index 0 stands for no mode and becomes a null mode; any
			// other entry is used as the mode name.
			BarKeyboardShortcut shortcut = new BarKeyboardShortcut((this.comboBoxShortcuts.Text != ResourcesUI.GetString(ResourcesUISpellingConstants.BarNoneComboBoxEntry) ? this.comboBoxShortcuts.Text : null), this.keyBox.ChordKey, this.keyBox.Key);
			// An identical shortcut already on the command is ignored without a message.
			if (command.KeyboardShortcuts.Contains(shortcut)) return;

			// Protected shortcuts are refused before the chord checks, and the command's shortcuts
			// stay unchanged.
			if (this.barManager.IsShortcutProtected(shortcut))
			{
				MessageBox.Show(this, String.Format(ResourcesUI.GetString(ResourcesUISpellingConstants.BarShortcutProtectedError), shortcut.ToString()), ResourcesWin32.GetString(ResourcesWin32SpellingConstants.WinFormsDefaultCaption), MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return;
			}

			// A key used as a chord start cannot also be a standalone shortcut in the same mode,
			// and the reverse, so each case checks the opposite use.
			if (shortcut.ChordKey != Keys.None)
			{
				if (this.barManager.IsKeyStandalone(shortcut.Mode, shortcut.ChordKey))
				{
					MessageBox.Show(this, String.Format(ResourcesUI.GetString(ResourcesUISpellingConstants.BarKeyboardShortcutInvalidChordMessage), BarKeyboardShortcut.GetKeyString(shortcut.ChordKey)), ResourcesUI.GetString(ResourcesUISpellingConstants.BarKeyboardShortcutInvalidChordTitle), MessageBoxButtons.OK, MessageBoxIcon.Warning);
					return;
				}
			}
			else if (this.barManager.IsKeyAChordStart(shortcut.Mode, shortcut.Key))
			{
				MessageBox.Show(this, String.Format(ResourcesUI.GetString(ResourcesUISpellingConstants.BarKeyboardShortcutInvalidStandaloneMessage), BarKeyboardShortcut.GetKeyString(shortcut.Key)), ResourcesUI.GetString(ResourcesUISpellingConstants.BarKeyboardShortcutInvalidChordTitle), MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return;
			}

			// The shortcut is added only after every check has passed, and it takes effect at once
			// without an apply step.
			command.KeyboardShortcuts.Add(shortcut);
			this.ShowKeyboardShortcuts();
			// The list is rebuilt first so that the new shortcut can be selected in it; the key
			// box is then cleared and the usage list refreshed for the empty entry.
			this.comboBoxKeys.SelectedItem = shortcut;
			// Clearing the key box makes the next shortcut start from an empty entry.
			this.keyBox.ClearKeys();
			this.SetKeys();
		}

		/// <summary>
		/// Called when the selected category changes.
		/// </summary>
		private void OnCategoryListSelectedIndexChanged(object sender, EventArgs e)
		{
			// Index 0 selects the first command of the newly chosen category.
			this.ShowCommands(0);
		}

		/// <summary>
		/// Called when the Close button is clicked.
		/// </summary>
		private void OnCloseButtonClick(object sender, EventArgs e)
		{
			this.Close();
		}

		/// <summary>
		/// Called when a key assignment is deleted.
		/// </summary>
		private void OnDeleteButtonClick(object sender, EventArgs e)
		{
			// Remove the shortcut
			if (this.comboBoxKeys.SelectedItem != null)
			{
				// The combo box holds only shortcut objects, so the cast matches what
				// ShowKeyboardShortcuts adds.
				BarKeyboardShortcut shortcut = (BarKeyboardShortcut)this.comboBoxKeys.SelectedItem;
				// A protected shortcut is kept and a warning is shown, using the same check as
				// when shortcuts are added.
				if (!this.barManager.IsShortcutProtected(shortcut))
				{
					// The command is looked up again by the list text, and the list is then
					// refreshed so it matches the command's shortcuts.
					this.barManager.Commands[this.keyListObjects.Text].KeyboardShortcuts.Remove(shortcut);
					this.ShowKeyboardShortcuts();
					this.SetKeys();
				}
				else MessageBox.Show(this, String.Format(ResourcesUI.GetString(ResourcesUISpellingConstants.BarShortcutProtectedError), shortcut.ToString()), ResourcesWin32.GetString(ResourcesWin32SpellingConstants.WinFormsDefaultCaption), MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
		}

		/// <summary>
		/// Called when the selected command of the keyboard page changes.
		/// </summary>
		private void OnKeyListObjectsSelectedIndexChanged(object sender, EventArgs e)
		{
			this.ShowKeyboardShortcuts();
		}

		/// <summary>
		/// Assign is enabled only while keys are entered. The usage list follows every change of
		/// the entry.
		/// </summary>
		void OnKeyBox_TextChanged(object sender, EventArgs e)
		{
			this.keyButton.Enabled = (this.keyBox.Text.Length > 0);
			this.SetKeys();
		}

		/// <summary>
		/// Called when the filter should be updated.
		/// </summary>
		private void OnObjectFilterChanged(object sender, EventArgs e)
		{
			this.SetFilter();
		}

		private void OnTabControl_SelectedIndexChanged(object sender, EventArgs e)
		{
			// The keyboard list is filled only when its tab is shown, which also resets its
			// selection to the first command.
			if (this.tabControl.SelectedTab == tabPageAccelerators) this.SetFilter();
		}

		/// <summary>
		/// Called when the toolbar selection changes.
		/// </summary>
		private void OnToolBarListSelectedIndexChanged(object sender, EventArgs e)
		{
			// Keeps Rename, Delete and Reset in line with the kind of toolbar that is now
			// selected.
			this.UpdateToolBarButtons();
		}

		private void OnToolBarList_ItemCheck(object sender, ItemCheckEventArgs e)
		{
			// The row index is saved before any removal so that a nearby row can be reselected
			// afterwards.
			int index = this.checkedListBoxToolBars.SelectedIndex;
			DockableToolBar selectedToolBar = (DockableToolBar)checkedListBoxToolBars.SelectedItem;

			// No selected row, as during a refill, means there is no toolbar to apply the change
			// to.
			if (selectedToolBar == null) return;

			// A toolbar that cannot be closed is forced back to checked before the message is
			// shown, so the check box never shows it hidden.
			if ((!selectedToolBar.CanCloseResolved) && (e.NewValue == CheckState.Unchecked))
			{
				e.NewValue = CheckState.Checked;
				MessageBox.Show(this, String.Format(ResourcesUI.GetString(ResourcesUISpellingConstants.BarCannotCloseToolBar), selectedToolBar.TitleBarText), ResourcesUI.GetString(ResourcesUISpellingConstants.BarCannotCloseToolBarCaption), MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return;
			}

			// Toggling the check box applies the visibility at once; there is no apply step when
			// the dialog closes.
			selectedToolBar.Active = e.NewValue == CheckState.Checked;

			// A toolbar that was just shown again stays in the list, so only hiding continues.
			if (selectedToolBar.Active) return;
			// Unchecking can remove the toolbar from the manager; only then is it dropped from the
			// list, otherwise the list keeps it as an inactive entry.
			if (this.barManager.DockableToolBars.Contains(selectedToolBar)) return;

			// The handler is still inside ItemCheck for the row being removed, so the new value is
			// set to the next row's state, which slides into this index once the item is removed.
			if ((e.Index + 1) < checkedListBoxToolBars.Items.Count)
				e.NewValue = checkedListBoxToolBars.GetItemCheckState(e.Index + 1);

			// Removing the row also clears the selection, which the next step restores.
			this.checkedListBoxToolBars.Items.Remove(selectedToolBar);
			// Removing the selected item clears the selection; the old index is kept but capped at
			// the last row, so removing the last of 3 rows selects index 1.
			if (this.checkedListBoxToolBars.SelectedIndex == -1)
				this.checkedListBoxToolBars.SelectedIndex = Math.Min(index, this.checkedListBoxToolBars.Items.Count - 1);
		}

		/// <summary>
		/// Asks for a key, then adds a custom toolbar docked at the top. The refill with -1 selects
		/// the last row, where the new toolbar appears.
		/// </summary>
		private void OnNewToolBar(object sender, EventArgs e)
		{
			// Show the dialog
			using (BarCustomizeNewToolBarForm dlg = new BarCustomizeNewToolBarForm(this.barManager, ResourcesUI.GetString("BarNewToolBarDefaultTitle")))
			{
				dlg.ShowDialog(this);
				// Every result other than Cancel creates the toolbar.
				if (dlg.DialogResult == DialogResult.Cancel) return;

				// Create a new toolbar
				DockableToolBar toolBar = new DockableToolBar(dlg.ToolBarKey);
				// The toolbar is added to the manager before it is marked custom and docked.
				this.barManager.DockableToolBars.Add(toolBar);
				toolBar.CreationStyle = DockableToolBarCreationStyle.Custom;
				// The toolbar is docked at the top row; 1000 and 0 are passed through as given.
				toolBar.DockTo(DockableToolBarPosition.Top, 1000, 0, true);
				// Rebuilt from the manager, so the list also reflects any other changes the add
				// caused.
				this.ShowToolBars(-1);
			}
		}

		/// <summary>
		/// Reached only while a custom toolbar is selected, because UpdateToolBarButtons enables
		/// Rename just then. Only the toolbar's key is changed.
		/// </summary>
		private void OnRenameToolBar(object sender, EventArgs e)
		{
			int index = checkedListBoxToolBars.SelectedIndex;
			DockableToolBar selectedToolBar = (DockableToolBar)checkedListBoxToolBars.SelectedItem;
			using (BarCustomizeNewToolBarForm dlg = new BarCustomizeNewToolBarForm(barManager, ResourcesUI.GetString("BarModifyToolBarDefaultTitle")))
			{
				// Starts the dialog with the current key; on cancel the toolbar is left unchanged.
				dlg.ToolBarKey = selectedToolBar.Key;
				dlg.ShowDialog(this);
				if (dlg.DialogResult == DialogResult.Cancel) return;

				selectedToolBar.Key = dlg.ToolBarKey;
				// The list is rebuilt and the same row is reselected, so the row shows the
				// toolbar's current title text.
				this.ShowToolBars(index);
			}
		}

		/// <summary>
		/// Called when an object's button is clicked.
		/// </summary>
		private void OnObjectButtonClick(object sender, EventArgs e)
		{
			// Passes the button's screen bounds so that the manager can place its menu against the
			// button. The menu acts on the manager's selected command link.
			barManager.ShowCustomizeModifySelectionMenu(this, barManager.CustomizeSelectedCommandLink, modifySelectionButton.RectangleToScreen(modifySelectionButton.ClientRectangle));
		}

		/// <summary>
		/// Removes the selected toolbar after a Yes answer. The refill reuses the old index, so the
		/// next row moves up into the selection. Deleting row 2 of 3 leaves an index past the end,
		/// so the last row, index 1, is selected.
		/// </summary>
		private void OnDeleteToolBarButtonClick(object sender, EventArgs e)
		{
			int index = checkedListBoxToolBars.SelectedIndex;
			if (index == -1) return;

			DockableToolBar toolBar = (DockableToolBar)checkedListBoxToolBars.SelectedItem;
			if (MessageBox.Show(this, String.Format(ResourcesUI.GetString("BarDeleteToolBar"), toolBar.TitleBarText), ResourcesUI.GetString("BarDeleteToolBarDefaultTitle"), MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.No) return;
			barManager.DockableToolBars.Remove(toolBar);
			this.ShowToolBars(index);
		}

		/// <summary>
		/// Resets a toolbar after confirmation and does not rebuild the list, so checked states are
		/// not refreshed here.
		/// </summary>
		private void OnResetToolBarToDefaultButtonClick(object sender, EventArgs e)
		{
			if (checkedListBoxToolBars.SelectedIndex == -1) return;

			DockableToolBar toolBar = (DockableToolBar)checkedListBoxToolBars.SelectedItem;
			if (MessageBox.Show(this, String.Format(ResourcesUI.GetString("BarResetToolBarToDefault"), toolBar.TitleBarText), ResourcesUI.GetString("BarDeleteToolBarDefaultTitle"), MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.No) return;
			toolBar.Reset();
		}

		/// <summary>
		/// Raises the Closing event.
		/// </summary>
		/// <param name="e">A CancelEventArgs that contains the event data.</param>
		protected override void OnClosing(CancelEventArgs e)
		{
			// The base call raises Closing to subscribers before customize mode is turned off.
			base.OnClosing(e);
			// Customize mode is ended even when base closing has set Cancel.
			barManager.CustomizeMode = BarCustomizeMode.None;

			// Activating the owner gives focus back to the main window once this modeless dialog
			// closes.
			if (this.Owner != null) Owner.Activate();
		}

		/// <summary>
		/// Shows the full name of the link's command and enables Modify Selection only while a link
		/// is given. Null clears the label and disables the button.
		/// </summary>
		public void UpdateSelectedCommandLink(BarCommandLink commandLink)
		{
			if (commandLink != null)
			{
				this.objectLabel.Text = commandLink.CommandCore.FullName;
			}
			else
			{
				this.objectLabel.Text = String.Empty;
			}
			this.modifySelectionButton.Enabled = commandLink != null;
		}

		/// <summary>
		/// Releases the unmanaged resources used by the component and optionally releases the managed resources.
		/// </summary>
		/// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
		protected override void Dispose(bool disposing)
		{
			// Managed components are released only on an explicit dispose, not during
			// finalization.
			if (disposing)
			{
				if (components != null)
					components.Dispose();
			}

			base.Dispose(disposing);
		}

		/// <summary>
		/// Initializes the GUI.
		/// </summary>
		private void InitializeComponent()
		{
			this.buttonClose = new System.Windows.Forms.Button();
			this.tabControl = new System.Windows.Forms.TabControl();
			this.tabPageUI = new System.Windows.Forms.TabPage();
			this.panelToolBars = new System.Windows.Forms.TableLayoutPanel();
			this.checkedListBoxToolBars = new System.Windows.Forms.CheckedListBox();
			this.resetToolBarButton = new System.Windows.Forms.Button();
			this.labelToolBars = new System.Windows.Forms.Label();
			this.deleteToolBarButton = new System.Windows.Forms.Button();
			this.renameToolBarButton = new System.Windows.Forms.Button();
			this.buttonNewToolBar = new System.Windows.Forms.Button();
			this.tabPageBasic = new System.Windows.Forms.TabPage();
			this.panelBasic = new System.Windows.Forms.TableLayoutPanel();
			this.panelUIBottom = new System.Windows.Forms.TableLayoutPanel();
			this.modifySelectionButton = new System.Windows.Forms.Button();
			this.objectLabel = new System.Windows.Forms.Label();
			this.objectPanel = new System.Windows.Forms.Panel();
			this.listBoxCategories = new System.Windows.Forms.ListBox();
			this.labelObjects = new System.Windows.Forms.Label();
			this.labelObject = new System.Windows.Forms.Label();
			this.labelStandardToolbars = new System.Windows.Forms.Label();
			this.commandListBox = new QuaneniaSoftware.UI.WinForms.Controls.Bars.BarCommandListBox();
			this.labelCommandFilter = new System.Windows.Forms.Label();
			this.tabPageAccelerators = new System.Windows.Forms.TabPage();
			this.panelCommands = new System.Windows.Forms.TableLayoutPanel();
			this.comboBoxKeyUsage = new System.Windows.Forms.ComboBox();
			this.panelRightTable = new System.Windows.Forms.Panel();
			this.keyListObjects = new System.Windows.Forms.ListBox();
			this.labelKeyUsage = new System.Windows.Forms.Label();
			this.keyButton = new System.Windows.Forms.Button();
			this.keyBox = new QuaneniaSoftware.UI.WinForms.Controls.Bars.BarKeyboardShortcutTextBox();
			this.labelKeyList = new System.Windows.Forms.Label();
			this.textBoxCommandFilter = new System.Windows.Forms.TextBox();
			this.comboBoxShortcuts = new System.Windows.Forms.ComboBox();
			this.labelShortcutsForCommand = new System.Windows.Forms.Label();
			this.labelNewShortcut = new System.Windows.Forms.Label();
			this.labelModes = new System.Windows.Forms.Label();
			this.deleteButton = new System.Windows.Forms.Button();
			this.comboBoxKeys = new System.Windows.Forms.ComboBox();
			this.panelLeft = new System.Windows.Forms.TableLayoutPanel();
			this.panelLeftTable = new System.Windows.Forms.FlowLayoutPanel();
			this.tabControl.SuspendLayout();
			this.tabPageUI.SuspendLayout();
			this.panelToolBars.SuspendLayout();
			this.tabPageBasic.SuspendLayout();
			this.panelBasic.SuspendLayout();
			this.panelUIBottom.SuspendLayout();
			this.objectPanel.SuspendLayout();
			this.tabPageAccelerators.SuspendLayout();
			this.panelCommands.SuspendLayout();
			this.panelRightTable.SuspendLayout();
			this.panelLeft.SuspendLayout();
			this.panelLeftTable.SuspendLayout();
			this.SuspendLayout();
			// 
			// buttonClose
			// 
			this.buttonClose.AutoSize = true;
			this.buttonClose.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.buttonClose.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonClose.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.buttonClose.Location = new System.Drawing.Point(306, 3);
			this.buttonClose.Name = "buttonClose";
			this.buttonClose.Padding = new System.Windows.Forms.Padding(10, 0, 10, 0);
			this.buttonClose.Size = new System.Drawing.Size(67, 22);
			this.buttonClose.TabIndex = 0;
			this.buttonClose.Text = "Close";
			this.buttonClose.Click += new System.EventHandler(this.OnCloseButtonClick);
			// 
			// tabControl
			// 
			this.tabControl.Controls.Add(this.tabPageUI);
			this.tabControl.Controls.Add(this.tabPageBasic);
			this.tabControl.Controls.Add(this.tabPageAccelerators);
			this.tabControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tabControl.Location = new System.Drawing.Point(8, 8);
			this.tabControl.Name = "tabControl";
			this.tabControl.SelectedIndex = 0;
			this.tabControl.Size = new System.Drawing.Size(370, 304);
			this.tabControl.TabIndex = 0;
			this.tabControl.SelectedIndexChanged += new System.EventHandler(this.OnTabControl_SelectedIndexChanged);
			// 
			// tabPageUI
			// 
			this.tabPageUI.Controls.Add(this.panelToolBars);
			this.tabPageUI.Location = new System.Drawing.Point(4, 22);
			this.tabPageUI.Name = "tabPageUI";
			this.tabPageUI.Size = new System.Drawing.Size(362, 278);
			this.tabPageUI.TabIndex = 0;
			this.tabPageUI.Text = "Toolbars";
			// 
			// panelToolBars
			// 
			this.panelToolBars.ColumnCount = 2;
			this.panelToolBars.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.panelToolBars.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.panelToolBars.Controls.Add(this.checkedListBoxToolBars, 0, 1);
			this.panelToolBars.Controls.Add(this.resetToolBarButton, 1, 4);
			this.panelToolBars.Controls.Add(this.labelToolBars, 0, 0);
			this.panelToolBars.Controls.Add(this.deleteToolBarButton, 1, 3);
			this.panelToolBars.Controls.Add(this.renameToolBarButton, 1, 2);
			this.panelToolBars.Controls.Add(this.buttonNewToolBar, 1, 1);
			this.panelToolBars.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelToolBars.Location = new System.Drawing.Point(0, 0);
			this.panelToolBars.Name = "panelToolBars";
			this.panelToolBars.Padding = new System.Windows.Forms.Padding(5);
			this.panelToolBars.RowCount = 6;
			this.panelToolBars.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.panelToolBars.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.panelToolBars.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.panelToolBars.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.panelToolBars.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.panelToolBars.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100f));
			this.panelToolBars.Size = new System.Drawing.Size(362, 278);
			this.panelToolBars.TabIndex = 4;
			//
			// checkedListBoxToolBars
			//
			this.checkedListBoxToolBars.Dock = System.Windows.Forms.DockStyle.Fill;
			this.checkedListBoxToolBars.Location = new System.Drawing.Point(8, 21);
			this.checkedListBoxToolBars.Name = "checkedListBoxToolBars";
			this.panelToolBars.SetRowSpan(this.checkedListBoxToolBars, 5);
			this.checkedListBoxToolBars.Size = new System.Drawing.Size(250, 249);
			this.checkedListBoxToolBars.TabIndex = 1;
			this.checkedListBoxToolBars.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.OnToolBarList_ItemCheck);
			this.checkedListBoxToolBars.SelectedIndexChanged += new System.EventHandler(this.OnToolBarListSelectedIndexChanged);
			//
			// resetToolBarButton
			//
			this.resetToolBarButton.AutoSize = true;
			this.resetToolBarButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.resetToolBarButton.Dock = System.Windows.Forms.DockStyle.Fill;
			this.resetToolBarButton.Enabled = false;
			this.resetToolBarButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.resetToolBarButton.Location = new System.Drawing.Point(264, 105);
			this.resetToolBarButton.Name = "resetToolBarButton";
			this.resetToolBarButton.Padding = new System.Windows.Forms.Padding(10, 0, 10, 0);
			this.resetToolBarButton.Size = new System.Drawing.Size(90, 22);
			this.resetToolBarButton.TabIndex = 5;
			this.resetToolBarButton.Text = "&Reset";
			this.resetToolBarButton.Click += new System.EventHandler(this.OnResetToolBarToDefaultButtonClick);
			//
			// labelToolBars
			//
			this.labelToolBars.AutoSize = true;
			this.labelToolBars.Dock = System.Windows.Forms.DockStyle.Fill;
			this.labelToolBars.Location = new System.Drawing.Point(8, 5);
			this.labelToolBars.Name = "labelToolBars";
			this.labelToolBars.Size = new System.Drawing.Size(250, 13);
			this.labelToolBars.TabIndex = 0;
			this.labelToolBars.Text = "&Click to toggle visibility and drag to move toolbars:";
			//
			// deleteToolBarButton
			//
			this.deleteToolBarButton.AutoSize = true;
			this.deleteToolBarButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.deleteToolBarButton.Dock = System.Windows.Forms.DockStyle.Fill;
			this.deleteToolBarButton.Enabled = false;
			this.deleteToolBarButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.deleteToolBarButton.Location = new System.Drawing.Point(264, 77);
			this.deleteToolBarButton.Name = "deleteToolBarButton";
			this.deleteToolBarButton.Padding = new System.Windows.Forms.Padding(10, 0, 10, 0);
			this.deleteToolBarButton.Size = new System.Drawing.Size(90, 22);
			this.deleteToolBarButton.TabIndex = 4;
			this.deleteToolBarButton.Text = ResourcesUI.GetString(ResourcesUISpellingConstants.MenuDelete);
			this.deleteToolBarButton.Click += new System.EventHandler(this.OnDeleteToolBarButtonClick);
			//
			// renameToolBarButton
			//
			this.renameToolBarButton.AutoSize = true;
			this.renameToolBarButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.renameToolBarButton.Dock = System.Windows.Forms.DockStyle.Fill;
			this.renameToolBarButton.Enabled = false;
			this.renameToolBarButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.renameToolBarButton.Location = new System.Drawing.Point(264, 49);
			this.renameToolBarButton.Name = "renameToolBarButton";
			this.renameToolBarButton.Padding = new System.Windows.Forms.Padding(10, 0, 10, 0);
			this.renameToolBarButton.Size = new System.Drawing.Size(90, 22);
			this.renameToolBarButton.TabIndex = 3;
			this.renameToolBarButton.Text = ResourcesUI.GetString(ResourcesUISpellingConstants.MenuRename);
			this.renameToolBarButton.Click += new System.EventHandler(this.OnRenameToolBar);
			//
			// buttonNewToolBar
			//
			this.buttonNewToolBar.AutoSize = true;
			this.buttonNewToolBar.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.buttonNewToolBar.Dock = System.Windows.Forms.DockStyle.Fill;
			this.buttonNewToolBar.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.buttonNewToolBar.Location = new System.Drawing.Point(264, 21);
			this.buttonNewToolBar.Name = "buttonNewToolBar";
			this.buttonNewToolBar.Padding = new System.Windows.Forms.Padding(10, 0, 10, 0);
			this.buttonNewToolBar.Size = new System.Drawing.Size(90, 22);
			this.buttonNewToolBar.TabIndex = 2;
			this.buttonNewToolBar.Text = ResourcesUI.GetString(ResourcesUISpellingConstants.MenuNew);
			this.buttonNewToolBar.Click += new System.EventHandler(this.OnNewToolBar);
			//
			// tabPageBasic
			//
			this.tabPageBasic.Controls.Add(this.panelBasic);
			this.tabPageBasic.Location = new System.Drawing.Point(4, 22);
			this.tabPageBasic.Name = "tabPageBasic";
			this.tabPageBasic.Size = new System.Drawing.Size(362, 278);
			this.tabPageBasic.TabIndex = 1;
			this.tabPageBasic.Text = "Commands";
			//
			// panelBasic
			//
			this.panelBasic.ColumnCount = 3;
			this.panelBasic.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this.panelBasic.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 10F));
			this.panelBasic.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this.panelBasic.Controls.Add(this.panelUIBottom, 0, 4);
			this.panelBasic.Controls.Add(this.objectPanel, 0, 2);
			this.panelBasic.Controls.Add(this.labelObjects, 0, 0);
			this.panelBasic.Controls.Add(this.labelObject, 0, 3);
			this.panelBasic.Controls.Add(this.labelStandardToolbars, 0, 1);
			this.panelBasic.Controls.Add(this.commandListBox, 2, 2);
			this.panelBasic.Controls.Add(this.labelCommandFilter, 2, 1);
			this.panelBasic.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelBasic.Location = new System.Drawing.Point(0, 0);
			this.panelBasic.Name = "panelBasic";
			this.panelBasic.Padding = new System.Windows.Forms.Padding(5);
			this.panelBasic.RowCount = 5;
			this.panelBasic.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.panelBasic.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.panelBasic.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.panelBasic.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.panelBasic.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.panelBasic.Size = new System.Drawing.Size(362, 278);
			this.panelBasic.TabIndex = 4;
			//
			// panelUIBottom
			//
			this.panelUIBottom.AutoSize = true;
			this.panelUIBottom.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.panelUIBottom.ColumnCount = 2;
			this.panelBasic.SetColumnSpan(this.panelUIBottom, 3);
			this.panelUIBottom.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.panelUIBottom.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.panelUIBottom.Controls.Add(this.modifySelectionButton, 1, 0);
			this.panelUIBottom.Controls.Add(this.objectLabel, 0, 0);
			this.panelUIBottom.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelUIBottom.Location = new System.Drawing.Point(5, 245);
			this.panelUIBottom.Margin = new System.Windows.Forms.Padding(0);
			this.panelUIBottom.Name = "panelUIBottom";
			this.panelUIBottom.RowCount = 1;
			this.panelUIBottom.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.panelUIBottom.Size = new System.Drawing.Size(352, 28);
			this.panelUIBottom.TabIndex = 6;
			//
			// modifySelectionButton
			//
			this.modifySelectionButton.AutoSize = true;
			this.modifySelectionButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.modifySelectionButton.Dock = System.Windows.Forms.DockStyle.Fill;
			this.modifySelectionButton.Enabled = false;
			this.modifySelectionButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.modifySelectionButton.Location = new System.Drawing.Point(230, 3);
			this.modifySelectionButton.Name = "buttonModifySelection";
			this.modifySelectionButton.Padding = new System.Windows.Forms.Padding(10, 0, 10, 0);
			this.modifySelectionButton.Size = new System.Drawing.Size(119, 22);
			this.modifySelectionButton.TabIndex = 1;
			this.modifySelectionButton.Text = "&Modify Selection";
			this.modifySelectionButton.Click += new System.EventHandler(this.OnObjectButtonClick);
			//
			// objectLabel
			//
			this.objectLabel.AutoSize = true;
			this.objectLabel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.objectLabel.Location = new System.Drawing.Point(3, 0);
			this.objectLabel.Name = "objectLabel";
			this.objectLabel.Padding = new System.Windows.Forms.Padding(0, 7, 0, 0);
			this.objectLabel.Size = new System.Drawing.Size(221, 28);
			this.objectLabel.TabIndex = 0;
			//
			// objectPanel
			//
			this.objectPanel.Controls.Add(this.listBoxCategories);
			this.objectPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.objectPanel.Location = new System.Drawing.Point(8, 57);
			this.objectPanel.Name = "objectPanel";
			this.objectPanel.Size = new System.Drawing.Size(165, 162);
			this.objectPanel.TabIndex = 2;
			//
			// listBoxCategories
			//
			this.listBoxCategories.Dock = System.Windows.Forms.DockStyle.Fill;
			this.listBoxCategories.Location = new System.Drawing.Point(0, 0);
			this.listBoxCategories.Name = "listBoxCategories";
			this.listBoxCategories.Size = new System.Drawing.Size(165, 162);
			this.listBoxCategories.TabIndex = 0;
			this.listBoxCategories.SelectedIndexChanged += new System.EventHandler(this.OnCategoryListSelectedIndexChanged);
			//
			// labelObjects
			//
			this.labelObjects.AutoSize = true;
			this.panelBasic.SetColumnSpan(this.labelObjects, 3);
			this.labelObjects.Dock = System.Windows.Forms.DockStyle.Fill;
			this.labelObjects.Location = new System.Drawing.Point(8, 5);
			this.labelObjects.Name = "labelObjects";
			this.labelObjects.Padding = new System.Windows.Forms.Padding(0, 0, 0, 10);
			this.labelObjects.Size = new System.Drawing.Size(346, 36);
			this.labelObjects.TabIndex = 0;
			this.labelObjects.Text = "Select a UI type and drag its buttons to a toolbar to customize the user interfac" +
				"e:";
			//
			// labelObject
			//
			this.labelObject.AutoSize = true;
			this.labelObject.Dock = System.Windows.Forms.DockStyle.Fill;
			this.labelObject.Location = new System.Drawing.Point(8, 222);
			this.labelObject.Name = "labelObject";
			this.labelObject.Padding = new System.Windows.Forms.Padding(0, 10, 0, 0);
			this.labelObject.Size = new System.Drawing.Size(165, 23);
			this.labelObject.TabIndex = 5;
			this.labelObject.Text = "Selected &button:";
			//
			// labelStandardToolbars
			//
			this.labelStandardToolbars.AutoSize = true;
			this.labelStandardToolbars.Dock = System.Windows.Forms.DockStyle.Fill;
			this.labelStandardToolbars.Location = new System.Drawing.Point(8, 41);
			this.labelStandardToolbars.Name = "labelStandardToolbars";
			this.labelStandardToolbars.Size = new System.Drawing.Size(165, 13);
			this.labelStandardToolbars.TabIndex = 1;
			this.labelStandardToolbars.Text = "&UI type:";
			//
			// commandListBox
			//
			this.commandListBox.BarManager = null;
			this.commandListBox.Dock = System.Windows.Forms.DockStyle.Fill;
			this.commandListBox.Location = new System.Drawing.Point(189, 57);
			this.commandListBox.Name = "commandListBox";
			this.commandListBox.Size = new System.Drawing.Size(165, 162);
			this.commandListBox.TabIndex = 4;
			//
			// labelCommandFilter
			//
			this.labelCommandFilter.AutoSize = true;
			this.labelCommandFilter.Dock = System.Windows.Forms.DockStyle.Fill;
			this.labelCommandFilter.Location = new System.Drawing.Point(189, 41);
			this.labelCommandFilter.Name = "labelCommandFilter";
			this.labelCommandFilter.Size = new System.Drawing.Size(165, 13);
			this.labelCommandFilter.TabIndex = 3;
			this.labelCommandFilter.Text = "&Commands:";
			//
			// tabPageAccelerators
			//
			this.tabPageAccelerators.Controls.Add(this.panelCommands);
			this.tabPageAccelerators.Location = new System.Drawing.Point(4, 22);
			this.tabPageAccelerators.Name = "tabPageAccelerators";
			this.tabPageAccelerators.Size = new System.Drawing.Size(362, 278);
			this.tabPageAccelerators.TabIndex = 2;
			this.tabPageAccelerators.Text = "Keyboard";
			//
			// panelCommands
			//
			this.panelCommands.ColumnCount = 5;
			this.panelCommands.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this.panelCommands.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 10F));
			this.panelCommands.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this.panelCommands.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 10F));
			this.panelCommands.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.panelCommands.Controls.Add(this.comboBoxKeyUsage, 0, 8);
			this.panelCommands.Controls.Add(this.panelRightTable, 0, 2);
			this.panelCommands.Controls.Add(this.labelKeyUsage, 0, 7);
			this.panelCommands.Controls.Add(this.keyButton, 4, 6);
			this.panelCommands.Controls.Add(this.keyBox, 2, 6);
			this.panelCommands.Controls.Add(this.labelKeyList, 0, 0);
			this.panelCommands.Controls.Add(this.textBoxCommandFilter, 0, 1);
			this.panelCommands.Controls.Add(this.comboBoxShortcuts, 0, 6);
			this.panelCommands.Controls.Add(this.labelShortcutsForCommand, 0, 3);
			this.panelCommands.Controls.Add(this.labelNewShortcut, 2, 5);
			this.panelCommands.Controls.Add(this.labelModes, 0, 5);
			this.panelCommands.Controls.Add(this.deleteButton, 4, 4);
			this.panelCommands.Controls.Add(this.comboBoxKeys, 0, 4);
			this.panelCommands.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelCommands.Location = new System.Drawing.Point(0, 0);
			this.panelCommands.Name = "panelCommands";
			this.panelCommands.Padding = new System.Windows.Forms.Padding(5);
			this.panelCommands.RowCount = 9;
			this.panelCommands.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.panelCommands.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.panelCommands.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.panelCommands.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.panelCommands.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.panelCommands.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.panelCommands.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.panelCommands.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.panelCommands.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.panelCommands.Size = new System.Drawing.Size(362, 278);
			this.panelCommands.TabIndex = 4;
			//
			// comboBoxKeyUsage
			//
			this.panelCommands.SetColumnSpan(this.comboBoxKeyUsage, 5);
			this.comboBoxKeyUsage.Dock = System.Windows.Forms.DockStyle.Fill;
			this.comboBoxKeyUsage.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxKeyUsage.Location = new System.Drawing.Point(8, 249);
			this.comboBoxKeyUsage.Name = "comboBoxKeyUsage";
			this.comboBoxKeyUsage.Size = new System.Drawing.Size(346, 21);
			this.comboBoxKeyUsage.TabIndex = 12;
			//
			// panelRightTable
			//
			this.panelCommands.SetColumnSpan(this.panelRightTable, 5);
			this.panelRightTable.Controls.Add(this.keyListObjects);
			this.panelRightTable.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelRightTable.Location = new System.Drawing.Point(8, 47);
			this.panelRightTable.Name = "panelRightTable";
			this.panelRightTable.Size = new System.Drawing.Size(346, 101);
			this.panelRightTable.TabIndex = 2;
			//
			// keyListObjects
			//
			this.keyListObjects.Dock = System.Windows.Forms.DockStyle.Fill;
			this.keyListObjects.Location = new System.Drawing.Point(0, 0);
			this.keyListObjects.Name = "keyListObjects";
			this.keyListObjects.Size = new System.Drawing.Size(346, 101);
			this.keyListObjects.Sorted = true;
			this.keyListObjects.TabIndex = 0;
			this.keyListObjects.SelectedIndexChanged += new System.EventHandler(this.OnKeyListObjectsSelectedIndexChanged);
			//
			// labelKeyUsage
			//
			this.labelKeyUsage.AutoSize = true;
			this.panelCommands.SetColumnSpan(this.labelKeyUsage, 5);
			this.labelKeyUsage.Dock = System.Windows.Forms.DockStyle.Fill;
			this.labelKeyUsage.Location = new System.Drawing.Point(8, 233);
			this.labelKeyUsage.Name = "labelKeyUsage";
			this.labelKeyUsage.Size = new System.Drawing.Size(346, 13);
			this.labelKeyUsage.TabIndex = 11;
			this.labelKeyUsage.Text = "Currently assigned to:";
			//
			// keyButton
			//
			this.keyButton.AutoSize = true;
			this.keyButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.keyButton.Dock = System.Windows.Forms.DockStyle.Fill;
			this.keyButton.Enabled = false;
			this.keyButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.keyButton.Location = new System.Drawing.Point(272, 208);
			this.keyButton.Name = "keyButton";
			this.keyButton.Padding = new System.Windows.Forms.Padding(10, 0, 10, 0);
			this.keyButton.Size = new System.Drawing.Size(82, 22);
			this.keyButton.TabIndex = 10;
			this.keyButton.Text = ResourcesUI.GetString(ResourcesUISpellingConstants.BarAssignCommand);
			this.keyButton.Click += new System.EventHandler(this.OnKeyButtonClick);
			//
			// keyBox
			//
			this.keyBox.Dock = System.Windows.Forms.DockStyle.Fill;
			this.keyBox.Location = new System.Drawing.Point(140, 208);
			this.keyBox.Name = "keyBox";
			this.keyBox.Size = new System.Drawing.Size(116, 20);
			this.keyBox.TabIndex = 9;
			this.keyBox.TextChanged += new System.EventHandler(this.OnKeyBox_TextChanged);
			//
			// labelKeyList
			//
			this.labelKeyList.AutoSize = true;
			this.panelCommands.SetColumnSpan(this.labelKeyList, 5);
			this.labelKeyList.Dock = System.Windows.Forms.DockStyle.Fill;
			this.labelKeyList.Location = new System.Drawing.Point(8, 5);
			this.labelKeyList.Name = "labelKeyList";
			this.labelKeyList.Size = new System.Drawing.Size(346, 13);
			this.labelKeyList.TabIndex = 0;
			this.labelKeyList.Text = "Select a command and press keys in the &New shortcut key box, then click " +
				ResourcesUI.GetString(ResourcesUISpellingConstants.BarAssignCommand) + ":";
			//
			// textBoxCommandFilter
			//
			this.panelCommands.SetColumnSpan(this.textBoxCommandFilter, 5);
			this.textBoxCommandFilter.Dock = System.Windows.Forms.DockStyle.Fill;
			this.textBoxCommandFilter.Location = new System.Drawing.Point(8, 21);
			this.textBoxCommandFilter.Name = "textBoxCommandFilter";
			this.textBoxCommandFilter.Size = new System.Drawing.Size(346, 20);
			this.textBoxCommandFilter.TabIndex = 1;
			this.textBoxCommandFilter.TextChanged += new System.EventHandler(this.OnObjectFilterChanged);
			//
			// comboBoxShortcuts
			//
			this.comboBoxShortcuts.Dock = System.Windows.Forms.DockStyle.Fill;
			this.comboBoxShortcuts.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxShortcuts.Location = new System.Drawing.Point(8, 208);
			this.comboBoxShortcuts.Name = "comboBoxShortcuts";
			this.comboBoxShortcuts.Size = new System.Drawing.Size(116, 21);
			this.comboBoxShortcuts.TabIndex = 7;
			this.comboBoxShortcuts.DropDown += new System.EventHandler(this.comboBoxShortcuts_DropDown);
			//
			// labelShortcutsForCommand
			//
			this.labelShortcutsForCommand.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.labelShortcutsForCommand.AutoSize = true;
			this.panelCommands.SetColumnSpan(this.labelShortcutsForCommand, 3);
			this.labelShortcutsForCommand.Location = new System.Drawing.Point(8, 151);
			this.labelShortcutsForCommand.Name = "labelShortcutsForCommand";
			this.labelShortcutsForCommand.Size = new System.Drawing.Size(248, 13);
			this.labelShortcutsForCommand.TabIndex = 3;
			this.labelShortcutsForCommand.Text = "Shortcuts for the &command:";
			//
			// labelNewShortcut
			//
			this.labelNewShortcut.AutoSize = true;
			this.labelNewShortcut.Dock = System.Windows.Forms.DockStyle.Fill;
			this.labelNewShortcut.Location = new System.Drawing.Point(140, 192);
			this.labelNewShortcut.Name = "labelNewShortcut";
			this.labelNewShortcut.Size = new System.Drawing.Size(116, 13);
			this.labelNewShortcut.TabIndex = 8;
			this.labelNewShortcut.Text = "New shortcut &key:";
			//
			// labelModes
			//
			this.labelModes.AutoSize = true;
			this.labelModes.Dock = System.Windows.Forms.DockStyle.Fill;
			this.labelModes.Location = new System.Drawing.Point(8, 192);
			this.labelModes.Name = "labelModes";
			this.labelModes.Size = new System.Drawing.Size(116, 13);
			this.labelModes.TabIndex = 6;
			this.labelModes.Text = "Acti&ve modes:";
			//
			// deleteButton
			//
			this.deleteButton.AutoSize = true;
			this.deleteButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.deleteButton.Dock = System.Windows.Forms.DockStyle.Fill;
			this.deleteButton.Enabled = false;
			this.deleteButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.deleteButton.Location = new System.Drawing.Point(272, 167);
			this.deleteButton.Name = "deleteButton";
			this.deleteButton.Padding = new System.Windows.Forms.Padding(10, 0, 10, 0);
			this.deleteButton.Size = new System.Drawing.Size(82, 22);
			this.deleteButton.TabIndex = 5;
			this.deleteButton.Text = "&Remove";
			this.deleteButton.Click += new System.EventHandler(this.OnDeleteButtonClick);
			//
			// comboBoxKeys
			//
			this.panelCommands.SetColumnSpan(this.comboBoxKeys, 3);
			this.comboBoxKeys.DisplayMember = "Key";
			this.comboBoxKeys.Dock = System.Windows.Forms.DockStyle.Fill;
			this.comboBoxKeys.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxKeys.Location = new System.Drawing.Point(8, 167);
			this.comboBoxKeys.Name = "comboBoxKeys";
			this.comboBoxKeys.Size = new System.Drawing.Size(248, 21);
			this.comboBoxKeys.TabIndex = 4;
			//
			// panelLeft
			//
			this.panelLeft.ColumnCount = 1;
			this.panelLeft.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.panelLeft.Controls.Add(this.panelLeftTable, 0, 1);
			this.panelLeft.Controls.Add(this.tabControl, 0, 0);
			this.panelLeft.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelLeft.Location = new System.Drawing.Point(0, 0);
			this.panelLeft.Name = "panelLeft";
			this.panelLeft.Padding = new System.Windows.Forms.Padding(5);
			this.panelLeft.RowCount = 2;
			this.panelLeft.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.panelLeft.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.panelLeft.Size = new System.Drawing.Size(386, 348);
			this.panelLeft.TabIndex = 3;
			//
			// panelLeftTable
			//
			this.panelLeftTable.AutoSize = true;
			this.panelLeftTable.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.panelLeftTable.Controls.Add(this.buttonClose);
			this.panelLeftTable.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelLeftTable.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
			this.panelLeftTable.Location = new System.Drawing.Point(5, 315);
			this.panelLeftTable.Margin = new System.Windows.Forms.Padding(0);
			this.panelLeftTable.Name = "panelLeftTable";
			this.panelLeftTable.Size = new System.Drawing.Size(376, 28);
			this.panelLeftTable.TabIndex = 1;
			//
			// BarCustomizeForm
			//
			this.AcceptButton = this.buttonClose;
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.CancelButton = this.buttonClose;
			this.ClientSize = new System.Drawing.Size(386, 348);
			this.Controls.Add(this.panelLeft);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "BarCustomizeForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Customize your tools";
			this.tabControl.ResumeLayout(false);
			this.tabPageUI.ResumeLayout(false);
			this.panelToolBars.ResumeLayout(false);
			this.panelToolBars.PerformLayout();
			this.tabPageBasic.ResumeLayout(false);
			this.panelBasic.ResumeLayout(false);
			this.panelBasic.PerformLayout();
			this.panelUIBottom.ResumeLayout(false);
			this.panelUIBottom.PerformLayout();
			this.objectPanel.ResumeLayout(false);
			this.tabPageAccelerators.ResumeLayout(false);
			this.panelCommands.ResumeLayout(false);
			this.panelCommands.PerformLayout();
			this.panelRightTable.ResumeLayout(false);
			this.panelLeft.ResumeLayout(false);
			this.panelLeft.PerformLayout();
			this.panelLeftTable.ResumeLayout(false);
			this.panelLeftTable.PerformLayout();
			this.ResumeLayout(false);
		}

		#endregion

        /// <summary>
        /// Returning true turns on the show behaviour that the DpiAwareForm base class controls
        /// through this property.
        /// </summary>
        protected override bool IsDpiAwareFormShowBehaviorEnabled
        {
            get
            {
                return true;
            }
        }

		/// <summary>
		/// Sorts commands by the text shown in the customize list.
		/// </summary>
		private class CommandComparer : IComparer
		{
			/// <summary>
			/// Used by ShowCommands, which passes only commands, so both arguments are cast to
			/// BarCommand. For example, "&amp;Save" and "Open" are compared as "Save" and "Open",
			/// so Open sorts first. String.Compare here uses the current culture and is
			/// case-sensitive.
			/// </summary>
			public int Compare(object x, object y)
			{
				BarCommand commandX = (BarCommand)x;
				BarCommand commandY = (BarCommand)y;
				// CustomizeListText takes precedence; otherwise the ampersands in Text are
				// removed, so "&Open" sorts as "Open". A null on both sides compares as equal, and
				// a null sorts before any text.
				string textX = (commandX.CustomizeListText != null ? commandX.CustomizeListText : (commandX.Text != null ? commandX.Text.Replace("&", String.Empty) : null));
				string textY = (commandY.CustomizeListText != null ? commandY.CustomizeListText : (commandY.Text != null ? commandY.Text.Replace("&", String.Empty) : null));
				return String.Compare(textX, textY);
			}
		}
    }
}
