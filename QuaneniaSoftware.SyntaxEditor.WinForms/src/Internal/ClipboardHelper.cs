using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;

namespace QuaneniaSoftware.Internal;

/// <summary>
/// Provides helped methods for use with the system clipboard.
/// </summary>
internal abstract class ClipboardHelper
{
  /// <summary>
  /// The <see cref="IDataStore"/> used when <see cref="UseWindowsClipboard"/> is <see langword="false"/>.
  /// </summary>
  private static IDataStore dataStore;

  /// <summary>
  /// Indicates whether the system clipboard should be used.
  /// </summary>
  internal static bool UseWindowsClipboard = true;

  /// <summary>
  /// Gets a value indicating whether the system clipboard is being used.
  /// </summary>
  /// <value>
  /// <see langword="true"/> if <see cref="UseWindowsClipboard"/>; otherwise, <see langword="false"/>.
  /// </value>
  public static bool IsUsingWindowsClipboard()
  {
    // Read on each call, so changing UseWindowsClipboard takes effect on the next clipboard
    // operation.
    return UseWindowsClipboard;
  }

  /// <summary>
  /// Creates a new <see cref="IDataStore"/> based on the current clipboard behavior.
  /// </summary>
  /// <returns>A new <see cref="IDataStore"/>.</returns>
  public static IDataStore CreateDataStore()
  {
    // A store over a new data object serves both modes: SetDataStore puts its data object on the
    // clipboard, or keeps the store itself in memory.
    return new DataObjectDataStore();
  }

  /// <summary>
  /// Gets an <see cref="IDataStore"/> corresponding to the current data in the clipboard.
  /// </summary>
  /// <returns>An <see cref="IDataStore"/> instance, or <see langword="null"/> if the clipboard data could not be retrieved.</returns>
  [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
  public static IDataStore GetDataStore()
  {
    // Only SystemException is caught here; other exception types still propagate.
    if (UseWindowsClipboard)
    {
      try
      {
        return new DataObjectDataStore(Clipboard.GetDataObject());
      }
      catch (SystemException)
      {
        // The clipboard may be unavailable in a small number of cases, so no-op
      }

      // Null means the clipboard could not be read, not that it is empty.
      return null;
    }
    else
    {
      // In-memory mode returns the shared instance, not a copy, and null until something is set.
      return dataStore;
    }
  }

  /// <summary>
  /// Sets the clipboard to the specified <see cref="IDataStore"/> instance.
  /// </summary>
  /// <param name="newDataStore">The new clipboard <see cref="IDataStore"/>.</param>
  /// <returns><see langword="true"/> if successful; otherwise, <see langword="false"/>.</returns>
  [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
  public static bool SetDataStore(IDataStore newDataStore)
  {
    // Null is rejected in both modes, so the in-memory store can never be cleared through this
    // method.
    if (newDataStore == null)
      return false;

    if (UseWindowsClipboard)
    {
      // A store that cannot convert to a data object reports failure without touching the
      // clipboard.
      IDataObject dataObject = newDataStore.ToDataObject();
      if (dataObject != null)
      {
        try
        {
          // The true argument keeps the data on the clipboard after the application exits.
          System.Windows.Forms.Clipboard.SetDataObject(dataObject, true);
        }
        catch (SystemException)
        {
          return false;
        }
      }
      // Reaching here with a data object means the set succeeded.
      return dataObject != null;
    }
    else
      dataStore = newDataStore;

    return true;
  }
}
