using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;

namespace QuaneniaSoftware.Internal
{
	/// <summary>
	/// Represents the standard <see cref="System.Windows.Forms.IDataObject"/> implementation.
	/// </summary>
	internal class DefaultDataObject : DataStoreBase
	{
		/// <summary>
		/// Every read and write goes to this wrapped object; ToDataObject hands back this same
		/// instance rather than a copy.
		/// </summary>
		private readonly System.Windows.Forms.IDataObject innerDataObject;					// The actual IDataObject instance

		/// <summary>
		/// Initializes a new instance of the <see cref="DefaultDataObject"/> class.
		/// </summary>
		/// <param name="dataObject">The actual <see cref="System.Windows.Forms.IDataObject"/> instance.</param>
		/// <exception cref="ArgumentNullException"><paramref name="dataObject"/> is <see langword="null"/>.</exception>
		internal DefaultDataObject(System.Windows.Forms.IDataObject dataObject) {
			IDataObject automaticSyntaxEditorDataObject = dataObject;
			// Checked after the local copy is taken, so a null argument throws before any field is
			// assigned.
			if (dataObject == null)
				throw new ArgumentNullException("dataObject");
			innerDataObject = automaticSyntaxEditorDataObject;
		}


		/// <summary>
		/// Returns a data object stored in this data store.
		/// </summary>
		/// <param name="format">A string that specifies the format of the data object to retrieve.</param>
		/// <returns>The data object.</returns>
		[SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
		public override object GetData(string format)
		{
			object retValue = null;

			try {
				// Presence is checked first so that a missing format returns null without
				// triggering the retry path below.
				if (GetDataPresent(format))
					try {
						retValue = this.innerDataObject.GetData(format, false);
					}
					catch (OutOfMemoryException) { }
					catch (SystemException) {
						try {
							// Clipboard access can fail briefly while another process holds it
							// open, so one retry follows a 100 ms pause; a second failure yields
							// null.
							System.Threading.Thread.Sleep(100);
							retValue = this.innerDataObject.GetData(format, false);
						}
						catch (SystemException) { }
					}
			}
			catch { }

			// Null here means absent, not convertible, or still failing after the retry; callers
			// cannot tell these cases apart.
			return retValue;
		}

		/// <summary>
		/// Returns a value indicating whether a specified data object type is stored in this 
		/// data store.
		/// </summary>
		/// <param name="format">The format being checked for.</param>
		/// <returns>Whether the specified data format is available.</returns>
		[SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
		public override bool GetDataPresent(string format)
		{
			try {
				// Passing false for autoConvert reports only formats stored directly, not ones the
				// data object could convert to.
				return this.innerDataObject.GetDataPresent(format, false);
			}
			catch (SystemException) {
				try {
					// Same single 100 ms retry as GetData; if it fails again the format is
					// reported as absent rather than throwing.
					System.Threading.Thread.Sleep(100);
					return this.innerDataObject.GetDataPresent(format, false);
				}
				catch (SystemException) { 
					return false; 
				}
			}
		}

		/// <summary>
		/// Stores the specified data in this instance.
		/// </summary>
		/// <param name="format">A string that contains a format name.</param>
		/// <param name="data">The data to store.</param>
		/// <param name="autoConvert">If <see langword="true"/>, allows the data to be converted to a format other than the one specified by the format parameter.</param>
		[SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
		protected override void SetDataCore(string format, object data, bool autoConvert)
		{
			try {
				this.innerDataObject.SetData(format, autoConvert, data);
			}
			catch (SystemException) {
				try {
					// One retry after 100 ms; if the write fails again it is dropped silently and
					// the format stays unset.
					System.Threading.Thread.Sleep(100);
					this.innerDataObject.SetData(format, autoConvert, data);
				}
				catch (SystemException) { }
			}
		}

		/// <summary>
		/// Converts this data store to an <see cref="IDataObject"/> instance.
		/// </summary>
		/// <returns>An <see cref="IDataObject"/> instance.</returns>
		public override System.Windows.Forms.IDataObject ToDataObject()
		{
			return this.innerDataObject;
		}
	}
}
