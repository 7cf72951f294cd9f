using QuaneniaSoftware.Text.Languages.DotNet.Reflection;
using QuaneniaSoftware.Text.Utility;
using System;
using System.Linq;

namespace QuaneniaSoftware.Internal;

#nullable enable

/// <summary>
/// Defines a collection of source file locations.
/// </summary>
internal class SourceFileLocationList : SimpleSynchronizedCollection<ISourceFileLocation>,
	ISourceFileLocationCollection {

	private bool isReadOnly;

	/// <summary>
	/// Initializes the <see cref="SourceFileLocationList"/> class.
	/// </summary>
	static SourceFileLocationList() {
		// Empty is built with the public constructor and then flagged read-only, so the shared
		// instance reports IsReadOnly true to every caller that receives it.
		SourceFileLocationList empty = new SourceFileLocationList();
		empty.SetIsReadOnly(true);
		SourceFileLocationList.Empty = empty;
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="SourceFileLocationList"/> class.
	/// </summary>
	public SourceFileLocationList() {
	}
		
	/// <summary>
	/// An empty collection.
	/// </summary>
	public static readonly ISourceFileLocationCollection Empty;

	internal bool GetIsReadOnly() {
		return isReadOnly;
	}

	/// <summary>
	/// IsReadOnly reads this flag, so clearing it on Empty would affect every holder of that shared
	/// instance.
	/// </summary>
	internal void SetIsReadOnly(bool value) {
		isReadOnly = value;
	}

	/// <summary>
	/// Returns a value indicating whether this collection holds a location with the same key whose text range contains the text range of the specified location.
	/// </summary>
	/// <param name="data">The location to examine.</param>
	public bool Encloses(ISourceFileLocation data) {
		if (data != null) {
			foreach (ISourceFileLocation item in this) {
				// A match needs the same key and a range that contains the given range; null
				// entries are skipped instead of throwing.
				if ((item != null) && (item.Key == data.Key) && item.TextRange.Contains(data.TextRange))
					return true;
			}
		}

		// A null location, or an empty collection, always yields false.
		return false;
	}

	/// <summary>
	/// Returns a value indicating whether the collection is read-only.
	/// </summary>
	public override bool IsReadOnly { get { return GetIsReadOnly(); } }
}
