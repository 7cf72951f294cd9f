/*
 * Keeps data in memory in a dictionary keyed by format name; a format that was never stored reads
 * as null.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace QuaneniaSoftware.Internal
{
	internal class E23 : SHP
	{
		private Dictionary<string, object> data;

		public override object GetData(string format)
		{
			object value;
			if (!data.TryGetValue(format, out value))
			{
				return null;
			}
			return value;
		}

		public override bool GetDataPresent(string format)
		{
			return data.ContainsKey(format);
		}

		/// <summary>
		/// Null data removes the format; otherwise Dictionary.Add throws if that format is already
		/// stored.
		/// </summary>
		protected override void j4UI(string format, object data, bool autoConvert)
		{
			if (data == null)
			{
				if (GetDataPresent(format))
				{
					this.data.Remove(format);
				}
			}
			else
			{
				this.data.Add(format, data);
			}
		}

		public override IDataObject ToDataObject()
		{
			return null;
		}

		public E23()
		{
			data = new Dictionary<string, object>();
		}
	}
}
