using System.Collections.Generic;

namespace QuaneniaSoftware.Text.Parsing.LLParser
{
	/// <summary>
	/// Provides the matches of a production, with the range they cover.
	/// </summary>
	public interface IAstNodeMatchCollection : IList<IAstNodeMatch>
	{
		/// <summary>
		/// Gets the end offset of the matches.
		/// </summary>
		int EndOffset { get; }

		/// <summary>
		/// Gets the start offset of the matches.
		/// </summary>
		int StartOffset { get; }
	}
}
