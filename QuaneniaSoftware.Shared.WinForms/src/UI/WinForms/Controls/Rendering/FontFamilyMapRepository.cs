/*
 * Chooses fallback font family names on Windows, either for a Unicode code point or for a font's
 * system link entries. Create builds a table of map sets. Each set pairs a code-point range with
 * one or more maps that list candidate families, and a map may carry a language tag. The
 * constructor first reads the SystemLink registry key into a cache keyed by family. It then prunes
 * the table: maps for other languages go, repeated names go, then names of fonts that are not
 * installed, and any map or set left empty is dropped. Lookups binary-search the pruned,
 * range-ordered sets and yield the surviving names as strings, or yield the cached linked names
 * for a font's name.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Globalization;
using System.IO;
using System.Linq;
using Microsoft.Win32;

namespace QuaneniaSoftware.UI.WinForms.Controls.Rendering
{
	/// <summary>
	/// Represents a repository for font family maps.
	/// </summary>
	internal class FontFamilyMapRepository
	{
		/// <summary>
		/// Keyed by each non-empty value name under the SystemLink registry key, exactly as the
		/// registry returns it. The default comparer makes lookups ordinal and case-sensitive. Each
		/// value holds the second comma-separated field of every entry in that value's string list,
		/// in registry order. ReadRegistryFontFamilies fills it once from the constructor, and
		/// afterwards only GetFontFamiliesNamesFromFontLinking reads it.
		/// </summary>
		private Dictionary<string, IList<string>> cachedFontLinkingFamilies;
		/// <summary>
		/// Backing store for MapSets. Lookups assume the sets stay sorted by ascending,
		/// non-overlapping code-point ranges, as Create supplies them. The prune passes only remove
		/// sets and never reorder them, so that order holds after construction.
		/// </summary>
		private List<FontFamilyMapSet> mapSets;

		/// <summary>
		/// Reads in the registry font families.
		/// </summary>
		private void ReadRegistryFontFamilies()
		{
			// Every registry failure listed in the catch clauses is swallowed, so the constructor
			// still finishes. Families added to the cache before the failure stay there. A failure
			// before the first family is added leaves the cache empty, and font-link lookups then
			// yield nothing.
			try
			{
				// The key is opened read-only under the local machine hive, and the using block
				// disposes it once every value has been read.
				using (RegistryKey registryKeyFontLink =
					Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows NT\CurrentVersion\FontLink\SystemLink"))
				{
					// Each value name under this key is treated as a font family name; the value's
					// data is read further down as a list of strings.
					string[] fontFamilyNames = registryKeyFontLink.GetValueNames();
					// A null array is handled like a key with no values, so the cache stays empty.
					if (fontFamilyNames != null)
					{
						foreach (string fontFamilyName in fontFamilyNames)
						{
							// An empty name is the key's default value, which has no family to key
							// on, so it is skipped before anything is cached for it.
							if (string.IsNullOrEmpty(fontFamilyName))
								continue;

							List<string> fontLinkFamilyFileNames = new List<string>();
							// The list goes into the cache before its entries are parsed. A family
							// whose value is not a string list, or whose entries all fail to
							// parse, still gets an entry with an empty list, and lookups for it
							// yield nothing. A name seen again overwrites the earlier entry.
							this.cachedFontLinkingFamilies[fontFamilyName] = fontLinkFamilyFileNames;

							// Only a multi-string value comes back as a string array, which passes
							// this cast. A single string is a sequence of characters and byte data
							// is an array of bytes, so both become null here and the loop moves
							// on, leaving that family's empty list in place.
							IEnumerable<string> fontLinkFamilyFileRawStrings = registryKeyFontLink.GetValue(fontFamilyName) as IEnumerable<string>;
							if (fontLinkFamilyFileRawStrings == null)
								continue;

							// Each string is one link entry of comma-separated fields, and each
							// entry is parsed on its own, independent of the others.
							foreach (string fontLinkFamilyFileRawString in fontLinkFamilyFileRawStrings)
							{
								// Empty fields are dropped before counting. For "a.ttf,Family" the
								// result is ["a.ttf", "Family"], while ",Family" gives only
								// ["Family"] and is then skipped by the length check. Spaces
								// around the commas are kept as part of each field.
								string[] fontLinkFamilyFileSplitStrings =
									fontLinkFamilyFileRawString.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
								// An entry needs at least two non-empty fields, so a lone field is
								// ignored. Extra trailing fields are allowed and ignored: for
								// "a.ttf,Family,128,96", index 1 is still "Family".
								if (fontLinkFamilyFileSplitStrings.Length >= 2)
								{
									// Only the second field is kept, and
									// GetFontFamiliesNamesFromFontLinking later hands it back as a
									// family name. The first field is never stored.
									string fontLinkFamilyFileName = fontLinkFamilyFileSplitStrings[1];
									// After RemoveEmptyEntries this field cannot be empty, so
									// every entry that reaches here is added, repeated names
									// included, in the order the registry listed them.
									if (!string.IsNullOrEmpty(fontLinkFamilyFileName))
										fontLinkFamilyFileNames.Add(fontLinkFamilyFileName);
								}
							}
						}
					}
				}
			}
			catch (ArgumentNullException)
			{ }
			catch (ArgumentException)
			{ }
			catch (IOException)
			{ }
			catch (ObjectDisposedException)
			{ }
			catch (System.Security.SecurityException)
			{ }
			catch (UnauthorizedAccessException)
			{ }
		}

		/// <summary>
		/// Creates the default <see cref="FontFamilyMapRepository"/> instance.
		/// </summary>
		/// <returns>A new <see cref="FontFamilyMapRepository"/>.</returns>
		public static FontFamilyMapRepository Create()
		{
			// Builds the built-in table with one map set per code-point range, listed in ascending
			// order and never overlapping, which the binary search in GetMapIndex relies on.
			// Ranges that are not listed, such as 2048 to 2207, have no set, so characters there
			// get no names. Where a set has an untagged map, it comes after every language-tagged
			// map. The constructor then prunes this table for the current culture and the
			// installed fonts, so these lists are candidates rather than what a lookup returns.
			return new FontFamilyMapRepository(
				new FontFamilyMapSet(new UnicodeRange(0, 1327),
					new FontFamilyMap(null, FontFamilyName.Segoe_UI, FontFamilyName.Tahoma, FontFamilyName.Arial, FontFamilyName.Simplified_Arabic,
						FontFamilyName.Traditional_Arabic, FontFamilyName.Arial_Unicode_MS, FontFamilyName.Microsoft_Sans_Serif, FontFamilyName.Lucida_Sans_Unicode)),
				new FontFamilyMapSet(new UnicodeRange(1328, 1423),
					new FontFamilyMap(null, FontFamilyName.Segoe_UI, FontFamilyName.Sylfaen, FontFamilyName.Arial_Unicode_MS)),
				new FontFamilyMapSet(new UnicodeRange(1424, 1791),
					new FontFamilyMap(null, FontFamilyName.Segoe_UI, FontFamilyName.Tahoma, FontFamilyName.Arial, FontFamilyName.Simplified_Arabic,
						FontFamilyName.Traditional_Arabic, FontFamilyName.Arial_Unicode_MS, FontFamilyName.Microsoft_Sans_Serif, FontFamilyName.Lucida_Sans_Unicode)),
				new FontFamilyMapSet(new UnicodeRange(1792, 1871),
					new FontFamilyMap(null, FontFamilyName.Segoe_UI_Historic, FontFamilyName.Estrangelo_Edessa)),
				new FontFamilyMapSet(new UnicodeRange(1872, 1919),
					new FontFamilyMap(null, FontFamilyName.Segoe_UI, FontFamilyName.Tahoma, FontFamilyName.Arial, FontFamilyName.Simplified_Arabic,
						FontFamilyName.Traditional_Arabic, FontFamilyName.Arial_Unicode_MS, FontFamilyName.Microsoft_Sans_Serif, FontFamilyName.Lucida_Sans_Unicode)),
				new FontFamilyMapSet(new UnicodeRange(1920, 1983),
					new FontFamilyMap(null, FontFamilyName.MV_Boli)),
				new FontFamilyMapSet(new UnicodeRange(1984, 2047),
					new FontFamilyMap(null, FontFamilyName.Ebrima)),
				new FontFamilyMapSet(new UnicodeRange(2208, 2303),
					new FontFamilyMap(null, FontFamilyName.Segoe_UI, FontFamilyName.Tahoma, FontFamilyName.Arial, FontFamilyName.Simplified_Arabic,
						FontFamilyName.Traditional_Arabic, FontFamilyName.Arial_Unicode_MS, FontFamilyName.Microsoft_Sans_Serif, FontFamilyName.Lucida_Sans_Unicode)),
				new FontFamilyMapSet(new UnicodeRange(2304, 2431),
					new FontFamilyMap(null, FontFamilyName.Nirmala_UI, FontFamilyName.Mangal)),
				new FontFamilyMapSet(new UnicodeRange(2432, 2559),
					new FontFamilyMap(null, FontFamilyName.Nirmala_UI, FontFamilyName.Vrinda)),
				new FontFamilyMapSet(new UnicodeRange(2560, 2687),
					new FontFamilyMap(null, FontFamilyName.Nirmala_UI, FontFamilyName.Raavi)),
				new FontFamilyMapSet(new UnicodeRange(2688, 2815),
					new FontFamilyMap(null, FontFamilyName.Nirmala_UI, FontFamilyName.Shruti)),
				new FontFamilyMapSet(new UnicodeRange(2816, 2943),
					new FontFamilyMap(null, FontFamilyName.Nirmala_UI, FontFamilyName.Kalinga)),
				new FontFamilyMapSet(new UnicodeRange(2944, 3071),
					new FontFamilyMap(null, FontFamilyName.Nirmala_UI, FontFamilyName.Latha)),
				new FontFamilyMapSet(new UnicodeRange(3072, 3199),
					new FontFamilyMap(null, FontFamilyName.Nirmala_UI, FontFamilyName.Gautami)),
				new FontFamilyMapSet(new UnicodeRange(3200, 3327),
					new FontFamilyMap(null, FontFamilyName.Nirmala_UI, FontFamilyName.Tunga)),
				new FontFamilyMapSet(new UnicodeRange(3328, 3455),
					new FontFamilyMap(null, FontFamilyName.Nirmala_UI, FontFamilyName.Kartika)),
				new FontFamilyMapSet(new UnicodeRange(3456, 3583),
					new FontFamilyMap(null, FontFamilyName.Nirmala_UI, FontFamilyName.Iskoola_Pota)),
				new FontFamilyMapSet(new UnicodeRange(3584, 3711),
					new FontFamilyMap(null, FontFamilyName.Leelawadee_UI, FontFamilyName.Leelawadee, FontFamilyName.Tahoma)),
				new FontFamilyMapSet(new UnicodeRange(3712, 3839),
					new FontFamilyMap(null, FontFamilyName.Leelawadee_UI, FontFamilyName.Lao_UI, FontFamilyName.DokChampa)),
				new FontFamilyMapSet(new UnicodeRange(3840, 4095),
					new FontFamilyMap(null, FontFamilyName.Microsoft_Himalaya)),
				new FontFamilyMapSet(new UnicodeRange(4096, 4255),
					new FontFamilyMap(null, FontFamilyName.Myanmar_Text)),
				new FontFamilyMapSet(new UnicodeRange(4256, 4351),
					new FontFamilyMap(null, FontFamilyName.Segoe_UI, FontFamilyName.Sylfaen, FontFamilyName.Arial_Unicode_MS)),
				new FontFamilyMapSet(new UnicodeRange(4352, 4607),
					new FontFamilyMap(null, FontFamilyName.Malgun_Gothic, FontFamilyName.Gulim)),
				new FontFamilyMapSet(new UnicodeRange(4608, 5023),
					new FontFamilyMap(null, FontFamilyName.Ebrima, FontFamilyName.Nyala)),
				new FontFamilyMapSet(new UnicodeRange(5024, 5119),
					new FontFamilyMap(null, FontFamilyName.Gadugi, FontFamilyName.Plantagenet_Cherokee)),
				new FontFamilyMapSet(new UnicodeRange(5120, 5759),
					new FontFamilyMap(null, FontFamilyName.Gadugi, FontFamilyName.Euphemia)),
				new FontFamilyMapSet(new UnicodeRange(5760, 5887),
					new FontFamilyMap(null, FontFamilyName.Segoe_UI_Historic, FontFamilyName.Segoe_UI_Symbol)),
				new FontFamilyMapSet(new UnicodeRange(6016, 6143),
					new FontFamilyMap(null, FontFamilyName.Leelawadee_UI, FontFamilyName.Khmer_UI, FontFamilyName.DaunPenh)),
				new FontFamilyMapSet(new UnicodeRange(6144, 6319),
					new FontFamilyMap(null, FontFamilyName.Mongolian_Baiti)),
				new FontFamilyMapSet(new UnicodeRange(6320, 6399),
					new FontFamilyMap(null, FontFamilyName.Gadugi, FontFamilyName.Euphemia)),
				new FontFamilyMapSet(new UnicodeRange(6480, 6527),
					new FontFamilyMap(null, FontFamilyName.Microsoft_Tai_Le)),
				new FontFamilyMapSet(new UnicodeRange(6528, 6623),
					new FontFamilyMap(null, FontFamilyName.Microsoft_New_Tai_Lue)),
				new FontFamilyMapSet(new UnicodeRange(6624, 6655),
					new FontFamilyMap(null, FontFamilyName.Leelawadee_UI, FontFamilyName.Khmer_UI, FontFamilyName.DaunPenh)),
				new FontFamilyMapSet(new UnicodeRange(6656, 6687),
					new FontFamilyMap(null, FontFamilyName.Leelawadee_UI)),
				new FontFamilyMapSet(new UnicodeRange(7248, 7295),
					new FontFamilyMap(null, FontFamilyName.Nirmala_UI)),
				new FontFamilyMapSet(new UnicodeRange(7296, 7311),
					new FontFamilyMap(null, FontFamilyName.Segoe_UI, FontFamilyName.Tahoma, FontFamilyName.Arial, FontFamilyName.Simplified_Arabic,
						FontFamilyName.Traditional_Arabic, FontFamilyName.Arial_Unicode_MS, FontFamilyName.Microsoft_Sans_Serif, FontFamilyName.Lucida_Sans_Unicode)),
				new FontFamilyMapSet(new UnicodeRange(7424, 8191),
					new FontFamilyMap(null, FontFamilyName.Segoe_UI, FontFamilyName.Tahoma, FontFamilyName.Arial, FontFamilyName.Simplified_Arabic,
						FontFamilyName.Traditional_Arabic, FontFamilyName.Arial_Unicode_MS, FontFamilyName.Microsoft_Sans_Serif, FontFamilyName.Lucida_Sans_Unicode)),
				new FontFamilyMapSet(new UnicodeRange(8192, 8238),
					new FontFamilyMap("zh-Hans",
						FontFamilyName.Microsoft_YaHei_UI, FontFamilyName.Microsoft_YaHei, FontFamilyName.Yu_Gothic_UI, FontFamilyName.Meiryo_UI, FontFamilyName.Meiryo,
						FontFamilyName.Segoe_UI, FontFamilyName.Segoe_UI_Symbol, FontFamilyName.SimSun, FontFamilyName.MS_Gothic, FontFamilyName.MingLiU, FontFamilyName.Tahoma,
						FontFamilyName.Lucida_Sans_Unicode, FontFamilyName.Arial, FontFamilyName.Arial_Unicode_MS),
					new FontFamilyMap("zh-Hant",
						FontFamilyName.Microsoft_JhengHei_UI, FontFamilyName.Microsoft_JhengHei, FontFamilyName.Yu_Gothic_UI, FontFamilyName.Meiryo_UI, FontFamilyName.Meiryo,
						FontFamilyName.Segoe_UI, FontFamilyName.Segoe_UI_Symbol, FontFamilyName.Microsoft_YaHei_UI, FontFamilyName.Microsoft_YaHei, FontFamilyName.MingLiU,
						FontFamilyName.MS_Gothic, FontFamilyName.Tahoma, FontFamilyName.Lucida_Sans_Unicode, FontFamilyName.Arial, FontFamilyName.Arial_Unicode_MS),
					new FontFamilyMap("ja",
						FontFamilyName.Yu_Gothic_UI, FontFamilyName.Meiryo_UI, FontFamilyName.Meiryo, FontFamilyName.Segoe_UI, FontFamilyName.Segoe_UI_Symbol,
						FontFamilyName.Microsoft_JhengHei_UI, FontFamilyName.Microsoft_JhengHei, FontFamilyName.Microsoft_YaHei_UI, FontFamilyName.Microsoft_YaHei,
						FontFamilyName.Malgun_Gothic, FontFamilyName.MS_Gothic, FontFamilyName.MingLiU, FontFamilyName.Tahoma, FontFamilyName.Lucida_Sans_Unicode,
						FontFamilyName.Arial, FontFamilyName.Arial_Unicode_MS),
					new FontFamilyMap("ko",
						FontFamilyName.Malgun_Gothic, FontFamilyName.Segoe_UI, FontFamilyName.Segoe_UI_Symbol, FontFamilyName.Yu_Gothic_UI, FontFamilyName.Meiryo_UI,
						FontFamilyName.Meiryo, FontFamilyName.Microsoft_JhengHei_UI, FontFamilyName.Microsoft_JhengHei, FontFamilyName.Microsoft_YaHei_UI,
						FontFamilyName.Microsoft_YaHei, FontFamilyName.Gulim, FontFamilyName.MS_Gothic, FontFamilyName.MingLiU, FontFamilyName.Tahoma, FontFamilyName.Lucida_Sans_Unicode,
						FontFamilyName.Arial, FontFamilyName.Arial_Unicode_MS),
					new FontFamilyMap(null,
						FontFamilyName.Segoe_UI, FontFamilyName.Segoe_UI_Symbol, FontFamilyName.Yu_Gothic_UI, FontFamilyName.Meiryo_UI, FontFamilyName.Meiryo,
						FontFamilyName.Microsoft_JhengHei_UI, FontFamilyName.Microsoft_JhengHei, FontFamilyName.Microsoft_YaHei_UI, FontFamilyName.Microsoft_YaHei,
						FontFamilyName.Malgun_Gothic, FontFamilyName.Tahoma, FontFamilyName.Lucida_Sans_Unicode, FontFamilyName.Arial, FontFamilyName.MS_Gothic,
						FontFamilyName.MingLiU, FontFamilyName.Arial_Unicode_MS, FontFamilyName.MingLiU)),
				new FontFamilyMapSet(new UnicodeRange(8239, 8239),
					new FontFamilyMap(null, FontFamilyName.Mongolian_Baiti)),
				new FontFamilyMapSet(new UnicodeRange(8240, 8399),
					new FontFamilyMap("zh-Hans",
						FontFamilyName.Microsoft_YaHei_UI, FontFamilyName.Microsoft_YaHei, FontFamilyName.Yu_Gothic_UI, FontFamilyName.Meiryo_UI, FontFamilyName.Meiryo,
						FontFamilyName.Segoe_UI, FontFamilyName.Segoe_UI_Symbol, FontFamilyName.SimSun, FontFamilyName.MS_Gothic, FontFamilyName.MingLiU, FontFamilyName.Tahoma,
						FontFamilyName.Lucida_Sans_Unicode, FontFamilyName.Arial, FontFamilyName.Arial_Unicode_MS),
					new FontFamilyMap("zh-Hant",
						FontFamilyName.Microsoft_JhengHei_UI, FontFamilyName.Microsoft_JhengHei, FontFamilyName.Yu_Gothic_UI, FontFamilyName.Meiryo_UI, FontFamilyName.Meiryo,
						FontFamilyName.Segoe_UI, FontFamilyName.Segoe_UI_Symbol, FontFamilyName.Microsoft_YaHei_UI, FontFamilyName.Microsoft_YaHei, FontFamilyName.MingLiU,
						FontFamilyName.MS_Gothic, FontFamilyName.Tahoma, FontFamilyName.Lucida_Sans_Unicode, FontFamilyName.Arial, FontFamilyName.Arial_Unicode_MS),
					new FontFamilyMap("ja",
						FontFamilyName.Yu_Gothic_UI, FontFamilyName.Meiryo_UI, FontFamilyName.Meiryo, FontFamilyName.Segoe_UI, FontFamilyName.Segoe_UI_Symbol,
						FontFamilyName.Microsoft_JhengHei_UI, FontFamilyName.Microsoft_JhengHei, FontFamilyName.Microsoft_YaHei_UI, FontFamilyName.Microsoft_YaHei,
						FontFamilyName.Malgun_Gothic, FontFamilyName.MS_Gothic, FontFamilyName.MingLiU, FontFamilyName.Tahoma, FontFamilyName.Lucida_Sans_Unicode,
						FontFamilyName.Arial, FontFamilyName.Arial_Unicode_MS),
					new FontFamilyMap("ko",
						FontFamilyName.Malgun_Gothic, FontFamilyName.Segoe_UI, FontFamilyName.Segoe_UI_Symbol, FontFamilyName.Yu_Gothic_UI, FontFamilyName.Meiryo_UI,
						FontFamilyName.Meiryo, FontFamilyName.Microsoft_JhengHei_UI, FontFamilyName.Microsoft_JhengHei, FontFamilyName.Microsoft_YaHei_UI,
						FontFamilyName.Microsoft_YaHei, FontFamilyName.Gulim, FontFamilyName.MS_Gothic, FontFamilyName.MingLiU, FontFamilyName.Tahoma, FontFamilyName.Lucida_Sans_Unicode,
						FontFamilyName.Arial, FontFamilyName.Arial_Unicode_MS),
					new FontFamilyMap(null,
						FontFamilyName.Segoe_UI, FontFamilyName.Segoe_UI_Symbol, FontFamilyName.Yu_Gothic_UI, FontFamilyName.Meiryo_UI, FontFamilyName.Meiryo,
						FontFamilyName.Microsoft_JhengHei_UI, FontFamilyName.Microsoft_JhengHei, FontFamilyName.Microsoft_YaHei_UI, FontFamilyName.Microsoft_YaHei,
						FontFamilyName.Malgun_Gothic, FontFamilyName.Tahoma, FontFamilyName.Lucida_Sans_Unicode, FontFamilyName.Arial, FontFamilyName.MS_Gothic,
						FontFamilyName.MingLiU, FontFamilyName.Arial_Unicode_MS, FontFamilyName.MingLiU)),
				new FontFamilyMapSet(new UnicodeRange(8400, 8447),
					new FontFamilyMap(null, FontFamilyName.Segoe_UI_Symbol)),
				new FontFamilyMapSet(new UnicodeRange(8448, 8527),
					new FontFamilyMap("zh-Hans",
						FontFamilyName.Segoe_UI_Emoji, FontFamilyName.Microsoft_YaHei_UI, FontFamilyName.Microsoft_YaHei, FontFamilyName.Yu_Gothic_UI, FontFamilyName.Meiryo_UI,
						FontFamilyName.Meiryo, FontFamilyName.Segoe_UI, FontFamilyName.Segoe_UI_Symbol, FontFamilyName.SimSun, FontFamilyName.MS_Gothic, FontFamilyName.MingLiU,
						FontFamilyName.Tahoma, FontFamilyName.Lucida_Sans_Unicode, FontFamilyName.Arial, FontFamilyName.Arial_Unicode_MS),
					new FontFamilyMap("zh-Hant",
						FontFamilyName.Segoe_UI_Emoji, FontFamilyName.Microsoft_JhengHei_UI, FontFamilyName.Microsoft_JhengHei, FontFamilyName.Yu_Gothic_UI, FontFamilyName.Meiryo_UI,
						FontFamilyName.Meiryo, FontFamilyName.Segoe_UI, FontFamilyName.Segoe_UI_Symbol, FontFamilyName.Microsoft_YaHei_UI, FontFamilyName.Microsoft_YaHei,
						FontFamilyName.MingLiU, FontFamilyName.MS_Gothic, FontFamilyName.Tahoma, FontFamilyName.Lucida_Sans_Unicode, FontFamilyName.Arial, FontFamilyName.Arial_Unicode_MS),
					new FontFamilyMap("ja",
						FontFamilyName.Segoe_UI_Emoji, FontFamilyName.Yu_Gothic_UI, FontFamilyName.Meiryo_UI, FontFamilyName.Meiryo, FontFamilyName.Segoe_UI,
						FontFamilyName.Segoe_UI_Symbol, FontFamilyName.Microsoft_JhengHei_UI, FontFamilyName.Microsoft_JhengHei, FontFamilyName.Microsoft_YaHei_UI,
						FontFamilyName.Microsoft_YaHei, FontFamilyName.Malgun_Gothic, FontFamilyName.MS_Gothic, FontFamilyName.MingLiU, FontFamilyName.Tahoma,
						FontFamilyName.Lucida_Sans_Unicode, FontFamilyName.Arial, FontFamilyName.Arial_Unicode_MS),
					new FontFamilyMap("ko",
						FontFamilyName.Segoe_UI_Emoji, FontFamilyName.Malgun_Gothic, FontFamilyName.Segoe_UI, FontFamilyName.Segoe_UI_Symbol, FontFamilyName.Yu_Gothic_UI,
						FontFamilyName.Meiryo_UI, FontFamilyName.Meiryo, FontFamilyName.Microsoft_JhengHei_UI, FontFamilyName.Microsoft_JhengHei,
						FontFamilyName.Microsoft_YaHei_UI, FontFamilyName.Microsoft_YaHei, FontFamilyName.Gulim, FontFamilyName.MS_Gothic, FontFamilyName.MingLiU,
						FontFamilyName.Tahoma, FontFamilyName.Lucida_Sans_Unicode, FontFamilyName.Arial, FontFamilyName.Arial_Unicode_MS),
					new FontFamilyMap(null,
						FontFamilyName.Segoe_UI_Emoji, FontFamilyName.Segoe_UI, FontFamilyName.Segoe_UI_Symbol, FontFamilyName.Yu_Gothic_UI, FontFamilyName.Meiryo_UI,
						FontFamilyName.Meiryo, FontFamilyName.Microsoft_JhengHei_UI, FontFamilyName.Microsoft_JhengHei, FontFamilyName.Microsoft_YaHei_UI,
						FontFamilyName.Microsoft_YaHei, FontFamilyName.Malgun_Gothic, FontFamilyName.Tahoma, FontFamilyName.Lucida_Sans_Unicode, FontFamilyName.Arial,
						FontFamilyName.MS_Gothic, FontFamilyName.MingLiU, FontFamilyName.Arial_Unicode_MS, FontFamilyName.MingLiU)),
				new FontFamilyMapSet(new UnicodeRange(8528, 8959),
					new FontFamilyMap("zh-Hans",
						FontFamilyName.Microsoft_YaHei_UI, FontFamilyName.Microsoft_YaHei, FontFamilyName.Yu_Gothic_UI, FontFamilyName.Meiryo_UI, FontFamilyName.Meiryo,
						FontFamilyName.Segoe_UI, FontFamilyName.Segoe_UI_Symbol, FontFamilyName.SimSun, FontFamilyName.MS_Gothic, FontFamilyName.MingLiU, FontFamilyName.Tahoma,
						FontFamilyName.Lucida_Sans_Unicode, FontFamilyName.Arial, FontFamilyName.Arial_Unicode_MS),
					new FontFamilyMap("zh-Hant",
						FontFamilyName.Microsoft_JhengHei_UI, FontFamilyName.Microsoft_JhengHei, FontFamilyName.Yu_Gothic_UI, FontFamilyName.Meiryo_UI, FontFamilyName.Meiryo,
						FontFamilyName.Segoe_UI, FontFamilyName.Segoe_UI_Symbol, FontFamilyName.Microsoft_YaHei_UI, FontFamilyName.Microsoft_YaHei, FontFamilyName.MingLiU,
						FontFamilyName.MS_Gothic, FontFamilyName.Tahoma, FontFamilyName.Lucida_Sans_Unicode, FontFamilyName.Arial, FontFamilyName.Arial_Unicode_MS),
					new FontFamilyMap("ja",
						FontFamilyName.Yu_Gothic_UI, FontFamilyName.Meiryo_UI, FontFamilyName.Meiryo, FontFamilyName.Segoe_UI, FontFamilyName.Segoe_UI_Symbol,
						FontFamilyName.Microsoft_JhengHei_UI, FontFamilyName.Microsoft_JhengHei, FontFamilyName.Microsoft_YaHei_UI, FontFamilyName.Microsoft_YaHei,
						FontFamilyName.Malgun_Gothic, FontFamilyName.MS_Gothic, FontFamilyName.MingLiU, FontFamilyName.Tahoma, FontFamilyName.Lucida_Sans_Unicode,
						FontFamilyName.Arial, FontFamilyName.Arial_Unicode_MS),
					new FontFamilyMap("ko",
						FontFamilyName.Malgun_Gothic, FontFamilyName.Segoe_UI, FontFamilyName.Segoe_UI_Symbol, FontFamilyName.Yu_Gothic_UI, FontFamilyName.Meiryo_UI,
						FontFamilyName.Meiryo, FontFamilyName.Microsoft_JhengHei_UI, FontFamilyName.Microsoft_JhengHei, FontFamilyName.Microsoft_YaHei_UI,
						FontFamilyName.Microsoft_YaHei, FontFamilyName.Gulim, FontFamilyName.MS_Gothic, FontFamilyName.MingLiU, FontFamilyName.Tahoma, FontFamilyName.Lucida_Sans_Unicode,
						FontFamilyName.Arial, FontFamilyName.Arial_Unicode_MS),
					new FontFamilyMap(null,
						FontFamilyName.Segoe_UI, FontFamilyName.Segoe_UI_Symbol, FontFamilyName.Yu_Gothic_UI, FontFamilyName.Meiryo_UI, FontFamilyName.Meiryo,
						FontFamilyName.Microsoft_JhengHei_UI, FontFamilyName.Microsoft_JhengHei, FontFamilyName.Microsoft_YaHei_UI, FontFamilyName.Microsoft_YaHei,
						FontFamilyName.Malgun_Gothic, FontFamilyName.Tahoma, FontFamilyName.Lucida_Sans_Unicode, FontFamilyName.Arial, FontFamilyName.MS_Gothic,
						FontFamilyName.MingLiU, FontFamilyName.Arial_Unicode_MS, FontFamilyName.MingLiU)),
				new FontFamilyMapSet(new UnicodeRange(8960, 9215),
					new FontFamilyMap("zh-Hans",
						FontFamilyName.Segoe_UI_Emoji, FontFamilyName.Microsoft_YaHei_UI, FontFamilyName.Microsoft_YaHei, FontFamilyName.Yu_Gothic_UI, FontFamilyName.Meiryo_UI,
						FontFamilyName.Meiryo, FontFamilyName.Segoe_UI, FontFamilyName.Segoe_UI_Symbol, FontFamilyName.SimSun, FontFamilyName.MS_Gothic, FontFamilyName.MingLiU,
						FontFamilyName.Tahoma, FontFamilyName.Lucida_Sans_Unicode, FontFamilyName.Arial, FontFamilyName.Arial_Unicode_MS),
					new FontFamilyMap("zh-Hant",
						FontFamilyName.Segoe_UI_Emoji, FontFamilyName.Microsoft_JhengHei_UI, FontFamilyName.Microsoft_JhengHei, FontFamilyName.Yu_Gothic_UI, FontFamilyName.Meiryo_UI,
						FontFamilyName.Meiryo, FontFamilyName.Segoe_UI, FontFamilyName.Segoe_UI_Symbol, FontFamilyName.Microsoft_YaHei_UI, FontFamilyName.Microsoft_YaHei,
						FontFamilyName.MingLiU, FontFamilyName.MS_Gothic, FontFamilyName.Tahoma, FontFamilyName.Lucida_Sans_Unicode, FontFamilyName.Arial, FontFamilyName.Arial_Unicode_MS),
					new FontFamilyMap("ja",
						FontFamilyName.Segoe_UI_Emoji, FontFamilyName.Yu_Gothic_UI, FontFamilyName.Meiryo_UI, FontFamilyName.Meiryo, FontFamilyName.Segoe_UI,
						FontFamilyName.Segoe_UI_Symbol, FontFamilyName.Microsoft_JhengHei_UI, FontFamilyName.Microsoft_JhengHei, FontFamilyName.Microsoft_YaHei_UI,
						FontFamilyName.Microsoft_YaHei, FontFamilyName.Malgun_Gothic, FontFamilyName.MS_Gothic, FontFamilyName.MingLiU, FontFamilyName.Tahoma,
						FontFamilyName.Lucida_Sans_Unicode, FontFamilyName.Arial, FontFamilyName.Arial_Unicode_MS),
					new FontFamilyMap("ko",
						FontFamilyName.Segoe_UI_Emoji, FontFamilyName.Malgun_Gothic, FontFamilyName.Segoe_UI, FontFamilyName.Segoe_UI_Symbol, FontFamilyName.Yu_Gothic_UI,
						FontFamilyName.Meiryo_UI, FontFamilyName.Meiryo, FontFamilyName.Microsoft_JhengHei_UI, FontFamilyName.Microsoft_JhengHei,
						FontFamilyName.Microsoft_YaHei_UI, FontFamilyName.Microsoft_YaHei, FontFamilyName.Gulim, FontFamilyName.MS_Gothic, FontFamilyName.MingLiU,
						FontFamilyName.Tahoma, FontFamilyName.Lucida_Sans_Unicode, FontFamilyName.Arial, FontFamilyName.Arial_Unicode_MS),
					new FontFamilyMap(null,
						FontFamilyName.Segoe_UI_Emoji, FontFamilyName.Segoe_UI, FontFamilyName.Segoe_UI_Symbol, FontFamilyName.Yu_Gothic_UI, FontFamilyName.Meiryo_UI,
						FontFamilyName.Meiryo, FontFamilyName.Microsoft_JhengHei_UI, FontFamilyName.Microsoft_JhengHei, FontFamilyName.Microsoft_YaHei_UI,
						FontFamilyName.Microsoft_YaHei, FontFamilyName.Malgun_Gothic, FontFamilyName.Tahoma, FontFamilyName.Lucida_Sans_Unicode, FontFamilyName.Arial,
						FontFamilyName.MS_Gothic, FontFamilyName.MingLiU, FontFamilyName.Arial_Unicode_MS, FontFamilyName.MingLiU)),
				new FontFamilyMapSet(new UnicodeRange(9216, 9279),
					new FontFamilyMap(null, FontFamilyName.Segoe_UI_Symbol, FontFamilyName.Lucida_Sans_Unicode)),
				new FontFamilyMapSet(new UnicodeRange(9280, 9311),
					new FontFamilyMap(null, FontFamilyName.Segoe_UI_Symbol, FontFamilyName.Arial_Unicode_MS)),
				new FontFamilyMapSet(new UnicodeRange(9312, 9727),
					new FontFamilyMap("zh-Hans",
						FontFamilyName.Microsoft_YaHei_UI, FontFamilyName.Microsoft_YaHei, FontFamilyName.Yu_Gothic_UI, FontFamilyName.Meiryo_UI, FontFamilyName.Meiryo,
						FontFamilyName.Segoe_UI, FontFamilyName.Segoe_UI_Symbol, FontFamilyName.SimSun, FontFamilyName.MS_Gothic, FontFamilyName.MingLiU, FontFamilyName.Tahoma,
						FontFamilyName.Lucida_Sans_Unicode, FontFamilyName.Arial, FontFamilyName.Arial_Unicode_MS),
					new FontFamilyMap("zh-Hant",
						FontFamilyName.Microsoft_JhengHei_UI, FontFamilyName.Microsoft_JhengHei, FontFamilyName.Yu_Gothic_UI, FontFamilyName.Meiryo_UI, FontFamilyName.Meiryo,
						FontFamilyName.Segoe_UI, FontFamilyName.Segoe_UI_Symbol, FontFamilyName.Microsoft_YaHei_UI, FontFamilyName.Microsoft_YaHei, FontFamilyName.MingLiU,
						FontFamilyName.MS_Gothic, FontFamilyName.Tahoma, FontFamilyName.Lucida_Sans_Unicode, FontFamilyName.Arial, FontFamilyName.Arial_Unicode_MS),
					new FontFamilyMap("ja",
						FontFamilyName.Yu_Gothic_UI, FontFamilyName.Meiryo_UI, FontFamilyName.Meiryo, FontFamilyName.Segoe_UI, FontFamilyName.Segoe_UI_Symbol,
						FontFamilyName.Microsoft_JhengHei_UI, FontFamilyName.Microsoft_JhengHei, FontFamilyName.Microsoft_YaHei_UI, FontFamilyName.Microsoft_YaHei,
						FontFamilyName.Malgun_Gothic, FontFamilyName.MS_Gothic, FontFamilyName.MingLiU, FontFamilyName.Tahoma, FontFamilyName.Lucida_Sans_Unicode,
						FontFamilyName.Arial, FontFamilyName.Arial_Unicode_MS),
					new FontFamilyMap("ko",
						FontFamilyName.Malgun_Gothic, FontFamilyName.Segoe_UI, FontFamilyName.Segoe_UI_Symbol, FontFamilyName.Yu_Gothic_UI, FontFamilyName.Meiryo_UI,
						FontFamilyName.Meiryo, FontFamilyName.Microsoft_JhengHei_UI, FontFamilyName.Microsoft_JhengHei, FontFamilyName.Microsoft_YaHei_UI,
						FontFamilyName.Microsoft_YaHei, FontFamilyName.Gulim, FontFamilyName.MS_Gothic, FontFamilyName.MingLiU, FontFamilyName.Tahoma, FontFamilyName.Lucida_Sans_Unicode,
						FontFamilyName.Arial, FontFamilyName.Arial_Unicode_MS),
					new FontFamilyMap(null,
						FontFamilyName.Segoe_UI, FontFamilyName.Segoe_UI_Symbol, FontFamilyName.Yu_Gothic_UI, FontFamilyName.Meiryo_UI, FontFamilyName.Meiryo,
						FontFamilyName.Microsoft_JhengHei_UI, FontFamilyName.Microsoft_JhengHei, FontFamilyName.Microsoft_YaHei_UI, FontFamilyName.Microsoft_YaHei,
						FontFamilyName.Malgun_Gothic, FontFamilyName.Tahoma, FontFamilyName.Lucida_Sans_Unicode, FontFamilyName.Arial, FontFamilyName.MS_Gothic,
						FontFamilyName.MingLiU, FontFamilyName.Arial_Unicode_MS, FontFamilyName.MingLiU)),
				new FontFamilyMapSet(new UnicodeRange(9728, 10175),
					new FontFamilyMap("zh-Hans",
						FontFamilyName.Segoe_UI_Emoji, FontFamilyName.Microsoft_YaHei_UI, FontFamilyName.Microsoft_YaHei, FontFamilyName.Yu_Gothic_UI, FontFamilyName.Meiryo_UI,
						FontFamilyName.Meiryo, FontFamilyName.Segoe_UI, FontFamilyName.Segoe_UI_Symbol, FontFamilyName.SimSun, FontFamilyName.MS_Gothic, FontFamilyName.MingLiU,
						FontFamilyName.Tahoma, FontFamilyName.Lucida_Sans_Unicode, FontFamilyName.Arial, FontFamilyName.Arial_Unicode_MS),
					new FontFamilyMap("zh-Hant",
						FontFamilyName.Segoe_UI_Emoji, FontFamilyName.Microsoft_JhengHei_UI, FontFamilyName.Microsoft_JhengHei, FontFamilyName.Yu_Gothic_UI, FontFamilyName.Meiryo_UI,
						FontFamilyName.Meiryo, FontFamilyName.Segoe_UI, FontFamilyName.Segoe_UI_Symbol, FontFamilyName.Microsoft_YaHei_UI, FontFamilyName.Microsoft_YaHei,
						FontFamilyName.MingLiU, FontFamilyName.MS_Gothic, FontFamilyName.Tahoma, FontFamilyName.Lucida_Sans_Unicode, FontFamilyName.Arial, FontFamilyName.Arial_Unicode_MS),
					new FontFamilyMap("ja",
						FontFamilyName.Segoe_UI_Emoji, FontFamilyName.Yu_Gothic_UI, FontFamilyName.Meiryo_UI, FontFamilyName.Meiryo, FontFamilyName.Segoe_UI,
						FontFamilyName.Segoe_UI_Symbol, FontFamilyName.Microsoft_JhengHei_UI, FontFamilyName.Microsoft_JhengHei, FontFamilyName.Microsoft_YaHei_UI,
						FontFamilyName.Microsoft_YaHei, FontFamilyName.Malgun_Gothic, FontFamilyName.MS_Gothic, FontFamilyName.MingLiU, FontFamilyName.Tahoma,
						FontFamilyName.Lucida_Sans_Unicode, FontFamilyName.Arial, FontFamilyName.Arial_Unicode_MS),
					new FontFamilyMap("ko",
						FontFamilyName.Segoe_UI_Emoji, FontFamilyName.Malgun_Gothic, FontFamilyName.Segoe_UI, FontFamilyName.Segoe_UI_Symbol, FontFamilyName.Yu_Gothic_UI,
						FontFamilyName.Meiryo_UI, FontFamilyName.Meiryo, FontFamilyName.Microsoft_JhengHei_UI, FontFamilyName.Microsoft_JhengHei,
						FontFamilyName.Microsoft_YaHei_UI, FontFamilyName.Microsoft_YaHei, FontFamilyName.Gulim, FontFamilyName.MS_Gothic, FontFamilyName.MingLiU,
						FontFamilyName.Tahoma, FontFamilyName.Lucida_Sans_Unicode, FontFamilyName.Arial, FontFamilyName.Arial_Unicode_MS),
					new FontFamilyMap(null,
						FontFamilyName.Segoe_UI_Emoji, FontFamilyName.Segoe_UI, FontFamilyName.Segoe_UI_Symbol, FontFamilyName.Yu_Gothic_UI, FontFamilyName.Meiryo_UI,
						FontFamilyName.Meiryo, FontFamilyName.Microsoft_JhengHei_UI, FontFamilyName.Microsoft_JhengHei, FontFamilyName.Microsoft_YaHei_UI,
						FontFamilyName.Microsoft_YaHei, FontFamilyName.Malgun_Gothic, FontFamilyName.Tahoma, FontFamilyName.Lucida_Sans_Unicode, FontFamilyName.Arial,
						FontFamilyName.MS_Gothic, FontFamilyName.MingLiU, FontFamilyName.Arial_Unicode_MS, FontFamilyName.MingLiU)),
				new FontFamilyMapSet(new UnicodeRange(10176, 11263),
					new FontFamilyMap(null, FontFamilyName.Segoe_UI_Symbol, FontFamilyName.Cambria_Math, FontFamilyName.MS_Gothic)),
				new FontFamilyMapSet(new UnicodeRange(11264, 11359),
					new FontFamilyMap(null, FontFamilyName.Segoe_UI_Historic, FontFamilyName.Segoe_UI_Symbol)),
				new FontFamilyMapSet(new UnicodeRange(11360, 11391),
					new FontFamilyMap(null, FontFamilyName.Segoe_UI, FontFamilyName.Tahoma, FontFamilyName.Arial, FontFamilyName.Simplified_Arabic,
						FontFamilyName.Traditional_Arabic, FontFamilyName.Arial_Unicode_MS, FontFamilyName.Microsoft_Sans_Serif, FontFamilyName.Lucida_Sans_Unicode)),
				new FontFamilyMapSet(new UnicodeRange(11392, 11519),
					new FontFamilyMap(null, FontFamilyName.Segoe_UI_Historic, FontFamilyName.Segoe_UI_Symbol)),
				new FontFamilyMapSet(new UnicodeRange(11520, 11567),
					new FontFamilyMap(null, FontFamilyName.Segoe_UI, FontFamilyName.Sylfaen, FontFamilyName.Arial_Unicode_MS)),
				new FontFamilyMapSet(new UnicodeRange(11568, 11647),
					new FontFamilyMap(null, FontFamilyName.Ebrima)),
				new FontFamilyMapSet(new UnicodeRange(11648, 11743),
					new FontFamilyMap(null, FontFamilyName.Ebrima, FontFamilyName.Nyala)),
				new FontFamilyMapSet(new UnicodeRange(11776, 11903),
					new FontFamilyMap(null, FontFamilyName.Segoe_UI, FontFamilyName.Segoe_UI_Symbol)),
				new FontFamilyMapSet(new UnicodeRange(11904, 12031),
					new FontFamilyMap("zh-Hans", FontFamilyName.Microsoft_YaHei_UI, FontFamilyName.Microsoft_YaHei, FontFamilyName.SimSun, FontFamilyName.Yu_Gothic_UI,
						FontFamilyName.Meiryo_UI, FontFamilyName.Meiryo, FontFamilyName.MingLiU),
					new FontFamilyMap("zh-Hant", FontFamilyName.Microsoft_JhengHei_UI, FontFamilyName.Microsoft_YaHei_UI, FontFamilyName.Microsoft_YaHei, FontFamilyName.MingLiU,
						FontFamilyName.Yu_Gothic_UI, FontFamilyName.Meiryo_UI, FontFamilyName.Meiryo, FontFamilyName.SimSun),
					new FontFamilyMap("ja", FontFamilyName.Yu_Gothic_UI, FontFamilyName.Meiryo_UI, FontFamilyName.Meiryo, FontFamilyName.Microsoft_YaHei_UI,
						FontFamilyName.Microsoft_YaHei, FontFamilyName.MingLiU, FontFamilyName.SimSun),
					new FontFamilyMap("ko", FontFamilyName.Yu_Gothic_UI, FontFamilyName.Meiryo_UI, FontFamilyName.Meiryo, FontFamilyName.Microsoft_YaHei_UI,
						FontFamilyName.Microsoft_YaHei, FontFamilyName.MingLiU, FontFamilyName.SimSun),
					new FontFamilyMap(null, FontFamilyName.Yu_Gothic_UI, FontFamilyName.Meiryo_UI, FontFamilyName.Meiryo, FontFamilyName.Microsoft_YaHei_UI,
						FontFamilyName.Microsoft_YaHei, FontFamilyName.MingLiU, FontFamilyName.SimSun)),
				new FontFamilyMapSet(new UnicodeRange(12032, 12255),
					new FontFamilyMap(null, FontFamilyName.Yu_Gothic_UI, FontFamilyName.Meiryo_UI, FontFamilyName.Meiryo)),
				new FontFamilyMapSet(new UnicodeRange(12272, 12287),
					new FontFamilyMap(null, FontFamilyName.Microsoft_YaHei_UI, FontFamilyName.SimSun)),
				new FontFamilyMapSet(new UnicodeRange(12288, 12543),
					new FontFamilyMap("zh-Hans",
						FontFamilyName.Microsoft_YaHei_UI, FontFamilyName.Microsoft_YaHei, FontFamilyName.SimSun, FontFamilyName.MS_Gothic, FontFamilyName.Arial_Unicode_MS),
					new FontFamilyMap("zh-Hant",
						FontFamilyName.Microsoft_JhengHei_UI, FontFamilyName.Microsoft_JhengHei, FontFamilyName.MingLiU, FontFamilyName.MS_Gothic, FontFamilyName.Arial_Unicode_MS),
					new FontFamilyMap("ko",
						FontFamilyName.Malgun_Gothic, FontFamilyName.Yu_Gothic_UI, FontFamilyName.Meiryo_UI, FontFamilyName.Meiryo, FontFamilyName.Microsoft_YaHei_UI,
						FontFamilyName.Microsoft_YaHei, FontFamilyName.Gulim, FontFamilyName.MS_Gothic, FontFamilyName.MingLiU, FontFamilyName.Arial_Unicode_MS),
					new FontFamilyMap("ja",
						FontFamilyName.Yu_Gothic_UI, FontFamilyName.Meiryo_UI, FontFamilyName.Meiryo, FontFamilyName.Microsoft_YaHei_UI, FontFamilyName.Microsoft_YaHei,
						FontFamilyName.MS_Gothic, FontFamilyName.MingLiU, FontFamilyName.Arial_Unicode_MS),
					new FontFamilyMap(null, FontFamilyName.Yu_Gothic_UI, FontFamilyName.Meiryo_UI, FontFamilyName.Meiryo, FontFamilyName.Microsoft_YaHei_UI,
						FontFamilyName.Microsoft_YaHei, FontFamilyName.MS_Gothic, FontFamilyName.MingLiU, FontFamilyName.Arial_Unicode_MS)),
				new FontFamilyMapSet(new UnicodeRange(12544, 12591),
					new FontFamilyMap("zh-Hans", FontFamilyName.Microsoft_YaHei_UI, FontFamilyName.Microsoft_YaHei, FontFamilyName.SimSun, FontFamilyName.Arial_Unicode_MS),
					new FontFamilyMap("zh-Hant", FontFamilyName.Microsoft_JhengHei_UI, FontFamilyName.Microsoft_JhengHei, FontFamilyName.MingLiU, FontFamilyName.Arial_Unicode_MS),
					new FontFamilyMap("ja", FontFamilyName.Microsoft_JhengHei_UI, FontFamilyName.Microsoft_JhengHei, FontFamilyName.MingLiU, FontFamilyName.Arial_Unicode_MS),
					new FontFamilyMap("ko", FontFamilyName.Microsoft_JhengHei_UI, FontFamilyName.Microsoft_JhengHei, FontFamilyName.MingLiU, FontFamilyName.Arial_Unicode_MS),
					new FontFamilyMap(null, FontFamilyName.Microsoft_JhengHei_UI, FontFamilyName.Microsoft_JhengHei, FontFamilyName.MingLiU, FontFamilyName.Arial_Unicode_MS)),
				new FontFamilyMapSet(new UnicodeRange(12592, 12687),
					new FontFamilyMap(null, FontFamilyName.Malgun_Gothic, FontFamilyName.Gulim)),
				new FontFamilyMapSet(new UnicodeRange(12688, 12703),
					new FontFamilyMap("zh-Hans", FontFamilyName.Microsoft_YaHei_UI, FontFamilyName.Microsoft_YaHei, FontFamilyName.MingLiU),
					new FontFamilyMap("zh-Hant", FontFamilyName.Microsoft_JhengHei_UI, FontFamilyName.Microsoft_JhengHei, FontFamilyName.MingLiU),
					new FontFamilyMap("ja", FontFamilyName.Yu_Gothic_UI, FontFamilyName.Meiryo_UI, FontFamilyName.Meiryo, FontFamilyName.Microsoft_JhengHei_UI,
						FontFamilyName.Microsoft_JhengHei, FontFamilyName.MingLiU),
					new FontFamilyMap("ko", FontFamilyName.Yu_Gothic_UI, FontFamilyName.Meiryo_UI, FontFamilyName.Meiryo, FontFamilyName.Microsoft_JhengHei_UI,
						FontFamilyName.Microsoft_JhengHei, FontFamilyName.MingLiU),
					new FontFamilyMap(null, FontFamilyName.Yu_Gothic_UI, FontFamilyName.Meiryo_UI, FontFamilyName.Meiryo, FontFamilyName.Microsoft_JhengHei_UI,
						FontFamilyName.Microsoft_JhengHei, FontFamilyName.MingLiU)),
				new FontFamilyMapSet(new UnicodeRange(12704, 12735),
					new FontFamilyMap("zh-Hans", FontFamilyName.Microsoft_YaHei_UI, FontFamilyName.Microsoft_YaHei, FontFamilyName.SimSun, FontFamilyName.Arial_Unicode_MS),
					new FontFamilyMap("zh-Hant", FontFamilyName.Microsoft_JhengHei_UI, FontFamilyName.Microsoft_JhengHei, FontFamilyName.MingLiU, FontFamilyName.Arial_Unicode_MS),
					new FontFamilyMap("ja", FontFamilyName.Microsoft_JhengHei_UI, FontFamilyName.Microsoft_JhengHei, FontFamilyName.MingLiU, FontFamilyName.Arial_Unicode_MS),
					new FontFamilyMap("ko", FontFamilyName.Microsoft_JhengHei_UI, FontFamilyName.Microsoft_JhengHei, FontFamilyName.MingLiU, FontFamilyName.Arial_Unicode_MS),
					new FontFamilyMap(null, FontFamilyName.Microsoft_JhengHei_UI, FontFamilyName.Microsoft_JhengHei, FontFamilyName.MingLiU, FontFamilyName.Arial_Unicode_MS)),
				new FontFamilyMapSet(new UnicodeRange(12736, 12783),
					new FontFamilyMap(null, FontFamilyName.Microsoft_JhengHei_UI, FontFamilyName.MingLiU)),
				new FontFamilyMapSet(new UnicodeRange(12784, 12799),
					new FontFamilyMap("zh-Hans", FontFamilyName.Microsoft_YaHei_UI, FontFamilyName.Microsoft_YaHei, FontFamilyName.SimSun, FontFamilyName.MS_Gothic, FontFamilyName.Arial_Unicode_MS),
					new FontFamilyMap("zh-Hant", FontFamilyName.Microsoft_JhengHei_UI, FontFamilyName.Microsoft_JhengHei, FontFamilyName.MingLiU, FontFamilyName.MS_Gothic, FontFamilyName.Arial_Unicode_MS),
					new FontFamilyMap("ko", FontFamilyName.Malgun_Gothic, FontFamilyName.Yu_Gothic_UI, FontFamilyName.Meiryo_UI, FontFamilyName.Meiryo, FontFamilyName.Microsoft_YaHei_UI, FontFamilyName.Microsoft_YaHei,
						FontFamilyName.Gulim, FontFamilyName.MS_Gothic, FontFamilyName.MingLiU, FontFamilyName.Arial_Unicode_MS),
					new FontFamilyMap("ja", FontFamilyName.Yu_Gothic_UI, FontFamilyName.Meiryo_UI, FontFamilyName.Meiryo, FontFamilyName.Microsoft_YaHei_UI, FontFamilyName.Microsoft_YaHei,
						FontFamilyName.MS_Gothic, FontFamilyName.MingLiU, FontFamilyName.Arial_Unicode_MS),
					new FontFamilyMap(null, FontFamilyName.Yu_Gothic_UI, FontFamilyName.Meiryo_UI, FontFamilyName.Meiryo, FontFamilyName.Microsoft_YaHei_UI,
						FontFamilyName.Microsoft_YaHei, FontFamilyName.MS_Gothic, FontFamilyName.MingLiU, FontFamilyName.Arial_Unicode_MS)),
				new FontFamilyMapSet(new UnicodeRange(12800, 12831),
					new FontFamilyMap(null, FontFamilyName.Malgun_Gothic, FontFamilyName.Gulim)),
				new FontFamilyMapSet(new UnicodeRange(12832, 12879),
					new FontFamilyMap("zh-Hans", FontFamilyName.Microsoft_YaHei_UI, FontFamilyName.Microsoft_YaHei, FontFamilyName.Yu_Gothic_UI, FontFamilyName.Meiryo_UI,
						FontFamilyName.Meiryo, FontFamilyName.Segoe_UI_Symbol, FontFamilyName.SimSun, FontFamilyName.MS_Gothic),
					new FontFamilyMap("zh-Hant", FontFamilyName.Microsoft_JhengHei_UI, FontFamilyName.Microsoft_JhengHei, FontFamilyName.Yu_Gothic_UI, FontFamilyName.Meiryo_UI,
						FontFamilyName.Meiryo, FontFamilyName.Segoe_UI_Symbol, FontFamilyName.MingLiU, FontFamilyName.MS_Gothic),
					new FontFamilyMap("ja", FontFamilyName.Yu_Gothic_UI, FontFamilyName.Meiryo_UI, FontFamilyName.Meiryo, FontFamilyName.Segoe_UI_Symbol, FontFamilyName.MS_Gothic),
					new FontFamilyMap("ko", FontFamilyName.Segoe_UI_Symbol, FontFamilyName.Yu_Gothic_UI, FontFamilyName.Meiryo_UI, FontFamilyName.Meiryo, FontFamilyName.MS_Gothic),
					new FontFamilyMap(null, FontFamilyName.Segoe_UI_Symbol, FontFamilyName.Yu_Gothic_UI, FontFamilyName.Meiryo_UI, FontFamilyName.Meiryo, FontFamilyName.MS_Gothic)),
				new FontFamilyMapSet(new UnicodeRange(12880, 12880),
					new FontFamilyMap(null, FontFamilyName.Yu_Gothic_UI, FontFamilyName.Meiryo_UI)),
				new FontFamilyMapSet(new UnicodeRange(12881, 12895),
					new FontFamilyMap("zh-Hans", FontFamilyName.Microsoft_YaHei_UI, FontFamilyName.Microsoft_YaHei, FontFamilyName.Yu_Gothic_UI, FontFamilyName.Meiryo_UI,
						FontFamilyName.Meiryo, FontFamilyName.Segoe_UI_Symbol, FontFamilyName.SimSun, FontFamilyName.MS_Gothic),
					new FontFamilyMap("zh-Hant", FontFamilyName.Microsoft_JhengHei_UI, FontFamilyName.Microsoft_JhengHei, FontFamilyName.Yu_Gothic_UI, FontFamilyName.Meiryo_UI,
						FontFamilyName.Meiryo, FontFamilyName.Segoe_UI_Symbol, FontFamilyName.MingLiU, FontFamilyName.MS_Gothic),
					new FontFamilyMap("ja", FontFamilyName.Yu_Gothic_UI, FontFamilyName.Meiryo_UI, FontFamilyName.Meiryo, FontFamilyName.Segoe_UI_Symbol, FontFamilyName.MS_Gothic),
					new FontFamilyMap("ko", FontFamilyName.Segoe_UI_Symbol, FontFamilyName.Yu_Gothic_UI, FontFamilyName.Meiryo_UI, FontFamilyName.Meiryo, FontFamilyName.MS_Gothic),
					new FontFamilyMap(null, FontFamilyName.Segoe_UI_Symbol, FontFamilyName.Yu_Gothic_UI, FontFamilyName.Meiryo_UI, FontFamilyName.Meiryo, FontFamilyName.MS_Gothic)),
				new FontFamilyMapSet(new UnicodeRange(12896, 12927),
					new FontFamilyMap(null, FontFamilyName.Malgun_Gothic, FontFamilyName.Gulim)),
				new FontFamilyMapSet(new UnicodeRange(12928, 13003),
					new FontFamilyMap("zh-Hans", FontFamilyName.Microsoft_YaHei_UI, FontFamilyName.Microsoft_YaHei, FontFamilyName.Yu_Gothic_UI, FontFamilyName.Meiryo_UI,
						FontFamilyName.Meiryo, FontFamilyName.Segoe_UI_Symbol, FontFamilyName.SimSun, FontFamilyName.MS_Gothic),
					new FontFamilyMap("zh-Hant", FontFamilyName.Microsoft_JhengHei_UI, FontFamilyName.Microsoft_JhengHei, FontFamilyName.Yu_Gothic_UI, FontFamilyName.Meiryo_UI,
						FontFamilyName.Meiryo, FontFamilyName.Segoe_UI_Symbol, FontFamilyName.MingLiU, FontFamilyName.MS_Gothic),
					new FontFamilyMap("ja", FontFamilyName.Yu_Gothic_UI, FontFamilyName.Meiryo_UI, FontFamilyName.Meiryo, FontFamilyName.Segoe_UI_Symbol, FontFamilyName.MS_Gothic),
					new FontFamilyMap("ko", FontFamilyName.Segoe_UI_Symbol, FontFamilyName.Yu_Gothic_UI, FontFamilyName.Meiryo_UI, FontFamilyName.Meiryo, FontFamilyName.MS_Gothic),
					new FontFamilyMap(null, FontFamilyName.Segoe_UI_Symbol, FontFamilyName.Yu_Gothic_UI, FontFamilyName.Meiryo_UI, FontFamilyName.Meiryo, FontFamilyName.MS_Gothic)),
				new FontFamilyMapSet(new UnicodeRange(13004, 13007),
					new FontFamilyMap(null, FontFamilyName.Yu_Gothic_UI, FontFamilyName.Meiryo_UI)),
				new FontFamilyMapSet(new UnicodeRange(13008, 13174),
					new FontFamilyMap("zh-Hans", FontFamilyName.Microsoft_YaHei_UI, FontFamilyName.Microsoft_YaHei, FontFamilyName.Yu_Gothic_UI, FontFamilyName.Meiryo_UI,
						FontFamilyName.Meiryo, FontFamilyName.Segoe_UI_Symbol, FontFamilyName.SimSun, FontFamilyName.MS_Gothic),
					new FontFamilyMap("zh-Hant", FontFamilyName.Microsoft_JhengHei_UI, FontFamilyName.Microsoft_JhengHei, FontFamilyName.Yu_Gothic_UI, FontFamilyName.Meiryo_UI,
						FontFamilyName.Meiryo, FontFamilyName.Segoe_UI_Symbol, FontFamilyName.MingLiU, FontFamilyName.MS_Gothic),
					new FontFamilyMap("ja", FontFamilyName.Yu_Gothic_UI, FontFamilyName.Meiryo_UI, FontFamilyName.Meiryo, FontFamilyName.Segoe_UI_Symbol, FontFamilyName.MS_Gothic),
					new FontFamilyMap("ko", FontFamilyName.Segoe_UI_Symbol, FontFamilyName.Yu_Gothic_UI, FontFamilyName.Meiryo_UI, FontFamilyName.Meiryo, FontFamilyName.MS_Gothic),
					new FontFamilyMap(null, FontFamilyName.Segoe_UI_Symbol, FontFamilyName.Yu_Gothic_UI, FontFamilyName.Meiryo_UI, FontFamilyName.Meiryo, FontFamilyName.MS_Gothic)),
				new FontFamilyMapSet(new UnicodeRange(13175, 13178),
					new FontFamilyMap(null, FontFamilyName.Yu_Gothic_UI, FontFamilyName.Meiryo_UI)),
				new FontFamilyMapSet(new UnicodeRange(13179, 13183),
					new FontFamilyMap("zh-Hans", FontFamilyName.Microsoft_YaHei_UI, FontFamilyName.Microsoft_YaHei, FontFamilyName.Yu_Gothic_UI, FontFamilyName.Meiryo_UI,
						FontFamilyName.Meiryo, FontFamilyName.Segoe_UI_Symbol, FontFamilyName.SimSun, FontFamilyName.MS_Gothic),
					new FontFamilyMap("zh-Hant", FontFamilyName.Microsoft_JhengHei_UI, FontFamilyName.Microsoft_JhengHei, FontFamilyName.Yu_Gothic_UI, FontFamilyName.Meiryo_UI,
						FontFamilyName.Meiryo, FontFamilyName.Segoe_UI_Symbol, FontFamilyName.MingLiU, FontFamilyName.MS_Gothic),
					new FontFamilyMap("ja", FontFamilyName.Yu_Gothic_UI, FontFamilyName.Meiryo_UI, FontFamilyName.Meiryo, FontFamilyName.Segoe_UI_Symbol, FontFamilyName.MS_Gothic),
					new FontFamilyMap("ko", FontFamilyName.Segoe_UI_Symbol, FontFamilyName.Yu_Gothic_UI, FontFamilyName.Meiryo_UI, FontFamilyName.Meiryo, FontFamilyName.MS_Gothic),
					new FontFamilyMap(null, FontFamilyName.Segoe_UI_Symbol, FontFamilyName.Yu_Gothic_UI, FontFamilyName.Meiryo_UI, FontFamilyName.Meiryo, FontFamilyName.MS_Gothic)),
				new FontFamilyMapSet(new UnicodeRange(13184, 13279),
					new FontFamilyMap("zh-Hans", FontFamilyName.Microsoft_YaHei_UI, FontFamilyName.Microsoft_YaHei, FontFamilyName.Microsoft_JhengHei_UI, FontFamilyName.Microsoft_JhengHei,
						FontFamilyName.Yu_Gothic_UI, FontFamilyName.Meiryo_UI, FontFamilyName.Meiryo, FontFamilyName.Malgun_Gothic, FontFamilyName.Segoe_UI_Symbol,
						FontFamilyName.SimSun, FontFamilyName.MS_Gothic),
					new FontFamilyMap("zh-Hant", FontFamilyName.Microsoft_JhengHei_UI, FontFamilyName.Microsoft_JhengHei, FontFamilyName.Yu_Gothic_UI, FontFamilyName.Meiryo_UI,
						FontFamilyName.Meiryo, FontFamilyName.Malgun_Gothic, FontFamilyName.Segoe_UI_Symbol, FontFamilyName.PMingLiU, FontFamilyName.MS_Gothic),
					new FontFamilyMap("ko", FontFamilyName.Malgun_Gothic, FontFamilyName.Yu_Gothic_UI, FontFamilyName.Meiryo_UI, FontFamilyName.Meiryo,
						FontFamilyName.Segoe_UI_Symbol, FontFamilyName.Gulim, FontFamilyName.MS_Gothic),
					new FontFamilyMap("ja", FontFamilyName.Yu_Gothic_UI, FontFamilyName.Meiryo_UI, FontFamilyName.Meiryo, FontFamilyName.Segoe_UI_Symbol, FontFamilyName.MS_Gothic),
					new FontFamilyMap(null, FontFamilyName.Segoe_UI_Symbol, FontFamilyName.Yu_Gothic_UI, FontFamilyName.Meiryo_UI, FontFamilyName.Meiryo, FontFamilyName.MS_Gothic)),
				new FontFamilyMapSet(new UnicodeRange(13280, 13311),
					new FontFamilyMap("zh-Hans", FontFamilyName.Microsoft_YaHei_UI, FontFamilyName.Microsoft_YaHei, FontFamilyName.Yu_Gothic_UI, FontFamilyName.Meiryo_UI,
						FontFamilyName.Meiryo, FontFamilyName.Segoe_UI_Symbol, FontFamilyName.SimSun, FontFamilyName.MS_Gothic),
					new FontFamilyMap("zh-Hant", FontFamilyName.Microsoft_JhengHei_UI, FontFamilyName.Microsoft_JhengHei, FontFamilyName.Yu_Gothic_UI, FontFamilyName.Meiryo_UI,
						FontFamilyName.Meiryo, FontFamilyName.Segoe_UI_Symbol, FontFamilyName.MingLiU, FontFamilyName.MS_Gothic),
					new FontFamilyMap("ja", FontFamilyName.Yu_Gothic_UI, FontFamilyName.Meiryo_UI, FontFamilyName.Meiryo, FontFamilyName.Segoe_UI_Symbol, FontFamilyName.MS_Gothic),
					new FontFamilyMap("ko", FontFamilyName.Segoe_UI_Symbol, FontFamilyName.Yu_Gothic_UI, FontFamilyName.Meiryo_UI, FontFamilyName.Meiryo, FontFamilyName.MS_Gothic),
					new FontFamilyMap(null, FontFamilyName.Segoe_UI_Symbol, FontFamilyName.Yu_Gothic_UI, FontFamilyName.Meiryo_UI, FontFamilyName.Meiryo, FontFamilyName.MS_Gothic)),
				new FontFamilyMapSet(new UnicodeRange(13312, 19903),
					new FontFamilyMap("zh-Hans", FontFamilyName.Microsoft_YaHei_UI, FontFamilyName.Microsoft_YaHei, FontFamilyName.SimSun, FontFamilyName.SimSun_18030,
						FontFamilyName.SimSun_ExtB, FontFamilyName.MingLiU),
					new FontFamilyMap("zh-Hant", FontFamilyName.Microsoft_JhengHei_UI, FontFamilyName.Microsoft_JhengHei, FontFamilyName.Microsoft_YaHei_UI, FontFamilyName.Microsoft_YaHei,
						FontFamilyName.MingLiU_HKSCS, FontFamilyName.MingLiU, FontFamilyName.SimSun_18030, FontFamilyName.SimSun_ExtB, FontFamilyName.SimSun),
					new FontFamilyMap("zh-Hant", FontFamilyName.Microsoft_JhengHei_UI, FontFamilyName.Microsoft_JhengHei, FontFamilyName.Microsoft_YaHei_UI, FontFamilyName.Microsoft_YaHei,
						FontFamilyName.MingLiU, FontFamilyName.SimSun_18030, FontFamilyName.SimSun_ExtB, FontFamilyName.SimSun),
					new FontFamilyMap("ja", FontFamilyName.Yu_Gothic_UI, FontFamilyName.Meiryo_UI, FontFamilyName.Meiryo, FontFamilyName.MS_Gothic, FontFamilyName.Microsoft_JhengHei_UI,
						FontFamilyName.Microsoft_JhengHei, FontFamilyName.Microsoft_YaHei_UI, FontFamilyName.Microsoft_YaHei, FontFamilyName.MingLiU),
					new FontFamilyMap("ko", FontFamilyName.Malgun_Gothic, FontFamilyName.Gulim, FontFamilyName.Microsoft_JhengHei_UI, FontFamilyName.Microsoft_JhengHei,
						FontFamilyName.Microsoft_YaHei_UI, FontFamilyName.Microsoft_YaHei, FontFamilyName.MS_Gothic, FontFamilyName.MingLiU, FontFamilyName.SimSun),
					new FontFamilyMap(null, FontFamilyName.Yu_Gothic_UI, FontFamilyName.Meiryo_UI, FontFamilyName.Meiryo, FontFamilyName.Microsoft_JhengHei_UI,
						FontFamilyName.Microsoft_JhengHei, FontFamilyName.Microsoft_YaHei_UI, FontFamilyName.Microsoft_YaHei, FontFamilyName.MS_Gothic, FontFamilyName.MingLiU,
						FontFamilyName.SimSun)),
				new FontFamilyMapSet(new UnicodeRange(19904, 19967),
					new FontFamilyMap(null, FontFamilyName.Segoe_UI_Symbol)),
				new FontFamilyMapSet(new UnicodeRange(19968, 40959),
					new FontFamilyMap("zh-Hans", FontFamilyName.Microsoft_YaHei_UI, FontFamilyName.Microsoft_YaHei, FontFamilyName.SimSun, FontFamilyName.SimSun_18030,
						FontFamilyName.SimSun_ExtB, FontFamilyName.MingLiU),
					new FontFamilyMap("zh-Hant", FontFamilyName.Microsoft_JhengHei_UI, FontFamilyName.Microsoft_JhengHei, FontFamilyName.Microsoft_YaHei_UI, FontFamilyName.Microsoft_YaHei,
						FontFamilyName.MingLiU_HKSCS, FontFamilyName.MingLiU, FontFamilyName.SimSun_18030, FontFamilyName.SimSun_ExtB, FontFamilyName.SimSun),
					new FontFamilyMap("zh-Hant", FontFamilyName.Microsoft_JhengHei_UI, FontFamilyName.Microsoft_JhengHei, FontFamilyName.Microsoft_YaHei_UI, FontFamilyName.Microsoft_YaHei,
						FontFamilyName.MingLiU, FontFamilyName.SimSun_18030, FontFamilyName.SimSun_ExtB, FontFamilyName.SimSun),
					new FontFamilyMap("ja", FontFamilyName.Yu_Gothic_UI, FontFamilyName.Meiryo_UI, FontFamilyName.Meiryo, FontFamilyName.MS_Gothic, FontFamilyName.Microsoft_JhengHei_UI,
						FontFamilyName.Microsoft_JhengHei, FontFamilyName.Microsoft_YaHei_UI, FontFamilyName.Microsoft_YaHei, FontFamilyName.MingLiU),
					new FontFamilyMap("ko", FontFamilyName.Malgun_Gothic, FontFamilyName.Gulim, FontFamilyName.Microsoft_JhengHei_UI, FontFamilyName.Microsoft_JhengHei,
						FontFamilyName.Microsoft_YaHei_UI, FontFamilyName.Microsoft_YaHei, FontFamilyName.MS_Gothic, FontFamilyName.MingLiU, FontFamilyName.SimSun),
					new FontFamilyMap(null, FontFamilyName.Yu_Gothic_UI, FontFamilyName.Meiryo_UI, FontFamilyName.Meiryo, FontFamilyName.Microsoft_JhengHei_UI,
						FontFamilyName.Microsoft_JhengHei, FontFamilyName.Microsoft_YaHei_UI, FontFamilyName.Microsoft_YaHei, FontFamilyName.MS_Gothic, FontFamilyName.MingLiU,
						FontFamilyName.SimSun)),
				new FontFamilyMapSet(new UnicodeRange(40960, 42191),
					new FontFamilyMap(null, FontFamilyName.Microsoft_Yi_Baiti, FontFamilyName.SimSun_18030, FontFamilyName.SimSun_ExtB)),
				new FontFamilyMapSet(new UnicodeRange(42192, 42239),
					new FontFamilyMap(null, FontFamilyName.Segoe_UI)),
				new FontFamilyMapSet(new UnicodeRange(42240, 42559),
					new FontFamilyMap(null, FontFamilyName.Ebrima)),
				new FontFamilyMapSet(new UnicodeRange(42752, 42783),
					new FontFamilyMap(null, FontFamilyName.Segoe_UI)),
				new FontFamilyMapSet(new UnicodeRange(42784, 43007),
					new FontFamilyMap(null, FontFamilyName.Segoe_UI, FontFamilyName.Tahoma, FontFamilyName.Arial, FontFamilyName.Simplified_Arabic,
						FontFamilyName.Traditional_Arabic, FontFamilyName.Arial_Unicode_MS, FontFamilyName.Microsoft_Sans_Serif, FontFamilyName.Lucida_Sans_Unicode)),
				new FontFamilyMapSet(new UnicodeRange(43072, 43135),
					new FontFamilyMap(null, FontFamilyName.Microsoft_PhagsPa)),
				new FontFamilyMapSet(new UnicodeRange(43360, 43391),
					new FontFamilyMap(null, FontFamilyName.Malgun_Gothic, FontFamilyName.Gulim)),
				new FontFamilyMapSet(new UnicodeRange(43392, 43487),
					new FontFamilyMap(null, FontFamilyName.Javanese_Text)),
				new FontFamilyMapSet(new UnicodeRange(43488, 43519),
					new FontFamilyMap(null, FontFamilyName.Myanmar_Text)),
				new FontFamilyMapSet(new UnicodeRange(43616, 43647),
					new FontFamilyMap(null, FontFamilyName.Myanmar_Text)),
				new FontFamilyMapSet(new UnicodeRange(43776, 43823),
					new FontFamilyMap(null, FontFamilyName.Ebrima, FontFamilyName.Nyala)),
				new FontFamilyMapSet(new UnicodeRange(43824, 43887),
					new FontFamilyMap(null, FontFamilyName.Segoe_UI, FontFamilyName.Tahoma, FontFamilyName.Arial, FontFamilyName.Simplified_Arabic,
						FontFamilyName.Traditional_Arabic, FontFamilyName.Arial_Unicode_MS, FontFamilyName.Microsoft_Sans_Serif, FontFamilyName.Lucida_Sans_Unicode)),
				new FontFamilyMapSet(new UnicodeRange(44032, 55295),
					new FontFamilyMap(null, FontFamilyName.Malgun_Gothic, FontFamilyName.Gulim)),
				new FontFamilyMapSet(new UnicodeRange(57344, 59243),
					new FontFamilyMap("zh-Hant", FontFamilyName.MingLiU_HKSCS)),
				new FontFamilyMapSet(new UnicodeRange(59244, 59244),
					new FontFamilyMap("zh-Hans", FontFamilyName.Microsoft_YaHei_UI, FontFamilyName.Microsoft_YaHei, FontFamilyName.SimSun),
					new FontFamilyMap("zh-Hans", FontFamilyName.Microsoft_YaHei_UI, FontFamilyName.Microsoft_YaHei, FontFamilyName.SimSun),
					new FontFamilyMap("zh-Hant", FontFamilyName.MingLiU_HKSCS)),
				new FontFamilyMapSet(new UnicodeRange(59245, 59276),
					new FontFamilyMap("zh-Hant", FontFamilyName.MingLiU_HKSCS)),
				new FontFamilyMapSet(new UnicodeRange(59277, 59286),
					new FontFamilyMap("zh-Hans", FontFamilyName.Microsoft_YaHei_UI, FontFamilyName.Microsoft_YaHei, FontFamilyName.SimSun),
					new FontFamilyMap("zh-Hans", FontFamilyName.Microsoft_YaHei_UI, FontFamilyName.Microsoft_YaHei, FontFamilyName.SimSun),
					new FontFamilyMap("zh-Hant", FontFamilyName.MingLiU_HKSCS)),
				new FontFamilyMapSet(new UnicodeRange(59287, 59334),
					new FontFamilyMap("zh-Hant", FontFamilyName.MingLiU_HKSCS)),
				new FontFamilyMapSet(new UnicodeRange(59335, 59336),
					new FontFamilyMap("zh-Hans", FontFamilyName.Microsoft_YaHei_UI, FontFamilyName.Microsoft_YaHei, FontFamilyName.SimSun),
					new FontFamilyMap("zh-Hans", FontFamilyName.Microsoft_YaHei_UI, FontFamilyName.Microsoft_YaHei, FontFamilyName.SimSun),
					new FontFamilyMap("zh-Hant", FontFamilyName.MingLiU_HKSCS)),
				new FontFamilyMapSet(new UnicodeRange(59337, 59366),
					new FontFamilyMap("zh-Hant", FontFamilyName.MingLiU_HKSCS)),
				new FontFamilyMapSet(new UnicodeRange(59367, 59379),
					new FontFamilyMap("zh-Hans", FontFamilyName.Microsoft_YaHei_UI, FontFamilyName.Microsoft_YaHei, FontFamilyName.SimSun),
					new FontFamilyMap("zh-Hans", FontFamilyName.Microsoft_YaHei_UI, FontFamilyName.Microsoft_YaHei, FontFamilyName.SimSun),
					new FontFamilyMap("zh-Hant", FontFamilyName.MingLiU_HKSCS)),
				new FontFamilyMapSet(new UnicodeRange(59380, 59412),
					new FontFamilyMap("zh-Hant", FontFamilyName.MingLiU_HKSCS)),
				new FontFamilyMapSet(new UnicodeRange(59413, 59492),
					new FontFamilyMap("zh-Hans", FontFamilyName.Microsoft_YaHei_UI, FontFamilyName.Microsoft_YaHei, FontFamilyName.SimSun),
					new FontFamilyMap("zh-Hans", FontFamilyName.Microsoft_YaHei_UI, FontFamilyName.Microsoft_YaHei, FontFamilyName.SimSun),
					new FontFamilyMap("zh-Hant", FontFamilyName.MingLiU_HKSCS)),
				new FontFamilyMapSet(new UnicodeRange(59493, 61111),
					new FontFamilyMap("zh-Hant", FontFamilyName.MingLiU_HKSCS)),
				new FontFamilyMapSet(new UnicodeRange(62211, 62283),
					new FontFamilyMap("zh-Hant", FontFamilyName.MingLiU_HKSCS)),
				new FontFamilyMapSet(new UnicodeRange(62368, 62961),
					new FontFamilyMap("zh-Hant", FontFamilyName.MingLiU_HKSCS)),
				new FontFamilyMapSet(new UnicodeRange(63028, 63560),
					new FontFamilyMap("zh-Hant", FontFamilyName.MingLiU_HKSCS)),
				new FontFamilyMapSet(new UnicodeRange(63744, 64255),
					new FontFamilyMap("zh-Hans", FontFamilyName.Microsoft_YaHei_UI, FontFamilyName.Microsoft_YaHei, FontFamilyName.Microsoft_JhengHei_UI, FontFamilyName.Microsoft_JhengHei,
						FontFamilyName.Yu_Gothic_UI, FontFamilyName.Meiryo_UI, FontFamilyName.Meiryo, FontFamilyName.SimSun, FontFamilyName.PMingLiU, FontFamilyName.MS_Gothic),
					new FontFamilyMap("zh-Hant", FontFamilyName.Microsoft_JhengHei_UI, FontFamilyName.Microsoft_JhengHei, FontFamilyName.Yu_Gothic_UI, FontFamilyName.Meiryo_UI, FontFamilyName.Meiryo,
						FontFamilyName.PMingLiU, FontFamilyName.MS_Mincho),
					new FontFamilyMap("ko", FontFamilyName.Malgun_Gothic, FontFamilyName.Gulim, FontFamilyName.Yu_Gothic_UI, FontFamilyName.Meiryo_UI, FontFamilyName.Meiryo,
						FontFamilyName.Microsoft_JhengHei_UI, FontFamilyName.Microsoft_JhengHei, FontFamilyName.MS_Gothic, FontFamilyName.PMingLiU, FontFamilyName.SimSun),
					new FontFamilyMap("ja", FontFamilyName.Yu_Gothic_UI, FontFamilyName.Meiryo_UI, FontFamilyName.Meiryo, FontFamilyName.Microsoft_JhengHei_UI,
						FontFamilyName.Microsoft_JhengHei, FontFamilyName.MS_Gothic, FontFamilyName.PMingLiU, FontFamilyName.SimSun, FontFamilyName.Gulim),
					new FontFamilyMap(null, FontFamilyName.Yu_Gothic_UI, FontFamilyName.Meiryo_UI, FontFamilyName.Meiryo, FontFamilyName.Microsoft_JhengHei_UI,
						FontFamilyName.Microsoft_JhengHei, FontFamilyName.MS_Gothic, FontFamilyName.PMingLiU, FontFamilyName.SimSun, FontFamilyName.Gulim)),
				new FontFamilyMapSet(new UnicodeRange(64256, 64271),
					new FontFamilyMap(null, FontFamilyName.Segoe_UI, FontFamilyName.Tahoma, FontFamilyName.Arial, FontFamilyName.Simplified_Arabic,
						FontFamilyName.Traditional_Arabic, FontFamilyName.Arial_Unicode_MS, FontFamilyName.Microsoft_Sans_Serif, FontFamilyName.Lucida_Sans_Unicode)),
				new FontFamilyMapSet(new UnicodeRange(64272, 64284),
					new FontFamilyMap(null, FontFamilyName.Segoe_UI, FontFamilyName.Sylfaen, FontFamilyName.Arial_Unicode_MS)),
				new FontFamilyMapSet(new UnicodeRange(64285, 64511),
					new FontFamilyMap(null, FontFamilyName.Segoe_UI, FontFamilyName.Tahoma, FontFamilyName.Arial, FontFamilyName.Simplified_Arabic,
						FontFamilyName.Traditional_Arabic, FontFamilyName.Arial_Unicode_MS, FontFamilyName.Microsoft_Sans_Serif, FontFamilyName.Lucida_Sans_Unicode)),
				new FontFamilyMapSet(new UnicodeRange(64512, 64975),
					new FontFamilyMap(null, FontFamilyName.Tahoma, FontFamilyName.Simplified_Arabic, FontFamilyName.Traditional_Arabic, FontFamilyName.Arial_Unicode_MS)),
				new FontFamilyMapSet(new UnicodeRange(65008, 65023),
					new FontFamilyMap(null, FontFamilyName.Tahoma, FontFamilyName.Simplified_Arabic, FontFamilyName.Traditional_Arabic, FontFamilyName.Arial_Unicode_MS)),
				new FontFamilyMapSet(new UnicodeRange(65040, 65055),
					new FontFamilyMap("zh-Hans", FontFamilyName.Microsoft_YaHei_UI, FontFamilyName.Microsoft_YaHei),
					new FontFamilyMap("zh-Hant", FontFamilyName.Microsoft_JhengHei_UI, FontFamilyName.Microsoft_JhengHei),
					new FontFamilyMap("ko", FontFamilyName.Malgun_Gothic, FontFamilyName.Microsoft_JhengHei_UI, FontFamilyName.Microsoft_JhengHei),
					new FontFamilyMap("ja", FontFamilyName.Microsoft_JhengHei_UI, FontFamilyName.Microsoft_JhengHei),
					new FontFamilyMap(null, FontFamilyName.Microsoft_JhengHei_UI, FontFamilyName.Microsoft_JhengHei)),
				new FontFamilyMapSet(new UnicodeRange(65056, 65071),
					new FontFamilyMap(null, FontFamilyName.Tahoma, FontFamilyName.Simplified_Arabic, FontFamilyName.Traditional_Arabic, FontFamilyName.Arial_Unicode_MS)),
				new FontFamilyMapSet(new UnicodeRange(65072, 65135),
					new FontFamilyMap("zh-Hans", FontFamilyName.Microsoft_YaHei_UI, FontFamilyName.Microsoft_YaHei, FontFamilyName.SimSun),
					new FontFamilyMap("zh-Hant", FontFamilyName.Microsoft_JhengHei_UI, FontFamilyName.Microsoft_JhengHei, FontFamilyName.MingLiU),
					new FontFamilyMap("ja", FontFamilyName.Yu_Gothic_UI, FontFamilyName.Meiryo_UI, FontFamilyName.Meiryo, FontFamilyName.Microsoft_JhengHei_UI,
						FontFamilyName.Microsoft_JhengHei, FontFamilyName.MingLiU),
					new FontFamilyMap("ko", FontFamilyName.Malgun_Gothic, FontFamilyName.Microsoft_JhengHei_UI, FontFamilyName.Microsoft_JhengHei, FontFamilyName.MingLiU),
					new FontFamilyMap(null, FontFamilyName.Microsoft_JhengHei_UI, FontFamilyName.Microsoft_JhengHei, FontFamilyName.MingLiU)),
				new FontFamilyMapSet(new UnicodeRange(65136, 65278),
					new FontFamilyMap(null, FontFamilyName.Tahoma, FontFamilyName.Simplified_Arabic, FontFamilyName.Traditional_Arabic, FontFamilyName.Arial_Unicode_MS)),
				new FontFamilyMapSet(new UnicodeRange(65279, 65279),
					new FontFamilyMap(null, FontFamilyName.Segoe_UI)),
				new FontFamilyMapSet(new UnicodeRange(65280, 65376),
					new FontFamilyMap("zh-Hans", FontFamilyName.Microsoft_YaHei_UI, FontFamilyName.Microsoft_YaHei, FontFamilyName.MS_Gothic),
					new FontFamilyMap("zh-Hant", FontFamilyName.Microsoft_JhengHei_UI, FontFamilyName.Microsoft_JhengHei, FontFamilyName.MS_Gothic),
					new FontFamilyMap("ko", FontFamilyName.Malgun_Gothic, FontFamilyName.Yu_Gothic_UI, FontFamilyName.Meiryo_UI, FontFamilyName.Meiryo, FontFamilyName.Gulim, FontFamilyName.MS_Gothic),
					new FontFamilyMap("ja", FontFamilyName.Yu_Gothic_UI, FontFamilyName.Meiryo_UI, FontFamilyName.Meiryo, FontFamilyName.MS_Gothic),
					new FontFamilyMap(null, FontFamilyName.Yu_Gothic_UI, FontFamilyName.Meiryo_UI, FontFamilyName.Meiryo, FontFamilyName.MS_Gothic)),
				new FontFamilyMapSet(new UnicodeRange(65377, 65439),
					new FontFamilyMap("zh-Hans", FontFamilyName.Microsoft_YaHei_UI, FontFamilyName.Microsoft_YaHei, FontFamilyName.MingLiU),
					new FontFamilyMap("zh-Hant", FontFamilyName.Microsoft_JhengHei_UI, FontFamilyName.Microsoft_JhengHei, FontFamilyName.MingLiU),
					new FontFamilyMap("ja", FontFamilyName.Yu_Gothic_UI, FontFamilyName.Meiryo_UI, FontFamilyName.Meiryo, FontFamilyName.MS_Gothic),
					new FontFamilyMap("ko", FontFamilyName.Yu_Gothic_UI, FontFamilyName.Meiryo_UI, FontFamilyName.Meiryo, FontFamilyName.MS_Gothic),
					new FontFamilyMap(null, FontFamilyName.Yu_Gothic_UI, FontFamilyName.Meiryo_UI, FontFamilyName.Meiryo, FontFamilyName.MS_Gothic)),
				new FontFamilyMapSet(new UnicodeRange(65440, 65500),
					new FontFamilyMap("zh-Hans", FontFamilyName.Microsoft_YaHei_UI, FontFamilyName.Microsoft_YaHei, FontFamilyName.Microsoft_JhengHei_UI, FontFamilyName.Microsoft_JhengHei),
					new FontFamilyMap("zh-Hant", FontFamilyName.Microsoft_JhengHei_UI, FontFamilyName.Microsoft_JhengHei),
					new FontFamilyMap("ja", FontFamilyName.Microsoft_JhengHei_UI, FontFamilyName.Microsoft_JhengHei),
					new FontFamilyMap("ko", FontFamilyName.Malgun_Gothic, FontFamilyName.Microsoft_JhengHei_UI, FontFamilyName.Microsoft_JhengHei),
					new FontFamilyMap(null, FontFamilyName.Microsoft_JhengHei_UI, FontFamilyName.Microsoft_JhengHei)),
				new FontFamilyMapSet(new UnicodeRange(65504, 65518),
					new FontFamilyMap("zh-Hans", FontFamilyName.Microsoft_YaHei_UI, FontFamilyName.Microsoft_YaHei, FontFamilyName.MS_Gothic, FontFamilyName.Gulim),
					new FontFamilyMap("zh-Hant", FontFamilyName.Microsoft_JhengHei_UI, FontFamilyName.Microsoft_JhengHei, FontFamilyName.MS_Gothic, FontFamilyName.Gulim),
					new FontFamilyMap("ja", FontFamilyName.Yu_Gothic_UI, FontFamilyName.Meiryo_UI, FontFamilyName.Meiryo, FontFamilyName.MS_Gothic, FontFamilyName.Gulim),
					new FontFamilyMap("ko", FontFamilyName.Malgun_Gothic, FontFamilyName.Yu_Gothic_UI, FontFamilyName.Meiryo_UI, FontFamilyName.Meiryo, FontFamilyName.Microsoft_JhengHei_UI,
						FontFamilyName.Microsoft_JhengHei, FontFamilyName.Gulim, FontFamilyName.MS_Gothic),
					new FontFamilyMap(null, FontFamilyName.Yu_Gothic_UI, FontFamilyName.Meiryo_UI, FontFamilyName.Meiryo, FontFamilyName.MS_Gothic, FontFamilyName.Gulim)),
				new FontFamilyMapSet(new UnicodeRange(65520, 65533),
					new FontFamilyMap(null, FontFamilyName.Segoe_UI, FontFamilyName.Tahoma)),
				new FontFamilyMapSet(new UnicodeRange(66176, 66207),
					new FontFamilyMap(null, FontFamilyName.Segoe_UI_Historic)),
				new FontFamilyMapSet(new UnicodeRange(66208, 66271),
					new FontFamilyMap(null, FontFamilyName.Segoe_UI_Historic)),
				new FontFamilyMapSet(new UnicodeRange(66304, 66383),
					new FontFamilyMap(null, FontFamilyName.Segoe_UI_Historic, FontFamilyName.Segoe_UI_Symbol)),
				new FontFamilyMapSet(new UnicodeRange(66432, 66463),
					new FontFamilyMap(null, FontFamilyName.Segoe_UI_Historic)),
				new FontFamilyMapSet(new UnicodeRange(66464, 66527),
					new FontFamilyMap(null, FontFamilyName.Segoe_UI_Historic)),
				new FontFamilyMapSet(new UnicodeRange(66560, 66639),
					new FontFamilyMap(null, FontFamilyName.Segoe_UI_Symbol)),
				new FontFamilyMapSet(new UnicodeRange(66640, 66687),
					new FontFamilyMap(null, FontFamilyName.Segoe_UI_Historic)),
				new FontFamilyMapSet(new UnicodeRange(66688, 66735),
					new FontFamilyMap(null, FontFamilyName.Ebrima)),
				new FontFamilyMapSet(new UnicodeRange(67584, 67647),
					new FontFamilyMap(null, FontFamilyName.Segoe_UI_Historic)),
				new FontFamilyMapSet(new UnicodeRange(67648, 67679),
					new FontFamilyMap(null, FontFamilyName.Segoe_UI_Historic)),
				new FontFamilyMapSet(new UnicodeRange(67840, 67871),
					new FontFamilyMap(null, FontFamilyName.Segoe_UI_Historic)),
				new FontFamilyMapSet(new UnicodeRange(67872, 67903),
					new FontFamilyMap(null, FontFamilyName.Segoe_UI_Historic)),
				new FontFamilyMapSet(new UnicodeRange(68000, 68095),
					new FontFamilyMap(null, FontFamilyName.Segoe_UI_Historic, FontFamilyName.Segoe_UI_Symbol)),
				new FontFamilyMapSet(new UnicodeRange(68096, 68191),
					new FontFamilyMap(null, FontFamilyName.Segoe_UI_Historic)),
				new FontFamilyMapSet(new UnicodeRange(68192, 68223),
					new FontFamilyMap(null, FontFamilyName.Segoe_UI_Historic)),
				new FontFamilyMapSet(new UnicodeRange(68416, 68447),
					new FontFamilyMap(null, FontFamilyName.Segoe_UI_Historic)),
				new FontFamilyMapSet(new UnicodeRange(68448, 68479),
					new FontFamilyMap(null, FontFamilyName.Segoe_UI_Historic)),
				new FontFamilyMapSet(new UnicodeRange(68608, 68687),
					new FontFamilyMap(null, FontFamilyName.Segoe_UI_Historic, FontFamilyName.Segoe_UI_Symbol)),
				new FontFamilyMapSet(new UnicodeRange(69632, 69759),
					new FontFamilyMap(null, FontFamilyName.Segoe_UI_Historic)),
				new FontFamilyMapSet(new UnicodeRange(69840, 69887),
					new FontFamilyMap(null, FontFamilyName.Nirmala_UI)),
				new FontFamilyMapSet(new UnicodeRange(73728, 74751),
					new FontFamilyMap(null, FontFamilyName.Segoe_UI_Historic)),
				new FontFamilyMapSet(new UnicodeRange(74752, 74879),
					new FontFamilyMap(null, FontFamilyName.Segoe_UI_Historic)),
				new FontFamilyMapSet(new UnicodeRange(77824, 78895),
					new FontFamilyMap(null, FontFamilyName.Segoe_UI_Historic)),
				new FontFamilyMapSet(new UnicodeRange(110592, 110847),
					new FontFamilyMap(null, FontFamilyName.Yu_Gothic_UI, FontFamilyName.Meiryo_UI)),
				new FontFamilyMapSet(new UnicodeRange(119552, 119647),
					new FontFamilyMap(null, FontFamilyName.Segoe_UI_Symbol)),
				new FontFamilyMapSet(new UnicodeRange(119808, 120831),
					new FontFamilyMap(null, FontFamilyName.Segoe_UI_Symbol, FontFamilyName.Cambria_Math)),
				new FontFamilyMapSet(new UnicodeRange(126976, 128767),
					new FontFamilyMap(null, FontFamilyName.Segoe_UI_Emoji, FontFamilyName.Segoe_UI_Symbol)),
				new FontFamilyMapSet(new UnicodeRange(128896, 129023),
					new FontFamilyMap("zh-Hans", FontFamilyName.Microsoft_YaHei_UI, FontFamilyName.Microsoft_YaHei, FontFamilyName.Yu_Gothic_UI, FontFamilyName.Meiryo_UI, FontFamilyName.Meiryo,
						FontFamilyName.Segoe_UI, FontFamilyName.Segoe_UI_Symbol, FontFamilyName.SimSun, FontFamilyName.MS_Gothic, FontFamilyName.MingLiU, FontFamilyName.Tahoma,
						FontFamilyName.Lucida_Sans_Unicode, FontFamilyName.Arial, FontFamilyName.Arial_Unicode_MS),
					new FontFamilyMap("zh-Hant", FontFamilyName.Microsoft_JhengHei_UI, FontFamilyName.Microsoft_JhengHei, FontFamilyName.Yu_Gothic_UI, FontFamilyName.Meiryo_UI, FontFamilyName.Meiryo,
						FontFamilyName.Segoe_UI, FontFamilyName.Segoe_UI_Symbol, FontFamilyName.Microsoft_YaHei_UI, FontFamilyName.Microsoft_YaHei, FontFamilyName.MingLiU,
						FontFamilyName.MS_Gothic, FontFamilyName.Tahoma, FontFamilyName.Lucida_Sans_Unicode, FontFamilyName.Arial, FontFamilyName.Arial_Unicode_MS),
					new FontFamilyMap("ja", FontFamilyName.Yu_Gothic_UI, FontFamilyName.Meiryo_UI, FontFamilyName.Meiryo, FontFamilyName.Segoe_UI, FontFamilyName.Segoe_UI_Symbol,
						FontFamilyName.Microsoft_JhengHei_UI, FontFamilyName.Microsoft_JhengHei, FontFamilyName.Microsoft_YaHei_UI, FontFamilyName.Microsoft_YaHei,
						FontFamilyName.Malgun_Gothic, FontFamilyName.MS_Gothic, FontFamilyName.MingLiU, FontFamilyName.Tahoma, FontFamilyName.Lucida_Sans_Unicode,
						FontFamilyName.Arial, FontFamilyName.Arial_Unicode_MS),
					new FontFamilyMap("ko", FontFamilyName.Malgun_Gothic, FontFamilyName.Segoe_UI, FontFamilyName.Segoe_UI_Symbol, FontFamilyName.Yu_Gothic_UI, FontFamilyName.Meiryo_UI,
						FontFamilyName.Meiryo, FontFamilyName.Microsoft_JhengHei_UI, FontFamilyName.Microsoft_JhengHei, FontFamilyName.Microsoft_YaHei_UI,
						FontFamilyName.Microsoft_YaHei, FontFamilyName.Gulim, FontFamilyName.MS_Gothic, FontFamilyName.MingLiU, FontFamilyName.Tahoma, FontFamilyName.Lucida_Sans_Unicode,
						FontFamilyName.Arial, FontFamilyName.Arial_Unicode_MS),
					new FontFamilyMap(null, FontFamilyName.Segoe_UI, FontFamilyName.Segoe_UI_Symbol, FontFamilyName.Yu_Gothic_UI, FontFamilyName.Meiryo_UI, FontFamilyName.Meiryo,
						FontFamilyName.Microsoft_JhengHei_UI, FontFamilyName.Microsoft_JhengHei, FontFamilyName.Microsoft_YaHei_UI, FontFamilyName.Microsoft_YaHei,
						FontFamilyName.Malgun_Gothic, FontFamilyName.Tahoma, FontFamilyName.Lucida_Sans_Unicode, FontFamilyName.Arial, FontFamilyName.MS_Gothic,
						FontFamilyName.MingLiU, FontFamilyName.Arial_Unicode_MS, FontFamilyName.MingLiU)),
				new FontFamilyMapSet(new UnicodeRange(129024, 129279),
					new FontFamilyMap(null, FontFamilyName.Segoe_UI_Symbol, FontFamilyName.Cambria_Math, FontFamilyName.MS_Gothic)),
				new FontFamilyMapSet(new UnicodeRange(129280, 129535),
					new FontFamilyMap(null, FontFamilyName.Segoe_UI_Emoji, FontFamilyName.Segoe_UI_Symbol)),
				new FontFamilyMapSet(new UnicodeRange(131072, 173791),
					new FontFamilyMap("zh-Hans", FontFamilyName.SimSun_ExtB),
					new FontFamilyMap("zh-Hant", FontFamilyName.MingLiU_ExtB),
					new FontFamilyMap("zh-Hant", FontFamilyName.MingLiU_HKSCS_ExtB, FontFamilyName.MingLiU_ExtB),
					new FontFamilyMap("ja", FontFamilyName.Yu_Gothic_UI, FontFamilyName.Meiryo_UI, FontFamilyName.Meiryo, FontFamilyName.MS_Gothic, FontFamilyName.MingLiU_ExtB),
					new FontFamilyMap("ko", FontFamilyName.MingLiU_ExtB),
					new FontFamilyMap(null, FontFamilyName.MingLiU_ExtB)),
				new FontFamilyMapSet(new UnicodeRange(173824, 178207),
					new FontFamilyMap("zh-Hant", FontFamilyName.MingLiU_HKSCS_ExtB, FontFamilyName.MingLiU_ExtB),
					new FontFamilyMap("zh-Hans", FontFamilyName.MingLiU_ExtB),
					new FontFamilyMap("zh-Hant", FontFamilyName.MingLiU_ExtB),
					new FontFamilyMap("ja", FontFamilyName.MingLiU_ExtB),
					new FontFamilyMap("ko", FontFamilyName.MingLiU_ExtB),
					new FontFamilyMap(null, FontFamilyName.MingLiU_ExtB)),
				new FontFamilyMapSet(new UnicodeRange(178208, 183983),
					new FontFamilyMap(null, FontFamilyName.SimSun_ExtB)),
				new FontFamilyMapSet(new UnicodeRange(194560, 195103),
					new FontFamilyMap("zh-Hans", FontFamilyName.SimSun_ExtB, FontFamilyName.MingLiU_ExtB, FontFamilyName.Yu_Gothic_UI, FontFamilyName.Meiryo_UI, FontFamilyName.Meiryo),
					new FontFamilyMap("zh-Hant", FontFamilyName.MingLiU_HKSCS_ExtB, FontFamilyName.MingLiU_ExtB, FontFamilyName.Yu_Gothic_UI, FontFamilyName.Meiryo_UI, FontFamilyName.Meiryo),
					new FontFamilyMap("zh-Hant", FontFamilyName.MingLiU_ExtB, FontFamilyName.Yu_Gothic_UI, FontFamilyName.Meiryo_UI, FontFamilyName.Meiryo),
					new FontFamilyMap("ja", FontFamilyName.Yu_Gothic_UI, FontFamilyName.Meiryo_UI, FontFamilyName.Meiryo, FontFamilyName.MingLiU_ExtB),
					new FontFamilyMap("ko", FontFamilyName.Yu_Gothic_UI, FontFamilyName.Meiryo_UI, FontFamilyName.Meiryo, FontFamilyName.MingLiU_ExtB),
					new FontFamilyMap(null, FontFamilyName.Yu_Gothic_UI, FontFamilyName.Meiryo_UI, FontFamilyName.Meiryo, FontFamilyName.MingLiU_ExtB)));
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="FontFamilyMapRepository"/> class.
		/// </summary>
		/// <param name="mapSets">The map sets to use.</param>
		public FontFamilyMapRepository(params FontFamilyMapSet[] mapSets)
		{
			// The cache must exist before ReadRegistryFontFamilies runs, because that method
			// writes into it without checking for null.
			this.cachedFontLinkingFamilies = new Dictionary<string, IList<string>>();
			// The registry is read once, here. Changes made to the SystemLink key after
			// construction are not seen by this instance.
			this.ReadRegistryFontFamilies();

			// MapSets is assigned before the prune passes because both of them read and edit it.
			// With a null argument the repository keeps this empty list, and every character
			// lookup yields nothing.
			this.MapSets = new List<FontFamilyMapSet>();
			// Calling with no sets at all passes an empty, non-null array. It takes this branch,
			// adds nothing, and the prune passes then find nothing to walk.
			if (mapSets != null)
			{
				// The sets keep the caller's order, which must already be ascending by range for
				// GetMapIndex to find them.
				this.MapSets.AddRange(mapSets);
				// Culture pruning drops maps tagged for other languages and repeated names within
				// each set. It reads the culture that is current at construction time, and later
				// culture changes do not re-filter the table.
				this.OptimizeForCulture();
				// Installed-font pruning then drops names that match no installed family. Sets
				// emptied by either pass are removed, which opens gaps that GetMapIndex reports as
				// a negative index.
				this.OptimizeForInstalledFonts();
			}
		}

		/// <summary>
		/// Locates and returns the index of a <see cref="UnicodeRange"/> in the <see cref="MapSets"/> that contains the specified Unicode code-point.
		/// </summary>
		/// <param name="c">A character Unicode code-point.</param>
		/// <returns>The index of the map set that contains the character range; otherwise a negative value.</returns>
		private int GetMapIndex(int c)
		{
			// Binary search over the sorted sets. A set containing c ends the search at once.
			// Otherwise a set whose Max is at or below c sends the search right, and any other set
			// sends it left. With sets [0,10] and [20,30] and c = 15, which neither contains: i =
			// 0 and Max 10 <= 15, so first = 1; then i = 1 and Max 30 > 15, so last = 0.
			int first = 0;
			int last = this.MapSets.Count - 1;
			// The loop ends when first passes last. At that point last indexes the closest set
			// lying below c, or is -1 when there is none.
			while (first <= last)
			{
				// first and last are non-negative indices no larger than the list size, so their
				// sum and midpoint stay small.
				int i = (first + last) / 2;
				// A set that contains c returns its non-negative index, and that set's maps are
				// what GetFontFamiliesNamesForCharacter reads.
				if (this.MapSets[i].UnicodeRange.Contains(c))
					return i;
				// A set that does not contain c but whose Max is at or below c lies wholly below
				// c, so the search continues in the upper half.
				if (this.MapSets[i].UnicodeRange.Max <= c)
					first = i + 1;
				else
					last = i - 1;
			}
			// last is -1 only when every probe went left, meaning c lies below the first set or
			// the list is empty, and -1 then reports no match. For a single set [5,10] and c = 2:
			// i = 0, Max 10 > 2, so last = -1 and the result is -1.
			if (last < 0)
				return -1;
			// Otherwise the bitwise complement of a position is returned, which is negative
			// because the position is non-negative. In the example with c = 15, last = 0 and Max
			// 10 <= 15, so the result is ~1 = -2. GetFontFamiliesNamesForCharacter only tests the
			// sign.
			return this.MapSets[last].UnicodeRange.Max <= c ? ~(last + 1) : ~last;
		}

		/// <summary>
		/// Optimizes the map repository for the current culture.
		/// </summary>
		internal void OptimizeForCulture()
		{
			// Obtain the IETF language tag
			string cultureCode = CultureInfo.CurrentCulture.IetfLanguageTag;
			// Map languages are matched against the IETF tag of the culture current at this call,
			// such as "ja-JP". An empty tag ends the method before anything is removed. Then
			// neither language filtering nor duplicate removal happens, and every map of every set
			// survives this pass.
			if (string.IsNullOrEmpty(cultureCode))
				return;

			// Iterate map sets in reverse
			for (int mapSetIndex = this.MapSets.Count - 1; mapSetIndex >= 0; mapSetIndex--)
			{
				// Sets are walked from the end so that RemoveAt on the current index does not
				// shift the sets still to be visited. The inner loops walk backwards for the same
				// reason.
				FontFamilyMapSet mapSet = this.MapSets[mapSetIndex];

				// Create a hash set to hold the list of unique font family names used in this map set
				HashSet<FontFamilyName> uniqueFontFamilies = new HashSet<FontFamilyName>();

				// Iterate maps in reverse
				for (int mapIndex = mapSet.Maps.Count - 1; mapIndex >= 0; mapIndex--)
				{
					// The hash set starts empty for each set and is shared by every map in it.
					// Repeated names are therefore removed across the maps of one set, but a name
					// may still appear in many different sets.
					FontFamilyMap map = mapSet.Maps[mapIndex];
					// An untagged map always passes. A tagged map passes when the culture tag
					// starts with its tag, ignoring case. With "ja-JP", "ja" maps and untagged
					// maps stay, while "zh-Hans", "zh-Hant" and "ko" maps go. With "en-US" only
					// untagged maps stay, so the sets between 57344 and 63560, which hold only
					// Chinese-tagged maps, lose every map and are removed below.
					if (!string.IsNullOrEmpty(map.Language) && !cultureCode.StartsWith(map.Language, StringComparison.OrdinalIgnoreCase))
					{
						// The language of this map is not the current culture, so remove map
						mapSet.Maps.RemoveAt(mapIndex);
						// A removed map never adds its names to the hash set, so its names do not
						// hide the same names in maps checked after it, which sit earlier in the
						// set.
						continue;
					}

					// Iterate family names in reverse
					for (int familyNameIndex = map.FontFamilyNames.Count - 1; familyNameIndex >= 0; familyNameIndex--)
					{
						// Names are also walked from the end, so the later occurrence of a
						// repeated name is the one kept. The untagged map of the 8192 set lists
						// MingLiU twice: the last one is seen first and recorded, and the earlier
						// one is then removed.
						FontFamilyName familyName = map.FontFamilyNames[familyNameIndex];
						// Maps are visited from the last one, so any name already kept by a map
						// further down the set is removed here. In the 8240 set under "ja-JP", the
						// untagged map is visited first and already holds every name the "ja" map
						// lists. The "ja" map is therefore emptied and removed below, and lookups
						// return the untagged map's order.
						if (uniqueFontFamilies.Contains(familyName))
						{
							// The font family name already exists in the hash set, so remove it from this map
							map.FontFamilyNames.RemoveAt(familyNameIndex);
							continue;
						}

						// Only surviving names are recorded, so after this pass each name appears
						// at most once within a set, in the map where it occurred last.
						uniqueFontFamilies.Add(familyName);
					}

					// Was this map emptied of all font family names
					if (map.FontFamilyNames.Count == 0)
					{
						// A map empties out when every one of its names already appeared later in
						// the set. Empty maps are dropped so that lookups never walk a map with no
						// names.
						mapSet.Maps.RemoveAt(mapIndex);
						continue;
					}
				}

				// Was this map set emptied of all maps
				if (mapSet.Maps.Count == 0)
				{
					// A set loses all its maps when it has neither an untagged map nor one tagged
					// for this culture. Its range then has no set, and GetMapIndex returns a
					// negative index for characters in it.
					this.MapSets.RemoveAt(mapSetIndex);
					continue;
				}
			}
		}

		/// <summary>
		/// Optimizes the map repository for installed fonts.
		/// </summary>
		internal void OptimizeForInstalledFonts()
		{
			// Get the names of the font families currently installed
			IEnumerable<string> uniqueFontFamilies =
				new InstalledFontCollection().Families.Where(f => f.IsStyleAvailable(FontStyle.Regular)).Select(f => f.GetName(0x409));

			// Create a lookup dictionary to the font family enumeration value
			Dictionary<string, FontFamilyName> fontFamilyNameLookup = FontFamilyMapRepository.CreateFontFamilyNameLookupMapping();

			// Create a new hash-set of installed enumeration family names for these installed font families
			HashSet<FontFamilyName> uniqueFontFamilyNames = new HashSet<FontFamilyName>();
			// The installed names come from the families in the installed collection that offer a
			// regular style. Each name is read with LCID 0x409, US English, at the moment this
			// query is enumerated. A family without a regular style counts as not installed, so
			// its enum value is pruned from every map where it appears.
			foreach (string uniqueFontFamily in uniqueFontFamilies)
			{
				FontFamilyName fontFamilyName;
				// TryGetValue uses the dictionary's default ordinal, case-sensitive comparison, so
				// an installed name is recognised only if it equals a string form exactly.
				// Installed families with no enum counterpart are ignored.
				if (fontFamilyNameLookup.TryGetValue(uniqueFontFamily, out fontFamilyName))
					uniqueFontFamilyNames.Add(fontFamilyName);
			}

			// Iterate map sets in reverse
			for (int mapSetIndex = this.MapSets.Count - 1; mapSetIndex >= 0; mapSetIndex--)
			{
				// Same reverse walk as in OptimizeForCulture, so RemoveAt at the current index
				// never causes a set, map or name to be skipped.
				FontFamilyMapSet mapSet = this.MapSets[mapSetIndex];

				// Iterate maps in reverse
				for (int mapIndex = mapSet.Maps.Count - 1; mapIndex >= 0; mapIndex--)
				{
					FontFamilyMap map = mapSet.Maps[mapIndex];

					// Iterate family names in reverse
					for (int familyNameIndex = map.FontFamilyNames.Count - 1; familyNameIndex >= 0; familyNameIndex--)
					{
						// A name is kept only if its enum value was matched to an installed
						// family. Survivors keep their relative order, so the first installed
						// candidate stays first.
						FontFamilyName familyName = map.FontFamilyNames[familyNameIndex];
						if (!uniqueFontFamilyNames.Contains(familyName))
						{
							// The font family name is not currently installed on the system
							map.FontFamilyNames.RemoveAt(familyNameIndex);
							continue;
						}
					}

					// Was this map emptied of all font family names
					if (map.FontFamilyNames.Count == 0)
					{
						// A map whose fonts are all missing is removed. A language map can
						// therefore vanish while the untagged map stays, or the other way round,
						// depending on which families are installed.
						mapSet.Maps.RemoveAt(mapIndex);
						continue;
					}
				}

				// Was this map set emptied of all maps
				if (mapSet.Maps.Count == 0)
				{
					// When no map of a set has an installed font, the set is removed, and
					// characters in its range get no names from GetFontFamiliesNamesForCharacter.
					// For example, if neither Segoe_UI_Emoji nor Segoe_UI_Symbol matches an
					// installed family, the 126976 to 128767 set disappears.
					this.MapSets.RemoveAt(mapSetIndex);
					continue;
				}
			}
		}

		/// <summary>
		/// Creates a font family name lookup mapping dictionary between string names and enumeration values.
		/// </summary>
		/// <returns>A new <see cref="Dictionary{TKey,TValue}"/>.</returns>
		public static Dictionary<string, FontFamilyName> CreateFontFamilyNameLookupMapping()
		{
			// Builds the string-to-enum map used by OptimizeForInstalledFonts, the reverse of
			// FontFamilyMap.GetFontFamilyStringName. Keys use the default ordinal, case-sensitive
			// comparer.
			Dictionary<string, FontFamilyName> fontFamilyNameLookup = new Dictionary<string, FontFamilyName>();
			// Enum.GetValues returns every defined value of the enum, ordered by underlying value,
			// so each enum member gets a string form in the dictionary.
			foreach (FontFamilyName enumFontFamilyName in Enum.GetValues(typeof(FontFamilyName)))
			{
				string fontFamilyStringName = FontFamilyMap.GetFontFamilyStringName(enumFontFamilyName);
				// The indexer overwrites instead of throwing. If two enum values share a string
				// form, the one enumerated later wins, and the earlier one can never be matched to
				// an installed family.
				fontFamilyNameLookup[fontFamilyStringName] = enumFontFamilyName;
			}
			// A new dictionary is built on every call and nothing is cached, so each caller owns
			// and may change the one it receives.
			return fontFamilyNameLookup;
		}

		/// <summary>
		/// Returns an IEnumerable over the font families that support a character Unicode code-point.
		/// </summary>
		/// <param name="ch">The character Unicode code-point.</param>
		/// <returns>An <see cref="IEnumerable{T}"/>.</returns>
		public IEnumerable<string> GetFontFamiliesNamesForCharacter(int ch)
		{
			// The body is an iterator, so nothing runs until the result is enumerated, and it then
			// reads MapSets as it stands at that time. ch is a full code point, so a character
			// above the Basic Multilingual Plane must first be combined from its surrogate pair.
			// For example, 128512 lands in the 126976 to 128767 set, while a lone surrogate such
			// as 55296 falls in no set, because 44032 to 55295 ends just below it.
			int mapIndex = this.GetMapIndex(ch);
			// Any negative index yields an empty sequence rather than an error. It comes from a
			// gap between ranges, from a set that was pruned away, or from an empty list.
			if (mapIndex < 0)
				yield break;

			// A non-negative index only comes from the Contains branch of GetMapIndex, so this
			// set's range holds ch.
			FontFamilyMapSet mapSet = this.MapSets[mapIndex];
			// Names are yielded map by map in the set's order, then in each map's own order, so
			// the first name is the preferred candidate. After culture pruning each name appears
			// once per set. With an empty culture tag no repeats were removed, and the same name
			// can come from several maps.
			foreach (FontFamilyMap map in mapSet.Maps)
			{
				foreach (FontFamilyName enumFontFamilyName in map.FontFamilyNames)
				{
					// Each enum value is turned into its string family name at the moment it is
					// yielded, using the same conversion that built the installed-font lookup
					// keys.
					string fontFamilyName = FontFamilyMap.GetFontFamilyStringName(enumFontFamilyName);
					yield return fontFamilyName;
				}
			}
		}

		/// <summary>
		/// Returns an IEnumerable over the font families linked to the font of the specified font data.
		/// </summary>
		/// <param name="fontData">The font data.</param>
		/// <returns>An <see cref="IEnumerable{T}"/>.</returns>
		public IEnumerable<string> GetFontFamiliesNamesFromFontLinking(FontData fontData)
		{
			// A missing font, or a font with a null or empty name, ends the sequence at once with
			// no results. Being inside an iterator, this check runs only when the caller starts
			// enumerating.
			if (string.IsNullOrEmpty(fontData.Font?.Name))
				yield break;

			IList<string> fontFamilyNames;
			// The key is the font's Name, matched ordinal and case-sensitively against the
			// registry value names. A font whose family has no SystemLink value yields nothing,
			// and so does one whose entries all failed to parse.
			if (this.cachedFontLinkingFamilies != null &&
				this.cachedFontLinkingFamilies.TryGetValue(fontData.Font?.Name, out fontFamilyNames))
			{
				// The cached list is enumerated directly. Names come back in the order the
				// registry listed the entries, repeats included, and every call reads the same
				// list built at construction.
				foreach (string fontFamilyName in fontFamilyNames)
					yield return fontFamilyName;
			}
		}

		/// <summary>
		/// Gets or sets the map sets.
		/// </summary>
		/// <value>The map sets.</value>
		public List<FontFamilyMapSet> MapSets
		{
			// Returns the live list, not a copy, so edits through it change later lookups. Any set
			// inserted must keep the ascending, non-overlapping range order that GetMapIndex
			// needs.
			get { return this.mapSets; }
			// Only the constructor assigns this. The prune passes edit the list it holds rather
			// than replacing it, so the reference stays the same for the repository's lifetime.
			private set { this.mapSets = value; }
		}
	}
}
