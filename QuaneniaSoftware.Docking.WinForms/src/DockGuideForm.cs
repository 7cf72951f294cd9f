/*
 * Shows a small borderless form of dock guide buttons over a target screen rectangle while
 * something is dragged, and reports which button the mouse is over. Show stores the guide kinds,
 * target bounds and target object, then calls PositionAndResize, which decides which buttons are
 * enabled, sets each button's client rectangle and moves and sizes the form. OnPaintBackground
 * fills the client area with the transparency key so that only the buttons remain visible, builds
 * each enabled button with GetImage and highlights the one HitTest reports. HitTest reads the same
 * enabled flags and rectangles, so both give meaningful results only after PositionAndResize has
 * run.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using QuaneniaSoftware.Products.Docking;
using QuaneniaSoftware.UI.WinForms.Controls.Primitives;
using QuaneniaSoftware.UI.WinForms.Drawing;

namespace QuaneniaSoftware.UI.WinForms.Controls.Docking
{
    internal class DockGuideForm : NoActivateForm
    {
        // Placeholder markup: the guide glyphs are not in this source. The pieces join with the colours into a drawing
        // that loads and draws nothing, so a guide button shows its background and border only.
        private const string GuideXamlStart = "<DrawingGroup ButtonBack=\"";
        /// <summary>
        /// GetGuideXaml joins these pieces in a fixed order, with a colour string between each
        /// pair, so the order of attributes in the result follows the order of concatenation there.
        /// </summary>
        private const string GuideXamlButtonBorder = "\" ButtonBorder=\"";
        private const string GuideXamlGlyphBack = "\" GlyphBack=\"";
        private const string GuideXamlGlyphBorderRepeat = "\" GlyphBorderRepeat=\"";
        private const string LeftGuideXamlGlyphBorder = "\" GlyphBorder=\"";
        private const string LeftGuideXamlArrow = "\" Arrow=\"";
        private const string LeftGuideXamlEnd = "\"/>";
        private const string TopGuideXamlGlyphBorder = "\" GlyphBorder=\"";
        private const string TopGuideXamlArrow = "\" Arrow=\"";
        private const string TopGuideXamlEnd = "\"/>";
        private const string RightGuideXamlGlyphBorder = "\" GlyphBorder=\"";
        private const string RightGuideXamlArrow = "\" Arrow=\"";
        private const string RightGuideXamlEnd = "\"/>";
        private const string BottomGuideXamlGlyphBorder = "\" GlyphBorder=\"";
        private const string BottomGuideXamlArrow = "\" Arrow=\"";
        private const string BottomGuideXamlEnd = "\"/>";
        private const string FillGuideXamlGlyphBorder = "\" GlyphBorder=\"";
        private const string FillGuideXamlEnd = "\"/>";

        private static readonly Dictionary<ImageResource, Image> imageCache = new Dictionary<ImageResource, Image>();

        /// <summary>
        /// Read on every GetImage call and never checked for null, so a null scheme makes painting
        /// throw.
        /// </summary>
        private IWindowsColorScheme colorScheme = null;
        /// <summary>
        /// PositionAndResize rewrites the five enable flags from the guide types on every layout.
        /// They start true, so before the first layout all five buttons count as enabled.
        /// GetDockStyles and the Fill border logic in GetImage both read them.
        /// </summary>
        private bool enableAttachInGuide = true;
        private bool enableBottomInGuide = true;
        private bool enableLeftInGuide = true;
        private bool enableRightInGuide = true;
        private bool enableTopInGuide = true;
        private DockGuideTypes guideTypes;
        private object guideTargetObject = null;
        /// <summary>
        /// Last result of HitTest, kept so HitTest can tell when the hovered button changes and
        /// repaint only then.
        /// </summary>
        private DockStyle hitTestDockEffect = DockStyle.None;
        /// <summary>
        /// Button rectangles are in client coordinates and stay empty until PositionAndResize sets
        /// them. Only the inner layout assigns imageCenterRect.
        /// </summary>
        private Rectangle imageBottomOutRect = Rectangle.Empty;
        private Rectangle imageCenterRect = Rectangle.Empty;
        private Rectangle imageLeftOutRect = Rectangle.Empty;
        private Rectangle imageRightOutRect = Rectangle.Empty;
        private Rectangle imageTopOutRect = Rectangle.Empty;
        private bool outerGuide = false;
        private Rectangle screenBounds = Rectangle.Empty;

        /// <summary>
        /// Initializes a new instance of the <see cref="DockGuideForm"/> class.
        /// </summary>
        /// <param name="colorScheme">An instance of a color scheme object implementing <see cref="IWindowsColorScheme"/>.</param>
        public DockGuideForm(IWindowsColorScheme colorScheme)
        {
            this.colorScheme = colorScheme;
            this.ForeColor = Color.Black;
            this.BackColor = Color.Black;
            this.Name = "DockGuideForm";
            this.Text = "DockGuideForm";
            // OnPaintBackground fills the client area with this key colour, so every pixel not
            // covered by a button image shows what lies beneath the form.
            this.TransparencyKey = Color.Lime;
        }

        /// <summary>
        /// Any style other than the five guide styles maps to Rectangle.Empty. That rectangle
        /// contains no point, so HitTest never matches it, and OnPaintBackground skips it.
        /// </summary>
        private Rectangle GetButtonControlRect(DockStyle buttonType)
        {
            switch (buttonType)
            {
                case DockStyle.Left:
                    return imageLeftOutRect;
                case DockStyle.Top:
                    return imageTopOutRect;
                case DockStyle.Bottom:
                    return imageBottomOutRect;
                case DockStyle.Right:
                    return imageRightOutRect;
                case DockStyle.Fill:
                    return imageCenterRect;
                default:
                    return Rectangle.Empty;
            }
        }

        /// <summary>
        /// Builds a new bitmap on each call and returns it undisposed, so the caller owns it and
        /// must dispose it. The graphics and brush are disposed when the method returns from inside
        /// the using block. isOver sets the glyph opacity, isOuterButton picks the border style,
        /// and isGlyph decides whether a glyph is drawn over the plain button.
        /// </summary>
        private Image GetImage(DockStyle dockEffect, bool isOver, bool isOuterButton, bool isGlyph, IWindowsColorScheme colorScheme, SizeF dpiScaleFactor)
        {
            var backColor = UIColor.FromColor(colorScheme.DockGuideBack);
            var buttonBackColor = UIColor.FromColor(colorScheme.DockGuideButtonBack);
            var buttonBorderColor = UIColor.FromColor(colorScheme.DockGuideButtonBorder);
            var borderColor = UIColor.FromColor(colorScheme.DockGuideBorder);
            var glyphBackColor = UIColor.FromColor(colorScheme.DockGuideGlyphBack);
            var glyphBorderColor = UIColor.FromColor(colorScheme.DockGuideGlyphBorder);
            var arrowGlyphColor = UIColor.FromColor(colorScheme.DockGuideArrowBack);
            // Same 40x40 logical size that PositionAndResize uses for buttonSize, so each image
            // exactly fills its button rectangle.
            var size = DpiHelper.ScaleSize(new Size(40, 40), dpiScaleFactor);
            var bitmap = new Bitmap(size.Width, size.Height);
            using (var graphics = Graphics.FromImage(bitmap))
            using (var fillBrush = new SolidBrush(backColor.ToColor()))
            {
                var rect = new Rectangle(Point.Empty, size);
                graphics.FillRectangle(fillBrush, rect);

                var sides = Sides.All;

                // Outer buttons stand alone and keep all four sides of the border. Inner buttons
                // leave open the sides where they touch a neighbour, so the cross of buttons reads
                // as one shape.
                if (!isOuterButton)
                {
                    // The centre button marks its four corner pixels and draws a border only on
                    // sides whose neighbouring button is disabled. Example: with only the left
                    // guide disabled, sides is Left, so the border closes the gap left by the
                    // missing button and the other three sides stay open.
                    if (dockEffect == DockStyle.Fill)
                    {
                        var cornerColor = borderColor.ToColor();
                        bitmap.SetPixel(0, 0, cornerColor);
                        bitmap.SetPixel(size.Width - 1, 0, cornerColor);
                        bitmap.SetPixel(size.Width - 1, size.Height - 1, cornerColor);
                        bitmap.SetPixel(0, size.Height - 1, cornerColor);
                        sides = Sides.None;
                        if (!this.enableLeftInGuide) sides |= Sides.Left;
                        if (!this.enableTopInGuide) sides |= Sides.Top;
                        if (!this.enableRightInGuide) sides |= Sides.Right;
                        if (!this.enableBottomInGuide) sides |= Sides.Bottom;
                    }
                    else
                    {
                        // Each side button drops the side that faces the centre. For example, the
                        // Left button draws top, bottom and left, and stays open on its right.
                        switch (dockEffect)
                        {
                            case DockStyle.Right:
                                sides = Sides.Top | Sides.Right | Sides.Bottom;
                                break;
                            case DockStyle.Top:
                                sides = Sides.Top | Sides.Right | Sides.Left;
                                break;
                            case DockStyle.Left:
                                sides = Sides.Top | Sides.Bottom | Sides.Left;
                                break;
                            case DockStyle.Bottom:
                                sides = Sides.Right | Sides.Bottom | Sides.Left;
                                break;
                            default:
                                sides = Sides.None;
                                break;
                        }
                    }
                }

                SimpleBorder.Draw(graphics, rect, SimpleBorderStyle.Solid, borderColor.ToColor(), sides);
                if (isGlyph)
                {
                    string xaml = GetGuideXaml(dockEffect, buttonBackColor.ToWebColor(), buttonBorderColor.ToWebColor(), glyphBackColor.ToWebColor(), glyphBorderColor.ToWebColor(), arrowGlyphColor.ToWebColor());
                    if (xaml != null)
                    {
                        // The glyph is 32x32 logical units, drawn at an offset of 4 scaled units,
                        // which leaves a margin of 4 on each side inside the 40-unit button (4 +
                        // 32 + 4 = 40).
                        var xamlImageSize = new Size(32, 32);
                        var xamlImage = DrawingHelper.CreateXamlImage(xaml, xamlImageSize, DpiHelper.ScaleSize(xamlImageSize, dpiScaleFactor));
                        var glyphAndBorderSize = DpiHelper.ScaleInt32(4, dpiScaleFactor);
                        // The hovered button draws its glyph at full opacity and every other
                        // button at half opacity.
                        DrawingHelper.DrawImage(graphics, xamlImage, glyphAndBorderSize, glyphAndBorderSize, isOver ? 1F : 0.5F, RotateFlipType.RotateNoneFlipNone);
                        xamlImage.Dispose();
                    }
                }
                return bitmap;
            }
        }

        /// <summary>
        /// Gets the XAML markup for the glyph of the specified guide.
        /// </summary>
        /// <returns>The XAML markup, or <c>null</c> if the guide has no glyph.</returns>
        internal static string GetGuideXaml(DockStyle dockEffect, string buttonBackColor, string buttonBorderColor, string glyphBackColor, string glyphBorderColor, string arrowGlyphColor)
        {
            switch (dockEffect)
            {
                case DockStyle.Left:
                    return GuideXamlStart + buttonBackColor + GuideXamlButtonBorder + buttonBorderColor + GuideXamlGlyphBack + glyphBackColor + LeftGuideXamlGlyphBorder + glyphBorderColor + GuideXamlGlyphBorderRepeat + glyphBorderColor + LeftGuideXamlArrow + arrowGlyphColor + LeftGuideXamlEnd;
                case DockStyle.Top:
                    return GuideXamlStart + buttonBackColor + GuideXamlButtonBorder + buttonBorderColor + GuideXamlGlyphBack + glyphBackColor + TopGuideXamlGlyphBorder + glyphBorderColor + GuideXamlGlyphBorderRepeat + glyphBorderColor + TopGuideXamlArrow + arrowGlyphColor + TopGuideXamlEnd;
                case DockStyle.Right:
                    return GuideXamlStart + buttonBackColor + GuideXamlButtonBorder + buttonBorderColor + GuideXamlGlyphBack + glyphBackColor + RightGuideXamlGlyphBorder + glyphBorderColor + GuideXamlGlyphBorderRepeat + glyphBorderColor + RightGuideXamlArrow + arrowGlyphColor + RightGuideXamlEnd;
                case DockStyle.Bottom:
                    return GuideXamlStart + buttonBackColor + GuideXamlButtonBorder + buttonBorderColor + GuideXamlGlyphBack + glyphBackColor + BottomGuideXamlGlyphBorder + glyphBorderColor + GuideXamlGlyphBorderRepeat + glyphBorderColor + BottomGuideXamlArrow + arrowGlyphColor + BottomGuideXamlEnd;
                case DockStyle.Fill:
                    return GuideXamlStart + buttonBackColor + GuideXamlButtonBorder + buttonBorderColor + GuideXamlGlyphBack + glyphBackColor + FillGuideXamlGlyphBorder + glyphBorderColor + GuideXamlGlyphBorderRepeat + glyphBorderColor + FillGuideXamlEnd;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Gets the sequence of docking styles.
        /// </summary>
        /// <returns>An enumerable of docking styles.</returns>
        private IEnumerable<DockStyle> GetDockStyles()
        {
            if (this.enableAttachInGuide) yield return DockStyle.Fill;
            if (this.enableLeftInGuide) yield return DockStyle.Left;
            if (this.enableTopInGuide) yield return DockStyle.Top;
            if (this.enableRightInGuide) yield return DockStyle.Right;
            if (this.enableBottomInGuide) yield return DockStyle.Bottom;
        }

        /// <summary>
        /// Determines the item under the specified mouse position.
        /// </summary>
        /// <param name="invalidateOnChange">A value indicating whether to invalidate if the hit result change.</param>
        /// <returns>A <see cref="DockStyle"/> value, which is <see cref="DockStyle.None"/> is there is no other hit.</returns>
        internal DockStyle HitTest(bool invalidateOnChange)
        {
            // A hidden form resets the stored hit to None, so the next visible HitTest with
            // invalidation sees any hit as a change.
            var visible = this.Visible;
            if (!visible)
            {
                this.hitTestDockEffect = DockStyle.None;
                return this.hitTestDockEffect;
            }

            // Control.MousePosition is in screen coordinates and the button rectangles are in
            // client coordinates, so the mouse point is converted first.
            Point mousePosition = this.PointToClient(Control.MousePosition);
            DockStyle result = DockStyle.None;
            foreach (DockStyle dockEffect in this.GetDockStyles())
            {
                Rectangle r = this.GetButtonControlRect(dockEffect);
                // Every enabled style is checked, so when rectangles overlap the last match wins.
                // This happens in the outer layout, where every rectangle starts at the origin and
                // more than one outer guide may be enabled.
                if (r.Contains(mousePosition))
                {
                    result = dockEffect;
                }
            }

            // Repaints only when the hovered button changes. OnPaintBackground passes false here,
            // because it is already painting.
            if ((invalidateOnChange) && (this.hitTestDockEffect != result)) this.Invalidate();
            this.hitTestDockEffect = result;
            return result;
        }

        /// <summary>
        /// True when any of the four outer flags is set. It selects the outer layout in
        /// PositionAndResize and the full-border style in GetImage.
        /// </summary>
        internal bool OuterGuide
        {
            get
            {
                return this.outerGuide;
            }
            private set
            {
                this.outerGuide = value;
            }
        }

        /// <summary>
        /// Gap of 15 logical units between the edge of the target bounds and an outer guide button.
        /// </summary>
        private int GuidePadding
        {
            get
            {
                return DpiHelper.ScaleInt32(15, this.DpiScaleFactor);
            }
        }

        /// <summary>
        /// Safe to call repeatedly while dragging. The form is laid out again only when it is
        /// hidden or when the guide kinds, target bounds or target object differ from the last
        /// call, and it is shown only if it is not already visible.
        /// </summary>
        internal void Show(DockGuideTypes dockGuideTypes, object targetObject, Rectangle targetScreenBounds, bool instantaneous)
        {
            // Determine whether we need to update the positions
            var layoutChanged = (this.guideTypes != dockGuideTypes) || (this.screenBounds != targetScreenBounds) || (this.TargetObject != targetObject);
            this.guideTypes = dockGuideTypes;
            this.screenBounds = targetScreenBounds;
            this.TargetObject = targetObject;
            this.OuterGuide =
                ((dockGuideTypes & DockGuideTypes.LeftOuter) == DockGuideTypes.LeftOuter) ||
                ((dockGuideTypes & DockGuideTypes.TopOuter) == DockGuideTypes.TopOuter) ||
                ((dockGuideTypes & DockGuideTypes.RightOuter) == DockGuideTypes.RightOuter) ||
                ((dockGuideTypes & DockGuideTypes.BottomOuter) == DockGuideTypes.BottomOuter);

            // Position if needed
            if ((!this.Visible) || (layoutChanged))
            {
                this.PositionAndResize();
            }

            // Show
            if (!this.Visible) this.Show();
        }

        internal object TargetObject
        {
            get
            {
                return this.guideTargetObject;
            }
            private set
            {
                this.guideTargetObject = value;
            }
        }

        /// <summary>
        /// Fires after DPI has changed for the active screen running this application.
        /// </summary>
        /// <param name="scaleFactor">The DPI scale factor.</param>
        public override void DpiScaleChanged(SizeF scaleFactor)
        {
            base.DpiScaleChanged(scaleFactor);
            
            if (!this.IsLoaded)
            {
                this.PositionAndResize();
            }
            else
            {
                base.BeginInvoke(new Action(() =>
                {
                    this.PositionAndResize();
                }));
            }
        }

        /// <summary>
        /// Paints the background of the control.
        /// </summary>
        protected sealed override void OnPaintBackground(PaintEventArgs e)
        {
            using (SolidBrush brushToUse = new SolidBrush(this.TransparencyKey))
            {
                e.Graphics.FillRectangle(brushToUse, this.ClientRectangle);

                // Passing false gets the current hit without calling Invalidate from inside a
                // paint.
                var hitTest = this.HitTest(false);
                var hasFillOption = false;
                foreach (DockStyle dockEffect in this.GetDockStyles())
                {
                    hasFillOption |= (dockEffect == DockStyle.Fill);

                    var isMousedOver = (hitTest == dockEffect);
                    // The outer or inner style follows OuterGuide, so in outer mode every button,
                    // the centre included, is drawn with a full border.
                    var image = this.GetImage(dockEffect, isMousedOver, this.OuterGuide, true, colorScheme, DpiScaleFactor);
                    if (image != null)
                    {
                        var imageRect = this.GetButtonControlRect(dockEffect);
                        if (!imageRect.IsEmpty) e.Graphics.DrawImageUnscaled(image, imageRect);
                        image.Dispose();
                    }
                }

                // Show fill image if not present
                if (!hasFillOption)
                {
                    var image = this.GetImage(DockStyle.Fill, false, false, false, colorScheme, DpiScaleFactor);
                    if (image != null)
                    {
                        var imageRect = this.GetButtonControlRect(DockStyle.Fill);
                        if (!imageRect.IsEmpty) e.Graphics.DrawImageUnscaled(image, imageRect);
                        image.Dispose();
                    }
                }
            }
        }

        /// <summary>
        /// This is called when the visible property has changed.
        /// </summary>
        protected override void OnVisibleChanged(EventArgs e)
        {
            if (this.Visible)
            {
                base.OnVisibleChanged(e);
            }
            else
            {
                this.TargetObject = null;
                base.OnVisibleChanged(e);
            }
        }

        /// <summary>
        /// Positions and resizes the form.
        /// </summary>
        private void PositionAndResize()
        {
            // Calculate sizes
            // Every button is the 40x40 bitmap of GetImage, scaled by the DPI factor.
            var buttonSize = DpiHelper.ScaleSize(new Size(40, 40), DpiScaleFactor);
            var verticalGuideSize = new Size(buttonSize.Width, buttonSize.Height);
            // buttonSize is square, so both sizes match. They are kept apart so the vertical and
            // horizontal rectangles each take the matching one.
            var horizontalGuideSize = new Size(buttonSize.Height, buttonSize.Width);

            Size size;
            Point location;
            // An outer guide is a single button sized to one guide. When several outer flags are
            // set, the position follows the first of Left, Top, Right and Bottom. With none set,
            // the Bottom branch is used.
            if (this.OuterGuide)
            {
                this.enableAttachInGuide = false;
                this.enableLeftInGuide = ((this.guideTypes & DockGuideTypes.LeftOuter) == DockGuideTypes.LeftOuter);
                this.enableTopInGuide = ((this.guideTypes & DockGuideTypes.TopOuter) == DockGuideTypes.TopOuter);
                this.enableRightInGuide = ((this.guideTypes & DockGuideTypes.RightOuter) == DockGuideTypes.RightOuter);
                this.enableBottomInGuide = ((this.guideTypes & DockGuideTypes.BottomOuter) == DockGuideTypes.BottomOuter);

                if (this.enableLeftInGuide) // Left guide
                {
                    size = verticalGuideSize;
                    // Example: target bounds at (100,100) of size 400x300, a 40x40 button and
                    // padding 15 put the left guide at (115, 100 + (300 - 40) / 2) = (115, 230).
                    location = new Point(this.screenBounds.Left + this.GuidePadding, this.screenBounds.Top + ((this.screenBounds.Height - size.Height) / 2));
                }
                else if (this.enableTopInGuide) // Top guide
                {
                    size = horizontalGuideSize;
                    location = new Point(this.screenBounds.Left + ((this.screenBounds.Width - size.Width) / 2), this.screenBounds.Top + this.GuidePadding);
                }
                else if (this.enableRightInGuide) // Right guide
                {
                    size = verticalGuideSize;
                    // Right and Bottom subtract 1 extra because Rectangle.Right and Bottom lie one
                    // pixel past the last pixel inside the bounds. With the bounds above, the
                    // right guide sits at x = 500 - 1 - 15 - 40 = 444.
                    location = new Point(this.screenBounds.Right - 1 - this.GuidePadding - size.Width, this.screenBounds.Top + ((this.screenBounds.Height - size.Height) / 2));
                }
                else // Bottom guide
                {
                    size = horizontalGuideSize;
                    location = new Point(this.screenBounds.Left + ((this.screenBounds.Width - size.Width) / 2), this.screenBounds.Bottom - 1 - this.GuidePadding - size.Height);
                }

                // The single button fills the whole form, so each outer rectangle starts at the
                // client origin.
                this.imageLeftOutRect = new Rectangle(new Point(0, 0), verticalGuideSize);
                this.imageTopOutRect = new Rectangle(new Point(0, 0), horizontalGuideSize);
                this.imageRightOutRect = new Rectangle(new Point(0, 0), verticalGuideSize);
                this.imageBottomOutRect = new Rectangle(new Point(0, 0), horizontalGuideSize);
            }
            else
            {
                this.enableAttachInGuide = ((this.guideTypes & DockGuideTypes.Attach) == DockGuideTypes.Attach);
                this.enableLeftInGuide = ((this.guideTypes & DockGuideTypes.LeftInner) == DockGuideTypes.LeftInner);
                this.enableTopInGuide = ((this.guideTypes & DockGuideTypes.TopInner) == DockGuideTypes.TopInner);
                this.enableRightInGuide = ((this.guideTypes & DockGuideTypes.RightInner) == DockGuideTypes.RightInner);
                this.enableBottomInGuide = ((this.guideTypes & DockGuideTypes.BottomInner) == DockGuideTypes.BottomInner);

                // Determine how big to make the overall form
                this.imageLeftOutRect = new Rectangle(new Point(0, horizontalGuideSize.Height), verticalGuideSize);
                this.imageTopOutRect = new Rectangle(new Point(this.imageLeftOutRect.Right, 0), horizontalGuideSize);
                this.imageRightOutRect = new Rectangle(new Point(this.imageTopOutRect.Right, this.imageLeftOutRect.Top), verticalGuideSize);
                this.imageBottomOutRect = new Rectangle(new Point(this.imageTopOutRect.Left, this.imageLeftOutRect.Bottom), horizontalGuideSize);
                size = new Size(this.imageRightOutRect.Right, this.imageBottomOutRect.Bottom);
                this.imageCenterRect = new Rectangle(new Point((size.Width - buttonSize.Width) / 2, (size.Height - buttonSize.Height) / 2), buttonSize);

                // Set the position
                location = new Point(this.screenBounds.Left + ((this.screenBounds.Width - size.Width) / 2), this.screenBounds.Top + ((this.screenBounds.Height - size.Height) / 2));
            }

            this.SuspendLayout();
            // The finally block resumes layout even if setting Bounds throws.
            try
            {
                this.Bounds = new Rectangle(location, size);
            }
            finally
            {
                this.ResumeLayout();
            }

            // Force background repaint
            this.Invalidate();
        }
    }
}
