/*
 * Declares the Win32 entry points (GDI in Gdi32.dll, device-context and rectangle fill calls in
 * user32.dll, and Uniscribe shaping in usp10.dll) plus the structures and constants they marshal.
 * Uniscribe text flows itemize, shape, place, then draw: ScriptItemizeOpenType yields
 * SCRIPT_ITEMs, ScriptShapeOpenType turns each item into glyphs and a cluster map,
 * ScriptPlaceOpenType computes advances and offsets, and ScriptTextOut paints them. Those calls
 * share a script cache handle passed by ref as psc, which ScriptFreeCache releases once drawing
 * with that font is done. GDI handles from the Create calls are released with DeleteObject or
 * DeleteDC, and a GetDC result with ReleaseDC.
 */
using System;
using System.Runtime.InteropServices;

namespace QuaneniaSoftware.UI.WinForms.Controls.Rendering
{
	#region NativeMethods Struct Definitions

	/// <summary>
	/// Container for native methods.
	/// </summary>
	internal class NativeMethods
	{
        /// <summary>
        /// Parameters for AlphaBlend: BlendOp takes AC_SRC_OVER, BlendFlags stays 0,
        /// SourceConstantAlpha scales the whole source (255 leaves it unchanged), and AlphaFormat
        /// AC_SRC_ALPHA makes GDI use the premultiplied per-pixel alpha of the source bitmap.
        /// </summary>
        public struct BLENDFUNCTION
        {
            public byte BlendOp;
            public byte BlendFlags;
            public byte SourceConstantAlpha;
            public byte AlphaFormat;

            public BLENDFUNCTION(byte op, byte flags, byte alpha, byte format)
            {
                BlendOp = op;
                BlendFlags = flags;
                SourceConstantAlpha = alpha;
                AlphaFormat = format;
            }
        }

        /// <summary>
        /// Glyph metrics filled by ScriptPlaceOpenType: abcA is the leading bearing, abcB the inked
        /// width, abcC the trailing bearing; their sum is the run's advance, e.g. A=1, B=8, C=2
        /// gives 11.
        /// </summary>
        public struct ABC
        {
            public int abcA;
            public int abcB;
            public int abcC;
        }

        /// <summary>
        /// Bitmap header fields laid out flat and followed by one inline color-table entry, so the
        /// structure carries exactly one palette slot. A positive biHeight describes bottom-up rows
        /// and a negative one top-down rows.
        /// </summary>
        public struct BITMAPINFO
        {
            public int biSize;
            public int biWidth;
            public int biHeight;
            public short biPlanes;
            public short biBitCount;
            public int biCompression;
            public int biSizeImage;
            public int biXPelsPerMeter;
            public int biYPelsPerMeter;
            public int biClrUsed;
            public int biClrImportant;

            public byte rgbBlue;
            public byte rgbGreen;
            public byte rgbRed;
            public byte rgbReserved;
        }

        /// <summary>
        /// AC_SRC_ALPHA goes into AlphaFormat and AC_SRC_OVER into BlendOp of BLENDFUNCTION.
        /// </summary>
        public const int AC_SRC_ALPHA = 0x1;
        public const int AC_SRC_OVER = 0;

		/// <summary>
		/// The managed name AlphaBlend binds to the GdiAlphaBlend export of Gdi32.dll; the blend
		/// structure is passed by value.
		/// </summary>
		[DllImport("Gdi32.dll", EntryPoint = "GdiAlphaBlend")]
		public static extern bool AlphaBlend(IntPtr hdcDest, int nXOriginDest, int nYOriginDest,
			int nWidthDest, int nHeightDest, IntPtr hdcSrc, int nXOriginSrc, int nYOriginSrc,
			int nWidthSrc, int nHeightSrc, BLENDFUNCTION blendFunction);

		[DllImport("Gdi32.dll")]
		public static extern bool BeginPath(IntPtr hdc);

		/// <summary>
		/// dwRop is a raster operation code such as SRCCOPY, which copies source pixels unchanged.
		/// </summary>
		[DllImport("Gdi32.dll")]
		public static extern bool BitBlt(IntPtr hdc, int nXDest, int nYDest, int nWidth,
			int nHeight, IntPtr hdcSrc, int nXSrc, int nYSrc, int dwRop);

