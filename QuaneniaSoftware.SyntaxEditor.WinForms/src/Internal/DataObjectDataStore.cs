using System;
using System.Windows.Forms;

namespace QuaneniaSoftware.Internal {
    /// <summary>
    /// An <see cref="IDataStore"/> that wraps an existing <see cref="IDataObject"/> instance.
    /// </summary>
    internal class DataObjectDataStore : DataStoreBase {

        /// <summary>
        /// Owned by the caller; every read and write goes through this object, and ToDataObject
        /// hands the same instance back.
        /// </summary>
        private readonly IDataObject dataObject;

        /// <summary>
        /// Initializes a new instance of the <see cref="DataObjectDataStore"/> class.
        /// </summary>
        /// <param name="dataObject">The data object.</param>
        /// <exception cref="ArgumentNullException"><paramref name="dataObject"/> is a null reference (Nothing in Visual Basic).</exception>
        internal DataObjectDataStore(IDataObject dataObject) {
            // Rejecting null here lets every other member use the field without a check.
            this.dataObject = dataObject ?? throw new ArgumentNullException(nameof(dataObject));
        }

        /// <summary>
        /// Retrieves the data associated with the specified format.
        /// </summary>
        /// <param name="dataFormat">The data format.</param>
        /// <returns>The data associated with the specified data format.</returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public override object GetData(string dataFormat) {
          try {
            // The presence check runs first so a missing format returns null without a GetData
            // call that could throw.
            if (this.GetDataPresent(dataFormat)) {
              try {
                // Passing false for autoConvert means only the exact format is read, with no
                // conversion from another format.
                return this.dataObject.GetData(dataFormat, false);
              }
              catch (OutOfMemoryException) {
              }
              catch (SystemException) {
                // Possible when retrieving from the clipboard when the other application hasn't finished writing, so do one retry
                try {
                  // One 100 ms pause, then a single second try; a second failure falls through to
                  // the null return.
                  System.Threading.Thread.Sleep(100);
                  return this.dataObject.GetData(dataFormat, false);
                }
                catch (SystemException) {
                }
              }
            }
          }
          catch { }

          // Null covers an absent format, an out-of-memory failure and any failure on both tries,
          // so callers cannot tell these apart.
          return null;
        }

        /// <summary>
        /// Determines whether data stored in this instance is associated with, or can be converted to, the specified <paramref name="dataFormat"/>. 
        /// </summary>
        /// <param name="dataFormat">The data format.</param>
        /// <returns>
        /// <see langword="true"/> if the data is associated with, or can be converted to, the specified <paramref name="dataFormat"/>; otherwise, <see langword="false"/>.
        /// </returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public override bool GetDataPresent(string dataFormat) {
          try {
            // GetDataPresent retries on its own as well, so one GetData call can sleep up to 200
            // ms in all.
            return this.dataObject.GetDataPresent(dataFormat, false);
          }
          catch (SystemException) {
            // Possible when retrieving from the clipboard when the other application hasn't finished writing, so do one retry
            try {
              System.Threading.Thread.Sleep(100);
              return this.dataObject.GetDataPresent(dataFormat, false);
            }
            catch (SystemException) {
            }
          }

          // Any failure on both tries counts as the format being absent.
          return false;
        }

        /// <summary>
        /// Stores the specified <paramref name="data"/> in the data store using the specified <paramref name="format" />.
        /// </summary>
        /// <param name="format">The format for the data stored in this instance.</param>
        /// <param name="data">The data to store.</param>
        /// <param name="autoConvert"><see langword="true"/> to allow the data to be convertible to other formats; otherwise, <see langword="false"/>.</param>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        protected override void SetDataCorePortable(string format, object data, bool autoConvert) {
          try {
            // Note the argument order on IDataObject: format, then autoConvert, then data.
            this.dataObject.SetData(format, autoConvert, data);
          }
          catch (SystemException) {
            // Possible when trying to set the clipboard using an application that doesn't accept it, so do one more sneaky retry
            try {
              System.Threading.Thread.Sleep(100);
              // If the retry fails too, the write is dropped silently and the caller gets no sign
              // of it.
              this.dataObject.SetData(format, autoConvert, data);
            }
            catch (SystemException) {
            }
          }
        }

        /// <summary>
        /// Returns the wrapped object itself, not a copy, so later writes show up through the
        /// returned object too.
        /// </summary>
        public override IDataObject ToDataObject() {
          return this.dataObject;
        }

    }

}
