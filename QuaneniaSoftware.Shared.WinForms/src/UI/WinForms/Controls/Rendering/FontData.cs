/*
 * Wraps a GDI+ Font together with pixel metrics computed at the system DPI, a GDI font handle
 * created on first use and a script cache handle, and releases all three on Dispose. The
 * constructor derives ascent, descent and leadings from the family's design-unit metrics. It then
 * selects the handle into a screen device context to read two font-table values for a vertical
 * alignment offset. FitToHeight swaps an instance for a smaller one, and equality and hashing
 * follow the wrapped Font.
 */
using System;
using System.Drawing;
using QuaneniaSoftware.UI.WinForms.Drawing;
using System.Drawing.Text;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Drawing.Drawing2D;

namespace QuaneniaSoftware.UI.WinForms.Controls.Rendering
{
	public partial class FontData : DisposableObject
	{
        /// <summary>
        /// Carries only the device context handle, which is passed by ref to the font table
        /// readers.
        /// </summary>
        [StructLayout(LayoutKind.Auto)]
        private struct TEXTMETRIC
        {
            public IntPtr hdc;
        }

        /// <summary>
        /// Sets VerticalAlignmentOffset to the difference of two 16-bit font-table values times
        /// scaleFactor, but only if both reads succeed and the first value differs from ascent;
        /// otherwise the offset stays 0.
        /// </summary>
        private void OnScreenTextMetrics(float scaleFactor, int ascent)
        {
            var textMetric = new TEXTMETRIC();
            textMetric.hdc = NativeMethods.GetDC(IntPtr.Zero);

            var oldObject = NativeMethods.SelectObject(textMetric.hdc, HFont);
            try
            {
                ushort NOBASELINEOFFSET;
                short OLDRESERVED = 0;
                bool successful = TryGetFontTableUInt16(0x322F534Fu, 0x4au, out NOBASELINEOFFSET, ref textMetric) &&
                    ascent != NOBASELINEOFFSET && TryGetFontTableInt16(0x322F534Fu, 0x44u, out OLDRESERVED, ref textMetric);
                if (successful)
                    VerticalAlignmentOffset = (OLDRESERVED - NOBASELINEOFFSET) * scaleFactor;
            }
            finally
            {
                // The previous object is selected back before ReleaseDC so the HFONT is not left
                // selected in the released DC.
                NativeMethods.SelectObject(textMetric.hdc, oldObject);
                NativeMethods.ReleaseDC(IntPtr.Zero, textMetric.hdc);
            }
        }


        /// <summary>
        /// Extra pixel added to Ascent, InternalLeading and Height in the constructor, but not to
        /// Descent.
        /// </summary>
        public const int AdditionalAscent = 1;

        public FontData(string fontFamilyName, float fontSize, FontStyle fontStyle)
		{
            var font = new Font(fontFamilyName, fontSize, fontStyle);
            this.Font = font;

            var fontFamily = font.FontFamily;

            int emHeight = fontFamily.GetEmHeight(fontStyle);
            this.SystemDeviceDpi = DpiHelper.GetSystemDeviceDpi();

            // Converts design units to pixels, with points times dpi/72; for example 9 pt, em
            // height 2048 and 96 dpi give 9/2048*96/72 ≈ 0.00586, so a cell ascent of 1854 becomes
            // about 10.86 px.
            var scaleFactor = font.Size / emHeight * (this.SystemDeviceDpi / 72f);

            var cellAscent = fontFamily.GetCellAscent(fontStyle);
            var cellDescent = fontFamily.GetCellDescent(fontStyle);

            int cellTotal = cellAscent + cellDescent;

            int lineSpacing = fontFamily.GetLineSpacing(fontStyle);
            this.Ascent = cellAscent * scaleFactor;
            this.Descent = cellDescent * scaleFactor;
            // Internal leading is the part of the cell beyond the em square; external leading is
            // the line spacing beyond the cell.
            this.InternalLeading = (cellTotal - emHeight) * scaleFactor;
            this.ExternalLeading = (lineSpacing - cellTotal) * scaleFactor;
            this.Height = font.Height;
            this.Ascent += AdditionalAscent;
            this.InternalLeading += AdditionalAscent;
            this.Height = this.Height + AdditionalAscent;

            // Must follow the Font assignment, because HFont builds its handle from Font.
            OnScreenTextMetrics(scaleFactor, cellAscent);

            // Cached so the hash stays available after Dispose clears Font, and so it agrees with
            // Equals, which compares Fonts.
            this.myHashCode = font.GetHashCode();
		}


