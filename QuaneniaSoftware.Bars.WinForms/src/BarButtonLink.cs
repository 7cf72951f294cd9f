namespace QuaneniaSoftware.UI.WinForms.Controls.Bars {
	using System;
	using System.ComponentModel;
	using System.ComponentModel.Design;
	using System.Diagnostics;
	using System.Windows.Forms;
		
	/// <summary>
	/// An <see cref="BarCommandLink"/> used to call a <see cref="BarButtonCommand"/>.
	/// </summary>
	[Serializable]
	[System.ComponentModel.TypeConverter(typeof(QuaneniaSoftware.UI.WinForms.Controls.Bars.BarButtonLinkConverter))]
	public class BarButtonLink : BarCommandLink {
	
		/// <summary>
		/// Initializes a new instance of the <see cref="BarButtonLink"/> class.
		/// </summary>
		/// <param name="command">The <see cref="BarButtonCommand"/> this command link is for.</param>
		public BarButtonLink(BarButtonCommand command) : base(command) {}
	
		/// <summary>
		/// Gets the <see cref="BarButtonCommand"/> this command link calls.
		/// </summary>
		/// <value>The <see cref="BarButtonCommand"/> this command link calls.</value>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public BarButtonCommand Command {
			// The cast assumes the link was built with a BarButtonCommand; any other command type
			// makes this throw InvalidCastException.
			get { return (BarButtonCommand)base.CommandCore; }
		}
	
		/// <summary>
		/// Gets the drawing state for this <see cref="BarButtonLink"/>.
		/// </summary>
		/// <returns>A <see cref="UIElementDrawState"/> representing the current drawing state for the command link.</returns>
		public UIElementDrawState GetDrawState() {
			UIElementDrawState drawState = UIElementDrawState.Normal;
			bool isLinkForcedSelected = false;
			bool isButtonSelectable = false;
	
			IBarControl barControl = BarControl;
			isLinkForcedSelected = ((barControl != null) && (barControl.SelectedCommandLink == this));
			// Hover and press only show when the bar is on a popup, no popup bar is active, or
			// this bar is the top-level one, and no other link on the bar holds the selection.
			isButtonSelectable = ((barControl != null) && ((barControl.IsOnPopup) || (BarPopupManager.Instance.GetTopLevelBarControl() == null) || (BarPopupManager.Instance.GetTopLevelBarControl() == barControl)) && ((isLinkForcedSelected) || (barControl.SelectedCommandLink == null)));
			
			// Add Disabled
			if (!this.GetEnabled())
				drawState |= UIElementDrawState.Disabled;
			
			// Add Checked
			if (this.Command.Checked)
				drawState |= UIElementDrawState.Checked;
			
			// Bail out early for designer
			if ((barControl != null) && barControl.InCustomizeMode)
				return drawState;
			
			// Add Selected
			if (isLinkForcedSelected)
				drawState |= UIElementDrawState.Selected;
			
			// Add MouseOver
			if ((isButtonSelectable) && (((IInputElement)this).IsMouseDirectlyOver))
				drawState |= UIElementDrawState.MouseOver;
	
			// Add Pressed
			if ((isButtonSelectable) && (((IInputElement)this).IsMouseCaptured))
				drawState |= UIElementDrawState.Pressed;
			
			return drawState;
		}
	
		/// <summary>
		/// Raises the <see cref="Control.MouseDown"/> event.
		/// </summary>
		/// <param name="e">An <see cref="MouseEventArgs"/> that contains the event data.</param>
		protected override void OnMouseDown(MouseEventArgs e) {
			if (this.Bounds.Contains(e.X, e.Y)) {
				IBarControl barControl = BarControl;
				if ((barControl == null) || (!(barControl as IBarControl).InCustomizeMode)) {
					// Capturing on mouse down sets Pressed, which OnMouseUp then requires before
					// it raises the click on a non-popup bar.
					this.CaptureMouse();
				} else {
					// In customize mode the left and right buttons both raise the click, and only
					// for links marked clickable in that mode.
					if ((e.Button == MouseButtons.Left) && IsClickableInCustomizeMode)
						Process(new BarProcessEventArgs(BarProcessFlag.RaiseCommandClickEvent, this));
					else if (e.Button == MouseButtons.Right) {
						if (IsClickableInCustomizeMode)
							Process(new BarProcessEventArgs(BarProcessFlag.RaiseCommandClickEvent, this));
					}
				}
			}
			
			// Call the base method
			base.OnMouseDown(e);
		}
	
		/// <summary>
		/// Raises the <see cref="Control.MouseUp"/> event.
		/// </summary>
		/// <param name="e">An <see cref="MouseEventArgs"/> that contains the event data.</param>
		protected override void OnMouseUp(MouseEventArgs e) {
			// The state is read before the base call, since that call may release capture and
			// clear Pressed.
			UIElementDrawState drawState = this.GetDrawState();
	
			// Call the base method
			base.OnMouseUp(e);
			if (this.Bounds.Contains(e.X, e.Y)) {
				IBarControl barControl = BarControl;
				if ((barControl != null) && (e.Button == MouseButtons.Left) && (!barControl.InCustomizeMode) && (GetEnabled())) {
					// A click needs mouse-over plus either Pressed or a popup host, so a press
					// begun on a popup item elsewhere still fires on release.
					if (((drawState & UIElementDrawState.MouseOver) == UIElementDrawState.MouseOver) && ((drawState & UIElementDrawState.Pressed) == UIElementDrawState.Pressed) || 
						(((drawState & UIElementDrawState.MouseOver) == UIElementDrawState.MouseOver) && (barControl.IsOnPopup)))
						Process(new BarProcessEventArgs(BarProcessFlag.RaiseCommandClickEvent, this));
				}
			}
		}
	
		/// <summary>
		/// Renders the button link.
		/// </summary>
		/// <param name="e">A <see cref="PaintEventArgs"/> that contains the event data.</param>
		protected override void OnRender(PaintEventArgs e) {
			IBarRenderer currentRenderer = this.RendererResolved;
			if (currentRenderer != null) {
				// The selection border is drawn after the button so it lies on top.
				currentRenderer.DrawButtonLink(e, this.Bounds, this);
				currentRenderer.DrawCommandLinkSelectionBorder(e, this.Bounds, this);
			}
		}
	
	}
}
