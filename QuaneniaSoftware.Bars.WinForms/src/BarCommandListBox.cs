using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using QuaneniaSoftware.UI.WinForms.Controls;
using QuaneniaSoftware.UI.WinForms.Controls.Bars;
using QuaneniaSoftware.UI.WinForms.Controls.Extensions;
using QuaneniaSoftware.UI.WinForms.Drawing;

namespace QuaneniaSoftware.UI.WinForms.Controls.Bars
{
	/// <summary>
	/// List box of bar commands that draws each item through the bar manager's renderer and starts
	/// a customize drag of the selected command on mouse down.
	/// </summary>
	[ToolboxBitmapAttribute(typeof(BarCommandListBox))]
	[ToolboxItem(true)]
	public class BarCommandListBox : ListBox, IDpiAwareElement
	{
		private	const				int								WM_MOUSEMOVE										=				0x0200;

		private						bool							allowCustomizeDrag;
		private						BarManager						barManager;
		private						bool							beingCustomizeDragged;
		/// <summary>
		/// Time of the last typed character; keys typed less than one second apart extend the
		/// search prefix in comboValue.
		/// </summary>
		private						DateTime						comboTimeout										=				DateTime.Now;
		private						string							comboValue											=				String.Empty;
		private						bool							useCommandName										=				false;
		/// <summary>
		/// Replaced in the constructor by the control's own scale; DpiScaleChanged keeps it
		/// current.
		/// </summary>
		private						SizeF							dpiScaleFactor									=				DpiHelper.GetSystemDpiScale();

		/// <summary>
		/// Initializes a new instance of the <see cref="BarCommandListBox"/> class.
		/// </summary>
		public BarCommandListBox() {
			this.allowCustomizeDrag						=				true;

			// Set the DPI scale factor
			this.dpiScaleFactor							=				DpiHelper.GetDpiScale(this);

			// Set the owner draw style
			this.DrawMode								=				DrawMode.OwnerDrawFixed;

			// Set the item height
			base.ItemHeight								=				DpiHelper.ScaleInt32(22, this.dpiScaleFactor);

			// Set the border style
			this.BorderStyle							=				BorderStyle.Fixed3D;
		}
		
		/// <summary>
		/// Item height is re-derived from the new scale so rows keep the same logical size.
		/// </summary>
		void IDpiAwareElement.DpiScaleChanged(SizeF scaleFactor) {

			// Check for a change
			if (this.dpiScaleFactor != scaleFactor) {

				// Set the new scale
				this.dpiScaleFactor						=				scaleFactor;

				// Invalidate
				this.Invalidate();

				// Set the item height
				base.ItemHeight							=				DpiHelper.ScaleInt32(22, scaleFactor);
			}
		}
		
		/// <summary>
		/// Gets the DPI scale factor used by the element.
		/// </summary>
		SizeF IDpiAwareElement.DpiScaleFactor {
			get { return this.dpiScaleFactor; }
		}
		
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		private SizeF DpiScaleFactor {
			get { return this.dpiScaleFactor; }
			set { this.dpiScaleFactor = value; }
		}

		internal string GetCommandText(BarCommand command, bool stripAmpersands) {
			// Name wins when UseCommandName is set, otherwise CustomizeListText unless it is
			// empty, then Text; null falls back to empty so callers can call string methods on it.
			string commandText = (this.UseCommandName ? command.Name : (String.IsNullOrEmpty(command.CustomizeListText) ? command.Text : command.CustomizeListText)) ?? String.Empty;
			if ((stripAmpersands) && (commandText.Length > 0))
				commandText = commandText.Replace("&", String.Empty);
			return commandText;
		}

		/// <summary>
		/// Gets or sets whether to allow customize drags.
		/// </summary>
		/// <value>A boolean value indicating whether to allow customize drags.</value>
		[DefaultValue(true)]
		[Category("Behavior")]
		[Description("Whether to allow customize drags.")]
		public bool AllowCustomizeDrag {
			get{ return this.allowCustomizeDrag; }
			set{ this.allowCustomizeDrag = value; }
		}

		/// <summary>
		/// Gets or sets the BarManager that manages the control.
		/// </summary>
		/// <value>The BarManager that manages the control.</value>
		[Category("Data")]
		[Description("The BarManager that manages the control.")]
		public BarManager BarManager {
			get {
				return this.barManager;
			}
			set{
				this.barManager = value;
			}
		}

