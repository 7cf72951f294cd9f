using System;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using QuaneniaSoftware.Products;
using Microsoft.Win32;
using Xunit;

namespace QuaneniaSoftware.Tests.Shared
{

	public class LicenseTests
	{

		/// <summary>
		/// A product that no test licenses.
		/// </summary>
		private class UnlicensedProductInfo : AssemblyInfo
		{
			public override AssemblyLicenseType LicenseType => AssemblyLicenseType.Full;
			public override AssemblyPlatform Platform => AssemblyPlatform.WindowsForms;
			public override string ProductCode => "TESTS.UNLICENSED";
			public override int ProductId => 0;
		}

		private static LicenseException Refusal(AssemblyInfo product)
		{
			// The licence form shows before the refusal; it is closed here
			using (var closer = new Timer { Interval = 200 })
			{
				closer.Tick += (s, e) =>
				{
					foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "LicenseForm").ToList())
						form.Close();
				};
				closer.Start();
				return Assert.Throws<LicenseException>(() => QuaneniaLicenseValidator.ValidateLicense(product, typeof(LicenseTests), null));
			}
		}

		[Fact]
		public void UnlicensedProductIsRefusedUntilALicenseIsStored()
		{
			var product = QuaneniaSoftware.Products.Shared.AssemblyInfo.Instance;

			// No licence: the validator refuses as the controls call it
			Refusal(product);
			// The design-time token is refused by the licence provider as well
			Assert.Throws<LicenseException>(() => new QuaneniaLicenseToken());

			LicenseTestHelper.AddValidLicense(product);

			Assert.Equal(AssemblyLicenseType.Full, QuaneniaLicenseValidator.ValidateLicense(product, typeof(LicenseTests), this));
			new QuaneniaLicenseToken();
		}

		[Fact]
		public void EvaluationKeyIsStoredButDoesNotLicense()
		{
			var product = new UnlicensedProductInfo();
			MethodInfo startEvaluation = typeof(AssemblyInfo).Assembly.GetType("QuaneniaSoftware.Products.QuaneniaLicenseManager").GetMethod("StartEvaluationInRegistry", BindingFlags.NonPublic | BindingFlags.Static);
			try
			{
				// What the licence form's evaluation button does with the key the user typed
				startEvaluation.Invoke(null, new object[] { " EVAL-1234-5678 " });

				Assert.Contains("Evaluation license key of", Refusal(product).Message);
				Assert.Equal("EVAL-1234-5678", (string)Registry.CurrentUser.OpenSubKey(@"Software\Quanenia Software\Evaluation").GetValue("LicenseKey"));
			}
			finally
			{
				Registry.CurrentUser.DeleteSubKeyTree(@"Software\Quanenia Software\Evaluation", false);
			}
		}

	}

}
