using System.Collections.Generic;
using System.Windows.Forms;

#nullable enable
namespace QuaneniaSoftware.Internal;

/// <summary>This is an internally-used class and is not intended to be used in your code.</summary>
internal class UIElementDataObject : DataObjectBase
{
	/// <summary>
	/// Entries are kept only in this dictionary, keyed by format string with exact, case-sensitive
	/// matching; nothing is converted between formats.
	/// </summary>
	private Dictionary<string, object> data = new Dictionary<string, object>();

	/// <summary>Retrieves the data associated with the specified format.</summary>
	/// <param name="format">The format for which to retrieve the associated data.</param>
	/// <returns>The data associated with the specified format, or a null reference (Nothing in Visual Basic) if there is no data in this object that is associated with the specified format.</returns>
	public override object? GetData(string format)
	{
		if (data.TryGetValue(format, out var value))
		{
			return value;
		}
		return null;
	}

	/// <summary>Determines whether data stored in this instance is associated with, or can be converted to, the specified format.</summary>
	/// <param name="format">The format for which to check.</param>
	/// <returns>true if data stored in this instance is associated with, or can be converted to, the specified format; otherwise, false.</returns>
	public override bool GetDataPresent(string format)
	{
		return data.ContainsKey(format);
	}

	/// <summary>Sets the specified data into this instance, using the specified format.</summary>
	/// <param name="format">The format for the data to set.</param>
	/// <param name="data">The data to set into this instance.</param>
	/// <param name="autoConvert">true to convert the data to the most recently synthesized format; otherwise, false.</param>
	protected override void SetDataInternal(string format, object? data, bool autoConvert)
	{
		// Setting null removes the format instead of storing null, so GetDataPresent is false
		// afterwards and GetData returns null for it; autoConvert is ignored.
		if (data != null)
		{
			this.data[format] = data;
		}
		else if (GetDataPresent(format))
		{
			this.data.Remove(format);
		}
	}

	/// <summary>Converts this object to a Windows Forms data object.</summary>
	/// <returns>Always a null reference (Nothing in Visual Basic).</returns>
	public override IDataObject? ToDataObject()
	{
		// No Windows Forms data object is produced, so callers must handle a null result and this
		// data cannot be handed to Windows Forms drag-and-drop or the clipboard through this
		// method.
		return null;
	}
}
