namespace QuaneniaSoftware.UI.WinForms.Controls.Wizard;

using System.ComponentModel;

/// <summary>
/// Provides a way to pass cancelable data to events about a wizard page object.
/// </summary>
public class WizardPageCancelEventArgs : CancelEventArgs
{
	private WizardPage page;
	private WizardPageEventReason reason;

	/// <summary>
	/// Initializes a new instance of the WizardPageCancelEventArgs class using the
	/// specified data.
	/// </summary>
	/// <param name="page">The <see cref="WizardPage" /> of the event, the page about to be selected; may be null.</param>
	/// <param name="reason">The <see cref="WizardPageEventReason" /> of the event.</param>
	public WizardPageCancelEventArgs(WizardPage page, WizardPageEventReason reason)
		: base()
	{
		// The page and reason are fixed for the lifetime of the arguments; handlers can only set Cancel.
		this.page = page;
		this.reason = reason;
	}

	#region Properties

	/// <summary>Gets a reference to the wizard page of the event.</summary>
	/// <returns>The wizard page object.</returns>
	public WizardPage Page
	{
		get
		{
			return this.page;
		}
	}

	/// <summary>Gets the reason for the event.</summary>
	/// <returns>A <see cref="WizardPageEventReason" /> value.</returns>
	public WizardPageEventReason Reason
	{
		get
		{
			return this.reason;
		}
	}

	#endregion
}
