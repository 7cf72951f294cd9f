namespace System.Diagnostics.CodeAnalysis
{
	/// <summary>
	/// Specifies that when a method returns <see cref="ReturnValue"/>, the parameter will not be null even if the
	/// corresponding type allows it.
	/// </summary>
	/// <remarks>
	/// .NET Framework 4.8 does not have this attribute; the compiler recognizes it by its name.
	/// </remarks>
	[AttributeUsage(AttributeTargets.Parameter, Inherited = false)]
	internal sealed class NotNullWhenAttribute : Attribute
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="NotNullWhenAttribute"/> class.
		/// </summary>
		/// <param name="returnValue">The return value condition.</param>
		public NotNullWhenAttribute(bool returnValue)
		{
			this.ReturnValue = returnValue;
		}

		/// <summary>
		/// Gets the return value condition.
		/// </summary>
		public bool ReturnValue { get; }
	}
}
