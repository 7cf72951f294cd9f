using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using QuaneniaSoftware.UI.WinForms.Controls;
using ScrollBar = QuaneniaSoftware.UI.WinForms.Controls.ScrollBar;
using Xunit;

namespace QuaneniaSoftware.Tests.Shared
{

	public class ScrollBarTests
	{

		/// <summary>A scroll bar whose mouse input the test sends in.</summary>
		private class TestScrollBar : ScrollBar
		{
			public void Press(int x, int y)
			{
				var e = new MouseEventArgs(MouseButtons.Left, 1, x, y, 0);
				OnMouseMove(e);
				OnMouseDown(e);
				OnMouseUp(e);
			}
		}

		[Fact]
		public void ScrollBarMovesBySmallAndLargeChange()
		{
			using (var form = new Form { ClientSize = new Size(300, 100) })
			using (var scrollBar = new TestScrollBar { Orientation = Orientation.Horizontal, Maximum = 100, SmallChange = 5, LargeChange = 20, Bounds = new Rectangle(0, 0, 200, 17) })
			{
				form.Controls.Add(scrollBar);
				form.Show();
				var events = new List<ScrollEventType>();
				scrollBar.Scrolled += (sender, e) => events.Add(e.Type);
				scrollBar.UpdateLayout();

				// The right arrow button adds the small change, the left one takes it off.
				scrollBar.Press(195, 8);
				Assert.Equal(5, scrollBar.Value);
				scrollBar.Press(4, 8);
				Assert.Equal(0, scrollBar.Value);

				// A press on the track after the thumb adds the large change.
				scrollBar.Press(150, 8);
				Assert.Equal(20, scrollBar.Value);
				Assert.Equal(new[] { ScrollEventType.SmallIncrement, ScrollEventType.SmallDecrement, ScrollEventType.LargeIncrement }, events.ToArray());

				// The value stays within its range.
				scrollBar.Value = 98;
				scrollBar.Press(195, 8);
				Assert.Equal(100, scrollBar.Value);
				form.Close();
			}
		}

	}

}
