namespace QuaneniaSoftware.Internal
{
	/// <summary>
	/// Specifies how the grammar compiler emits tree construction.
	/// </summary>
	internal enum ParseStage
	{
		/// <summary>No tree is built.</summary>
		None,
		/// <summary>The tree constructors of the grammar build the tree.</summary>
		Compile,
		/// <summary>Every production builds its standard tree node.</summary>
		DefaultTree,
	}
}
