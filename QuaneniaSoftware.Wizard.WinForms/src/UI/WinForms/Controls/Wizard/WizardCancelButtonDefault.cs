namespace QuaneniaSoftware.UI.WinForms.Controls.Wizard
{
	/// <summary>
	/// Specifies an enumeration of default values for a <see cref="Wizard"/>'s <see cref="Wizard.CancelButtonDefault"/> property.
	/// </summary>
	public enum WizardCancelButtonDefault
	{
		/// <summary>No cancel button is enabled.</summary>
		None = 0,
		/// <summary>The Cancel button is the cancel button.</summary>
		Cancel = 1,
	}
}
