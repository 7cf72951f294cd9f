using QuaneniaSoftware.Text.Parsing.LLParser;

namespace QuaneniaSoftware.Text.Analysis.Implementation
{
	public partial class LLParseDataCodeBlockFinder
	{
		/// <summary>
		/// Translates an offset to the snapshot that the parse data was built from, whose offsets the
		/// AST nodes hold.
		/// </summary>
		/// <param name="parseData">The parse data.</param>
		/// <param name="offset">The offset.</param>
		/// <returns>The offset in the snapshot of the parse data, or the offset itself when the parse data has no snapshot.</returns>
		private static TextSnapshotOffset TranslateToParseDataSnapshot(ILLParseData parseData, TextSnapshotOffset offset)
		{
			if ((parseData.Snapshot == null) || (parseData.Snapshot == offset.Snapshot))
				return offset;
			return offset.TranslateTo(parseData.Snapshot, TextOffsetTrackingMode.Negative);
		}
	}
}
