using QuaneniaSoftware.Products.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.Extensions;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IntelliPrompt;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives
{
	/// <summary>Represents the parameter information popup control used in IntelliPrompt.</summary>
	[
	ToolboxItem(false),
	SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Intelli")
	]
	public class IntelliPromptParameterInfo : QuaneniaSoftware.UI.WinForms.Controls.Primitives.DpiAwareControl
	{

		private int					popupMaximumWidth = 1000;
		private IParameterInfoSession	session;
		private static int				spinWidth = 13;
		private Size					spinnerSize;

		/// <summary>Initializes a new instance of the <see cref="IntelliPromptParameterInfo"/> class.</summary>
		/// <param name="session">An <see cref="IParameterInfoSession"/> object representing the IntelliPrompt session to which the control belongs.</param>
		public IntelliPromptParameterInfo(IParameterInfoSession session)
		{
			if (session == null)
				throw new System.ArgumentNullException("session");

			this.Session = session;
			this.ForeColor = System.Drawing.SystemColors.InfoText;
			this.BackColor = System.Drawing.SystemColors.Info;
		}

		/// <summary>Gets a value indicating whether the selection panel is currently visible.</summary>
		/// <value>
		///   <c>true</c> if the selection panel is visible; otherwise, <c>false</c>.
		/// </value>
		public bool IsSelectionPanelVisible
		{
			get
			{
				return (this.Session.Items.Count > 1);
			}
		}

		private int GetSelectionPanelMarginWidth()
		{
			if (!this.IsSelectionPanelVisible)
				return 0;
			else
				return this.ScaleLogicalValue(4);
		}

		private int GetSpinWidth()
		{
			return this.ScaleLogicalValue(IntelliPromptParameterInfo.spinWidth);
		}

		internal void SetPopupMaximumWidth(int width)
		{
			this.popupMaximumWidth = width;

			// The spinner size is reset first so that with a single overload the chrome collapses
			// to just the border and padding in every later layout calculation.
			this.spinnerSize = new Size();
			if (this.IsSelectionPanelVisible)
			{
				// Measure the count string
				using (System.Drawing.Graphics graphics = this.CreateGraphics())
				{
					// The count string is measured with the current selected index, so its width
					// can change as the user steps through overloads; RecalculatePopupSize must
					// run again for the spinner to fit.
					string countString = string.Format(SR.GetString("PopupParameterInfoCount"), this.Session.DisplaySelectedIndex, this.Session.Items.Count);
					System.Drawing.SizeF countSize = graphics.MeasureString(countString, this.Font);
					// The spinner spans an arrow slot on each side of the count text, for example
					// 13 + 30.4 + 13 rounded up to 57 pixels at 100% scale.
					this.spinnerSize = new Size((int)System.Math.Ceiling(this.GetSpinWidth() + countSize.Width + this.GetSpinWidth()), (int)System.Math.Ceiling(countSize.Height));
				}
			}

			// Calculate the desired width
			System.Windows.Forms.Padding padding = this.ScaleLogicalValue(this.Padding);
			// The content width is the scaled popup maximum minus everything the chrome takes:
			// spinner, one-pixel border on each side, padding and panel margin; it never drops
			// below 100 logical units, so a narrow maximum still leaves room for text.
			width = System.Math.Max(this.ScaleLogicalValue(100), (this.ScaleLogicalValue(this.popupMaximumWidth) - (this.spinnerSize.Width + 1 + padding.Left + GetSelectionPanelMarginWidth() + padding.Right + 1)));

			if (this.Controls.Count > 0)
			{
				// Only a MarkupLabel as the first child receives the computed width; any other
				// child is left to size itself.
				if (this.Controls[0] is QuaneniaSoftware.UI.WinForms.Controls.MarkupLabel.MarkupLabel markupLabel)
					markupLabel.MaxWidth = width;
			}
		}

		private void RecalculatePopupSize()
		{
			// Passing the stored maximum back in reruns the measurement without changing the
			// limit, which refreshes spinnerSize after a font, DPI or child change.
			this.SetPopupMaximumWidth(this.popupMaximumWidth);
			this.Invalidate();
		}

		/// <summary>Gets the default padding.</summary>
		/// <value>The default <see cref="Padding"/>.</value>
		/// <include file='Common.xml' path='//property[@name="DefaultPadding"]'/>
		protected override System.Windows.Forms.Padding DefaultPadding
		{
			get
			{
				return new System.Windows.Forms.Padding(5, 1, 5, 1);
			}
		}

		/// <summary>Gets the <see cref="System.Drawing.Rectangle"/> that represents the display area of the control.</summary>
		/// <value>The <see cref="System.Drawing.Rectangle"/> that represents the display area of the control.</value>
		/// <include file='Common.xml' path='//property[@name="DisplayRectangle"]/*'/>
		public override System.Drawing.Rectangle DisplayRectangle
		{
			get
			{
				System.Drawing.Rectangle displayRectangle = this.ClientRectangle;

				System.Windows.Forms.Padding scalePadding = this.ScaleLogicalValue(this.Padding);
				// The text area starts to the right of the border, left padding, spinner and
				// margin, and GetPreferredSize adds the same amounts, so the two must stay in
				// step.
				displayRectangle.X += 1 + scalePadding.Left + this.spinnerSize.Width + GetSelectionPanelMarginWidth();
				// Width and height are clamped at zero so a popup smaller than its chrome never
				// yields a negative rectangle.
				displayRectangle.Width = System.Math.Max(0, displayRectangle.Width - 1 - scalePadding.Left - this.spinnerSize.Width - GetSelectionPanelMarginWidth() - scalePadding.Right - 1);
				displayRectangle.Y += 1 + scalePadding.Top;
				displayRectangle.Height = System.Math.Max(0, displayRectangle.Height - 1 - scalePadding.Top - scalePadding.Bottom - 1);

				return displayRectangle;
			}
		}

		private System.Drawing.Rectangle GetSpinnerUpRectangle()
		{
			System.Drawing.Rectangle displayRectangle = this.DisplayRectangle;

			// The up slot lies just left of the margin, at the right end of the spinner, because
			// it steps back by one spin width from the text area.
			displayRectangle.X -= this.GetSpinWidth() + this.GetSelectionPanelMarginWidth();
			displayRectangle.Width = this.GetSpinWidth();
			displayRectangle.Height = this.spinnerSize.Height;
			displayRectangle.Y += this.ScaleLogicalValue(2);

			return displayRectangle;
		}

		private System.Drawing.Rectangle GetSpinnerTextRectangle()
		{
			System.Drawing.Rectangle displayRectangle = this.DisplayRectangle;

			// This slot lies at the left end of the spinner, a full spinner width back from the
			// text area, so the count text sits between the two slots.
			displayRectangle.X -= this.spinnerSize.Width + this.GetSelectionPanelMarginWidth();
			displayRectangle.Width = this.GetSpinWidth();
			displayRectangle.Y += this.ScaleLogicalValue(2);
			displayRectangle.Height = this.spinnerSize.Height;

			return displayRectangle;
		}

		/// <summary>Handles the event when DPI scaling changes.</summary>
		/// <param name="scaleFactor">The new <see cref="System.Drawing.SizeF"/> scale factor.</param>
		protected override void DpiScaleChanged(System.Drawing.SizeF scaleFactor)
		{
			base.DpiScaleChanged(scaleFactor);

			this.RecalculatePopupSize();
			this.PerformLayout();

			// Reposition runs after layout so placement uses the size recalculated for the new
			// scale.
			this.Session.Reposition();
		}

		/// <summary>Retrieves the size of a rectangular area into which a control can be fitted.</summary>
		/// <param name="proposedSize">The custom-sized area for a control.</param>
		/// <returns>An ordered pair of type <see cref="System.Drawing.Size"/> representing the width and height of a rectangle.</returns>
		/// <include file='Common.xml' path='//method[@name="GetPreferredSize"]/*'/>
		public override System.Drawing.Size GetPreferredSize(System.Drawing.Size proposedSize)
		{
			System.Drawing.Size size;
			if (this.Controls.Count > 0)
			{
				System.Windows.Forms.Control childControl = this.Controls[0];
				if (childControl is QuaneniaSoftware.UI.WinForms.Controls.MarkupLabel.MarkupLabel markupLabel)
					size = markupLabel.GetPreferredSize();
				else
					size = childControl.PreferredSize;
			}
			else
				size = base.GetPreferredSize(proposedSize);

			System.Windows.Forms.Padding scalePadding = this.ScaleLogicalValue(this.Padding);
			// The chrome added here mirrors DisplayRectangle, so the child's preferred size
			// becomes exactly the display area.
			size.Width += 1 + scalePadding.Left + this.spinnerSize.Width + GetSelectionPanelMarginWidth() + scalePadding.Right + 1;
			size.Height += 1 + scalePadding.Top + scalePadding.Bottom + 1;

			return size;
		}

		/// <summary>
		/// Raises the <see cref="Control.ControlAdded"/> event.
		/// </summary>
		/// <param name="e">A <see cref="System.Windows.Forms.ControlEventArgs"/> that contains the event data.</param>
		protected override void OnControlAdded(System.Windows.Forms.ControlEventArgs e)
		{
			base.OnControlAdded(e);

			this.RecalculatePopupSize();
		}

		/// <summary>
		/// Raises the <see cref="Control.FontChanged"/> event.
		/// </summary>
		/// <param name="e">An <see cref="System.EventArgs"/> that contains the event data.</param>
		protected override void OnFontChanged(System.EventArgs e)
		{
			base.OnFontChanged(e);

			this.RecalculatePopupSize();
		}

		/// <summary>
		/// Raises the <see cref="Control.MouseDown"/> event.
		/// </summary>
		/// <param name="e">A <see cref="System.Windows.Forms.MouseEventArgs"/> that contains the event data.</param>
		protected override void OnMouseDown(System.Windows.Forms.MouseEventArgs e)
		{
			base.OnMouseDown(e);

			if (this.IsSelectionPanelVisible)
			{
				// The up rectangle is tested first and runs the next command; the other slot runs
				// the previous command; clicks elsewhere do nothing.
				if (this.GetSpinnerUpRectangle().Contains(e.Location))
					this.Session.SelectNextCommand.Execute(null);
				else if (this.GetSpinnerTextRectangle().Contains(e.Location))
					this.Session.SelectPreviousCommand.Execute(null);
			}
		}

		/// <summary>Paints the control.</summary>
		/// <param name="e">A <see cref="PaintEventArgs"/> that contains the event data.</param>
		/// <include file='Common.xml' path='//method[@name="OnPaint"]/*'/>
		protected sealed override void OnPaint(System.Windows.Forms.PaintEventArgs e)
		{
			base.OnPaint(e);

			if (this.IsSelectionPanelVisible)
			{
				string countString = string.Format(SR.GetString("PopupParameterInfoCount"), this.Session.DisplaySelectedIndex, this.Session.Items.Count);

				using (System.Drawing.SolidBrush foreBrush = new System.Drawing.SolidBrush(this.ForeColor))
				{
					// Paint spin field area
					System.Drawing.Rectangle rectangleUp = this.GetSpinnerUpRectangle();
					System.Drawing.Rectangle rectangleText = this.GetSpinnerTextRectangle();

					// The arrow glyph is centered in a 10 by 7 logical box inside its slot, for
					// example (13 - 10) / 2 gives a 1 pixel inset at 100% scale.
					int centerWidth = rectangleUp.X + (rectangleUp.Width - this.ScaleLogicalValue(10)) / 2;
					int centerHeight = rectangleUp.Y + (rectangleUp.Height - this.ScaleLogicalValue(7)) / 2;
					System.Drawing.Drawing2D.GraphicsPath upPath = new System.Drawing.Drawing2D.GraphicsPath([new System.Drawing.PointF(centerWidth + this.ScaleLogicalValue(1f), centerHeight + this.ScaleLogicalValue(1f)), new System.Drawing.PointF(centerWidth + this.ScaleLogicalValue(5f), centerHeight + this.ScaleLogicalValue(5f)), new System.Drawing.PointF(centerWidth + this.ScaleLogicalValue(9f), centerHeight + this.ScaleLogicalValue(1f))], [0, 1, (byte)(System.Drawing.Drawing2D.PathPointType.Line | System.Drawing.Drawing2D.PathPointType.CloseSubpath)]);
					e.Graphics.FillPath(foreBrush, upPath);

					centerWidth = rectangleText.X + (rectangleText.Width - this.ScaleLogicalValue(10)) / 2;
					centerHeight = rectangleText.Y + (rectangleText.Height - this.ScaleLogicalValue(7)) / 2;
					upPath = new System.Drawing.Drawing2D.GraphicsPath([new System.Drawing.PointF(centerWidth + this.ScaleLogicalValue(0f), centerHeight + this.ScaleLogicalValue(5f)), new System.Drawing.PointF(centerWidth + this.ScaleLogicalValue(5f), centerHeight + this.ScaleLogicalValue(0f)), new System.Drawing.PointF(centerWidth + this.ScaleLogicalValue(10f), centerHeight + this.ScaleLogicalValue(5f))], [0, 1, (byte)(System.Drawing.Drawing2D.PathPointType.Line | System.Drawing.Drawing2D.PathPointType.CloseSubpath)]);
					e.Graphics.FillPath(foreBrush, upPath);

					using (System.Drawing.StringFormat sf = QuaneniaSoftware.UI.WinForms.Drawing.DrawingHelper.GetStringFormat(System.Drawing.StringAlignment.Center, System.Drawing.StringAlignment.Near, System.Drawing.StringTrimming.None, false, false))
					{
						// Paint text area
						System.Drawing.Rectangle frect = new System.Drawing.Rectangle(rectangleText.Right, rectangleText.Y, rectangleUp.X - rectangleText.Right, rectangleText.Height);
						QuaneniaSoftware.UI.WinForms.Drawing.DrawingHelper.DrawString(e.Graphics, countString, this.Font, this.ForeColor, frect, sf);
					}
				}
			}
		}

		/// <summary>Paints the background of the control.</summary>
		/// <param name="e">An <see cref="PaintEventArgs"/> that contains the event data.</param>
		/// <include file='Common.xml' path='//method[@name="OnPaintBackground"]/*'/>
		protected override void OnPaintBackground(System.Windows.Forms.PaintEventArgs e)
		{
			base.OnPaintBackground(e);

			// The border is drawn over the client edge, which is the single pixel that the layout
			// reserves on each side.
			QuaneniaSoftware.UI.WinForms.Drawing.SimpleBorder.Draw(e.Graphics, this.ClientRectangle, QuaneniaSoftware.UI.WinForms.Drawing.SimpleBorderStyle.Solid, System.Drawing.SystemColors.ControlDark);
		}

		/// <summary>Gets the <see cref="IParameterInfoSession"/> of this <see cref="IntelliPromptParameterInfo"/> object.</summary>
		/// <value>The <see cref="IParameterInfoSession"/> of this object.</value>
		public IParameterInfoSession Session
		{
			get
			{
				return this.session;
			}
			private set
			{
				this.session = value;
			}
		}
	}
}
