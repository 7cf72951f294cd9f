namespace QuaneniaSoftware.Internal
{
	/// <summary>
	/// Provides the settings the grammar compiler reads while it emits the parser program.
	/// </summary>
	internal abstract class ParserStateBase
	{
		/// <summary>
		/// Gets or sets whether debugger break markers are emitted.
		/// </summary>
		public abstract bool Active { get; set; }

		/// <summary>
		/// Gets or sets whether terminals and non-terminals get error recovery.
		/// </summary>
		public abstract bool Enabled { get; set; }

		/// <summary>
		/// Gets or sets how tree construction is emitted.
		/// </summary>
		public abstract ParseStage Stage { get; set; }
	}
}
