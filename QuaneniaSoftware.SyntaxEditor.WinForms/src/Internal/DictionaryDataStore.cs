using System.Collections.Generic;
using System.Windows.Forms;

namespace QuaneniaSoftware.Internal;

internal class DictionaryDataStore : G3D
{
	private Dictionary<string, object> data;

	private static DictionaryDataStore? instance;

	/// <summary>
	/// Initializes a new instance of the <see cref="T:QuaneniaSoftware.Internal.DictionaryDataStore" /> class.
	/// </summary>
	public DictionaryDataStore()
	{
		RuntimeInitializer.Initialize();
		data = new Dictionary<string, object>();
	}

	/// <summary>
	/// Retrieves the data associated with the specified data format.
	/// </summary>
	/// <param name="format">The format of the data to retrieve.</param>
	/// <returns>An <see cref="T:System.Object" /> representing the data associated with the specified data format.</returns>
	public override object? GetData(string format)
	{
		// A missing format gives null, the same as a format that was never set.
		if (data.TryGetValue(format, out var value))
		{
			return value;
		}
		return null;
	}

	/// <summary>
	/// Determines whether data stored in this instance is associated with the specified format.
	/// </summary>
	/// <param name="format">The format to compare to.</param>
	/// <returns>true if data stored in this instance is associated with the specified format; otherwise, false.</returns>
	public override bool GetDataPresent(string format)
	{
		return data.ContainsKey(format);
	}

	/// <summary>
	/// Stores custom data in the drag-and-drop operation.
	/// </summary>
	/// <param name="format">A <see cref="T:System.String" /> that specifies the format of the data to set.</param>
	/// <param name="data">The data to store. If null, the data stored in the specified format is removed.</param>
	protected override void JFFZ(string format, object? data, bool convert)
	{
		// A non-null value is stored with the indexer, so setting a format that is already present
		// replaces it.
		if (data != null)
		{
			this.data[format] = data;
		}
		else if (GetDataPresent(format))
		{
			this.data.Remove(format);
		}
	}

	/// <summary>
	/// Converts the current instance to an <see cref="T:System.Windows.Forms.IDataObject" />.
	/// </summary>
	public override IDataObject? ToDataObject()
	{
		return null;
	}

	internal static bool HasNoInstance()
	{
		return instance == null;
	}

	internal static DictionaryDataStore GetInstance()
	{
		return instance;
	}
}
