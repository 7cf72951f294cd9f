using System;

namespace QuaneniaSoftware.Win32.StandIn
{

	/// <summary>
	/// A stand-in for kernel32 on Linux: the calls the suite makes, answered from the runtime.
	/// </summary>
	public static class Kernel32
	{

		public delegate int GetCurrentThreadIdHandler();

		/// <summary>
		/// Returns the calling thread's id.
		/// </summary>
		public static int GetCurrentThreadId()
		{
#pragma warning disable 618
			return AppDomain.GetCurrentThreadId();
#pragma warning restore 618
		}

	}

}
