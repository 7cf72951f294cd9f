using System;
using System.Collections.Generic;

namespace QuaneniaSoftware.Text.Utility
{
	/// <summary>
	/// Provides services registered under a service type, usually the interface they implement.
	/// </summary>
	public interface IServiceLocator
	{
		/// <summary>
		/// Gets the object to lock on while the services are enumerated.
		/// </summary>
		object SyncRoot { get; }

		/// <summary>
		/// Occurs after a service was registered; the item is the service type.
		/// </summary>
		event EventHandler<CollectionChangeEventArgs<object>> ServiceAdded;

		/// <summary>
		/// Occurs after a service was unregistered; the item is the service type.
		/// </summary>
		event EventHandler<CollectionChangeEventArgs<object>> ServiceRemoved;

		/// <summary>
		/// Returns the service types that have a registered service.
		/// </summary>
		IEnumerable<object> GetAllServiceTypes();

		/// <summary>
		/// Returns the service registered under the service type, or <c>null</c>.
		/// </summary>
		object GetService(object serviceType);

		/// <summary>
		/// Returns the service registered under the type <typeparamref name="T"/>, or <c>null</c>.
		/// </summary>
		T GetService<T>() where T : class;

		/// <summary>
		/// Registers the service under the service type, replacing the one there; a <c>null</c> service unregisters it.
		/// </summary>
		void RegisterService(object serviceType, object service);

		/// <summary>
		/// Registers the service under the type <typeparamref name="T"/>, replacing the one there.
		/// </summary>
		void RegisterService<T>(T service) where T : class;
	}
}
