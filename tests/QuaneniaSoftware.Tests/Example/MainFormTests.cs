using System.Windows.Forms;
using QuaneniaSoftware.Example;
using QuaneniaSoftware.Tests.Shared;
using QuaneniaSoftware.UI.WinForms.Controls.Docking;
using Xunit;

namespace QuaneniaSoftware.Tests.Example
{

	public class MainFormTests
	{

		[Fact]
		public void MainFormOpensAndCloses()
		{
			// The example's TabStrip and bars check the Docking and Bars licences when the form is created.
			LicenseTestHelper.AddValidLicense(QuaneniaSoftware.Products.Docking.AssemblyInfo.Instance);
			LicenseTestHelper.AddValidLicense(QuaneniaSoftware.Products.Bars.AssemblyInfo.Instance);
			using (var form = new MainForm())
			{
				form.Show();
				Application.DoEvents();
				Assert.True(form.Visible);
				Assert.Equal(3, ((TabStrip)form.Controls.Find("tabStrip", true)[0]).Pages.Count);
				form.Close();
			}
		}

	}

}
