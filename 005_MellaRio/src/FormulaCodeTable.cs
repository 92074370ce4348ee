/*
 * Converts between short locale codes, CalendarSetting values, CultureInfo objects and the
 * language, region and script parts of a culture name, keeping no state between calls. The named
 * constants are the shared vocabulary: every switch and comparison tests or returns one of them,
 * and Neutral is what ToCode and ResolveLocaleCode give when nothing matches. Culture names enter
 * through GetLanguageCode, which splits them and hands the parts to ResolveLocaleCode. Codes leave
 * through ToCultureInfo as culture identifiers, through ToToken as CalendarSetting values, and
 * through LookupKeyword as strings taken from RecordTableEnumerator.b. ToCode and ToToken reverse
 * each other over the codes they share, while the two Is...Recognized predicates and SameLowByte
 * test a single code or pair on their own.
 */
using System;
using System.Globalization;
using MellaRio.Core.Spreadsheet.Collections;

/// <summary>
/// Holds only constants and static methods, so no instance or static field carries state and the
/// methods can be called in any order.
/// </summary>
internal class FormulaCodeTable {
	/// <summary>
	/// Zero is the fallback of ToCode for unlisted settings and of ResolveLocaleCode when neither
	/// region nor language matches; LookupKeyword has no case for it and returns null, and ToToken
	/// maps it to default(CalendarSetting).
	/// </summary>
	public const short Neutral = 0;

	/// <summary>
	/// Negative and absent from every switch and comparison here, so LookupKeyword returns null and
	/// ToToken returns default(CalendarSetting) for it. ToCultureInfo masks a code to 16 bits
	/// first, so -2048 reaches CultureInfo as 63488.
	/// </summary>
	public const short SystemDefault = -2048;

	/// <summary>
	/// Like SystemDefault it has no case in any lookup; ToCultureInfo turns -3072 into 62464
	/// through the 16-bit mask.
	/// </summary>
	public const short UserDefault = -3072;

	/// <summary>
	/// Most languages come as a pair: a small base value and a larger region value whose low byte
	/// equals it, as AfrikaansSouthAfrica 1078 = 1024 + 54. SameLowByte relies on this. Every
	/// switch below uses these constants as case labels, so no two constants placed in the same
	/// switch may share a value, or the switch will not compile.
	/// </summary>
	public const short Afrikaans = 54;

	public const short AfrikaansSouthAfrica = 1078;

	public const short Arabic = 1;

	public const short ArabicUae = 14337;

	public const short ArabicBahrain = 15361;

	public const short ArabicAlgeria = 5121;

	public const short ArabicEgypt = 3073;

	public const short ArabicIraq = 2049;

	public const short ArabicJordan = 11265;

	public const short ArabicKuwait = 13313;

	public const short ArabicLebanon = 12289;

	public const short ArabicLibya = 4097;

	public const short ArabicMorocco = 6145;

	public const short ArabicOman = 8193;

	public const short ArabicQatar = 16385;

	public const short ArabicSaudiArabia = 1025;

	public const short ArabicSyria = 10241;

	public const short ArabicTunisia = 7169;

	public const short ArabicYemen = 9217;

	public const short Azeri = 44;

	public const short AzeriCyrillic = 2092;

	public const short AzeriLatin = 1068;

	public const short Belarusian = 35;

	public const short BelarusianBelarus = 1059;

	public const short Bulgarian = 2;

	public const short BulgarianBulgaria = 1026;

	public const short Catalan = 3;

	public const short CatalanSpain = 1027;

	public const short Czech = 5;

	public const short CzechCzechRepublic = 1029;

	public const short Danish = 6;

	public const short DanishDenmark = 1030;

	public const short German = 7;

	public const short GermanAustria = 3079;

	public const short GermanSwitzerland = 2055;

	public const short GermanGermany = 1031;

	public const short GermanLiechtenstein = 5127;

	public const short GermanLuxembourg = 4103;

	public const short Divehi = 101;

	public const short DivehiMaldives = 1125;

	public const short Greek = 8;

	public const short GreekGreece = 1032;

	/// <summary>
	/// Each English region constant below has 9 in its low byte, for example EnglishUnitedStates
	/// 1033 = 1024 + 9 and EnglishUnitedKingdom 2057 = 2048 + 9, so SameLowByte pairs any of them
	/// with English.
	/// </summary>
	public const short English = 9;

	public const short EnglishAustralia = 3081;

	public const short EnglishBelize = 10249;

	public const short EnglishCanada = 4105;

	public const short EnglishCaribbean = 9225;

	public const short EnglishUnitedKingdom = 2057;

	public const short EnglishIreland = 6153;

	public const short EnglishIndia = 16393;

	public const short EnglishJamaica = 8201;

	public const short EnglishNewZealand = 5129;

	public const short EnglishPhilippines = 13321;

	public const short EnglishTrinidad = 11273;

	public const short EnglishUnitedStates = 1033;

	public const short EnglishSouthAfrica = 7177;

	public const short EnglishZimbabwe = 12297;

	public const short Spanish = 10;

	public const short SpanishArgentina = 11274;

	public const short SpanishBolivia = 16394;

	public const short SpanishChile = 13322;

	public const short SpanishColombia = 9226;

	public const short SpanishCostaRica = 5130;

	public const short SpanishDominicanRepublic = 7178;

	public const short SpanishEcuador = 12298;

	public const short SpanishSpain = 3082;

	public const short SpanishGuatemala = 4106;

	public const short SpanishHonduras = 18442;

	public const short SpanishMexico = 2058;

	public const short SpanishNicaragua = 19466;

	public const short SpanishPanama = 6154;

	public const short SpanishPeru = 10250;

	public const short SpanishPuertoRico = 20490;

	public const short SpanishParaguay = 15370;

	public const short SpanishElSalvador = 17418;

	public const short SpanishUruguay = 14346;

	public const short SpanishVenezuela = 8202;

	public const short Estonian = 37;

	public const short EstonianEstonia = 1061;

	public const short Basque = 45;

	public const short BasqueSpain = 1069;

	public const short Faroese = 56;

	public const short FaroeseFaroeIslands = 1080;

	public const short Farsi = 41;

	public const short FarsiIran = 1065;

	public const short Finnish = 11;

	public const short FinnishFinland = 1035;

	public const short French = 12;

	public const short FrenchBelgium = 2060;

	public const short FrenchCanada = 3084;

	public const short FrenchFrance = 1036;

	public const short FrenchLuxembourg = 5132;

	public const short FrenchMonaco = 6156;

	public const short FrenchSwitzerland = 4108;

	public const short Galician = 86;

	public const short GalicianSpain = 1110;

	public const short Gujarati = 71;

	public const short GujaratiIndia = 1095;

	public const short Hebrew = 13;

	public const short HebrewIsrael = 1037;

	public const short Hindi = 57;

	public const short HindiIndia = 1081;

	public const short Croatian = 26;

	public const short CroatianCroatia = 1050;

	public const short Hungarian = 14;

	public const short HungarianHungary = 1038;

	public const short Armenian = 43;

	public const short ArmenianArmenia = 1067;

	public const short Indonesian = 33;

	public const short IndonesianIndonesia = 1057;

	public const short Icelandic = 15;

	public const short IcelandicIceland = 1039;

	public const short Italian = 16;

	public const short ItalianSwitzerland = 2064;

	public const short ItalianItaly = 1040;

	public const short Japanese = 17;

	public const short JapaneseJapan = 1041;

	public const short Georgian = 55;

	public const short GeorgianGeorgia = 1079;

	public const short Kazakh = 63;

	public const short KazakhKazakhstan = 1087;

	public const short Kannada = 75;

