/*
 * Tests for the bars library that drive real shown forms. CreateHost builds a BarManager between
 * BeginInit and EndInit, registers each command with the manager, puts one link per command on a
 * single active docked toolbar, then shows the form and pumps messages so that layout has run.
 * Clicks are not real input: Click invokes Control's protected mouse handlers through reflection,
 * and open popups are read through reflection on the library's BarPopupManager singleton. Each
 * test subscribes to manager or toolbar events and then checks the command delivered, the laid-out
 * bounds or the drawn pixels. UIRendererManager.ColorScheme is static, so a test that changes it
 * sets it back to null in a finally block.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using QuaneniaSoftware.Tests.Shared;
using QuaneniaSoftware.UI.WinForms.Controls;
using QuaneniaSoftware.UI.WinForms.Controls.Bars;
using QuaneniaSoftware.UI.WinForms.Drawing;
using Xunit;
using StatusBar = QuaneniaSoftware.UI.WinForms.Controls.Bars.StatusBar;
using StatusBarPanelAutoSize = QuaneniaSoftware.UI.WinForms.Controls.Bars.StatusBarPanelAutoSize;
using ToolBar = QuaneniaSoftware.UI.WinForms.Controls.Bars.ToolBar;

namespace QuaneniaSoftware.Tests.Bars
{

	public class BarsTests
	{

		/// <summary>Creates a shown form whose bar manager docks one toolbar holding the commands, as a host builds it.</summary>
		private static Form CreateHost(out BarManager manager, out DockableToolBar toolBar, params BarCommand[] commands)
		{
			// A valid Bars licence is registered through the test helper before any bars component
			// is built.
			LicenseTestHelper.AddValidLicense(QuaneniaSoftware.Products.Bars.AssemblyInfo.Instance);
			var form = new Form { ClientSize = new Size(400, 200) };
			manager = new BarManager();
			((System.ComponentModel.ISupportInitialize)manager).BeginInit();
			// The host is set inside the BeginInit and EndInit pair, in the order
			// designer-generated code uses.
			manager.HostContainerControl = form;
			// This single toolbar gets every command's link.
			toolBar = new DockableToolBar("Standard") { Active = true };
			foreach (var command in commands)
			{
				manager.Commands.Add(command);
				// Links are added in the order the commands are passed, so CommandLinks[i] belongs
				// to commands[i]. The tests index the links on that basis.
				toolBar.CommandLinks.Add(command.CreateCommandLink());
			}
			manager.DockableToolBars.Add(toolBar);
			((System.ComponentModel.ISupportInitialize)manager).EndInit();
			// Showing the form creates its handles, and DoEvents runs the pending layout and paint
			// messages, so Bounds values are final before the test reads them.
			form.Show();
			Application.DoEvents();
			return form;
		}

		/// <summary>Clicks a control at a client location through its mouse handlers, or calls only the handlers named.</summary>
		private static void Click(Control control, Point location, params string[] handlers)
		{
			// One set of arguments (left button, one click, zero wheel delta) is reused for every
			// handler, so move, down and up all land on the same point.
			var e = new MouseEventArgs(MouseButtons.Left, 1, location.X, location.Y, 0);
			// With no names given, the sequence is move, down, up: a hover followed by a full
			// click. Passing a subset lets a test stop while the button is held. Looking the
			// method up on typeof(Control) and invoking it still reaches the control's override.
			foreach (var name in (handlers.Length > 0) ? handlers : new[] { "OnMouseMove", "OnMouseDown", "OnMouseUp" })
				typeof(Control).GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, new object[] { e });
		}

		/// <summary>Calls a method of the bars' popup manager.</summary>
		private static object CallPopupManager(string name, Type[] types, params object[] args)
		{
			// The popup manager is found by its full type name in the assembly that defines
			// BarManager.
			var popupManager = typeof(BarManager).Assembly.GetType("QuaneniaSoftware.UI.WinForms.Controls.Bars.BarPopupManager");
			// Instance is a static property, so it is read with a null target.
			var instance = popupManager.GetProperty("Instance", BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Static).GetValue(null);
			// The method is resolved by name and by exact parameter types, so overloads are told
			// apart. Type.EmptyTypes selects the parameterless one.
			return popupManager.GetMethod(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance, null, types, null).Invoke(instance, args);
		}

		/// <summary>Returns the bar control that is active on a popup, or <c>null</c>.</summary>
		private static IBarControl ActivePopup() => (IBarControl)CallPopupManager("GetActiveBarControl", Type.EmptyTypes);

		/// <summary>
		/// Scans the form's direct children for the first BarDockArea docked on the given side, and
		/// returns null if there is none.
		/// </summary>
		private static Control DockArea(Form form, DockStyle dock)
		{
			foreach (Control control in form.Controls)
				if ((control is BarDockArea) && (control.Dock == dock))
					return control;
			return null;
		}

		[Fact]
		public void ToolBarButtonClickRaisesCommandClick()
		{
			var command = new BarButtonCommand("Edit", "Copy", "Copy", -1);
			using (var form = CreateHost(out var manager, out var toolBar, command))
			{
				BarCommandLinkEventArgs clicked = null;
				manager.CommandClick += (sender, e) => clicked = e;

				// The top dock area grows to the docked toolbar, which holds the button.
				var dockArea = DockArea(form, DockStyle.Top);
				// The dock area is laid out at least as tall as the toolbar it holds.
				Assert.True(dockArea.Height >= toolBar.Bounds.Height);
				var link = toolBar.CommandLinks[0];
				// Link bounds are in the dock area's client coordinates, so this point lies 4
				// pixels in from the link's left edge and 3 down from its top.
				var point = new Point(link.Bounds.Left + 4, link.Bounds.Top + 3);
				// While it is pressed under the pointer, the button is drawn with the renderer's pressed fill.
				Click(dockArea, point, "OnMouseMove", "OnMouseDown");
				// With the button still down, the dock area is drawn into a bitmap so the pixel
				// under the pointer can be sampled.
				using (var bitmap = new Bitmap(dockArea.Width, dockArea.Height))
				{
					dockArea.DrawToBitmap(bitmap, new Rectangle(Point.Empty, bitmap.Size));
					// The casts assume that the default scheme resolves to the Windows Classic
					// renderer and that its pressed fill is a solid colour.
					var pressed = (SolidColorBackgroundFill)((WindowsClassicBarRenderer)manager.RendererResolved).ToolBarDefaultCommandLinkHotPressedBackgroundFill;
					Assert.Equal(pressed.Color.ToArgb(), bitmap.GetPixel(point.X, point.Y).ToArgb());
				}
				// The release completes the click; CommandClick has fired by the time the
				// assertion below runs.
				Click(dockArea, point, "OnMouseUp");

				Assert.NotNull(clicked);
				Assert.Same(command, clicked.Command);
			}
		}

		[Fact]
		public void FloatingToolBarButtonClickRaisesCommandClick()
		{
			var command = new BarButtonCommand("Edit", "Paste", "Paste", -1);
			using (var form = CreateHost(out var manager, out var toolBar, command))
			{
				BarCommand clicked = null;
				manager.CommandClick += (sender, e) => clicked = e.Command;
				// Switching to Floating moves the toolbar out of the dock area, and DoEvents lets
				// the floating window be created and laid out.
				toolBar.Position = DockableToolBarPosition.Floating;
				Application.DoEvents();

				// The floating container gives up the capture before it hands the release on to the pressed button.
				var container = ((IBarControl)toolBar).Control;
				// Once floating, the toolbar's control is no longer a dock area, so the click goes
				// to the floating container itself.
				Assert.IsNotType<BarDockArea>(container);
				var link = toolBar.CommandLinks[0];
				Click(container, new Point(link.Bounds.Left + link.Bounds.Width / 2, link.Bounds.Top + link.Bounds.Height / 2));

				Assert.Same(command, clicked);
			}
		}

		[Fact]
		public void CheckGroupFollowsTheClickedButtonAndCommandUpdateRunsOnTheTimer()
		{
			// Both commands share the Align check group, and Left starts out checked.
			var left = new BarButtonCommand("Align", "Left", "Left", -1) { Checkable = true, CheckGroupName = "Align", Checked = true };
			var right = new BarButtonCommand("Align", "Right", "Right", -1) { Checkable = true, CheckGroupName = "Align" };
			using (var form = CreateHost(out var manager, out var toolBar, left, right))
			{
				var rightLink = toolBar.CommandLinks[1];
				// An offset of 20 by 8 from the link's top-left corner falls inside the Right
				// button.
				Click(DockArea(form, DockStyle.Top), new Point(rightLink.Bounds.Left + 20, rightLink.Bounds.Top + 8));
				Assert.False(left.Checked);
				Assert.True(right.Checked);
				// Two commands share one group name, so the manager reports that name only once.
				Assert.Equal(new[] { "Align" }, manager.GetCheckGroupNames());

				// With a delay, the manager raises CommandUpdate for the links of the active toolbars on a timer.
				int updates = 0;
				manager.CommandUpdate += (sender, e) => updates++;
				// A delay of 10 ms starts the update timer; the loop below waits for it without
				// blocking the message pump.
				manager.CommandUpdateEventDelay = 10;
				// The loop makes at most 50 passes of a 10 ms sleep followed by DoEvents, about
				// half a second, and stops as soon as any update arrives.
				for (int i = 0; (i < 50) && (updates == 0); i++)
				{
					System.Threading.Thread.Sleep(10);
					Application.DoEvents();
				}
				// The loop exits after the first update, so requiring at least two means one timer
				// pass raised the event for both links on the toolbar.
				Assert.True(updates >= 2);
			}
		}

		/// <summary>A prompt service that answers No to each message box and keeps its caption.</summary>
		private class RefusingUserPromptService : QuaneniaSoftware.UI.WinForms.Services.Implementation.UserPromptService
		{
			/// <summary>
			/// Captions are recorded in the order the prompts were shown.
			/// </summary>
			public readonly System.Collections.Generic.List<string> Captions = new System.Collections.Generic.List<string>();

			/// <summary>
			/// Records the caption, then calls the handler with No synchronously, so the caller
			/// gets its answer before this method returns.
			/// </summary>
			protected override void ShowMessageBoxAsync(string message, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton, Action<DialogResult> handler)
			{
				this.Captions.Add(caption);
				handler(DialogResult.No);
			}
		}

		/// <summary>A container whose components get its prompt service.</summary>
		private class PromptContainer : System.ComponentModel.Container
		{
			public readonly RefusingUserPromptService Prompts = new RefusingUserPromptService();

			/// <summary>
			/// A component sited in this container that asks for IDesignerSafeUserPromptService
			/// receives the refusing service; any other request goes to the base container.
			/// </summary>
			protected override object GetService(Type service)
				=> (service == typeof(QuaneniaSoftware.UI.WinForms.Services.IDesignerSafeUserPromptService)) ? this.Prompts : base.GetService(service);
		}

		[Fact]
		public void AHostContainerControlAlreadySetIsNotChangedOutsideQuietMode()
		{
			using (var form = CreateHost(out var manager, out var toolBar))
			using (var other = new Form())
			{
				var container = new PromptContainer();
				// Adding the manager to the container sites it there, which is how it reaches the
				// prompt service.
				container.Add(manager);
				// The host is already the first form. The prompt is answered No, so the second
				// assignment leaves the host unchanged.
				manager.HostContainerControl = other;
				Assert.Same(form, manager.HostContainerControl);
				// Exactly one prompt was raised, and it carried this caption.
				Assert.Equal(new[] { "Set Host Container Control" }, container.Prompts.Captions);
			}
		}

		[Fact]
		public void ToolBarButtonInTheSecondRowRaisesCommandClick()
		{
			LicenseTestHelper.AddValidLicense(QuaneniaSoftware.Products.Bars.AssemblyInfo.Instance);
			using (var form = new Form { ClientSize = new Size(400, 200) })
			{
				var manager = new BarManager();
				((System.ComponentModel.ISupportInitialize)manager).BeginInit();
				manager.HostContainerControl = form;
				var command = new BarButtonCommand("Help", "Greet", "Greet", -1);
				manager.Commands.Add(command);
				// The menu bar is added first, so it takes row 0 of the top dock area.
				manager.DockableToolBars.Add(new MenuBar("Main") { Active = true });
				var toolBar = new DockableToolBar("Standard") { Active = true };
				toolBar.CommandLinks.Add(command.CreateCommandLink());
				manager.DockableToolBars.Add(toolBar);
				((System.ComponentModel.ISupportInitialize)manager).EndInit();
				form.Show();
				Application.DoEvents();
				BarCommand clicked = null;
				manager.CommandClick += (sender, e) => clicked = e.Command;

				// The menu bar takes the first row, so the toolbar and its button lie below it, in the dock area's
				// client coordinates, and the dock area is as high as both rows.
				var link = toolBar.CommandLinks[0];
				var dockArea = DockArea(form, DockStyle.Top);
				// ActualDockedRow is the row the layout placed the toolbar in, here the one below
				// the menu bar.
				Assert.Equal(1, toolBar.ActualDockedRow);
				Assert.True(link.Bounds.Top >= toolBar.Bounds.Top);
				// The client height reaches the bottom of the second row, so a click there still
				// lands inside the dock area.
				Assert.True(dockArea.ClientSize.Height >= toolBar.Bounds.Bottom);
				Click(dockArea, new Point(link.Bounds.Left + link.Bounds.Width / 2, link.Bounds.Top + link.Bounds.Height / 2));

				Assert.Same(command, clicked);
			}
		}

		[Fact]
		public void ALeftDockAreaIsAsWideAsItsTwoToolBarRows()
		{
			LicenseTestHelper.AddValidLicense(QuaneniaSoftware.Products.Bars.AssemblyInfo.Instance);
			using (var form = new Form { ClientSize = new Size(400, 300) })
			{
				var manager = new BarManager();
				((System.ComponentModel.ISupportInitialize)manager).BeginInit();
				manager.HostContainerControl = form;
				var toolBars = new DockableToolBar[2];
				for (int row = 0; row < 2; row++)
				{
					var command = new BarButtonCommand("Tools", "Tool" + row, "Tool" + row, -1);
					manager.Commands.Add(command);
					// DockedRow asks for rows 0 and 1 on the left side; on a vertical dock area,
					// rows stand side by side.
					toolBars[row] = new DockableToolBar("Side" + row) { Active = true, Position = DockableToolBarPosition.Left, DockedRow = row };
					toolBars[row].CommandLinks.Add(command.CreateCommandLink());
					manager.DockableToolBars.Add(toolBars[row]);
				}
				((System.ComponentModel.ISupportInitialize)manager).EndInit();
				form.Show();
				Application.DoEvents();

				// The second row stands beside the first, a row spacing away, and the dock area takes in both.
				Control dockArea = DockArea(form, DockStyle.Left);
				Assert.Equal(1, toolBars[1].ActualDockedRow);
				// The strict inequality shows a gap between the two rows.
				Assert.True(toolBars[1].Bounds.Left > toolBars[0].Bounds.Right);
				Assert.True(dockArea.ClientSize.Width >= toolBars[1].Bounds.Right);
			}
		}

		[Fact]
		public void StandaloneToolBarRaisesCommandClick()
		{
			LicenseTestHelper.AddValidLicense(QuaneniaSoftware.Products.Bars.AssemblyInfo.Instance);
			using (var form = new Form { ClientSize = new Size(300, 100) })
			{
				// A standalone ToolBar has no manager, so commands need not be registered anywhere
				// and the toolbar raises CommandClick itself.
				var toolBar = new ToolBar { Dock = DockStyle.Top, Height = 26 };
				var command = new BarButtonCommand("File", "Save", "Save", -1);
				toolBar.CommandLinks.Add(command.CreateCommandLink());
				form.Controls.Add(toolBar);
				form.Show();
				Application.DoEvents();
				BarCommand clicked = null;
				// The handler is attached after the form is shown, so it only sees the click
				// below.
				toolBar.CommandClick += (sender, e) => clicked = e.Command;

				var link = toolBar.CommandLinks[0];
				Click(toolBar, new Point(link.Bounds.Left + 10, link.Bounds.Top + 8));

				Assert.Same(command, clicked);
			}
		}

		[Fact]
		public void KeyboardShortcutRunsItsCommand()
		{
			var command = new BarButtonCommand("File", "Refresh", "Refresh", -1);
			// The shortcut binds F5 to this command.
			command.KeyboardShortcuts.Add(new BarKeyboardShortcut(null, Keys.None, Keys.F5));
			using (var form = CreateHost(out var manager, out var toolBar, command))
			{
				BarKeyTypedEventArgs typed = null;
				BarCommand clicked = null;
				manager.KeyTyped += (sender, e) => typed = e;
				manager.CommandClick += (sender, e) => clicked = e.Command;
				// A key that no open menu takes goes from the message filter of the bars to the manager's
				// notification window, as a message that carries the key.
				var window = (NativeWindow)typeof(BarManager).GetProperty("NotificationWindow", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(manager);
				// The library's own SendMessage wrapper is used, chosen by its four-parameter
				// signature.
				var sendMessage = typeof(BarManager).Assembly.GetType("QuaneniaSoftware.Win32.NativeMethods")
					.GetMethod("SendMessage", BindingFlags.NonPublic | BindingFlags.Static, null, new[] { typeof(IntPtr), typeof(int), typeof(IntPtr), typeof(IntPtr) }, null);
				// 0x0401 is WM_USER + 1, a window-private message. The key code travels in wParam,
				// and the window's answer of 1 is checked. SendMessage is synchronous, so both
				// events have fired by the time it returns.
				Assert.Equal((IntPtr)1, sendMessage.Invoke(null, new object[] { window.Handle, 0x0401, (IntPtr)(int)Keys.F5, IntPtr.Zero }));

				Assert.Equal(Keys.F5, typed.Key);
				Assert.Same(command, typed.Command);
				Assert.Same(command, clicked);
			}
		}

		[Fact]
		public void AComboBoxLinkIsDisposedWithItsDropDownListOpen()
		{
			// The DropDownList style makes a click on the link open the list, which the test then
			// checks.
			var command = new BarComboBoxCommand("Edit", "Zoom", "Zoom", -1) { Style = BarComboBoxCommandStyle.DropDownList };
			command.Items.AddRange(new object[] { "50%", "100%" });
			using (var form = CreateHost(out var manager, out var toolBar, command))
			{
				var link = (BarComboBoxLink)toolBar.CommandLinks[0];
				// The point is 10 pixels in from the link's left edge and halfway down its height.
				Click(DockArea(form, DockStyle.Top), new Point(link.Bounds.Left + 10, link.Bounds.Top + link.Bounds.Height / 2));
				Assert.True(link.DropDownDisplayed);

				// A link taken off its toolbar and disposed hides its open list first.
				toolBar.CommandLinks.Remove(link);
				// The link is removed from its toolbar before it is disposed, while its list is
				// still open.
				link.Dispose();
				Assert.False(link.DropDownDisplayed);
				// The manager of a closed form closes every popup and leaves no bar active.
				CallPopupManager("CloseAllPopups", new[] { typeof(BarPopupCloseReason), typeof(bool) }, BarPopupCloseReason.CloseCalled, true);
			}
		}

		[Fact]
		public void RendererFollowsTheColorScheme()
		{
			var command = new BarButtonCommand("File", "Open", "Open", -1);
			using (var form = CreateHost(out var manager, out var toolBar, command))
			{
				try
				{
					// Each assignment to the static scheme changes the renderer the manager
					// resolves; the next three pairs map three schemes to three renderer types.
					UIRendererManager.ColorScheme = WindowsColorScheme.GetColorScheme(WindowsColorSchemeType.MetroLight);
					Assert.IsType<MetroBarRenderer>(manager.RendererResolved);
					UIRendererManager.ColorScheme = WindowsColorScheme.GetColorScheme(WindowsColorSchemeType.WindowsClassic);
					Assert.IsType<WindowsClassicBarRenderer>(manager.RendererResolved);
					UIRendererManager.ColorScheme = WindowsColorScheme.GetColorScheme(WindowsColorSchemeType.Office2003);
					Assert.IsType<OfficeClassicBarRenderer>(manager.RendererResolved);
				}
				finally
				{
					// Resetting the scheme to null keeps this test's choice from reaching other
					// tests.
					UIRendererManager.ColorScheme = null;
				}
			}
		}

		[Fact]
		public void MenuBarOpensItsPopupMenuAndAMenuItemRunsItsCommand()
		{
			LicenseTestHelper.AddValidLicense(QuaneniaSoftware.Products.Bars.AssemblyInfo.Instance);
			using (var form = new Form { ClientSize = new Size(400, 200) })
			{
				var manager = new BarManager();
				((System.ComponentModel.ISupportInitialize)manager).BeginInit();
				manager.HostContainerControl = form;
				// The ampersand marks a mnemonic character in the menu text.
				var exitCommand = new BarButtonCommand("File", "Exit", "E&xit", -1);
				var fileCommand = new BarPopupButtonCommand("Menu", "File", "&File", -1);
				manager.Commands.Add(exitCommand);
				manager.Commands.Add(fileCommand);
				// The popup button link holds the submenu's links in its own CommandLinks
				// collection.
				var fileLink = (BarPopupButtonLink)fileCommand.CreateCommandLink();
				fileLink.CommandLinks.Add(exitCommand.CreateCommandLink());
				var menuBar = new MenuBar("Main") { Active = true };
				menuBar.CommandLinks.Add(fileLink);
				manager.DockableToolBars.Add(menuBar);
				((System.ComponentModel.ISupportInitialize)manager).EndInit();
				form.Show();
				Application.DoEvents();
				BarCommand clicked = null;
				manager.CommandClick += (sender, e) => clicked = e.Command;

				// An offset of 20 by 8 from the menu bar's corner falls on its first and only
				// link, File.
				Click(DockArea(form, DockStyle.Top), new Point(menuBar.Bounds.Left + 20, menuBar.Bounds.Top + 8));
				// DoEvents lets the popup menu open before it is looked up.
				Application.DoEvents();

				// The popup menu shows a link to the command of the menu item; a click on it runs the command.
				var menu = ActivePopup();
				Assert.True(menu.IsOnPopup);
				var exitLink = menu.CommandLinks[0];
				// The menu item's link resolves to the Exit command through CommandCore.
				Assert.Same(exitCommand, exitLink.CommandCore);
				Click(menu.Control, new Point(exitLink.Bounds.Left + 20, exitLink.Bounds.Top + exitLink.Bounds.Height / 2));

				Assert.Same(exitCommand, clicked);
				// Once the command has run, no popup is active, so the menu has closed.
				Assert.Null(ActivePopup());
			}
		}

		[Fact]
		public void ToolBarOptionsButtonListsTheButtonsToShowOrHide()
		{
			var command = new BarButtonCommand("Edit", "Cut", "Cut", -1);
			using (var form = CreateHost(out var manager, out var toolBar, command))
			{
				// The options button stands at the toolbar's end; its popup begins with Add or Remove Buttons.
				Click(DockArea(form, DockStyle.Top), new Point(toolBar.Bounds.Right - 4, toolBar.Bounds.Top + toolBar.Bounds.Height / 2));
				var options = ActivePopup();
				// The options popup holds three links; the first is Add or Remove Buttons.
				Assert.Equal(3, options.CommandLinks.Count);
				var addRemove = options.CommandLinks[0];
				Assert.Equal("&Add or Remove Buttons", addRemove.CommandCore.Text);

				// Its popup holds the toolbar's button, ticked; unticking it hides the button.
				Click(options.Control, new Point(addRemove.Bounds.Left + 20, addRemove.Bounds.Top + addRemove.Bounds.Height / 2));
				// Opening the submenu makes its popup the active one.
				var buttons = ActivePopup();
				var item = buttons.CommandLinks[0];
				// Each item in the list refers back, through its Tag, to the toolbar link it shows
				// or hides.
				Assert.Same(toolBar.CommandLinks[0], item.Tag);
				// The item's check state reflects the button's current visibility.
				Assert.True(((BarButtonCommand)item.CommandCore).Checked);
				Click(buttons.Control, new Point(item.Bounds.Left + 40, item.Bounds.Top + item.Bounds.Height / 2));

				// Unticking the item sets the toolbar link's Visible property to false.
				Assert.False(toolBar.CommandLinks[0].Visible);
			}
		}

		[Fact]
		public void ANarrowedToolBarHidesTheButtonsRunLeastRecentlyAndShowsThemAgainWhenWidened()
		{
			var commands = new BarCommand[4];
			for (int i = 0; i < commands.Length; i++)
				commands[i] = new BarButtonCommand("Edit", "Command" + i, "Command" + i, -1);
			using (var form = CreateHost(out var manager, out var toolBar, commands))
			{
				// Text-only display gives each button a width taken from its text, which sets the
				// total width that must be trimmed.
				foreach (BarCommandLink link in toolBar.CommandLinks)
					link.DisplayStyle = BarCommandLinkDisplayStyle.TextOnly;
				Application.DoEvents();
				// Reads the laid-out Visibility through IUIElement rather than the link's Visible
				// property.
				Func<int, bool> shown = index => ((IUIElement)toolBar.CommandLinks[index]).Visibility == Visibility.Visible;
				var ran = toolBar.CommandLinks[1];
				// Running Command1 records it as used, so it is kept when the toolbar has to
				// shrink.
				Click(DockArea(form, DockStyle.Top), new Point(ran.Bounds.Left + 10, ran.Bounds.Top + ran.Bounds.Height / 2));

				// The button just run stays; those never run go from the end until the toolbar fits.
				form.ClientSize = new Size(130, 200);
				// DoEvents lets the narrower form lay the toolbar out again.
				Application.DoEvents();
				Assert.True(shown(1));
				Assert.False(shown(3));
				// After the buttons are hidden, the toolbar fits inside the 130-pixel client
				// width.
				Assert.True(toolBar.Bounds.Right <= form.ClientSize.Width);

				form.ClientSize = new Size(400, 200);
				Application.DoEvents();
				// Widening the form back to 400 pixels shows every hidden button again.
				Assert.True(shown(0) && shown(2) && shown(3));
			}
		}

		[Fact]
		public void StatusBarLaysItsPanelsOutFromLeftToRight()
		{
			LicenseTestHelper.AddValidLicense(QuaneniaSoftware.Products.Bars.AssemblyInfo.Instance);
			using (var form = new Form { ClientSize = new Size(400, 100) })
			{
				var statusBar = new StatusBar { Dock = DockStyle.Bottom, Height = 22 };
				// The label asks for 100 pixels but uses Spring, so it grows to take the width
				// that is left over.
				var label = new StatusBarLabelPanel("Status", 100, "Ready", StatusBarPanelAutoSize.Spring);
				// The progress panel keeps its fixed width of 120.
				var progress = new StatusBarProgressBarPanel { Key = "Progress", Width = 120, Value = 40 };
				statusBar.Panels.Add(label);
				statusBar.Panels.Add(progress);
				form.Controls.Add(statusBar);
				form.Show();
				Application.DoEvents();

				// The spring panel takes the room the fixed-width progress panel leaves.
				Assert.Equal(120, progress.Bounds.Width);
				// In a 400-pixel bar, 400 minus the progress panel's 120 leaves more than 200 for
				// the label.
				Assert.True(label.Bounds.Width > 200);
				Assert.True(label.Bounds.Right <= progress.Bounds.Left);

				// A Metro progress panel draws its text over the fills.
				statusBar.Renderer = new MetroStatusBarRenderer(WindowsColorScheme.GetColorScheme(WindowsColorSchemeType.MetroLight));
				// Each call draws into a new bitmap, and the caller disposes it.
				Func<Bitmap> draw = () =>
				{
					var bitmap = new Bitmap(statusBar.Width, statusBar.Height);
					statusBar.DrawToBitmap(bitmap, new Rectangle(Point.Empty, bitmap.Size));
					return bitmap;
				};
				// The first drawing is made before the text is set, to serve as the baseline.
				using (var empty = draw())
				{
					progress.Text = "40%";
					using (var withText = draw())
					{
						// Counts the pixels inside the progress panel that differ between the two
						// drawings; more than 10 shows the text was drawn.
						int changed = 0;
						for (int x = progress.Bounds.Left; x < progress.Bounds.Right; x++)
							for (int y = progress.Bounds.Top; y < progress.Bounds.Bottom; y++)
								changed += (empty.GetPixel(x, y) != withText.GetPixel(x, y)) ? 1 : 0;
						Assert.True(changed > 10);
					}
				}
			}
		}

	}

}
