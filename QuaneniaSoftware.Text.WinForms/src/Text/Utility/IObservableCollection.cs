using System.Collections.Generic;

namespace QuaneniaSoftware.Text.Utility
{
	/// <summary>
	/// Provides a list that tells its owner when items are added or removed.
	/// </summary>
	/// <typeparam name="T">The type of the items.</typeparam>
	public interface IObservableCollection<T> : IList<T>
	{
	}
}
