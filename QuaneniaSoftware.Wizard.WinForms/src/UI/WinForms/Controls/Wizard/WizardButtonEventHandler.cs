namespace QuaneniaSoftware.UI.WinForms.Controls.Wizard
{
	/// <summary>Represents the method that will handle a <see cref="WizardButtonX"/>'s event.</summary> 
	public delegate void WizardButtonEventHandler(object sender, WizardButtonEventArgs e);
}
