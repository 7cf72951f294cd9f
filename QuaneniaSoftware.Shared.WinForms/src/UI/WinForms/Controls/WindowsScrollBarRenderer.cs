using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

namespace QuaneniaSoftware.UI.WinForms.Controls
{
	/// <summary>
	/// Represents a <see cref="ScrollBarRenderer"/> that draws scroll bars the way Windows does: with the visual
	/// styles of the system when <see cref="UseThemes"/> is set and they are available, otherwise in the classic look.
	/// </summary>
	public class WindowsScrollBarRenderer : ScrollBarRenderer
	{
		/// <summary>Whether visual styles are used when they are available.</summary>
		private bool useThemes = true;

		/// <summary>
		/// Initializes a new instance of the <see cref="WindowsScrollBarRenderer"/> class with the current color scheme.
		/// </summary>
		public WindowsScrollBarRenderer() : base(UIRendererManager.ColorScheme)
		{
		}

		/// <summary>Gets or sets whether visual styles are used when they are available.</summary>
		public bool UseThemes
		{
			get { return useThemes; }
			set
			{
				if (useThemes != value)
				{
					useThemes = value;
					OnPropertyChanged(System.EventArgs.Empty);
				}
			}
		}

		/// <summary>Gets whether the visual styles draw.</summary>
		private bool IsThemed => useThemes && System.Windows.Forms.ScrollBarRenderer.IsSupported;

		/// <summary>Draws the track of a scroll bar.</summary>
		/// <param name="e">The paint data.</param>
		/// <param name="bounds">The bounds of the scroll bar.</param>
		/// <param name="scrollBar">The scroll bar.</param>
		public override void DrawScrollBarBackground(PaintEventArgs e, Rectangle bounds, ScrollBar scrollBar)
		{
			if (IsThemed)
			{
				var state = scrollBar.Enabled ? ScrollBarState.Normal : ScrollBarState.Disabled;
				if (scrollBar.Orientation == Orientation.Horizontal)
					System.Windows.Forms.ScrollBarRenderer.DrawRightHorizontalTrack(e.Graphics, bounds, state);
				else
					System.Windows.Forms.ScrollBarRenderer.DrawLowerVerticalTrack(e.Graphics, bounds, state);
				return;
			}

			using (var brush = new SolidBrush(SystemColors.ScrollBar))
				e.Graphics.FillRectangle(brush, bounds);
		}

		/// <summary>Draws an arrow button of a scroll bar.</summary>
		/// <param name="e">The paint data.</param>
		/// <param name="bounds">The bounds of the button.</param>
		/// <param name="button">The button.</param>
		public override void DrawScrollBarButton(PaintEventArgs e, Rectangle bounds, ScrollBarButton button)
		{
			var scrollBar = button.ScrollBar;
			var drawState = button.GetDrawState();
			bool increasing = (button.CommandLink.Command == scrollBar.IncreaseSmallCommand);
			bool horizontal = (scrollBar.Orientation == Orientation.Horizontal);

			if (IsThemed)
			{
				ScrollBarArrowButtonState state;
				if (horizontal)
					state = increasing ? ScrollBarArrowButtonState.RightNormal : ScrollBarArrowButtonState.LeftNormal;
				else
					state = increasing ? ScrollBarArrowButtonState.DownNormal : ScrollBarArrowButtonState.UpNormal;
				// The states of each direction run Normal, Hot, Pressed, Disabled.
				if (drawState.HasFlag(UIElementDrawState.Disabled))
					state += 3;
				else if (drawState.HasFlag(UIElementDrawState.Pressed))
					state += 2;
				else if (drawState.HasFlag(UIElementDrawState.Hot))
					state += 1;
				System.Windows.Forms.ScrollBarRenderer.DrawArrowButton(e.Graphics, bounds, state);
				return;
			}

			ScrollButton direction;
			if (horizontal)
				direction = increasing ? ScrollButton.Right : ScrollButton.Left;
			else
				direction = increasing ? ScrollButton.Down : ScrollButton.Up;
			var buttonState = ButtonState.Normal;
			if (drawState.HasFlag(UIElementDrawState.Disabled))
				buttonState = ButtonState.Inactive;
			else if (drawState.HasFlag(UIElementDrawState.Pressed))
				buttonState = ButtonState.Pushed | ButtonState.Flat;
			ControlPaint.DrawScrollButton(e.Graphics, bounds, direction, buttonState);
		}

		/// <summary>Draws the thumb of a scroll bar.</summary>
		/// <param name="e">The paint data.</param>
		/// <param name="bounds">The bounds of the thumb.</param>
		/// <param name="thumb">The thumb.</param>
		public override void DrawScrollBarThumb(PaintEventArgs e, Rectangle bounds, ScrollBarThumb thumb)
		{
			var scrollBar = thumb.ScrollBar;
			if (!scrollBar.Enabled)
				return;

			if (IsThemed)
			{
				var drawState = thumb.GetDrawState();
				var state = drawState.HasFlag(UIElementDrawState.Pressed) ? ScrollBarState.Pressed
					: drawState.HasFlag(UIElementDrawState.Hot) ? ScrollBarState.Hot : ScrollBarState.Normal;
				if (scrollBar.Orientation == Orientation.Horizontal)
					System.Windows.Forms.ScrollBarRenderer.DrawHorizontalThumb(e.Graphics, bounds, state);
				else
					System.Windows.Forms.ScrollBarRenderer.DrawVerticalThumb(e.Graphics, bounds, state);
				return;
			}

			ControlPaint.DrawButton(e.Graphics, bounds, ButtonState.Normal);
		}
	}
}
