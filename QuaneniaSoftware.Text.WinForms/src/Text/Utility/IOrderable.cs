using System.Collections.Generic;

namespace QuaneniaSoftware.Text.Utility
{
	/// <summary>
	/// Provides a keyed object that says where it goes relative to other keyed objects.
	/// </summary>
	public interface IOrderable : IKeyedObject
	{
		/// <summary>
		/// Gets where the object goes relative to others, or <c>null</c>.
		/// </summary>
		IEnumerable<Ordering> Orderings { get; }
	}
}
