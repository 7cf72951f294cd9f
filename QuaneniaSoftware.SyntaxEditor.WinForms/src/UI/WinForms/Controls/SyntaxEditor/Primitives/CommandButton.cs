using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using QuaneniaSoftware.UI.WinForms.Controls.Primitives;
using QuaneniaSoftware.UI.WinForms.Drawing;
using QuaneniaSoftware.UI.WinForms.Input;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives;

/// <summary>Represents a button that executes a command.</summary>
[ToolboxItem(false)]
public class CommandButton : UIControl
{
	private const SimpleBorderStyle StateBorderStyle = SimpleBorderStyle.Solid;

	private const SimpleBorderStyle FocusBorderStyle = SimpleBorderStyle.Dotted;

	private bool m_CanDrawStates;

	private ICommand m_Command;

	private Image m_Image;

	private bool m_IsCheckable;

	private bool m_IsChecked;

	private bool m_IsHovering;

	private bool m_IsPressed;

	private IWindowsColorScheme m_WindowsColorScheme;

	/// <summary>Initializes a new instance of the <see cref="T:QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives.CommandButton" /> class.</summary>
	public CommandButton()
	{
		m_CanDrawStates = true;
		m_WindowsColorScheme = WindowsColorScheme.WindowsDefault;
		// Selectable lets the button take focus, which the focus border in OnRender and the keys
		// in ProcessCmdKey depend on.
		base.SetStyle(ControlStyles.Selectable, true);
	}

	internal IWindowsColorScheme ColorScheme
	{
		get
		{
			return m_WindowsColorScheme;
		}
		set
		{
			m_WindowsColorScheme = value;
		}
	}

	private void OnCommandCanExecuteChanged(object sender, EventArgs e)
	{
		// CanExecute is always queried with a null parameter. With no command, the button stays
		// enabled.
		base.Enabled = m_Command?.CanExecute(null) ?? true;
	}

	private void ExecuteCommand()
	{
		// The checked state toggles before the command runs, so the command already sees the new
		// IsChecked value.
		if (m_IsCheckable)
		{
			IsChecked = !m_IsChecked;
		}
		m_Command?.Execute(null);
	}

	private void UpdateEnabled()
	{
		bool canExecute = m_Command?.CanExecute(null) ?? true;
		if (base.Enabled != canExecute)
		{
			base.Enabled = canExecute;
			((Control)this).Invalidate();
		}
	}

	/// <summary>
	/// Gets or sets whether the control can draw states (such as focus and mouse hover).
	/// </summary>
	/// <value><c>true</c> if control can draw states; otherwise, <c>false</c>.</value>
	public bool CanDrawStates
	{
		get
		{
			return m_CanDrawStates;
		}
		set
		{
			if (m_CanDrawStates != value)
			{
				m_CanDrawStates = value;
				((Control)this).Invalidate();
			}
		}
	}

	/// <summary>Gets a value indicating whether the mouse is captured while the control is pressed.</summary>
	/// <value>
	/// <c>true</c> if the mouse is captured while the control is pressed; otherwise, <c>false</c>.
	/// </value>
	protected override bool CaptureMouseWhenPressed => true;

	/// <summary>
	/// Gets or sets the <see cref="T:QuaneniaSoftware.UI.WinForms.Input.ICommand" />.
	/// </summary>
	/// <value>The <see cref="T:QuaneniaSoftware.UI.WinForms.Input.ICommand" />.</value>
	public ICommand Command
	{
		get
		{
			return m_Command;
		}
		set
		{
			// Assigning the same instance again does nothing, which prevents a duplicate
			// CanExecuteChanged subscription.
			if (m_Command != value)
			{
				// The old command is unhooked first, so its CanExecuteChanged no longer changes
				// this button's enabled state.
				if (m_Command != null)
				{
					m_Command.CanExecuteChanged -= OnCommandCanExecuteChanged;
				}
				m_Command = value;
				// The enabled state is re-evaluated right away instead of waiting for the new
				// command to raise CanExecuteChanged.
				UpdateEnabled();
				if (m_Command != null)
				{
					m_Command.CanExecuteChanged += OnCommandCanExecuteChanged;
				}
			}
		}
	}

