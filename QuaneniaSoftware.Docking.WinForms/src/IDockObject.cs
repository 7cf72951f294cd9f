namespace QuaneniaSoftware.UI.WinForms.Controls.Docking
{
	/// <summary>
	/// Provides the members of a dock object.
	/// </summary>
	public interface IDockObject
	{
		/// <summary>
		/// Implementers expose the owning manager together with the object kind so callers can
		/// branch on DockObjectType.
		/// </summary>
		DockManager DockManager { get; }

		DockObjectType DockObjectType { get; }
	}
}
