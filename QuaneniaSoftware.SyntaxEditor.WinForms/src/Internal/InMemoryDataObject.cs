/*
 * Keeps data for string formats in a dictionary, returning the stored value for a format that was
 * set and null for any other.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace QuaneniaSoftware.Internal {
    internal class InMemoryDataObject : aDQ {
        private Dictionary<string, object> data = new Dictionary<string, object>();
        public override object GetData(string format) {
            if (data.TryGetValue(format, out object value)) {
                return value;
            }

            return null;
        }
        public override bool GetDataPresent(string format) {
            return data.ContainsKey(format);
        }
        /// <summary>
        /// A null value removes the format; a non-null value for a format already present throws,
        /// because Dictionary.Add rejects duplicate keys.
        /// </summary>
        protected override void tJxi(string format, object value, bool autoConvert) {
            if (value != null) {
                data.Add(format, value);
            } else if (GetDataPresent(format)) {
                data.Remove(format);
            }
        }
        public override IDataObject ToDataObject() {
            return null;
        }
    }
}
