using System;
using System.Collections.Generic;
using System.Reflection;
using QuaneniaSoftware.Products;

namespace QuaneniaSoftware.Tests.Shared
{

	/// <summary>
	/// Lets a test begin behind the licence check: it puts a valid licence for a product into the licence manager's
	/// in-memory store of the licences it has found, as a licence found for that product would stand there.
	/// </summary>
	public static class LicenseTestHelper
	{

		/// <summary>
		/// Puts a valid full licence for the product of the specified assembly into the licence manager's store.
		/// </summary>
		/// <param name="assemblyInfo">The <see cref="AssemblyInfo"/> of the product, such as <c>QuaneniaSoftware.Products.Bars.AssemblyInfo.Instance</c>.</param>
		public static void AddValidLicense(AssemblyInfo assemblyInfo)
		{
			Assembly shared = typeof(AssemblyInfo).Assembly;
			Type managerType = shared.GetType("QuaneniaSoftware.Products.QuaneniaLicenseManager", true);
			var store = (Dictionary<string, QuaneniaLicense>)managerType.GetField("licenses", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);

			var license = (QuaneniaLicense)Activator.CreateInstance(typeof(QuaneniaLicense), BindingFlags.NonPublic | BindingFlags.Instance, null, new object[] { assemblyInfo }, null);
			Set(license, "IsValid", true);
			Set(license, "ExceptionType", 0);
			Set(license, "LicenseType", AssemblyLicenseType.Full);
			Set(license, "Licensee", "Tests");
			Set(license, "ProductIDs", (uint)assemblyInfo.ProductId);

			lock (store)
				store[assemblyInfo.ProductCode] = license;
		}

		/// <summary>
		/// Takes the licence for the product of the specified assembly out of the licence manager's store again.
		/// </summary>
		/// <param name="assemblyInfo">The <see cref="AssemblyInfo"/> of the product.</param>
		public static void RemoveLicense(AssemblyInfo assemblyInfo)
		{
			var store = (Dictionary<string, QuaneniaLicense>)typeof(AssemblyInfo).Assembly
				.GetType("QuaneniaSoftware.Products.QuaneniaLicenseManager", true)
				.GetField("licenses", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
			lock (store)
				store.Remove(assemblyInfo.ProductCode);
		}

		private static void Set(QuaneniaLicense license, string property, object value)
		{
			typeof(QuaneniaLicense).GetProperty(property).GetSetMethod(true).Invoke(license, new[] { value });
		}

	}

}
