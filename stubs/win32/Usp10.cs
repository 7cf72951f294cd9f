using System;
using System.Drawing;
using System.Runtime.InteropServices;

namespace QuaneniaSoftware.Win32.StandIn
{

	/// <summary>
	/// A stand-in for Uniscribe (usp10) on Linux: text is one left-to-right item, each UTF-16 character is its own
	/// glyph (the glyph id is the character), advances are the widths System.Drawing measures in the selected font, and
	/// glyph runs are drawn as strings of their characters through System.Drawing.
	/// </summary>
	public static unsafe class Usp10
	{

		private const uint E_OUTOFMEMORY = 0x8007000E;
		private const uint E_PENDING = 0x8000000A;
		private const uint S_OK = 0;
		private const uint LatinScriptTag = 0x6E74616C;

		/// <summary>
		/// Returns the font to shape with: the one selected into the device context, which the script cache then
		/// remembers; without a device context, the one the cache remembers.
		/// </summary>
		private static Font FontFor(IntPtr hdc, IntPtr* cache)
		{
			if (hdc != IntPtr.Zero)
				*cache = Gdi32.ContextOf(hdc).Font;
			return *cache != IntPtr.Zero ? Gdi32.FontOf(*cache) : null;
		}

		public delegate uint ScriptItemizeOpenTypeHandler(IntPtr text, int length, int maxItems, IntPtr control, IntPtr state, IntPtr items, IntPtr tags, IntPtr count);

		/// <summary>
		/// Itemizes text as one left-to-right Latin item, followed by the closing item at the text's end.
		/// </summary>
		public static uint ScriptItemizeOpenType(IntPtr text, int length, int maxItems, IntPtr control, IntPtr state, IntPtr items, IntPtr tags, IntPtr count)
		{
			if (maxItems < 1)
				return E_OUTOFMEMORY;
			int* item = (int*)items;
			item[0] = 0;
			item[1] = 0;
			item[2] = length;
			item[3] = 0;
			((uint*)tags)[0] = LatinScriptTag;
			*(int*)count = 1;
			return S_OK;
		}

		public delegate uint ScriptShapeOpenTypeHandler(IntPtr hdc, IntPtr cache, IntPtr analysis, uint script, uint language, IntPtr rangeChars, IntPtr rangeProperties, int ranges, IntPtr chars, int charCount, int maxGlyphs, IntPtr clusters, IntPtr charProperties, IntPtr glyphs, IntPtr glyphProperties, IntPtr glyphCount);

		/// <summary>
		/// Shapes a run into one glyph per character; a low surrogate and a combining mark are zero-width glyphs of the
		/// cluster before them.
		/// </summary>
		public static uint ScriptShapeOpenType(IntPtr hdc, IntPtr cache, IntPtr analysis, uint script, uint language, IntPtr rangeChars, IntPtr rangeProperties, int ranges, IntPtr chars, int charCount, int maxGlyphs, IntPtr clusters, IntPtr charProperties, IntPtr glyphs, IntPtr glyphProperties, IntPtr glyphCount)
		{
			if (FontFor(hdc, (IntPtr*)cache) == null)
				return E_PENDING;
			if (maxGlyphs < charCount)
				return E_OUTOFMEMORY;
			char* text = (char*)chars;
			for (int i = 0; i < charCount; i++)
			{
				((ushort*)clusters)[i] = (ushort)i;
				((ushort*)charProperties)[i] = 1;
				((ushort*)glyphs)[i] = text[i];
				// SCRIPT_VISATTR: fClusterStart is bit 4, fZeroWidth bit 6.
				((ushort*)glyphProperties)[2 * i] = (ushort)(IsZeroWidth(text[i]) ? 64 : 16);
				((ushort*)glyphProperties)[2 * i + 1] = 0;
			}
			*(int*)glyphCount = charCount;
			return S_OK;
		}

		private static bool IsZeroWidth(char c)
		{
			if (char.IsLowSurrogate(c))
				return true;
			System.Globalization.UnicodeCategory category = char.GetUnicodeCategory(c);
			return category == System.Globalization.UnicodeCategory.NonSpacingMark || category == System.Globalization.UnicodeCategory.EnclosingMark;
		}

		public delegate uint ScriptPlaceOpenTypeHandler(IntPtr hdc, IntPtr cache, IntPtr analysis, uint script, uint language, IntPtr rangeChars, IntPtr rangeProperties, int ranges, IntPtr chars, IntPtr clusters, IntPtr charProperties, int charCount, IntPtr glyphs, IntPtr glyphProperties, int glyphCount, IntPtr advances, IntPtr offsets, IntPtr abc);

		/// <summary>
		/// Places glyphs: each advance is the growth of the run's width, as System.Drawing measures it, that the glyph
		/// brings, so the advances add up to the measured width of the run.
		/// </summary>
		public static uint ScriptPlaceOpenType(IntPtr hdc, IntPtr cache, IntPtr analysis, uint script, uint language, IntPtr rangeChars, IntPtr rangeProperties, int ranges, IntPtr chars, IntPtr clusters, IntPtr charProperties, int charCount, IntPtr glyphs, IntPtr glyphProperties, int glyphCount, IntPtr advances, IntPtr offsets, IntPtr abc)
		{
			Font font = FontFor(hdc, (IntPtr*)cache);
			if (font == null)
				return E_PENDING;
			char[] text = new char[glyphCount];
			for (int i = 0; i < glyphCount; i++)
				text[i] = (char)((ushort*)glyphs)[i];
			int previous = 0;
			for (int i = 0; i < glyphCount; i++)
			{
				int width = (int)Math.Round(Gdi32.MeasureWidth(new string(text, 0, i + 1), font));
				if (i + 1 < glyphCount && char.IsHighSurrogate(text[i]))
					width = previous;
				((int*)advances)[i] = width - previous;
				((int*)offsets)[2 * i] = 0;
				((int*)offsets)[2 * i + 1] = 0;
				previous = width;
			}
			int* widths = (int*)abc;
			widths[0] = 0;
			widths[1] = previous;
			widths[2] = 0;
			return S_OK;
		}

