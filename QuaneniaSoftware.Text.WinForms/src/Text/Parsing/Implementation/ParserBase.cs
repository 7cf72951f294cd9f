namespace QuaneniaSoftware.Text.Parsing.Implementation
{
	/// <summary>
	/// Provides the base implementation of an <see cref="IParser"/>.
	/// </summary>
	public abstract class ParserBase : IParser
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="ParserBase"/> class.
		/// </summary>
		protected ParserBase()
		{
			this.Key = this.GetType().Name;
		}

		/// <summary>
		/// Gets or sets the key of the parser.
		/// </summary>
		public string Key { get; set; }

		/// <inheritdoc/>
		public abstract IParseData Parse(IParseRequest request);
	}
}
