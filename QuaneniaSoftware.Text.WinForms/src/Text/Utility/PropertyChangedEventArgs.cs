using System;

namespace QuaneniaSoftware.Text.Utility
{
	/// <summary>
	/// Provides data for the property changed event.
	/// </summary>
	/// <typeparam name="T">The data type of the property that changed.</typeparam>
	public class PropertyChangedEventArgs<T> : EventArgs
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="PropertyChangedEventArgs{T}"/> class.
		/// </summary>
		/// <param name="oldValue">The old value.</param>
		/// <param name="newValue">The new value.</param>
		public PropertyChangedEventArgs(T oldValue, T newValue)
		{
			this.OldValue = oldValue;
			this.NewValue = newValue;
		}

		/// <summary>
		/// Gets the new value.
		/// </summary>
		public T NewValue { get; private set; }

		/// <summary>
		/// Gets the old value.
		/// </summary>
		public T OldValue { get; private set; }
	}
}
