namespace QuaneniaSoftware.Text.Utility
{
	/// <summary>
	/// Represents where an <see cref="IOrderable"/> goes relative to the object with another key.
	/// </summary>
	public class Ordering
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="Ordering"/> class.
		/// </summary>
		/// <param name="key">The key of the other object.</param>
		/// <param name="placement">Whether the object goes before or after the other object.</param>
		public Ordering(string key, OrderPlacement placement)
		{
			this.Key = key;
			this.Placement = placement;
		}

		/// <summary>
		/// Gets the key of the other object.
		/// </summary>
		public string Key { get; private set; }

		/// <summary>
		/// Gets whether the object goes before or after the other object.
		/// </summary>
		public OrderPlacement Placement { get; private set; }
	}

	/// <summary>
	/// Specifies whether an object goes before or after another.
	/// </summary>
	public enum OrderPlacement
	{
		/// <summary>
		/// The object goes before the other.
		/// </summary>
		Before,

		/// <summary>
		/// The object goes after the other.
		/// </summary>
		After,
	}
}