	public const short KannadaIndia = 1099;

	public const short Korean = 18;

	public const short KoreanKorea = 1042;

	public const short Konkani = 87;

	public const short KonkaniIndia = 1111;

	public const short Kyrgyz = 64;

	public const short KyrgyzKyrgyzstan = 1088;

	public const short Latvian = 38;

	public const short LatvianLatvia = 1062;

	public const short Lithuanian = 39;

	public const short LithuanianLithuania = 1063;

	public const short Macedonian = 47;

	public const short MacedonianMacedonia = 1071;

	public const short Malay = 62;

	public const short MalayBrunei = 2110;

	public const short MalayMalaysia = 1086;

	public const short Marathi = 78;

	public const short MarathiIndia = 1102;

	public const short Mongolian = 80;

	public const short MongolianMongolia = 1104;

	/// <summary>
	/// NorwegianBokmal 1044 = 1024 + 20 and NorwegianNynorsk 2068 = 2048 + 20 both carry this base
	/// value in their low byte, even though Nynorsk is declared further down; declaration order has
	/// no effect on the values.
	/// </summary>
	public const short Norwegian = 20;

	public const short NorwegianBokmal = 1044;

	public const short Dutch = 19;

	public const short DutchBelgium = 2067;

	public const short DutchNetherlands = 1043;

	public const short NorwegianNynorsk = 2068;

	public const short Punjabi = 70;

	public const short PunjabiIndia = 1094;

	public const short Polish = 21;

	public const short PolishPoland = 1045;

	public const short Portuguese = 22;

	public const short PortugueseBrazil = 1046;

	public const short PortuguesePortugal = 2070;

	public const short Romanian = 24;

	public const short RomanianRomania = 1048;

	public const short Russian = 25;

	public const short RussianRussia = 1049;

	public const short Sanskrit = 79;

	public const short SanskritIndia = 1103;

	public const short Slovak = 27;

	public const short SlovakSlovakia = 1051;

	public const short Slovenian = 36;

	public const short SlovenianSlovenia = 1060;

	public const short Albanian = 28;

	public const short AlbanianAlbania = 1052;

	/// <summary>
	/// No base Serbian constant exists. SerbianCyrillic 3098 = 3072 + 26 and SerbianLatin 2074 =
	/// 2048 + 26 share their low byte with Croatian (26), so SameLowByte(SerbianLatin, Croatian) is
	/// true.
	/// </summary>
	public const short SerbianCyrillic = 3098;

	public const short SerbianLatin = 2074;

	public const short Swedish = 29;

	public const short SwedishFinland = 2077;

	public const short SwedishSweden = 1053;

	public const short Swahili = 65;

	public const short SwahiliKenya = 1089;

	public const short Syriac = 90;

	public const short SyriacSyria = 1114;

	public const short Tamil = 73;

	public const short TamilIndia = 1097;

	public const short Telugu = 74;

	public const short TeluguIndia = 1098;

	public const short Thai = 30;

	public const short ThaiThailand = 1054;

	public const short Turkish = 31;

	public const short TurkishTurkey = 1055;

	public const short Tatar = 68;

	public const short TatarRussia = 1092;

	public const short Ukrainian = 34;

	public const short UkrainianUkraine = 1058;

	public const short Urdu = 32;

	public const short UrduPakistan = 1056;

	public const short Uzbek = 67;

	public const short UzbekCyrillic = 2115;

	public const short UzbekLatin = 1091;

	public const short Vietnamese = 42;

	public const short VietnameseVietnam = 1066;

	/// <summary>
	/// 2052 = 2048 + 4, so its low byte matches the base Chinese below. ResolveLocaleCode's
	/// language stage returns this region constant rather than the base one.
	/// </summary>
	public const short ChineseChina = 2052;

	public const short Chinese = 4;

	/// <summary>
	/// 31748 = 31744 + 4 keeps the Chinese low byte and still fits under the short maximum of
	/// 32767, so it needs no masking to stay positive.
	/// </summary>
	public const short ChineseTraditional = 31748;

	public const short ChineseHongKong = 3076;

	public const short ChineseMacao = 5124;

	public const short ChineseSingapore = 4100;

	public const short ChineseTaiwan = 1028;

	/// <summary>
	/// Only this region-style value, 1077 = 1024 + 53, exists for Zulu, with no base constant;
	/// ResolveLocaleCode's language stage returns it directly.
	/// </summary>
	public const short Zulu = 1077;

	/// <summary>
	/// Returns true only for English and the English region constants listed. EnglishIndia is the
	/// one English region constant with no case here, so it returns false, as does every
	/// non-English code. The parameter is int, so a short code widens unchanged, and a negative
	/// value never matches.
	/// </summary>
	public static bool IsTokenRecognized(int code) {
		switch (code) {
		case English:
		case EnglishUnitedStates:
		case EnglishUnitedKingdom:
		case EnglishAustralia:
		case EnglishCanada:
		case EnglishNewZealand:
		case EnglishIreland:
		case EnglishSouthAfrica:
		case EnglishJamaica:
		case EnglishCaribbean:
		case EnglishBelize:
		case EnglishTrinidad:
		case EnglishZimbabwe:
		case EnglishPhilippines:
			return true;
		default:
			return false;
		}
	}

	/// <summary>
	/// Returns true for the base Chinese, Japanese and Korean constants, for their region
	/// constants, and for ChineseTraditional; checked case by case, every Chinese, Japanese and
	/// Korean constant in the table is listed, and every other code returns false.
	/// </summary>
	public static bool IsCompactTokenRecognized(int code) {
		switch (code) {
		case Chinese:
		case Japanese:
		case Korean:
		case ChineseTaiwan:
		case JapaneseJapan:
		case KoreanKorea:
		case ChineseChina:
		case ChineseHongKong:
		case ChineseSingapore:
		case ChineseMacao:
		case ChineseTraditional:
			return true;
		default:
			return false;
		}
	}

	/// <summary>
	/// Masks both codes to their low 8 bits and compares them. 1033 &amp; 255 = 9 and 2057 &amp;
	/// 255 = 9, so EnglishUnitedStates and EnglishUnitedKingdom match, while GermanGermany gives
	/// 1031 &amp; 255 = 7 and does not. Negative codes also work: -2048 &amp; 255 = 0, so
	/// SystemDefault matches Neutral.
	/// </summary>
	public static bool SameLowByte(short first, short second) {
		return (first & 255) == (second & 255);
	}

