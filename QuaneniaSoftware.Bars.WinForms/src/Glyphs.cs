/*
 * Hands out shared glyph objects that are created lazily. Each static property checks its backing
 * field and, on its first read, builds the matching nested glyph with a fixed direction and
 * spacing, stores it, and returns that same object on every later read. The nested glyph classes
 * are private, so code outside Glyphs reaches them only as the base Glyph type through these
 * properties. The class is abstract and has only static members, so it is never instantiated.
 */
using System.Windows.Forms;
using QuaneniaSoftware.UI.WinForms.Drawing;

namespace QuaneniaSoftware.UI.WinForms.Controls.Bars {
    internal abstract partial class Glyphs {
        /// <summary>
        /// Each backing field stays null until its property is first read. Nothing in this class
        /// clears them afterwards, so one glyph object per field is reused for every draw.
        /// </summary>
        private static Glyph check;

        public static Glyph Check {
            // When the field is already set, ?? returns it. Otherwise the parenthesised assignment
            // stores the new glyph and also yields it as the result, so the first read both
            // creates and caches the object.
            get { return check ?? (check = new CheckGlyph()); }
        }

        private static Glyph close;

        public static Glyph Close {
            get { return close ?? (close = new CloseGlyph()); }
        }

        private static Glyph extraLargeDownArrow;

        public static Glyph ExtraLargeDownArrow {
            // Each arrow size family gets four separate instances, one per direction, because a
            // glyph's direction is fixed at construction and cannot be changed on a shared object.
            get { return extraLargeDownArrow ?? (extraLargeDownArrow = new ExtraLargeArrowGlyph(ArrowDirection.Down)); }
        }

        private static Glyph extraLargeLeftArrow;

        public static Glyph ExtraLargeLeftArrow {
            get { return extraLargeLeftArrow ?? (extraLargeLeftArrow = new ExtraLargeArrowGlyph(ArrowDirection.Left)); }
        }

        private static Glyph extraLargeRightArrow;

        public static Glyph ExtraLargeRightArrow {
            get { return extraLargeRightArrow ?? (extraLargeRightArrow = new ExtraLargeArrowGlyph(ArrowDirection.Right)); }
        }

        private static Glyph extraLargeUpArrow;

        public static Glyph ExtraLargeUpArrow {
            get { return extraLargeUpArrow ?? (extraLargeUpArrow = new ExtraLargeArrowGlyph(ArrowDirection.Up)); }
        }

        private static Glyph largeDownArrow;

        public static Glyph LargeDownArrow {
            get { return largeDownArrow ?? (largeDownArrow = new LargeArrowGlyph(ArrowDirection.Down)); }
        }

        private static Glyph largeLeftArrow;

        public static Glyph LargeLeftArrow {
            get { return largeLeftArrow ?? (largeLeftArrow = new LargeArrowGlyph(ArrowDirection.Left)); }
        }

        private static Glyph largeRightArrow;

        public static Glyph LargeRightArrow {
            get { return largeRightArrow ?? (largeRightArrow = new LargeArrowGlyph(ArrowDirection.Right)); }
        }

        private static Glyph largeUpArrow;

        public static Glyph LargeUpArrow {
            get { return largeUpArrow ?? (largeUpArrow = new LargeArrowGlyph(ArrowDirection.Up)); }
        }

        private static Glyph mdiMinimize;

        public static Glyph MdiMinimize {
            // The MDI minimize and restore glyphs take no constructor arguments, so each property
            // holds a single parameterless instance.
            get { return mdiMinimize ?? (mdiMinimize = new MdiMinimizeGlyph()); }
        }

        private static Glyph mdiRestore;

        public static Glyph MdiRestore {
            get { return mdiRestore ?? (mdiRestore = new MdiRestoreGlyph()); }
        }

        private static Glyph mediumDownArrow;

        public static Glyph MediumDownArrow {
            get { return mediumDownArrow ?? (mediumDownArrow = new MediumArrowGlyph(ArrowDirection.Down)); }
        }

        private static Glyph mediumLeftArrow;

        public static Glyph MediumLeftArrow {
            get { return mediumLeftArrow ?? (mediumLeftArrow = new MediumArrowGlyph(ArrowDirection.Left)); }
        }

        private static Glyph mediumRightArrow;

