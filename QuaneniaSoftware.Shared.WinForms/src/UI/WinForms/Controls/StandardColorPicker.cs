using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using QuaneniaSoftware.UI.WinForms.Controls.Extensions;
using QuaneniaSoftware.UI.WinForms.Controls.Primitives;

namespace QuaneniaSoftware.UI.WinForms.Controls {
	using SR = QuaneniaSoftware.Products.Shared.SR;

	/// <summary>
	/// Represents a color picker with multiple tabbed color selection areas.
	/// </summary>
	public class StandardColorPicker : DpiAwareControl {

		private TabPage tabPageColorPalette;
		private TabPage tabPageStandardColors;
		private TabPage tabPageWebColors;
		private ColorPalettePicker controlColorPalette;
		private ColorListBox controlStandardColors;
		private ColorListBox controlWebColors;
		private TabControl controlTab;

		/// <summary>
		/// Occurs after the value of the <see cref="SelectedColor"/> property changes.
		/// </summary>
		[Description("Occurs after the value of the SelectedColor property changes.")]
		[Category("Action")]
		public event EventHandler SelectedColorChanged;

		/// <summary>
		/// Initializes a new instance of the <see cref="StandardColorPicker"/> class.
		/// </summary>
		public StandardColorPicker() 
			: base() {
			
			InitializeComponent();

			// These run after InitializeComponent so they replace the designer's fixed tab texts.
			tabPageWebColors.Text = SR.GetString("ColorPickerTab_WebColors");
			tabPageColorPalette.Text = SR.GetString("ColorPickerTab_ColorPalette");
			tabPageStandardColors.Text = SR.GetString("ColorPickerTab_StandardColors");
		}

		/// <summary>
		/// Gets the default size for the control.
		/// </summary>
		/// <value>The default <see cref="Size"/>.</value>
		protected override Size DefaultSize {
			get {
				return this.ScaleLogicalValue(new Size(200, 174));
			}
		}

		/// <summary>
		/// Called when the <see cref="SelectedColor"/> property changes.
		/// </summary>
		/// <param name="e">An <see cref="EventArgs"/> that contains event data.</param>
		protected virtual void OnSelectedColorChanged(EventArgs e) {
			// A local copy keeps the null check and the call on the same delegate.
			EventHandler eventHandler = this.SelectedColorChanged;
			if (eventHandler != null) {
				eventHandler(this, e);
			}
		}

		/// <summary>
		/// Gets the selected color.
		/// </summary>
		/// <value>The selected <see cref="Color"/>.</value>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Color SelectedColor {
			get {
				// The result follows the visible tab, so switching tabs changes this value without
				// raising SelectedColorChanged.
				if (controlTab.SelectedTab == tabPageColorPalette) return controlColorPalette.SelectedColor;
				if (controlTab.SelectedTab == tabPageStandardColors) return controlStandardColors.SelectedColor;
				return controlWebColors.SelectedColor;
			}
		}