	/// <summary>
	/// Each code that has a case returns whatever RecordTableEnumerator.b yields for that case's
	/// arguments. Any code without a case, including Neutral, SystemDefault and UserDefault,
	/// returns null, so callers have to handle null.
	/// </summary>
	public static string LookupKeyword(short code) {
		// The same key, 15, goes to every RecordTableEnumerator.b call in this switch;
		// ResolveLocaleCode passes 9 instead.
		int key = 15;
		switch (code) {
		case Afrikaans: return RecordTableEnumerator.b("", key);
		case AfrikaansSouthAfrica: return RecordTableEnumerator.b("", key);
		case Arabic: return RecordTableEnumerator.b("", key);
		case ArabicUae: return RecordTableEnumerator.b("", key);
		case ArabicBahrain: return RecordTableEnumerator.b("", key);
		case ArabicAlgeria: return RecordTableEnumerator.b("", key);
		case ArabicEgypt: return RecordTableEnumerator.b("", key);
		case ArabicIraq: return RecordTableEnumerator.b("", key);
		case ArabicJordan: return RecordTableEnumerator.b("", key);
		case ArabicKuwait: return RecordTableEnumerator.b("", key);
		case ArabicLebanon: return RecordTableEnumerator.b("", key);
		case ArabicLibya: return RecordTableEnumerator.b("", key);
		case ArabicMorocco: return RecordTableEnumerator.b("", key);
		case ArabicOman: return RecordTableEnumerator.b("", key);
		case ArabicQatar: return RecordTableEnumerator.b("", key);
		case ArabicSaudiArabia: return RecordTableEnumerator.b("", key);
		case ArabicSyria: return RecordTableEnumerator.b("", key);
		case ArabicTunisia: return RecordTableEnumerator.b("", key);
		case ArabicYemen: return RecordTableEnumerator.b("", key);
		case Azeri: return RecordTableEnumerator.b("", key);
		case AzeriCyrillic: return RecordTableEnumerator.b("", key);
		case AzeriLatin: return RecordTableEnumerator.b("", key);
		case Belarusian: return RecordTableEnumerator.b("", key);
		case BelarusianBelarus: return RecordTableEnumerator.b("", key);
		case Bulgarian: return RecordTableEnumerator.b("", key);
		case BulgarianBulgaria: return RecordTableEnumerator.b("", key);
		case Catalan: return RecordTableEnumerator.b("", key);
		case CatalanSpain: return RecordTableEnumerator.b("", key);
		case Czech: return RecordTableEnumerator.b("", key);
		case CzechCzechRepublic: return RecordTableEnumerator.b("", key);
		case Danish: return RecordTableEnumerator.b("", key);
		case DanishDenmark: return RecordTableEnumerator.b("", key);
		case German: return RecordTableEnumerator.b("", key);
		case GermanAustria: return RecordTableEnumerator.b("", key);
		case GermanSwitzerland: return RecordTableEnumerator.b("", key);
		case GermanGermany: return RecordTableEnumerator.b("", key);
		case GermanLiechtenstein: return RecordTableEnumerator.b("", key);
		case GermanLuxembourg: return RecordTableEnumerator.b("", key);
		case Divehi: return RecordTableEnumerator.b("", key);
		case DivehiMaldives: return RecordTableEnumerator.b("", key);
		case Greek: return RecordTableEnumerator.b("", key);
		case GreekGreece: return RecordTableEnumerator.b("", key);
		case English: return RecordTableEnumerator.b("", key);
		case EnglishAustralia: return RecordTableEnumerator.b("", key);
		case EnglishBelize: return RecordTableEnumerator.b("", key);
		case EnglishCanada: return RecordTableEnumerator.b("", key);
		case EnglishCaribbean: return RecordTableEnumerator.b("", key);
		case EnglishUnitedKingdom: return RecordTableEnumerator.b("", key);
		case EnglishIreland: return RecordTableEnumerator.b("", key);
		case EnglishIndia: return RecordTableEnumerator.b("", key);
		case EnglishJamaica: return RecordTableEnumerator.b("", key);
		case EnglishNewZealand: return RecordTableEnumerator.b("", key);
		case EnglishPhilippines: return RecordTableEnumerator.b("", key);
		case EnglishTrinidad: return RecordTableEnumerator.b("", key);
		case EnglishUnitedStates: return RecordTableEnumerator.b("", key);
		case EnglishSouthAfrica: return RecordTableEnumerator.b("", key);
		case EnglishZimbabwe: return RecordTableEnumerator.b("", key);
		case Spanish: return RecordTableEnumerator.b("", key);
		case SpanishArgentina: return RecordTableEnumerator.b("", key);
		case SpanishBolivia: return RecordTableEnumerator.b("", key);
		case SpanishChile: return RecordTableEnumerator.b("", key);
		case SpanishColombia: return RecordTableEnumerator.b("", key);
		case SpanishCostaRica: return RecordTableEnumerator.b("", key);
		case SpanishDominicanRepublic: return RecordTableEnumerator.b("", key);
		case SpanishEcuador: return RecordTableEnumerator.b("", key);
		case SpanishSpain: return RecordTableEnumerator.b("", key);
		case SpanishGuatemala: return RecordTableEnumerator.b("", key);
		case SpanishHonduras: return RecordTableEnumerator.b("", key);
		case SpanishMexico: return RecordTableEnumerator.b("", key);
		case SpanishNicaragua: return RecordTableEnumerator.b("", key);
		case SpanishPanama: return RecordTableEnumerator.b("", key);
		case SpanishPeru: return RecordTableEnumerator.b("", key);
		case SpanishPuertoRico: return RecordTableEnumerator.b("", key);
		case SpanishParaguay: return RecordTableEnumerator.b("", key);
		case SpanishElSalvador: return RecordTableEnumerator.b("", key);
		case SpanishUruguay: return RecordTableEnumerator.b("", key);
		case SpanishVenezuela: return RecordTableEnumerator.b("", key);
		case Estonian: return RecordTableEnumerator.b("", key);
		case EstonianEstonia: return RecordTableEnumerator.b("", key);
		case Basque: return RecordTableEnumerator.b("", key);
		case BasqueSpain: return RecordTableEnumerator.b("", key);
		case Faroese: return RecordTableEnumerator.b("", key);
		case FaroeseFaroeIslands: return RecordTableEnumerator.b("", key);
		case Farsi: return RecordTableEnumerator.b("", key);
		case FarsiIran: return RecordTableEnumerator.b("", key);
		case Finnish: return RecordTableEnumerator.b("", key);
		case FinnishFinland: return RecordTableEnumerator.b("", key);
		case French: return RecordTableEnumerator.b("", key);
		case FrenchBelgium: return RecordTableEnumerator.b("", key);
		case FrenchCanada: return RecordTableEnumerator.b("", key);
		case FrenchFrance: return RecordTableEnumerator.b("", key);
		case FrenchLuxembourg: return RecordTableEnumerator.b("", key);
		case FrenchMonaco: return RecordTableEnumerator.b("", key);
		case FrenchSwitzerland: return RecordTableEnumerator.b("", key);
		case Galician: return RecordTableEnumerator.b("", key);
		case GalicianSpain: return RecordTableEnumerator.b("", key);
		case Gujarati: return RecordTableEnumerator.b("", key);
		case GujaratiIndia: return RecordTableEnumerator.b("", key);
		case Hebrew: return RecordTableEnumerator.b("", key);
		case HebrewIsrael: return RecordTableEnumerator.b("", key);
		case Hindi: return RecordTableEnumerator.b("", key);
		case HindiIndia: return RecordTableEnumerator.b("", key);
		case Croatian: return RecordTableEnumerator.b("", key);
		case CroatianCroatia: return RecordTableEnumerator.b("", key);
		case Hungarian: return RecordTableEnumerator.b("", key);
		case HungarianHungary: return RecordTableEnumerator.b("", key);
		case Armenian: return RecordTableEnumerator.b("", key);
		case ArmenianArmenia: return RecordTableEnumerator.b("", key);
		case Indonesian: return RecordTableEnumerator.b("", key);
		case IndonesianIndonesia: return RecordTableEnumerator.b("", key);
		case Icelandic: return RecordTableEnumerator.b("", key);
		case IcelandicIceland: return RecordTableEnumerator.b("", key);
		case Italian: return RecordTableEnumerator.b("", key);
		case ItalianSwitzerland: return RecordTableEnumerator.b("", key);
		case ItalianItaly: return RecordTableEnumerator.b("", key);
		case Japanese: return RecordTableEnumerator.b("", key);
		case JapaneseJapan: return RecordTableEnumerator.b("", key);
		case Georgian: return RecordTableEnumerator.b("", key);
		case GeorgianGeorgia: return RecordTableEnumerator.b("", key);
		case Kazakh: return RecordTableEnumerator.b("", key);
		case KazakhKazakhstan: return RecordTableEnumerator.b("", key);
		case Kannada: return RecordTableEnumerator.b("", key);
		case KannadaIndia: return RecordTableEnumerator.b("", key);
		case Korean: return RecordTableEnumerator.b("", key);
		case KoreanKorea: return RecordTableEnumerator.b("", key);
		case Konkani: return RecordTableEnumerator.b("", key);
		case KonkaniIndia: return RecordTableEnumerator.b("", key);
		case Kyrgyz: return RecordTableEnumerator.b("", key);
		case KyrgyzKyrgyzstan: return RecordTableEnumerator.b("", key);
		case Latvian: return RecordTableEnumerator.b("", key);
		case LatvianLatvia: return RecordTableEnumerator.b("", key);
		case Lithuanian: return RecordTableEnumerator.b("", key);
		case LithuanianLithuania: return RecordTableEnumerator.b("", key);
		case Macedonian: return RecordTableEnumerator.b("", key);
		case MacedonianMacedonia: return RecordTableEnumerator.b("", key);
		case Malay: return RecordTableEnumerator.b("", key);
		case MalayBrunei: return RecordTableEnumerator.b("", key);
		case MalayMalaysia: return RecordTableEnumerator.b("", key);
		case Marathi: return RecordTableEnumerator.b("", key);
		case MarathiIndia: return RecordTableEnumerator.b("", key);
		case Mongolian: return RecordTableEnumerator.b("", key);
		case MongolianMongolia: return RecordTableEnumerator.b("", key);
		case Norwegian: return RecordTableEnumerator.b("", key);
		case NorwegianBokmal: return RecordTableEnumerator.b("", key);
		case Dutch: return RecordTableEnumerator.b("", key);
		case DutchBelgium: return RecordTableEnumerator.b("", key);
		case DutchNetherlands: return RecordTableEnumerator.b("", key);
		case NorwegianNynorsk: return RecordTableEnumerator.b("", key);
		case Punjabi: return RecordTableEnumerator.b("", key);
		case PunjabiIndia: return RecordTableEnumerator.b("", key);
		case Polish: return RecordTableEnumerator.b("", key);
		case PolishPoland: return RecordTableEnumerator.b("", key);
		case Portuguese: return RecordTableEnumerator.b("", key);
		case PortugueseBrazil: return RecordTableEnumerator.b("", key);
		case PortuguesePortugal: return RecordTableEnumerator.b("", key);
		case Romanian: return RecordTableEnumerator.b("", key);
		case RomanianRomania: return RecordTableEnumerator.b("", key);
		case Russian: return RecordTableEnumerator.b("", key);
		case RussianRussia: return RecordTableEnumerator.b("", key);
		case Sanskrit: return RecordTableEnumerator.b("", key);
		case SanskritIndia: return RecordTableEnumerator.b("", key);
		case Slovak: return RecordTableEnumerator.b("", key);
		case SlovakSlovakia: return RecordTableEnumerator.b("", key);
		case Slovenian: return RecordTableEnumerator.b("", key);
		case SlovenianSlovenia: return RecordTableEnumerator.b("", key);
		case Albanian: return RecordTableEnumerator.b("", key);
		case AlbanianAlbania: return RecordTableEnumerator.b("", key);
		case SerbianCyrillic: return RecordTableEnumerator.b("", key);
		case SerbianLatin: return RecordTableEnumerator.b("", key);
		case Swedish: return RecordTableEnumerator.b("", key);
		case SwedishFinland: return RecordTableEnumerator.b("", key);
		case SwedishSweden: return RecordTableEnumerator.b("", key);
		case Swahili: return RecordTableEnumerator.b("", key);
		case SwahiliKenya: return RecordTableEnumerator.b("", key);
		case Syriac: return RecordTableEnumerator.b("", key);
		case SyriacSyria: return RecordTableEnumerator.b("", key);
		case Tamil: return RecordTableEnumerator.b("", key);
		case TamilIndia: return RecordTableEnumerator.b("", key);
		case Telugu: return RecordTableEnumerator.b("", key);
		case TeluguIndia: return RecordTableEnumerator.b("", key);
		case Thai: return RecordTableEnumerator.b("", key);
		case ThaiThailand: return RecordTableEnumerator.b("", key);
		case Turkish: return RecordTableEnumerator.b("", key);
		case TurkishTurkey: return RecordTableEnumerator.b("", key);
		case Tatar: return RecordTableEnumerator.b("", key);
		case TatarRussia: return RecordTableEnumerator.b("", key);
		case Ukrainian: return RecordTableEnumerator.b("", key);
		case UkrainianUkraine: return RecordTableEnumerator.b("", key);
		case Urdu: return RecordTableEnumerator.b("", key);
		case UrduPakistan: return RecordTableEnumerator.b("", key);
		case Uzbek: return RecordTableEnumerator.b("", key);
		case UzbekCyrillic: return RecordTableEnumerator.b("", key);
		case UzbekLatin: return RecordTableEnumerator.b("", key);
		case Vietnamese: return RecordTableEnumerator.b("", key);
		case VietnameseVietnam: return RecordTableEnumerator.b("", key);
		case ChineseChina: return RecordTableEnumerator.b("", key);
		case Chinese: return RecordTableEnumerator.b("", key);
		case ChineseTraditional: return RecordTableEnumerator.b("", key);
		case ChineseHongKong: return RecordTableEnumerator.b("", key);
		case ChineseMacao: return RecordTableEnumerator.b("", key);
		case ChineseSingapore: return RecordTableEnumerator.b("", key);
		case ChineseTaiwan: return RecordTableEnumerator.b("", key);
		case Zulu: return RecordTableEnumerator.b("", key);
		// Reached only by values that no case lists: zero, the two negative defaults, or any
		// number not declared as a constant above.
		default: return null;
		}
	}

