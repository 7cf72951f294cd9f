namespace QuaneniaSoftware.Text.Parsing
{
	/// <summary>
	/// Provides the requirements for an object whose text is parsed and which receives the parse data.
	/// </summary>
	public interface IParseTarget
	{
		/// <summary>
		/// Called when a parse of the target's text has completed.
		/// </summary>
		/// <param name="request">The <see cref="IParseRequest"/> that was served.</param>
		/// <param name="parseData">The resulting <see cref="IParseData"/>.</param>
		void NotifyParseComplete(IParseRequest request, IParseData parseData);

		/// <summary>
		/// Gets the unique identifier of the target.
		/// </summary>
		string UniqueId { get; }
	}
}
