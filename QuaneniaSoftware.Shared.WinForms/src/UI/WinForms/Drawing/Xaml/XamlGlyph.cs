namespace QuaneniaSoftware.UI.WinForms.Drawing.Xaml;

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;

/// <summary>Represents a XAML glyph.</summary>
public class XamlGlyph : Glyph {
	private Size canvasSize;
	private readonly IList<XamlPath> paths;

	/// <summary>Initializes a new instance of the <see cref="XamlGlyph" /> class.</summary>
	/// <param name="canvasSize">Size of the canvas.</param>
	/// <param name="paths">The array of paths.</param>
	public XamlGlyph (

		System.Drawing.Size canvasSize,

		params XamlGlyph.XamlPath[] paths

	) {
		this.CanvasSize = canvasSize;
		// A null params array yields an empty path list, so a glyph with no paths draws nothing
		// rather than failing.
		List<XamlGlyph.XamlPath> list = (paths != null ? paths.ToList<XamlGlyph.XamlPath>() : null);
		if (list == null)
			list = new List<XamlGlyph.XamlPath>();
		this.paths = list;
	}

	internal Bitmap ToBitmap (Size unscaledImageSize, SizeF scaleFactor, Color foreground, Color background) {
		// The canvas must fit inside the image on both axes; a smaller image would push the
		// centring offset negative.
		if (unscaledImageSize.Width < this.CanvasSize.Width || unscaledImageSize.Height < this.CanvasSize.Height)
			throw new ArgumentOutOfRangeException(
				nameof (unscaledImageSize),

				$"Image size ({unscaledImageSize}) must be greater than or equal to the canvas size ({this.CanvasSize})"

			);
		// The bitmap is sized in device pixels, while the canvas check above works in unscaled
		// units.
		Size scaledImageSize = DpiHelper.ScaleSize(unscaledImageSize, scaleFactor);
		Bitmap bitmap = new Bitmap(scaledImageSize.Width, scaledImageSize.Height);
		using (Graphics graphics = Graphics.FromImage(bitmap)) {
			// Centres the canvas in the image, with the offset scaled and rounded to a whole
			// pixel. Example: a 16-wide image, 9-wide canvas and 1.5 scale give (16 - 9) / 2 =
			// 3.5, then 5.25, which rounds to 5.
			float offsetX = (float)Math.Round(DpiHelper.ScaleSingle((unscaledImageSize.Width - this.CanvasSize.Width) / 2f, scaleFactor), 0, MidpointRounding.AwayFromZero);
			float offsetY = (float)Math.Round(DpiHelper.ScaleSingle((unscaledImageSize.Height - this.CanvasSize.Height) / 2f, scaleFactor), 0, MidpointRounding.AwayFromZero);
			// The offsets are never negative because of the size check, so a zero offset on both
			// axes needs no transform.
			if (offsetX > 0f || offsetY > 0f)
				graphics.TranslateTransform(offsetX, offsetY);
			// The centring offset is already applied to the transform, so the glyph draws at the
			// origin.
			this.DrawCore(graphics, Point.Empty, foreground, background, scaleFactor);
		}
		return bitmap;
	}

	/// <summary>Gets the size of the canvas.</summary>
	public Size CanvasSize {
		get => this.canvasSize;
		private set => this.canvasSize = value;
	}

	/// <summary>Performs the core drawing for the glyph.</summary>
	/// <param name="g">The <see cref="Graphics" /> with which to do drawing.</param>
	/// <param name="location">The upper-left <see cref="Point" /> on which to draw.</param>
	/// <param name="color">The <see cref="Color" /> in which to draw.</param>
	/// <param name="scaleFactor">The <see cref="SizeF" /> with which to scale when drawing.</param>
	protected sealed override void DrawCore (

		Graphics g,

		Point location,

		Color color,

		SizeF scaleFactor

	) => this.DrawCore(g, location, color, Color.Empty, scaleFactor);

