using System.Collections.Generic;

namespace QuaneniaSoftware.Text.Utility
{
	/// <summary>
	/// Represents a dictionary of objects that services attach to an owner such as a document or a view.
	/// </summary>
	public class PropertyDictionary : Dictionary<object, object>
	{
		/// <summary>
		/// Creates the object stored by <see cref="GetOrCreateSingleton{T}"/>.
		/// </summary>
		/// <typeparam name="T">The type of the object.</typeparam>
		public delegate T Creator<T>();

		/// <summary>
		/// Gets a copy of the keys, so that entries may be removed while the keys are enumerated.
		/// </summary>
		public new ICollection<object> Keys
		{
			get
			{
				return new List<object>(base.Keys);
			}
		}

		/// <summary>
		/// Returns the object stored under the key, first storing the one the creator makes when there is none.
		/// </summary>
		/// <typeparam name="T">The type of the object.</typeparam>
		/// <param name="key">The key.</param>
		/// <param name="creator">Creates the object when none is stored.</param>
		public T GetOrCreateSingleton<T>(object key, Creator<T> creator) where T : class
		{
			object value;
			if (base.TryGetValue(key, out value) && value is T)
				return (T)value;
			T created = creator();
			this[key] = created;
			return created;
		}

		/// <summary>
		/// Returns whether an object of the type is stored under the key.
		/// </summary>
		/// <typeparam name="T">The type of the object.</typeparam>
		/// <param name="key">The key.</param>
		/// <param name="value">The object, or the default value.</param>
		public bool TryGetValue<T>(object key, out T value)
		{
			object stored;
			if (base.TryGetValue(key, out stored) && stored is T)
			{
				value = (T)stored;
				return true;
			}
			value = default(T);
			return false;
		}
	}
}
