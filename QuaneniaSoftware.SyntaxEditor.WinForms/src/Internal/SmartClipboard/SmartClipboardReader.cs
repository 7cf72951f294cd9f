/*
 * Holds clipboard data in an in-memory dictionary keyed by format, so GetData and GetDataPresent
 * see only what SetDataLocal stored, and ToDataObject returns null.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace QuaneniaSoftware.Internal.SmartClipboard;

internal class SmartClipboardReader : SmartClipboardBase
{
    /// <summary>
    /// Starts empty, so GetData returns null for any format never set.
    /// </summary>
    private Dictionary<string, object> privateStorage;

    public SmartClipboardReader()
    {
        this.privateStorage = new Dictionary<string, object>();
    }

    /// <inheritdoc/>
    public override object GetData(string format)
        => this.privateStorage.TryGetValue(format, out object value) ? value : null;

    /// <inheritdoc/>
    public override bool GetDataPresent(string format)
        => this.privateStorage.ContainsKey(format);

    /// <inheritdoc/>
    protected override void SetDataLocal(string format, object data, bool copyAsReference)
    {
        // Storing null removes the format instead of keeping a null entry, so GetDataPresent then
        // reports false for it.
        if (data == null)
        {
            if (GetDataPresent(format))
            {
                this.privateStorage.Remove(format);
            }

            return;
        }

        // The indexer replaces any value already stored for the format.
        this.privateStorage[format] = data;
    }

    /// <inheritdoc/>
    public override IDataObject ToDataObject() => null;
}
