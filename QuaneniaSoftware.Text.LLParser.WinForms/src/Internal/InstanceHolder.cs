/*
 * Declares an empty internal class with no members or behavior.
 */
using System.Diagnostics.CodeAnalysis;

namespace QuaneniaSoftware.Internal
{
	/// <summary>
	/// Silences the code-analysis warning for internal classes that are never instantiated.
	/// </summary>
	[SuppressMessage("Microsoft.Performance", "CA1812:AvoidUninstantiatedInternalClasses")]
	internal class InstanceHolder
	{
	}
}