		public delegate uint ScriptGetFontPropertiesHandler(IntPtr hdc, IntPtr cache, IntPtr properties);

		/// <summary>
		/// Returns the font's special glyphs: the blank is the space character, and the default glyph, which marks a
		/// character the font lacks, is 0 since every character is its own glyph.
		/// </summary>
		public static uint ScriptGetFontProperties(IntPtr hdc, IntPtr cache, IntPtr properties)
		{
			if (FontFor(hdc, (IntPtr*)cache) == null)
				return E_PENDING;
			short* p = (short*)properties;
			p[2] = (short)' ';
			p[3] = 0;
			p[4] = 0;
			p[5] = -1;
			p[6] = 0;
			p[7] = 0;
			return S_OK;
		}

		public delegate uint ScriptTextOutHandler(IntPtr hdc, IntPtr cache, int x, int y, uint options, IntPtr rect, IntPtr analysis, IntPtr reserved, int reservedCount, IntPtr glyphs, int glyphCount, IntPtr advances, IntPtr justify, IntPtr offsets);

		/// <summary>
		/// Draws glyphs from a top-left point: each cluster's characters at the sum of the advances before it, moved by
		/// its offset, in the device context's font and text colour.
		/// </summary>
		public static uint ScriptTextOut(IntPtr hdc, IntPtr cache, int x, int y, uint options, IntPtr rect, IntPtr analysis, IntPtr reserved, int reservedCount, IntPtr glyphs, int glyphCount, IntPtr advances, IntPtr justify, IntPtr offsets)
		{
			int* advance = (int*)(justify != IntPtr.Zero ? justify : advances);
			int* offset = (int*)offsets;
			int penX = x;
			for (int start = 0; start < glyphCount;)
			{
				// A cluster is a glyph with the zero-width glyphs after it.
				int end = start + 1;
				while (end < glyphCount && advance[end] == 0)
					end++;
				char[] cluster = new char[end - start];
				for (int i = start; i < end; i++)
					cluster[i - start] = (char)((ushort*)glyphs)[i];
				Gdi32.DrawText(hdc, new string(cluster), penX + offset[2 * start], y - offset[2 * start + 1]);
				for (int i = start; i < end; i++)
					penX += advance[i];
				start = end;
			}
			return S_OK;
		}

		public delegate uint ScriptBreakHandler(IntPtr chars, int count, IntPtr analysis, IntPtr attributes);

		/// <summary>
		/// Marks character stops, white space, and the soft breaks and word stops after white space.
		/// </summary>
		public static uint ScriptBreak(IntPtr chars, int count, IntPtr analysis, IntPtr attributes)
		{
			char* text = (char*)chars;
			byte* attribute = (byte*)attributes;
			for (int i = 0; i < count; i++)
			{
				// SCRIPT_LOGATTR: fSoftBreak 1, fWhiteSpace 2, fCharStop 4, fWordStop 8.
				byte bits = 0;
				if (!IsZeroWidth(text[i]))
					bits |= 4;
				if (char.IsWhiteSpace(text[i]))
					bits |= 2;
				if (i > 0 && char.IsWhiteSpace(text[i - 1]) && !char.IsWhiteSpace(text[i]))
					bits |= 1 | 8;
				attribute[i] = bits;
			}
			return S_OK;
		}

		public delegate uint ScriptLayoutHandler(int runs, IntPtr levels, IntPtr visualToLogical, IntPtr logicalToVisual);

		/// <summary>
		/// Orders runs visually from their embedding levels: from the highest level down to the lowest odd one, each
		/// sequence of runs at that level or above is reversed.
		/// </summary>
		public static uint ScriptLayout(int runs, IntPtr levels, IntPtr visualToLogical, IntPtr logicalToVisual)
		{
			byte* level = (byte*)levels;
			int[] order = new int[runs];
			int highest = 0, lowestOdd = int.MaxValue;
			for (int i = 0; i < runs; i++)
			{
				order[i] = i;
				highest = Math.Max(highest, level[i]);
				if ((level[i] & 1) != 0)
					lowestOdd = Math.Min(lowestOdd, level[i]);
			}
			for (int current = highest; current >= lowestOdd && current > 0; current--)
				for (int i = 0; i < runs;)
				{
					if (level[order[i]] < current)
					{
						i++;
						continue;
					}
					int end = i;
					while (end < runs && level[order[end]] >= current)
						end++;
					Array.Reverse(order, i, end - i);
					i = end;
				}
			for (int i = 0; i < runs; i++)
			{
				if (visualToLogical != IntPtr.Zero)
					((int*)visualToLogical)[i] = order[i];
				if (logicalToVisual != IntPtr.Zero)
					((int*)logicalToVisual)[order[i]] = i;
			}
			return S_OK;
		}

		public delegate uint ScriptFreeCacheHandler(IntPtr cache);

		/// <summary>
		/// Forgets the font a script cache remembers.
		/// </summary>
		public static uint ScriptFreeCache(IntPtr cache)
		{
			if (cache != IntPtr.Zero)
				*(IntPtr*)cache = IntPtr.Zero;
			return S_OK;
		}

	}

}