	/// <summary>
	/// Maps a CalendarSetting to one region code, never to a base code. Every listed setting except
	/// LatinAmerica comes back unchanged through ToToken, for example Germany → 1031 → Germany.
	/// </summary>
	public static short ToCode(CalendarSetting setting) {
		switch (setting) {
		case CalendarSetting.UnitedStates: return EnglishUnitedStates;
		case CalendarSetting.Canada: return EnglishCanada;
		// LatinAmerica shares EnglishUnitedStates with UnitedStates, so
		// ToToken(ToCode(LatinAmerica)) yields UnitedStates, not LatinAmerica.
		case CalendarSetting.LatinAmerica: return EnglishUnitedStates;
		case CalendarSetting.Russia: return RussianRussia;
		case CalendarSetting.Egypt: return ArabicEgypt;
		case CalendarSetting.Greece: return GreekGreece;
		case CalendarSetting.Netherlands: return DutchNetherlands;
		case CalendarSetting.Belgium: return DutchBelgium;
		case CalendarSetting.France: return FrenchFrance;
		case CalendarSetting.Spain: return SpanishSpain;
		case CalendarSetting.Hungary: return HungarianHungary;
		case CalendarSetting.Italy: return ItalianItaly;
		case CalendarSetting.Switzerland: return GermanSwitzerland;
		case CalendarSetting.Austria: return GermanAustria;
		case CalendarSetting.UnitedKingdom: return EnglishUnitedKingdom;
		case CalendarSetting.Denmark: return DanishDenmark;
		case CalendarSetting.Sweden: return SwedishSweden;
		case CalendarSetting.Norway: return NorwegianBokmal;
		case CalendarSetting.Poland: return PolishPoland;
		case CalendarSetting.Germany: return GermanGermany;
		case CalendarSetting.Mexico: return SpanishMexico;
		case CalendarSetting.Brazil: return PortugueseBrazil;
		case CalendarSetting.Australia: return EnglishAustralia;
		case CalendarSetting.NewZealand: return EnglishNewZealand;
		case CalendarSetting.Thailand: return ThaiThailand;
		case CalendarSetting.Japan: return JapaneseJapan;
		case CalendarSetting.Korea: return KoreanKorea;
		case CalendarSetting.Vietnam: return VietnameseVietnam;
		case CalendarSetting.China: return ChineseChina;
		case CalendarSetting.Turkey: return TurkishTurkey;
		case CalendarSetting.India: return EnglishIndia;
		case CalendarSetting.Algeria: return ArabicAlgeria;
		case CalendarSetting.Tunisia: return ArabicMorocco;
		case CalendarSetting.Libya: return ArabicLibya;
		case CalendarSetting.Portugal: return PortuguesePortugal;
		case CalendarSetting.Iceland: return IcelandicIceland;
		case CalendarSetting.Finland: return FinnishFinland;
		case CalendarSetting.CzechRepublic: return CzechCzechRepublic;
		case CalendarSetting.Taiwan: return ChineseTaiwan;
		case CalendarSetting.Lebanon: return ArabicLebanon;
		case CalendarSetting.Jordan: return ArabicJordan;
		case CalendarSetting.Syria: return ArabicSyria;
		case CalendarSetting.Iraq: return ArabicIraq;
		case CalendarSetting.Kuwait: return ArabicKuwait;
		case CalendarSetting.SaudiArabia: return ArabicSaudiArabia;
		case CalendarSetting.UnitedArabEmirates: return ArabicUae;
		case CalendarSetting.Israel: return HebrewIsrael;
		case CalendarSetting.Qatar: return ArabicQatar;
		case CalendarSetting.Iran: return FarsiIran;
		// Unlisted settings give Neutral (0), which ToToken then maps to default(CalendarSetting).
		default: return Neutral;
		}
	}

