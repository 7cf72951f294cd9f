namespace QuaneniaSoftware.UI.WinForms
{
	/// <summary>
	/// Specifies a boolean value that may also fall back to a default.
	/// </summary>
	public enum DefaultableBoolean
	{
		/// <summary>The default value is used.</summary>
		Default,

		/// <summary>The same as <see cref="Default"/>: the value is determined automatically.</summary>
		Automatic = Default,

		/// <summary>The same as <see cref="Default"/>: no value was given.</summary>
		Undefined = Default,

		/// <summary>True.</summary>
		True,

		/// <summary>False.</summary>
		False,
	}
}