		/// <summary>
		/// Gets the default size.
		/// </summary>
		/// <value>The default size.</value>
		protected override Size DefaultSize {
			// 300 by 300 logical pixels, scaled to the current DPI.
			get { return ((IDpiAwareElement)this).ScaleLogicalValue(new Size(300, 300)); }
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public new DrawMode DrawMode {
			get {
				return base.DrawMode;
			}
			set {
				base.DrawMode = value;
			}
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public new int ItemHeight {
			get {
				return base.ItemHeight;
			}
			// Setter is ignored on purpose: item height always follows the DPI scale.
			set {
			}
		}

		/// <summary>
		/// Raises the <see cref="E:DrawItem"/> event.
		/// </summary>
		/// <param name="e">A <see cref="DrawItemEventArgs"/> that contains the event data.</param>
		protected override void OnDrawItem(DrawItemEventArgs e) {
			// Nothing is drawn until a BarManager is assigned, because the renderer comes from it.
			if ((e.Index >= 0) && (e.Index < this.Items.Count) && (this.barManager != null)) {
				var command = (BarCommand)this.Items[e.Index];
				var state = UIElementDrawState.Normal;
				if (e.State.HasFlag(DrawItemState.Selected))
					state |= UIElementDrawState.Hot;

				this.barManager.RendererResolved.DrawCommandInCustomizeList(new PaintEventArgs(e.Graphics, e.Bounds), e.Bounds, this.barManager, command, state, this.UseCommandName, this.dpiScaleFactor);
			}
		}

		/// <summary>
		/// Raises the <see cref="E:KeyPress"/> event.
		/// </summary>
		/// <param name="e">A <see cref="KeyPressEventArgs"/> that contains the event data.</param>
		protected override void OnKeyPress(KeyPressEventArgs e) {
			base.OnKeyPress(e);

			int currentIndex = this.SelectedIndex;

			DateTime now = DateTime.Now;
			// Within one second the key is appended, so typing "SA" quickly looks for "SA"; after
			// a pause the search restarts with the single key.
			if ((now.Subtract(this.comboTimeout).TotalSeconds < 1))
				this.comboValue += char.ToUpper(e.KeyChar);
			else
				this.comboValue = char.ToUpper(e.KeyChar).ToString();
			this.comboTimeout = now;

			int i;
			BarCommand command;
			// Search starts just after the current item and wraps round to it, so repeating a
			// letter cycles through the matches.
			for (i = currentIndex + 1; i < this.Items.Count; i ++) {
				command = (BarCommand)this.Items[i];
				if (GetCommandText(command, true).ToUpper().StartsWith(this.comboValue)) {
					this.SelectedIndex = i;
					return;
				}
			}

			// With no selection currentIndex is -1, so this loop is skipped and the first loop has
			// already covered every item.
			for (i = 0; i <= currentIndex; i ++) {
				command = (BarCommand)this.Items[i];
				if (GetCommandText(command, true).ToUpper().StartsWith(this.comboValue)) {
					this.SelectedIndex = i;
					return;
				}
			}
		}

		/// <summary>
		/// Raises the <see cref="E:MouseDown"/> event.
		/// </summary>
		/// <param name="e">A <see cref="MouseEventArgs"/> that contains the event data.</param>
		protected override void OnMouseDown(MouseEventArgs e) {
			base.OnMouseDown(e);
			if ((this.barManager != null) && (this.allowCustomizeDrag)) {
				if (this.SelectedCommand != null) {
					// Set the source command for the drag
					this.barManager.SetCustomizeSelectedCommandLink(null);
					this.beingCustomizeDragged			=				true;
					// The delete cursor shows until the pointer reaches a valid drop target.
					Cursor.Current						=				this.barManager.DragDeleteCursor;
					// Capture keeps mouse moves and the mouse up coming here while the pointer is
					// over other bars.
					this.Capture = true;
				}
			}
		}

		/// <summary>
		/// Raises the <see cref="E:MouseUp"/> event.
		/// </summary>
		/// <param name="e">A <see cref="MouseEventArgs"/> that contains the event data.</param>
		protected override void OnMouseUp(MouseEventArgs e) {
			if ((this.beingCustomizeDragged) && (this.barManager != null)) {
				// Perform the drop
				if (this.barManager.CustomizeDropTarget != null)
					this.barManager.CustomizeCompleteDrop(this.SelectedCommand.CreateCommandLink(), false);
			}
			// Drag state, capture and drop target are reset on every mouse up, even when no drag
			// was running.
			this.beingCustomizeDragged					=				false;

			if (this.Capture)
				this.Capture = false;

			if (this.barManager != null)
				this.barManager.CustomizeDropTarget = null;

			base.OnMouseUp(e);
		}

		/// <summary>
		/// Gets the selected command.
		/// </summary>
		/// <value>The selected command.</value>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public BarCommand SelectedCommand {
			get {
				return ((this.SelectedItem is BarCommand) ? (BarCommand)this.SelectedItem : (BarCommand)null);
			}
		}

		/// <summary>
		/// Gets or sets whether to draw the command using the command name instead of the command text.
		/// </summary>
		/// <value>A boolean value indicating whether to draw the command using the command name instead of the command text.</value>
		[Category("Appearance")]
		[Description("Whether to draw the command using the command name instead of the command text.")]
		[DefaultValue(false)]
		public bool UseCommandName {
			get{ return this.useCommandName; }
			set{ this.useCommandName = value; }
		}

		/// <summary>
		/// Processes Windows messages.
		/// </summary>
		/// <param name="m">The Windows <see cref="T:System.Windows.Forms.Message"/> to process.</param>
		protected override void WndProc(ref Message m) {
			// During a drag, mouse moves only switch the cursor and are not passed to the list
			// box, so the selection does not follow the pointer.
			if (m.Msg == WM_MOUSEMOVE) {
				if ((this.beingCustomizeDragged) && (this.barManager != null)) {
					if (this.barManager.CustomizeIsOverValidDropTarget(null)) {
						// The cursor is only set when it changes, to avoid resetting it on each
						// move.
						if (Cursor.Current != this.barManager.DragCopyCursor)
							Cursor.Current				=				this.barManager.DragCopyCursor;
					}
					else {
						if (Cursor.Current != this.barManager.DragDeleteCursor)
							Cursor.Current				=				this.barManager.DragDeleteCursor;
					}
					return;
				}
			}

			base.WndProc(ref m);
			return;
		}
	}
}
