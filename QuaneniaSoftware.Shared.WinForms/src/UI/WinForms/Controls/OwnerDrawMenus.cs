/*
 * Paints classic WinForms menus itself, using a color scheme and optional images in place of the
 * system look. The two menu classes only hold a color scheme and an ImageList. Each
 * OwnerDrawMenuItem looks these up at paint time by walking to its main or context menu, and falls
 * back to the default scheme and no list when that menu is of another type or cannot be reached.
 * WinForms asks each item for its size through OnMeasureItem and then paints it through
 * OnDrawItem. Both take the same DPI factor from the form or source control showing the menu and
 * derive image size and gaps the same way, so the measured space matches what is painted. Bar
 * items, separators and ordinary drop-down items each get their own layout.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Text;
using System.Windows.Forms;
using QuaneniaSoftware.UI.WinForms.Drawing;

namespace QuaneniaSoftware.UI.WinForms.Controls
{
    // Extends the ContextMenu to support improved context menu drawing
    [Obsolete("The OwnerDrawContextMenu has been replaced by ContextMenuStrip and will be removed in a future release.")]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class OwnerDrawContextMenu : ContextMenu
    {
        /// <summary>
        /// The caller chooses this scheme and may leave it null, in which case ColorSchemeResolved
        /// returns the default scheme.
        /// </summary>
        private QuaneniaSoftware.UI.WinForms.Drawing.IWindowsColorScheme m_colorScheme;
        private ImageList m_imageList;

        #region Constructors and Destructors

        // Initializes a new instance of the OwnerDrawContextMenu class
        public OwnerDrawContextMenu()
        {
        }

        // Initializes a new instance of the OwnerDrawContextMenu class
        public OwnerDrawContextMenu(ImageList imageList) : this()
        {
            // Items of this menu index into this list through their ImageIndex. It is read each
            // time an item paints, so a list assigned later also takes effect on the next paint.
            m_imageList = imageList;
        }

        #endregion

        #region Properties

        // Gets the colors to use to draw the control in its current state
        internal QuaneniaSoftware.UI.WinForms.Drawing.IWindowsColorScheme ColorSchemeResolved
        {
            get
            {
                // Items read this rather than ColorScheme, so they never have to handle a null
                // scheme.
                return m_colorScheme ?? WindowsColorScheme.WindowsDefault;
            }
        }

        // Gets or sets the color scheme
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public QuaneniaSoftware.UI.WinForms.Drawing.IWindowsColorScheme ColorScheme
        {
            get
            {
                return m_colorScheme;
            }
            set
            {
                m_colorScheme = value;
            }
        }

        // Gets or sets the ImageList
        [Category("Behavior"), DefaultValue((string)null), Description("The ImageList control used by the control.")]
        public ImageList ImageList
        {
            get
            {
                return m_imageList;
            }
            set
            {
                m_imageList = value;
            }
        }

        #endregion
    }

    // Enables the drawing of MenuItems using themes
    [EditorBrowsable(EditorBrowsableState.Never)]
    [Obsolete("The OwnerDrawMainMenu has been replaced by MenuStrip and will be removed in a future release.")]
    public class OwnerDrawMainMenu : MainMenu
    {
        /// <summary>
        /// These fields play the same role as the context menu's: an item's GetColorScheme and
        /// GetImageList read them when the item sits under this bar.
        /// </summary>
        private QuaneniaSoftware.UI.WinForms.Drawing.IWindowsColorScheme m_colorScheme;
        private ImageList m_imageList;

        #region Constructors and Destructors

        // Initializes a new instance of the OwnerDrawMainMenu class
        public OwnerDrawMainMenu()
        {
        }

        // Initializes a new instance of the OwnerDrawMainMenu class
        public OwnerDrawMainMenu(ImageList imageList)
        {
            // Only the list is set here; the scheme stays null until assigned, so it resolves to
            // the default.
            m_imageList = imageList;
        }

        #endregion

        #region Properties

        // Gets the colors to use to draw the control in its current state
        internal QuaneniaSoftware.UI.WinForms.Drawing.IWindowsColorScheme ColorSchemeResolved
        {
            get
            {
                return m_colorScheme ?? WindowsColorScheme.WindowsDefault;
            }
        }

        // Gets or sets the color scheme
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public QuaneniaSoftware.UI.WinForms.Drawing.IWindowsColorScheme ColorScheme
        {
            get
            {
                return m_colorScheme;
            }
            set
            {
                m_colorScheme = value;
            }
        }

        // Gets or sets the ImageList
        [Category("Behavior"), DefaultValue((string)null), Description("The ImageList control used by the control.")]
        public ImageList ImageList
        {
            get
            {
                return m_imageList;
            }
            set
            {
                m_imageList = value;
            }
        }

        #endregion
    }

    // Extends the MenuItem to support improved drawing and menu imagery without the ToolBar requirement
    [EditorBrowsable(EditorBrowsableState.Never)]
    [Obsolete("The OwnerDrawMenuItem has been replaced by ToolStripMenuItem and will be removed in a future release.")]
    public class OwnerDrawMenuItem : MenuItem
    {
        /// <summary>
        /// When m_canAutoScaleImage is false, images and the check mark keep their unscaled size
        /// while the font and gaps still follow DPI. m_image takes precedence over m_imageIndex,
        /// and -1 in m_imageIndex means no list image.
        /// </summary>
        private bool m_canAutoScaleImage;
        private Image m_image;
        private int m_imageIndex;

        #region Constructors and Destructors

        // Initializes a new instance of the OwnerDrawMenuItem class
        public OwnerDrawMenuItem(string text) : this(text, -1, null, Shortcut.None, null)
        {
        }

        // Initializes a new instance of the OwnerDrawMenuItem class
        public OwnerDrawMenuItem(string text, int imageIndex) : this(text, imageIndex, null, Shortcut.None, null)
        {
        }

        // Initializes a new instance of the OwnerDrawMenuItem class
        public OwnerDrawMenuItem(string text, Shortcut shortcut) : this(text, -1, null, shortcut, null)
        {
        }

        // Initializes a new instance of the OwnerDrawMenuItem class
        public OwnerDrawMenuItem(string text, EventHandler onClick) : this(text, -1, onClick, Shortcut.None, null)
        {
        }

        // Initializes a new instance of the OwnerDrawMenuItem class
        public OwnerDrawMenuItem(string text, Image image, EventHandler onClick) : this(text, onClick)
        {
            // This is set after chaining with index -1, so GetImage returns this image.
            this.Image = image;
        }

        // Initializes a new instance of the OwnerDrawMenuItem class
        public OwnerDrawMenuItem(string text, bool isChecked, EventHandler onClick, Shortcut shortcut, object tag) : this(text, -1, onClick, shortcut, tag)
        {
            // Checked is set after the chain finishes. OnDrawItem reacts to it through the
            // DrawItemState.Checked flag, not by reading this property.
            this.Checked = isChecked;
        }

        // Initializes a new instance of the OwnerDrawMenuItem class
        public OwnerDrawMenuItem(string text, int imageIndex, EventHandler onClick, Shortcut shortcut, object tag) : base(text, onClick, shortcut)
        {
            // Every other constructor chains down to this one, so all items start with
            // auto-scaling on and with the given index, where -1 means none.
            m_canAutoScaleImage = true;
            m_imageIndex = -1;
            m_imageIndex = imageIndex;
            this.Tag = tag;
            // Without OwnerDraw, WinForms paints the item itself and never raises MeasureItem or
            // DrawItem, so neither override below would run.
            this.OwnerDraw = true;
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Paints one item from the state flags WinForms passes in. A bar item gets a hot highlight
        /// or a plain control background under centered text. A drop-down item gets an image-column
        /// gradient and a text area, then an optional check box or image, then its label and a
        /// right-aligned shortcut.
        /// </summary>
        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            // An empty rectangle shows nothing, so the method returns before any font is created.
            if (e.Bounds.IsEmpty)
                return;
            SizeF autoScaleFactor = GetAutoScaleFactor();
            // Only images and the check mark use this factor; gaps and text always use
            // autoScaleFactor. With CanAutoScaleImage false on a high-DPI form, the gaps therefore
            // grow while a 16×16 image stays 16×16.
            SizeF defaultScaleFactor = (this.CanAutoScaleImage ? autoScaleFactor : DrawingHelper.UnscaledFactor);

            // Draw background
            Graphics g = e.Graphics;
            QuaneniaSoftware.UI.WinForms.Drawing.IWindowsColorScheme colorScheme = GetColorScheme();
            bool isChecked = ((e.State & DrawItemState.Checked) == DrawItemState.Checked);
            bool isEnabled = !((e.State & DrawItemState.Disabled) == DrawItemState.Disabled);
            bool isSelected = ((e.State & DrawItemState.Selected) == DrawItemState.Selected);
            // This font is created on every paint and disposed at the end of the method.
            Font labelFont = DpiHelper.AutoScaleFont(SystemInformation.MenuFont, autoScaleFactor);
            Color labelForeColor = (isEnabled ? colorScheme.BarButtonText : colorScheme.BarButtonTextDisabled);

            // Menu items that are top-level
            if (this.Parent is MainMenu)
            {
                if (isEnabled && isSelected)
                {
                    using (SolidBrush bkBrush = new SolidBrush(colorScheme.BarButtonHotBack))
                    {
                        g.FillRectangle(bkBrush, e.Bounds);
                        Pen borderPen = new Pen(colorScheme.BarButtonHotBorder);

                        try
                        {
                            // DrawRectangle covers one pixel more than the given width and height,
                            // so 1 is subtracted to keep the right and bottom border lines inside
                            // the item.
                            g.DrawRectangle(borderPen, e.Bounds.Left, e.Bounds.Top, e.Bounds.Width - 1, e.Bounds.Height - 1);
                        }
                        finally
                        {
                            if (borderPen != null) borderPen.Dispose();
                        }
                    }
                }
                else
                {
                    SolidColorBackgroundFill.Draw(g, e.Bounds, colorScheme.GetKnownColor(KnownColor.Control));
                }
                if (!string.IsNullOrEmpty(base.Text))
                {
                    StringFormat stringFormat = QuaneniaSoftware.UI.WinForms.Drawing.DrawingHelper.GetStringFormat(StringAlignment.Center, StringAlignment.Center, StringTrimming.None, false, false);
                    try
                    {
                        // With Show, an ampersand in the text is drawn as an underline under the
                        // next character instead of appearing literally.
                        stringFormat.HotkeyPrefix = HotkeyPrefix.Show;

                        DrawingHelper.DrawString(g, base.Text, labelFont, labelForeColor, (RectangleF)e.Bounds, stringFormat);
                    }
                    finally
                    {
                        if (stringFormat != null) stringFormat.Dispose();
                    }
                }
            }

            // Menu items in a drop-down
            else
            {
                Image image = GetImage();
                // Example: a 16×16 image and a gap of 4 give columnWidth 16 + 2×4 = 24, the same
                // widths that OnMeasureItem reserves.
                Size imageSize = DpiHelper.ScaleSize(GetImageContentSize(), defaultScaleFactor);
                int gap = DpiHelper.ScaleInt32(4, autoScaleFactor);
                int columnWidth = imageSize.Width + 2 * gap;
                // This centers the image in the column both ways. With columnWidth 24, a 16×16
                // image and a 24-pixel row, the origin is Left + (24 − 16)/2 = Left + 4 and Top +
                // (24 − 16)/2 = Top + 4.
                Point imageOrigin = new Point(e.Bounds.Left + (int)((columnWidth - imageSize.Width) / 2d), e.Bounds.Top + (int)((e.Bounds.Height - imageSize.Height) / 2d));
                StringFormat stringFormat;

                // Separator
                if (base.Text == "-")
                {
                    // Draw image column
                    TwoColorLinearGradient.Draw(g, new Rectangle(e.Bounds.Left, e.Bounds.Top, e.Bounds.Left + columnWidth, e.Bounds.Height), new Rectangle(e.Bounds.Left, e.Bounds.Top, e.Bounds.Left + columnWidth, e.Bounds.Height), colorScheme.MenuIconColumnBackGradientBegin, colorScheme.MenuIconColumnBackGradientEnd, 0f, TwoColorLinearGradientStyle.Normal);

                    // Draw text area background
                    using (SolidBrush backBrush = new SolidBrush(colorScheme.MenuBack))
                    {
                        g.FillRectangle(backBrush, e.Bounds.Left + columnWidth, e.Bounds.Top, e.Bounds.Width - columnWidth, e.Bounds.Height);
                        using (Pen borderPen = new Pen(colorScheme.MenuBorder))
                        {
                            // The line starts two gaps past the image column, where item text
                            // begins, and runs one pixel below the top to the right edge of the
                            // item.
                            g.DrawLine(borderPen, e.Bounds.Left + columnWidth + 2 * gap, e.Bounds.Top + 1, e.Bounds.Left + e.Bounds.Width, e.Bounds.Top + 1);
                        }
                    }
                }

                // Not a separator
                else
                {
                    // An enabled, highlighted item replaces both the column and the background
                    // with one hot fill over the whole row. The gradient column therefore appears
                    // only on items that are not highlighted.
                    if (isEnabled && isSelected)
                    {
                        using (SolidBrush bkBrush = new SolidBrush(colorScheme.BarButtonHotBack))
                        {
                            g.FillRectangle(bkBrush, e.Bounds);
                            Pen borderPen = new Pen(colorScheme.BarButtonHotBorder);
                            try
                            {
                                g.DrawRectangle(borderPen, e.Bounds.Left, e.Bounds.Top, e.Bounds.Width - 1, e.Bounds.Height - 1);
                            }
                            finally
                            {
                                if (borderPen != null) borderPen.Dispose();
                            }
                        }
                    }
                    else
                    {
                        // Draw image column
                        TwoColorLinearGradient.Draw(g, new Rectangle(e.Bounds.Left, e.Bounds.Top, e.Bounds.Left + columnWidth, e.Bounds.Height), new Rectangle(e.Bounds.Left, e.Bounds.Top, e.Bounds.Left + columnWidth, e.Bounds.Height), colorScheme.MenuIconColumnBackGradientBegin, colorScheme.MenuIconColumnBackGradientEnd, 0f, TwoColorLinearGradientStyle.Normal);

                        // Draw text area background
                        using (SolidBrush backBrush = new SolidBrush(colorScheme.MenuBack))
                        {
                            g.FillRectangle(backBrush, e.Bounds.Left + columnWidth, e.Bounds.Top, e.Bounds.Width - columnWidth, e.Bounds.Height);
                        }
                    }

                    if (isChecked)
                    {
                        // A checked item that is also highlighted uses the pressed color, so the
                        // check box stays visible against the hot fill.
                        using (SolidBrush bkBrush = new SolidBrush(isSelected ? colorScheme.BarButtonPressedBack : colorScheme.BarButtonCheckedBack))
                        {
                            // The box sits one pixel inside the item's top-left corner and is
                            // columnWidth − 4 wide and Height − 3 tall. With a 24-wide column in a
                            // 24-high row, that is a 20 × 21 fill.
                            g.FillRectangle(bkBrush, e.Bounds.Left + 1, e.Bounds.Top + 1, columnWidth - 4, e.Bounds.Height - 2 - 1);
                            Pen borderPen = new Pen(colorScheme.BarButtonCheckedBorder);

                            try
                            {
                                g.DrawRectangle(borderPen, e.Bounds.Left + 1, e.Bounds.Top + 1, columnWidth - 4, e.Bounds.Height - 2 - 1);
                                // A checked item that has an image shows the image inside the box
                                // in place of the check mark.
                                if (image != null)
                                {
                                    DrawingHelper.DrawImage(g, image, imageOrigin.X, imageOrigin.Y, imageSize.Width, imageSize.Height, 1.0f, RotateFlipType.RotateNoneFlipNone);
                                }
                                else
                                {
                                    int checkWidth = DpiHelper.ScaleInt32(7, defaultScaleFactor);
                                    int checkHeight = DpiHelper.ScaleInt32(6, defaultScaleFactor);
                                    // This centers the mark in the column. Unscaled, with
                                    // columnWidth 24 in a 24-high row, x = Left + (24 − 7)/2 =
                                    // Left + 8 by integer division, and y = Top + (24 − 6)/2 = Top
                                    // + 9.
                                    DrawCheckMark(g, colorScheme, e.Bounds.Left + (columnWidth - checkWidth) / 2, e.Bounds.Top + (e.Bounds.Height - checkHeight) / 2, defaultScaleFactor);
                                }
                            }
                            finally
                            {
                                if (borderPen != null) borderPen.Dispose();
                            }
                        }
                    }
                    else if (image != null)
                    {
                        // A disabled item gets a grayed copy of its image. An enabled, highlighted
                        // item gets a scheme-dependent drawing, and any other item gets the
                        // drawing below.
                        if (!isEnabled || isSelected)
                        {
                            if (!isEnabled)
                            {
                                // ControlPaint draws the gray copy at the image's own pixel size,
                                // offset by the gap from the top-left corner, rather than at
                                // imageOrigin with imageSize.
                                ControlPaint.DrawImageDisabled(g, image, e.Bounds.Left + gap, e.Bounds.Top + gap, Color.White);
                            }
                            else
                            {
                                if (colorScheme.ColorSchemeType == WindowsColorSchemeType.WindowsClassic)
                                {
                                    // In the classic scheme, a copy drawn with 0.3 sits one pixel
                                    // down-right and a full copy drawn with 1.0 sits one pixel
                                    // up-left. This gives the highlighted image a raised look over
                                    // its faint copy.
                                    DrawingHelper.DrawImage(g, image, imageOrigin.X + 1, imageOrigin.Y + 1, imageSize.Width, imageSize.Height, 0.3f, RotateFlipType.RotateNoneFlipNone);
                                    DrawingHelper.DrawImage(g, image, imageOrigin.X - 1, imageOrigin.Y - 1, imageSize.Width, imageSize.Height, 1.0f, RotateFlipType.RotateNoneFlipNone);
                                }
                                else
                                {
                                    DrawingHelper.DrawImage(g, image, imageOrigin.X, imageOrigin.Y, imageSize.Width, imageSize.Height, 1.0f, RotateFlipType.RotateNoneFlipNone);
                                }
                            }
                        }
                        else
                        {
                            if (colorScheme.ColorSchemeType == WindowsColorSchemeType.WindowsClassic)
                            {
                                // An image in a plain, unhighlighted item under the classic scheme
                                // is drawn with 0.7 in place of the 1.0 used by the other schemes.
                                DrawingHelper.DrawImage(g, image, imageOrigin.X, imageOrigin.Y, imageSize.Width, imageSize.Height, 0.7f, RotateFlipType.RotateNoneFlipNone);
                            }
                            else
                            {
                                DrawingHelper.DrawImage(g, image, imageOrigin.X, imageOrigin.Y, imageSize.Width, imageSize.Height, 1.0f, RotateFlipType.RotateNoneFlipNone);
                            }
                        }
                    }
                    // Entering here needs text or a shortcut. Base.Text is drawn even when empty,
                    // and the shortcut is added only when one is set and shown.
                    if (!string.IsNullOrEmpty(base.Text) || !string.IsNullOrEmpty(this.ShortcutText))
                    {
                        // The text starts two gaps past the column and stops a column's width
                        // short of the right edge. Example: width 200, column 24, gap 4 gives a
                        // left offset of 32 and a width of 200 − 48 − 8 = 144.
                        Rectangle textBounds = new Rectangle(e.Bounds.Left + columnWidth + 2 * gap, e.Bounds.Top, e.Bounds.Width - 2 * columnWidth - 2 * gap, e.Bounds.Height);

                        stringFormat = QuaneniaSoftware.UI.WinForms.Drawing.DrawingHelper.GetStringFormat(StringAlignment.Near, StringAlignment.Center, StringTrimming.None, false, false);
                        try
                        {
                            stringFormat.HotkeyPrefix = HotkeyPrefix.Show;
                            DrawingHelper.DrawString(g, base.Text, labelFont, labelForeColor, (RectangleF)textBounds, stringFormat);

                            // The shortcut is drawn in the same rectangle with Far alignment, so
                            // it sits at the right end of the text area while the label stays on
                            // the left.
                            if (this.ShowShortcut && (this.Shortcut != System.Windows.Forms.Shortcut.None))
                            {
                                stringFormat.Alignment = StringAlignment.Far;
                                DrawingHelper.DrawString(g, this.ShortcutText, labelFont, labelForeColor, (RectangleF)textBounds, stringFormat);
                            }
                        }
                        finally
                        {
                            if (stringFormat != null) stringFormat.Dispose();
                        }
                    }
                }
            }
            labelFont.Dispose();
        }

        /// <summary>
        /// Reports each item's size to WinForms. It uses the same scale factors, font, image size
        /// and gaps as OnDrawItem, so the sizes match what OnDrawItem paints.
        /// </summary>
        protected override void OnMeasureItem(MeasureItemEventArgs e)
        {
            // The base handler runs first, and then its values for height and width are replaced
            // below.
            base.OnMeasureItem(e);

            // Get scale factors
            SizeF autoScaleFactor = GetAutoScaleFactor();
            SizeF defaultScaleFactor = (this.CanAutoScaleImage ? autoScaleFactor : DrawingHelper.UnscaledFactor);

            // Calculate appropriate default size
            StringFormat format = QuaneniaSoftware.UI.WinForms.Drawing.DrawingHelper.GetStringFormat(StringAlignment.Near, StringAlignment.Near, StringTrimming.None, false, false);
            try
            {
                format.HotkeyPrefix = HotkeyPrefix.Show;
                using (Font font = DpiHelper.AutoScaleFont(SystemInformation.MenuFont, autoScaleFactor))
                {
                    if (this.Parent is MainMenu)
                    {
                        // A bar item is the font height plus a scaled 8 tall, and its measured
                        // text plus a scaled 6 wide.
                        e.ItemHeight = font.Height + DpiHelper.ScaleInt32(8, autoScaleFactor);
                        e.ItemWidth = DrawingHelper.MeasureString(e.Graphics, base.Text, font, format).Width + DpiHelper.ScaleInt32(6, autoScaleFactor);
                    }
                    else if (base.Text == "-")
                    {
                        // A separator is a fixed scaled 3 × 20, enough to hold the line drawn at
                        // Top + 1.
                        e.ItemHeight = DpiHelper.ScaleInt32(3, autoScaleFactor);
                        e.ItemWidth = DpiHelper.ScaleInt32(20, autoScaleFactor);
                    }
                    else
                    {
                        Size imageSize = DpiHelper.ScaleSize(GetImageContentSize(), defaultScaleFactor);
                        int gap = DpiHelper.ScaleInt32(4, autoScaleFactor);

                        // The row fits whichever is taller, the text or the image with a gap above
                        // and below. Example: a font height of 15 with 4 added gives 19, and a
                        // 16-high image with two gaps of 4 gives 24, so the row is 24.
                        e.ItemHeight = Math.Max(font.Height + DpiHelper.ScaleInt32(4, autoScaleFactor), imageSize.Height + 2 * gap);
                        // Four gaps match the layout in OnDrawItem: two around the image in the
                        // column and two before the text, plus a scaled 20 on the right. Example:
                        // text 60, image 16, gap 4 gives 60 + 16 + 16 + 20 = 112.
                        e.ItemWidth = DrawingHelper.MeasureString(e.Graphics, base.Text, font, format).Width + imageSize.Width + 4 * gap + DpiHelper.ScaleInt32(20, autoScaleFactor);
                        if (this.ShowShortcut)
                        {
                            if (this.Shortcut != System.Windows.Forms.Shortcut.None)
                            {
                                // The shortcut adds a scaled 10 of spacing plus its own measured
                                // width, measured from the same ShortcutText that OnDrawItem
                                // draws.
                                e.ItemWidth = e.ItemWidth + DpiHelper.ScaleInt32(10, autoScaleFactor) + DrawingHelper.MeasureString(e.Graphics, this.ShortcutText, font, format).Width;
                            }
                        }
                    }
                }
            }
            finally
            {
                if (format != null) format.Dispose();
            }
        }

        #endregion

        #region Methods

        // Gets the colors to use to draw the control in its current state
        private QuaneniaSoftware.UI.WinForms.Drawing.IWindowsColorScheme GetColorScheme()
        {
            // The main menu is checked before the context menu, and the first owner-draw menu
            // found supplies its resolved scheme. Any exception thrown while looking up the menus
            // is swallowed, and the default scheme is returned, as it is for menus of other types.
            try
            {
                // Check if the Menu item (or Menu) is set to the OwnerDrawMainMenu
                OwnerDrawMainMenu ownerDrawMainMenu = this.GetMainMenu() as OwnerDrawMainMenu;
                if (ownerDrawMainMenu != null) return ownerDrawMainMenu.ColorSchemeResolved;

                // Or OwnerDrawContextMenu
                OwnerDrawContextMenu ownerDrawContextMenu = this.GetContextMenu() as OwnerDrawContextMenu;
                if (ownerDrawContextMenu != null) return ownerDrawContextMenu.ColorSchemeResolved;
            }
            catch
            {
                // If this fails, there may not be a Menu assigned so move on to assume we want the default
            }

            return WindowsColorScheme.WindowsDefault;
        }

        /// <summary>
        /// The six points trace a tick in unscaled units, 7 wide and 6 tall once stroked. It runs
        /// down from (0,2) to (2,4), up to (6,0), then back one unit lower. The shape is filled and
        /// outlined in the same text color, so the one-unit band stays solid at any scale.
        /// </summary>
        private void DrawCheckMark(Graphics g, QuaneniaSoftware.UI.WinForms.Drawing.IWindowsColorScheme windowsColorScheme, int x, int y, SizeF defaultScaleFactor)
        {
            PointF[] points = new PointF[] {
                new PointF(x + 0.0f * defaultScaleFactor.Width, y + 2.0f * defaultScaleFactor.Height),
                new PointF(x + 2.0f * defaultScaleFactor.Width, y + 4.0f * defaultScaleFactor.Height),
                new PointF(x + 6.0f * defaultScaleFactor.Width, y + 0.0f * defaultScaleFactor.Height),
                new PointF(x + 6.0f * defaultScaleFactor.Width, y + 1.0f * defaultScaleFactor.Height),
                new PointF(x + 2.0f * defaultScaleFactor.Width, y + 5.0f * defaultScaleFactor.Height),
                new PointF(x + 0.0f * defaultScaleFactor.Width, y + 3.0f * defaultScaleFactor.Height)};

            using (SolidBrush backBrush = new SolidBrush(windowsColorScheme.BarButtonText))
            {
                g.FillPolygon(backBrush, points);
                using (Pen borderPen = new Pen(windowsColorScheme.BarButtonText))
                {
                    g.DrawPolygon(borderPen, points);
                }
            }
        }

        private SizeF GetAutoScaleFactor()
        {
            // A menu item has no window of its own; the DPI is that of the form or control that shows its menu.
            Control owner = (Control)GetMainMenu()?.GetForm() ?? GetContextMenu()?.SourceControl;
            // The cast applies only to the main menu's form. When there is no main menu or it has
            // no form, the context menu's source control is tried, and the system DPI scale is
            // used when both are missing.
            return (owner != null) ? DpiHelper.GetDpiScale(owner) : DpiHelper.GetSystemDpiScale();
        }

        private Image GetImage()
        {
            // A directly assigned image wins, and ImageIndex is consulted only when no image is
            // set.
            if (m_image != null) return m_image;
            if (m_imageIndex != -1)
            {
                ImageList imageList = GetImageList();
                // The list comes only from an owning owner-draw menu, so an item with an index but
                // no such menu shows no image.
                if (imageList != null) return imageList.Images[m_imageIndex];
            }
            return null;
        }

        private ImageList GetImageList()
        {
            try
            {
                // Check if the Menu item (or Menu) is set to the OwnerDrawMainMenu
                OwnerDrawMainMenu ownerDrawMainMenu = this.GetMainMenu() as OwnerDrawMainMenu;
                // A main menu with no list falls through to the context menu check, while a
                // context menu's list is returned as it stands, even when null.
                if ((ownerDrawMainMenu != null) && (ownerDrawMainMenu.ImageList != null)) return ownerDrawMainMenu.ImageList;

                // Or OwnerDrawContextMenu
                OwnerDrawContextMenu ownerDrawContextMenu = this.GetContextMenu() as OwnerDrawContextMenu;
                if (ownerDrawContextMenu != null) return ownerDrawContextMenu.ImageList;
            }
            catch
            {
                // If this fails, there may not be a Menu assigned so move on to assume we want the default
            }

            return null;
        }

        private Size GetImageContentSize()
        {
            // Determine size for image
            Image image = GetImage();
            // Without an image, the column still reserves the list's image size, or 16×16 with no
            // list. Items with and without images therefore share one column width, and their text
            // lines up.
            if (image == null)
                return ((GetImageList() != null) ? GetImageList().ImageSize : new Size(16, 16));
            else
                return image.Size;
        }

        #endregion

        #region Properties

        // Gets or sets whether drawn images can auto-scale based on DPI
        [DefaultValue(true), Description("Whether drawn images can auto-scale based on DPI."), Category("Appearance")]
        public bool CanAutoScaleImage
        {
            get
            {
                return m_canAutoScaleImage;
            }
            set
            {
                m_canAutoScaleImage = value;
            }
        }

        // Gets or sets the image to display on the menu item
        [DefaultValue((string)null), Description("The image to display on the menu item."), Category("Appearance")]
        public Image Image
        {
            get
            {
                return m_image;
            }
            set
            {
                m_image = value;
            }
        }

        // Gets or sets the index of an image within the ImageList
        [DefaultValue(-1), Description("The index of an image within the ImageList."), Category("Appearance")]
        public int ImageIndex
        {
            get
            {
                return m_imageIndex;
            }
            set
            {
                m_imageIndex = value;
            }
        }

        // Gets the text of the shortcut
        public string ShortcutText
        {
            get
            {
                // Both OnDrawItem and OnMeasureItem use this text, so the drawn shortcut and the
                // measured width agree.
                return DrawingHelper.GetShortcutTextFromShortcut(this.Shortcut);
            }
        }

        #endregion
    }
}
