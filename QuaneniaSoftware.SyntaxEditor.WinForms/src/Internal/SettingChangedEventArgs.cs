using System;

namespace QuaneniaSoftware.Internal;

internal class SettingChangedEventArgs : EventArgs
{
	private string key;

	internal static SettingChangedEventArgs? instance;

	/// <summary>
	/// Gets the key of the setting property being changed.
	/// </summary>
	public string Key
	{
		get
		{
			return key;
		}
		private set
		{
			key = value;
		}
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="T:QuaneniaSoftware.Internal.SettingChangedEventArgs" /> class.
	/// </summary>
	/// <param name="key">The key.</param>
	public SettingChangedEventArgs(string key)
	{
		RuntimeInitializer.Initialize();
		Key = key;
	}

	internal static bool HasNoInstance()
	{
		return instance == null;
	}

	internal static SettingChangedEventArgs GetInstance()
	{
		return instance;
	}
}
