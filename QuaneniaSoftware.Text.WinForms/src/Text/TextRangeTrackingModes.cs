using System;

namespace QuaneniaSoftware.Text
{
	/// <summary>
	/// Specifies how a text range is tracked when text changes around it.
	/// </summary>
	[Flags]
	public enum TextRangeTrackingModes
	{
		/// <summary>
		/// Text inserted at either edge stays outside the range.
		/// </summary>
		Default = 0x0,

		/// <summary>
		/// Text inserted at the first edge becomes part of the range.
		/// </summary>
		ExpandFirstEdge = 0x1,

		/// <summary>
		/// Text inserted at the last edge becomes part of the range.
		/// </summary>
		ExpandLastEdge = 0x2,

		/// <summary>
		/// Text inserted at either edge becomes part of the range.
		/// </summary>
		ExpandBothEdges = ExpandFirstEdge | ExpandLastEdge,

		/// <summary>
		/// The range is deleted when a deletion leaves it with no length.
		/// </summary>
		DeleteWhenZeroLength = 0x4,

		/// <summary>
		/// The range is deleted when a deletion covers all of it.
		/// </summary>
		DeleteWhenSurrounded = 0x8,

		/// <summary>
		/// The range always covers whole lines, from the start of the line holding its start to the end of the line holding its end.
		/// </summary>
		LineBased = 0x10,

		/// <summary>
		/// Text inserted inside the range does not lengthen it.
		/// </summary>
		IgnoreInserts = 0x20,

		/// <summary>
		/// The range is tracked from the snapshot before the one it names.
		/// </summary>
		SnapshotMinusOne = 0x40,

		/// <summary>
		/// A range that only a character insertion touches keeps a zero length.
		/// </summary>
		CharInsertOnlyHasZeroLength = 0x80,

		/// <summary>
		/// The range moves forward weakly with insertions at its start.
		/// </summary>
		ForwardWeak = 0x100,

		/// <summary>
		/// The first edge takes text inserted at it.
		/// </summary>
		LeftEdgeGreedy = 0x200,

		/// <summary>
		/// The last edge takes text inserted at it.
		/// </summary>
		RightEdgeGreedy = 0x400,

		/// <summary>
		/// An ambiguous position resolves to the earlier place.
		/// </summary>
		PreferPreviousIfAmbiguous = 0x800,

		/// <summary>
		/// The partial indentation of the line is cached with the range.
		/// </summary>
		CachePartialLineIndentation = 0x1000,

		/// <summary>
		/// The range may reach into virtual space past a line's end.
		/// </summary>
		Virtual = 0x2000,
	}
}
