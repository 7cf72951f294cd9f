namespace QuaneniaSoftware.Text.Analysis
{
	using System.Collections.Generic;

	/// <summary>
	/// Provides the requirements for the structure elements found by an <see cref="IStructureMatcher"/>, in text order.
	/// </summary>
	public interface IStructureMatchResultSet
	{
		/// <summary>
		/// Gets the elements found.
		/// </summary>
		IList<IStructureMatchResult> Results { get; }
	}
}
