using System;
using System.Collections.Generic;

namespace QuaneniaSoftware.Text
{
	/// <summary>
	/// Provides one version of an <see cref="ITextDocument"/> and the operations that lead to the next one.
	/// </summary>
	public interface ITextVersion
	{
		/// <summary>
		/// Gets the document that created this version.
		/// </summary>
		ITextDocument Document { get; }

		/// <summary>
		/// Gets the length of the document at this version.
		/// </summary>
		int Length { get; }

		/// <summary>
		/// Gets the next version, or <c>null</c> when this is the newest.
		/// </summary>
		ITextVersion Next { get; }

		/// <summary>
		/// Gets the version number.
		/// </summary>
		int Number { get; }

		/// <summary>
		/// Gets the operations that lead from this version to <see cref="Next"/>.
		/// </summary>
		IList<ITextChangeRangedOperation> Operations { get; }

		/// <summary>
		/// Creates a range that follows changes, from a start offset and a length.
		/// </summary>
		ITextVersionRange CreateRange(int start, int end);

		/// <summary>
		/// Creates a range that follows changes, from a start offset and a length.
		/// </summary>
		ITextVersionRange CreateRange(int start, int end, TextRangeTrackingModes trackingModes);

		/// <summary>
		/// Creates a range that follows changes.
		/// </summary>
		ITextVersionRange CreateRange(TextRange textRange);

		/// <summary>
		/// Creates a range that follows changes.
		/// </summary>
		ITextVersionRange CreateRange(TextRange textRange, TextRangeTrackingModes trackingModes);

		/// <summary>
		/// Creates a range that follows changes with the tracking modes the function returns at each translation.
		/// </summary>
		ITextVersionRange CreateRange(TextRange textRange, Func<TextRangeTrackingModes> trackingModesFunc);
	}
}
