/*
 * Tests for the docking library, run on the example application's MainForm. ShowMainForm registers
 * the licences the form needs, places it at the screen origin and shows it. Pump alternates
 * DoEvents with 10 ms sleeps so that layout, painting and timers can run. Elements walks the
 * logical tree of UIElements, and the tests use it to find title bar buttons, splitters and tabs,
 * whose bounds are in the owning control's client coordinates. Mouse input is simulated by
 * invoking Control's protected handlers through reflection; drag tests also move Cursor.Position.
 * Each test closes the form itself; tests that change the static colour scheme, or write layout
 * files, undo that in finally blocks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using QuaneniaSoftware.Example;
using QuaneniaSoftware.Tests.Shared;
using QuaneniaSoftware.UI.WinForms;
using QuaneniaSoftware.UI.WinForms.Controls;
using QuaneniaSoftware.UI.WinForms.Controls.Commands;
using QuaneniaSoftware.UI.WinForms.Controls.Docking;
using QuaneniaSoftware.UI.WinForms.Controls.Primitives;
using QuaneniaSoftware.UI.WinForms.Drawing;
using Xunit;

namespace QuaneniaSoftware.Tests.Docking
{

	/// <summary>
	/// The docking jobs, run on the example's MainForm, whose dock manager hosts the Colors tool window docked left, the
	/// Output tool window docked bottom and the Program.bas (the editor), Start and Notes documents.
	/// </summary>
	public class DockManagerTests
	{

		private static MainForm ShowMainForm()
		{
			// The example's TabStrip and bars check the Docking and Bars licences when the form is created.
			LicenseTestHelper.AddValidLicense(QuaneniaSoftware.Products.Docking.AssemblyInfo.Instance);
			LicenseTestHelper.AddValidLicense(QuaneniaSoftware.Products.Bars.AssemblyInfo.Instance);
			LicenseTestHelper.AddValidLicense(QuaneniaSoftware.Products.SyntaxEditor.AssemblyInfo.Instance);
			// A manual start position at (0, 0) fixes the form's screen location, which the drag
			// tests depend on when they set Cursor.Position.
			var form = new MainForm { StartPosition = FormStartPosition.Manual, Location = new Point(0, 0) };
			form.Show();
			// Pumping lets the form lay out its dock containers and tab strips before any bounds
			// are read.
			Pump();
			return form;
		}

		/// <summary>Lets the windows lay out and paint, and the timers tick.</summary>
		private static void Pump(int milliseconds = 250)
		{
			// The loop makes a rounded-up milliseconds / 10 passes, so the default of 250 gives 25
			// passes, each running DoEvents and then sleeping 10 ms.
			for (int elapsed = 0; elapsed < milliseconds; elapsed += 10)
			{
				Application.DoEvents();
				Thread.Sleep(10);
			}
		}

		/// <summary>
		/// Walks the tree depth first, yielding each element before its descendants. A node with
		/// null Children yields nothing, and children that are not UIElements are skipped without
		/// being descended into. A node that does not implement ILogicalTreeNode causes an
		/// InvalidCastException.
		/// </summary>
		private static IEnumerable<UIElement> Elements(object node)
		{
			IList children = ((ILogicalTreeNode)node).Children;
			if (children == null)
				yield break;
			foreach (object child in children)
			{
				if (child is UIElement element)
				{
					yield return element;
					foreach (UIElement descendant in Elements(element))
						yield return descendant;
				}
			}
		}

		/// <summary>
		/// Uses integer division, so bounds of (10, 20, 31, 11) give the centre (25, 25).
		/// </summary>
		private static Point Center(Rectangle bounds) => new Point(bounds.X + bounds.Width / 2, bounds.Y + bounds.Height / 2);

		/// <summary>Sends a mouse event to a control, as the user's mouse does; the location is in its client coordinates.</summary>
		private static void Mouse(Control control, string method, MouseButtons button, Point location)
			=> typeof(Control).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(control, new object[] { new MouseEventArgs(button, 1, location.X, location.Y, 0) });

		/// <summary>
		/// Sends a move with no button, then down and up, and pumps afterwards so that any menu or
		/// state change has settled before the caller makes its checks.
		/// </summary>
		private static void Click(Control control, Point location, MouseButtons button = MouseButtons.Left)
		{
			Mouse(control, "OnMouseMove", MouseButtons.None, location);
			Mouse(control, "OnMouseDown", button, location);
			Mouse(control, "OnMouseUp", button, location);
			Pump();
		}

		/// <summary>
		/// Single throws unless exactly one title bar button of the container is linked to the
		/// command.
		/// </summary>
		private static void ClickTitleBarButton(DockContainer container, Command command)
			=> Click(container, Center(Elements(container).OfType<DockContainerTitleBarButton>().Single(button => button.CommandLink.Command == command).Bounds));

		[Fact]
		public void DockedToolWindowsHaveTitleBarsWhoseButtonsActAndSplittersThatResizeThem()
		{
			using (MainForm form = ShowMainForm())
			{
				DockManager dockManager = form.DockManager;
				ToolWindowContainer colors = dockManager.ToolWindows["colors"].ToolWindowContainer;
				Assert.Equal(DockStyle.Left, colors.Dock);
				Assert.Equal(DockStyle.Bottom, dockManager.ToolWindows["output"].ToolWindowContainer.Dock);
				// The Colors title bar carries three buttons.
				Assert.Equal(3, Elements(colors).OfType<DockContainerTitleBarButton>().Count());

				// The outer splitter on the right edge of the container widens it by the distance it is dragged.
				int width = colors.Width;
				// The outer splitter is matched by its type name.
				Rectangle splitter = Elements(colors).Single(element => element.GetType().Name == "DockContainerOuterSplitter").Bounds;
				// The button is pressed on the splitter, moved 40 pixels right and released there,
				// which is a drag of 40 pixels.
				Mouse(colors, "OnMouseDown", MouseButtons.Left, Center(splitter));
				Mouse(colors, "OnMouseMove", MouseButtons.Left, Center(splitter) + new Size(40, 0));
				Mouse(colors, "OnMouseUp", MouseButtons.Left, Center(splitter) + new Size(40, 0));
				Pump();
				// The width grows by exactly the drag distance.
				Assert.Equal(width + 40, colors.Width);

				// The close button closes the window.
				ToolWindow output = dockManager.ToolWindows["output"];
				TabbedMdiWindow closed = null;
				// Records which window the close reports.
				dockManager.WindowClosed += (sender, e) => closed = e.TabbedMdiWindow;
				ClickTitleBarButton(output.ToolWindowContainer, DockManager.CloseCommand);
				Assert.Same(output, closed);
				// A closed window is no longer active.
				Assert.False(output.Active);
				form.Close();
			}
		}


		/// <summary>
		/// Drags a tool window container by its title bar, as the user's mouse does, to the guide that the selector picks among
		/// the dock guides shown during the drag, and drops it there.
		/// </summary>
		private static void DragToGuide(ToolWindowContainer container, Func<IEnumerable<Form>, Rectangle> selectGuide)
		{
			// The grab point is on the first title bar element, 40 pixels in from its left and
			// halfway down.
			Rectangle titleBar = Elements(container).First(element => element.GetType().Name == "DockContainerTitleBar").Bounds;
			Point start = new Point(titleBar.X + 40, titleBar.Y + titleBar.Height / 2);
			// Both the real cursor and the event arguments are moved, so code that reads either
			// one sees the same point.
			Cursor.Position = container.PointToScreen(start);
			Mouse(container, "OnMouseDown", MouseButtons.Left, start);
			// Two moves, 40 and then 200 pixels up, take the pointer well away from the starting
			// point so the drag begins and the guides appear.
			foreach (Point point in new[] { new Point(start.X + 20, start.Y - 40), new Point(start.X + 100, start.Y - 200) })
			{
				Cursor.Position = container.PointToScreen(point);
				Mouse(container, "OnMouseMove", MouseButtons.Left, point);
				Pump();
			}
			// There are two passes. The first move reaches the target and makes the guides for it
			// appear; the second pass can then pick among those newly visible guides.
			for (int step = 0; step < 2; step++)
			{
				// The first move brings the pointer over the guide's target, which shows the guides that dock to it.
				Cursor.Position = Center(selectGuide(Application.OpenForms.Cast<Form>().Where(guide => (guide.GetType().Name == "DockGuideForm") && guide.Visible)));
				// The screen position is converted to the container's client coordinates for the
				// event arguments.
				Mouse(container, "OnMouseMove", MouseButtons.Left, container.PointToClient(Cursor.Position));
				Pump();
			}
			// The release at the final point drops the container on the chosen guide.
			Mouse(container, "OnMouseUp", MouseButtons.Left, container.PointToClient(Cursor.Position));
			Pump();
		}

		[Fact]
		public void DraggingAToolWindowOverADockGuideDocksItThere()
		{
			using (MainForm form = ShowMainForm())
			{
				DockManager dockManager = form.DockManager;
				ToolWindow output = dockManager.ToolWindows["output"];
				int dragged = 0;
				dockManager.ToolWindowDragged += (sender, e) => dragged++;

				// The host guides show at the host's edges; the rightmost is the one that docks on the right.
				DragToGuide(output.ToolWindowContainer, guides => guides.OrderBy(guide => guide.Right).Last().Bounds);
				// After the drop, the container is a direct child of the host form, docked on the
				// right.
				Assert.Equal(DockStyle.Right, output.ToolWindowContainer.Dock);
				Assert.Same(form, output.ToolWindowContainer.Parent);
				// ToolWindowDragged fires once per drag.
				Assert.Equal(1, dragged);
				// The drop hides every guide form.
				Assert.DoesNotContain(Application.OpenForms.Cast<Form>(), guide => (guide.GetType().Name == "DockGuideForm") && guide.Visible);

				// Over the Colors container the cross of guides shows; its right arm docks the window beside Colors.
				ToolWindowContainer colors = dockManager.ToolWindows["colors"].ToolWindowContainer;
				// The centre of Colors in screen coordinates, used to find the cross that is shown
				// over it.
				Point colorsCenter = colors.PointToScreen(Center(colors.ClientRectangle));
				DragToGuide(output.ToolWindowContainer, guides =>
				{
					// The cross is three buttons wide and high; its right arm is the middle button of the right column.
					Form cross = guides.FirstOrDefault(guide => guide.Bounds.Contains(colorsCenter));
					// On the first pass no cross is shown yet, so a zero-size rectangle at the
					// Colors centre moves the pointer there, which brings up the cross. On the
					// second pass the cross is split into thirds: a cross at (100, 100) that is 90
					// by 90 gives the rectangle (160, 130, 30, 30), whose centre is (175, 145).
					return (cross == null) ? new Rectangle(colorsCenter, Size.Empty) : new Rectangle(cross.Right - cross.Width / 3, cross.Top + cross.Height / 3, cross.Width / 3, cross.Height / 3);
				});
				// Docking to the right arm of the cross over Colors docks Output on the left, next
				// to Colors.
				Assert.Equal(DockStyle.Left, output.ToolWindowContainer.Dock);
				Assert.Equal(colors.Right, output.ToolWindowContainer.Left);
				// The second drag raises the event a second time.
				Assert.Equal(2, dragged);
				form.Close();
			}
		}

		[Fact]
		public void AToolWindowDockedToAnOuterEdgeGoesOutsideTheWindowsDockedThereAndToAnInnerEdgeInside()
		{
			using (MainForm form = ShowMainForm())
			{
				DockManager dockManager = form.DockManager;
				ToolWindowContainer colors = dockManager.ToolWindows["colors"].ToolWindowContainer;
				ToolWindow output = dockManager.ToolWindows["output"];
				// Output, docked to the bottom edge after Colors to the left one, runs under Colors.
				Assert.Equal(colors.Bottom, output.ToolWindowContainer.Top);
				// LeftOuter places Output outside Colors, so Output's right edge meets Colors'
				// left edge.
				output.DockTo(dockManager, DockOperationType.LeftOuter);
				Pump();
				Assert.Equal(output.ToolWindowContainer.Right, colors.Left);
				// LeftInner places it inside Colors instead, so Output starts where Colors ends.
				output.DockTo(dockManager, DockOperationType.LeftInner);
				Pump();
				Assert.Equal(colors.Right, output.ToolWindowContainer.Left);
				form.Close();
			}
		}

		[Fact]
		public void TheImageListAndTheDragOverTabSelectionCanBeSetBeforeTheHostIs()
		{
			// A form's designer code can set these before it sets the host.
			using (var imageList = new ImageList())
			using (var dockManager = new DockManager())
			{
				// Neither assignment requires HostContainerControl, which is never set here.
				dockManager.AutoSelectTabOnDragOver = false;
				dockManager.ImageList = imageList;
				Assert.Same(imageList, dockManager.ImageList);
			}
		}

		[Fact]
		public void ToolAndDocumentWindowsFloatInFormsOfTheirOwnAndDockBack()
		{
			using (MainForm form = ShowMainForm())
			{
				DockManager dockManager = form.DockManager;
				ToolWindow colors = dockManager.ToolWindows["colors"];
				// Setting the state to Floating moves Colors into a form of its own.
				colors.State = ToolWindowState.Floating;
				Pump();
				Form toolWindowForm = colors.FindForm();
				Assert.NotSame(form, toolWindowForm);
				Assert.True(toolWindowForm.Visible);

				// A document floats from its tab's context menu.
				DocumentWindow notes = dockManager.DocumentWindows["notes"];
				// Runs the context menu command directly, without showing the menu.
				dockManager.ExecuteTabbedMdiWindowContextMenuItem(notes, TabbedMdiWindowContextMenuItemType.Floating);
				Pump();
				Assert.Equal(DocumentWindowState.Floating, notes.State);
				Assert.NotSame(form, notes.FindForm());
				Assert.True(notes.FindForm().Visible);
				// A floating document belongs to no tabbed MDI container.
				Assert.Null(notes.TabbedMdiContainer);

				// Colors is docked back into the host and Notes is made a tabbed document again,
				// then a single pump lets both changes settle.
				colors.State = ToolWindowState.DockableInsideHost;
				dockManager.ExecuteTabbedMdiWindowContextMenuItem(notes, TabbedMdiWindowContextMenuItemType.TabbedDocument);
				Pump();
				Assert.Same(form, colors.FindForm());
				// The form Colors floated in is hidden once Colors is docked back.
				Assert.False(toolWindowForm.Visible);
				Assert.NotNull(notes.TabbedMdiContainer);
				form.Close();
			}
		}

		[Fact]
		public void ThePinButtonAutoHidesAToolWindowWhoseEdgeTabSlidesItOutAndBack()
		{
			using (MainForm form = ShowMainForm())
			{
				DockManager dockManager = form.DockManager;
				ToolWindow colors = dockManager.ToolWindows["colors"];
				// The docked bounds are kept so they can be compared after Colors is pinned back.
				Rectangle colorsBounds = colors.ToolWindowContainer.Bounds;
				ClickTitleBarButton(colors.ToolWindowContainer, DockManager.AutoHideCommand);
				Assert.Equal(ToolWindowState.AutoHide, colors.State);
				// Auto-hide removes Colors from the host's docked containers; its tab goes to the
				// left edge strip.
				Assert.DoesNotContain(form.Controls.OfType<ToolWindowContainer>(), container => container.Dock == DockStyle.Left);
				AutoHideTabStripPanel strip = dockManager.AutoHideTabStripPanelLeft;
				Assert.True(strip.Width > 0);

				// A click on the edge tab slides the window out; hiding it slides it back.
				int displaying = 0;
				dockManager.AutoHideToolWindowDisplaying += (sender, e) => displaying++;
				Click(strip, Center(Elements(strip).OfType<AutoHideTab>().Single(tab => tab.ToolWindow == colors).Bounds));
				// The longer pump gives the slide animation time to finish.
				Pump(1000);
				AutoHideContainer container = colors.AutoHideContainer;
				Assert.Equal(1, displaying);
				Assert.True(container.Visible);
				// The window that slides out takes its width from AutoHideSize.
				Assert.Equal(colors.AutoHideSize.Width, container.Width);
				// The call returns true because a window was showing to be hidden.
				Assert.True(dockManager.HideVisibleAutoHideToolWindow(false));
				Pump(1000);
				Assert.False(container.Visible);

				// The pin button of the auto-hide container docks the window again.
				dockManager.ToolWindows["colors"].Activate();
				Pump(1000);
				ClickTitleBarButton(container, DockManager.AutoHideCommand);
				Assert.Equal(ToolWindowState.DockableInsideHost, colors.State);
				Assert.Equal(DockStyle.Left, colors.ToolWindowContainer.Dock);
				// Back where it was in the host's dock order: inside Output, above it.
				Assert.Equal(colorsBounds, colors.ToolWindowContainer.Bounds);
				form.Close();
			}
		}

		/// <summary>
		/// Finds descendant controls of type T: first all matching direct children, then each
		/// child's matches in turn. First() therefore prefers a matching direct child.
		/// </summary>
		private static IEnumerable<T> Find<T>(Control parent) where T : Control
			=> parent.Controls.OfType<T>().Concat(parent.Controls.Cast<Control>().SelectMany(Find<T>));

		[Fact]
		public void ATabContextMenuCommandSplitsTheTabbedDocumentsIntoTabGroups()
		{
			using (MainForm form = ShowMainForm())
			{
				DockManager dockManager = form.DockManager;
				ContextMenuStrip menu = null;
				// The default context menu is captured when the window context menu event is
				// raised.
				dockManager.WindowContextMenu += (sender, e) => menu = e.DefaultContextMenu;

				// A right click on the Start tab opens the menu of the tabbed document.
				TabStrip tabStrip = Find<TabStrip>(dockManager.TabbedMdiRootContainer).First();
				TabStripTab startTab = Elements(tabStrip).OfType<TabStripTab>().Single(tab => tab.TabStripPage.Text == "Start");
				// A right click on the Start tab shows the document's context menu.
				Click(tabStrip, Center(startTab.Bounds), MouseButtons.Right);
				Assert.True(menu.Visible);
				// The menu's item texts, in order.
				Assert.Equal(new[] { "Close", "Close All But This", "Floating", "Tabbed Document", "New Horizontal Tab Group", "New Vertical Tab Group" },
					menu.Items.OfType<ToolStripMenuItem>().Select(item => item.Text));

				menu.Items.OfType<ToolStripMenuItem>().Single(item => item.Text == "New Vertical Tab Group").PerformClick();
				// PerformClick runs the command but does not close the menu, so it is closed here.
				menu.Close();
				Pump();
				TabbedMdiContainerCollection groups = dockManager.TabbedMdiRootContainer.TabbedMdiContainers;
				Assert.Equal(2, groups.Count);
				// A vertical split places the two groups side by side, with the first group to the
				// left of the second.
				Assert.Equal(Orientation.Vertical, dockManager.TabbedMdiRootContainer.Orientation);
				Assert.Same(groups[1], dockManager.DocumentWindows["start"].TabbedMdiContainer);
				Assert.True(groups[0].Right < groups[1].Left);

				// Moving the document back to the first group leaves one group.
				dockManager.ExecuteTabbedMdiWindowContextMenuItem(dockManager.DocumentWindows["start"], TabbedMdiWindowContextMenuItemType.MoveToPreviousTabbedMdiContainer);
				Pump();
				Assert.Single(dockManager.TabbedMdiRootContainer.TabbedMdiContainers);
				form.Close();
			}
		}

		[Fact]
		public void ADocumentThatCannotFloatShowsNoFloatingOutlineWhenItsTabIsDraggedOutOfTheDocuments()
		{
			using (MainForm form = ShowMainForm())
			{
				DockManager dockManager = form.DockManager;
				DocumentWindow notes = dockManager.DocumentWindows["notes"];
				// Notes is not allowed to float.
				notes.CanFloat = DefaultableBoolean.False;
				TabStrip tabStrip = Find<TabStrip>(dockManager.TabbedMdiRootContainer).First();
				Point start = Center(Elements(tabStrip).OfType<TabStripTab>().Single(tab => tab.TabStripPage.Text == "Notes").Bounds);
				Cursor.Position = tabStrip.PointToScreen(start);
				// Pressing the Notes tab and moving 10 pixels on the tab strip starts a tab drag.
				Mouse(tabStrip, "OnMouseDown", MouseButtons.Left, start);
				Mouse(tabStrip, "OnMouseMove", MouseButtons.Left, start + new Size(10, 10));

				// Over the Colors tool window, outside the documents, the tab group follows the drag.
				TabbedMdiContainer group = notes.TabbedMdiContainer;
				ToolWindowContainer colors = dockManager.ToolWindows["colors"].ToolWindowContainer;
				Cursor.Position = colors.PointToScreen(Center(colors.ClientRectangle));
				// Once the drag has begun, mouse moves are sent to the tab group container rather
				// than to the tab strip.
				Mouse(group, "OnMouseMove", MouseButtons.Left, group.PointToClient(Cursor.Position));
				Pump();
				// Outside the documents area, no drop target form is visible for a document that
				// cannot float.
				Assert.DoesNotContain(Application.OpenForms.Cast<Form>(), hint => (hint.GetType().Name == "DockDropTargetForm") && hint.Visible);
				// The release ends the drag before the form is closed.
				Mouse(group, "OnMouseUp", MouseButtons.Left, group.PointToClient(Cursor.Position));
				form.Close();
			}
		}

		[Fact]
		public void AClickOnATabOfTheOtherTabGroupSelectsThatGroupAndItsDocument()
		{
			using (MainForm form = ShowMainForm())
			{
				DockManager dockManager = form.DockManager;
				// Start is split off into a new horizontal group and becomes the selected
				// document.
				dockManager.ExecuteTabbedMdiWindowContextMenuItem(dockManager.DocumentWindows["start"], TabbedMdiWindowContextMenuItemType.NewHorizontalTabbedMdiContainer);
				Pump();
				Assert.Equal("Start", dockManager.SelectedDocument.Text);
				var selected = new List<string>();
				dockManager.SelectedDocumentChanged += (sender, e) => selected.Add(e.TabbedMdiWindow.Text);

				// The tab takes the focus into its window, whose group becomes the selected one.
				TabStrip upper = Find<TabStrip>(dockManager.TabbedMdiRootContainer.TabbedMdiContainers[0]).First();
				// Program.bas sits in the upper group, group 0.
				Click(upper, Center(Elements(upper).OfType<TabStripTab>().Single(tab => tab.TabStripPage.Text == "Program.bas").Bounds));
				Assert.Same(dockManager.TabbedMdiRootContainer.TabbedMdiContainers[0], dockManager.TabbedMdiRootContainer.SelectedTabbedMdiContainer);
				// SelectedDocumentChanged fires once, and only for the clicked document.
				Assert.Equal(new[] { "Program.bas" }, selected);
				form.Close();
			}
		}

		/// <summary>
		/// Searches the second-level items of every top-level menu by Name. Single throws if there
		/// is no match or more than one, and the pump afterwards lets the command's effects settle.
		/// </summary>
		private static void ClickMenuItem(MainForm form, string name)
		{
			form.MainMenuStrip.Items.OfType<ToolStripMenuItem>().SelectMany(menu => menu.DropDownItems.OfType<ToolStripMenuItem>()).Single(item => item.Name == name).PerformClick();
			Pump();
		}

		[Fact]
		public void StandardMdiDocumentsAreCascadedAndTiledFromTheWindowMenu()
		{
			using (MainForm form = ShowMainForm())
			{
				// The Standard item makes the form an MDI container and removes the tabbed MDI
				// root.
				ClickMenuItem(form, "StandardMenuItem");
				Assert.True(form.IsMdiContainer);
				Assert.Null(form.DockManager.TabbedMdiRootContainer);
				ClickMenuItem(form, "newDocumentMenuItem");
				ClickMenuItem(form, "newDocumentMenuItem");
				Form[] children = form.MdiChildren;
				Assert.Equal(2, children.Length);
				// Both new MDI children count as active documents.
				Assert.Equal(2, form.DockManager.ActiveDocuments.Count);

				// Tiling vertically puts the children side by side at the same top.
				ClickMenuItem(form, "tileVerticallyMenuItem");
				Rectangle[] tiled = children.Select(child => child.Bounds).OrderBy(bounds => bounds.X).ToArray();
				Assert.Equal(tiled[0].Y, tiled[1].Y);
				Assert.True(tiled[0].Right <= tiled[1].Left);

				// Cascading offsets each child to the right and downward while the children still
				// overlap.
				ClickMenuItem(form, "cascadeMenuItem");
				Rectangle[] cascaded = children.Select(child => child.Bounds).OrderBy(bounds => bounds.X).ToArray();
				Assert.True(cascaded[0].X < cascaded[1].X);
				Assert.True(cascaded[0].Y < cascaded[1].Y);
				Assert.True(cascaded[1].Left < cascaded[0].Right);
				form.Close();
			}
		}

		[Fact]
		public void TheInnerFillStyleFillsTheMiddleWithAToolWindowAndTheNoneStyleLeavesItEmpty()
		{
			using (MainForm form = ShowMainForm())
			{
				ToolWindow output = form.DockManager.ToolWindows["output"];
				int outputHeight = output.ToolWindowContainer.Height;
				// The inner-fill item removes the documents area and gives the middle of the host
				// to one tool window container.
				ClickMenuItem(form, "ToolWindowInnerFillMenuItem");
				Assert.Null(form.DockManager.TabbedMdiRootContainer);
				Assert.Empty(form.DockManager.ActiveDocuments);
				Assert.Single(form.Controls.OfType<ToolWindowContainer>(), container => container.Dock == DockStyle.Fill);

				ClickMenuItem(form, "NoneMenuItem");
				Assert.DoesNotContain(form.Controls.OfType<ToolWindowContainer>(), container => container.Dock == DockStyle.Fill);
				// The docks are sorted by enum value, and Bottom comes before Left.
				Assert.Equal(new[] { DockStyle.Bottom, DockStyle.Left }, form.Controls.OfType<ToolWindowContainer>().Select(container => container.Dock).OrderBy(dock => dock).ToArray());
				// The container that filled the middle takes back its docked height.
				Assert.Equal(outputHeight, output.ToolWindowContainer.Height);
				// The None style also leaves the form as a non-MDI form.
				Assert.False(form.IsMdiContainer);
				form.Close();
			}
		}

		[Fact]
		public void SavedLayoutsBringTheWindowsBackWhereTheyWere()
		{
			// A unique temporary folder name; the "N" format gives 32 hex digits with no hyphens.
			string folder = Path.Combine(Path.GetTempPath(), "QuaneniaDockingTests" + Guid.NewGuid().ToString("N"));
			using (MainForm form = ShowMainForm())
			{
				try
				{
					DockManager dockManager = form.DockManager;
					form.LayoutFolder = folder;
					ToolWindow colors = dockManager.ToolWindows["colors"];
					ToolWindow output = dockManager.ToolWindows["output"];
					Rectangle colorsBounds = colors.ToolWindowContainer.Bounds;
					Rectangle outputBounds = output.ToolWindowContainer.Bounds;
					// The layout is saved while the windows sit in their starting places.
					ClickMenuItem(form, "saveLayoutMenuItem");

					// Three changes follow: Colors is auto-hidden, Output is floated and Notes is
					// split into a new group. Loading the layout should undo all three.
					colors.AutoHide();
					output.State = ToolWindowState.Floating;
					dockManager.ExecuteTabbedMdiWindowContextMenuItem(dockManager.DocumentWindows["notes"], TabbedMdiWindowContextMenuItemType.NewVerticalTabbedMdiContainer);
					Pump();
					int loaded = 0;
					// Counts the ToolWindowLayoutLoaded events raised by the load.
					dockManager.ToolWindowLayoutLoaded += (sender, e) => loaded++;
					ClickMenuItem(form, "loadLayoutMenuItem");

					// Loading the layout raises the event once.
					Assert.Equal(1, loaded);
					Assert.Equal(ToolWindowState.DockableInsideHost, colors.State);
					Assert.Equal(colorsBounds, colors.ToolWindowContainer.Bounds);
					Assert.Equal(outputBounds, output.ToolWindowContainer.Bounds);
					Assert.Same(form, output.FindForm());
					// The documents come back in one group, in tab order.
					Assert.Equal(new[] { "Program.bas", "Start", "Notes" }, dockManager.TabbedMdiRootContainer.TabbedMdiContainers.Cast<TabbedMdiContainer>().SelectMany(group => group.TabbedMdiWindows.Cast<TabbedMdiWindow>()).Select(window => window.Text).ToArray());
					Assert.Single(dockManager.TabbedMdiRootContainer.TabbedMdiContainers);
				}
				finally
				{
					form.Close();
					// The folder is deleted recursively after the form is closed, whether or not
					// the assertions passed.
					Directory.Delete(folder, true);
				}
			}
		}

		[Fact]
		public void CtrlTabShowsTheNextWindowFormAndReleasingCtrlActivatesTheWindowSelectedThere()
		{
			using (MainForm form = ShowMainForm())
			{
				DockManager dockManager = form.DockManager;
				// The editor document is selected when the form opens.
				Assert.Equal("Program.bas", dockManager.SelectedDocument.Text);
				int activeChanges = 0;
				dockManager.NextWindowNavigationActiveChanged += (sender, e) => activeChanges++;

				// The containers hand Ctrl+Tab to the dock manager; the message filter then follows the keys.
				Assert.True(dockManager.ShowNextWindowNavForm(Keys.Control | Keys.Tab, false, true));
				Pump();
				Assert.True(dockManager.NextWindowNavigationActive);
				Assert.Contains(Application.OpenForms.Cast<Form>(), navForm => (navForm.GetType().Name == "NextWindowNavForm") && navForm.Visible);
				// 0x0101 is WM_KEYUP, and here it carries the Ctrl key.
				var keyUp = Message.Create(form.Handle, 0x0101, (IntPtr)(int)Keys.ControlKey, IntPtr.Zero);
				// The message is fed straight into the manager's message filter, which reports
				// that it has handled it.
				Assert.True(((IMessageFilter)dockManager).PreFilterMessage(ref keyUp));
				Pump();

				Assert.False(dockManager.NextWindowNavigationActive);
				// Releasing Ctrl activates the window the navigation form had selected, Notes.
				Assert.Equal("Notes", dockManager.SelectedDocument.Text);
				// NextWindowNavigationActiveChanged fires once when navigation starts and once
				// when it ends.
				Assert.Equal(2, activeChanges);
				form.Close();
			}
		}

		[Fact]
		public void TheRendererFactoriesFollowTheColorSchemeAndAnAssignedRendererWins()
		{
			using (MainForm form = ShowMainForm())
			{
				DockManager dockManager = form.DockManager;
				try
				{
					UIRendererManager.ColorScheme = WindowsColorScheme.GetColorScheme(WindowsColorSchemeType.MetroLight);
					// Under MetroLight, all three resolved renderers are of the Metro types.
					Assert.IsType<MetroDockRenderer>(dockManager.DockRendererResolved);
					Assert.IsType<MetroDocumentWindowTabStripRenderer>(dockManager.TabbedMdiContainerTabStripRendererResolved);
					Assert.IsType<MetroToolWindowTabStripRenderer>(dockManager.ToolWindowContainerTabStripRendererResolved);
					// Refreshing repaints the form with the newly resolved renderers.
					form.Refresh();

					UIRendererManager.ColorScheme = WindowsColorScheme.GetColorScheme(WindowsColorSchemeType.WindowsClassic);
					Assert.IsType<WindowsClassicDockRenderer>(dockManager.DockRendererResolved);
					Assert.IsType<WindowsClassicDocumentWindowTabStripRenderer>(dockManager.TabbedMdiContainerTabStripRendererResolved);

					var renderer = new VisualStudioDockRenderer();
					// An assigned DockRenderer takes precedence over the one resolved from the
					// scheme.
					dockManager.DockRenderer = renderer;
					form.Refresh();
					Assert.Same(renderer, dockManager.DockRendererResolved);
				}
				finally
				{
					// Resetting the scheme to null keeps this test's choice from reaching other
					// tests.
					UIRendererManager.ColorScheme = null;
				}
				form.Close();
			}
		}

		[Fact]
		public void TheWindowCallsMoveTheWindowsAndRaiseTheEvents()
		{
			using (MainForm form = ShowMainForm())
			{
				DockManager dockManager = form.DockManager;
				ToolWindow output = dockManager.ToolWindows["output"];
				var events = new List<string>();
				dockManager.WindowClosing += (sender, e) => events.Add("closing " + e.TabbedMdiWindow.Text);
				dockManager.WindowClosed += (sender, e) => events.Add("closed " + e.TabbedMdiWindow.Text);
				dockManager.WindowActivating += (sender, e) => events.Add("activating " + e.TabbedMdiWindow.Text);
				dockManager.WindowActivated += (sender, e) => events.Add("activated " + e.TabbedMdiWindow.Text);
				// The null-conditional operator allows for an event whose window is null.
				dockManager.SelectedDocumentChanged += (sender, e) => events.Add("selected " + e.TabbedMdiWindow?.Text);

				output.Close();
				Assert.False(output.Active);
				// Closing removes the window from its parent.
				Assert.Null(output.Parent);
				output.Activate();
				// Activating Output again brings it back docked at the bottom.
				Assert.Equal(DockStyle.Bottom, output.ToolWindowContainer.Dock);
				dockManager.DocumentWindows["start"].Activate();
				// Close raises closing and then closed; activation raises activating and then
				// activated; the selected document changes last.
				Assert.Equal(new[] { "closing Output", "closed Output", "activating Output", "activated Output", "selected Start" }, events);

				output.DockTo(dockManager, DockOperationType.RightOuter);
				Assert.Equal(DockStyle.Right, output.ToolWindowContainer.Dock);
				output.State = ToolWindowState.Floating;
				Assert.NotSame(form, output.FindForm());
				// AutoHide from the floating state uses the right strip, the side Output was last
				// docked to.
				output.AutoHide();
				Assert.Equal(ToolWindowState.AutoHide, output.State);
				Assert.Same(dockManager.AutoHideTabStripPanelRight, output.AutoHideContainer.AutoHideTabStripPanel);

				// A closing handler can cancel the close.
				dockManager.WindowClosing += (sender, e) => e.Cancel = true;
				dockManager.DocumentWindows["notes"].Close();
				// With the close cancelled, Notes stays active.
				Assert.True(dockManager.DocumentWindows["notes"].Active);

				// Disposing an open window closes it while it still belongs to its manager.
				DockManager closedFrom = null;
				dockManager.WindowClosed += (sender, e) => closedFrom = e.TabbedMdiWindow.DockManager;
				// Disposing Output still raises WindowClosed, with the manager still set, even
				// though the cancelling handler is subscribed.
				output.Dispose();
				Assert.Same(dockManager, closedFrom);
				form.Close();
			}
		}
	}

}
