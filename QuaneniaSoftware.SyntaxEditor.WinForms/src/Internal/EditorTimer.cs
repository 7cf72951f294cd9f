namespace QuaneniaSoftware.Internal
{
	/// <summary>
	/// Represents a one-shot timer of a <see cref="TimerFactory"/>, whose callback runs on the UI thread.
	/// </summary>
	internal interface EditorTimer
	{
		/// <summary>
		/// Gets whether the timer is started.
		/// </summary>
		bool IsEnabled { get; }

		/// <summary>
		/// Removes the timer from its factory; it does nothing afterwards.
		/// </summary>
		void Destroy();

		/// <summary>
		/// Starts or restarts the timer.
		/// </summary>
		/// <param name="interval">The time until the callback runs, in milliseconds.</param>
		void Start(int interval);

		/// <summary>
		/// Stops the timer.
		/// </summary>
		void Stop();
	}
}
