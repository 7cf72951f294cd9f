/*
 * Keeps data in memory as a dictionary keyed by format string, inheriting from DataObjectBase.
 * Setting a null value removes that format, and ToDataObject returns null. A static field holds a
 * shared instance, exposed by two accessors.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace QuaneniaSoftware.Internal
{
	internal class Wgi : DataObjectBase
	{
		public override object GetData(string format)
		{
			object result;
			// SetData never stores null, so a null result always means the format is absent.
			if (this._items.TryGetValue(format, out result))
			{
				return result;
			}
			return null;
		}

		public override bool GetDataPresent(string format)
		{
			return this._items.ContainsKey(format);
		}

		protected override void SetData(string format, object value, bool autoConvert)
		{
			if (value != null)
			{
				this._items[format] = value;
				return;
			}
			if (this.GetDataPresent(format))
			{
				this._items.Remove(format);
			}
		}

		public override IDataObject ToDataObject()
		{
			return null;
		}

		public Wgi()
		{
			this._items = new Dictionary<string, object>();
		}

		internal static bool IsClipboardDataNull()
		{
			return clipboardData == null;
		}

		internal static Wgi GetClipboardData()
		{
			return clipboardData;
		}

		private Dictionary<string, object> _items;

		internal static Wgi clipboardData;
	}
}
