namespace QuaneniaSoftware.UI.WinForms.Controls.Wizard
{
	/// <summary>
	/// Specifies an enumeration of default values for a <see cref="WizardButtonX"/>'s <see cref="WizardButtonX.EnabledDefault"/> property.
	/// </summary>
	public enum WizardButtonEnabledDefault
	{
		/// <summary>The button is default enabled.</summary>
		True = 0,
		/// <summary>The button is default disabled.</summary>
		False = 1,
		/// <summary>The button's default is automatically set based on some internal state.</summary>
		Auto = 2,
	}
}
