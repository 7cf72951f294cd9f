using System;
using Microsoft.Win32;

namespace QuaneniaSoftware.UI.WinForms
{
	/// <summary>
	/// Provides information about the operating system the program runs on.
	/// </summary>
	/// <remarks>
	/// Every Windows feature and release is reported as missing on other operating systems.
	/// </remarks>
	public static class EnvironmentHelper
	{
		/// <summary>
		/// Gets whether the operating system supports the specified Windows feature.
		/// </summary>
		/// <param name="feature">The feature.</param>
		/// <returns><c>true</c> if the feature is supported; otherwise, <c>false</c>.</returns>
		public static bool IsFeatureSupported(WindowsFeatureKind feature)
		{
			switch (feature)
			{
				case WindowsFeatureKind.PerMonitorV1DpiAwareness:
					return IsWindowsVersion(new Version(6, 3));
				case WindowsFeatureKind.PerMonitorV2DpiAwareness:
					return IsWindowsVersion(new Version(10, 0, 15063));
				case WindowsFeatureKind.EnableMouseInPointer:
					return IsWindowsVersion(new Version(6, 2));
				default:
					return false;
			}
		}

		/// <summary>
		/// Gets whether the operating system is the specified Windows release or a later one.
		/// </summary>
		/// <param name="release">The Windows release.</param>
		/// <returns><c>true</c> if the operating system is that release or a later one; otherwise, <c>false</c>.</returns>
		public static bool IsWindowsMinimumRelease(WindowsRelease release)
		{
			switch (release)
			{
				case WindowsRelease.WindowsXPOrHigher:
					return IsWindowsVersion(new Version(5, 1));
				case WindowsRelease.Windows11:
				case WindowsRelease.Windows11_21H2:
					return IsWindowsVersion(new Version(10, 0, 22000));
				default:
					return false;
			}
		}

		/// <summary>
		/// Gets whether the operating system is Windows of the specified version or a later one.
		/// </summary>
		/// <param name="version">The Windows version.</param>
		/// <returns><c>true</c> if the operating system is Windows of that version or a later one; otherwise, <c>false</c>.</returns>
		private static bool IsWindowsVersion(Version version)
		{
			OperatingSystem os = Environment.OSVersion;
			if (os.Platform != PlatformID.Win32NT)
				return false;

			// Without a manifest that names them, Windows reports releases after 8 to the program as 8 (6.2), so the
			// release is read where Windows 10 and later record it
			Version windowsVersion = os.Version;
			try
			{
				using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows NT\CurrentVersion"))
				{
					if ((key?.GetValue("CurrentMajorVersionNumber") is int major) && (key.GetValue("CurrentMinorVersionNumber") is int minor)
						&& int.TryParse(key.GetValue("CurrentBuildNumber") as string, out int build))
						windowsVersion = new Version(major, minor, build);
				}
			}
			catch (System.Security.SecurityException)
			{
			}
			return windowsVersion >= version;
		}
	}
}