		[DllImport("Gdi32.dll")]
		public static extern bool CloseFigure(IntPtr hdc);

		[DllImport("Gdi32.dll")]
		public static extern IntPtr CreateCompatibleDC(IntPtr hdc);

		/// <summary>
		/// CreateDIBSection writes the address of the pixel memory to ppvBits; that memory belongs
		/// to the returned bitmap and stays valid only until DeleteObject frees it.
		/// </summary>
		[DllImport("Gdi32.dll")]
		public static extern IntPtr CreateDIBSection(IntPtr hdc, [ In ] ref BITMAPINFO pbmi, uint iUsage, out IntPtr ppvBits, IntPtr hSection, uint dwOffset);

		/// <summary>
		/// Color arguments here and in CreateSolidBrush and SetTextColor are COLORREF values laid
		/// out as 0x00BBGGRR, so pure red is 0x000000FF.
		/// </summary>
		[DllImport("Gdi32.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
		public static extern IntPtr CreatePen(int fnPenStyle, int nWidth, int crColor);

		[DllImport("Gdi32.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
		public static extern IntPtr CreateRectRgn(int nLeft, int nTop, int nRight, int nBottom);

		[DllImport("Gdi32.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
		public static extern IntPtr CreateSolidBrush(int crColor);

		/// <summary>
		/// Memory DCs from CreateCompatibleDC are freed with DeleteDC, while DCs from GetDC go back
		/// through ReleaseDC instead.
		/// </summary>
		[DllImport("Gdi32.dll")]
		public static extern bool DeleteDC(IntPtr hdc);

		[DllImport("Gdi32.dll")]
		public static extern bool DeleteObject(IntPtr hObject);

		[DllImport("Gdi32.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
		public static extern void Ellipse(IntPtr hdc, int nLeftRect, int nTopRect, int nRightRect, int nBottomRect);

		[DllImport("Gdi32.dll")]
		public static extern bool EndPath(IntPtr hdc);

		/// <summary>
		/// dwStyleCount and lpStyle give custom dash lengths; with other pen styles the count is 0
		/// and the array may be null.
		/// </summary>
		[DllImport("Gdi32.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
		public static extern IntPtr ExtCreatePen(int fnPenStyle, int nWidth, ref LOGBRUSH lplb, int dwStyleCount, [ System.Runtime.InteropServices.MarshalAs(UnmanagedType.LPArray) ] int[] lpStyle);

		[DllImport("Gdi32.dll")]
		public static extern bool FillPath(IntPtr hdc);

		/// <summary>
		/// RECT is a class, so passing it by value still marshals a pointer to its fields as the
		/// native call expects.
		/// </summary>
		[DllImport("user32.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
		public static extern void FillRect(IntPtr hdc, RECT lpRect, IntPtr hBrush);

		[DllImport("user32.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
		public static extern IntPtr GetDC(IntPtr hwnd);

        /// <summary>
        /// The buffer is passed by reference to its first byte, so callers pass ref array[0] and
        /// its length in cjBuffer; the return value is a byte count, or 0xFFFFFFFF on failure.
        /// </summary>
        [DllImport("Gdi32.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        public static extern uint GetFontData(IntPtr hdc, uint dwTable, uint dwOffset, ref byte pvBuffer, uint cjBuffer);

		[DllImport("Gdi32.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
		public static extern IntPtr GetStockObject(int fnObject);

		/// <summary>
		/// Bound explicitly to the wide-character export; len counts UTF-16 code units, not bytes.
		/// </summary>
		[DllImport("Gdi32.dll", EntryPoint = "GetTextExtentPoint32W")]
		public static extern int GetTextExtentPoint32(IntPtr hdc, [ MarshalAs(UnmanagedType.LPWStr) ] string str, int len, ref System.Drawing.Size size);

		[DllImport("Gdi32.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
		public static extern bool LineTo(IntPtr hdc, int x, int y);

		/// <summary>
		/// With MWT_IDENTITY the transform pointer is ignored, so IntPtr.Zero can be passed to
		/// reset the DC to the identity transform.
		/// </summary>
		[DllImport("Gdi32.dll")]
		public static extern bool ModifyWorldTransform(IntPtr hdc, IntPtr lpXForm, int mode);

		[DllImport("Gdi32.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
		public static extern bool MoveToEx(IntPtr hdc, int x, int y, IntPtr lpPoint);

		[DllImport("Gdi32.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
		public static extern void Rectangle(IntPtr hdc, int nLeftRect, int nTopRect, int nRightRect, int nBottomRect);

		[DllImport("user32.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
		public static extern int ReleaseDC(IntPtr hwnd, IntPtr hdc);

		[DllImport("Gdi32.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
		public static extern void RoundRect(IntPtr hdc, int nLeftRect, int nTopRect, int nRightRect, int nBottomRect, int width, int height);

		[DllImport("Gdi32.dll")]
		public static extern int SelectClipRgn(IntPtr hdc, IntPtr hrgn);

		/// <summary>
		/// Returns the object previously selected into the DC; it has to be selected back before
		/// the new object can be deleted.
		/// </summary>
		[DllImport("Gdi32.dll")]
		public static extern IntPtr SelectObject(IntPtr hdc, IntPtr hgdiObj);

		/// <summary>
		/// TRANSPARENT (1) keeps text output from filling the cell background.
		/// </summary>
		[DllImport("Gdi32.dll")]
		public static extern int SetBkMode(IntPtr hdc, int mode);

		[DllImport("Gdi32.dll")]
		public static extern int SetGraphicsMode(IntPtr hdc, int iMode);

		[DllImport("Gdi32.dll")]
		public static extern int SetTextColor(IntPtr hdc, int color);

		/// <summary>
		/// World transforms take effect only after SetGraphicsMode has put the DC in GM_ADVANCED.
		/// </summary>
		[DllImport("Gdi32.dll")]
		public static extern bool SetWorldTransform(IntPtr hdc, XFORM lpXForm);

		[DllImport("Gdi32.dll")]
		public static extern bool StrokePath(IntPtr hdc);

        /// <summary>
        /// Fills one SCRIPT_LOGATTR per character, so psla needs at least cChars entries.
        /// </summary>
        [DllImport("usp10.dll")]
        public static extern uint ScriptBreak([ In, MarshalAs(UnmanagedType.LPWStr) ] String pwcChars, [ In ] int cChars, [ In ] ref SCRIPT_ANALYSIS psa, [ In, Out ] SCRIPT_LOGATTR[] psla);

		[DllImport("usp10.dll")]
		public static extern uint ScriptFreeCache(ref IntPtr psc);

		[DllImport("usp10.dll")]
		public static extern uint ScriptGetFontProperties([ In ] IntPtr hdc, [ In, Out ] ref IntPtr psc, [ MarshalAs(UnmanagedType.Struct) ] out SCRIPT_FONTPROPERTIES sfp);

        /// <summary>
        /// Splits the text into runs of uniform script and direction; an extra terminal item is
        /// written so the length of item i is items[i+1].iCharPos - items[i].iCharPos, e.g.
        /// positions 0 and 5 give 5 characters.
        /// </summary>
        [DllImport("usp10.dll")]
        public static extern uint ScriptItemizeOpenType([ In, MarshalAs(UnmanagedType.LPWStr) ] String wszText, [ In ] Int32 wszLength, [ In ] Int32 cMaxItems, [ In ] ref SCRIPT_CONTROL psControl, [ In ] ref SCRIPT_STATE psState, [ In, Out ] SCRIPT_ITEM[] pItems, [ In, Out ] OPENTYPE_TAG[] pScriptTags, out Int32 pcItems);

		/// <summary>
		/// Converts per-run bidi levels into visual order maps; levels {0,1,1} reverse the two
		/// right-to-left runs, giving visual-to-logical {0,2,1}.
		/// </summary>
		[DllImport("usp10.dll")]
		public static extern uint ScriptLayout([ In ] int cRuns, [ In ] Byte[] pbLevel, [ In, Out ] int[] piVisualToLogical, [ In, Out ] int[] piLogicalToVisual);

        [DllImport("usp10.dll")]
        public static extern uint ScriptPlaceOpenType([ In ] IntPtr hdc, [ In, Out ] ref IntPtr psc, [ In, Out ] ref SCRIPT_ANALYSIS psa, [ In, MarshalAs(UnmanagedType.Struct) ] OPENTYPE_TAG tagScript, [ In, MarshalAs(UnmanagedType.Struct) ] OPENTYPE_TAG tagLangSys, [ In ] int[] rcRangeChars, [ In ] TEXTRANGE_PROPERTIES[] rpRangeProperties, [ In ] int cRanges, [ In, MarshalAs(UnmanagedType.LPWStr) ] string pwcChars, [ In ] UInt16[] pwLogClust, [ In ] SCRIPT_CHARPROP[] pCharProps, [ In ] int cChars, [ In ] UInt16[] pwGlyphs, [ In ] SCRIPT_GLYPHPROP[] pGlyphProps, [ In ] int cGlyphs, [ In, Out ] int[] piAdvance, [ In, Out ] GOFFSET[] pGoffset, [ In, Out ] ref ABC pABC);

        /// <summary>
        /// pwLogClust receives, for each character, the index of the first glyph of its cluster; if
        /// cMaxGlyphs is too small the call returns E_OUTOFMEMORY and the caller must enlarge the
        /// glyph buffers and retry.
        /// </summary>
        [DllImport("usp10.dll")]
        public static extern uint ScriptShapeOpenType([ In ] IntPtr hdc, [ In, Out ] ref IntPtr psc, [ In, Out ] ref SCRIPT_ANALYSIS psa, [ In, MarshalAs(UnmanagedType.Struct) ] OPENTYPE_TAG tagScript, [ In, MarshalAs(UnmanagedType.Struct) ] OPENTYPE_TAG tagLangSys, [ In ] int[] rcRangeChars, [ In ] TEXTRANGE_PROPERTIES[] rpRangeProperties, [ In ] int cRanges, [ In, MarshalAs(UnmanagedType.LPWStr) ] string pwcChars, [ In ] int cChars, [ In ] int cMaxGlyphs, [ In, Out ] UInt16[] pwLogClust, [ In, Out ] SCRIPT_CHARPROP[] pCharProps, [ In, Out ] UInt16[] pwOutGlyphs, [ In, Out ] SCRIPT_GLYPHPROP[] pOutGlyphProps, out int pcGlyphs);

		/// <summary>
		/// Glyph, advance and offset arrays are passed as ref to their first element, so callers
		/// pass ref glyphs[0], ref advances[0] and ref offsets[0]; piJustify and lprc may be
		/// IntPtr.Zero.
		/// </summary>
		[DllImport("usp10.dll")]
		public static extern uint ScriptTextOut (
            [In] IntPtr hdc,
            [In, Out] ref IntPtr psc,
            [In] int x,
            [In] int y,
            [In] uint fuOptions,
            [In] IntPtr lprc,
            [In] ref SCRIPT_ANALYSIS psa,
            [In] IntPtr pwcReserved,
            [In] int iReserved,
            [In] ref UInt16 pwGlyphs,
            [In] int cGlyphs,
            [In] ref int piAdvance,
            [In] IntPtr piJustify,
            [In] ref GOFFSET pGoffset);

		/// <summary>
		/// Uniscribe calls return HRESULTs as uint, compared against S_OK, E_OUTOFMEMORY, E_PENDING
		/// and USP_E_SCRIPT_NOT_IN_FONT below.
		/// </summary>
		public const int GM_COMPATIBLE = 1;
		public const int GM_ADVANCED = 2;
		public const uint E_OUTOFMEMORY = 0x8007000E;
		public const uint E_PENDING = 0x8000000A;
		/// <summary>
		/// HOLLOW_BRUSH and NULL_BRUSH share the value 5, so either name fetches the same stock
		/// object through GetStockObject.
		/// </summary>
		public const int HOLLOW_BRUSH = 5;
		public const int MWT_IDENTITY = 1;
		public const int NULL_BRUSH = 5;
		public const int NULL_PEN = 8;
		public const int PS_SOLID = 0;
		public const int PS_DOT = 2;
		public const int PS_DASHDOT = 3;
		public const int PS_ALTERNATE = 8;
		public const uint S_OK = 0;
		public const int SRCCOPY = 0x00CC0020;
		public const uint USP_E_SCRIPT_NOT_IN_FONT = 0x80040200;
		public const int TRANSPARENT = 1;

        public struct OPENTYPE_FEATURE_RECORD
        {
            public OPENTYPE_TAG tagFeature;
            public Int32 lParameter;
        }

        /// <summary>
        /// Holds a four-character OpenType tag packed into one 32-bit value.
        /// </summary>
        public struct OPENTYPE_TAG
        {
            public UInt32 tag;
        }

        [StructLayout(LayoutKind.Sequential)]
        internal class RECT
        {
            public int left;
            public int top;
            public int right;
            public int bottom;
            public RECT(System.Drawing.Rectangle rect)
            {
                this.left = rect.Left;
                this.top = rect.Top;
                this.bottom = rect.Bottom;
                this.right = rect.Right;
            }

            /// <summary>
            /// Floors left and top and ceilings right and bottom so the integer rectangle covers
            /// the whole float one: Left 1.5, Right 3.2 gives left 1, right 4.
            /// </summary>
            public RECT(System.Drawing.RectangleF rect)
            {
                this.right = (int)Math.Ceiling((double)rect.Right);
                this.bottom = (int)Math.Ceiling((double)rect.Bottom);
                this.left = (int)Math.Floor((double)rect.Left);
                this.top = (int)Math.Floor((double)rect.Top);
            }

            public RECT(int left, int top, int right, int bottom)
            {
                this.left = left;
                this.top = top;
                this.bottom = bottom;
                this.right = right;
            }

            /// <summary>
            /// Unlike the RectangleF overload, these casts truncate toward zero, so 1.9 becomes 1
            /// and -0.5 becomes 0.
            /// </summary>
            public RECT(float left, float top, float right, float bottom)
            {
                this.left = (int)left;
                this.top = (int)top;
                this.bottom = (int)bottom;
                this.right = (int)right;
            }

            /// <summary>
            /// Returns a string that represents the current <see cref="RECT"/> structure.
            /// </summary>
            public override string ToString()
            {
                return "{left: " + this.left.ToString() + ", top: " + this.top.ToString() + ", right: " + this.right.ToString() + ", bottom: " + this.bottom.ToString() + "}";
            }
        }

        public struct GOFFSET
        {
            public int du;
            public int dv;
        }

        public struct LOGBRUSH
        {
            public int lbStyle;
            public int lbColor;
            public IntPtr lbHatch;
        }

		/// <summary>
		/// The low 10 bits of fBitFields hold the script number and bit 0x400 the right-to-left
		/// flag; e.g. 0x0405 gives Script 5 and IsRightToLeft true.
		/// </summary>
		public struct SCRIPT_ANALYSIS
		{
			public ushort fBitFields;
			public SCRIPT_STATE s;
			
			public int Script {
                get { return (ushort)(fBitFields & 0x3FF); }
				// Clears the low 10 bits and ORs the new value in without masking it, so value
				// must stay within 0 to 1023 or it alters the flag bits above.
				set { fBitFields = (ushort)((fBitFields & ~0x3FF) | value); }
			}

            public bool IsRightToLeft {
                get { return (ushort)(fBitFields & 0x400) != 0; }
            }

            /// <summary>
            /// Script 0 is Uniscribe's undefined script, which shapes the run without
            /// script-specific rules.
            /// </summary>
            public void SetUndefinedScript()
            {
                this.Script = 0;
            }
		}

        /// <summary>
        /// ushort-sized to match the native per-character property; only bit 1 (fCanGlyphAlone) is
        /// exposed.
        /// </summary>
        public struct SCRIPT_CHARPROP {
            public enum CharPropFlags : ushort {
                fCanGlyphAlone = 1
            }
            CharPropFlags _flags;

            private static bool HasFlag(CharPropFlags flags, CharPropFlags flag)
            {
                return (flags & flag) != 0;
            }

            private static void SetFlag(bool value, ref CharPropFlags flags, CharPropFlags flag)
            {
                flags = ((value) ? flags | flag : flags & ~flag);
            }

            public bool fCanGlyphAlone { get { return HasFlag(_flags, CharPropFlags.fCanGlyphAlone); } set { SetFlag(value, ref _flags, CharPropFlags.fCanGlyphAlone); } }
        }

		/// <summary>
		/// wgBlank, wgDefault, wgInvalid and wgKashida are glyph indices the font uses for those
		/// roles, and iKashidaWidth is the kashida glyph's width.
		/// </summary>
		public struct SCRIPT_FONTPROPERTIES
		{
			public int cBytes;
			public short wgBlank;
			public short wgDefault;
			public short wgInvalid;
			public short wgKashida;
			public int iKashidaWidth;
		}

        public struct SCRIPT_ITEM
        {
            public int iCharPos; //The text position of the item in the run of text. 
            public SCRIPT_ANALYSIS a; //The analysis structure that was generated for the item. 
        }

        public struct SCRIPT_CONTROL
        {
            public uint fBitFields;
        }

        public struct SCRIPT_GLYPHPROP
        {
            public SCRIPT_VISATTR sva;
            public short reserved;
        }

		/// <summary>
		/// Per-character break data from ScriptBreak: bit 1 is soft break, bit 2 white space, bit 4
		/// character stop.
		/// </summary>
		public struct SCRIPT_LOGATTR
		{
			public byte fBitFields;

            public bool IsCharStop
            {
                get { return (this.fBitFields & 4) != 0; }
            }

            public bool IsWhiteSpace
            {
                get { return (this.fBitFields & 2) != 0; }
            }

            public bool IsSoftBreak
            {
                get { return (this.fBitFields & 1) != 0; }
            }

            /// <summary>
            /// Returns a string that represents the structure.
            /// </summary>
            public override string ToString()
            {
                // Lists the set flags comma-separated in a fixed order: fBitFields 5 gives
                // "{CharStop, SoftBreak}" and 0 gives "{}".
                System.Text.StringBuilder sb = new System.Text.StringBuilder("{");
                bool first = true;
                if (IsCharStop) {
                    sb.Append("CharStop");
                    first = false; 
                }
                if (IsWhiteSpace) {
                    if (first == false) sb.Append(", ");
                    sb.Append("WhiteSpace");
                    first = false; 
                }
                if (IsSoftBreak) {
                    if (first == false) sb.Append(", ");
                    sb.Append("SoftBreak");
                    first = false; 
                }
                sb.Append("}");
                return sb.ToString();
            }
		}

		public struct SCRIPT_STATE
		{
			public ushort fBitFields;

            /// <summary>
            /// The low 5 bits hold the embedding level (0 to 31), odd meaning right-to-left; e.g.
            /// 0x0021 gives 1.
            /// </summary>
            public byte BidiLevel {
                get { return (byte)(this.fBitFields & 0x1f); }
            }
		}

        /// <summary>
        /// Glyph attributes from shaping: bit 16 marks the first glyph of a cluster and bit 64 a
        /// glyph with no advance.
        /// </summary>
        public struct SCRIPT_VISATTR
        {
            public ushort fBitFields;

            public bool IsClusterStart {
                get { return (this.fBitFields & 16) != 0; }
            }

            public bool IsZeroWidth {
                get { return (this.fBitFields & 64) != 0; }
            }
        }

        /// <summary>
        /// Declared as a sequential class, so passing it to SetWorldTransform marshals a pointer to
        /// the six matrix elements. A point maps as x' = x*eM11 + y*eM21 + eDx and y' = x*eM12 +
        /// y*eM22 + eDy.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        internal class XFORM
        {
            public float eM11;
            public float eM12;
            public float eM21;
            public float eM22;
            public float eDx;
            public float eDy;

            public XFORM()
            {
            }
        }

        /// <summary>
        /// cotfRecords gives how many entries of potfRecords apply to the character range.
        /// </summary>
        public struct TEXTRANGE_PROPERTIES
        {
            public OPENTYPE_FEATURE_RECORD[] potfRecords;
            public Int32 cotfRecords;
        }

	}

	#endregion //NativeMethods Struct Definitions

}
