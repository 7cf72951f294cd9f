namespace QuaneniaSoftware.UI.WinForms.Controls.Wizard
{
	/// <summary>
	/// Specifies an enumeration of default values for a <see cref="Wizard"/>'s <see cref="Wizard.AcceptButtonDefault"/> property.
	/// </summary>
	public enum WizardAcceptButtonDefault
	{
		/// <summary>No accept button is enabled.</summary>
		None = 0,
		/// <summary>The Next button is the accept button.</summary>
		Next = 1,
		/// <summary>The Finish button is the accept button.</summary>
		Finish = 2,
		/// <summary>The Finish button is the accept button, but the page moves to the next page.</summary>
		FinishThenNext = 3,
	}
}
