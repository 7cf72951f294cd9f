using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using QuaneniaSoftware.UI.WinForms.Controls;
using QuaneniaSoftware.UI.WinForms.Controls.Primitives;
using Xunit;

namespace QuaneniaSoftware.Tests.Shared
{

	public class ElementFrameworkTests
	{

		/// <summary>An element that asks for a fixed size, fills its bounds and counts the presses it gets.</summary>
		private class BoxElement : UIElement
		{
			private readonly Color color;
			private readonly Size size;

			public BoxElement(Color color, Size size)
			{
				this.color = color;
				this.size = size;
			}

			public int Presses { get; private set; }

			public int Releases { get; private set; }

			public bool Captures { get; set; }

			protected override bool CaptureMouseWhenPressed => Captures;

			protected override void OnMouseUp(MouseEventArgs e)
			{
				Releases++;
				base.OnMouseUp(e);
			}

			protected override Size MeasureOverride(Graphics g, Size availableSize) => size;

			public bool Inverted { get; set; }

			protected override void OnRender(PaintEventArgs e)
			{
				// An inverted element asks its host to invert its area, as an inverted caret does.
				if (Inverted)
				{
					AddPendingGraphicsInversion(Bounds);
					return;
				}
				using (var brush = new SolidBrush(color))
					e.Graphics.FillRectangle(brush, Bounds);
			}

			protected override void OnMouseDown(MouseEventArgs e)
			{
				Presses++;
				base.OnMouseDown(e);
			}
		}

		/// <summary>A control that lays its elements out from left to right.</summary>
		private class RowControl : UIControl
		{
			protected override IList CreateChildren() => new UIElementCollection(this);

			protected override Size ArrangeOverride(Size finalSize)
			{
				int left = 0;
				foreach (IUIElement child in Children)
				{
					child.Arrange(new Rectangle(left, 0, child.DesiredSize.Width, child.DesiredSize.Height));
					left += child.DesiredSize.Width;
				}
				return finalSize;
			}

			public void PressAt(int x, int y)
			{
				var e = new MouseEventArgs(MouseButtons.Left, 1, x, y, 0);
				OnMouseMove(e);
				OnMouseDown(e);
				OnMouseUp(e);
			}

			public void Drag(Point from, Point to)
			{
				OnMouseMove(new MouseEventArgs(MouseButtons.None, 0, from.X, from.Y, 0));
				OnMouseDown(new MouseEventArgs(MouseButtons.Left, 1, from.X, from.Y, 0));
				OnMouseMove(new MouseEventArgs(MouseButtons.Left, 0, to.X, to.Y, 0));
				OnMouseUp(new MouseEventArgs(MouseButtons.Left, 1, to.X, to.Y, 0));
			}
		}

		[Fact]
		public void ControlMeasuresArrangesPaintsAndRoutesMouseToItsElements()
		{
			using (var control = new RowControl { Size = new Size(100, 40), BackColor = Color.White })
			{
				var red = new BoxElement(Color.Red, new Size(30, 20));
				var blue = new BoxElement(Color.Blue, new Size(40, 30));
				control.Children.Add(red);
				control.Children.Add(blue);
				Assert.Same(control, red.Parent);

				using (var bitmap = new Bitmap(100, 40))
				{
					control.DrawToBitmap(bitmap, new Rectangle(0, 0, 100, 40));

					Assert.Equal(new Rectangle(0, 0, 30, 20), red.Bounds);
					Assert.Equal(new Rectangle(30, 0, 40, 30), blue.Bounds);
					Assert.Equal(Color.Red.ToArgb(), bitmap.GetPixel(10, 10).ToArgb());
					Assert.Equal(Color.Blue.ToArgb(), bitmap.GetPixel(50, 25).ToArgb());
					Assert.Equal(Color.White.ToArgb(), bitmap.GetPixel(50, 35).ToArgb());
				}

				control.PressAt(50, 10);
				Assert.Equal(0, red.Presses);
				Assert.Equal(1, blue.Presses);
				Assert.Same(blue, control.HitTestRecursive(new PointHitTestParameters(new Point(35, 5))).Element);
				Assert.Null(control.HitTestRecursive(new PointHitTestParameters(new Point(90, 5))).Element);
			}
		}

		[Fact]
		public void CaptureCollapseInversionAndScaleChangesReachTheElements()
		{
			using (var form = new Form())
			using (var control = new RowControl { Size = new Size(100, 40) })
			{
				form.Controls.Add(control);
				form.Show();
				var red = new BoxElement(Color.Red, new Size(30, 20)) { Captures = true };
				var blue = new BoxElement(Color.Blue, new Size(40, 30));
				control.Children.Add(red);
				control.Children.Add(blue);
				control.UpdateLayout();

				// A press on an element that captures the mouse sends the release to it even off its bounds.
				control.Drag(new Point(10, 10), new Point(50, 10));
				Assert.Equal(1, red.Releases);
				Assert.Equal(0, blue.Releases);
				Assert.False(red.IsMouseCaptured);

				// A collapsed element is skipped by hit tests and takes no room.
				red.Visibility = Visibility.Collapsed;
				control.UpdateLayout();
				Assert.Equal(new Rectangle(0, 0, 40, 30), blue.Bounds);
				Assert.Null(control.HitTestRecursive(new PointHitTestParameters(new Point(50, 10))).Element);

				// An inversion asked for while rendering is drawn over the elements, in the inverse of the background.
				blue.Inverted = true;
				control.BackColor = Color.White;
				using (var bitmap = new Bitmap(100, 40))
				{
					control.DrawToBitmap(bitmap, new Rectangle(0, 0, 100, 40));
					Assert.Equal(Color.Black.ToArgb(), bitmap.GetPixel(20, 20).ToArgb());
					Assert.Equal(Color.White.ToArgb(), bitmap.GetPixel(60, 20).ToArgb());
				}

				// The control hands a new scale on to its elements.
				control.DpiScaleChanged(new SizeF(2f, 2f));
				Assert.Equal(new SizeF(2f, 2f), blue.DpiScaleFactor);
				form.Close();
			}
		}

	}

}
