namespace QuaneniaSoftware.UI.WinForms.Controls.Wizard
{
	/// <summary>Represents the method that will handle a <see cref="Wizard"/>'s event.</summary> 
	public delegate void WizardLayoutButtonsEventHandler(object sender, WizardLayoutButtonsEventArgs e);
}