	/// <summary>
	/// Drawing state is saved and restored, so the caller's Graphics keeps its transform and modes
	/// afterwards.
	/// </summary>
	private void DrawCore (Graphics graphics, Point location, Color foreground, Color background, SizeF scaleFactor) {
		using (DrawingHelper.CreateTemporaryGraphicsState(graphics)) {
			// Half-pixel offset with anti-aliasing keeps fractional path coordinates such as 0.5
			// on pixel centres.
			graphics.PixelOffsetMode = PixelOffsetMode.Half;
			graphics.SmoothingMode = SmoothingMode.AntiAlias;
			// The scale is applied after any centring translation, so path coordinates stay in
			// canvas units.
			if (scaleFactor != DrawingHelper.UnscaledFactor)
				graphics.ScaleTransform(scaleFactor.Width, scaleFactor.Height);
			foreach (XamlGlyph.XamlPath current in this.Paths) {
				// Each path gets its own saved state, so its translation does not add up across
				// the paths that follow.
				using (DrawingHelper.CreateTemporaryGraphicsState(graphics)) {
					graphics.TranslateTransform(location.X + current.CanvasLocation.X, location.Y + current.CanvasLocation.Y);
					using (GraphicsPath path = DrawingHelper.ParseXamlGeometry(current.Data)) {
						// The fill is drawn before the stroke, so the outline stays visible on top
						// of the filled area.
						if (current.Fill.HasValue) {
							// A fill that resolves to Color.Empty is skipped. This covers None
							// with no static colour, and a background binding when no background
							// is passed.
							Color fillColor = current.Fill.Value.XamlColor.ResolveColor(foreground, background);
							if (!fillColor.IsEmpty) {
								using (SolidBrush brush = new SolidBrush(fillColor))
									graphics.FillPath(brush, path);
							}
						}
						if (current.Stroke.HasValue) {
							XamlGlyph.XamlStroke xamlStroke = current.Stroke.Value;
							// A zero or negative thickness draws no outline. The stroke
							// constructor defaults to zero, so a stroke needs an explicit
							// thickness to appear.
							if (xamlStroke.Thickness > 0f) {
								Color strokeColor = xamlStroke.XamlColor.ResolveColor(foreground, background);
								if (!strokeColor.IsEmpty) {
									using (Pen pen = new Pen(strokeColor, xamlStroke.Thickness)) {
										pen.StartCap = xamlStroke.StartLineCap;
										pen.EndCap = xamlStroke.EndLineCap;
										graphics.DrawPath(pen, path);
									}
								}
							}
						}
					}
				}
			}
		}
	}

	/// <summary>Gets the unscaled size of the glyph.</summary>
	/// <param name="scaleFactor">The scale factor.</param>
	/// <returns>The unscaled <see cref="T:System.Drawing.Size" />.</returns>
	protected sealed override Size GetUnscaledSize (

		SizeF scaleFactor

	) => this.CanvasSize;

	/// <summary>Gets the collection of <see cref="XamlGlyph.XamlPath" /> instances that make up the glyph.</summary>
	public IList<XamlGlyph.XamlPath> Paths => this.paths;

	/// <summary>Represents fill information for a XAML glyph path.</summary>
	public struct XamlFill {
		/// <summary>
		/// The parameterless constructor sets None. The default value of the struct also yields
		/// binding None with an empty colour, so it too fills with nothing.
		/// </summary>
		private XamlGlyph.XamlColor xamlColor;

		/// <summary>Initializes a new instance of the <see cref="XamlGlyph.XamlFill" /> structure.</summary>
		public XamlFill () {
			this.xamlColor = XamlGlyph.XamlColor.None;
		}

		public XamlGlyph.XamlColor XamlColor {
			readonly get => this.xamlColor;
			set => this.xamlColor = value;
		}
	}

	/// <summary>
	/// Represents a color for a XAML glyph that can be static or resolved dynamically.
	/// </summary>
	public struct XamlColor {
		/// <summary>An instance encapsulating the Background color.</summary>
		public static readonly XamlGlyph.XamlColor Background;
		/// <summary>An instance encapsulating the Foreground color.</summary>
		public static readonly XamlGlyph.XamlColor Foreground;
		/// <summary>An instance encapsulating no color.</summary>
		public static readonly XamlGlyph.XamlColor None;
		private XamlGlyph.XamlColorBinding binding;
		private Color color;

		/// <summary>
		/// Each static instance sets only its binding. Color stays empty because it is ignored
		/// unless the binding is None.
		/// </summary>
		static XamlColor () {
			Background = new XamlGlyph.XamlColor() { Binding = XamlGlyph.XamlColorBinding.Background };
			Foreground = new XamlGlyph.XamlColor() { Binding = XamlGlyph.XamlColorBinding.Foreground };
			None = new XamlGlyph.XamlColor() { Binding = XamlGlyph.XamlColorBinding.None, Color = System.Drawing.Color.Empty };
		}

