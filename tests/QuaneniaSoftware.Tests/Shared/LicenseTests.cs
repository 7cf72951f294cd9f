using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using QuaneniaSoftware.Products;
using Xunit;

namespace QuaneniaSoftware.Tests.Shared
{

	public class LicenseTests
	{

		[Fact]
		public void UnlicensedProductIsRefusedUntilALicenseIsStored()
		{
			var product = QuaneniaSoftware.Products.Shared.AssemblyInfo.Instance;

			// No licence: the validator refuses as the controls call it (the licence form, if it shows, is closed here)
			using (var closer = new Timer { Interval = 200 })
			{
				closer.Tick += (s, e) =>
				{
					foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "LicenseForm").ToList())
						form.Close();
				};
				closer.Start();
				Assert.Throws<LicenseException>(() => QuaneniaLicenseValidator.ValidateLicense(product, typeof(LicenseTests), this));
			}
			// The design-time token is refused by the licence provider as well
			Assert.Throws<LicenseException>(() => new QuaneniaLicenseToken());

			LicenseTestHelper.AddValidLicense(product);

			Assert.Equal(AssemblyLicenseType.Full, QuaneniaLicenseValidator.ValidateLicense(product, typeof(LicenseTests), this));
			new QuaneniaLicenseToken();
		}

	}

}
