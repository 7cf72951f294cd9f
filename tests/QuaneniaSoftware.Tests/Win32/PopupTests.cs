using System;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using QuaneniaSoftware.Example;
using QuaneniaSoftware.UI.WinForms.Controls;
using QuaneniaSoftware.UI.WinForms.Drawing;
using QuaneniaSoftware.Tests.Shared;
using Xunit;

namespace QuaneniaSoftware.Tests.Win32
{

	public class PopupTests
	{

		private static T Find<T>(Control parent) where T : Control
			=> parent.Controls.OfType<T>().FirstOrDefault() ?? parent.Controls.Cast<Control>().Select(Find<T>).FirstOrDefault(c => c != null);

		/// <summary>Raises a protected event method of a control, as a user's mouse does.</summary>
		private static void Raise(Control control, string method, EventArgs e)
			=> typeof(Control).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(control, new object[] { e });

		/// <summary>Lets the windows paint and the focus settle.</summary>
		private static void Pump()
		{
			for (int i = 0; i < 25; i++)
			{
				Application.DoEvents();
				Thread.Sleep(10);
			}
		}

		[Fact]
		public void ColorDropDownShowsOnTheScreenWithoutTakingTheFocusAndClosesWhenAColorIsPicked()
		{
			// The example's TabStrip and bars check the Docking and Bars licences when the form is created.
			LicenseTestHelper.AddValidLicense(QuaneniaSoftware.Products.Docking.AssemblyInfo.Instance);
			LicenseTestHelper.AddValidLicense(QuaneniaSoftware.Products.Bars.AssemblyInfo.Instance);
			LicenseTestHelper.AddValidLicense(QuaneniaSoftware.Products.SyntaxEditor.AssemblyInfo.Instance);
			using (var form = new MainForm())
			{
				form.Show();
				Pump();
				var button = (Button)form.Controls.Find("colorButton", true)[0];
				button.Focus();
				button.PerformClick();
				Pump();

				// The drop-down opens below the button, and the focus stays on the button.
				var popup = Application.OpenForms.OfType<StandardColorPickerPopup>().Single();
				Rectangle buttonBounds = button.RectangleToScreen(button.ClientRectangle);
				Assert.True(popup.Visible);
				Assert.Equal(new Point(buttonBounds.Left, buttonBounds.Bottom), popup.Location);
				Assert.True(button.Focused);
				Assert.False(popup.ContainsFocus);

				// It is a window of its own on the screen: a palette swatch shows at the place its location gives.
				var palette = Find<ColorPalettePicker>(popup);
				Rectangle swatch = palette.GetSwatchBounds(10);
				var center = new Point(swatch.Left + swatch.Width / 2, swatch.Top + swatch.Height / 2);
				Point inPopup = popup.PointToClient(palette.PointToScreen(center));
				using (var screen = new Bitmap(1, 1))
				{
					using (Graphics graphics = Graphics.FromImage(screen))
						graphics.CopyFromScreen(popup.Location.X + inPopup.X, popup.Location.Y + inPopup.Y, 0, 0, new Size(1, 1));
					Assert.Equal(palette.Colors[10].ToArgb(), screen.GetPixel(0, 0).ToArgb());
				}

				// A click on the swatch picks its color and closes the drop-down.
				Raise(palette, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, center.X, center.Y, 0));
				Raise(palette, "OnClick", EventArgs.Empty);
				Pump();
				Assert.False(popup.Visible);
				Assert.Equal(DialogResult.OK, popup.DialogResult);
				Assert.Equal("Picked color: " + UIColor.FromColor(palette.Colors[10]).ToWebColor(), form.Controls.Find("pickedColorLabel", true)[0].Text);
				form.Close();
			}
		}

	}

}