	/// <summary>
	/// Reverses ToCode: every code listed here is one ToCode produces, and ToCode(ToToken(code))
	/// returns that same code, as in 3079 → Austria → 3079. Base codes such as English (9) and
	/// region codes ToCode never emits, such as FrenchCanada, have no case.
	/// </summary>
	public static CalendarSetting ToToken(short code) {
		switch (code) {
		case ArabicSaudiArabia: return CalendarSetting.SaudiArabia;
		case ChineseTaiwan: return CalendarSetting.Taiwan;
		case CzechCzechRepublic: return CalendarSetting.CzechRepublic;
		case DanishDenmark: return CalendarSetting.Denmark;
		case GermanGermany: return CalendarSetting.Germany;
		case GreekGreece: return CalendarSetting.Greece;
		case EnglishUnitedStates: return CalendarSetting.UnitedStates;
		case FinnishFinland: return CalendarSetting.Finland;
		case FrenchFrance: return CalendarSetting.France;
		case HebrewIsrael: return CalendarSetting.Israel;
		case HungarianHungary: return CalendarSetting.Hungary;
		case IcelandicIceland: return CalendarSetting.Iceland;
		case ItalianItaly: return CalendarSetting.Italy;
		case JapaneseJapan: return CalendarSetting.Japan;
		case KoreanKorea: return CalendarSetting.Korea;
		case DutchNetherlands: return CalendarSetting.Netherlands;
		case NorwegianBokmal: return CalendarSetting.Norway;
		case PolishPoland: return CalendarSetting.Poland;
		case PortugueseBrazil: return CalendarSetting.Brazil;
		case RussianRussia: return CalendarSetting.Russia;
		case SwedishSweden: return CalendarSetting.Sweden;
		case ThaiThailand: return CalendarSetting.Thailand;
		case TurkishTurkey: return CalendarSetting.Turkey;
		case FarsiIran: return CalendarSetting.Iran;
		case VietnameseVietnam: return CalendarSetting.Vietnam;
		case ArabicIraq: return CalendarSetting.Iraq;
		case ChineseChina: return CalendarSetting.China;
		case GermanSwitzerland: return CalendarSetting.Switzerland;
		case EnglishUnitedKingdom: return CalendarSetting.UnitedKingdom;
		case SpanishMexico: return CalendarSetting.Mexico;
		case DutchBelgium: return CalendarSetting.Belgium;
		case PortuguesePortugal: return CalendarSetting.Portugal;
		case ArabicEgypt: return CalendarSetting.Egypt;
		case GermanAustria: return CalendarSetting.Austria;
		case EnglishAustralia: return CalendarSetting.Australia;
		case SpanishSpain: return CalendarSetting.Spain;
		case ArabicLibya: return CalendarSetting.Libya;
		case EnglishCanada: return CalendarSetting.Canada;
		case ArabicAlgeria: return CalendarSetting.Algeria;
		case EnglishNewZealand: return CalendarSetting.NewZealand;
		case ArabicMorocco: return CalendarSetting.Tunisia;
		case ArabicSyria: return CalendarSetting.Syria;
		case ArabicJordan: return CalendarSetting.Jordan;
		case ArabicLebanon: return CalendarSetting.Lebanon;
		case ArabicKuwait: return CalendarSetting.Kuwait;
		case ArabicUae: return CalendarSetting.UnitedArabEmirates;
		case ArabicQatar: return CalendarSetting.Qatar;
		case EnglishIndia: return CalendarSetting.India;
		// Unlisted codes, including Neutral and the negative defaults, give the zero value of
		// CalendarSetting.
		default: return default(CalendarSetting);
		}
	}

	/// <summary>
	/// Turns a code into a CultureInfo by using it as a culture identifier, with user overrides
	/// requested through the true argument.
	/// </summary>
	public static System.Globalization.CultureInfo ToCultureInfo(short code) {
		// ANDing with 65535 widens the short to int as its unsigned 16-bit value, so -2048 arrives
		// as 63488 and not as a negative int, while positive codes such as 1033 pass through
		// unchanged. An identifier that CultureInfo does not support makes the constructor throw.
		return new CultureInfo(code & 65535, true);
	}

	/// <summary>
	/// Splits culture.Name at hyphens and passes the pieces by position: the first as language, the
	/// second as region, the third as script. For a name like en-US, ResolveLocaleCode receives
	/// ("en", "US", null). A null culture throws when Name is read.
	/// </summary>
	public static short GetLanguageCode(System.Globalization.CultureInfo culture) {
		string name = culture.Name;
		string[] parts;
		// A one-element separator array holding '-' is handed to Split. For a non-null string,
		// Split always returns at least one element, so parts[0] exists even for the invariant
		// culture's empty name.
		char[] separators = new char[1];
		separators[0] = '-';
		parts = name.Split(separators);
		// Pieces beyond the third are ignored. A name with only a language passes null region and
		// script, which sends ResolveLocaleCode straight to its language stage; the empty
		// invariant name ends there as Neutral.
		return ResolveLocaleCode(parts[0], parts.Length > 1 ? parts[1] : null, parts.Length > 2 ? parts[2] : null);
	}