		/// <summary>
		/// Required by the Windows Form Designer.
		/// </summary>
		private void InitializeComponent() {
			this.controlTab = new System.Windows.Forms.TabControl();
			this.tabPageColorPalette = new System.Windows.Forms.TabPage();
			this.tabPageStandardColors = new System.Windows.Forms.TabPage();
			this.tabPageWebColors = new System.Windows.Forms.TabPage();
			this.controlColorPalette = new ColorPalettePicker();
			this.controlStandardColors = new ColorListBox();
			this.controlWebColors = new ColorListBox();
			this.controlTab.SuspendLayout();
			this.tabPageColorPalette.SuspendLayout();
			this.tabPageStandardColors.SuspendLayout();
			this.tabPageWebColors.SuspendLayout();
			this.SuspendLayout();
			// 
			// controlTab
			// 
			this.controlTab.Controls.AddRange(new System.Windows.Forms.Control[] {
			this.tabPageColorPalette,
			this.tabPageStandardColors,
			this.tabPageWebColors});
			this.controlTab.Dock = System.Windows.Forms.DockStyle.Fill;
			this.controlTab.Name = "controlTab";
			this.controlTab.SelectedIndex = 0;
			this.controlTab.Size = new System.Drawing.Size(200, 174);
			this.controlTab.TabIndex = 0;
			this.controlTab.SelectedIndexChanged += new System.EventHandler(this.controlTab_SelectedIndexChanged);
			// 
			// tabPageColorPalette
			// 
			this.tabPageColorPalette.Controls.AddRange(new System.Windows.Forms.Control[] {
			this.controlColorPalette});
			this.tabPageColorPalette.Location = new System.Drawing.Point(4, 22);
			this.tabPageColorPalette.Name = "tabPageColorPalette";
			this.tabPageColorPalette.Size = new System.Drawing.Size(192, 148);
			this.tabPageColorPalette.TabIndex = 0;
			this.tabPageColorPalette.Text = "Color Pa&lette";
			// 
			// tabPageStandardColors
			// 
			this.tabPageStandardColors.Controls.AddRange(new System.Windows.Forms.Control[] {
			this.controlStandardColors});
			this.tabPageStandardColors.Location = new System.Drawing.Point(4, 22);
			this.tabPageStandardColors.Name = "tabPageStandardColors";
			this.tabPageStandardColors.Size = new System.Drawing.Size(192, 148);
			this.tabPageStandardColors.TabIndex = 1;
			this.tabPageStandardColors.Text = "&Standard Colors";
			// 
			// tabPageWebColors
			// 
			this.tabPageWebColors.Controls.AddRange(new System.Windows.Forms.Control[] {
			this.controlWebColors});
			this.tabPageWebColors.Location = new System.Drawing.Point(4, 22);
			this.tabPageWebColors.Name = "tabPageWebColors";
			this.tabPageWebColors.Size = new System.Drawing.Size(192, 148);
			this.tabPageWebColors.TabIndex = 2;
			this.tabPageWebColors.Text = "&Web Colors";
			// 
			// controlColorPalette
			// 
			this.controlColorPalette.Dock = System.Windows.Forms.DockStyle.Fill;
			this.controlColorPalette.Name = "controlColorPalette";
			this.controlColorPalette.Size = new System.Drawing.Size(192, 148);
			this.controlColorPalette.TabIndex = 11;
			this.controlColorPalette.Click += new System.EventHandler(this.controlClick);
			this.controlColorPalette.KeyDown += new System.Windows.Forms.KeyEventHandler(this.controlKeyDown);
			// 
			// controlStandardColors
			// 
			this.controlStandardColors.ColorSet = ColorListBoxColorSet.SystemColors;
			this.controlStandardColors.Dock = System.Windows.Forms.DockStyle.Fill;
			this.controlStandardColors.Name = "controlStandardColors";
			this.controlStandardColors.Size = new System.Drawing.Size(192, 148);
			this.controlStandardColors.TabIndex = 10;
			this.controlStandardColors.Click += new System.EventHandler(this.controlClick);
			this.controlStandardColors.KeyDown += new System.Windows.Forms.KeyEventHandler(this.controlKeyDown);
			// 
			// controlWebColors
			// 
			this.controlWebColors.ColorSet = ColorListBoxColorSet.WebColors;
			this.controlWebColors.Dock = System.Windows.Forms.DockStyle.Fill;
			this.controlWebColors.Name = "controlWebColors";
			this.controlWebColors.Size = new System.Drawing.Size(192, 148);
			this.controlWebColors.TabIndex = 9;
			this.controlWebColors.Click += new System.EventHandler(this.controlClick);
			this.controlWebColors.KeyDown += new System.Windows.Forms.KeyEventHandler(this.controlKeyDown);
			// 
			// StandardColorPicker
			// 
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
			this.controlTab});
			this.Name = "StandardColorPicker";
			this.Size = new System.Drawing.Size(200, 174);
			this.controlTab.ResumeLayout(false);
			this.tabPageColorPalette.ResumeLayout(false);
			this.tabPageStandardColors.ResumeLayout(false);
			this.tabPageWebColors.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		/// <summary>
		/// Occurs when the primary color on the control is selected.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
		private void controlClick(object sender, EventArgs e) {
			// This fires on every click, even when the same color is clicked again.
			this.OnSelectedColorChanged(EventArgs.Empty);
		}

		/// <summary>
		/// Occurs when the user presses a key down while focused on the control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">A <see cref="KeyEventArgs" /> that contains the event data.</param>
		private void controlKeyDown(object sender, KeyEventArgs e) {
			// Only Enter commits a choice; other keys are left to the child control.
			if (e.KeyCode == Keys.Enter) {
				this.OnSelectedColorChanged(EventArgs.Empty);
			}
		}

		/// <summary>
		/// Occurs when the selected tab index has changed.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">An <see cref="EventArgs" /> that contains the event data.</param>
		private void controlTab_SelectedIndexChanged(object sender, EventArgs e) {
			// Each tab page holds one docked color control at index 0. Only the list boxes take
			// the tab's font; the palette picker keeps its own.
			ColorListBox colorListBox = controlTab.SelectedTab.Controls[0] as ColorListBox;
			if (colorListBox != null) {
				colorListBox.Font = controlTab.Font;
			}
			// Focus moves to the page's control so keys and Enter act on it right after a tab
			// switch.
			controlTab.SelectedTab.Controls[0].Focus();
		}
	}
}
