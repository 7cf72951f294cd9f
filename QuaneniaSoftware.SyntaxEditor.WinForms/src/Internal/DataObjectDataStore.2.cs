/*
 * Wraps a WinForms IDataObject as a data store. Reads pass autoConvert false, so only data stored
 * under the exact format name is seen. GetData asks GetDataPresent first and fetches only when it
 * reports true. Every call into the wrapped object that throws a SystemException is retried once
 * after a 100 ms pause. A second failure yields null or false, or is dropped silently on writes.
 */
using System;
using System.Threading;

namespace QuaneniaSoftware.Internal;

internal class DataObjectDataStore : DataStoreBase
{
    private readonly System.Windows.Forms.IDataObject dataObject;
    private static DataObjectDataStore defaultInstance;
    internal DataObjectDataStore(System.Windows.Forms.IDataObject dataObject)
    {
        RuntimeInitializer.Initialize();
        // The null check here lets every later member use dataObject without checking it again.
        this.dataObject = dataObject ?? throw new ArgumentNullException(EncodedStrings.Get(217332));
    }

    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
    public override object GetData(string format)
    {
        // Stays null when the format is absent, memory runs out, both attempts fail, or anything
        // else throws.
        object result = null;
        try
        {
            if (GetDataPresent(format))
            {
                // OutOfMemoryException derives from SystemException, so it is caught first to keep
                // it out of the sleep-and-retry handler below.
                try
                {
                    result = this.dataObject.GetData(format, autoConvert: false);
                }
                catch (OutOfMemoryException)
                {
                }
                catch (SystemException)
                {
                    try
                    {
                        // Waits once for 100 ms and makes one more attempt; a second failure
                        // leaves result null.
                        Thread.Sleep(100);
                        result = this.dataObject.GetData(format, autoConvert: false);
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

    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
    public override bool GetDataPresent(string format)
    {
        try
        {
            return this.dataObject.GetDataPresent(format, autoConvert: false);
        }
        catch (SystemException)
        {
            try
            {
                Thread.Sleep(100);
                return this.dataObject.GetDataPresent(format, autoConvert: false);
            }
            catch (SystemException)
            {
                // After two failures the format is reported absent, so GetData then returns null
                // instead of throwing.
                return false;
            }
        }
    }

    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
    protected override void SetDataCore(string format, object data, bool autoConvert)
    {
        try
        {
            // This overload takes the format, then autoConvert, then the data.
            this.dataObject.SetData(format, autoConvert, data);
        }
        catch (SystemException)
        {
            try
            {
                // If the retry also fails, the write is lost and the caller is not told.
                Thread.Sleep(100);
                this.dataObject.SetData(format, autoConvert, data);
            }
            catch (SystemException)
            {
            }
        }
    }

    public override System.Windows.Forms.IDataObject ToDataObject()
    {
        return this.dataObject;
    }

    /// <summary>
    /// Reads this class's own static field, not DataStoreBase.defaultInstance.
    /// </summary>
    internal static bool HasNoDefaultInstance()
    {
        return defaultInstance == null;
    }

    internal static DataObjectDataStore GetDefaultInstance()
    {
        return defaultInstance;
    }
}
