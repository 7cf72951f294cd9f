/*
 * Pairs a language string with an ordered list of font family identifiers, and turns each
 * identifier into a family name string. The constructor copies the supplied identifiers into a new
 * list. GetFontFamilyStringName is a static lookup, so it can convert entries of FontFamilyNames
 * or any other identifier without an instance. Both properties have private setters, but the list
 * they expose can still be changed by whoever holds it.
 */
using System;
using System.Collections.Generic;

namespace QuaneniaSoftware.UI.WinForms.Controls.Rendering
{
	internal class FontFamilyMap
	{
		/// <summary>
		/// fontFamilyNames may be empty, since params accepts no arguments, but must not be null;
		/// language is stored as given, including null.
		/// </summary>
		public FontFamilyMap(string language, params FontFamilyName[] fontFamilyNames)
		{
            if (fontFamilyNames == null)
                throw new ArgumentNullException("fontFamilyNames");

			// AddRange copies the elements, so later changes to the caller's array do not reach
			// this list; order and duplicates are kept.
			this.FontFamilyNames = new List<FontFamilyName>();
			FontFamilyNames.AddRange(fontFamilyNames);
			this.Language = language;
		}


        /// <summary>
        /// The setter is private, but the returned List is the live instance, so Add or Remove on
        /// it changes this map.
        /// </summary>
        public List<FontFamilyName> FontFamilyNames
        {
            get { return myFontFamilyNames; }
            private set { myFontFamilyNames = value; }
        }


