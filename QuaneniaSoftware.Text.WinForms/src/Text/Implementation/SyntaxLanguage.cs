using System;
using System.Collections.Generic;
using System.ComponentModel;
using QuaneniaSoftware.Text.Utility;

namespace QuaneniaSoftware.Text.Implementation
{
	/// <summary>
	/// Represents a syntax language: a keyed set of services, such as a lexer and a parser, that a code document uses.
	/// </summary>
	public class SyntaxLanguage : ISyntaxLanguage
	{
		private readonly Dictionary<object, object> services = new Dictionary<object, object>();
		private readonly object syncRoot = new object();
		private string key;

		/// <summary>
		/// Initializes a new instance of the <see cref="SyntaxLanguage"/> class with the key <c>"Default"</c>.
		/// </summary>
		public SyntaxLanguage() : this("Default")
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="SyntaxLanguage"/> class.
		/// </summary>
		/// <param name="key">The key that identifies the language.</param>
		public SyntaxLanguage(string key)
		{
			if (key == null)
				throw new ArgumentNullException(nameof(key));
			this.key = key;
		}

		/// <summary>
		/// Gets the key that identifies the language.
		/// </summary>
		public string Key
		{
			get
			{
				return key;
			}
		}

		/// <summary>
		/// Gets the object to lock on while the services are enumerated.
		/// </summary>
		public object SyncRoot
		{
			get
			{
				return syncRoot;
			}
		}

		/// <summary>
		/// Occurs after a service was registered; the item is the service type.
		/// </summary>
		public event EventHandler<CollectionChangeEventArgs<object>> ServiceAdded;

		/// <summary>
		/// Occurs after a service was unregistered; the item is the service type.
		/// </summary>
		public event EventHandler<CollectionChangeEventArgs<object>> ServiceRemoved;

		/// <summary>
		/// Returns the service types that have a registered service.
		/// </summary>
		public IEnumerable<object> GetAllServiceTypes()
		{
			lock (syncRoot)
				return new List<object>(services.Keys);
		}

		/// <summary>
		/// Returns the service registered under the service type, or <c>null</c>.
		/// </summary>
		public object GetService(object serviceType)
		{
			if (serviceType == null)
				throw new ArgumentNullException(nameof(serviceType));
			object service;
			lock (syncRoot)
				return services.TryGetValue(serviceType, out service) ? service : null;
		}

		/// <summary>
		/// Returns the service registered under the type <typeparamref name="T"/>, or <c>null</c>.
		/// </summary>
		public T GetService<T>() where T : class
		{
			return GetService(typeof(T)) as T;
		}

		/// <summary>
		/// Registers the service under the service type, replacing the one there; a <c>null</c> service unregisters it.
		/// </summary>
		public void RegisterService(object serviceType, object service)
		{
			if (serviceType == null)
				throw new ArgumentNullException(nameof(serviceType));
			if (service == null)
			{
				UnregisterService(serviceType);
				return;
			}
			bool replaced;
			lock (syncRoot)
			{
				replaced = services.ContainsKey(serviceType);
				services[serviceType] = service;
			}
			if (replaced)
				ServiceRemoved?.Invoke(this, new CollectionChangeEventArgs<object>(CollectionChangeAction.Remove, serviceType));
			ServiceAdded?.Invoke(this, new CollectionChangeEventArgs<object>(CollectionChangeAction.Add, serviceType));
		}

		/// <summary>
		/// Registers the service under the type <typeparamref name="T"/>, replacing the one there.
		/// </summary>
		public void RegisterService<T>(T service) where T : class
		{
			RegisterService(typeof(T), service);
		}

		/// <summary>
		/// Unregisters the service registered under the service type.
		/// </summary>
		private void UnregisterService(object serviceType)
		{
			bool removed;
			lock (syncRoot)
				removed = services.Remove(serviceType);
			if (removed)
				ServiceRemoved?.Invoke(this, new CollectionChangeEventArgs<object>(CollectionChangeAction.Remove, serviceType));
		}

		/// <inheritdoc/>
		public override string ToString()
		{
			return key;
		}
	}
}
