namespace QuaneniaSoftware.UI.WinForms.Controls.Wizard
{
	using System;
	using System.ComponentModel;
	using System.Drawing;
	using System.Windows.Forms;
	using QuaneniaSoftware.UI.WinForms.Drawing;

	/// <summary>
	/// An exterior page of a <see cref="QuaneniaSoftware.UI.WinForms.Controls.Wizard.Wizard"/> control, such as its first or
	/// last page, with a watermark area along its left side.
	/// </summary>
	[ToolboxItem(false)]
	public class WizardWelcomePage : WizardPage
	{

		// Fields
		private BackgroundFill watermarkBackgroundFill = null;
		private Image watermarkImage = null;
		private Point watermarkImageLocation = Point.Empty;
		private Size watermarkImageSize = new Size(164, 314);

		/// <summary>Initializes a new instance of the <see cref="QuaneniaSoftware.UI.WinForms.Controls.Wizard.WizardWelcomePage"/> class.</summary>
		public WizardWelcomePage() : base()
		{
			this.IsInteriorPage = false;
		}

		/// <summary>Disposes of the resources used by this instance.</summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);

			if (disposing && (watermarkBackgroundFill != null))
			{
				watermarkBackgroundFill.PropertyChanged -= new EventHandler(this.OnWatermarkChanged);
				watermarkBackgroundFill = null;
			}
		}

		private void OnWatermarkChanged(object sender, EventArgs e)
		{
			this.Invalidate();
		}

		/// <summary>Gets the bounds of the page area that is not the watermark area.</summary>
		/// <returns>The bounds, in client coordinates.</returns>
		internal Rectangle GetPageBounds()
		{
			Rectangle watermarkBounds = this.GetWatermarkBounds();
			return new Rectangle(watermarkBounds.Right, 0, Math.Max(0, this.ClientSize.Width - watermarkBounds.Right), this.ClientSize.Height);
		}

		/// <summary>Gets the bounds of the watermark area, as wide as the scaled watermark image size and as tall as the page.</summary>
		/// <returns>The bounds, in client coordinates.</returns>
		internal Rectangle GetWatermarkBounds()
		{
			Size scaledWatermarkImageSize = DpiHelper.ScaleSize(this.watermarkImageSize, this.DpiScaleFactor);
			return new Rectangle(0, 0, Math.Min(scaledWatermarkImageSize.Width, this.ClientSize.Width), this.ClientSize.Height);
		}

		/// <summary>Draws the page through the wizard's renderer.</summary>
		/// <param name="e">The paint data.</param>
		protected override void OnRender(PaintEventArgs e)
		{
			var renderer = this.Wizard?.Renderer;
			renderer?.DrawWizardWelcomePageBackground(e, this.ClientRectangle, this);
		}

		/// <summary>Gets or sets the page-specific BackgroundFill for the watermark area.</summary>
		[Category("Appearance")]
		[Description("The page-specific BackgroundFill for the watermark area of the page.")]
		public BackgroundFill WatermarkBackgroundFill
		{
			get => this.watermarkBackgroundFill;

			set
			{
				if (this.watermarkBackgroundFill != value)
				{
					if (this.watermarkBackgroundFill != null)
						this.watermarkBackgroundFill.PropertyChanged -= new EventHandler(this.OnWatermarkChanged);
					this.watermarkBackgroundFill = value;
					if (this.watermarkBackgroundFill != null)
						this.watermarkBackgroundFill.PropertyChanged += new EventHandler(this.OnWatermarkChanged);
					this.Invalidate();
				}
			}
		}

		/// <summary>Gets or sets the watermark image.</summary>
		[Category("Appearance")]
		[Description("The watermark Image drawn on the page.")]
		public Image WatermarkImage
		{
			get => this.watermarkImage;

			set
			{
				if (this.watermarkImage != value)
				{
					this.watermarkImage = value;
					this.Invalidate();
				}
			}
		}

		/// <summary>Gets or sets the location, in logical pixels, at which the watermark image is drawn.</summary>
		[Category("Appearance")]
		[Description("The location of the watermark Image.")]
		public Point WatermarkImageLocation
		{
			get => this.watermarkImageLocation;

			set
			{
				if (this.watermarkImageLocation != value)
				{
					this.watermarkImageLocation = value;
					this.Invalidate();
				}
			}
		}

		/// <summary>Gets or sets the size, in logical pixels, in which the watermark image is drawn; it is also the width of the watermark area.</summary>
		[Category("Appearance")]
		[Description("The size of the watermark Image.")]
		public Size WatermarkImageSize
		{
			get => this.watermarkImageSize;

			set
			{
				if (this.watermarkImageSize != value)
				{
					this.watermarkImageSize = value;
					this.Invalidate();
				}
			}
		}

	}
}
