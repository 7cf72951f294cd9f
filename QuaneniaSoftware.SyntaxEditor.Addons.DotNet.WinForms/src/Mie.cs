using System;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Languages.DotNet.Reflection;
using QuaneniaSoftware.Text.Utility;

namespace QuaneniaSoftware.Internal;

/// <summary>
/// Represents a collection of <see cref="ISourceFileLocation" /> items.
/// </summary>
internal class Mie : SimpleSynchronizedCollection<ISourceFileLocation>, ISourceFileLocationCollection {

	/// <summary>
	/// Returns a value indicating whether an <see cref="ISourceFileLocation" /> encloses the specified <see cref="ISourceFileLocation" />.
	/// </summary>
	/// <param name="sourceFileLocation">An <see cref="ISourceFileLocation" /> to evaluate.</param>
	/// <returns>
	/// <c>true</c> if the collection of source file locations encloses the specified <see cref="ISourceFileLocation" />; otherwise,
	/// <c>false</c>.
	/// </returns>
	public Boolean Encloses(ISourceFileLocation sourceFileLocation) {
		// A null place is never enclosed, so it yields false instead of failing on Key.
		if (sourceFileLocation == null)
			return false;
		
		// Stops at the first listed place that matches; order affects only how soon the loop ends,
		// never the result. An empty collection always yields false.
		foreach (var currentSourceFileLocation in this) {
			// Null entries are skipped rather than compared.
			if (currentSourceFileLocation != null)
				if (currentSourceFileLocation.Key == sourceFileLocation.Key) {
					var textRange = currentSourceFileLocation.TextRange;
					
					// A place is enclosed only when it shares the same Key and its range falls
					// within this entry's TextRange.
					if (textRange.Contains(sourceFileLocation.TextRange))
						return true;
				}
		}
		
		return false;
	}

	/// <summary>
	/// Gets a value indicating whether this collection is read-only.
	/// </summary>
	/// <value>
	/// <c>true</c> if the collection is read-only; otherwise, <c>false</c>.
	/// </value>
	public override Boolean IsReadOnly => IsReadOnlyInternal;

	/// <summary>
	/// Gets or sets whether this collection is read-only.
	/// </summary>
	internal Boolean IsReadOnlyInternal {
		get { return _readOnly; }
		set { _readOnly = value; }
	}

	/// <summary>
	/// Read-only collection.
	/// </summary>
	public static readonly ISourceFileLocationCollection ReadOnly = new Mie { IsReadOnlyInternal = true };

	private Boolean _readOnly;
}
