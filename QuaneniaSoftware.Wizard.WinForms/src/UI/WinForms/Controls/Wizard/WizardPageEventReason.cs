namespace QuaneniaSoftware.UI.WinForms.Controls.Wizard
{
	/// <summary>
	/// Specifies an enumeration of reasons that a <see cref="WizardPage"/> event was fired.
	/// </summary>
	public enum WizardPageEventReason
	{
		/// <summary>Programmatic</summary>
		Programmatic = 0,
		/// <summary>Back button</summary>
		BackButtonClick = 1,
		/// <summary>Next button</summary>
		NextButtonClick = 2,
	}
}
