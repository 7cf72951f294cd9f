using System.Diagnostics;
using System.Windows.Forms;
using QuaneniaSoftware.Example;
using QuaneniaSoftware.Tests.Shared;
using QuaneniaSoftware.UI.WinForms.Controls.Bars;
using QuaneniaSoftware.UI.WinForms.Controls.Docking;
using Xunit;

namespace QuaneniaSoftware.Tests.Example
{

	public class MainFormTests
	{

		[Fact]
		public void MainFormOpensAndCloses()
		{
			// The example's TabStrip, bars and editor check the Docking, Bars and SyntaxEditor licences when the form is created.
			LicenseTestHelper.AddValidLicense(QuaneniaSoftware.Products.Docking.AssemblyInfo.Instance);
			LicenseTestHelper.AddValidLicense(QuaneniaSoftware.Products.Bars.AssemblyInfo.Instance);
			LicenseTestHelper.AddValidLicense(QuaneniaSoftware.Products.SyntaxEditor.AssemblyInfo.Instance);
			using (var form = new MainForm())
			{
				form.Show();
				Application.DoEvents();
				Assert.True(form.Visible);
				Assert.Equal(3, ((TabStrip)form.Controls.Find("tabStrip", true)[0]).Pages.Count);
				form.Close();
			}
		}

		[Fact]
		public void F5RunsTheGreetCommand()
		{
			// The bar manager hears the keys of its host form, the active one, which only a window manager makes active.
			LicenseTestHelper.AddValidLicense(QuaneniaSoftware.Products.Docking.AssemblyInfo.Instance);
			LicenseTestHelper.AddValidLicense(QuaneniaSoftware.Products.Bars.AssemblyInfo.Instance);
			LicenseTestHelper.AddValidLicense(QuaneniaSoftware.Products.SyntaxEditor.AssemblyInfo.Instance);
			using (WindowManagerHelper.Start())
			using (var form = new MainForm())
			{
				var statusPanel = (StatusBarLabelPanel)((QuaneniaSoftware.UI.WinForms.Controls.Bars.StatusBar)form.Controls.Find("statusBar", true)[0]).Panels[0];
				string status = null;
				var timer = new Timer { Interval = 100 };
				int ticks = 0;
				bool sent = false;
				timer.Tick += (sender, e) =>
				{
					// A real key press from the X server, through the application's message loop, where the bars' message
					// filter sees it.
					if (!sent && (Form.ActiveForm == form))
					{
						Process.Start("xdotool", "key F5").WaitForExit();
						sent = true;
					}
					else if ((++ticks >= 50) || statusPanel.Text.StartsWith("Hello"))
					{
						timer.Stop();
						status = statusPanel.Text;
						form.Close();
					}
				};
				form.Shown += (sender, e) => { form.Activate(); timer.Start(); };
				Application.Run(form);
				timer.Dispose();

				Assert.StartsWith("Hello from the bars", status);
			}
		}

	}

}
