namespace QuaneniaSoftware.Products
{
	/// <summary>
	/// Specifies the framework an assembly is designed to work in.
	/// </summary>
	public enum AssemblyPlatform
	{
		/// <summary>
		/// Windows Forms.
		/// </summary>
		WindowsForms = 0,

		/// <summary>
		/// Windows Forms (same as <see cref="WindowsForms"/>).
		/// </summary>
		WinForms = WindowsForms,

		/// <summary>
		/// Windows Forms on Windows (same as <see cref="WindowsForms"/>).
		/// </summary>
		Windows = WindowsForms,
	}
}