		/// <summary>Initializes a new instance of the <see cref="XamlGlyph.XamlColor" /> structure.</summary>
		public XamlColor () {
			this.binding = XamlGlyph.XamlColorBinding.None;
			this.color = System.Drawing.Color.Empty;
		}

		/// <summary>Gets the dynamic color binding.</summary>
		/// <value>An instance of <see cref="T:QuaneniaSoftware.UI.WinForms.Drawing.Xaml.XamlGlyph.XamlColorBinding" />.</value>
		public XamlGlyph.XamlColorBinding Binding {
			readonly get => this.binding;
			set => this.binding = value;
		}

		/// <summary>Gets the static color.</summary>
		/// <value>A <see cref="T:System.Drawing.Color" /> structure.</value>
		public Color Color {
			readonly get => this.color;
			set => this.color = value;
		}

		/// <summary>
		/// Resolves the <see cref="T:System.Drawing.Color" /> of the encapsulated <see cref="T:QuaneniaSoftware.UI.WinForms.Drawing.Xaml.XamlGlyph.XamlColorBinding" /> instance or <see cref="P:QuaneniaSoftware.UI.WinForms.Drawing.Xaml.XamlGlyph.XamlColor.Color" /> when <see cref="P:QuaneniaSoftware.UI.WinForms.Drawing.Xaml.XamlGlyph.XamlColor.Binding" /> equals <see cref="F:QuaneniaSoftware.UI.WinForms.Drawing.Xaml.XamlGlyph.XamlColorBinding.None" />.
		/// </summary>
		/// <param name="foreground">The foreground color.</param>
		/// <param name="background">The background color.</param>
		/// <returns>A <see cref="T:System.Drawing.Color" />.</returns>
		public Color ResolveColor (

			Color foreground,

			Color background

		) {
			// Only None uses the static Color. A bound colour ignores Color, so a colour set with
			// a binding has no effect.
			switch (this.Binding) {
				case XamlGlyph.XamlColorBinding.None:
					return this.Color;
				case XamlGlyph.XamlColorBinding.Foreground:
					return foreground;
				case XamlGlyph.XamlColorBinding.Background:
					return background;
				default:
					// Any value outside the declared enum members throws here, which happens
					// during drawing rather than when the value is assigned.
					throw new NotImplementedException();
			}
		}
	}

	/// <summary>Represents a path within a <see cref="T:QuaneniaSoftware.UI.WinForms.Drawing.Xaml.XamlGlyph" />.</summary>
	public class XamlPath {
		private Point canvasLocation;
		private readonly string data;
		private XamlGlyph.XamlFill? fill;
		private XamlGlyph.XamlStroke? stroke;

		/// <summary>Initializes a new instance of the <see cref="XamlGlyph.XamlPath" /> class.</summary>
		/// <param name="data">The XAML data.</param>
		/// <exception cref="T:System.ArgumentNullException"><paramref name="data" /> is <see langword="null" />.</exception>
		public XamlPath (

			string data

		) => this.data = data != null ? data : throw new ArgumentNullException(nameof (data));

		/// <summary>Gets the location at which to draw this instance on the canvas.</summary>
		/// <value>A <see cref="T:System.Drawing.Point" /> structure.</value>
		public Point CanvasLocation {
			get => this.canvasLocation;
			set => this.canvasLocation = value;
		}

		/// <summary>Gets the XAML data.</summary>
		/// <value>A <see cref="T:System.String" />.</value>
		public string Data => this.data;

		/// <summary>
		/// Gets or sets the optional <see cref="T:QuaneniaSoftware.UI.WinForms.Drawing.Xaml.XamlGlyph.XamlFill" />.
		/// </summary>
		/// <value>A <see cref="Nullable{T}" /> of
		/// <see cref="T:QuaneniaSoftware.UI.WinForms.Drawing.Xaml.XamlGlyph.XamlFill" />.</value>
		public XamlGlyph.XamlFill? Fill {
			get => this.fill;
			set => this.fill = value;
		}

		/// <summary>
		/// Gets or sets the optional <see cref="T:QuaneniaSoftware.UI.WinForms.Drawing.Xaml.XamlGlyph.XamlStroke" />.
		/// </summary>
		/// <value>A <see cref="Nullable{T}" /> of
		/// <see cref="T:QuaneniaSoftware.UI.WinForms.Drawing.Xaml.XamlGlyph.XamlStroke" />.</value>
		public XamlGlyph.XamlStroke? Stroke {
			get => this.stroke;
			set => this.stroke = value;
		}

