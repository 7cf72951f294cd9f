namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor {
	/// <summary>
	/// Specifies how the placement value of a column guide is interpreted.
	/// </summary>
	public enum ColumnGuidePlacement
	{
		/// <summary>
		/// The placement value is a column position.
		/// </summary>
		Column,

		/// <summary>
		/// The placement value is an absolute position in pixels.
		/// </summary>
		Absolute,
	}}
