namespace QuaneniaSoftware.UI.WinForms.Controls
{
	using QuaneniaSoftware.UI.WinForms.Drawing;
	using QuaneniaSoftware.Win32;
	using System;
	using System.ComponentModel;
	using System.Drawing;
	using System.Runtime.CompilerServices;
	using System.Windows.Forms;
	using WF = System.Windows.Forms;

	/// <summary>
	/// Represents a drop-down control providing a color picker with a standard color set.
	/// </summary>
	public class StandardColorPickerPopup : QuaneniaSoftware.UI.WinForms.Controls.Primitives.PopupControl
	{
		/// <summary>
		/// Sent when the window's effective DPI changes; the low word of wParam carries the new
		/// horizontal DPI.
		/// </summary>
		private const int WM_DPICHANGED = 0x02E0;

		private StandardColorPicker colorPicker;
		/// <summary>
		/// DPI last passed to child controls. Only SetDeviceDpi assigns it, so it stays 0 until the
		/// first DPI-change message, and NormalizeDeviceDpi decides how 0 compares.
		/// </summary>
		private int deviceDpi;

		/// <summary>
		/// Occurs after the value of the <see cref="SelectedColor"/> property changes.
		/// </summary>
		[
		Category("Action"),
		Description("Occurs after the value of the SelectedColor property changes.")
		]
		public event EventHandler SelectedColorChanged;

		/// <summary>
		/// Initializes a new instance of the <see cref="StandardColorPickerPopup"/> type.
		/// </summary>
		public StandardColorPickerPopup() : base()
		{
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			this.colorPicker = new StandardColorPicker();
			this.SuspendLayout();
			// 
			// colorPicker
			// 
			this.colorPicker.Dock = DockStyle.Fill;
			this.colorPicker.Name = "colorPicker";
			this.colorPicker.Size = new System.Drawing.Size(200, 174);
			this.colorPicker.TabIndex = 0;
			this.colorPicker.SelectedColorChanged += new EventHandler(colorPicker_SelectedColorChanged);
			// 
			// StandardColorPickerPopup
			// 
			this.AutoScaleMode = AutoScaleMode.Dpi;
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.ClientSize = new System.Drawing.Size(200, 174);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
				this.colorPicker
			});
			this.Name = "StandardColorPickerPopup";
			this.Text = "StandardColorPickerPopup";
			this.ResumeLayout(false);
		}

		/// <summary>
		/// Handles the <see cref="StandardColorPicker.SelectedColorChanged"/> event of the <see cref="StandardColorPicker"/> object.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
		private void colorPicker_SelectedColorChanged(object sender, EventArgs e)
		{
			// The event fires before the popup hides, so handlers can still read SelectedColor.
			// Any color change in the picker closes the popup with OK.
			this.OnSelectedColorChanged(e);
			this.DialogResult = DialogResult.OK;
			this.Hide();
		}

		/// <summary>
		/// Sets the device DPI that the control was created for.
		/// </summary>
		/// <param name="previousValue">The previous value.</param>
		/// <param name="newValue">The new value.</param>
		private void SetDeviceDpi(int previousValue, int newValue)
		{
			deviceDpi = newValue;
			DpiHelper.NotifyControlsDpiChanged(this, previousValue, newValue, true);
		}

		/// <summary>
		/// Processes Windows messages.
		/// </summary>
		/// <param name="m">The Windows <see cref="Message"/> to process.</param>
		private void WmDpiChanged(ref Message m)
		{
			int actualDeviceDpi = DpiHelper.NormalizeDeviceDpi(deviceDpi);
			int messageDeviceDpi = DpiHelper.NormalizeDeviceDpi(NativeMethods.LOWORD(m.WParam.ToInt32()));
			// Children are notified only when the normalized values differ, but base processing
			// runs either way.
			if (actualDeviceDpi != messageDeviceDpi)
				this.SetDeviceDpi(actualDeviceDpi, messageDeviceDpi);
			base.WndProc(ref m);
		}

		/// <summary>
		/// Raises the <see cref="SelectedColorChanged"/> event.
		/// </summary>
		/// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
		protected virtual void OnSelectedColorChanged(EventArgs e)
		{
			EventHandler eventHandler = this.SelectedColorChanged;
			if (eventHandler != null)
				eventHandler(this, e);
		}

		/// <summary>
		/// Gets the selected color of the color picker.
		/// </summary>
		/// <value>The selected color of the color picker.</value>
		[
		Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
		]
		public Color SelectedColor
		{
			get { return this.colorPicker.SelectedColor; }
		}

		/// <summary>
		/// Raises the <see cref="Control.WndProc"/> method.
		/// </summary>
		/// <param name="m">A <see cref="Message"/>, passed by reference, that represents the window message to process.</param>
		protected override void WndProc(ref Message m)
		{
			// A DPI message reaching a disposing control skips child notification and goes
			// straight to base handling.
			if (!this.IsDisposed && !this.Disposing && (m.Msg == WM_DPICHANGED))
				this.WmDpiChanged(ref m);
			else
				base.WndProc(ref m);
		}
	}
}
