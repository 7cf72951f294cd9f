using System;
using System.Diagnostics.CodeAnalysis;

namespace QuaneniaSoftware.Text.Utility {

	/// <summary>
	/// Represents an event listener that wraps a strong object instance of type <typeparamref name="TInstance"/> with a weak instance.
	/// </summary>
	/// <typeparam name="TInstance">The type of object instance.</typeparam>
	/// <typeparam name="TEventArgs">The type of <see cref="EventArgs"/>.</typeparam>
	public class WeakEventListener<TInstance, TEventArgs> where TInstance : class where TEventArgs : EventArgs  {
		private WeakReference						instanceReference;
		private Action<WeakEventListener<TInstance, TEventArgs>>	onDetachAction;
		private EventAction<TInstance, object, TEventArgs>			onEventAction;
		
		/// <summary>
		/// Initializes a new instance of the <see cref="WeakEventListener{TInstance,TEventArgs}"/> class.
		/// </summary>
		/// <param name="instance">The object instance.</param>
		public WeakEventListener(TInstance instance) {
			if (instance == null) throw new ArgumentNullException("instance");
			// Only a weak reference is kept, so subscribing through this listener does not keep
			// the instance alive.
			instanceReference = new WeakReference(instance);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="WeakEventListener{TInstance,TEventArgs}"/> class.
		/// </summary>
		/// <param name="instance">The object instance.</param>
		/// <param name="onEventAction">The <see cref="EventAction{T1, T2, T3}"/> to invoke when an event is received.</param>
		/// <param name="onDetachAction">The <see cref="Action{T}"/> to invoke when detaching the event handler.</param>
		[SuppressMessage("Microsoft.Design", "CA1006:DoNotNestGenericTypesInMemberSignatures", Justification="Event listening code is well known pattern.")]
		public WeakEventListener(TInstance instance, EventAction<TInstance, object, TEventArgs> onEventAction, Action<WeakEventListener<TInstance, TEventArgs>> onDetachAction) : this(instance) {
			// Both callbacks are required here, although the properties may be reset to null
			// later.
			if (onEventAction == null) throw new ArgumentNullException("onEventAction");
			if (onDetachAction == null) throw new ArgumentNullException("onDetachAction");
			this.OnEventAction = onEventAction;
			this.OnDetachAction = onDetachAction;
		}

		/// <summary>
		/// Detaches the listener from an object.
		/// </summary>
		public void Detach() {
            if (OnDetachAction != null) {
                OnDetachAction(this);
            }
            // Clearing after the callback makes a repeated Detach a no-op and lets the detach
            // action still see both actions set.
            OnDetachAction = null;
            OnEventAction = null;
		}
		
		/// <summary>
		/// Gets or sets the <see cref="Action{T}"/> to invoke when detaching the event handler.
		/// </summary>
		[SuppressMessage("Microsoft.Design", "CA1006:DoNotNestGenericTypesInMemberSignatures", Justification="Event listening code is well known pattern.")]
		public Action<WeakEventListener<TInstance, TEventArgs>> OnDetachAction {
			get {
				return onDetachAction;
			}
			set {
				onDetachAction = value;
			}
		}

		/// <summary>
		/// Called when an event is raised by an object for which this class is an event listener.
		/// </summary>
		/// <param name="source">The source of the event.</param>
		/// <param name="eventArgs">An object that contains event data.</param>
		public void OnEvent(object source, TEventArgs eventArgs) {
			// The target is held only weakly, so it may have been collected since the listener was
			// created, and Target then yields null.
			TInstance instance = instanceReference.Target as TInstance;
			if (instance != null) {
				// This is null when built with the single-argument constructor or after Detach, in
				// which case the event is ignored.
				if (this.OnEventAction != null)
					this.OnEventAction(instance, source, eventArgs);
			}
			else {
				// Detaching happens lazily, on the first event after the target is gone; until
				// then the listener stays attached to the source.
				Detach();
			}
		}

		/// <summary>
		/// Gets or sets the <see cref="EventAction{T1, T2, T3}"/> to invoke when an event is received.
		/// </summary>
		public EventAction<TInstance, object, TEventArgs> OnEventAction {
			get {
				return onEventAction;
			}
			set {
				onEventAction = value;
			}
		}

		/// <summary>
		/// Represents a method to be called on a message.
		/// </summary>
		/// <param name="arg1">The first parameter of the method to be called.</param>
		/// <param name="arg2">The second parameter of the method to be called.</param>
		/// <param name="arg3">The third parameter of the method to be called.</param>
		/// <typeparam name="T1">The type of the first parameter of the method to be called.</typeparam>
		/// <typeparam name="T2">The type of the second parameter of the method to be called.</typeparam>
		/// <typeparam name="T3">The type of the third parameter of the method to be called.</typeparam>
		[SuppressMessage("Microsoft.Design", "CA1034:NestedTypesShouldNotBeVisible", Justification="Only meant to be used internally.")]
		[SuppressMessage("Microsoft.Design", "CA1005:AvoidExcessiveParametersOnGenericTypes", Justification="Only meant to be used internally.")]
		public delegate void EventAction<T1, T2, T3>(T1 arg1, T2 arg2, T3 arg3);

	}

}
