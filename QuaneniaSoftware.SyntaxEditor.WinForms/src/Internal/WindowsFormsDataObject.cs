/*
 * Wraps a Windows Forms IDataObject so that reads and writes do not let system exceptions escape.
 * A failing call is retried once after a 100 ms pause; if it fails again, the call yields null,
 * false or nothing.
 */
using System;
using System.Threading;
using System.Windows.Forms;

namespace QuaneniaSoftware.Internal
{
	internal class WindowsFormsDataObject : WindowsFormsDataObjectBase
	{
		
		internal WindowsFormsDataObject(IDataObject dataObject) : base()
		{
			// A null argument throws here, so later members use KC0 without checks.
			this.KC0 = (dataObject ?? throw new ArgumentNullException("dataObject"));
		}

		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
		public override object GetData(string format)
		{
			object obj = null;
			try
			{
				if (this.GetDataPresent(format))
				{
					try
					{
						// false asks for the exact format only, with no conversion.
						obj = this.KC0.GetData(format, false);
					}
					catch (OutOfMemoryException)
					{
					}
					catch (SystemException)
					{
						try
						{
							Thread.Sleep(100);
							obj = this.KC0.GetData(format, false);
						}
						catch (SystemException)
						{
						}
					}
				}
			}
			catch
			{
			}
			
			return obj;
		}

		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
		public override bool GetDataPresent(string format)
		{
			bool result;
			try
			{
				result = this.KC0.GetDataPresent(format, false);
			}
			catch (SystemException)
			{
				try
				{
					Thread.Sleep(100);
					result = this.KC0.GetDataPresent(format, false);
				}
				catch (SystemException)
				{
					// Both attempts failed, so the format is reported absent.
					result = false;
				}
			}
			
			return result;
		}
		
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
		protected override void SetData(string format, object data, bool autoConvert)
		{
			try
			{
				this.KC0.SetData(format, autoConvert, data);
			}
			catch (SystemException)
			{
				try
				{
					Thread.Sleep(100);
					this.KC0.SetData(format, autoConvert, data);
				}
				catch (SystemException)
				{
				}
			}
			
		}
		

		/// <summary>
		/// Returns the wrapped object itself.
		/// </summary>
		public override IDataObject ToDataObject()
		{
			return this.KC0;
		}

		private readonly IDataObject KC0;
	}
}
