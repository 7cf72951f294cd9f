using System.Collections;

namespace QuaneniaSoftware.Text
{
	/// <summary>
	/// Provides the lines of an <see cref="ITextSnapshot"/>.
	/// </summary>
	public interface ITextSnapshotLineCollection : IEnumerable
	{
		/// <summary>
		/// Gets the number of lines.
		/// </summary>
		int Count { get; }

		/// <summary>
		/// Gets the line at the index.
		/// </summary>
		ITextSnapshotLine this[int lineIndex] { get; }

		/// <summary>
		/// Returns the range of the line at the index, without its terminator.
		/// </summary>
		TextRange GetLineTextRange(int lineIndex);

		/// <summary>
		/// Returns the index of the line holding the offset; the offset of a terminator belongs to the line it ends.
		/// </summary>
		int IndexOf(int offset);
	}
}
