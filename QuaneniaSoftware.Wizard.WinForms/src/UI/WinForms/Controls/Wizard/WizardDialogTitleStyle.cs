namespace QuaneniaSoftware.UI.WinForms.Controls.Wizard
{
	/// <summary>
	/// Specifies an enumeration of dialog title styles for a <see cref="Wizard"/>.
	/// </summary>
	public enum WizardDialogTitleStyle
	{
		/// <summary>Title text is not updated automatically.</summary>
		None = 0,
		/// <summary>Title text shows the current step number out of the total variable step count.</summary>
		Step = 1,
		/// <summary>Title text is the active page's <see cref="WizardPage.Caption"/>.</summary>
		PageCaption = 2,
		/// <summary>Title text is the active page's <see cref="WizardPage.Description"/>.</summary>
		PageDescription = 3,
		/// <summary>Title text is the active page's <see cref="WizardPage.TitleBarText"/>.</summary>
		PageTitleBarText = 4,
	}
}