        /// <summary>
        /// Each case returns a fixed string, mostly the identifier with underscores swapped for
        /// spaces. Values without a case, such as an integer cast to FontFamilyName, reach the
        /// default and throw.
        /// </summary>
        public static string GetFontFamilyStringName(FontFamilyName fontFamilyName)
        {
            switch (fontFamilyName)
            {
                // Each value matches exactly one case, so the order of the cases does not affect
                // the result.
                case FontFamilyName.Arial:
                    return "Arial";
                // Underscores in the identifier become single spaces in the returned string.
                case FontFamilyName.Arial_Unicode_MS:
                    return "Arial Unicode MS";
                case FontFamilyName.Cambria_Math:
                    return "Cambria Math";
                case FontFamilyName.Cordia_New:
                    return "Cordia New";
                case FontFamilyName.DaunPenh:
                    return "DaunPenh";
                case FontFamilyName.DokChampa:
                    return "DokChampa";
                case FontFamilyName.Ebrima:
                    return "Ebrima";
                case FontFamilyName.Estrangelo_Edessa:
                    return "Estrangelo Edessa";
                case FontFamilyName.Euphemia:
                    return "Euphemia";
                case FontFamilyName.Gadugi:
                    return "Gadugi";
                case FontFamilyName.Gautami:
                    return "Gautami";
                case FontFamilyName.Gulim:
                    return "Gulim";
                case FontFamilyName.Iskoola_Pota:
                    return "Iskoola Pota";
                case FontFamilyName.Javanese_Text:
                    return "Javanese Text";
                case FontFamilyName.Kalinga:
                    return "Kalinga";
                case FontFamilyName.Kartika:
                    return "Kartika";
                case FontFamilyName.Khmer_UI:
                    return "Khmer UI";
                case FontFamilyName.Lao_UI:
                    return "Lao UI";
                case FontFamilyName.Latha:
                    return "Latha";
                case FontFamilyName.Leelawadee:
                    return "Leelawadee";
                case FontFamilyName.Leelawadee_UI:
                    return "Leelawadee UI";
                case FontFamilyName.Lucida_Sans_Unicode:
                    return "Lucida Sans Unicode";
                case FontFamilyName.Malgun_Gothic:
                    return "Malgun Gothic";
                case FontFamilyName.Mangal:
                    return "Mangal";
                case FontFamilyName.Meiryo:
                    return "Meiryo";
                case FontFamilyName.Meiryo_UI:
                    return "Meiryo UI";
                case FontFamilyName.Microsoft_Himalaya:
                    return "Microsoft Himalaya";
                case FontFamilyName.Microsoft_JhengHei:
                    return "Microsoft JhengHei";
                case FontFamilyName.Microsoft_JhengHei_UI:
                    return "Microsoft JhengHei UI";
                case FontFamilyName.Microsoft_New_Tai_Lue:
                    return "Microsoft New Tai Lue";
                case FontFamilyName.Microsoft_PhagsPa:
                    return "Microsoft PhagsPa";
                case FontFamilyName.Microsoft_Sans_Serif:
                    return "Microsoft Sans Serif";
                case FontFamilyName.Microsoft_Tai_Le:
                    return "Microsoft Tai Le";
                case FontFamilyName.Microsoft_Uighur:
                    return "Microsoft Uighur";
                case FontFamilyName.Microsoft_YaHei:
                    return "Microsoft YaHei";
                case FontFamilyName.Microsoft_YaHei_UI:
                    return "Microsoft YaHei UI";
                case FontFamilyName.Microsoft_Yi_Baiti:
                    return "Microsoft Yi Baiti";
                case FontFamilyName.MingLiU:
                    return "MingLiU";
                // This case and the two after it keep the underscore in the returned string
                // instead of turning it into a space.
                case FontFamilyName.MingLiU_ExtB:
                    return "MingLiU_ExtB";
                case FontFamilyName.MingLiU_HKSCS:
                    return "MingLiU_HKSCS";
                case FontFamilyName.MingLiU_HKSCS_ExtB:
                    return "MingLiU_HKSCS_ExtB";
                case FontFamilyName.Mongolian_Baiti:
                    return "Mongolian Baiti";
                case FontFamilyName.MS_Gothic:
                    return "MS Gothic";
                case FontFamilyName.MS_Mincho:
                    return "MS Mincho";
                case FontFamilyName.MV_Boli:
                    return "MV Boli";
                case FontFamilyName.Myanmar_Text:
                    return "Myanmar Text";
                case FontFamilyName.Nirmala_UI:
                    return "Nirmala UI";
                case FontFamilyName.Nyala:
                    return "Nyala";
                case FontFamilyName.PMingLiU:
                    return "PMingLiU";
                case FontFamilyName.Plantagenet_Cherokee:
                    return "Plantagenet Cherokee";
                case FontFamilyName.Raavi:
                    return "Raavi";
                case FontFamilyName.Segoe_UI:
                    return "Segoe UI";
                case FontFamilyName.Segoe_UI_Emoji:
                    return "Segoe UI Emoji";
                case FontFamilyName.Segoe_UI_Historic:
                    return "Segoe UI Historic";
                case FontFamilyName.Segoe_UI_Symbol:
                    return "Segoe UI Symbol";
                case FontFamilyName.Shruti:
                    return "Shruti";
                case FontFamilyName.Simplified_Arabic:
                    return "Simplified Arabic";
                case FontFamilyName.SimSun:
                    return "SimSun";
                // Here the underscore becomes a hyphen, not a space.
                case FontFamilyName.SimSun_18030:
                    return "SimSun-18030";
                // The underscore is kept, as in the earlier ExtB cases.
                case FontFamilyName.SimSun_ExtB:
                    return "SimSun_ExtB";
                case FontFamilyName.Sylfaen:
                    return "Sylfaen";
                case FontFamilyName.Tahoma:
                    return "Tahoma";
                case FontFamilyName.Traditional_Arabic:
                    return "Traditional Arabic";
                case FontFamilyName.Tunga:
                    return "Tunga";
                case FontFamilyName.Vrinda:
                    return "Vrinda";
                case FontFamilyName.Yu_Gothic_UI:
                    return "Yu Gothic UI";
                // The exception names the parameter, so an unmapped value never comes back as null
                // or an empty string.
                default:
                    throw new ArgumentOutOfRangeException("fontFamilyName");
            }
        }


        /// <summary>
        /// Stored exactly as passed to the constructor, without validation, so it may be null.
        /// </summary>
        public string Language
        {
            get { return myLanguage; }
            private set { myLanguage = value; }
        }
        /// <summary>
        /// Backing fields for the two properties; both are set once in the constructor.
        /// </summary>
        private List<FontFamilyName> myFontFamilyNames;
        private string myLanguage;

    }
}
