namespace QuaneniaSoftware.Text.Analysis
{
	using System;

	/// <summary>
	/// Specifies which edges of a range a structure element lies at.
	/// </summary>
	[Flags]
	public enum StructureMatchEdges
	{
		/// <summary>
		/// Neither edge.
		/// </summary>
		None = 0x0,

		/// <summary>
		/// The start of the range.
		/// </summary>
		Start = 0x1,

		/// <summary>
		/// The end of the range.
		/// </summary>
		End = 0x2,

		/// <summary>
		/// Both edges.
		/// </summary>
		Both = Start | End,
	}
}
