namespace QuaneniaSoftware.Text.Parsing.Implementation
{
	/// <summary>
	/// Represents an error found by a parse.
	/// </summary>
	public class ParseError : IParseError
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="ParseError"/> class.
		/// </summary>
		/// <param name="level">The level of the error.</param>
		/// <param name="description">The description of the error.</param>
		/// <param name="positionRange">The range of text that the error applies to.</param>
		public ParseError(ParseErrorLevel level, string description, TextPositionRange positionRange)
		{
			this.Level = level;
			this.Description = description;
			this.PositionRange = positionRange;
		}

		/// <inheritdoc/>
		public IClassificationType ClassificationType { get; set; }

		/// <inheritdoc/>
		public string Description { get; private set; }

		/// <inheritdoc/>
		public ParseErrorLevel Level { get; private set; }

		/// <inheritdoc/>
		public TextPositionRange PositionRange { get; private set; }

		/// <summary>
		/// Returns a string that represents the error.
		/// </summary>
		/// <returns>The level, the position range and the description of the error.</returns>
		public override string ToString()
			=> this.Level + " " + this.PositionRange + ": " + this.Description;
	}
}
