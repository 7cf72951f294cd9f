namespace QuaneniaSoftware.UI.WinForms.Controls.Wizard
{
	/// <summary>
	/// Specifies an enumeration of wizard page sequence types.
	/// </summary>
	public enum WizardPageSequenceType
	{
		/// <summary>Page sequences are generated normally.</summary>
		Normal = 0,
		/// <summary>Back button sequences are generated from a back button page sequence stack.</summary>
		BackStack = 1,
	}
}