        public float Ascent
        {
            get
            {
                return myAscent;
            }
            private set
            {
                myAscent = value;
            }
        }

        public float Descent
        {
            get
            {
                return myDescent;
            }
            private set
            {
                myDescent = value;
            }
        }


        /// <summary>
        /// Each resource is reset after release, so a second call finds nothing to free.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (ScriptCache != IntPtr.Zero)
            {
                var tempScriptCache = ScriptCache;
                NativeMethods.ScriptFreeCache(ref tempScriptCache);
                ScriptCache = IntPtr.Zero;
            }
            if (myHFont != IntPtr.Zero)
            {
                NativeMethods.DeleteObject(myHFont);
                myHFont = IntPtr.Zero;
            }
            if (Font != null)
            {
                Font.Dispose();
                Font = null;
            }
        }

		public override bool Equals(object obj)
		{
            var otherFontData = obj as FontData;
			if (otherFontData != null)
				return Font.Equals(otherFontData.Font);
			return false;
		}

        public float ExternalLeading
        {
            get
            {
                return myExternalLeading;
            }
            private set
            {
                myExternalLeading = value;
            }
        }


        /// <summary>
        /// Returns this when Height fits or Font.Size is at most 6. Otherwise it disposes this
        /// instance and returns a new one, so callers must replace their reference. The loop body
        /// returns or breaks on its first pass.
        /// </summary>
        public FontData FitToHeight(float maxHeight)
        {
            while (Height > maxHeight)
            {
                if (Font.Size > 6)
                {
                    var fontStyle = Font.Style;
                    var fontFamily = Font.FontFamily;
                    var emHeight = fontFamily.GetEmHeight(fontStyle);
                    var lineSpacing = fontFamily.GetLineSpacing(fontStyle);
                    // Picks the size whose line spacing in pixels is maxHeight - 1; for example
                    // maxHeight 13, line spacing 2355, em height 2048 and 96 dpi give 12 / 3140 *
                    // 2048 ≈ 7.83 pt.
                    var fontSize = (maxHeight - 1) / (lineSpacing * (SystemDeviceDpi / 72f)) * emHeight;
                    var newFontData = new FontData(Font.Name, fontSize, fontStyle);
                    Dispose();
                    return newFontData;
                }
                else
                    break;
            }

            return this;
        }


        public Font Font
        {
            get
            {
                return myFont;
            }
            private set
            {
                myFont = value;
            }
        }

		public override int GetHashCode()
		{
			return myHashCode;
		}


        /// <summary>
        /// Created on first use and owned by this object; Dispose deletes it.
        /// </summary>
        public IntPtr HFont
        {
            get
            {
                if (myHFont == IntPtr.Zero)
                    myHFont = Font.ToHfont();
                return myHFont;
            }
        }

        public int Height
        {
            get
            {
                return myHeight;
            }
            private set
            {
                myHeight = value;
            }
        }

        public float InternalLeading
        {
            get
            {
                return myInternalLeading;
            }
            private set
            {
                myInternalLeading = value;
            }
        }

        /// <summary>
        /// Any nonzero handle stored here is freed with ScriptFreeCache in Dispose.
        /// </summary>
        public IntPtr ScriptCache
        {
            get
            {
                return myScriptCache;
            }
            set
            {
                myScriptCache = value;
            }
        }

        public int SystemDeviceDpi
        {
            get
            {
                return mySystemDeviceDpi;
            }
            private set
            {
                mySystemDeviceDpi = value;
            }
        }

        public float VerticalAlignmentOffset
        {
            get
            {
                return myVerticalAlignmentOffset;
            }
            private set
            {
                myVerticalAlignmentOffset = value;
            }
        }

        private float myAscent;
        private float myDescent;
        private float myExternalLeading;
        private Font myFont;
        private int myHashCode;
        private IntPtr myHFont;
        private int myHeight;
        private float myInternalLeading;
        private IntPtr myScriptCache = IntPtr.Zero;
        private int mySystemDeviceDpi;
        private float myVerticalAlignmentOffset;

    }
}