	/// <summary>Gets or sets the <see cref="T:System.Drawing.Image" /> to display.</summary>
	/// <value>The <see cref="T:System.Drawing.Image" /> to display.</value>
	public Image Image
	{
		get
		{
			return m_Image;
		}
		set
		{
			if (m_Image != value)
			{
				m_Image = value;
				((Control)this).Invalidate();
			}
		}
	}

	/// <summary>Gets or sets whether the button can be checked.</summary>
	/// <value><c>true</c> if the button can be checked; otherwise, <c>false</c>.</value>
	public bool IsCheckable
	{
		get
		{
			return m_IsCheckable;
		}
		set
		{
			if (m_IsCheckable != value)
			{
				m_IsCheckable = value;
				((Control)this).Invalidate();
			}
		}
	}

	/// <summary>Gets or sets whether the button is checked.</summary>
	/// <value><c>true</c> if the button is checked; otherwise, <c>false</c>.</value>
	public bool IsChecked
	{
		get
		{
			return m_IsChecked;
		}
		set
		{
			if (m_IsChecked != value)
			{
				m_IsChecked = value;
				((Control)this).Invalidate();
			}
		}
	}

	/// <summary>Raises the EnabledChanged event.</summary>
	/// <param name="e">An <see cref="T:System.EventArgs" /> that contains data related to this event.</param>
	protected override void OnEnabledChanged(EventArgs e)
	{
		base.OnEnabledChanged(e);
		((Control)this).Invalidate();
	}

	/// <summary>Raises the GotFocus event.</summary>
	/// <param name="e">An <see cref="T:System.EventArgs" /> that contains data related to this event.</param>
	protected override void OnGotFocus(EventArgs e)
	{
		base.OnGotFocus(e);
		((Control)this).Invalidate();
	}

	/// <summary>Raises the LostFocus event.</summary>
	/// <param name="e">An <see cref="T:System.EventArgs" /> that contains data related to this event.</param>
	protected override void OnLostFocus(EventArgs e)
	{
		base.OnLostFocus(e);
		((Control)this).Invalidate();
	}

	/// <summary>Raises the MouseDown event.</summary>
	/// <param name="e">A <see cref="T:System.Windows.Forms.MouseEventArgs" /> that contains data related to this event.</param>
	protected override void OnMouseDown(MouseEventArgs e)
	{
		base.OnMouseDown(e);
		Rectangle clientRectangle = ((Control)this).ClientRectangle;
		// A press starts only with the left button, inside the client area, while the button is
		// enabled.
		if (e.Button == MouseButtons.Left && clientRectangle.Contains(e.X, e.Y) && base.Enabled)
		{
			m_IsPressed = true;
			((Control)this).Invalidate();
		}
	}

	/// <summary>Raises the MouseEnter event.</summary>
	/// <param name="e">An <see cref="T:System.EventArgs" /> that contains data related to this event.</param>
	protected override void OnMouseEnter(EventArgs e)
	{
		base.OnMouseEnter(e);
		// Hover changes are ignored while the button is disabled.
		if (base.Enabled)
		{
			m_IsHovering = true;
			((Control)this).Invalidate();
		}
	}

	/// <summary>Raises the MouseLeave event.</summary>
	/// <param name="e">An <see cref="T:System.EventArgs" /> that contains data related to this event.</param>
	protected override void OnMouseLeave(EventArgs e)
	{
		base.OnMouseLeave(e);
		if (base.Enabled)
		{
			m_IsHovering = false;
			((Control)this).Invalidate();
		}
	}

	/// <summary>Raises the MouseUp event.</summary>
	/// <param name="e">A <see cref="T:System.Windows.Forms.MouseEventArgs" /> that contains data related to this event.</param>
	protected override void OnMouseUp(MouseEventArgs e)
	{
		// The command runs only if the press began here and the release is inside the client area.
		// Dragging out before releasing cancels it.
		if (m_IsPressed && e.Button == MouseButtons.Left)
		{
			// The pressed flag is cleared and a repaint is requested before the command runs.
			m_IsPressed = false;
			((Control)this).Invalidate();
			Rectangle clientRectangle = ((Control)this).ClientRectangle;
			if (clientRectangle.Contains(e.X, e.Y))
			{
				ExecuteCommand();
			}
		}
		// The base handler runs after the command, unlike the other overrides, which call the base
		// first.
		base.OnMouseUp(e);
	}

