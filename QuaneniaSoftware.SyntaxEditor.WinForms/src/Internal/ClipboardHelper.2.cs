/*
 * Routes editor data through the system clipboard when the process may use it, and through a
 * private static store otherwise. Access is tested once, with a clipboard permission demand, and
 * the answer is cached for the process. Reads return null and writes return false when a clipboard
 * call throws a SystemException.
 */
namespace QuaneniaSoftware.Internal;

using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Security;
using System.Security.Permissions;
using System.Windows.Forms;

    internal abstract class ClipboardHelper
    {
    internal static bool IsActive;
    private static IDataStore internalDataStore;
    private static bool? canAccessClipboard;

    static ClipboardHelper()
    {
        IsActive = true;
    }
    public static bool CanAccessClipboard()
    {
        if (!canAccessClipboard.HasValue)
        {
            // Access is assumed first. Only a SecurityException from the demand flips it to false,
            // and the answer is never recomputed.
            canAccessClipboard = new bool?(true);
            try
            {
                new UIPermission(UIPermissionClipboard.AllClipboard).Demand();
            }
            catch (SecurityException)
            {
                canAccessClipboard = new bool?(false);
            }
        }
        return canAccessClipboard.Value;
    }
    public static IDataStore CreateDataStore()
    {
        // The store wraps a fresh DataObject when the clipboard is available, and is in-memory
        // otherwise.
        if (CanAccessClipboard())
            return (IDataStore) new ClipboardDataStore(new DataObject());
        return (IDataStore) new InMemoryDataStore();
    }
    [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
    public static IDataStore GetDataStore()
    {
        if (!CanAccessClipboard())
            return internalDataStore;
        IDataStore dataStore;
        try
        {
            dataStore = (IDataStore) new ClipboardDataStore(Clipboard.GetDataObject());
        }
        catch (SystemException)
        {
            // Callers must handle null when the clipboard read fails.
            return (IDataStore) null;
        }
        return dataStore;
    }
    [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
    public static bool SetDataStore(IDataStore dataStore)
    {
        if (dataStore == null)
            return false;
        if (!CanAccessClipboard())
        {
            internalDataStore = dataStore;
            return true;
        }
        // If the store converts to null, nothing is written and false is returned.
        IDataObject dataObject = dataStore.ToDataObject();
        if (dataObject != null)
        {
            try
            {
                // Passing true asks Windows to keep the data on the clipboard after the
                // application exits.
                Clipboard.SetDataObject(dataObject, true);
            }
            catch (SystemException)
            {
                return false;
            }
        }
        return dataObject != null;
    }
}
