namespace QuaneniaSoftware.UI.WinForms.Services.Implementation;

using System;
using System.Windows.Forms;

/// <summary>
/// Represents a provider that returns a <see cref="Form"/> as the dialog owner window.
/// </summary>
public class FormUserPromptOwnerProvider : UserPromptOwnerProvider
{
	/// <summary>
	/// The form.
	/// </summary>
	private readonly Form form;

	/// <summary>
	/// Initializes a new instance of the <see cref="FormUserPromptOwnerProvider"/> class.
	/// </summary>
	/// <param name="ownerForm">The form that will show prompts.</param>
	/// <exception cref="ArgumentNullException"><paramref name="ownerForm"/> is <see langword="null"/>.</exception>
	public FormUserPromptOwnerProvider(Form ownerForm)
	{
		// Fails fast here so that availability and priority checks never have to handle a missing
		// form.
		this.form = ownerForm ?? throw new ArgumentNullException(nameof(ownerForm));
	}

	/// <summary>
	/// Returns whether the form's window is open and has not been disposed.
	/// </summary>
	private bool IsFormAvailable()
		=> this.form.Created && !this.form.IsDisposed && this.form.IsHandleCreated && this.form.Visible && (this.form.WindowState != FormWindowState.Minimized);

	/// <summary>
	/// Gets the form.
	/// </summary>
	private Form Form
		=> this.form;

	/// <summary>
	/// Attempts to get the window that will own dialogs and return it as an <see cref="IWin32Window"/> object.
	/// </summary>
	/// <returns>If the dialog owner window is available, the dialog owner window; otherwise, <see langword="null"/> indicating that the dialog should have no owner window.</returns>
	public override IWin32Window? GetDialogOwnerWindow()
		=> this.IsFormAvailable() ? this.Form : null;

	/// <summary>
	/// Gets the priority of this provider where a lower value indicates a higher priority.
	/// </summary>
	/// <value>The priority.</value>
	/// <remarks><para>If the form window is closed or minimized, the value of <see cref="UserPromptOwnerProvider.LowestPriority"/> will be returned.</para><para>If the form is modal and contains the focus, the value of <see cref="UserPromptOwnerProvider.HighestPriority"/> will be returned; a modal form without the focus gets the next priority.</para><para>Otherwise, a non-modal form gets <c>-2</c> when it contains the focus and <c>-1</c> when it does not.</para></remarks>
	public override int Priority
		=> this.IsFormAvailable() ? (this.Form.Modal ? ((this.Form.Focused || this.Form.ContainsFocus) ? HighestPriority : HighestPriority + 1) : ((this.Form.Focused || this.Form.ContainsFocus) ? -2 : -1)) : LowestPriority;
}
