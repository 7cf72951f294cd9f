/*
 * Decides once whether the process may use the system clipboard and routes reads and writes to
 * match. With permission, data goes through the Windows Forms Clipboard wrapped in a
 * DotNetDataStore; without it, one static IDataStore field acts as a clipboard inside the process.
 * CanCornerstoneAccessClipboard caches the permission check, and each other method consults it
 * before choosing a path.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Security;
using System.Security.Permissions;
using System.Windows.Forms;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;

namespace QuaneniaSoftware.Internal
{
  internal abstract class ClipboardUtility
  {
    private static IDataStore clipboardData;
    private static bool? cornerstoneCanAccessClipboard;

    public static bool CanCornerstoneAccessClipboard()
    {
      if (!ClipboardUtility.cornerstoneCanAccessClipboard.HasValue)
      {
        // The flag is set to true before the Demand, so a Demand that passes leaves it true. Only
        // a SecurityException turns it false, and the result is never rechecked.
        ClipboardUtility.cornerstoneCanAccessClipboard = new bool?(true);
        try
        {
          new UIPermission(UIPermissionClipboard.AllClipboard).Demand();
        }
        catch (SecurityException ex)
        {
          ClipboardUtility.cornerstoneCanAccessClipboard = new bool?(false);
        }
      }
      return ClipboardUtility.cornerstoneCanAccessClipboard.Value;
    }

    /// <summary>
    /// Returns an empty store whose kind matches the path that SetClipboard will take.
    /// </summary>
    public static IDataStore CloneDataStore() => !ClipboardUtility.CanCornerstoneAccessClipboard() ? (IDataStore) new SurrogateDataStore() : (IDataStore) new DotNetDataStore();

    [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
    public static IDataStore GetClipboardData()
    {
      if (ClipboardUtility.CanCornerstoneAccessClipboard())
      {
        // Any SystemException while reading gives null here. It does not fall back to the
        // in-process field.
        try
        {
          return (IDataStore) new DotNetDataStore(Clipboard.GetDataObject());
        }
        catch (SystemException ex)
        {
        }
        return (IDataStore) null;
      }
      return ClipboardUtility.clipboardData;
    }

    [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
    public static bool SetClipboard(IDataStore dataStore)
    {
      if (dataStore == null)
        return false;
      // Without clipboard access, the store reference itself is kept and returned later by
      // GetClipboardData, replacing any earlier one.
      if (ClipboardUtility.CanCornerstoneAccessClipboard())
      {
        IDataObject dataObject = dataStore.ToDataObject();
        if (dataObject == null)
          return false;
        try
        {
          // Passing true asks Windows Forms to leave the data on the clipboard after the
          // application exits.
          Clipboard.SetDataObject((object) dataObject, true);
          return true;
        }
        catch (SystemException ex)
        {
          return false;
        }
      }
      else
        ClipboardUtility.clipboardData = dataStore;
      return true;
    }
  }
}
