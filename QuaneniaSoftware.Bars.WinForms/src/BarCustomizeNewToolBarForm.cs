using System;
using System.Drawing;
using System.Windows.Forms;
using QuaneniaSoftware.Products.Bars;

namespace QuaneniaSoftware.UI.WinForms.Controls.Bars
{
	/// <summary>
	/// The dialog of the Customize dialog that asks for the name (key) of a new or renamed toolbar.
	/// </summary>
	internal class BarCustomizeNewToolBarForm : DpiAwareForm
	{
		private readonly BarManager barManager;
		private readonly TextBox keyTextBox;
		private readonly Button okButton;

		/// <summary>
		/// Initializes a new instance of the <see cref="BarCustomizeNewToolBarForm"/> class.
		/// </summary>
		/// <param name="barManager">The <see cref="BarManager"/> whose toolbar is named.</param>
		/// <param name="title">The title of the dialog.</param>
		public BarCustomizeNewToolBarForm(BarManager barManager, string title)
		{
			this.barManager = barManager;
			this.Text = title;
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MinimizeBox = false;
			this.MaximizeBox = false;
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.ClientSize = new Size(280, 72);

			this.keyTextBox = new TextBox();
			this.keyTextBox.SetBounds(8, 8, 264, 20);
			this.keyTextBox.TextChanged += new EventHandler(this.OnKeyTextBoxTextChanged);

			this.okButton = new Button();
			this.okButton.Text = SR.GetString("General_OkButton_Text");
			this.okButton.SetBounds(116, 40, 75, 23);
			this.okButton.DialogResult = DialogResult.OK;
			this.okButton.Enabled = false;

			Button cancelButton = new Button();
			cancelButton.Text = SR.GetString("General_CancelButton_Text");
			cancelButton.SetBounds(197, 40, 75, 23);
			cancelButton.DialogResult = DialogResult.Cancel;

			this.Controls.AddRange(new Control[] { this.keyTextBox, this.okButton, cancelButton });
			this.AcceptButton = this.okButton;
			this.CancelButton = cancelButton;
		}

		/// <summary>
		/// Gets or sets the key of the toolbar.
		/// </summary>
		/// <value>The key of the toolbar.</value>
		public string ToolBarKey
		{
			get { return this.keyTextBox.Text.Trim(); }
			set { this.keyTextBox.Text = value; }
		}

		/// <summary>
		/// Allows OK only for a key that no other toolbar of the manager has.
		/// </summary>
		/// <param name="sender">The text box.</param>
		/// <param name="e">The event data.</param>
		private void OnKeyTextBoxTextChanged(object sender, EventArgs e)
		{
			string key = this.ToolBarKey;
			bool isUsed = false;
			foreach (DockableToolBar toolBar in this.barManager.DockableToolBars)
			{
				if (String.Equals(toolBar.Key, key, StringComparison.OrdinalIgnoreCase))
					isUsed = true;
			}
			this.okButton.Enabled = (key.Length > 0) && !isUsed;
		}
	}
}
