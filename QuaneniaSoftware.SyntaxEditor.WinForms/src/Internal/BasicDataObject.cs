using System;
using System.Collections.Generic;

namespace QuaneniaSoftware.Internal
{
    /// <summary>
    /// Represents a basic, partial implementation for a <see cref="System.Windows.Forms.IDataObject"/>.
    /// </summary>
    internal class BasicDataObject : DataObjectBase
    {
        // Members
        private Dictionary<String, object> dataItems;

        /// <summary>
        /// Retrieves the data associated with the specified format.
        /// </summary>
        /// <param name="format">
        /// The format for which to retrieve the data.
        /// </param>
        /// <returns>
        /// The data associated with the specified format, or <see langword="null"/> if the data is not
        /// present in the specified format.
        /// </returns>
        public override object GetData(string format)
        {
            // Unlike a full data object, no conversion between formats is attempted; only the
            // exact format key that was stored will match.
            Object value;
            // Lookup uses the dictionary's default ordinal, case-sensitive string comparison, so
            // format names differing only in case are distinct entries.
            if (dataItems.TryGetValue(format, out value))
                return value;

            return null;
        }

        /// <summary>
        /// Determines whether data stored in this instance is associated with, or can be converted to, the specified format.
        /// </summary>
        /// <param name="format">
        /// The format for which to check.
        /// </param>
        /// <returns>
        /// <see langword="true"/> if data stored in this instance is associated with, or can be converted to, the specified format; otherwise, <see langword="false"/>.
        /// </returns>
        public override bool GetDataPresent(string format)
        {
            // Reports only formats stored verbatim; autoConvert passed to SetDataCore is ignored,
            // so no converted formats are ever reported here.
            return dataItems.ContainsKey(format);
        }

        /// <summary>
        /// Stores the specified data and its associated format in this instance, using the automatic type conversion parameter to specify whether to convert the data to another format.
        /// </summary>
        /// <param name="format">The format with which to associate the data.</param>
        /// <param name="data">The data to store.</param>
        /// <param name="autoConvert">true to allow the data to be converted to another format; otherwise, false.</param>
        protected override void SetDataCore(string format, object data, bool autoConvert)
        {
            // A null value removes the format instead of storing it. A non-null value for a format
            // already present replaces the entry.
            if (data != null)
                dataItems[format] = data;
            else if (GetDataPresent(format))
                dataItems.Remove(format);
        }

        /// <summary>
        /// Retrieves the relationship between this data object and a drag-and-drop operation.
        /// </summary>
        /// <returns>
        /// null to indicate a drag and drop operation is not taking place.
        /// </returns>
        public override System.Windows.Forms.IDataObject ToDataObject()
        {
            // With no underlying Windows Forms data object, callers must not rely on this for
            // drag-and-drop or clipboard interop.
            return null;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BasicDataObject"/> class.
        /// </summary>
        public BasicDataObject()
        {
            // The dictionary starts empty, so GetData returns null and GetDataPresent returns
            // false for any format until SetDataCore stores one.
            dataItems = new Dictionary<String, object>();
        }
    }
}
