namespace QuaneniaSoftware.Internal
{
    using System;
    using System.Windows.Forms;
    using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
    using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;
    
    /// <summary>
    /// Provides Syntax Editor clipboard operations using native services.
    /// </summary>
    internal abstract class NativeClipboardProvider
    {
        private static IDataStore dataStore;

        /// <summary>
        /// Reports whether the system clipboard is used.
        /// </summary>
        /// <returns>
        /// A value indicating whether the system clipboard is used.
        /// </returns>
        public static bool DataInClipboard()
        {
            // This always returns true, so the system clipboard is used and the static dataStore
            // field is never read or written.
            return true;
        }

        /// <summary>
        /// Creates a new <see cref="IDataStore"/> instance.
        /// </summary>
        /// <returns>A new <see cref="IDataStore"/> instance.</returns>
        public static IDataStore CreateDataStore()
        {
            if (DataInClipboard())
                return new NativeDataStore();
            else
                return new ManagedDataStore();
        }

        /// <summary>
        /// Returns the contents of the clipboard as an <see cref="IDataStore"/> interface.
        /// </summary>
        /// <returns>An <see cref="IDataStore"/> interface or <see langword="null"/> if the clipboard could not be read.</returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public static IDataStore GetAsDataStore()
        {
            if (!DataInClipboard())
                return dataStore;
            else
            {
                // Reading the clipboard can throw, for example when another process has it open. A
                // null return signals that the read failed.
                try
                {
                    IDataObject dataObject = Clipboard.GetDataObject();
                    return new NativeDataStore(dataObject);
                }
                catch (SystemException)
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Sets the content of the clipboard using an <see cref="IDataStore"/> interface.
        /// </summary>
        /// <param name="value">The <see cref="IDataStore"/>.</param>
        /// <returns>A value indicating whether the content was set.</returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public static bool SetFromDataStore(IDataStore value)
        {
            if (value == null)
                return false;

            if (!DataInClipboard())
            {
                dataStore = value;
                return true;
            }

            // A store that yields no data object reports false and leaves the clipboard alone.
            IDataObject dataObject = value.ToDataObject();
            if (dataObject == null)
                return dataObject != null;

            try 
            {
                // The second argument keeps the data on the clipboard after this application
                // exits.
                Clipboard.SetDataObject(dataObject, true);
            } 
            catch (SystemException) 
            {
                return false;
            } 
            
            return dataObject != null;
        }
    }
    }
