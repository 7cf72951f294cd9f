namespace QuaneniaSoftware.UI.WinForms.Controls.Bars
{
	using System;
	using System.ComponentModel;
	using System.ComponentModel.Design.Serialization;
	using System.Diagnostics;
	using System.Windows.Forms;
	using QuaneniaSoftware.UI.WinForms;

/// <summary>Represents a linked user interface (UI) element that is usually a corresponding <see cref="BarLabelCommand.Text"/> that exists beside it when it is displayed.</summary>
[TypeConverter(typeof(BarLabelLinkConverter))]
public class BarLabelLink : BarCommandLink
{

	/// <summary>Initializes a new instance of the <see cref="BarLabelLink"/> class.</summary>
	/// <param name="command">The <see cref="BarLabelCommand"/> to which this <see cref="BarLabelLink"/> is linked.</param>
	public BarLabelLink(BarLabelCommand command): base(command) 
	{
	}
	
	/// <summary>Gets the <see cref="BarLabelCommand"/> to which this <see cref="BarLabelLink"/> is associated.</summary>
	/// <value>A <see cref="BarLabelCommand"/> instance.</value>
	[Browsable(false)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public BarLabelCommand Command => 
		(BarLabelCommand)this.CommandCore;
	
	/// <summary>Raises the <see cref="Control.MouseDown"/> event.</summary>
	/// <param name="e">A <see cref="MouseEventArgs"/> that contains the event data.</param>
	protected override void OnMouseDown(MouseEventArgs e) 
	{
		// Outside customize mode a label never reacts to clicks; left and right clicks in
		// customize mode raise the click so the label can be selected or edited.
		if (this.Bounds.Contains(e.X, e.Y)) 
		{
			// Clicks are only processed in customize mode
			if (this.BarControl?.InCustomizeMode ?? false)
			{
				switch (e.Button) 
				{
					case MouseButtons.Left:
					case MouseButtons.Right:
						// Other buttons, such as middle, are ignored but still reach the base
						// handler.
						this.Process(new BarProcessEventArgs(BarProcessFlag.RaiseCommandClickEvent, this));
						break;
				}
			}
		}

		// Call base
		base.OnMouseDown(e);
	}

	
	/// <summary>Paints the <see cref="BarLabelLink"/> using the specified <see cref="PaintEventArgs"/>.</summary>
	/// <param name="e">A <see cref="PaintEventArgs"/> that contains the event data.</param>
	protected override void OnRender(PaintEventArgs e) 
	{
		IBarRenderer renderer = this.RendererResolved;
		if (renderer != null) 
		{
			// The selection border is drawn last so it stays over the label.
			renderer.DrawLabelLink(e, this.Bounds, this);
			renderer.DrawCommandLinkSelectionBorder(e, this.Bounds, this);
		}
	}
	}
}
