/*
 * Exercises the TabStrip control on a shown form. Each test fills a strip with pages through
 * ShowTabStrip, then drives it through clicks, selection calls, command buttons or drawing. Tabs
 * are found through the logical tree: the strip, its single tab container, then the container's
 * tabs. Tab positions come from the laid-out tab bounds, so every test needs the form shown and
 * UpdateLayout called before it reads them. The constructor registers a Docking licence, and since
 * xUnit builds a new instance for each test, that runs before every test.
 */
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using QuaneniaSoftware.Tests.Shared;
using QuaneniaSoftware.UI.WinForms;
using QuaneniaSoftware.UI.WinForms.Controls.Commands;
using QuaneniaSoftware.UI.WinForms.Controls.Docking;
using Xunit;

namespace QuaneniaSoftware.Tests.Docking
{

	public class TabStripTests
	{

		/// <summary>A tab strip whose mouse input the test can send.</summary>
		private class ClickableTabStrip : TabStrip
		{
			/// <summary>
			/// Replays a left click as the three events a pointer produces, move then down then up,
			/// all at the same client point.
			/// </summary>
			public void Click(Point location)
			{
				OnMouseMove(new MouseEventArgs(MouseButtons.None, 0, location.X, location.Y, 0));
				OnMouseDown(new MouseEventArgs(MouseButtons.Left, 1, location.X, location.Y, 0));
				OnMouseUp(new MouseEventArgs(MouseButtons.Left, 1, location.X, location.Y, 0));
			}
		}

		/// <summary>
		/// Adds pageCount pages keyed page0, page1 and so on, and shows them on a 400×200 form. It
		/// pumps pending messages, then forces a layout so tab bounds are ready. The caller owns
		/// the returned form and disposes it.
		/// </summary>
		private static Form ShowTabStrip(TabStrip tabStrip, int pageCount)
		{
			for (int index = 0; index < pageCount; index++)
				tabStrip.Pages.Add(new TabStripPage("page" + index, "Page number " + index, null));

			var form = new Form { ClientSize = new Size(400, 200) };
			form.Controls.Add(tabStrip);
			form.Show();
			Application.DoEvents();
			tabStrip.UpdateLayout();
			return form;
		}

		/// <summary>
		/// Single throws unless the strip has exactly one tab container among its logical children.
		/// </summary>
		private static TabStripTabContainer Container(TabStrip tabStrip)
		{
			return ((ILogicalTreeNode)tabStrip).Children.OfType<TabStripTabContainer>().Single();
		}

		/// <summary>
		/// Picks the tab whose TabStripPage is the page at index.
		/// </summary>
		private static Rectangle TabBounds(TabStrip tabStrip, int index)
		{
			// Tab bounds are in the tab strip's client coordinates.
			return ((ILogicalTreeNode)Container(tabStrip)).Children.OfType<TabStripTab>().Single(tab => tab.TabStripPage == tabStrip.Pages[index]).Bounds;
		}

		/// <summary>
		/// Integer division rounds down: a tab at X 10 with width 81 gives a centre X of 10 + 40 =
		/// 50.
		/// </summary>
		private static Point TabCenter(TabStrip tabStrip, int index)
		{
			Rectangle tab = TabBounds(tabStrip, index);
			return new Point(tab.X + tab.Width / 2, tab.Y + tab.Height / 2);
		}

		public TabStripTests()
		{
			LicenseTestHelper.AddValidLicense(QuaneniaSoftware.Products.Docking.AssemblyInfo.Instance);
		}

		[Fact]
		public void ClickingATabSelectsItsPageAndACancelKeepsTheSelection()
		{
			// Fill docking makes the strip cover the form's whole client area.
			var tabStrip = new ClickableTabStrip { Dock = DockStyle.Fill };
			using (Form form = ShowTabStrip(tabStrip, 3))
			{
				// Right after showing, the first page is selected and visible, and hit testing the
				// third tab's centre returns the third page.
				Assert.Same(tabStrip.Pages[0], tabStrip.SelectedPage);
				Assert.True(tabStrip.Pages[0].Visible);
				Assert.Same(tabStrip.Pages[2], tabStrip.HitTest(TabCenter(tabStrip, 2)));

				TabStripPage changed = null;
				tabStrip.SelectionChanged += (sender, e) => changed = e.TabStripPage;
				tabStrip.Click(TabCenter(tabStrip, 2));
				Assert.Same(tabStrip.Pages[2], tabStrip.SelectedPage);
				Assert.Same(tabStrip.Pages[2], changed);
				Assert.False(tabStrip.Pages[0].Visible);
				Assert.Equal(tabStrip.DisplayRectangle, tabStrip.Pages[2].Bounds);

				// Cancelling every SelectionChanging must keep the third page selected even though
				// the second tab is clicked.
				tabStrip.SelectionChanging += (sender, e) => e.Cancel = true;
				tabStrip.Click(TabCenter(tabStrip, 1));
				Assert.Same(tabStrip.Pages[2], tabStrip.SelectedPage);
			}
		}

