namespace QuaneniaSoftware.Text.Parsing
{
	using System.Collections.Generic;

	/// <summary>
	/// Provides the requirements for parse data that reports errors.
	/// </summary>
	public interface IParseErrorProvider
	{
		/// <summary>
		/// Gets the errors found by the parse.
		/// </summary>
		IEnumerable<IParseError> Errors { get; }

		/// <summary>
		/// Gets the snapshot that was parsed, or <c>null</c>.
		/// </summary>
		ITextSnapshot Snapshot { get; }
	}
}
