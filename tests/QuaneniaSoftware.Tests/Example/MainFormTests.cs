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
