using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Highlighting;
using QuaneniaSoftware.UI.WinForms.Drawing;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation
{
	/// <summary>Defines an object which specifies the painting style of common controls, based on the current color scheme.</summary>
	[System.ComponentModel.TypeConverter(typeof(GenericExpandableNullableObjectConverter))]
	public partial class SyntaxEditorRenderer : UIRenderer, ISyntaxEditorRenderer
	{
		private bool resetAllPropertiesOnSystemColorChange;
		private BackgroundFill scrollBarBlockBackgroundFill;
		private IScrollBarRenderer scrollBarRenderer;

		/// <summary>Initializes a new instance of the <see cref="SyntaxEditorRenderer"/> class with the system's default color scheme.</summary>
		public SyntaxEditorRenderer() : this(WindowsColorScheme.WindowsDefault)
		{
		}

		/// <summary>Initializes a new instance of the <see cref="SyntaxEditorRenderer"/> class.</summary>
		/// <param name="colorScheme">The <see cref="IWindowsColorScheme"/> whose color values will be used.</param>
		protected SyntaxEditorRenderer(IWindowsColorScheme colorScheme):base(colorScheme)
		{
			// Initialize properties
			this.ResetResetAllPropertiesOnSystemColorChange();
			// Resetting here replaces the fill through the property setter, so the block fill is
			// never null once construction finishes and its change handler is already attached.
			ResetAll(true);

			
			// Created last because it reads UseVisualStyles, which depends on
			// UseColorSchemeForScrollBarElements; a derived override of that property must not
			// rely on fields the derived constructor has not yet set.
			this.CreateScrollBarRenderer();
		}

		/// <summary>Releases resources used by the <see cref="QuaneniaSoftware.UI.WinForms.Controls.UIRenderer"/>.</summary>
		/// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
			if(disposing)
			{
				// Unregister events
				if(this.scrollBarBlockBackgroundFill != null) this.scrollBarBlockBackgroundFill.PropertyChanged -= new System.EventHandler(this.OnScrollBarBlockBackgroundFillPropertyChanged);

				// Destroy all objects
				this.scrollBarBlockBackgroundFill						= null;
			}
		}

		#region OnScrollBarBlockBackgroundFillPropertyChanged

		internal void OnScrollBarBlockBackgroundFillPropertyChanged(object sender, System.EventArgs e)
		{
			this.OnPropertyChanged(e);
		}

		#endregion

		/// <summary>
		/// Visual styles are turned off whenever the color scheme drives scroll bar colors, so the
		/// themed system look never overrides scheme colors.
		/// </summary>
		internal virtual IScrollBarRenderer CreateScrollBarRenderer(IWindowsColorScheme colorScheme)
			=> new WindowsScrollBarRenderer()
			{
				UseThemes = this.UseVisualStyles(),
			};

		private void CreateScrollBarRenderer()
			=> this.scrollBarRenderer = this.CreateScrollBarRenderer(this.ColorScheme);

		/// <summary>
		/// An element that reports its own DPI scale wins over the control's DPI; anything that is
		/// neither, including null, falls back to the system DPI.
		/// </summary>
		private static SizeF GetScaleFactor(object element)
		{
			var dpiAwareElement = element as IDpiAwareElement;
			if (dpiAwareElement != null)
				return dpiAwareElement.DpiScaleFactor;

			var control = element as System.Windows.Forms.Control;
			return (control != null) ? DpiHelper.GetDpiScale(control) : DpiHelper.GetSystemDpiScale();
		}

		internal virtual Color ResolveEditorViewSplitButtonForeColor()
			=> this.ResolveKnownColor(KnownColor.ControlText);

		/// <summary>
		/// When scroll bar elements follow the color scheme, known colors are mapped through it;
		/// otherwise the plain system color is used.
		/// </summary>
		private Color ResolveKnownColor(KnownColor knownColor)
			=> this.UseColorSchemeForScrollBarElements ? this.ColorScheme.GetKnownColor(knownColor) : Color.FromKnownColor(knownColor);

		internal bool UseVisualStyles()
			=> this.UseColorSchemeForScrollBarElements ? false : System.Windows.Forms.VisualStyles.VisualStyleRenderer.IsSupported;

		internal virtual bool UseColorSchemeForScrollBarElements
			=> false;

		#region DefaultRenderer

		/// <summary>
		/// Gets the <see cref="UIRenderer"/> instance that can be used by itself or serve as the base for
		/// other renderers.
		/// </summary>
		/// <value>
		/// Previously, this property created a new renderer each time it was accessed and should not be used. Use <see cref="UIRendererExtensions.CreateDefault(UIRendererManager)"/> instead.
		/// </value>
		[System.Obsolete(@"This property creates a new renderer each time it is accessed and should not be used. The property will be removed in a future release.")]
		[System.ComponentModel.Browsable(false)]
		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		public static SyntaxEditorRenderer DefaultRenderer
			=> new SyntaxEditorRenderer();

		#endregion

		#region DrawEditorViewSplitButton

		/// <summary>Draws the specified <see cref="IEditorView"/> split button.</summary>
		/// <param name="e">A <see cref="PaintEventArgs"/> that contains information about the control to paint.</param>
		/// <param name="bounds">The bounds of the split button.</param>
		/// <param name="view">The source <see cref="IEditorView"/>.</param>
		/// <param name="orientation">The <see cref="Orientation"/> of the split.</param>
		public virtual void DrawEditorViewSplitButton(System.Windows.Forms.PaintEventArgs e, System.Drawing.Rectangle bounds, QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IEditorView view, System.Windows.Forms.Orientation orientation)
		{
			// Select the correct graphics object
			Graphics graphics = e.Graphics;
			// With visual styles a one pixel Window colored column is painted on the left edge,
			// and the rest of the button gets the Control color.
			if(this.UseVisualStyles())
			{
				// Fill the outside edge
				QuaneniaSoftware.UI.WinForms.Drawing.SolidColorBackgroundFill.Draw(graphics, new Rectangle(bounds.X, bounds.Y, 1, bounds.Height), this.ResolveKnownColor(KnownColor.Window));

				// Fill the remaining rectangle
				QuaneniaSoftware.UI.WinForms.Drawing.SolidColorBackgroundFill.Draw(graphics, new Rectangle(bounds.X + 1, bounds.Y, bounds.Width - 1, bounds.Height), this.ResolveKnownColor(KnownColor.Control));
			}
			else
			{
				// Fill the entire rectangle
				QuaneniaSoftware.UI.WinForms.Drawing.SolidColorBackgroundFill.Draw(graphics, bounds, this.ResolveKnownColor(KnownColor.Control));
			}

			// Determine the glyph location
			SizeF scale						= GetScaleFactor(view);
			// The glyph is designed on an 11 by 13 grid and scaled by DPI; at 150% it becomes
			// about 16 by 19 and is centered, so a button smaller than the glyph gives negative
			// offsets.
			Size size						= QuaneniaSoftware.UI.WinForms.Drawing.DpiHelper.ScaleSize(new Size(11, 13), scale);
			int x							= bounds.X + (bounds.Width - size.Width) / 2;
			int y							= bounds.Y + (bounds.Height - size.Height) / 2;

			// Change smoothing mode and pixel offset mode
			System.Drawing.Drawing2D.SmoothingMode prevSmoothingMode		= graphics.SmoothingMode;
			// Antialiasing and HighQuality offset keep the half pixel arrow points smooth; both
			// modes are restored at the end so later painting on the shared Graphics is not
			// affected.
			graphics.SmoothingMode				= System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
			System.Drawing.Drawing2D.PixelOffsetMode prevPixelOffsetMode	= graphics.PixelOffsetMode;
			graphics.PixelOffsetMode			= System.Drawing.Drawing2D.PixelOffsetMode.HighQuality;

			// Fill top pane
			GraphicsPath path					= new GraphicsPath();
				// Top figure: a horizontal bar from y 5 to 6 with an up arrow centered at x 5.5
				// rising to y 0.
				path.AddLines(new PointF[] {
					new PointF(x +  0f * scale.Width, y +  6f * scale.Height),
					new PointF(x +  0f * scale.Width, y +  5f * scale.Height),
					new PointF(x +  5f * scale.Width, y +  5f * scale.Height),
					new PointF(x +  5f * scale.Width, y +  2.5f * scale.Height),
					new PointF(x +  3f * scale.Width, y +  2.5f * scale.Height),
					new PointF(x +  5.5f * scale.Width, y +  0f * scale.Height),
					new PointF(x +  8f * scale.Width, y +  2.5f * scale.Height),
					new PointF(x +  6f * scale.Width, y +  2.5f * scale.Height),
					new PointF(x +  6f * scale.Width, y +  5f * scale.Height),
					new PointF(x + 11f * scale.Width, y +  5f * scale.Height),
					new PointF(x + 11f * scale.Width, y +  6f * scale.Height)
				});
				// Closing each figure separately keeps the two panes as distinct filled shapes
				// inside one path.
				path.CloseFigure();

				// Fill bottom pane
				path.AddLines(new PointF[] {
					new PointF(x +  0f * scale.Width, y +  7f * scale.Height),
					new PointF(x +  0f * scale.Width, y +  8f * scale.Height),
					new PointF(x +  5f * scale.Width, y +  8f * scale.Height),
					new PointF(x +  5f * scale.Width, y + 10.5f * scale.Height),
					new PointF(x +  3f * scale.Width, y + 10.5f * scale.Height),
					new PointF(x + 5.5f * scale.Width, y +  13 * scale.Height),
					new PointF(x + 8f * scale.Width, y + 10.5f * scale.Height),
					new PointF(x + 6f * scale.Width, y + 10.5f * scale.Height),
					new PointF(x + 6f * scale.Width, y + 8f * scale.Height),
					new PointF(x + 11f * scale.Width, y + 8f * scale.Height),
					new PointF(x + 11f * scale.Width, y + 7f * scale.Height)
				});
				// The bottom figure mirrors the top one around the gap at y 6 to 7, with the arrow
				// pointing down to y 13.
				path.CloseFigure();

				using(System.Drawing.SolidBrush brush = new System.Drawing.SolidBrush(this.ResolveEditorViewSplitButtonForeColor()))
				{
					graphics.FillPath(brush, path);
				}

			// Restore smoothing mode and pixel offset mode
			graphics.PixelOffsetMode			= prevPixelOffsetMode;
			graphics.SmoothingMode				= prevSmoothingMode;
		}

		#endregion
	
		#region DrawScrollBarBackground

		/// <summary>Draws the background of the specified <see cref="ScrollBar"/>.</summary>
		/// <param name="e">A <see cref="PaintEventArgs"/> that contains information about the control to paint.</param>
		/// <param name="bounds">The bounds of the <see cref="ScrollBar"/> button.</param>
		/// <param name="scrollBar">The source <see cref="ScrollBar"/>.</param>
		public virtual void DrawScrollBarBackground(System.Windows.Forms.PaintEventArgs e, System.Drawing.Rectangle bounds, ScrollBar scrollBar)
		{
			var renderer = this.scrollBarRenderer;
			// No scroll bar renderer means nothing is painted; the same rule holds for buttons and
			// thumbs.
			if(renderer == null)
				return;

			renderer.DrawScrollBarBackground(e, bounds, scrollBar);
		}

		#endregion

		#region DrawScrollBarBlockBackground

		/// <summary>Draws the block background of the specified <see cref="ScrollBar"/>.</summary>
		/// <param name="e">A <see cref="PaintEventArgs"/> that contains information about the control to paint.</param>
		/// <param name="bounds">The bounds of the <see cref="ScrollBar"/> button.</param>
		/// <param name="view">The source <see cref="IEditorView"/> for which the scrollbars are being drawn; this value may be null if not needed</param>
		public virtual void DrawScrollBarBlockBackground(System.Windows.Forms.PaintEventArgs e, System.Drawing.Rectangle bounds, QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IEditorView view)
		{
			// Only the visible part is filled, but the full bounds are passed too so the fill can
			// lay out gradients or images against the whole block.
			var clipBounds = System.Drawing.Rectangle.Intersect(bounds, e.ClipRectangle);
			if ((clipBounds.Width > 0) && (clipBounds.Height > 0))
			{
				var backgroundFill = this.scrollBarBlockBackgroundFill;
				backgroundFill?.Draw(e.Graphics, clipBounds, bounds);
			}
			// The top left pixel is painted Window colored to meet the one pixel edge that the
			// split button draws under visual styles.
			if (this.UseVisualStyles())
			{
				QuaneniaSoftware.UI.WinForms.Drawing.SolidColorBackgroundFill.Draw(e.Graphics, new System.Drawing.Rectangle(bounds.X, bounds.Y, 1, 1), this.ResolveKnownColor(KnownColor.Window));
			}
		}

		#endregion

		#region DrawScrollBarButton

		/// <summary>Draws the specified <see cref="ScrollBar"/> button.</summary>
		/// <param name="e">A <see cref="PaintEventArgs"/> that contains information about the control to paint.</param>
		/// <param name="bounds">The bounds of the <see cref="ScrollBar"/> button.</param>
		/// <param name="button">The <see cref="ScrollBarButton"/>.</param>
		public virtual void DrawScrollBarButton(System.Windows.Forms.PaintEventArgs e, System.Drawing.Rectangle bounds, ScrollBarButton button)
		{
			var renderer = this.scrollBarRenderer;
			if(renderer == null)
				return;

			renderer.DrawScrollBarButton(e, bounds, button);
		}

		#endregion

		#region DrawScrollBarThumb

		/// <summary>Draws the specified <see cref="ScrollBar"/> thumb (button).</summary>
		/// <param name="e">A <see cref="PaintEventArgs"/> that contains information about the control to paint.</param>
		/// <param name="bounds">The bounds of the <see cref="ScrollBar"/> button.</param>
		/// <param name="thumb">The <see cref="ScrollBarThumb"/>.</param>
		public virtual void DrawScrollBarThumb(System.Windows.Forms.PaintEventArgs e, System.Drawing.Rectangle bounds, ScrollBarThumb thumb)
		{
			var renderer = this.scrollBarRenderer;
			if(renderer == null)
				return;

			renderer.DrawScrollBarThumb(e, bounds, thumb);
		}

		#endregion

		#region Events

		#region OnColorSchemeChanged
		
		/// <summary>Called when the <see cref="UIRenderer.ColorScheme"/> has changed.</summary>
		protected override void OnColorSchemeChanged()
		{
			// Re-create all items
			this.CreateScrollBarRenderer();

			// The scroll bar renderer is rebuilt before the base raises its notifications, so
			// listeners already see the new scheme in use.
			base.OnColorSchemeChanged ();
		}

		#endregion

		#region OnSystemUserPreferenceColorChanged

		/// <summary>
		/// Raises the <see cref="SystemUserPreferenceColorChanged"/> event.  Also causes properties to be reset based on the state of the <see cref="ResetAllPropertiesOnSystemColorChange"/> property.
		/// </summary>
		protected override void OnSystemUserPreferenceColorChanged()
		{
			base.OnSystemUserPreferenceColorChanged();

			// Only a forced reset clears values the user set; nothing resets when this flag is
			// off.
			if(this.resetAllPropertiesOnSystemColorChange)
			{
				ResetAll(true);
			}
		}

		#endregion

		#endregion

		#region Properties
		
		#region ResetAll Method

		/// <summary>Resets all property values to their defaults.</summary>
		/// <param name="force">Whether to force all properties to be reset regardless of other rendering styles that may be active.</param>
		protected virtual void ResetAll(bool force)
		{
			// When not forced, a fill that differs from the default Control color fill is kept as
			// customized.
			if ((force) || (!this.ShouldSerializeScrollBarBlockBackgroundFill()))
				this.ResetScrollBarBlockBackgroundFill();
		}

		#endregion

		#region ResetAllPropertiesOnSystemColorChange Property

		/// <summary>
		/// Gets or sets whether to reset all properties when a system color change event occurs.
		/// </summary>
		/// <value>
		/// true to reset the properties automatically when a system color change event occurs; otherwise, false.
		/// </value>
		[System.ComponentModel.DefaultValue(true)]
		[System.ComponentModel.Category("Behavior")]
		[System.ComponentModel.Description("Whether to reset all properties when a system color change event occurs.")]
		public bool ResetAllPropertiesOnSystemColorChange
		{
			get
			{
				return this.resetAllPropertiesOnSystemColorChange;
			}
			set
			{
				if(this.resetAllPropertiesOnSystemColorChange == value)
					return;
				this.resetAllPropertiesOnSystemColorChange				= value;
			}
		}
		
		/// <summary>Resets the <see cref="ResetAllPropertiesOnSystemColorChange"/> property to its default value.</summary>
		public virtual void ResetResetAllPropertiesOnSystemColorChange()
		{
			// The reset sets false although the attribute declares true, so designer defaults and
			// the reset value differ.
			this.ResetAllPropertiesOnSystemColorChange	= false;
		}
		
		/// <summary>Returns whether the <see cref="ResetAllPropertiesOnSystemColorChange"/> property should be persisted.</summary>
		/// <returns>
		/// true if the property should be persisted; otherwise, false.
		/// </returns>
		public virtual bool ShouldSerializeResetAllPropertiesOnSystemColorChange()
		{
			return this.ResetAllPropertiesOnSystemColorChange;
		}

		#endregion

		#region ScrollBarBlockBackgroundFill Property

		/// <summary>
		/// Gets or sets the <see cref="BackgroundFill"/> for the scrollbar block.
		/// </summary>
		/// <value>The <see cref="BackgroundFill"/> for the scrollbar block.</value>
		[System.ComponentModel.Category("Appearance")]
		[System.ComponentModel.Description("The BackgroundFill for the scrollbar block.")]
		public BackgroundFill ScrollBarBlockBackgroundFill
		{
			get
			{
				return this.scrollBarBlockBackgroundFill;
			}
			set
			{
				// Null is rejected so that drawing and the serialization check can always use a
				// fill object.
				if(value == null)
					throw new System.ArgumentNullException();
				if(this.scrollBarBlockBackgroundFill == value)
					return;

				// The handler moves from the old fill to the new one, so changes inside the
				// current fill are raised as this renderer's PropertyChanged and the old fill no
				// longer reaches it.
				if(this.scrollBarBlockBackgroundFill != null) this.scrollBarBlockBackgroundFill.PropertyChanged -= new System.EventHandler(this.OnScrollBarBlockBackgroundFillPropertyChanged);
				this.scrollBarBlockBackgroundFill				= value;
				if(this.scrollBarBlockBackgroundFill != null) this.scrollBarBlockBackgroundFill.PropertyChanged += new System.EventHandler(this.OnScrollBarBlockBackgroundFillPropertyChanged);

				// Raise changed event
				this.OnPropertyChanged(System.EventArgs.Empty);
			}
		}

		/// <summary>Resets the <see cref="ScrollBarBlockBackgroundFill"/> property to its default value.</summary>
		public virtual void ResetScrollBarBlockBackgroundFill()
		{
			ScrollBarBlockBackgroundFill	= new QuaneniaSoftware.UI.WinForms.Drawing.SolidColorBackgroundFill(this.ResolveKnownColor(KnownColor.Control));
		}

		/// <summary>Returns whether the <see cref="ScrollBarBlockBackgroundFill"/> property should be persisted.</summary>
		/// <returns>
		/// true if the property should be persisted; otherwise, false.
		/// </returns>
		public virtual bool ShouldSerializeScrollBarBlockBackgroundFill()
			=> (this.ScrollBarBlockBackgroundFill == null) || !this.ScrollBarBlockBackgroundFill.Equals(new QuaneniaSoftware.UI.WinForms.Drawing.SolidColorBackgroundFill(this.ResolveKnownColor(KnownColor.Control)));

		#endregion
		
		#endregion
	}
}