		/// <summary>Configures the canvas location.</summary>
		/// <param name="x">X.</param>
		/// <param name="y">Y.</param>
		/// <returns>A <see cref="T:QuaneniaSoftware.UI.WinForms.Drawing.Xaml.XamlGlyph.XamlPath" />.</returns>
		public XamlGlyph.XamlPath WithCanvasLocation (

			int x,

			int y

		) => this.WithCanvasLocation(new Point(x, y));

		/// <summary>Configures the canvas location.</summary>
		/// <param name="location">The <see cref="T:System.Drawing.Point" /> for the canvas location.</param>
		/// <returns>A <see cref="T:QuaneniaSoftware.UI.WinForms.Drawing.Xaml.XamlGlyph.XamlPath" />.</returns>
		public XamlGlyph.XamlPath WithCanvasLocation (

			Point location

		) {
			// Builder methods change this instance and return it for chaining. They create no
			// copy, so a path shared between glyphs changes for all of them.
			this.CanvasLocation = location;
			return this;
		}

		/// <summary>Configures the <see cref="P:XamlGlyph.XamlPath.Fill" /> property.</summary>
		/// <param name="color">The <see cref="T:System.Drawing.Color" /> fill color.</param>
		/// <returns>A <see cref="T:QuaneniaSoftware.UI.WinForms.Drawing.Xaml.XamlGlyph.XamlPath" />.</returns>
		public XamlGlyph.XamlPath WithFill (

			Color color

		) => this.WithFill(new XamlGlyph.XamlColor() {
			Color = color
		}

		);

		/// <summary>Configures the <see cref="P:XamlGlyph.XamlPath.Fill" /> property.</summary>
		/// <param name="xamlColor">The <see cref="T:QuaneniaSoftware.UI.WinForms.Drawing.Xaml.XamlGlyph.XamlColor" /> fill
		/// color.</param>
		/// <returns>A <see cref="T:QuaneniaSoftware.UI.WinForms.Drawing.Xaml.XamlGlyph.XamlPath" />.</returns>
		public XamlGlyph.XamlPath WithFill (

			XamlGlyph.XamlColor xamlColor

		) {
			// The colour overload uses the default XamlColor initializer with binding None, so the
			// given static colour is the one drawn.
			this.Fill = new XamlGlyph.XamlFill?(new XamlGlyph.XamlFill() {
				XamlColor = xamlColor
			}

			);
			return this;
		}

		/// <summary>Configures the <see cref="P:XamlGlyph.XamlPath.Fill" /> property.</summary>
		/// <param name="fill">The <see cref="T:QuaneniaSoftware.UI.WinForms.Drawing.Xaml.XamlGlyph.XamlFill" />.</param>
		/// <returns>A <see cref="T:QuaneniaSoftware.UI.WinForms.Drawing.Xaml.XamlGlyph.XamlPath" />.</returns>
		public XamlGlyph.XamlPath WithFill (

			XamlGlyph.XamlFill fill

		) {
			this.Fill = new XamlGlyph.XamlFill?(fill);
			return this;
		}

		/// <summary>Configures the <see cref="P:XamlGlyph.XamlPath.Stroke" /> property.</summary>
		/// <param name="color">The <see cref="T:System.Drawing.Color" />.</param>
		/// <returns>A <see cref="T:QuaneniaSoftware.UI.WinForms.Drawing.Xaml.XamlGlyph.XamlPath" />.</returns>
		public XamlGlyph.XamlPath WithStroke (

			Color color

		) => this.WithStroke(new XamlGlyph.XamlColor() {
			Color = color
		}

		);

		/// <summary>Configures the <see cref="P:XamlGlyph.XamlPath.Stroke" /> property.</summary>
		/// <param name="xamlColor">The <see cref="T:QuaneniaSoftware.UI.WinForms.Drawing.Xaml.XamlGlyph.XamlColor" />.</param>
		/// <returns>A <see cref="T:QuaneniaSoftware.UI.WinForms.Drawing.Xaml.XamlGlyph.XamlPath" />.</returns>
		public XamlGlyph.XamlPath WithStroke (

			XamlGlyph.XamlColor xamlColor

		) => this.WithStroke(xamlColor, 1.25f);

