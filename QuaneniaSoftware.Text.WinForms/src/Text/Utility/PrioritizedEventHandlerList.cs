using System;
using System.Collections.Generic;

namespace QuaneniaSoftware.Text.Utility
{
	/// <summary>
	/// Holds the handlers of an event with their priorities, and raises the event to those of high priority first and to
	/// those of low priority last.
	/// </summary>
	/// <typeparam name="TEventArgs">The type of the event's data.</typeparam>
	internal class PrioritizedEventHandlerList<TEventArgs>
		where TEventArgs : EventArgs
	{
		private readonly List<KeyValuePair<EventHandler<TEventArgs>, EventHandlerPriority>> handlers = new List<KeyValuePair<EventHandler<TEventArgs>, EventHandlerPriority>>();

		/// <summary>
		/// Adds a handler with a priority.
		/// </summary>
		/// <param name="handler">The handler; <c>null</c> adds nothing.</param>
		/// <param name="priority">The priority.</param>
		internal void Add(EventHandler<TEventArgs> handler, EventHandlerPriority priority)
		{
			if (handler != null)
				handlers.Add(new KeyValuePair<EventHandler<TEventArgs>, EventHandlerPriority>(handler, priority));
		}

		/// <summary>
		/// Raises the event to each handler, those of high priority first and those of low priority last.
		/// </summary>
		/// <param name="sender">The sender of the event.</param>
		/// <param name="e">The event's data.</param>
		internal void Raise(object sender, TEventArgs e)
		{
			var snapshot = handlers.ToArray();
			foreach (EventHandlerPriority priority in new[] { EventHandlerPriority.High, EventHandlerPriority.Normal, EventHandlerPriority.Low })
			{
				foreach (var handler in snapshot)
				{
					if (handler.Value == priority)
						handler.Key(sender, e);
				}
			}
		}

		/// <summary>
		/// Removes a handler that was added with the priority.
		/// </summary>
		/// <param name="handler">The handler.</param>
		/// <param name="priority">The priority it was added with.</param>
		internal void Remove(EventHandler<TEventArgs> handler, EventHandlerPriority priority)
		{
			int index = handlers.FindIndex(pair => pair.Key == handler && pair.Value == priority);
			if (index != -1)
				handlers.RemoveAt(index);
		}
	}
}
