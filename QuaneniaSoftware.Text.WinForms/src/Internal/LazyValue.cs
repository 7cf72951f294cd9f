using System;

namespace QuaneniaSoftware.Internal {
	/// <devdoc>
	/// Lazily initialized internal property with locking.
	/// </devdoc>
	/// <typeparam name="T">The type of object to lazily initialize.</typeparam>
	internal sealed class LazyValue<T> {
	
		private readonly Func<T> func;
		private bool isValueCreated;
		private readonly object syncLock;
		private T value;

		/// <summary>
		/// Initializes a new instance of the <b>LazyValue</b> class.
		/// </summary>
		/// <param name="function">The function to be called on first fetch.</param>
		/// <exception cref="ArgumentNullException"><i>function</i> is <b>null</b>.</exception>
		public LazyValue(Func<T> function) {
			this.syncLock = new object();
			if (function == null) throw new ArgumentNullException(nameof(function));
			this.func = function;
		}

		/// <summary>
		/// Gets if the value has already been initialized.
		/// </summary>
		public bool IsValueCreated {
			get {
				// Taken under the same lock that guards creation.
				lock (this.syncLock) return this.isValueCreated;
			}
		}

		/// <summary>
		/// Gets the value of the property.
		/// </summary>
		public T Value {
			get {
				if (!this.isValueCreated) {
					lock (this.syncLock) {
						// Checked again under the lock so only the first thread to enter calls the
						// function. If the function throws, the flag stays false and the next
						// fetch calls it again.
						if (!this.isValueCreated) {
							this.value = this.func();
							// Set only after the value is stored, so a reader that sees true
							// returns the computed value.
							this.isValueCreated = true;
						}
					}
				}
				return this.value;
			}
		}
	}
}
