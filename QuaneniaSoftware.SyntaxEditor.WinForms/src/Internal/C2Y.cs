/*
 * Event arguments carrying one string key, set at construction and read-only afterwards.
 */
using System;

namespace QuaneniaSoftware.Internal
{
	internal class C2Y : EventArgs
	{
		private string key;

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

		public C2Y(string key)
		{
			Key = key;
		}
	}
}
