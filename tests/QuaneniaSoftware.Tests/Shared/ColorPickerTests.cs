using System;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using QuaneniaSoftware.Example;
using QuaneniaSoftware.UI.WinForms.Controls;
using Xunit;

namespace QuaneniaSoftware.Tests.Shared
{

	public class ColorPickerTests
	{

		private static T Find<T>(Control parent) where T : Control
			=> parent.Controls.OfType<T>().FirstOrDefault() ?? parent.Controls.Cast<Control>().Select(Find<T>).FirstOrDefault(c => c != null);

		/// <summary>Raises a protected event method of a control, as a user's mouse does.</summary>
		private static void Raise(Control control, string method, EventArgs e)
			=> typeof(Control).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(control, new object[] { e });

		[Fact]
		public void ColorListBoxShowsItsColorSetAndReportsThePickedColor()
		{
			using (var listBox = new ColorListBox())
			{
				Assert.Equal(ColorListBoxColorSet.WebColors, listBox.ColorSet);
				Assert.Contains(Color.AliceBlue, listBox.Items.Cast<Color>());
				Assert.DoesNotContain(listBox.Items.Cast<Color>(), c => c.IsSystemColor);

				// The standard colors tab of the picker asks for the system colors by their other name.
				listBox.ColorSet = ColorListBoxColorSet.SystemColors;
				Assert.Equal(ColorListBoxColorSet.SystemColors, listBox.ColorSet);
				Assert.Contains(SystemColors.Control, listBox.Items.Cast<Color>());

				listBox.SelectedColor = SystemColors.Highlight;
				Assert.Equal(SystemColors.Highlight, listBox.SelectedColor);
			}
		}

		[Fact]
		public void StandardColorPickerOnTheMainFormReportsThePickedColor()
		{
			// The example's TabStrip and bars check the Docking and Bars licences when the form is created.
			LicenseTestHelper.AddValidLicense(QuaneniaSoftware.Products.Docking.AssemblyInfo.Instance);
			LicenseTestHelper.AddValidLicense(QuaneniaSoftware.Products.Bars.AssemblyInfo.Instance);
			LicenseTestHelper.AddValidLicense(QuaneniaSoftware.Products.SyntaxEditor.AssemblyInfo.Instance);
			using (var form = new MainForm())
			{
				form.Show();
				Application.DoEvents();
				var picker = Find<StandardColorPicker>(form);
				var label = form.Controls.Find("pickedColorLabel", true)[0];
				int changes = 0;
				picker.SelectedColorChanged += (sender, e) => changes++;

				// The palette tab comes first: a click on a swatch picks its color.
				var palette = Find<ColorPalettePicker>(picker);
				var swatch = palette.GetSwatchBounds(10);
				var center = new Point(swatch.Left + swatch.Width / 2, swatch.Top + swatch.Height / 2);
				Raise(palette, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, center.X, center.Y, 0));
				Raise(palette, "OnClick", EventArgs.Empty);
				Assert.Equal(1, changes);
				Assert.Equal(palette.Colors[10], picker.SelectedColor);
				Assert.Equal("Picked color: " + UI.WinForms.Drawing.UIColor.FromColor(palette.Colors[10]).ToWebColor(), label.Text);

				// On the web colors tab, the selected list item is the picked color.
				var tabs = Find<TabControl>(picker);
				tabs.SelectedIndex = 2;
				var webColors = (ColorListBox)tabs.SelectedTab.Controls[0];
				webColors.SelectedColor = Color.Tomato;
				Raise(webColors, "OnClick", EventArgs.Empty);
				Assert.Equal(2, changes);
				Assert.Equal(Color.Tomato, picker.SelectedColor);
				Assert.Equal("Picked color: #FF6347", label.Text);
				form.Close();
			}
		}

	}

}