	/// <summary>Raises the ParentChanged event.</summary>
	protected override void OnParentChanged()
	{
		base.OnParentChanged();
		Control parent = ((Control)this).Parent;
		if (parent != null)
		{
			((Control)this).BackColor = parent.BackColor;
		}
	}

	/// <summary>Renders the control.</summary>
	/// <param name="e">A <see cref="T:System.Windows.Forms.PaintEventArgs" /> that contains the event data.</param>
	protected override void OnRender(PaintEventArgs e)
	{
		Rectangle clientRectangle = ((Control)this).ClientRectangle;
		bool enabled = base.Enabled;
		Color backColor;
		Color borderColor;
		// Precedence is pressed, then checked, then hover, then plain. CanDrawStates turns off the
		// pressed and checked looks, but not the hover look.
		if (m_CanDrawStates && m_IsPressed)
		{
			backColor = ColorScheme.BarButtonPressedBack;
			borderColor = ColorScheme.BarButtonPressedBorder;
		}
		else if (m_CanDrawStates && m_IsCheckable && m_IsChecked)
		{
			// A checked button uses the hot background while hovered or focused, but keeps the
			// checked border.
			backColor = (m_IsHovering || this.Focused) ? ColorScheme.BarButtonHotBack : ColorScheme.BarButtonCheckedBack;
			borderColor = ColorScheme.BarButtonCheckedBorder;
		}
		else if (m_IsHovering)
		{
			backColor = ColorScheme.BarButtonHotBack;
			borderColor = ColorScheme.BarButtonHotBorder;
		}
		else
		{
			backColor = ((Control)this).BackColor;
			borderColor = Color.Transparent;
		}
		SolidColorBackgroundFill.Draw(e.Graphics, clientRectangle, backColor);
		// Transparent marks the plain state, which draws no state border.
		if (borderColor != Color.Transparent)
		{
			SimpleBorder.Draw(e.Graphics, clientRectangle, StateBorderStyle, borderColor);
		}
		if (m_Image != null)
		{
			// The image is centered with integer division, so an odd leftover goes right or down:
			// for a width of 23 and an image width of 16, the image is offset by 3. A disabled
			// button draws the image at 0.4 opacity.
			DrawingHelper.DrawImage(e.Graphics, m_Image, clientRectangle.X + (clientRectangle.Width - m_Image.Width) / 2, clientRectangle.Y + (clientRectangle.Height - m_Image.Height) / 2, enabled ? 1f : 0.4f, RotateFlipType.RotateNoneFlipNone);
		}
		// The focus border is drawn last so it sits above the image and the state border.
		if (this.Focused)
		{
			SimpleBorder.Draw(e.Graphics, clientRectangle, FocusBorderStyle, ((Control)this).ForeColor);
		}
	}

	/// <summary>
	/// Processes a command key, used to handle shortcut keys, and returns a value indicating whether the key was handled.
	/// </summary>
	/// <param name="msg">A <see cref="T:System.Windows.Forms.Message" />, passed by reference, that represents the window message to process.</param>
	/// <param name="keyData">One of the <see cref="T:System.Windows.Forms.Keys" /> values that represents the key to process.</param>
	/// <returns><c>true</c> if the key was processed; otherwise, <c>false</c>.</returns>
	protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
	{
		// Enter, Space and Shift+Enter run the command when the button is enabled and are
		// consumed. All other keys go to the base.
		if ((keyData == Keys.Return || keyData == Keys.Space || keyData == (Keys.Shift | Keys.Return)) && base.Enabled)
		{
			ExecuteCommand();
			return true;
		}
		return base.ProcessCmdKey(ref msg, keyData);
	}
}
