namespace QuaneniaSoftware.Text.Utility
{
	/// <summary>
	/// Specifies when an event handler runs relative to the other handlers of the event.
	/// </summary>
	public enum EventHandlerPriority
	{
		/// <summary>
		/// The handler runs after the handlers of normal priority.
		/// </summary>
		Low,

		/// <summary>
		/// The handler runs in the order it was added.
		/// </summary>
		Normal,

		/// <summary>
		/// The handler runs before the handlers of normal priority.
		/// </summary>
		High,
	}
}
