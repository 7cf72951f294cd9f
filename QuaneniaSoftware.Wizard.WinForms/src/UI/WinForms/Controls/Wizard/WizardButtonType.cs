namespace QuaneniaSoftware.UI.WinForms.Controls.Wizard
{
	/// <summary>
	/// Specifies an enumeration of <see cref="WizardButtonX"/> types.
	/// </summary>
	public enum WizardButtonType
	{
		/// <summary>Back button</summary>
		Back = 0,
		/// <summary>Cancel button</summary>
		Cancel = 1,
		/// <summary>Help button</summary>
		Help = 2,
		/// <summary>Next button</summary>
		Next = 3,
		/// <summary>Finish button</summary>
		Finish = 4,
	}
}
