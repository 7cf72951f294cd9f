namespace QuaneniaSoftware.UI.WinForms.Controls.Wizard
{
	/// <summary>Represents the method that will handle a <see cref="WizardPage"/>'s Cancel event.</summary> 
	public delegate void WizardPageCancelEventHandler(object sender, WizardPageCancelEventArgs e);
}