	/// <summary>
	/// Resolves a code in two stages and returns at the first match. A non-empty region is
	/// upper-cased and tested in turn against RecordTableEnumerator.b results. Most region matches
	/// return one fixed code; a few branches then compare the lower-cased language or script to
	/// pick among codes for that region, and fall back to one of them. If the region is null, empty
	/// or unmatched, the lower-cased language is tested the same way, and no match at either stage
	/// gives Neutral.
	/// </summary>
	public static short ResolveLocaleCode(string language, string region, string script) {
		// Every comparison value comes from a separate RecordTableEnumerator.b call with key 9,
		// evaluated afresh on each test, so a match late in the list runs every earlier call
		// first.
		int key = 9;
		// An empty region is treated exactly like a missing one and skips straight to the language
		// stage.
		if (region != null && !region.Equals("")) {
			// ToUpper without arguments follows the current culture's casing rules, and the
			// upper-cased value is what every region comparison below sees.
			region = region.ToUpper();
			// The first comparison that matches wins, so order matters: an entry placed below an
			// earlier comparison that yields the same string would never be reached.
			if (region.Equals(RecordTableEnumerator.b("", key))) return ArabicUae;
			if (region.Equals(RecordTableEnumerator.b("", key))) return AlbanianAlbania;
			if (region.Equals(RecordTableEnumerator.b("", key))) return ArmenianArmenia;
			if (region.Equals(RecordTableEnumerator.b("", key))) return SpanishArgentina;
			if (region.Equals(RecordTableEnumerator.b("", key))) return GermanAustria;
			if (region.Equals(RecordTableEnumerator.b("", key))) return EnglishAustralia;
			// In branches like this, several codes share one region. Here a lower-cased script
			// that matches gives AzeriCyrillic, and a null or non-matching script gives
			// AzeriLatin.
			if (region.Equals(RecordTableEnumerator.b("", key))) {
				if (script != null && script.ToLower().Equals(RecordTableEnumerator.b("", key))) return AzeriCyrillic;
				return AzeriLatin;
			}
			// Language decides between the two codes for this region; a null or non-matching
			// language gives DutchBelgium.
			if (region.Equals(RecordTableEnumerator.b("", key))) {
				if (language != null && language.ToLower().Equals(RecordTableEnumerator.b("", key))) return FrenchBelgium;
				return DutchBelgium;
			}
			if (region.Equals(RecordTableEnumerator.b("", key))) return BulgarianBulgaria;
			if (region.Equals(RecordTableEnumerator.b("", key))) return ArabicBahrain;
			if (region.Equals(RecordTableEnumerator.b("", key))) return MalayBrunei;
			if (region.Equals(RecordTableEnumerator.b("", key))) return SpanishBolivia;
			if (region.Equals(RecordTableEnumerator.b("", key))) return PortugueseBrazil;
			if (region.Equals(RecordTableEnumerator.b("", key))) return BelarusianBelarus;
			if (region.Equals(RecordTableEnumerator.b("", key))) return EnglishBelize;
			// Same pattern: a matching language gives FrenchCanada, anything else, including null,
			// gives EnglishCanada.
			if (region.Equals(RecordTableEnumerator.b("", key))) {
				if (language != null && language.ToLower().Equals(RecordTableEnumerator.b("", key))) return FrenchCanada;
				return EnglishCanada;
			}
			if (region.Equals(RecordTableEnumerator.b("", key))) return EnglishCaribbean;
			// With several candidate languages, the language is lower-cased once and compared in
			// order, and GermanSwitzerland is the fallback. Every path inside such a branch
			// returns, so the reassigned language never reaches the language stage.
			if (region.Equals(RecordTableEnumerator.b("", key))) {
				if (language != null) {
					language = language.ToLower();
					if (language.Equals(RecordTableEnumerator.b("", key))) return FrenchSwitzerland;
					if (language.Equals(RecordTableEnumerator.b("", key))) return ItalianSwitzerland;
				}
				return GermanSwitzerland;
			}
			if (region.Equals(RecordTableEnumerator.b("", key))) return Chinese;
			if (region.Equals(RecordTableEnumerator.b("", key))) return ChineseTraditional;
			if (region.Equals(RecordTableEnumerator.b("", key))) return SpanishChile;
			if (region.Equals(RecordTableEnumerator.b("", key))) return ChineseChina;
			if (region.Equals(RecordTableEnumerator.b("", key))) return SpanishColombia;
			if (region.Equals(RecordTableEnumerator.b("", key))) return SpanishCostaRica;
			if (region.Equals(RecordTableEnumerator.b("", key))) return CzechCzechRepublic;
			if (region.Equals(RecordTableEnumerator.b("", key))) return GermanGermany;
			if (region.Equals(RecordTableEnumerator.b("", key))) return DanishDenmark;
			if (region.Equals(RecordTableEnumerator.b("", key))) return SpanishDominicanRepublic;
			if (region.Equals(RecordTableEnumerator.b("", key))) return ArabicAlgeria;
			if (region.Equals(RecordTableEnumerator.b("", key))) return SpanishEcuador;
			if (region.Equals(RecordTableEnumerator.b("", key))) return EstonianEstonia;
			if (region.Equals(RecordTableEnumerator.b("", key))) return ArabicEgypt;
			// Three languages are tried before SpanishSpain is returned as this region's fallback,
			// including when language is null.
			if (region.Equals(RecordTableEnumerator.b("", key))) {
				if (language != null) {
					language = language.ToLower();
					if (language.Equals(RecordTableEnumerator.b("", key))) return CatalanSpain;
					if (language.Equals(RecordTableEnumerator.b("", key))) return BasqueSpain;
					if (language.Equals(RecordTableEnumerator.b("", key))) return GalicianSpain;
				}
				return SpanishSpain;
			}
			// A matching language gives SwedishFinland; otherwise FinnishFinland.
			if (region.Equals(RecordTableEnumerator.b("", key))) {
				if (language != null && language.ToLower().Equals(RecordTableEnumerator.b("", key))) return SwedishFinland;
				return FinnishFinland;
			}
			if (region.Equals(RecordTableEnumerator.b("", key))) return FaroeseFaroeIslands;
			if (region.Equals(RecordTableEnumerator.b("", key))) return FrenchFrance;
			if (region.Equals(RecordTableEnumerator.b("", key))) return EnglishUnitedKingdom;
			if (region.Equals(RecordTableEnumerator.b("", key))) return GeorgianGeorgia;
			if (region.Equals(RecordTableEnumerator.b("", key))) return GreekGreece;
			if (region.Equals(RecordTableEnumerator.b("", key))) return SpanishGuatemala;
			if (region.Equals(RecordTableEnumerator.b("", key))) return ChineseHongKong;
			if (region.Equals(RecordTableEnumerator.b("", key))) return SpanishHonduras;
			if (region.Equals(RecordTableEnumerator.b("", key))) return CroatianCroatia;
			if (region.Equals(RecordTableEnumerator.b("", key))) return HungarianHungary;
			if (region.Equals(RecordTableEnumerator.b("", key))) return IndonesianIndonesia;
			if (region.Equals(RecordTableEnumerator.b("", key))) return EnglishIreland;
			if (region.Equals(RecordTableEnumerator.b("", key))) return HebrewIsrael;
			// Nine languages are tried in turn for this region. EnglishIndia is returned when
			// language is null or matches none of them.
			if (region.Equals(RecordTableEnumerator.b("", key))) {
				if (language != null) {
					language = language.ToLower();
					if (language.Equals(RecordTableEnumerator.b("", key))) return GujaratiIndia;
					if (language.Equals(RecordTableEnumerator.b("", key))) return HindiIndia;
					if (language.Equals(RecordTableEnumerator.b("", key))) return KannadaIndia;
					if (language.Equals(RecordTableEnumerator.b("", key))) return KonkaniIndia;
					if (language.Equals(RecordTableEnumerator.b("", key))) return MarathiIndia;
					if (language.Equals(RecordTableEnumerator.b("", key))) return PunjabiIndia;
					if (language.Equals(RecordTableEnumerator.b("", key))) return SanskritIndia;
					if (language.Equals(RecordTableEnumerator.b("", key))) return TamilIndia;
					if (language.Equals(RecordTableEnumerator.b("", key))) return TeluguIndia;
				}
				return EnglishIndia;
			}
			// These comparisons return the same codes as the branch above but test the region
			// itself, without looking at language. They are reached only after every earlier
			// region comparison, including that branch's, failed.
			if (region.Equals(RecordTableEnumerator.b("", key))) return GujaratiIndia;
			if (region.Equals(RecordTableEnumerator.b("", key))) return HindiIndia;
			if (region.Equals(RecordTableEnumerator.b("", key))) return KannadaIndia;
			if (region.Equals(RecordTableEnumerator.b("", key))) return KonkaniIndia;
			if (region.Equals(RecordTableEnumerator.b("", key))) return MarathiIndia;
			if (region.Equals(RecordTableEnumerator.b("", key))) return PunjabiIndia;
			if (region.Equals(RecordTableEnumerator.b("", key))) return SanskritIndia;
			if (region.Equals(RecordTableEnumerator.b("", key))) return TamilIndia;
			if (region.Equals(RecordTableEnumerator.b("", key))) return TeluguIndia;
			if (region.Equals(RecordTableEnumerator.b("", key))) return ArabicIraq;
			if (region.Equals(RecordTableEnumerator.b("", key))) return FarsiIran;
			if (region.Equals(RecordTableEnumerator.b("", key))) return IcelandicIceland;
			if (region.Equals(RecordTableEnumerator.b("", key))) return ItalianItaly;
			if (region.Equals(RecordTableEnumerator.b("", key))) return EnglishJamaica;
			if (region.Equals(RecordTableEnumerator.b("", key))) return ArabicJordan;
			if (region.Equals(RecordTableEnumerator.b("", key))) return JapaneseJapan;
			if (region.Equals(RecordTableEnumerator.b("", key))) return SwahiliKenya;
			if (region.Equals(RecordTableEnumerator.b("", key))) return KyrgyzKyrgyzstan;
			if (region.Equals(RecordTableEnumerator.b("", key))) return KoreanKorea;
			if (region.Equals(RecordTableEnumerator.b("", key))) return ArabicKuwait;
			if (region.Equals(RecordTableEnumerator.b("", key))) return KazakhKazakhstan;
			if (region.Equals(RecordTableEnumerator.b("", key))) return ArabicLebanon;
			if (region.Equals(RecordTableEnumerator.b("", key))) return GermanLiechtenstein;
			if (region.Equals(RecordTableEnumerator.b("", key))) return LithuanianLithuania;
			// A matching language gives FrenchLuxembourg; otherwise GermanLuxembourg.
			if (region.Equals(RecordTableEnumerator.b("", key))) {
				if (language != null && language.ToLower().Equals(RecordTableEnumerator.b("", key))) return FrenchLuxembourg;
				return GermanLuxembourg;
			}
			if (region.Equals(RecordTableEnumerator.b("", key))) return LatvianLatvia;
			if (region.Equals(RecordTableEnumerator.b("", key))) return ArabicLibya;
			if (region.Equals(RecordTableEnumerator.b("", key))) return ArabicMorocco;
			if (region.Equals(RecordTableEnumerator.b("", key))) return FrenchMonaco;
			if (region.Equals(RecordTableEnumerator.b("", key))) return MacedonianMacedonia;
			if (region.Equals(RecordTableEnumerator.b("", key))) return MongolianMongolia;
			if (region.Equals(RecordTableEnumerator.b("", key))) return ChineseMacao;
			if (region.Equals(RecordTableEnumerator.b("", key))) return DivehiMaldives;
			if (region.Equals(RecordTableEnumerator.b("", key))) return SpanishMexico;
			if (region.Equals(RecordTableEnumerator.b("", key))) return MalayMalaysia;
			if (region.Equals(RecordTableEnumerator.b("", key))) return SpanishNicaragua;
			if (region.Equals(RecordTableEnumerator.b("", key))) return DutchNetherlands;
			// A matching language gives NorwegianNynorsk; a null or other language gives
			// NorwegianBokmal.
			if (region.Equals(RecordTableEnumerator.b("", key))) {
				if (language != null && language.ToLower().Equals(RecordTableEnumerator.b("", key))) return NorwegianNynorsk;
				return NorwegianBokmal;
			}
			if (region.Equals(RecordTableEnumerator.b("", key))) return EnglishNewZealand;
			if (region.Equals(RecordTableEnumerator.b("", key))) return ArabicOman;
			if (region.Equals(RecordTableEnumerator.b("", key))) return SpanishPanama;
			if (region.Equals(RecordTableEnumerator.b("", key))) return SpanishPeru;
			if (region.Equals(RecordTableEnumerator.b("", key))) return EnglishPhilippines;
			if (region.Equals(RecordTableEnumerator.b("", key))) return UrduPakistan;
			if (region.Equals(RecordTableEnumerator.b("", key))) return PolishPoland;
			if (region.Equals(RecordTableEnumerator.b("", key))) return SpanishPuertoRico;
			if (region.Equals(RecordTableEnumerator.b("", key))) return PortuguesePortugal;
			if (region.Equals(RecordTableEnumerator.b("", key))) return SpanishParaguay;
			if (region.Equals(RecordTableEnumerator.b("", key))) return ArabicQatar;
			if (region.Equals(RecordTableEnumerator.b("", key))) return RomanianRomania;
			// A matching language gives TatarRussia; otherwise, including a null language,
			// RussianRussia.
			if (region.Equals(RecordTableEnumerator.b("", key))) {
				if (language != null && language.ToLower().Equals(RecordTableEnumerator.b("", key))) return TatarRussia;
				return RussianRussia;
			}
			if (region.Equals(RecordTableEnumerator.b("", key))) return ArabicSaudiArabia;
			if (region.Equals(RecordTableEnumerator.b("", key))) return SwedishSweden;
			if (region.Equals(RecordTableEnumerator.b("", key))) return ChineseSingapore;
			if (region.Equals(RecordTableEnumerator.b("", key))) return SlovenianSlovenia;
			if (region.Equals(RecordTableEnumerator.b("", key))) return SlovakSlovakia;
			// Script, not language, decides here: a match gives SerbianCyrillic, and a null or
			// other script gives SerbianLatin.
			if (region.Equals(RecordTableEnumerator.b("", key))) {
				if (script != null && script.ToLower().Equals(RecordTableEnumerator.b("", key))) return SerbianCyrillic;
				return SerbianLatin;
			}
			if (region.Equals(RecordTableEnumerator.b("", key))) return SpanishElSalvador;
			// In this branch the language match returns ArabicSyria, and the fallback is
			// SyriacSyria.
			if (region.Equals(RecordTableEnumerator.b("", key))) {
				if (language != null && language.ToLower().Equals(RecordTableEnumerator.b("", key))) return ArabicSyria;
				return SyriacSyria;
			}
			if (region.Equals(RecordTableEnumerator.b("", key))) return ThaiThailand;
			if (region.Equals(RecordTableEnumerator.b("", key))) return ArabicTunisia;
			if (region.Equals(RecordTableEnumerator.b("", key))) return TurkishTurkey;
			if (region.Equals(RecordTableEnumerator.b("", key))) return EnglishTrinidad;
			if (region.Equals(RecordTableEnumerator.b("", key))) return ChineseTaiwan;
			if (region.Equals(RecordTableEnumerator.b("", key))) return UkrainianUkraine;
			if (region.Equals(RecordTableEnumerator.b("", key))) return EnglishUnitedStates;
			if (region.Equals(RecordTableEnumerator.b("", key))) return SpanishUruguay;
			// Script picks UzbekCyrillic on a match; otherwise UzbekLatin.
			if (region.Equals(RecordTableEnumerator.b("", key))) {
				if (script != null && script.ToLower().Equals(RecordTableEnumerator.b("", key))) return UzbekCyrillic;
				return UzbekLatin;
			}
			if (region.Equals(RecordTableEnumerator.b("", key))) return SpanishVenezuela;
			if (region.Equals(RecordTableEnumerator.b("", key))) return VietnameseVietnam;
			if (region.Equals(RecordTableEnumerator.b("", key))) return ArabicYemen;
			// A matching language gives AfrikaansSouthAfrica; otherwise EnglishSouthAfrica.
			if (region.Equals(RecordTableEnumerator.b("", key))) {
				if (language != null && language.ToLower().Equals(RecordTableEnumerator.b("", key))) return AfrikaansSouthAfrica;
				return EnglishSouthAfrica;
			}
			// A region that matches nothing here falls out of the if block and continues to the
			// language stage instead of returning Neutral.
			if (region.Equals(RecordTableEnumerator.b("", key))) return EnglishZimbabwe;
		}
		// Reached when the region was missing, empty or unmatched. Without a language there is
		// nothing left to test, so Neutral (0) is returned.
		if (language == null || language.Equals("")) return Neutral;
		// Lower-casing here covers the path where the region stage never touched language; like
		// ToUpper above, it follows the current culture's rules.
		language = language.ToLower();
		// Each match returns a constant. Most are base constants, such as Afrikaans at 54, but a
		// few language comparisons further down return region constants instead.
		if (language.Equals(RecordTableEnumerator.b("", key))) return Afrikaans;
		if (language.Equals(RecordTableEnumerator.b("", key))) return Arabic;
		if (language.Equals(RecordTableEnumerator.b("", key))) return Azeri;
		if (language.Equals(RecordTableEnumerator.b("", key))) return Belarusian;
		if (language.Equals(RecordTableEnumerator.b("", key))) return Bulgarian;
		if (language.Equals(RecordTableEnumerator.b("", key))) return Catalan;
		if (language.Equals(RecordTableEnumerator.b("", key))) return Czech;
		if (language.Equals(RecordTableEnumerator.b("", key))) return Danish;
		if (language.Equals(RecordTableEnumerator.b("", key))) return German;
		if (language.Equals(RecordTableEnumerator.b("", key))) return Divehi;
		if (language.Equals(RecordTableEnumerator.b("", key))) return Greek;
		if (language.Equals(RecordTableEnumerator.b("", key))) return English;
		if (language.Equals(RecordTableEnumerator.b("", key))) return Spanish;
		if (language.Equals(RecordTableEnumerator.b("", key))) return Estonian;
		if (language.Equals(RecordTableEnumerator.b("", key))) return Basque;
		if (language.Equals(RecordTableEnumerator.b("", key))) return Faroese;
		if (language.Equals(RecordTableEnumerator.b("", key))) return Farsi;
		if (language.Equals(RecordTableEnumerator.b("", key))) return Finnish;
		if (language.Equals(RecordTableEnumerator.b("", key))) return French;
		if (language.Equals(RecordTableEnumerator.b("", key))) return Galician;
		if (language.Equals(RecordTableEnumerator.b("", key))) return Gujarati;
		if (language.Equals(RecordTableEnumerator.b("", key))) return Hebrew;
		if (language.Equals(RecordTableEnumerator.b("", key))) return Hindi;
		if (language.Equals(RecordTableEnumerator.b("", key))) return Croatian;
		if (language.Equals(RecordTableEnumerator.b("", key))) return Hungarian;
		if (language.Equals(RecordTableEnumerator.b("", key))) return Armenian;
		if (language.Equals(RecordTableEnumerator.b("", key))) return Indonesian;
		if (language.Equals(RecordTableEnumerator.b("", key))) return Icelandic;
		if (language.Equals(RecordTableEnumerator.b("", key))) return Italian;
		if (language.Equals(RecordTableEnumerator.b("", key))) return Japanese;
		if (language.Equals(RecordTableEnumerator.b("", key))) return Georgian;
		if (language.Equals(RecordTableEnumerator.b("", key))) return Kazakh;
		if (language.Equals(RecordTableEnumerator.b("", key))) return Kannada;
		if (language.Equals(RecordTableEnumerator.b("", key))) return Korean;
		if (language.Equals(RecordTableEnumerator.b("", key))) return Konkani;
		if (language.Equals(RecordTableEnumerator.b("", key))) return Kyrgyz;
		if (language.Equals(RecordTableEnumerator.b("", key))) return Latvian;
		if (language.Equals(RecordTableEnumerator.b("", key))) return Lithuanian;
		if (language.Equals(RecordTableEnumerator.b("", key))) return Macedonian;
		if (language.Equals(RecordTableEnumerator.b("", key))) return Malay;
		if (language.Equals(RecordTableEnumerator.b("", key))) return Marathi;
		if (language.Equals(RecordTableEnumerator.b("", key))) return Mongolian;
		if (language.Equals(RecordTableEnumerator.b("", key))) return Norwegian;
		// NorwegianBokmal and, two lines below, NorwegianNynorsk are region constants returned
		// from the language stage; both carry Norwegian's low byte, 20.
		if (language.Equals(RecordTableEnumerator.b("", key))) return NorwegianBokmal;
		if (language.Equals(RecordTableEnumerator.b("", key))) return Dutch;
		if (language.Equals(RecordTableEnumerator.b("", key))) return NorwegianNynorsk;
		if (language.Equals(RecordTableEnumerator.b("", key))) return Punjabi;
		if (language.Equals(RecordTableEnumerator.b("", key))) return Polish;
		if (language.Equals(RecordTableEnumerator.b("", key))) return Portuguese;
		if (language.Equals(RecordTableEnumerator.b("", key))) return Romanian;
		if (language.Equals(RecordTableEnumerator.b("", key))) return Russian;
		if (language.Equals(RecordTableEnumerator.b("", key))) return Sanskrit;
		if (language.Equals(RecordTableEnumerator.b("", key))) return Slovak;
		if (language.Equals(RecordTableEnumerator.b("", key))) return Slovenian;
		if (language.Equals(RecordTableEnumerator.b("", key))) return Albanian;
		// With no base Serbian constant, this language match returns SerbianCyrillic, 3098.
		if (language.Equals(RecordTableEnumerator.b("", key))) return SerbianCyrillic;
		if (language.Equals(RecordTableEnumerator.b("", key))) return Swedish;
		if (language.Equals(RecordTableEnumerator.b("", key))) return Swahili;
		if (language.Equals(RecordTableEnumerator.b("", key))) return Syriac;
		if (language.Equals(RecordTableEnumerator.b("", key))) return Tamil;
		if (language.Equals(RecordTableEnumerator.b("", key))) return Telugu;
		if (language.Equals(RecordTableEnumerator.b("", key))) return Thai;
		if (language.Equals(RecordTableEnumerator.b("", key))) return Turkish;
		if (language.Equals(RecordTableEnumerator.b("", key))) return Tatar;
		if (language.Equals(RecordTableEnumerator.b("", key))) return Ukrainian;
		if (language.Equals(RecordTableEnumerator.b("", key))) return Urdu;
		if (language.Equals(RecordTableEnumerator.b("", key))) return Uzbek;
		if (language.Equals(RecordTableEnumerator.b("", key))) return Vietnamese;
		// This language match returns ChineseChina (2052), not the base Chinese (4).
		if (language.Equals(RecordTableEnumerator.b("", key))) return ChineseChina;
		if (language.Equals(RecordTableEnumerator.b("", key))) return Zulu;
		// Any non-empty language that matches no comparison gives Neutral, as an empty or null one
		// already did at the check above.
		return Neutral;
	}
}
