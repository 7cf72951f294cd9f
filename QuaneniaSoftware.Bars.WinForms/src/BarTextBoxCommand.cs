/*
 * Defines a bar command whose links are text-box links and which exposes a Click event. Outside
 * callers raise Click through RaiseClickEvent, which goes through the overridable OnClick.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using HorizontalAlignment = System.Windows.Forms.HorizontalAlignment;

namespace QuaneniaSoftware.UI.WinForms.Controls.Bars;

public class BarTextBoxCommand : BarCustomControlCommand
{
	[Description("Occurs when a BarCommand is clicked.")]
	[Category("Action")]
	public event BarCommandLinkEventHandler Click;

	public BarTextBoxCommand(string category, string name, string text, int imageIndex)
		: base(category, name, text, imageIndex)
	{
	}

	public override void ResetCanCustomizeKeyboardShortcuts()
	{
		CanCustomizeKeyboardShortcuts = true;
	}

	public override bool ShouldSerializeCanCustomizeKeyboardShortcuts()
	{
		// Written out only when false, since reset restores true.
		return !CanCustomizeKeyboardShortcuts;
	}

	public override BarCommandLink CreateCommandLink()
	{
		// Each call returns a new link bound to this command.
		return new BarTextBoxLink(this);
	}

	protected virtual void OnClick(BarCommandLinkEventArgs e)
	{
		// Does nothing when no handlers are attached.
		this.Click?.Invoke(this, e);
	}

	public void RaiseClickEvent(BarCommandLinkEventArgs e)
	{
		OnClick(e);
	}
}
