namespace QuaneniaSoftware.Text
{
	/// <summary>
	/// Specifies how the offsets of the operations of a text change are read.
	/// </summary>
	public enum TextChangeOffsetDelta
	{
		/// <summary>
		/// Each operation's offsets are in the text as the earlier operations left it.
		/// </summary>
		None,

		/// <summary>
		/// Each operation's offsets are in the change's snapshot; an operation at or after the previous one is
		/// moved by the length the earlier operations added or removed.
		/// </summary>
		SequentialOnly,

		/// <summary>
		/// As <see cref="SequentialOnly"/>.
		/// </summary>
		EntireChange,

		/// <summary>
		/// As <see cref="SequentialOnly"/>.
		/// </summary>
		Track,

		/// <summary>
		/// As <see cref="SequentialOnly"/>.
		/// </summary>
		Negative,

		/// <summary>
		/// As <see cref="SequentialOnly"/>.
		/// </summary>
		LengthAdded,

		/// <summary>
		/// As <see cref="SequentialOnly"/>.
		/// </summary>
		StartPositionToEndPosition,
	}
}
