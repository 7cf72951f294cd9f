namespace QuaneniaSoftware.Internal {
	/// <summary>
	/// Synchronizes the stopping and starting of caret blinking among individual carets in a text view.
	/// </summary>
	internal interface ICaretBlinkSynchronizer: QuaneniaSoftware.Text.Utility.IKeyedObject {
		/// <summary>
		/// Destroys the caret blink synchronizer.
		/// </summary>
		void Destroy();

		/// <summary>
		/// Gets a value indicating whether carets should blink.
		/// </summary>
		bool IsEnabled { get; }

		/// <summary>
		/// Starts caret blinkers with the specified delay.
		/// </summary>
		/// <param name="delayMilliseconds">The delay, in milliseconds, at which the caret should blink.</param>
		void Start(int delayMilliseconds);

		/// <summary>
		/// Stops caret blinkers.
		/// </summary>
		void Stop();
	}
}
