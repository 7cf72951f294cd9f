#define CODE_ANALYSIS

using System;
using System.Diagnostics.CodeAnalysis;
using System.Threading;
using System.Windows.Forms;

namespace QuaneniaSoftware.Internal {

	/// <summary>
	/// Represents a WinForms 1.0 and 2.0 data store.
	/// </summary>
	internal class WinFormsDataStore : DataStore {
        
        /// <summary>
        /// Wraps the clipboard or drag data object; every read and write goes through it, and it is
        /// never null after construction.
        /// </summary>
        private readonly IDataObject dataObject;

		/// <summary>
		/// Initializes a new instance of the <see cref="WinFormsDataStore"/> class.
		/// </summary>
		/// <param name="dataObject">The <see cref="IDataObject"/> to wrap.</param>
		/// <exception cref="ArgumentNullException"><paramref name="dataObject"/> is <see langword="null"/>.</exception>
		internal WinFormsDataStore(IDataObject dataObject) => this.dataObject = dataObject ?? throw new ArgumentNullException(nameof(dataObject));

        /// <summary>
        /// Gets the data using the specified format.
        /// </summary>
        /// <param name="format">The format type.</param>
        /// <returns>The data.</returns>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public override object? GetData(string format) {
            // Stays null when the format is absent or both attempts fail, so callers must treat
            // null as "no data".
            object? result = null;
            try {
                if (this.GetDataPresent(format)) {
                    try {
                        // The false argument asks only for data stored in exactly this format,
                        // with no automatic conversion from other formats.
                        result = this.dataObject.GetData(format, false);
                    }
                    catch (OutOfMemoryException) {
                    }
                    catch (SystemException) {
                        // Try once more just in case it was a copy in use error
                        try {
                            // A single retry after 100 ms; a second failure leaves the result null
                            // instead of throwing.
                            Thread.Sleep(100);
                            result = this.dataObject.GetData(format, false);
                        }
                        catch (SystemException) {
                        }
                    }
                }
            }
            catch {
            }
            // Never throws: an out-of-memory error, a repeated system error, or any other error
            // all end here with null.
            return result;
        }

        /// <summary>
        /// Returns a value indicating whether a specified format is available in the data.
        /// </summary>
        /// <param name="format">The format type.</param>
        /// <returns>
        /// <see langword="true"/> if the <paramref name="format"/> is available; otherwise,
        /// <see langword="false"/>.
        /// </returns>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public override bool GetDataPresent(string format) {
            // Catch the exceptions that are sometimes thrown by other applications
            try {
                // Other applications sometimes throw while the clipboard is open; false keeps the
                // check to this exact format without conversion.
                return this.dataObject.GetDataPresent(format, false);
            }
            catch (SystemException) {
                // Try once more just in case it was a copy in use error
                try {
                    Thread.Sleep(100);
                    return this.dataObject.GetDataPresent(format, false);
                }
                catch (SystemException) {
                    // A format that cannot be queried twice in a row is reported as absent.
                    return false;
                }
            }
        }

        /// <summary>
        /// Sets the provided data with the specified format.
        /// </summary>
        /// <param name="format">The format type.</param>
        /// <param name="data">The data.</param>
        /// <param name="isEncoded">Whether the data is encoded.</param>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        protected override void SetDataProtected(string format, object data, bool isEncoded) {
            try {
                // Argument order is format, auto-convert flag, then data; isEncoded is passed as
                // the auto-convert flag.
                this.dataObject.SetData(format, isEncoded, data);
            }
            catch (SystemException) {
                // Sometimes apps put temporary locks on the clipboard
                try {
                    // Waits once for a temporary lock to clear; if the second attempt fails, the
                    // format is silently left unset.
                    Thread.Sleep(100);
                    this.dataObject.SetData(format, isEncoded, data);
                }
                catch (SystemException) {
                }
            }
        }

        /// <summary>
        /// Returns an <see cref="IDataObject"/> wrapping the data in the store.
        /// </summary>
        /// <returns>An <see cref="IDataObject"/> wrapping the data in the store.</returns>
        public override IDataObject ToDataObject() => this.dataObject;
	}
}