		[Fact]
		public void SelectNextWrapsAndRemovingTheSelectedPageSelectsANeighbour()
		{
			var tabStrip = new TabStrip { Dock = DockStyle.Fill };
			using (Form form = ShowTabStrip(tabStrip, 3))
			{
				// With three pages, next from index 2 wraps to 0, and previous from 0 wraps back
				// to 2.
				tabStrip.SelectedIndex = 2;
				Assert.Equal(0, tabStrip.SelectNext());
				Assert.Equal(2, tabStrip.SelectPrevious());

				// Removing the selected last page leaves two pages, and the selection moves to the
				// one now last, index 1.
				tabStrip.Pages.Remove(tabStrip.Pages[2]);
				Assert.Equal(2, tabStrip.Pages.Count);
				Assert.Same(tabStrip.Pages[1], tabStrip.SelectedPage);
			}
		}

		[Fact]
		public void CloseButtonRaisesTheCloseCommand()
		{
			var tabStrip = new ClickableTabStrip { Dock = DockStyle.Fill, CloseButtonVisible = true };
			using (Form form = ShowTabStrip(tabStrip, 2))
			{
				Command raised = null;
				tabStrip.Command += (sender, e) => raised = e.Command;

				// The close button exists only because CloseButtonVisible was set. Clicking its
				// centre must raise CloseCommand through the Command event.
				TabStripButton button = tabStrip.GetButtonForCommand(TabStrip.CloseCommand);
				Assert.NotNull(button);
				Rectangle bounds = button.Bounds;
				tabStrip.Click(new Point(bounds.X + bounds.Width / 2, bounds.Y + bounds.Height / 2));
				Assert.Same(TabStrip.CloseCommand, raised);
			}
		}

		[Fact]
		public void OverflowingTabsScrollAndTheSelectedTabIsScrolledIntoView()
		{
			var tabStrip = new TabStrip { Dock = DockStyle.Fill, TabOverflowStyle = TabStripTabOverflowStyle.ScrollButtons };
			using (Form form = ShowTabStrip(tabStrip, 12))
			{
				TabStripTabContainer container = Container(tabStrip);
				// Twelve tabs prefer more room than the container has, so it can scroll, which
				// shows as MinOffset below 0.
				Assert.True(container.PreferredExtent > container.Bounds.Width);
				Assert.True(container.MinOffset < 0);
				Assert.Equal(0, container.Offset);

				TabStripButton forward = tabStrip.GetButtonForCommand(TabStrip.ScrollForwardCommand);
				Assert.True(forward.CommandLink.Enabled);
				forward.PerformClick();
				// One forward scroll moves the offset from 0 to -ScrollDelta.
				Assert.Equal(-tabStrip.ScrollDelta, container.Offset);

				// Selecting the last tab scrolls further than one step, until its right edge lies
				// within the container.
				tabStrip.SelectedIndex = 11;
				Assert.True(TabBounds(tabStrip, 11).Right <= container.Bounds.Right);
				Assert.True(container.Offset < -tabStrip.ScrollDelta);
			}
		}

		[Fact]
		public void AVisualStudioClassicToolWindowTabAtTheBottomIsClosedAlongItsBottomEdge()
		{
			var renderer = new VisualStudioClassicToolWindowTabStripRenderer();
			var tabStrip = new TabStrip { Dock = DockStyle.Fill, Renderer = renderer, TabAlignment = TabStripTabAlignment.Bottom };
			using (Form form = ShowTabStrip(tabStrip, 2))
			using (var bitmap = new Bitmap(tabStrip.Width, tabStrip.Height))
			{
				// The selected tab joins the page above it and is outlined along its outer, bottom edge.
				tabStrip.DrawToBitmap(bitmap, new Rectangle(Point.Empty, bitmap.Size));
				Rectangle tab = TabBounds(tabStrip, 0);
				// Samples the middle of the selected tab's last pixel row, which must carry the
				// selected border colour.
				Assert.Equal(renderer.TabStripTabSelectedBorderColor.ToArgb(), bitmap.GetPixel(tab.X + tab.Width / 2, tab.Bottom - 1).ToArgb());
			}
		}

		[Fact]
		public void ShrinkToFitFitsTheTabsInTheStrip()
		{
			var tabStrip = new TabStrip { Dock = DockStyle.Fill, TabOverflowStyle = TabStripTabOverflowStyle.ShrinkToFit };
			using (Form form = ShowTabStrip(tabStrip, 12))
			{
				TabStripTabContainer container = Container(tabStrip);
				Assert.True(container.PreferredExtent > container.Bounds.Width);
				Assert.Equal(0, container.MinOffset);
				// The tabs still prefer more room than there is, yet MinOffset stays 0 and the
				// last tab fits, so they are narrowed rather than scrolled.
				Assert.True(TabBounds(tabStrip, 11).Right <= container.Bounds.Right);
			}
		}

	}

}
