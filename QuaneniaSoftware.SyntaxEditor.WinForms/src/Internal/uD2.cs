/*
 * Event arguments holding one string key, fixed by the constructor because the setter is private.
 */
namespace QuaneniaSoftware.Internal;
using System;

internal class uD2 : EventArgs
{
	private string key;

	internal static uD2 NEs;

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

	public uD2(string key)
	{
		IkO.ThSqmJ();
		Key = key;
	}

	internal static bool TEC()
	{
		return NEs == null;
	}

	internal static uD2 yEL()
	{
		return NEs;
	}
}