        public static Glyph MediumRightArrow {
            get { return mediumRightArrow ?? (mediumRightArrow = new MediumArrowGlyph(ArrowDirection.Right)); }
        }

        private static Glyph mediumUpArrow;

        public static Glyph MediumUpArrow {
            get { return mediumUpArrow ?? (mediumUpArrow = new MediumArrowGlyph(ArrowDirection.Up)); }
        }

        private static Glyph office2003OptionsDown;

        public static Glyph Office2003OptionsDown {
            // Office2003 options arrows use a spacing of 1, while the plain options arrows below
            // use 2. With OptionsArrowGlyph's size rule of 4 plus spacing, Office2003OptionsDown
            // is 5 by 5 and OptionsDown is 5 by 6.
            get { return office2003OptionsDown ?? (office2003OptionsDown = new OptionsArrowGlyph(ArrowDirection.Down, 1)); }
        }

        private static Glyph office2003OptionsLeft;

        public static Glyph Office2003OptionsLeft {
            get { return office2003OptionsLeft ?? (office2003OptionsLeft = new OptionsArrowGlyph(ArrowDirection.Left, 1)); }
        }

        private static Glyph office2003OptionsOverflowDown;

        public static Glyph Office2003OptionsOverflowDown {
            // The overflow spacing is the other way round: Office2003 overflow arrows use 2 and
            // the plain ones use 1. Under OverflowArrowsGlyph's rule,
            // Office2003OptionsOverflowDown is 3 by 6 and OptionsOverflowDown is 3 by 5.
            get { return office2003OptionsOverflowDown ?? (office2003OptionsOverflowDown = new OverflowArrowsGlyph(ArrowDirection.Down, 2)); }
        }

        private static Glyph office2003OptionsOverflowRight;

        public static Glyph Office2003OptionsOverflowRight {
            get { return office2003OptionsOverflowRight ?? (office2003OptionsOverflowRight = new OverflowArrowsGlyph(ArrowDirection.Right, 2)); }
        }

        private static Glyph optionsDown;

        public static Glyph OptionsDown {
            // Options arrows are offered only for Down and Left. The Up and Right cases in
            // OptionsArrowGlyph are reached only through other code that constructs it.
            get { return optionsDown ?? (optionsDown = new OptionsArrowGlyph(ArrowDirection.Down, 2)); }
        }

        private static Glyph optionsLeft;

        public static Glyph OptionsLeft {
            get { return optionsLeft ?? (optionsLeft = new OptionsArrowGlyph(ArrowDirection.Left, 2)); }
        }

        private static Glyph optionsOverflowDown;

        public static Glyph OptionsOverflowDown {
            get { return optionsOverflowDown ?? (optionsOverflowDown = new OverflowArrowsGlyph(ArrowDirection.Down, 1)); }
        }

        private static Glyph optionsOverflowLeft;

        public static Glyph OptionsOverflowLeft {
            // This left overflow glyph with spacing 1 is 5 by 3, with its second head starting
            // three columns after the first.
            get { return optionsOverflowLeft ?? (optionsOverflowLeft = new OverflowArrowsGlyph(ArrowDirection.Left, 1)); }
        }

        private static Glyph optionsOverflowRight;

        public static Glyph OptionsOverflowRight {
            get { return optionsOverflowRight ?? (optionsOverflowRight = new OverflowArrowsGlyph(ArrowDirection.Right, 1)); }
        }

        private static Glyph smallDownArrow;

        public static Glyph SmallDownArrow {
            // The small arrows are the 5 by 3 and 3 by 5 family, again with one cached instance
            // per direction.
            get { return smallDownArrow ?? (smallDownArrow = new SmallArrowGlyph(ArrowDirection.Down)); }
        }

        private static Glyph smallLeftArrow;

        public static Glyph SmallLeftArrow {
            get { return smallLeftArrow ?? (smallLeftArrow = new SmallArrowGlyph(ArrowDirection.Left)); }
        }

        private static Glyph smallRightArrow;

        public static Glyph SmallRightArrow {
            get { return smallRightArrow ?? (smallRightArrow = new SmallArrowGlyph(ArrowDirection.Right)); }
        }

        private static Glyph smallUpArrow;

        public static Glyph SmallUpArrow {
            get { return smallUpArrow ?? (smallUpArrow = new SmallArrowGlyph(ArrowDirection.Up)); }
        }
    }
}
