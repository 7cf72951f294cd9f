/*
 * Wraps a WinForms data object, and every read or write passes autoConvert as false. A
 * SystemException leads to one retry after a 100 ms pause. A second failure is swallowed, and the
 * call returns null or false or does nothing.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Threading;
using System.Windows.Forms;

namespace QuaneniaSoftware.Internal;

internal class DataObjectAdapter : fWq
{
	private readonly IDataObject dataObject;

	internal DataObjectAdapter(IDataObject dataObject)
	{
		this.dataObject = dataObject ?? throw new ArgumentNullException(EncodedStrings.Get(32350));
	}

	[SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
	public override object GetData(string format)
	{
		object result = null;
		try
		{
			if (GetDataPresent(format))
			{
				try
				{
					result = dataObject.GetData(format, autoConvert: false);
				}
				catch (OutOfMemoryException)
				{
				}
				catch (SystemException)
				{
					try
					{
						Thread.Sleep(100);
						result = dataObject.GetData(format, autoConvert: false);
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
		return result;
	}

	[SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
	public override bool GetDataPresent(string format)
	{
		try
		{
			return dataObject.GetDataPresent(format, autoConvert: false);
		}
		catch (SystemException)
		{
			try
			{
				Thread.Sleep(100);
				return dataObject.GetDataPresent(format, autoConvert: false);
			}
			catch (SystemException)
			{
				return false;
			}
		}
	}

	[SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
	protected override void lFQ(string format, object data, bool autoConvert)
	{
		try
		{
			dataObject.SetData(format, autoConvert, data);
		}
		catch (SystemException)
		{
			try
			{
				Thread.Sleep(100);
				dataObject.SetData(format, autoConvert, data);
			}
			catch (SystemException)
			{
			}
		}
	}

	public override IDataObject ToDataObject()
	{
		return dataObject;
	}
}
