using QuaneniaSoftware.UI.WinForms.Controls;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IntelliPrompt;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives;
using QuaneniaSoftware.UI.WinForms.Drawing;
using System;
using System.Drawing;
using System.Windows.Forms;

#region Namespace QuaneniaSoftware.Internal

namespace QuaneniaSoftware.Internal
{
	/// <summary>Represents the IntelliPrompt popup control.</summary>
	internal class IntelliPromptPopup : QuaneniaSoftware.UI.WinForms.Controls.Primitives.PopupControl
	{

		private const int				WM_MOUSEACTIVATE = 0x0021;
		private const int				WM_DPICHANGED_BEFOREPARENT = 0x02E2;
		private const int				MA_NOACTIVATE = 3;

		private int						maximumWidth;
		private PlacementMode			placementMode;
		private QuaneniaSoftware.UI.WinForms.Controls.IUIElement	placementTarget;

		/// <summary>Initializes a new instance of the <see cref="IntelliPromptPopup"/> class.</summary>
		public IntelliPromptPopup()
		{
			this.Font = System.Windows.Forms.SystemInformation.MenuFont;
			this.AutoClose = false;
			// This default matches the documented default of 1000 for MaximumWidth.
			this.MaximumWidth = 1000;
			// Automatic scaling is off because the popup sets its font and scale itself from the
			// monitor DPI in OnHandleCreated.
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.DropShadowEnabled = true;
		}

		/// <summary>
		/// Releases the unmanaged resources used by the <see cref="Control"/> and its child controls and optionally releases the managed resources.
		/// </summary>
		/// <param name="disposing"><c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.</param>
		/// <include file='Common.xml' path='//method[@name="Dispose"]/*'/>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// The popup is hidden before the placement target is cleared, so it is no longer
				// shown against a target that has been released.
				this.HidePopup();
				this.PlacementTarget = null;
			}