		/// <summary>Configures the <see cref="P:XamlGlyph.XamlPath.Stroke" /> property.</summary>
		/// <param name="xamlColor">The <see cref="T:QuaneniaSoftware.UI.WinForms.Drawing.Xaml.XamlGlyph.XamlColor" />.</param>
		/// <param name="thickness">The thickness of the stroke.</param>
		/// <returns>A <see cref="T:QuaneniaSoftware.UI.WinForms.Drawing.Xaml.XamlGlyph.XamlPath" />.</returns>
		public XamlGlyph.XamlPath WithStroke (

			XamlGlyph.XamlColor xamlColor,

			float thickness

		) {
			// This replaces any previous stroke, so start and end caps go back to Flat.
			this.Stroke = new XamlGlyph.XamlStroke?(new XamlGlyph.XamlStroke() {
				XamlColor = xamlColor,
				Thickness = thickness
			}

			);
			return this;
		}

		/// <summary>Configures the <see cref="P:XamlGlyph.XamlPath.Stroke" /> property.</summary>
		/// <param name="stroke">The <see cref="T:QuaneniaSoftware.UI.WinForms.Drawing.Xaml.XamlGlyph.XamlStroke" />.</param>
		/// <returns>A <see cref="T:QuaneniaSoftware.UI.WinForms.Drawing.Xaml.XamlGlyph.XamlPath" />.</returns>
		public XamlGlyph.XamlPath WithStroke (

			XamlGlyph.XamlStroke stroke

		) {
			this.Stroke = new XamlGlyph.XamlStroke?(stroke);
			return this;
		}
	}

	/// <summary>Represents stroke information for a XAML glyph path.</summary>
	public struct XamlStroke {
		/// <summary>
		/// Gets the default glyph thickness value: <c>1.25</c>.
		/// </summary>
		/// <value>A <see cref="T:System.Single" />.</value>
		public const float DefaultGlyphThickness = 1.25f;
		private LineCap endLineCap;
		private LineCap startLineCap;
		private float thickness;
		private XamlGlyph.XamlColor xamlColor;

		/// <summary>Initializes a new instance of the <see cref="XamlGlyph.XamlStroke" /> structure.</summary>
		public XamlStroke () {
			// Flat caps and zero thickness mean a default stroke draws nothing until a thickness
			// is set.
			this.endLineCap = LineCap.Flat;
			this.startLineCap = LineCap.Flat;
			this.thickness = 0f;
			this.xamlColor = XamlGlyph.XamlColor.None;
		}

		/// <summary>
		/// Gets or sets the style for closing the ends of dashes in this instance that is drawn with a pen.
		/// </summary>
		/// <value>One of the <see cref="T:System.Drawing.Drawing2D.LineCap" /> values.</value>
		public LineCap EndLineCap {
			readonly get => this.endLineCap;
			set => this.endLineCap = value;
		}

		/// <summary>
		/// Gets or sets the style for opening the ends of dashes in this instance that is drawn with a pen.
		/// </summary>
		/// <value>One of the <see cref="T:System.Drawing.Drawing2D.LineCap" /> values.</value>
		public LineCap StartLineCap {
			readonly get => this.startLineCap;
			set => this.startLineCap = value;
		}

		/// <summary>Gets or sets the width of the stroke.</summary>
		/// <value>A <see cref="T:System.Single" />.</value>
		public float Thickness {
			readonly get => this.thickness;
			set => this.thickness = value;
		}

		/// <summary>
		/// Gets or sets the optional <see cref="T:QuaneniaSoftware.UI.WinForms.Drawing.Xaml.XamlGlyph.XamlColor" />.
		/// </summary>
		/// <value>A <see cref="T:QuaneniaSoftware.UI.WinForms.Drawing.Xaml.XamlGlyph.XamlColor" />.</value>
		public XamlGlyph.XamlColor XamlColor {
			readonly get => this.xamlColor;
			set => this.xamlColor = value;
		}
	}

	/// <summary>Defines supported color binding modes.</summary>
	public enum XamlColorBinding {
		/// <summary>No binding and use the value of
		/// <see cref="P:QuaneniaSoftware.UI.WinForms.Drawing.Xaml.XamlGlyph.XamlColor.Color" />.</summary>
		None,
		/// <summary>Dynamically resolve against the control's background color.</summary>
		Background,
		/// <summary>Dynamically resolve against the control's foreground color.</summary>
		Foreground,
	}
}
