using System;
using System.Threading;

namespace QuaneniaSoftware.Products.Logging
{
	/// <summary>
	/// Represents an indent used for tracking the current indent level of debugger logs.
	/// </summary>
	/// <seealso cref="Logger.BeginScope()"/>
	public class DebuggerIndentScope : IDisposable
	{
		#region Static Private Fields
		/// <summary>
		/// One count for the whole process, shared by every logger and thread; Interlocked makes
		/// each change atomic but does not give threads separate levels.
		/// </summary>
		private static int indentCount;
		#endregion

		#region Public Constructors
		/// <summary>
		/// Initializes a new instance of the <see cref="DebuggerIndentScope"/> class.
		/// </summary>
		public DebuggerIndentScope()
		{
			Interlocked.Increment(ref indentCount);
		}
		#endregion

		#region Public Methods
		/// <summary>
		/// Disposes this instance.
		/// </summary>
		void IDisposable.Dispose()
		{
			GC.SuppressFinalize(this);
			// Each call decrements once, so a scope must be disposed exactly once, innermost
			// first, to bring back the earlier level.
			Interlocked.Decrement(ref indentCount);
		}
		#endregion

		#region Internal Properties
		
		/// <summary>
		/// Gets the curent indent level.
		/// </summary>
		internal static int IndentLevel
		{
			get { return indentCount; }
		}
		
		#endregion
	}
}