			base.Dispose(disposing);
		}

		/// <summary>Gets the first <see cref="Control"/> child of the popup, or null if none exists.</summary>
		/// <value>A <see cref="Control"/> that represents the first control child of the popup.</value>
		internal Control FirstControlChild
		{
			get
			{
				if (this.Controls.Count > 0)
					return this.Controls[0];
				return null;
			}
		}

		/// <summary>Automatically resizes the popup to best fit its contents.</summary>
		internal void AutoFit()
		{
			if (this.Controls.Count > 0)
				this.Size = this.GetPreferredSize(this.Size);
		}

		/// <summary>Automatically resizes the popup to best fit its contents, limiting to a <paramref name="maximumWidth"/>.</summary>
		/// <param name="maximumWidth">The maximum width of the popup during autofit.</param>
		internal void AutoFit(int maximumWidth)
		{
			// Only a quick-info child receives the width limit; any other child keeps its own
			// sizing before the popup takes its preferred size.
			if (this.FirstControlChild is IntelliPromptQuickInfo quickInfo)
				quickInfo.SetMaxWidthRecursive(maximumWidth);

			this.Size = this.PreferredSize;
		}

		/// <summary>Gets the preferred size of the control.</summary>
		/// <param name="proposedSize">The size that is the upper limit that <see cref="Size.GetPreferredSize"/>	can specify.</param>
		/// <returns>An ordered pair of type <see cref="Size"/> representing the width and height of a rectangle.</returns>
		public override System.Drawing.Size GetPreferredSize(System.Drawing.Size proposedSize)
		{
			// The popup is always exactly the size of its first child and ignores the proposed
			// size whenever a child exists.
			if (this.FirstControlChild is Control childControl)
				return childControl.PreferredSize;
			return base.GetPreferredSize(proposedSize);
		}

		/// <summary>Gets or sets a value indicating whether the control is visible.</summary>
		/// <value>
		///   <c>true</c> if the control is visible; otherwise, <c>false</c>.</value>
		/// <include file='Common.xml' path='//property[@name="Visible"]/*'/>
		public new bool Visible
		{
			get
			{
				return base.Visible;
			}
			set
			{
				// Setting Visible routes through ShowPopup and HidePopup so placement and popup
				// bookkeeping are not bypassed.
				if (value)
					this.ShowPopup(this.PlacementTargetControl as Control, false);
				else
					this.HidePopup();
			}
		}

		/// <summary>Gets or sets the maximum width of the control.</summary>
		/// <value>The maximum width of the control.  The default value is 1000.</value>
		public int MaximumWidth
		{
			get
			{
				return this.maximumWidth;
			}
			set
			{
				this.maximumWidth = value;
			}
		}

		/// <summary>Raises the <see cref="Control.HandleCreated"/> event.</summary>
		/// <param name="e">An <see cref="System.EventArgs"/> that contains the event data.</param>
		protected override void OnHandleCreated(System.EventArgs e)
		{
			base.OnHandleCreated(e);

			if (QuaneniaSoftware.UI.WinForms.Drawing.DpiHelper.IsPerMonitorScalingRequired)
			{
				// Initialize the scale factor as soon as the widget is ready to provide this information.
				System.Drawing.SizeF dpiScaleFactor = QuaneniaSoftware.UI.WinForms.Drawing.DpiHelper.GetDpiScale(this);

				// Normalize the font.
				this.Font = QuaneniaSoftware.UI.WinForms.Drawing.DpiHelper.AutoScaleFont(System.Drawing.SystemFonts.MenuFont, dpiScaleFactor);

				// The first child is notified only when its scale differs from the monitor's, and
				// the call is posted so it runs after the owner handle exists.
				IDpiAwareElement firstControlChild = this.FirstControlChild as IDpiAwareElement;
				if ((firstControlChild != null) && (firstControlChild.DpiScaleFactor != dpiScaleFactor))
				{
					// Wait until after the handle of the owner is created.
					this.BeginInvoke(
						(System.Action)(() =>
						{
							// Force a re-layout with the correct scale factor
							firstControlChild.DpiScaleChanged(dpiScaleFactor);
						}));
				}
			}
		}

		/// <summary>Gets or sets the placement mode.</summary>
		/// <value>A <see cref="PlacementMode"/> enumeration value indicating the placement mode.</value>
		public PlacementMode PlacementMode
		{
			get
			{
				return this.placementMode;
			}
			set
			{
				this.placementMode = value;
			}
		}

		/// <summary>Gets or sets the placement target.</summary>
		/// <value>The <see cref="QuaneniaSoftware.UI.WinForms.Controls.IUIElement"/> that represents the placement target.  The default value is null.</value>
		public QuaneniaSoftware.UI.WinForms.Controls.IUIElement PlacementTarget
		{
			get
			{
				return this.placementTarget;
			}
			set
			{
				this.placementTarget = value;
			}
		}

		/// <summary>Gets the <see cref="Control"/> that represents the <see cref="PlacementTarget"/> as a form object.</summary>
		/// <value>A <see cref="Control"/> that represents the <see cref="PlacementTarget"/> as a form object;
		/// null if there is no <see cref="PlacementTarget"/>.</value>
		public QuaneniaSoftware.UI.WinForms.Controls.IUIControl PlacementTargetControl
		{
			get
			{
				QuaneniaSoftware.UI.WinForms.Controls.IUIControl result = this.PlacementTarget as QuaneniaSoftware.UI.WinForms.Controls.IUIControl;
				// A target that is not itself a control is resolved to its nearest control
				// ancestor in the logical tree; when there is no target the result stays null.
				if ((result == null) && (this.PlacementTarget != null))
					result = ((QuaneniaSoftware.UI.WinForms.ILogicalTreeNode)this.PlacementTarget).FindAncestor(typeof(QuaneniaSoftware.UI.WinForms.Controls.IUIControl)) as QuaneniaSoftware.UI.WinForms.Controls.IUIControl;
				return result;
			}
		}

		/// <summary>Negotiates the best location for the control given the specified <paramref name="desiredBounds"/>.</summary>
		/// <param name="desiredBounds">The <see cref="System.Drawing.Rectangle"/> that represents the desired bounds of the popup control.</param>
		public void NegotiatePlacement(Rectangle desiredBounds)
		{
			Control placementTargetControl = this.PlacementTargetControl as Control;
			// Without a target control there is no coordinate space for the desired bounds, so the
			// popup is neither resized nor moved.
			if (placementTargetControl == null)
				return;

			// Bounds relative to an element inside the control are moved by the element's place in the control.
			if ((this.PlacementTarget != null) && (this.PlacementTarget != this.PlacementTargetControl))
				desiredBounds.Offset(this.PlacementTarget.Bounds.Location);

			// Determine the screen location where we should attempt to position the control
			System.Drawing.Point p = placementTargetControl.PointToScreen(desiredBounds.Location);

			// Determine a screen-adjusted rectangle
			System.Drawing.Rectangle desiredRectangle = new System.Drawing.Rectangle(p, desiredBounds.Size);

			// Determine the effective screen area where the control should appear to fit
			Rectangle workingArea = Screen.FromPoint(p).WorkingArea;

			// Determine maximum width
			int maxWidth = Math.Min(this.MaximumWidth, workingArea.Width) - 4;
			// Four pixels of margin are kept inside the monitor's working area; for example, a
			// 1920 wide area with the default maximum gives 1000 - 4 = 996.
			this.AutoFit(maxWidth);

			switch (this.placementMode)
			{
				case PlacementMode.Left:
					this.NegotiateLocation(desiredRectangle, Corner.TopLeft, Orientation.Horizontal, 0);
					break;

				case PlacementMode.Bottom:
					this.NegotiateLocation(desiredRectangle, Corner.BottomLeft, Orientation.Vertical, 0);
					break;

				case PlacementMode.Right:
					this.NegotiateLocation(desiredRectangle, Corner.TopRight, Orientation.Horizontal, 0);
					break;

				case PlacementMode.Top:
					this.NegotiateLocation(desiredRectangle, Corner.TopLeft, Orientation.Vertical, 0);
					break;

				case PlacementMode.Mouse:
				default:
					// Mouse mode and any unrecognized mode ignore the desired bounds and place the
					// popup at the cursor, offset 8 pixels right and down.
					p = Control.MousePosition;

					// Scoot the Location for Accessibility, in case they're using large cursors
					p.X += 8;
					p.Y += 8;
					this.Location = p;
					break;
			}
		}

		/// <summary>Processes Windows messages.</summary>
		/// <param name="m">The Windows <see cref="Message"/> to process.</param>
		/// <include file='Common.xml' path='//method[@name="WndProc"]/*'/>
		protected override void WndProc(ref Message m)
		{
			switch (m.Msg)
			{
				case WM_MOUSEACTIVATE:
					// Never take activation when clicked
					m.Result = new System.IntPtr(MA_NOACTIVATE);
					return;

				case WM_DPICHANGED_BEFOREPARENT:
					if (QuaneniaSoftware.UI.WinForms.Drawing.DpiHelper.IsPerMonitorScalingRequired)
					{
						// Skip default processing of the parent DPI change notification
						m.Result = System.IntPtr.Zero;
						return;
					}
					break;
			}

			base.WndProc(ref m);
		}
	}
}

#endregion
