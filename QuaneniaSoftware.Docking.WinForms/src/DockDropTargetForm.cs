using QuaneniaSoftware.UI.WinForms.Controls.Primitives;
using QuaneniaSoftware.UI.WinForms.Drawing;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace QuaneniaSoftware.UI.WinForms.Controls.Docking
{
	/// <summary>A form that renders the shape for UI drag feedback.</summary>
	internal class DockDropTargetForm : NoActivateForm
	{
		// Fields
		private Rectangle regionBounds;

		private IWindowsColorScheme colorScheme;

		private IDockDropTargetSource dockDropTargetSource;

		private Rectangle snapBounds;

		private int borderWidth;

		private readonly DockHintStyle dockHintStyle;

		private Size moveSize;

		private int moveSizeDpi;

		private DockStyle tabAlignment;

		/// <summary>Initializes a new instance of the <see cref="DockDropTargetForm"/> class.</summary>
		/// <param name="dockDropTargetSource">The source of the drag operation.</param>
		/// <param name="dockHintStyle">The style of the dock hint.</param>
		/// <param name="colorScheme">The color scheme used for rendering.</param>
		public DockDropTargetForm(IDockDropTargetSource dockDropTargetSource, DockHintStyle dockHintStyle, IWindowsColorScheme colorScheme)
		{
			this.dockDropTargetSource = dockDropTargetSource;
			this.dockHintStyle = dockHintStyle;
			this.colorScheme = colorScheme;
			Text = string.Empty;
			Name = Text;

			// Every style except Translucent uses the hatched frame. White is both the back color
			// and the transparency key, so the form shows only the black hatched frame and
			// everything else is see-through.
			if (UsesHatchedFrame(dockHintStyle))
			{
				var transparentColor = colorScheme.GetKnownColor(KnownColor.White);
				var frameColor = colorScheme.GetKnownColor(KnownColor.Black);
				BackColor = transparentColor;
				ForeColor = frameColor;
				TransparencyKey = transparentColor;
				Opacity = 1d;
				BorderWidth = 5;
				return;
			}

			BackColor = colorScheme.DockingWindowPreviewBack;
			ForeColor = colorScheme.DockingWindowPreviewBorder;
			// The translucent style sets white as the transparency key too, so the white tab areas
			// painted in OnPaintBackground become holes in the overlay.
			TransparencyKey = colorScheme.GetKnownColor(KnownColor.White);
			// Only the translucent style lowers the opacity. The hatched style stays fully opaque
			// and relies on the transparency key alone.
			Opacity = 0.4f;
			BorderWidth = 2;
		}

		/// <summary>Releases the resources used by the form.</summary>
		/// <param name="disposing"><see langword="true" /> to release managed and unmanaged resources; <see langword="false" /> to release only unmanaged resources.</param>
		protected override void Dispose(bool disposing)
		{
			// The source reference is dropped on dispose, so key presses that arrive late reach
			// nothing, because the calls are null-conditional.
			if (disposing)
				dockDropTargetSource = null;

			base.Dispose(disposing);
		}

		/// <summary>Gets the rectangles that make up the frame for the specified bounds.</summary>
		/// <param name="bounds">The bounds of the frame.</param>
		/// <param name="frameStyle">The side on which the tab is shown, or <see cref="F:System.Windows.Forms.DockStyle.Fill" /> for a solid block.</param>
		/// <param name="borderWidth">The width of the frame border.</param>
		/// <param name="tabAscent">The height of the tab.</param>
		/// <returns>The rectangles that make up the frame.</returns>
		internal static Rectangle[] GetFrameRects(Rectangle bounds, DockStyle frameStyle, int borderWidth, int tabAscent)
		{
			// Tab offset is the larger of min(75% of width, 50) and min(25% of width, 100). For a
			// 400-pixel width that is max(50, 100) = 100; for 40 pixels it is max(30, 10) = 30, so
			// narrow frames still get a visible tab.
			int tabOffset = Math.Max(Math.Min((int)(0.75 * bounds.Width), 50), Math.Min((int)(0.25 * bounds.Width), 100));

			switch (frameStyle)
			{
				case DockStyle.Top:
					return new Rectangle[]
					{
						new Rectangle(bounds.Left + borderWidth, bounds.Bottom - borderWidth, bounds.Width - 2 * borderWidth, borderWidth),
						new Rectangle(bounds.Left, bounds.Top + tabAscent - borderWidth, borderWidth, bounds.Height - tabAscent + borderWidth),
						new Rectangle(bounds.Right - borderWidth, bounds.Top + tabAscent - borderWidth, borderWidth, bounds.Height - tabAscent + borderWidth),
						new Rectangle(bounds.Left + borderWidth, bounds.Top, borderWidth, tabAscent),
						new Rectangle(bounds.Left + 2 * borderWidth, bounds.Top, tabOffset - 2 * borderWidth, borderWidth),
						new Rectangle(bounds.Left + tabOffset, bounds.Top, borderWidth, tabAscent),
						new Rectangle(bounds.Left + borderWidth + tabOffset, bounds.Top + tabAscent - borderWidth, bounds.Width - tabOffset - 2 * borderWidth, borderWidth)
					};

				case DockStyle.Bottom:
					return new Rectangle[]
					{
						new Rectangle(bounds.Left + borderWidth, bounds.Top, bounds.Width - 2 * borderWidth, borderWidth),
						new Rectangle(bounds.Left, bounds.Top, borderWidth, bounds.Height - tabAscent + borderWidth),
						new Rectangle(bounds.Right - borderWidth, bounds.Top, borderWidth, bounds.Height - tabAscent + borderWidth),
						new Rectangle(bounds.Left + borderWidth, bounds.Bottom - tabAscent, borderWidth, tabAscent),
						new Rectangle(bounds.Left + 2 * borderWidth, bounds.Bottom - borderWidth, tabOffset - 2 * borderWidth, borderWidth),
						new Rectangle(bounds.Left + tabOffset, bounds.Bottom - tabAscent, borderWidth, tabAscent),
						new Rectangle(bounds.Left + borderWidth + tabOffset, bounds.Bottom - tabAscent, bounds.Width - tabOffset - 2 * borderWidth, borderWidth)
					};

				case DockStyle.Fill:
					// Fill gives a single solid block with no tab.
					return new Rectangle[] { bounds };

				// Any side other than Top, Bottom or Fill gets a plain four-sided frame with no
				// tab.
				default:
					return new Rectangle[]
					{
						new Rectangle(bounds.Left + borderWidth, bounds.Top, bounds.Width - 2 * borderWidth, borderWidth),
						new Rectangle(bounds.Left, bounds.Top, borderWidth, bounds.Height),
						new Rectangle(bounds.Right - borderWidth, bounds.Top, borderWidth, bounds.Height),
						new Rectangle(bounds.Left + borderWidth, bounds.Bottom - borderWidth, bounds.Width - 2 * borderWidth, borderWidth)
					};
			}
		}

		private static bool UsesHatchedFrame(DockHintStyle style)
		{
			// Translucent is the only style that does not use the hatched frame.
			return style != DockHintStyle.Translucent;
		}

		/// <summary>Gets or sets the width of the frame border.</summary>
		/// <returns>The width of the frame border.</returns>
		public int BorderWidth
		{
			get
			{
				return borderWidth;
			}
			set
			{
				borderWidth = value;
			}
		}

		/// <summary>Gets the location and size of the form.</summary>
		/// <returns>A <see cref="T:System.Drawing.Rectangle" /> that represents the location and size of the form.</returns>
		/// <filterpriority>1</filterpriority>
		public new Rectangle Bounds
		{
			get
			{
				return base.Bounds;
			}
			private set
			{
				// The clip region is kept in client coordinates at the form's size, so it has to
				// be refreshed every time the bounds change.
				regionBounds = new Rectangle(Point.Empty, value.Size);
				base.Bounds = value;
			}
		}

		/// <summary>Gets the style of the dock hint.</summary>
		/// <returns>The style of the dock hint.</returns>
		public DockHintStyle DockHintStyle
		{
			get
			{
				return dockHintStyle;
			}
		}

		/// <summary>Raises the <see cref="E:System.Windows.Forms.Control.DpiScaleChanged" /> event with the scale factor.</summary>
		/// <param name="scaleFactor">The scale factor that changed.</param>
		public override void DpiScaleChanged(SizeF scaleFactor)
		{
			base.DpiScaleChanged(scaleFactor);

			var dpi = DpiHelper.ScaleFactorToDeviceDpi(scaleFactor);
			// MoveSize is stored in pixels at MoveSizeDpi. It is rescaled only when the DPI
			// actually differs, for example from 96 to 144 a 200x100 size becomes 300x150, and
			// then the new DPI is recorded so the scaling is not applied twice.
			var oldDpi = moveSizeDpi;
			if (oldDpi != dpi)
			{
				MoveSize = DpiHelper.RescaleSize(MoveSize, oldDpi, dpi);
				MoveSizeDpi = dpi;
			}

			// A snapped form keeps its exact target bounds, while a free-moving form just takes
			// the rescaled size and keeps its location.
			if (HasSnapBounds)
				Bounds = SnapBounds;
			else
				Size = MoveSize;
		}

		/// <summary>Gets or sets the size of the form while it is being moved.</summary>
		/// <returns>The size of the form while it is being moved.</returns>
		public Size MoveSize
		{
			get
			{
				return moveSize;
			}
			set
			{
				moveSize = value;
			}
		}

		/// <summary>Gets or sets the pixel DPI at which <see cref="MoveSize"/> is measured.</summary>
		/// <returns>The pixel DPI at which <see cref="MoveSize"/> is measured.</returns>
		public int MoveSizeDpi
		{
			get
			{
				return moveSizeDpi;
			}
			set
			{
				moveSizeDpi = value;
			}
		}

		/// <summary>Sets the location of the form directly.</summary>
		/// <param name="screenPoint">The screen location of the upper-left corner of the form.</param>
		public void MoveTo(Point screenPoint)
		{
			// Clearing the snap bounds marks the form as free-moving, so a later DPI change
			// resizes it from MoveSize instead of snapping it back.
			snapBounds = Rectangle.Empty;
			Bounds = new Rectangle(screenPoint, MoveSize);
		}

		/// <summary>Paints the background of the control.</summary>
		/// <param name="e">A <see cref="T:System.Windows.Forms.PaintEventArgs" /> that contains information about the control to paint.</param>
		protected override sealed void OnPaintBackground(PaintEventArgs e)
		{
			// Frame length is 23 minus the border width before scaling. With the hatched style
			// (border 5) it is 18, and with the translucent style (border 2) it is 21, each then
			// scaled by the current DPI factor.
			var frameLength = DpiHelper.ScaleInt32(23 - BorderWidth, DpiScaleFactor);
			var frameWidth = DpiHelper.ScaleInt32(BorderWidth, DpiScaleFactor);
			if (DockHintStyle == DockHintStyle.Translucent)
			{
				Color frameColor = colorScheme.DockingWindowPreviewBorder;

				// Frame
				if (frameWidth > 0)
				{
					SolidColorBackgroundFill.Draw(e.Graphics, ClientRectangle.Left, ClientRectangle.Top, frameWidth, ClientRectangle.Height, frameColor);
					SolidColorBackgroundFill.Draw(e.Graphics, ClientRectangle.Right - frameWidth, ClientRectangle.Top, frameWidth, ClientRectangle.Height, frameColor);
					SolidColorBackgroundFill.Draw(e.Graphics, ClientRectangle.Left + frameWidth, ClientRectangle.Top, ClientRectangle.Width - (2 * frameWidth), frameWidth, frameColor);
					SolidColorBackgroundFill.Draw(e.Graphics, ClientRectangle.Left + frameWidth, ClientRectangle.Bottom - frameWidth, ClientRectangle.Width - (2 * frameWidth), frameWidth, frameColor);
				}

				// Black rect
				var blackRect = ClientRectangle;
				// A zero-sized client area is skipped, since the inset and tab math would give
				// negative sizes.
				if (blackRect.Width > 0 && blackRect.Height > 0)
				{
					var backColor = colorScheme.DockingWindowPreviewBack;
					var whiteColor = colorScheme.GetKnownColor(KnownColor.White);

					blackRect.Inflate(-frameWidth, -frameWidth);
					SolidColorBackgroundFill.Draw(e.Graphics, blackRect, backColor);

					// Inflating restores the full client rectangle after the inset fill, so the
					// tab is measured from the outer edge.
					blackRect.Inflate(frameWidth, frameWidth);
					var tabWidth = DpiHelper.ScaleInt32(5, DpiScaleFactor);
					// The tab spans a quarter of the width, capped at 100 pixels. The filler on
					// the right of the tab is drawn only when some width remains past it.
					var tabLength = Math.Min(100, (int)(0.25 * blackRect.Width));
					switch (TabAlignment)
					{
						case DockStyle.Top:
							// Top
							SolidColorBackgroundFill.Draw(e.Graphics, blackRect.Left, blackRect.Top, tabWidth, frameLength, whiteColor);
							if (blackRect.Left + tabWidth + tabLength < blackRect.Right)
								SolidColorBackgroundFill.Draw(e.Graphics, blackRect.Left + tabWidth + tabLength, blackRect.Top, blackRect.Right - (blackRect.Left + tabWidth + tabLength), frameLength, whiteColor);
							// Tab
							SolidColorBackgroundFill.Draw(e.Graphics, blackRect.Left, blackRect.Top + frameLength, tabWidth, frameWidth, frameColor);
							SolidColorBackgroundFill.Draw(e.Graphics, blackRect.Left + tabWidth, blackRect.Top + frameWidth, frameWidth, frameLength, whiteColor);
							SolidColorBackgroundFill.Draw(e.Graphics, blackRect.Left + tabWidth + tabLength, blackRect.Top + frameWidth, frameWidth, frameLength, frameColor);
							SolidColorBackgroundFill.Draw(e.Graphics, blackRect.Left + tabWidth + tabLength, blackRect.Top + frameLength, blackRect.Right - (blackRect.Left + tabWidth + tabLength), frameWidth, frameColor);
							break;

						case DockStyle.Bottom:
							// Bottom
							SolidColorBackgroundFill.Draw(e.Graphics, blackRect.Left, blackRect.Bottom - frameLength, tabWidth, frameLength, whiteColor);
							if (blackRect.Left + tabWidth + tabLength < blackRect.Right)
								SolidColorBackgroundFill.Draw(e.Graphics, blackRect.Left + tabWidth + tabLength, blackRect.Bottom - frameLength, blackRect.Right - (blackRect.Left + tabWidth + tabLength), frameLength, whiteColor);
							// Tab
							SolidColorBackgroundFill.Draw(e.Graphics, blackRect.Left, blackRect.Bottom - frameLength - frameWidth, tabWidth, frameWidth, frameColor);
							SolidColorBackgroundFill.Draw(e.Graphics, blackRect.Left + tabWidth, blackRect.Bottom - frameLength - frameWidth, frameWidth, frameLength, frameColor);
							SolidColorBackgroundFill.Draw(e.Graphics, blackRect.Left + tabWidth + tabLength, blackRect.Bottom - frameLength - frameWidth, frameWidth, frameLength, frameColor);
							SolidColorBackgroundFill.Draw(e.Graphics, blackRect.Left + tabWidth + tabLength, blackRect.Bottom - frameLength - frameWidth, blackRect.Right - (blackRect.Left + tabWidth + tabLength), frameWidth, frameColor);
							break;
					}
				}
			}
			else
			{
				// Region
				if (!regionBounds.IsEmpty)
					e.Graphics.SetClip(regionBounds);

				// The clip must be reset even if painting throws, because the Graphics object
				// belongs to the paint event.
				try
				{
					// ...apply window colors
					Brush backBrush = new SolidBrush(BackColor);
					e.Graphics.FillRectangle(backBrush, ClientRectangle);
					backBrush.Dispose();

					// The hatched frame gets the scaled border width as its thickness and
					// frameLength as the tab height, so the tab ascent shrinks as BorderWidth
					// grows.
					var frames = GetFrameRects(ClientRectangle, TabAlignment, frameWidth, frameLength);
					Brush frameBrush = DrawingHelper.GetHatchedBrush(ForeColor, BackColor);
					foreach (var frame in frames)
						e.Graphics.FillRectangle(frameBrush, frame);
					frameBrush.Dispose();
				}
				finally
				{
					e.Graphics.ResetClip();
				}
			}
		}

		/// <summary>Processes a command key.</summary>
		/// <param name="m">A <see cref="T:System.Windows.Forms.Message" />, passed by reference, that represents the window message to process.</param>
		/// <param name="keyData">One of the <see cref="T:System.Windows.Forms.Keys" /> values that represents the key to process.</param>
		/// <returns><see langword="true" /> if the character was processed by the control; otherwise, <see langword="false" />.</returns>
		protected override bool ProcessCmdKey(ref Message m, Keys keyData)
		{
			switch (keyData)
			{
				case Keys.Escape:
				case Keys.LWin:
				case Keys.RWin:
				// Pressing Alt alone arrives as Menu combined with the Alt modifier. Escape,
				// either Windows key and Alt all cancel the drag.
				case Keys.Menu | Keys.Alt:
					// Cancel drag and drop operation
					dockDropTargetSource?.CancelDrag();
					break;

				// Pressing Ctrl alone arrives as ControlKey combined with the Control modifier.
				case Keys.ControlKey | Keys.Control:
					// Hide dock guides
					dockDropTargetSource?.HideDockGuides();
					break;
			}

			// Don't prevent further processing
			return false;
		}

		/// <summary>Snaps the form to the specified screen bounds.</summary>
		/// <param name="screenBounds">The screen bounds to snap to.</param>
		public void SnapTo(Rectangle screenBounds)
		{
			// The snap bounds must be stored so that DpiScaleChanged can restore them.
			SnapBounds = screenBounds;
			Bounds = screenBounds;
		}

		private Rectangle SnapBounds
		{
			get
			{
				return snapBounds;
			}
			set
			{
				snapBounds = value;
			}
		}

		private bool HasSnapBounds
		{
			get
			{
				return !snapBounds.IsEmpty;
			}
		}

		/// <summary>Gets or sets the side on which the tab indicator is rendered.</summary>
		/// <returns>One of the <see cref="T:System.Windows.Forms.DockStyle" /> values.</returns>
		public DockStyle TabAlignment
		{
			get
			{
				return tabAlignment;
			}
			set
			{
				tabAlignment = value;
			}
		}
	}
}
