using System.Windows.Forms;
using QuaneniaSoftware.Example;
using Xunit;

namespace QuaneniaSoftware.Tests.Example
{

	public class MainFormTests
	{

		[Fact]
		public void MainFormOpensAndCloses()
		{
			// The bars of the example start behind their licence check.
			QuaneniaSoftware.Tests.Shared.LicenseTestHelper.AddValidLicense(QuaneniaSoftware.Products.Bars.AssemblyInfo.Instance);
			using (var form = new MainForm())
			{
				form.Show();
				Application.DoEvents();
				Assert.True(form.Visible);
				form.Close();
			}
		}

	}

}
