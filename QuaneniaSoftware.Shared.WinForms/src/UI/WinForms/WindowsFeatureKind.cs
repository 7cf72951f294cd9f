namespace QuaneniaSoftware.UI.WinForms
{
	/// <summary>
	/// Specifies a feature of Windows that is available only on some releases.
	/// </summary>
	public enum WindowsFeatureKind
	{
		/// <summary>
		/// Per-monitor DPI awareness (Windows 8.1 and later).
		/// </summary>
		PerMonitorV1DpiAwareness,

		/// <summary>
		/// Per-monitor DPI awareness, version 2 (Windows 10 version 1703 and later).
		/// </summary>
		PerMonitorV2DpiAwareness,

		/// <summary>
		/// Mouse input through pointer messages (Windows 8 and later).
		/// </summary>
		EnableMouseInPointer,
	}
}
