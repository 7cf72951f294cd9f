namespace QuaneniaSoftware.UI.WinForms.Controls.Rendering;

/// <summary>
/// Specifies a font family that a <see cref="FontFamilyMap"/> falls back on; <see cref="FontFamilyMap.GetFontFamilyStringName"/>
/// gives its name.
/// </summary>
public enum FontFamilyName {

	/// <summary>
	/// Arial.
	/// </summary>
	Arial,

	/// <summary>
	/// Arial Unicode MS.
	/// </summary>
	Arial_Unicode_MS,

	/// <summary>
	/// Cambria Math.
	/// </summary>
	Cambria_Math,

	/// <summary>
	/// Cordia New.
	/// </summary>
	Cordia_New,

	/// <summary>
	/// DaunPenh.
	/// </summary>
	DaunPenh,

	/// <summary>
	/// DokChampa.
	/// </summary>
	DokChampa,

	/// <summary>
	/// Ebrima.
	/// </summary>
	Ebrima,

	/// <summary>
	/// Estrangelo Edessa.
	/// </summary>
	Estrangelo_Edessa,

	/// <summary>
	/// Euphemia.
	/// </summary>
	Euphemia,

	/// <summary>
	/// Gadugi.
	/// </summary>
	Gadugi,

	/// <summary>
	/// Gautami.
	/// </summary>
	Gautami,

	/// <summary>
	/// Gulim.
	/// </summary>
	Gulim,

	/// <summary>
	/// Iskoola Pota.
	/// </summary>
	Iskoola_Pota,

	/// <summary>
	/// Javanese Text.
	/// </summary>
	Javanese_Text,

	/// <summary>
	/// Kalinga.
	/// </summary>
	Kalinga,

	/// <summary>
	/// Kartika.
	/// </summary>
	Kartika,

	/// <summary>
	/// Khmer UI.
	/// </summary>
	Khmer_UI,

	/// <summary>
	/// Lao UI.
	/// </summary>
	Lao_UI,

	/// <summary>
	/// Latha.
	/// </summary>
	Latha,

	/// <summary>
	/// Leelawadee.
	/// </summary>
	Leelawadee,

	/// <summary>
	/// Leelawadee UI.
	/// </summary>
	Leelawadee_UI,

	/// <summary>
	/// Lucida Sans Unicode.
	/// </summary>
	Lucida_Sans_Unicode,

	/// <summary>
	/// Malgun Gothic.
	/// </summary>
	Malgun_Gothic,

	/// <summary>
	/// Mangal.
	/// </summary>
	Mangal,

	/// <summary>
	/// Meiryo.
	/// </summary>
	Meiryo,

	/// <summary>
	/// Meiryo UI.
	/// </summary>
	Meiryo_UI,

	/// <summary>
	/// Microsoft Himalaya.
	/// </summary>
	Microsoft_Himalaya,

	/// <summary>
	/// Microsoft JhengHei.
	/// </summary>
	Microsoft_JhengHei,

	/// <summary>
	/// Microsoft JhengHei UI.
	/// </summary>
	Microsoft_JhengHei_UI,

	/// <summary>
	/// Microsoft New Tai Lue.
	/// </summary>
	Microsoft_New_Tai_Lue,

	/// <summary>
	/// Microsoft PhagsPa.
	/// </summary>
	Microsoft_PhagsPa,

	/// <summary>
	/// Microsoft Sans Serif.
	/// </summary>
	Microsoft_Sans_Serif,

	/// <summary>
	/// Microsoft Tai Le.
	/// </summary>
	Microsoft_Tai_Le,

	/// <summary>
	/// Microsoft Uighur.
	/// </summary>
	Microsoft_Uighur,

	/// <summary>
	/// Microsoft YaHei.
	/// </summary>
	Microsoft_YaHei,

	/// <summary>
	/// Microsoft YaHei UI.
	/// </summary>
	Microsoft_YaHei_UI,

	/// <summary>
	/// Microsoft Yi Baiti.
	/// </summary>
	Microsoft_Yi_Baiti,

	/// <summary>
	/// MingLiU.
	/// </summary>
	MingLiU,

	/// <summary>
	/// MingLiU_ExtB.
	/// </summary>
	MingLiU_ExtB,

	/// <summary>
	/// MingLiU_HKSCS.
	/// </summary>
	MingLiU_HKSCS,

	/// <summary>
	/// MingLiU_HKSCS_ExtB.
	/// </summary>
	MingLiU_HKSCS_ExtB,

	/// <summary>
	/// Mongolian Baiti.
	/// </summary>
	Mongolian_Baiti,

	/// <summary>
	/// MS Gothic.
	/// </summary>
	MS_Gothic,

	/// <summary>
	/// MS Mincho.
	/// </summary>
	MS_Mincho,

	/// <summary>
	/// MV Boli.
	/// </summary>
	MV_Boli,

	/// <summary>
	/// Myanmar Text.
	/// </summary>
	Myanmar_Text,

	/// <summary>
	/// Nirmala UI.
	/// </summary>
	Nirmala_UI,

	/// <summary>
	/// Nyala.
	/// </summary>
	Nyala,

	/// <summary>
	/// PMingLiU.
	/// </summary>
	PMingLiU,

	/// <summary>
	/// Plantagenet Cherokee.
	/// </summary>
	Plantagenet_Cherokee,

	/// <summary>
	/// Raavi.
	/// </summary>
	Raavi,

	/// <summary>
	/// Segoe UI.
	/// </summary>
	Segoe_UI,

	/// <summary>
	/// Segoe UI Emoji.
	/// </summary>
	Segoe_UI_Emoji,

	/// <summary>
	/// Segoe UI Historic.
	/// </summary>
	Segoe_UI_Historic,

	/// <summary>
	/// Segoe UI Symbol.
	/// </summary>
	Segoe_UI_Symbol,

	/// <summary>
	/// Shruti.
	/// </summary>
	Shruti,

	/// <summary>
	/// Simplified Arabic.
	/// </summary>
	Simplified_Arabic,

	/// <summary>
	/// SimSun.
	/// </summary>
	SimSun,

	/// <summary>
	/// SimSun-18030.
	/// </summary>
	SimSun_18030,

	/// <summary>
	/// SimSun_ExtB.
	/// </summary>
	SimSun_ExtB,

	/// <summary>
	/// Sylfaen.
	/// </summary>
	Sylfaen,

	/// <summary>
	/// Tahoma.
	/// </summary>
	Tahoma,

	/// <summary>
	/// Traditional Arabic.
	/// </summary>
	Traditional_Arabic,

	/// <summary>
	/// Tunga.
	/// </summary>
	Tunga,

	/// <summary>
	/// Vrinda.
	/// </summary>
	Vrinda,

	/// <summary>
	/// Yu Gothic UI.
	/// </summary>
	Yu_Gothic_UI,

}
