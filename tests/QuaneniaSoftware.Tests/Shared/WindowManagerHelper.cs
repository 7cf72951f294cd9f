using System;
using System.Diagnostics;
using System.Threading;
using System.Windows.Forms;

namespace QuaneniaSoftware.Tests.Shared
{

	/// <summary>
	/// Runs a window manager on the test display for a test that needs an active window: under X only a window manager
	/// makes a window active, and Xvfb starts none.
	/// </summary>
	public static class WindowManagerHelper
	{

		/// <summary>
		/// Starts the window manager (openbox, which <c>.ci/run</c> installs); disposing the result stops it.
		/// </summary>
		/// <returns>The running window manager.</returns>
		public static IDisposable Start()
		{
			var process = Process.Start(new ProcessStartInfo("openbox") { UseShellExecute = false, RedirectStandardError = true });
			// The window manager takes the screen a moment after it starts.
			Thread.Sleep(1000);
			return new Running(process);
		}

		/// <summary>
		/// Sends real input from the X server with xdotool (which <c>.ci/run</c> installs), and lets the application handle its
		/// messages before and after it: the window manager places a new form first, and the input then reaches it.
		/// </summary>
		/// <param name="arguments">The xdotool command, such as <c>keydown ctrl</c>.</param>
		public static void Send(string arguments)
		{
			for (int index = 0; index < 40; index++)
			{
				if (index == 20)
					Process.Start("xdotool", arguments).WaitForExit();
				Thread.Sleep(20);
				Application.DoEvents();
			}
		}

		private sealed class Running : IDisposable
		{
			private readonly Process process;

			public Running(Process process)
			{
				this.process = process;
			}

			public void Dispose()
			{
				if (!process.HasExited)
				{
					process.Kill();
					process.WaitForExit();
				}
				process.Dispose();
			}
		}

	}

}
