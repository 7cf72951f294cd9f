using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using Microsoft.Win32;

namespace QuaneniaSoftware.Products
{
	/// <summary>
	/// Finds and validates the licenses of the Quanenia products.
	/// </summary>
	/// <remarks>
	/// The format of the license keys and their algorithm are not part of this source, so no key can be
	/// verified: a product is licensed only by a valid <see cref="QuaneniaLicense"/> in the store of the
	/// licenses found, and every other case is refused.
	/// </remarks>
	internal static class QuaneniaLicenseManager
	{
		/// <summary>
		/// The registry key, under the current user, where an evaluation is registered.
		/// </summary>
		private const string EvaluationKeyName = @"Software\Quanenia Software\Evaluation";

		/// <summary>
		/// The licenses found so far, by product code.
		/// </summary>
		private static readonly Dictionary<string, QuaneniaLicense> licenses = new Dictionary<string, QuaneniaLicense>();

		#region Public Methods

		/// <summary>
		/// Gets the license of a product.
		/// </summary>
		/// <param name="assemblyInfo">The <see cref="AssemblyInfo"/> of the product.</param>
		/// <param name="context">The <see cref="LicenseContext"/> in which the license is used.</param>
		/// <returns>The license found for the product, or <c>null</c> if there is none.</returns>
		internal static QuaneniaLicense GetLicense(AssemblyInfo assemblyInfo, LicenseContext context)
		{
			if (assemblyInfo == null)
				throw new ArgumentNullException(nameof(assemblyInfo));

			lock (licenses)
			{
				// Get the license we've already added
				if (licenses.TryGetValue(assemblyInfo.ProductCode, out QuaneniaLicense license))
					return license;

				// A registered evaluation is the only other place a license can be found
				string key = ReadEvaluationKey();
				if (key == null)
					return null;

				// The key cannot be verified, so the license stays invalid
				license = new QuaneniaLicense(assemblyInfo)
				{
					LicenseType = AssemblyLicenseType.Evaluation,
					SourceLocation = QuaneniaLicenseSourceLocation.Registry,
				};
				license.SetLicenseKey(key);
				licenses[assemblyInfo.ProductCode] = license;
				return license;
			}
		}

		/// <summary>
		/// Shows the license form, then throws a <see cref="LicenseException"/>.
		/// </summary>
		/// <param name="license">The license that does not license the product.</param>
		/// <param name="type">The <see cref="Type"/> of the component that requested the license.</param>
		/// <param name="instance">The object that requested the license.</param>
		internal static void ShowLicenseUIAndThrowLicenseException(QuaneniaLicense license, Type type, object instance)
		{
			if (license == null)
				throw new ArgumentNullException(nameof(license));

			// The user sees why the product is refused, and may register an evaluation key there
			using (var form = new LicenseForm(license))
				form.ShowDialog();

			throw new LicenseException(type ?? instance?.GetType(), instance, license.GetQuickInfo());
		}

		/// <summary>
		/// Registers an evaluation with the specified license key.
		/// </summary>
		/// <param name="key">The license key that the user entered.</param>
		internal static void StartEvaluationInRegistry(string key)
		{
			if (string.IsNullOrWhiteSpace(key))
				throw new ArgumentNullException(nameof(key));

			using (RegistryKey registryKey = Registry.CurrentUser.CreateSubKey(EvaluationKeyName))
			{
				registryKey.SetValue("LicenseKey", key.Trim());
				registryKey.SetValue("Started", DateTime.UtcNow.ToString("o", CultureInfo.InvariantCulture));
			}

			// The next validation reads the new key in place of an evaluation found before
			lock (licenses)
			{
				foreach (var pair in new List<KeyValuePair<string, QuaneniaLicense>>(licenses))
				{
					if (pair.Value.SourceLocation == QuaneniaLicenseSourceLocation.Registry)
						licenses.Remove(pair.Key);
				}
			}
		}

		/// <summary>
		/// Validates the license of a product.
		/// </summary>
		/// <param name="assemblyInfo">The <see cref="AssemblyInfo"/> of the product.</param>
		/// <param name="type">The <see cref="Type"/> of the component that requests the license.</param>
		/// <param name="instance">The object that requests the license.</param>
		/// <returns>The <see cref="AssemblyLicenseType"/> of the valid license.</returns>
		/// <exception cref="LicenseException">The product has no valid license.</exception>
		internal static AssemblyLicenseType ValidateLicense(AssemblyInfo assemblyInfo, Type type, object instance)
		{
			QuaneniaLicense license = GetLicense(assemblyInfo, LicenseManager.CurrentContext);
			if ((license != null) && license.IsValid)
				return license.LicenseType;

			ShowLicenseUIAndThrowLicenseException(license ?? new QuaneniaLicense(assemblyInfo), type, instance);
			return AssemblyLicenseType.None;
		}

		#endregion

		#region Private Methods

		/// <summary>
		/// Reads the license key of the registered evaluation.
		/// </summary>
		/// <returns>The license key, or <c>null</c> if no evaluation is registered.</returns>
		private static string ReadEvaluationKey()
		{
			try
			{
				using (RegistryKey registryKey = Registry.CurrentUser.OpenSubKey(EvaluationKeyName))
					return registryKey?.GetValue("LicenseKey") as string;
			}
			catch (System.Security.SecurityException)
			{
				return null;
			}
			catch (UnauthorizedAccessException)
			{
				return null;
			}
		}

		#endregion
	}
}
