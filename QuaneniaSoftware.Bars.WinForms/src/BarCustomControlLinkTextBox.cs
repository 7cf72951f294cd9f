namespace QuaneniaSoftware.UI.WinForms.Controls.Bars
{
	using System;
	using System.Windows.Forms;

/// <summary>Represents a <see cref="TextBox"/> that hosts within a <see cref="BarTextBoxLink"/> and exposes additional features not otherwise available via a <see cref="TextBox"/> instance.</summary>
internal class BarCustomControlLinkTextBox : TextBox, IBarCustomControlControl
{

	// Fields
	private BarCustomControlLink commandLink;

	/// <summary>Initializes a new instance of the <see cref="BarCustomControlLinkTextBox"/> class.</summary>
	public BarCustomControlLinkTextBox() 
	{

		// Do not allow this control to be selectable
		this.SetStyle(ControlStyles.Selectable, false);

		// Enter reaches ProcessCmdKey instead of closing a dialog, and Tab is left to the bar so
		// it can move between links.
		this.AcceptsReturn = true;
		this.AcceptsTab = false;
		this.AutoSize = true;
		// No border or tab stop, so the text box looks and behaves like part of the bar link that
		// draws around it.
		this.BorderStyle = BorderStyle.None;
		this.HideSelection = true;
		this.TabStop = false;
	}

	
	/// <summary>
	/// Explicit implementation so the bar code can reach the owning link through the interface
	/// while the typed property stays internal.
	/// </summary>
	BarCustomControlLink IBarCustomControlControl.CommandLink =>
		this.commandLink;
	
	/// <summary>Gets or sets the <see cref="BarCommandLink"/> associated with this <see cref="BarCustomControlLinkTextBox"/>.</summary>
	internal BarCustomControlLink CommandLink
	{
		get
		{
			return this.commandLink;
		}
		set
		{
			this.commandLink = value;
		}
	}
	
	/// <summary>
	/// Keys are offered to the owning link first. Any answer other than Undefined means the link
	/// handled the key and the text box ignores it. CommandLink must be set before keys arrive, as
	/// a null link throws here.
	/// </summary>
	protected override bool ProcessCmdKey(ref Message m, Keys keyData) 
	{
		// Intercept keys
        if (this.commandLink.ProcessKeyDown(keyData) != DefaultableBoolean.Undefined)
            return true;

		// Call base
		return base.ProcessCmdKey (ref m, keyData);
	}

	/// <summary>The window procedure for this <see cref="BarCustomControlLinkTextBox"/>.</summary>
	/// <param name="m">A Windows Message Object.</param>
	protected override void WndProc(ref Message m)
	{
		switch (m.Msg) 
		{
			// A hit-test result of -1 is HTTRANSPARENT, so in customize mode mouse input passes to
			// the window below and the bar can drag the link.
			case Win32.NativeMethods.WM_NCHITTEST:
				// Let the mouse pass through while in customize mode
				if (this.commandLink?.BarControl?.InCustomizeMode ?? false)
				{
					m.Result = new IntPtr(-1);
					return;
				}
				base.WndProc(ref m);
				break;
			// The first click into an unfocused box selects all text instead of placing the caret;
			// later clicks behave normally.
			case Win32.NativeMethods.WM_LBUTTONDOWN:
				if (!this.Focused) 
				{
					this.SelectAll();
					this.Focus();
				}
				else 
				{
					base.WndProc(ref m);
				}
				break;
			default:
				base.WndProc (ref m);
				break;
		}
	}
	}
}
