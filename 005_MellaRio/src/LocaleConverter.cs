/*
 * Converts between 16-bit Windows locale ids (LCIDs), culture names split into language, country
 * and variant, the LocaleCode enum, and .NET CultureInfo objects. It also classifies ids by their
 * primary-language byte. GetLcid splits a CultureInfo's name and passes the pieces to LookupLcid,
 * which tries the country first and falls back to the language; CreateCulture goes the other way,
 * from an id to a CultureInfo. ToLcid and FromLcid translate between LocaleCode values and full
 * ids, and GetCultureName maps an id to a string or to null. The class holds no mutable fields, so
 * the methods may be called in any order.
 */
using System;
using MellaRio.Core.Spreadsheet.Collections;
using System.Globalization;

/// <summary>
/// Needs no instance: every member is either a constant or a static method.
/// </summary>
internal class LocaleConverter
{
	/// <summary>
	/// Each constant below is an Int16 whose value is the number in its name, negatives included.
	/// They mostly run in groups: a bare primary-language id below 256, followed by full ids whose
	/// low byte equals it. HasSamePrimaryLanguage therefore pairs such a full id with the bare id
	/// heading its group. For example, 1078 is 0x0436, and 0x36 is 54, the Lcid54 just below. Zero
	/// is also what LookupLcid and ToLcid return when nothing matches.
	/// </summary>
	public const Int16 LcidZero = 0;

	/// <summary>
	/// As 16-bit values, -2048 is 0xF800 and -3072 is 0xF400. Both have a low byte of 0, so
	/// HasSamePrimaryLanguage counts them as the same primary language as LcidZero, and
	/// CreateCulture's mask would pass them on as 63488 and 62464.
	/// </summary>
	public const Int16 LcidNegative2048 = -2048;

	public const Int16 LcidNegative3072 = -3072;

	public const Int16 Lcid54 = 54;

	public const Int16 Lcid1078 = 1078;

	/// <summary>
	/// LookupLcid returns this bare id for the language "ar". The full ids after it, such as 14337
	/// (0x3801) and 1025 (0x0401), share its low byte of 1.
	/// </summary>
	public const Int16 Lcid1 = 1;

	public const Int16 Lcid14337 = 14337;

	public const Int16 Lcid15361 = 15361;

	public const Int16 Lcid5121 = 5121;

	public const Int16 Lcid3073 = 3073;

	public const Int16 Lcid2049 = 2049;

	public const Int16 Lcid11265 = 11265;

	public const Int16 Lcid13313 = 13313;

	public const Int16 Lcid12289 = 12289;

	public const Int16 Lcid4097 = 4097;

	public const Int16 Lcid6145 = 6145;

	public const Int16 Lcid8193 = 8193;

	public const Int16 Lcid16385 = 16385;

	public const Int16 Lcid1025 = 1025;

	public const Int16 Lcid10241 = 10241;

	public const Int16 Lcid7169 = 7169;

	public const Int16 Lcid9217 = 9217;

	/// <summary>
	/// Heads a group of two, 2092 and 1068, which LookupLcid chooses between by the variant
	/// argument rather than by the language.
	/// </summary>
	public const Int16 Lcid44 = 44;

	public const Int16 Lcid2092 = 2092;

	public const Int16 Lcid1068 = 1068;

	public const Int16 Lcid35 = 35;

	public const Int16 Lcid1059 = 1059;

	public const Int16 Lcid2 = 2;

	public const Int16 Lcid1026 = 1026;

	public const Int16 Lcid3 = 3;

	public const Int16 Lcid1027 = 1027;

	public const Int16 Lcid5 = 5;

	public const Int16 Lcid1029 = 1029;

	public const Int16 Lcid6 = 6;

	public const Int16 Lcid1030 = 1030;

	public const Int16 Lcid7 = 7;

	public const Int16 Lcid3079 = 3079;

	public const Int16 Lcid2055 = 2055;

	public const Int16 Lcid1031 = 1031;

	public const Int16 Lcid5127 = 5127;

	public const Int16 Lcid4103 = 4103;

	public const Int16 Lcid101 = 101;

	public const Int16 Lcid1125 = 1125;

	public const Int16 Lcid8 = 8;

	public const Int16 Lcid1032 = 1032;

	/// <summary>
	/// Heads the group whose members are 9 plus a multiple of 1024 (0x400): 1033 is 9 + 1024 and
	/// 13321 is 9 + 13·1024. IsLocaleIdSupported accepts exactly 9 and the thirteen ids from 1033
	/// to 13321 in that progression. 16393 (9 + 16·1024) also belongs to this group but is not
	/// among those thirteen.
	/// </summary>
	public const Int16 Lcid9 = 9;

	public const Int16 Lcid3081 = 3081;

	public const Int16 Lcid10249 = 10249;

	public const Int16 Lcid4105 = 4105;

	public const Int16 Lcid9225 = 9225;

	public const Int16 Lcid2057 = 2057;

	public const Int16 Lcid6153 = 6153;

	public const Int16 Lcid16393 = 16393;

	public const Int16 Lcid8201 = 8201;

	public const Int16 Lcid5129 = 5129;

	public const Int16 Lcid13321 = 13321;

	public const Int16 Lcid11273 = 11273;

	public const Int16 Lcid1033 = 1033;

	public const Int16 Lcid7177 = 7177;

	public const Int16 Lcid12297 = 12297;

	/// <summary>
	/// The largest group in the list: nineteen full ids follow, each with low byte 10 (0x0A); for
	/// example, 3082 is 0x0C0A. LookupLcid returns each of them from its own country branch, and
	/// returns 10 itself for the language "es".
	/// </summary>
	public const Int16 Lcid10 = 10;

	public const Int16 Lcid11274 = 11274;

	public const Int16 Lcid16394 = 16394;

	public const Int16 Lcid13322 = 13322;

	public const Int16 Lcid9226 = 9226;

	public const Int16 Lcid5130 = 5130;

	public const Int16 Lcid7178 = 7178;

	public const Int16 Lcid12298 = 12298;

	public const Int16 Lcid3082 = 3082;

	public const Int16 Lcid4106 = 4106;

	public const Int16 Lcid18442 = 18442;

	public const Int16 Lcid2058 = 2058;

	public const Int16 Lcid19466 = 19466;

	public const Int16 Lcid6154 = 6154;

	public const Int16 Lcid10250 = 10250;

	public const Int16 Lcid20490 = 20490;

	public const Int16 Lcid15370 = 15370;

	public const Int16 Lcid17418 = 17418;

	public const Int16 Lcid14346 = 14346;

	public const Int16 Lcid8202 = 8202;

	public const Int16 Lcid37 = 37;

	public const Int16 Lcid1061 = 1061;

	public const Int16 Lcid45 = 45;

	public const Int16 Lcid1069 = 1069;

	public const Int16 Lcid56 = 56;

	public const Int16 Lcid1080 = 1080;

	public const Int16 Lcid41 = 41;

	public const Int16 Lcid1065 = 1065;

	public const Int16 Lcid11 = 11;

	public const Int16 Lcid1035 = 1035;

	public const Int16 Lcid12 = 12;

	public const Int16 Lcid2060 = 2060;

	public const Int16 Lcid3084 = 3084;

	public const Int16 Lcid1036 = 1036;

	public const Int16 Lcid5132 = 5132;

	public const Int16 Lcid6156 = 6156;

	public const Int16 Lcid4108 = 4108;

	public const Int16 Lcid86 = 86;

	public const Int16 Lcid1110 = 1110;

	public const Int16 Lcid71 = 71;

	public const Int16 Lcid1095 = 1095;

	public const Int16 Lcid13 = 13;

	public const Int16 Lcid1037 = 1037;

	public const Int16 Lcid57 = 57;

	public const Int16 Lcid1081 = 1081;

	public const Int16 Lcid26 = 26;

	public const Int16 Lcid1050 = 1050;

	public const Int16 Lcid14 = 14;

	public const Int16 Lcid1038 = 1038;

	public const Int16 Lcid43 = 43;

	public const Int16 Lcid1067 = 1067;

	public const Int16 Lcid33 = 33;

	public const Int16 Lcid1057 = 1057;

	public const Int16 Lcid15 = 15;

	public const Int16 Lcid1039 = 1039;

	public const Int16 Lcid16 = 16;

	public const Int16 Lcid2064 = 2064;

	public const Int16 Lcid1040 = 1040;

	public const Int16 Lcid17 = 17;

	public const Int16 Lcid1041 = 1041;

	public const Int16 Lcid55 = 55;

	public const Int16 Lcid1079 = 1079;

	public const Int16 Lcid63 = 63;

	public const Int16 Lcid1087 = 1087;

	public const Int16 Lcid75 = 75;

	public const Int16 Lcid1099 = 1099;

	public const Int16 Lcid18 = 18;

	public const Int16 Lcid1042 = 1042;

	public const Int16 Lcid87 = 87;

	public const Int16 Lcid1111 = 1111;

	public const Int16 Lcid64 = 64;

	public const Int16 Lcid1088 = 1088;

	public const Int16 Lcid38 = 38;

	public const Int16 Lcid1062 = 1062;

	public const Int16 Lcid39 = 39;

	public const Int16 Lcid1063 = 1063;

	public const Int16 Lcid47 = 47;

	public const Int16 Lcid1071 = 1071;

	public const Int16 Lcid62 = 62;

	public const Int16 Lcid2110 = 2110;

	public const Int16 Lcid1086 = 1086;

	public const Int16 Lcid78 = 78;

	public const Int16 Lcid1102 = 1102;

	public const Int16 Lcid80 = 80;

	public const Int16 Lcid1104 = 1104;

	public const Int16 Lcid20 = 20;

	public const Int16 Lcid1044 = 1044;

	public const Int16 Lcid19 = 19;

	public const Int16 Lcid2067 = 2067;

	public const Int16 Lcid1043 = 1043;

	public const Int16 Lcid2068 = 2068;

	public const Int16 Lcid70 = 70;

	public const Int16 Lcid1094 = 1094;

	public const Int16 Lcid21 = 21;

	public const Int16 Lcid1045 = 1045;

	public const Int16 Lcid22 = 22;

	public const Int16 Lcid1046 = 1046;

	public const Int16 Lcid2070 = 2070;

	public const Int16 Lcid24 = 24;

	public const Int16 Lcid1048 = 1048;

	public const Int16 Lcid25 = 25;

	public const Int16 Lcid1049 = 1049;

	public const Int16 Lcid79 = 79;

	public const Int16 Lcid1103 = 1103;

	public const Int16 Lcid27 = 27;

	public const Int16 Lcid1051 = 1051;

	public const Int16 Lcid36 = 36;

	public const Int16 Lcid1060 = 1060;

	public const Int16 Lcid28 = 28;

	public const Int16 Lcid1052 = 1052;

	public const Int16 Lcid3098 = 3098;

	public const Int16 Lcid2074 = 2074;

	public const Int16 Lcid29 = 29;

	public const Int16 Lcid2077 = 2077;

	public const Int16 Lcid1053 = 1053;

	public const Int16 Lcid65 = 65;

	public const Int16 Lcid1089 = 1089;

	public const Int16 Lcid90 = 90;

	public const Int16 Lcid1114 = 1114;

	public const Int16 Lcid73 = 73;

	public const Int16 Lcid1097 = 1097;

	public const Int16 Lcid74 = 74;

	public const Int16 Lcid1098 = 1098;

	public const Int16 Lcid30 = 30;

	public const Int16 Lcid1054 = 1054;

	public const Int16 Lcid31 = 31;

	public const Int16 Lcid1055 = 1055;

	public const Int16 Lcid68 = 68;

	public const Int16 Lcid1092 = 1092;

	public const Int16 Lcid34 = 34;

	public const Int16 Lcid1058 = 1058;

	public const Int16 Lcid32 = 32;

	public const Int16 Lcid1056 = 1056;

	public const Int16 Lcid67 = 67;

	public const Int16 Lcid2115 = 2115;

	public const Int16 Lcid1091 = 1091;

	public const Int16 Lcid42 = 42;

	public const Int16 Lcid1066 = 1066;

	public const Int16 Lcid2052 = 2052;

	/// <summary>
	/// This bare id and the six ids after it, together with 17, 18, 1041 and 1042 from their own
	/// groups, are the eleven values IsAsianLocaleId accepts.
	/// </summary>
	public const Int16 Lcid4 = 4;

	public const Int16 Lcid31748 = 31748;

	public const Int16 Lcid3076 = 3076;

	public const Int16 Lcid5124 = 5124;

	public const Int16 Lcid4100 = 4100;

	public const Int16 Lcid1028 = 1028;

	/// <summary>
	/// Stands alone after the 4 group with no bare id beside it. LookupLcid returns it for the
	/// language "zu", and its low byte is 0x35 (53).
	/// </summary>
	public const Int16 Lcid1077 = 1077;

	/// <summary>
	/// Returns true only for the bare id 9 and the full ids 9 + k·1024 for k from 1 to 13. It is an
	/// exact match, not a mask, so 14345 (9 + 14·1024) gives false even though
	/// HasSamePrimaryLanguage(14345, 9) is true. The parameter is an int, so an Int16 argument
	/// widens with its sign and any negative id gives false.
	/// </summary>
	public static Boolean IsLocaleIdSupported(int lcid)
	{
		switch (lcid)
		{
		case 9:
		case 1033:
		case 2057:
		case 3081:
		case 4105:
		case 5129:
		case 6153:
		case 7177:
		case 8201:
		case 9225:
		case 10249:
		case 11273:
		case 12297:
		case 13321:
			return true;
		default:
			return false;
		}
	}

	/// <summary>
	/// Exact membership test over eleven ids: the bare ids 4, 17 and 18, plus eight full ids whose
	/// low byte is one of those three. It compares whole values, so an id such as 2065 (0x0811, low
	/// byte 17) returns false; HasSamePrimaryLanguage is the test to use when only the language
	/// byte should count.
	/// </summary>
	public static Boolean IsAsianLocaleId(int lcid)
	{
		switch (lcid)
		{
		case 4:
		case 17:
		case 18:
		case 1028:
		case 1041:
		case 1042:
		case 2052:
		case 3076:
		case 4100:
		case 5124:
		case 31748:
			return true;
		default:
			return false;
		}
	}

	/// <summary>
	/// Compares the low eight bits of the two ids. Both operands are widened to int with sign
	/// extension before the mask, so each masked value lies from 0 to 255 for any input. Example:
	/// 1033 is 0x0409 and 2057 is 0x0809; both mask to 9, so the result is true. 1033 against 1036
	/// (0x040C) masks to 9 and 12, so the result is false. Bits 8 and up, which separate the
	/// regional ids within a group, are ignored.
	/// </summary>
	public static Boolean HasSamePrimaryLanguage(Int16 first, Int16 second)
	{
		return (first & 0xFF) == (second & 0xFF);
	}

	/// <summary>
	/// Maps an id to a string through a switch. Some ids give a literal, the rest give the value of
	/// RecordTableEnumerator.b called with 15, and any id without a case falls to the default and
	/// yields null. Only exact values match, so 9 and 1033 take separate cases. Callers must handle
	/// null for ids such as 0, 23 or any negative id.
	/// </summary>
	public static String GetCultureName(Int16 lcid)
	{
		switch (lcid)
		{
		case 1:
			return RecordTableEnumerator.b("", 15);
		case 2:
			return "ENBegin";
		case 3:
			return "ENEnd";
		case 4:
			return RecordTableEnumerator.b("", 15);
		case 5:
			return "StandEnPost";
		case 6:
			return "StandFr";
		case 7:
			return "StandCn";
		case 8:
			return "EinBegin";
		case 9:
			return "EinEnd";
		case 10:
			return RecordTableEnumerator.b("", 15);
		case 11:
			return RecordTableEnumerator.b("", 15);
		case 12:
			return RecordTableEnumerator.b("", 15);
		case 13:
			return RecordTableEnumerator.b("", 15);
		case 14:
			return RecordTableEnumerator.b("", 15);
		case 15:
			return RecordTableEnumerator.b("", 15);
		case 16:
			return "EANBegin";
		case 17:
			return RecordTableEnumerator.b("", 15);
		case 18:
			return RecordTableEnumerator.b("", 15);
		case 19:
			return RecordTableEnumerator.b("", 15);
		case 20:
			return RecordTableEnumerator.b("", 15);
		case 21:
			return "EANEnd";
		case 22:
			return "CznBegin";
		case 24:
			return RecordTableEnumerator.b("", 15);
		case 25:
			return RecordTableEnumerator.b("", 15);
		case 26:
			return "RsBegin";
		case 27:
			return "RsEnd";
		case 28:
			return RecordTableEnumerator.b("", 15);
		case 29:
			return "KoBegin";
		case 30:
			return "KoEnd";
		case 31:
			return RecordTableEnumerator.b("", 15);
		case 32:
			return "PorBegin";
		case 33:
			return "PorEnd";
		case 34:
			return "NoBegin";
		case 35:
			return RecordTableEnumerator.b("", 15);
		case 36:
			return RecordTableEnumerator.b("", 15);
		case 37:
			return "NoEnd";
		case 38:
			return RecordTableEnumerator.b("", 15);
		case 39:
			return "NlnBegin";
		case 41:
			return "FrncBegin";
		case 42:
			return "FrncEnd";
		case 43:
			return RecordTableEnumerator.b("", 15);
		case 44:
			return RecordTableEnumerator.b("", 15);
		case 45:
			return RecordTableEnumerator.b("", 15);
		case 47:
			return RecordTableEnumerator.b("", 15);
		case 54:
			return RecordTableEnumerator.b("", 15);
		case 55:
			return RecordTableEnumerator.b("", 15);
		case 56:
			return RecordTableEnumerator.b("", 15);
		case 57:
			return RecordTableEnumerator.b("", 15);
		case 62:
			return RecordTableEnumerator.b("", 15);
		case 63:
			return RecordTableEnumerator.b("", 15);
		case 64:
			return RecordTableEnumerator.b("", 15);
		case 65:
			return RecordTableEnumerator.b("", 15);
		case 67:
			return RecordTableEnumerator.b("", 15);
		case 68:
			return RecordTableEnumerator.b("", 15);
		case 70:
			return RecordTableEnumerator.b("", 15);
		case 71:
			return RecordTableEnumerator.b("", 15);
		case 73:
			return RecordTableEnumerator.b("", 15);
		case 74:
			return RecordTableEnumerator.b("", 15);
		case 75:
			return RecordTableEnumerator.b("", 15);
		case 78:
			return RecordTableEnumerator.b("", 15);
		case 79:
			return RecordTableEnumerator.b("", 15);
		case 80:
			return RecordTableEnumerator.b("", 15);
		case 86:
			return RecordTableEnumerator.b("", 15);
		case 87:
			return RecordTableEnumerator.b("", 15);
		case 90:
			return RecordTableEnumerator.b("", 15);
		case 101:
			return RecordTableEnumerator.b("", 15);
		case 1025:
			return RecordTableEnumerator.b("", 15);
		case 1026:
			return "ChsBegin";
		case 1027:
			return "ChsEnd";
		case 1028:
			return "ChtBegin";
		case 1029:
			return "ChBgEn";
		case 1030:
			return "JnBegin";
		case 1031:
			return "JnEnd";
		case 1032:
			return "HebBegin";
		case 1033:
			return "HebEnd";
		case 1035:
			return "FinBegin";
		case 1036:
			return "FinEnd";
		case 1037:
			return RecordTableEnumerator.b("", 15);
		case 1038:
			return "HunexBegin";
		case 1039:
			return "HunexEnd";
		case 1040:
			return RecordTableEnumerator.b("", 15);
		case 1041:
			return "JkBegin";
		case 1042:
			return "JkEnd";
		case 1043:
			return RecordTableEnumerator.b("", 15);
		case 1044:
			return RecordTableEnumerator.b("", 15);
		case 1045:
			return "PolOnBegin";
		case 1046:
			return "PolOnEnd";
		case 1048:
			return RecordTableEnumerator.b("", 15);
		case 1049:
			return RecordTableEnumerator.b("", 15);
		case 1050:
			return RecordTableEnumerator.b("", 15);
		case 1051:
			return RecordTableEnumerator.b("", 15);
		case 1052:
			return RecordTableEnumerator.b("", 15);
		case 1053:
			return RecordTableEnumerator.b("", 15);
		case 1054:
			return RecordTableEnumerator.b("", 15);
		case 1055:
			return RecordTableEnumerator.b("", 15);
		case 1056:
			return RecordTableEnumerator.b("", 15);
		case 1057:
			return RecordTableEnumerator.b("", 15);
		case 1058:
			return RecordTableEnumerator.b("", 15);
		case 1059:
			return RecordTableEnumerator.b("", 15);
		case 1060:
			return RecordTableEnumerator.b("", 15);
		case 1061:
			return RecordTableEnumerator.b("", 15);
		case 1062:
			return RecordTableEnumerator.b("", 15);
		case 1063:
			return RecordTableEnumerator.b("", 15);
		case 1065:
			return RecordTableEnumerator.b("", 15);
		case 1066:
			return RecordTableEnumerator.b("", 15);
		case 1067:
			return RecordTableEnumerator.b("", 15);
		case 1068:
			return RecordTableEnumerator.b("", 15);
		case 1069:
			return RecordTableEnumerator.b("", 15);
		case 1071:
			return RecordTableEnumerator.b("", 15);
		case 1077:
			return RecordTableEnumerator.b("", 15);
		case 1078:
			return RecordTableEnumerator.b("", 15);
		case 1079:
			return RecordTableEnumerator.b("", 15);
		case 1080:
			return RecordTableEnumerator.b("", 15);
		case 1081:
			return RecordTableEnumerator.b("", 15);
		case 1086:
			return RecordTableEnumerator.b("", 15);
		case 1087:
			return RecordTableEnumerator.b("", 15);
		case 1088:
			return RecordTableEnumerator.b("", 15);
		case 1089:
			return RecordTableEnumerator.b("", 15);
		case 1091:
			return RecordTableEnumerator.b("", 15);
		case 1092:
			return RecordTableEnumerator.b("", 15);
		case 1094:
			return RecordTableEnumerator.b("", 15);
		case 1095:
			return RecordTableEnumerator.b("", 15);
		case 1097:
			return RecordTableEnumerator.b("", 15);
		case 1098:
			return RecordTableEnumerator.b("", 15);
		case 1099:
			return RecordTableEnumerator.b("", 15);
		case 1102:
			return RecordTableEnumerator.b("", 15);
		case 1103:
			return RecordTableEnumerator.b("", 15);
		case 1104:
			return RecordTableEnumerator.b("", 15);
		case 1110:
			return RecordTableEnumerator.b("", 15);
		case 1111:
			return RecordTableEnumerator.b("", 15);
		case 1114:
			return RecordTableEnumerator.b("", 15);
		case 1125:
			return RecordTableEnumerator.b("", 15);
		case 2049:
			return RecordTableEnumerator.b("", 15);
		case 2052:
			return RecordTableEnumerator.b("", 15);
		case 2055:
			return RecordTableEnumerator.b("", 15);
		case 2057:
			return RecordTableEnumerator.b("", 15);
		case 2058:
			return RecordTableEnumerator.b("", 15);
		case 2060:
			return RecordTableEnumerator.b("", 15);
		case 2064:
			return RecordTableEnumerator.b("", 15);
		case 2067:
			return RecordTableEnumerator.b("", 15);
		case 2068:
			return RecordTableEnumerator.b("", 15);
		case 2070:
			return RecordTableEnumerator.b("", 15);
		case 2074:
			return RecordTableEnumerator.b("", 15);
		case 2077:
			return RecordTableEnumerator.b("", 15);
		case 2092:
			return RecordTableEnumerator.b("", 15);
		case 2110:
			return RecordTableEnumerator.b("", 15);
		case 2115:
			return RecordTableEnumerator.b("", 15);
		case 3073:
			return RecordTableEnumerator.b("", 15);
		case 3076:
			return RecordTableEnumerator.b("", 15);
		case 3079:
			return RecordTableEnumerator.b("", 15);
		case 3081:
			return RecordTableEnumerator.b("", 15);
		case 3082:
			return RecordTableEnumerator.b("", 15);
		case 3084:
			return RecordTableEnumerator.b("", 15);
		case 3098:
			return RecordTableEnumerator.b("", 15);
		case 4097:
			return RecordTableEnumerator.b("", 15);
		case 4100:
			return RecordTableEnumerator.b("", 15);
		case 4103:
			return RecordTableEnumerator.b("", 15);
		case 4105:
			return RecordTableEnumerator.b("", 15);
		case 4106:
			return RecordTableEnumerator.b("", 15);
		case 4108:
			return RecordTableEnumerator.b("", 15);
		case 5121:
			return RecordTableEnumerator.b("", 15);
		case 5124:
			return RecordTableEnumerator.b("", 15);
		case 5127:
			return RecordTableEnumerator.b("", 15);
		case 5129:
			return RecordTableEnumerator.b("", 15);
		case 5130:
			return RecordTableEnumerator.b("", 15);
		case 5132:
			return RecordTableEnumerator.b("", 15);
		case 6145:
			return RecordTableEnumerator.b("", 15);
		case 6153:
			return RecordTableEnumerator.b("", 15);
		case 6154:
			return RecordTableEnumerator.b("", 15);
		case 6156:
			return RecordTableEnumerator.b("", 15);
		case 7169:
			return RecordTableEnumerator.b("", 15);
		case 7177:
			return RecordTableEnumerator.b("", 15);
		case 7178:
			return RecordTableEnumerator.b("", 15);
		case 8193:
			return RecordTableEnumerator.b("", 15);
		case 8201:
			return RecordTableEnumerator.b("", 15);
		case 8202:
			return RecordTableEnumerator.b("", 15);
		case 9217:
			return RecordTableEnumerator.b("", 15);
		case 9225:
			return RecordTableEnumerator.b("", 15);
		case 9226:
			return RecordTableEnumerator.b("", 15);
		case 10241:
			return RecordTableEnumerator.b("", 15);
		case 10249:
			return RecordTableEnumerator.b("", 15);
		case 10250:
			return RecordTableEnumerator.b("", 15);
		case 11265:
			return RecordTableEnumerator.b("", 15);
		case 11273:
			return RecordTableEnumerator.b("", 15);
		case 11274:
			return RecordTableEnumerator.b("", 15);
		case 12289:
			return RecordTableEnumerator.b("", 15);
		case 12297:
			return RecordTableEnumerator.b("", 15);
		case 12298:
			return RecordTableEnumerator.b("", 15);
		case 13313:
			return RecordTableEnumerator.b("", 15);
		case 13321:
			return RecordTableEnumerator.b("", 15);
		case 13322:
			return RecordTableEnumerator.b("", 15);
		case 14337:
			return RecordTableEnumerator.b("", 15);
		case 14346:
			return RecordTableEnumerator.b("", 15);
		case 15361:
			return RecordTableEnumerator.b("", 15);
		case 15370:
			return RecordTableEnumerator.b("", 15);
		case 16385:
			return RecordTableEnumerator.b("", 15);
		case 16393:
			return RecordTableEnumerator.b("", 15);
		case 16394:
			return RecordTableEnumerator.b("", 15);
		case 17418:
			return RecordTableEnumerator.b("", 15);
		case 18442:
			return RecordTableEnumerator.b("", 15);
		case 19466:
			return RecordTableEnumerator.b("", 15);
		case 20490:
			return RecordTableEnumerator.b("", 15);
		case 31748:
			return RecordTableEnumerator.b("", 15);
		// Reached for every id without a case, including 0. Because LookupLcid and ToLcid return 0
		// on no match, chaining either of them into this method can produce null.
		default:
			return null;
		}
	}

	/// <summary>
	/// Translates a LocaleCode into one full id through a switch; codes with no case leave the
	/// switch and get 0. The map is not one-to-one: LatinAmerica and UnitedStates both give 1033,
	/// so FromLcid(ToLcid(LocaleCode.LatinAmerica)) returns UnitedStates.
	/// </summary>
	public static Int16 ToLcid(LocaleCode code)
	{
		switch (code)
		{
		case LocaleCode.UnitedStates:
			return 1033;
		case LocaleCode.Canada:
			return 4105;
		case LocaleCode.LatinAmerica:
			return 1033;
		case LocaleCode.Russia:
			return 1049;
		case LocaleCode.Egypt:
			return 3073;
		case LocaleCode.Greece:
			return 1032;
		case LocaleCode.Netherlands:
			return 1043;
		case LocaleCode.Belgium:
			return 2067;
		case LocaleCode.France:
			return 1036;
		case LocaleCode.Spain:
			return 3082;
		case LocaleCode.Hungary:
			return 1038;
		case LocaleCode.Italy:
			return 1040;
		case LocaleCode.Switzerland:
			return 2055;
		case LocaleCode.Austria:
			return 3079;
		case LocaleCode.UnitedKingdom:
			return 2057;
		case LocaleCode.Denmark:
			return 1030;
		case LocaleCode.Sweden:
			return 1053;
		case LocaleCode.Norway:
			return 1044;
		case LocaleCode.Poland:
			return 1045;
		case LocaleCode.Germany:
			return 1031;
		case LocaleCode.Mexico:
			return 2058;
		case LocaleCode.Brazil:
			return 1046;
		case LocaleCode.Australia:
			return 3081;
		case LocaleCode.NewZealand:
			return 5129;
		case LocaleCode.Thailand:
			return 1054;
		case LocaleCode.Japan:
			return 1041;
		case LocaleCode.Korea:
			return 1042;
		case LocaleCode.Vietnam:
			return 1066;
		case LocaleCode.China:
			return 2052;
		case LocaleCode.Turkey:
			return 1055;
		case LocaleCode.India:
			return 16393;
		case LocaleCode.Algeria:
			return 5121;
		case LocaleCode.Morocco:
			return 6145;
		case LocaleCode.Libya:
			return 4097;
		case LocaleCode.Portugal:
			return 2070;
		case LocaleCode.Iceland:
			return 1039;
		case LocaleCode.Finland:
			return 1035;
		case LocaleCode.CzechRepublic:
			return 1029;
		case LocaleCode.Taiwan:
			return 1028;
		case LocaleCode.Lebanon:
			return 12289;
		case LocaleCode.Jordan:
			return 11265;
		case LocaleCode.Syria:
			return 10241;
		case LocaleCode.Iraq:
			return 2049;
		case LocaleCode.Kuwait:
			return 13313;
		case LocaleCode.SaudiArabia:
			return 1025;
		case LocaleCode.UnitedArabEmirates:
			return 14337;
		case LocaleCode.Israel:
			return 1037;
		case LocaleCode.Qatar:
			return 16385;
		case LocaleCode.Iran:
			return 1065;
		}
		// Zero is the not-found value shared with LookupLcid. FromLcid has no case for it and
		// turns it into LocaleCode.None.
		return 0;
	}

	/// <summary>
	/// Reverse switch over full ids only. Bare primary ids such as 9 or 12, and full ids missing
	/// from the table such as 3084, fall through to LocaleCode.None. Example: 4105 gives Canada,
	/// and ToLcid(Canada) gives 4105 back; 1033 gives UnitedStates, never LatinAmerica.
	/// </summary>
	public static LocaleCode FromLcid(Int16 lcid)
	{
		switch (lcid)
		{
		case 1025:
			return LocaleCode.SaudiArabia;
		case 1028:
			return LocaleCode.Taiwan;
		case 1029:
			return LocaleCode.CzechRepublic;
		case 1030:
			return LocaleCode.Denmark;
		case 1031:
			return LocaleCode.Germany;
		case 1032:
			return LocaleCode.Greece;
		case 1033:
			return LocaleCode.UnitedStates;
		case 1035:
			return LocaleCode.Finland;
		case 1036:
			return LocaleCode.France;
		case 1037:
			return LocaleCode.Israel;
		case 1038:
			return LocaleCode.Hungary;
		case 1039:
			return LocaleCode.Iceland;
		case 1040:
			return LocaleCode.Italy;
		case 1041:
			return LocaleCode.Japan;
		case 1042:
			return LocaleCode.Korea;
		case 1043:
			return LocaleCode.Netherlands;
		case 1044:
			return LocaleCode.Norway;
		case 1045:
			return LocaleCode.Poland;
		case 1046:
			return LocaleCode.Brazil;
		case 1049:
			return LocaleCode.Russia;
		case 1053:
			return LocaleCode.Sweden;
		case 1054:
			return LocaleCode.Thailand;
		case 1055:
			return LocaleCode.Turkey;
		case 1065:
			return LocaleCode.Iran;
		case 1066:
			return LocaleCode.Vietnam;
		case 2049:
			return LocaleCode.Iraq;
		case 2052:
			return LocaleCode.China;
		case 2055:
			return LocaleCode.Switzerland;
		case 2057:
			return LocaleCode.UnitedKingdom;
		case 2058:
			return LocaleCode.Mexico;
		case 2067:
			return LocaleCode.Belgium;
		case 2070:
			return LocaleCode.Portugal;
		case 3073:
			return LocaleCode.Egypt;
		case 3079:
			return LocaleCode.Austria;
		case 3081:
			return LocaleCode.Australia;
		case 3082:
			return LocaleCode.Spain;
		case 4097:
			return LocaleCode.Libya;
		case 4105:
			return LocaleCode.Canada;
		case 5121:
			return LocaleCode.Algeria;
		case 5129:
			return LocaleCode.NewZealand;
		case 6145:
			return LocaleCode.Morocco;
		case 10241:
			return LocaleCode.Syria;
		case 11265:
			return LocaleCode.Jordan;
		case 12289:
			return LocaleCode.Lebanon;
		case 13313:
			return LocaleCode.Kuwait;
		case 14337:
			return LocaleCode.UnitedArabEmirates;
		case 16385:
			return LocaleCode.Qatar;
		case 16393:
			return LocaleCode.India;
		}
		return LocaleCode.None;
	}

	/// <summary>
	/// The Int16 is widened to int and then masked with 0xFFFF, which turns a negative id into its
	/// unsigned 16-bit value (for example, -2048 into 63488), so CultureInfo never receives a
	/// negative number. The true argument asks CultureInfo to use user-selected settings where they
	/// apply. The constructor throws for an id it does not know, and this method does not catch
	/// that.
	/// </summary>
	public static CultureInfo CreateCulture(Int16 lcid)
	{
		return new CultureInfo((int)(lcid & 0xFFFF), true);
	}

	/// <summary>
	/// Splits the culture's name on hyphens and passes the pieces to LookupLcid as language,
	/// country and variant, in that order. Example: "fr-CA" gives ("fr", "CA", null) and then 3084.
	/// The invariant culture's empty name gives the single part "", so LookupLcid sees an empty
	/// language and returns 0. In a three-part name such as "zh-Hant-TW", the middle piece "Hant"
	/// goes in as the country and "TW" as the variant; anything past a third hyphen is dropped.
	/// </summary>
	public static Int16 GetLcid(CultureInfo culture)
	{
		// String.Split returns at least one element, so parts[0] exists even for an empty name.
		// The length checks guard only the optional second and third pieces.
		String[] parts = culture.Name.Split(new Char[1] { '-' });
		return LookupLcid(parts[0], parts.Length > 1 ? parts[1] : null, (parts.Length > 2) ? parts[2] : null);
	}

	/// <summary>
	/// Resolves language, country and variant strings to an id in two stages. A non-empty country
	/// is matched first, and its branch returns at once, sometimes refined by language or variant.
	/// Only when the country is missing, empty or unmatched does the language alone decide. Tests
	/// run top to bottom and the first equal string wins. Example: ("en", "fr", null) uppercases
	/// the country to "FR" and returns 1036 without looking at "en".
	/// </summary>
	public static Int16 LookupLcid(String language, String country, String variant)
	{
		// A null country and an empty one both skip straight to the language stage, so ("de", "",
		// null) and ("de", null, null) both return 7.
		if (country != null && !country.Equals(""))
		{
			// Uppercasing lets callers pass "us" or "US". The parameterless ToUpper follows the
			// current culture's casing rules, and the uppercased copy replaces the argument for
			// every later comparison.
			country = country.ToUpper();
			if (country.Equals("AE"))
			{
				return 14337;
			}
			if (country.Equals(RecordTableEnumerator.b("", 18)))
			{
				return 1052;
			}
			if (country.Equals(RecordTableEnumerator.b("", 18)))
			{
				return 1067;
			}
			if (country.Equals("AR"))
			{
				return 11274;
			}
			if (country.Equals("AT"))
			{
				return 3079;
			}
			if (country.Equals("AU"))
			{
				return 3081;
			}
			// One of the branches where the variant, not the language, picks the result. A
			// matching lowercased variant gives 2092; anything else, null included, gives 1068.
			// Both ids are in the 44 group.
			if (country.Equals(RecordTableEnumerator.b("", 18)))
			{
				if (variant != null && variant.ToLower().Equals(RecordTableEnumerator.b("", 18)))
				{
					return 2092;
				}
				return 1068;
			}
			// Country branches that test the language return their default for every other
			// language, null included. ("nl", "BE") and (null, "BE") both give 2067; only "fr", in
			// any letter case, gives 2060.
			if (country.Equals("BE"))
			{
				if (language != null && language.ToLower().Equals("fr"))
				{
					return 2060;
				}
				return 2067;
			}
			if (country.Equals(RecordTableEnumerator.b("", 18)))
			{
				return 1026;
			}
			if (country.Equals("BH"))
			{
				return 15361;
			}
			if (country.Equals(RecordTableEnumerator.b("", 18)))
			{
				return 2110;
			}
			if (country.Equals("BO"))
			{
				return 16394;
			}
			if (country.Equals("BR"))
			{
				return 1046;
			}
			if (country.Equals(RecordTableEnumerator.b("", 18)))
			{
				return 1059;
			}
			if (country.Equals("BZ"))
			{
				return 10249;
			}
			// Same pattern as BE: French picks 3084 from the 12 group, and any other language
			// picks 4105 from the 9 group. 4105 is also what ToLcid gives for Canada.
			if (country.Equals("CA"))
			{
				if (language != null && language.ToLower().Equals("fr"))
				{
					return 3084;
				}
				return 4105;
			}
			if (country.Equals("CB"))
			{
				return 9225;
			}
			// Lowercases the language once and tests it against two values; German or any other
			// language falls through to 2055. The lowered value stays in language, but this branch
			// always returns before the language stage reads it.
			if (country.Equals("CH"))
			{
				if (language != null)
				{
					language = language.ToLower();
					if (language.Equals("fr"))
					{
						return 4108;
					}
					if (language.Equals("it"))
					{
						return 2064;
					}
				}
				return 2055;
			}
			if (country.Equals(RecordTableEnumerator.b("", 18)))
			{
				return 4;
			}
			if (country.Equals(RecordTableEnumerator.b("", 18)))
			{
				return 31748;
			}
			if (country.Equals("CL"))
			{
				return 13322;
			}
			if (country.Equals("CN"))
			{
				return 2052;
			}
			if (country.Equals("CO"))
			{
				return 9226;
			}
			if (country.Equals("CR"))
			{
				return 5130;
			}
			if (country.Equals(RecordTableEnumerator.b("", 18)))
			{
				return 1029;
			}
			if (country.Equals("DE"))
			{
				return 1031;
			}
			if (country.Equals(RecordTableEnumerator.b("", 18)))
			{
				return 1030;
			}
			if (country.Equals("DO"))
			{
				return 7178;
			}
			if (country.Equals("DZ"))
			{
				return 5121;
			}
			if (country.Equals("EC"))
			{
				return 12298;
			}
			if (country.Equals(RecordTableEnumerator.b("", 18)))
			{
				return 1061;
			}
			if (country.Equals("EG"))
			{
				return 3073;
			}
			// Spain tests three language values in order, with "eu" giving 1069. A language that
			// matches none of them, such as "es", leaves the branch with 3082.
			if (country.Equals("ES"))
			{
				if (language != null)
				{
					language = language.ToLower();
					if (language.Equals(RecordTableEnumerator.b("", 18)))
					{
						return 1027;
					}
					if (language.Equals("eu"))
					{
						return 1069;
					}
					if (language.Equals(RecordTableEnumerator.b("", 18)))
					{
						return 1110;
					}
				}
				return 3082;
			}
			// Swedish in Finland gives 2077 from the 29 group; every other language, null
			// included, gives 1035.
			if (country.Equals("FI"))
			{
				if (language != null && language.ToLower().Equals("sv"))
				{
					return 2077;
				}
				return 1035;
			}
			if (country.Equals(RecordTableEnumerator.b("", 18)))
			{
				return 1080;
			}
			if (country.Equals("FR"))
			{
				return 1036;
			}
			if (country.Equals("GB"))
			{
				return 2057;
			}
			if (country.Equals(RecordTableEnumerator.b("", 18)))
			{
				return 1079;
			}
			if (country.Equals(RecordTableEnumerator.b("", 18)))
			{
				return 1032;
			}
			if (country.Equals("GT"))
			{
				return 4106;
			}
			if (country.Equals("HK"))
			{
				return 3076;
			}
			if (country.Equals("HN"))
			{
				return 18442;
			}
			if (country.Equals("BA"))
			{
				return 1050;
			}
			if (country.Equals(RecordTableEnumerator.b("", 18)))
			{
				return 1038;
			}
			if (country.Equals(RecordTableEnumerator.b("", 18)))
			{
				return 1057;
			}
			if (country.Equals("IE"))
			{
				return 6153;
			}
			if (country.Equals(RecordTableEnumerator.b("", 18)))
			{
				return 1037;
			}
			// India refines by language through nine tests, with "hi" giving 1081 among them. An
			// unmatched or null language ends at 16393, the id ToLcid gives for LocaleCode.India.
			if (country.Equals("IN"))
			{
				if (language != null)
				{
					language = language.ToLower();
					if (language.Equals(RecordTableEnumerator.b("", 18)))
					{
						return 1095;
					}
					if (language.Equals("hi"))
					{
						return 1081;
					}
					if (language.Equals(RecordTableEnumerator.b("", 18)))
					{
						return 1099;
					}
					if (language.Equals(RecordTableEnumerator.b("", 18)))
					{
						return 1111;
					}
					if (language.Equals(RecordTableEnumerator.b("", 18)))
					{
						return 1102;
					}
					if (language.Equals(RecordTableEnumerator.b("", 18)))
					{
						return 1094;
					}
					if (language.Equals(RecordTableEnumerator.b("", 18)))
					{
						return 1103;
					}
					if (language.Equals(RecordTableEnumerator.b("", 18)))
					{
						return 1097;
					}
					if (language.Equals(RecordTableEnumerator.b("", 18)))
					{
						return 1098;
					}
				}
				return 16393;
			}
			// These country tests return the same ids, in the same order, as the language tests in
			// the IN branch above. They are reached only when the country is something other than
			// "IN".
			if (country.Equals(RecordTableEnumerator.b("", 18)))
			{
				return 1095;
			}
			if (country.Equals(RecordTableEnumerator.b("", 18)))
			{
				return 1081;
			}
			if (country.Equals(RecordTableEnumerator.b("", 18)))
			{
				return 1099;
			}
			if (country.Equals(RecordTableEnumerator.b("", 18)))
			{
				return 1111;
			}
			if (country.Equals(RecordTableEnumerator.b("", 18)))
			{
				return 1102;
			}
			if (country.Equals(RecordTableEnumerator.b("", 18)))
			{
				return 1094;
			}
			if (country.Equals(RecordTableEnumerator.b("", 18)))
			{
				return 1103;
			}
			if (country.Equals(RecordTableEnumerator.b("", 18)))
			{
				return 1097;
			}
			if (country.Equals(RecordTableEnumerator.b("", 18)))
			{
				return 1098;
			}
			if (country.Equals("IQ"))
			{
				return 2049;
			}
			if (country.Equals(RecordTableEnumerator.b("", 18)))
			{
				return 1065;
			}
			if (country.Equals(RecordTableEnumerator.b("", 18)))
			{
				return 1039;
			}
			if (country.Equals("IT"))
			{
				return 1040;
			}
			if (country.Equals("JM"))
			{
				return 8201;
			}
			if (country.Equals("JO"))
			{
				return 11265;
			}
			if (country.Equals(RecordTableEnumerator.b("", 18)))
			{
				return 1041;
			}
			if (country.Equals(RecordTableEnumerator.b("", 18)))
			{
				return 1089;
			}
			if (country.Equals(RecordTableEnumerator.b("", 18)))
			{
				return 1088;
			}
			if (country.Equals(RecordTableEnumerator.b("", 18)))
			{
				return 1042;
			}
			if (country.Equals("KW"))
			{
				return 13313;
			}
			if (country.Equals(RecordTableEnumerator.b("", 18)))
			{
				return 1087;
			}
			if (country.Equals("LB"))
			{
				return 12289;
			}
			if (country.Equals("LI"))
			{
				return 5127;
			}
			if (country.Equals(RecordTableEnumerator.b("", 18)))
			{
				return 1063;
			}
			// Luxembourg: French gives 5132 from the 12 group; every other language gives 4103
			// from the 7 group.
			if (country.Equals("LU"))
			{
				if (language != null && language.ToLower().Equals("fr"))
				{
					return 5132;
				}
				return 4103;
			}
			if (country.Equals(RecordTableEnumerator.b("", 18)))
			{
				return 1062;
			}
			if (country.Equals("LY"))
			{
				return 4097;
			}
			if (country.Equals("MA"))
			{
				return 6145;
			}
			if (country.Equals("MC"))
			{
				return 6156;
			}
			if (country.Equals(RecordTableEnumerator.b("", 18)))
			{
				return 1071;
			}
			if (country.Equals(RecordTableEnumerator.b("", 18)))
			{
				return 1104;
			}
			if (country.Equals("MO"))
			{
				return 5124;
			}
			if (country.Equals(RecordTableEnumerator.b("", 18)))
			{
				return 1125;
			}
			if (country.Equals("MX"))
			{
				return 2058;
			}
			if (country.Equals(RecordTableEnumerator.b("", 18)))
			{
				return 1086;
			}
			if (country.Equals("NI"))
			{
				return 19466;
			}
			if (country.Equals(RecordTableEnumerator.b("", 18)))
			{
				return 1043;
			}
			// Norway tests one lowercased language value, which gives 2068; anything else returns
			// 1044. 1044 is also what the language-only stage returns for "no".
			if (country.Equals("NO"))
			{
				if (language != null && language.ToLower().Equals(RecordTableEnumerator.b("", 18)))
				{
					return 2068;
				}
				return 1044;
			}
			if (country.Equals("NZ"))
			{
				return 5129;
			}
			if (country.Equals("OM"))
			{
				return 8193;
			}
			if (country.Equals("PA"))
			{
				return 6154;
			}
			if (country.Equals("PE"))
			{
				return 10250;
			}
			if (country.Equals("PH"))
			{
				return 13321;
			}
			if (country.Equals(RecordTableEnumerator.b("", 18)))
			{
				return 1056;
			}
			if (country.Equals(RecordTableEnumerator.b("", 18)))
			{
				return 1045;
			}
			if (country.Equals("PR"))
			{
				return 20490;
			}
			if (country.Equals("PT"))
			{
				return 2070;
			}
			if (country.Equals("PY"))
			{
				return 15370;
			}
			if (country.Equals("QA"))
			{
				return 16385;
			}
			if (country.Equals(RecordTableEnumerator.b("", 18)))
			{
				return 1048;
			}
			if (country.Equals(RecordTableEnumerator.b("", 18)))
			{
				if (language != null && language.ToLower().Equals(RecordTableEnumerator.b("", 18)))
				{
					return 1092;
				}
				return 1049;
			}
			if (country.Equals(RecordTableEnumerator.b("", 18)))
			{
				return 1025;
			}
			if (country.Equals(RecordTableEnumerator.b("", 18)))
			{
				return 1053;
			}
			if (country.Equals("SG"))
			{
				return 4100;
			}
			if (country.Equals(RecordTableEnumerator.b("", 18)))
			{
				return 1060;
			}
			if (country.Equals(RecordTableEnumerator.b("", 18)))
			{
				return 1051;
			}
			// A matching lowercased variant gives 3098, otherwise the result is 2074; the language
			// plays no part in this branch.
			if (country.Equals("YU"))
			{
				if (variant != null && variant.ToLower().Equals(RecordTableEnumerator.b("", 18)))
				{
					return 3098;
				}
				return 2074;
			}
			if (country.Equals("SV"))
			{
				return 17418;
			}
			if (country.Equals(RecordTableEnumerator.b("", 18)))
			{
				if (language != null && language.ToLower().Equals(RecordTableEnumerator.b("", 18)))
				{
					return 10241;
				}
				return 1114;
			}
			if (country.Equals(RecordTableEnumerator.b("", 18)))
			{
				return 1054;
			}
			if (country.Equals(RecordTableEnumerator.b("", 18)))
			{
				return 7169;
			}
			if (country.Equals(RecordTableEnumerator.b("", 18)))
			{
				return 1055;
			}
			if (country.Equals("TT"))
			{
				return 11273;
			}
			if (country.Equals("TW"))
			{
				return 1028;
			}
			if (country.Equals(RecordTableEnumerator.b("", 18)))
			{
				return 1058;
			}
			if (country.Equals("US"))
			{
				return 1033;
			}
			if (country.Equals("UY"))
			{
				return 14346;
			}
			if (country.Equals(RecordTableEnumerator.b("", 18)))
			{
				if (variant != null && variant.ToLower().Equals(RecordTableEnumerator.b("", 18)))
				{
					return 2115;
				}
				return 1091;
			}
			if (country.Equals("VE"))
			{
				return 8202;
			}
			if (country.Equals(RecordTableEnumerator.b("", 18)))
			{
				return 1066;
			}
			if (country.Equals(RecordTableEnumerator.b("", 18)))
			{
				return 9217;
			}
			// Afrikaans in South Africa gives 1078 from the 54 group; any other language gives
			// 7177 from the 9 group.
			if (country.Equals("ZA"))
			{
				if (language != null && language.ToLower().Equals("af"))
				{
					return 1078;
				}
				return 7177;
			}
			if (country.Equals(RecordTableEnumerator.b("", 18)))
			{
				return 12297;
			}
		}
		// Reached when there was no country or no country branch matched. An absent or empty
		// language gives 0, the same value as the final not-found return, so callers cannot tell
		// the two cases apart.
		if (language == null || language.Equals(""))
		{
			return 0;
		}
		// Lowercased once, so every test below ignores letter case just as the country tests do.
		// Most matches return a bare primary id below 256; for example, "de" gives 7 and "fr"
		// gives 12.
		language = language.ToLower();
		if (language.Equals("af"))
		{
			return 54;
		}
		if (language.Equals("ar"))
		{
			return 1;
		}
		if (language.Equals(RecordTableEnumerator.b("", 18)))
		{
			return 44;
		}
		if (language.Equals(RecordTableEnumerator.b("", 18)))
		{
			return 35;
		}
		if (language.Equals("bg"))
		{
			return 2;
		}
		if (language.Equals(RecordTableEnumerator.b("", 18)))
		{
			return 3;
		}
		if (language.Equals("cs"))
		{
			return 5;
		}
		if (language.Equals("da"))
		{
			return 6;
		}
		if (language.Equals("de"))
		{
			return 7;
		}
		if (language.Equals(RecordTableEnumerator.b("", 18)))
		{
			return 101;
		}
		if (language.Equals("el"))
		{
			return 8;
		}
		// Gives the bare id 9, which IsLocaleIdSupported accepts. FromLcid maps 9 to
		// LocaleCode.None because its switch lists only full ids.
		if (language.Equals("en"))
		{
			return 9;
		}
		if (language.Equals("es"))
		{
			return 10;
		}
		if (language.Equals("et"))
		{
			return 37;
		}
		if (language.Equals("eu"))
		{
			return 45;
		}
		if (language.Equals(RecordTableEnumerator.b("", 18)))
		{
			return 56;
		}
		if (language.Equals(RecordTableEnumerator.b("", 18)))
		{
			return 41;
		}
		if (language.Equals("fi"))
		{
			return 11;
		}
		if (language.Equals("fr"))
		{
			return 12;
		}
		if (language.Equals(RecordTableEnumerator.b("", 18)))
		{
			return 86;
		}
		if (language.Equals(RecordTableEnumerator.b("", 18)))
		{
			return 71;
		}
		if (language.Equals("he"))
		{
			return 13;
		}
		if (language.Equals("hi"))
		{
			return 57;
		}
		if (language.Equals("sz"))
		{
			return 26;
		}
		if (language.Equals("hu"))
		{
			return 14;
		}
		if (language.Equals(RecordTableEnumerator.b("", 18)))
		{
			return 43;
		}
		if (language.Equals("id"))
		{
			return 33;
		}
		if (language.Equals("is"))
		{
			return 15;
		}
		if (language.Equals("it"))
		{
			return 16;
		}
		if (language.Equals("ja"))
		{
			return 17;
		}
		if (language.Equals(RecordTableEnumerator.b("", 18)))
		{
			return 55;
		}
		if (language.Equals(RecordTableEnumerator.b("", 18)))
		{
			return 63;
		}
		if (language.Equals(RecordTableEnumerator.b("", 18)))
		{
			return 75;
		}
		if (language.Equals("ko"))
		{
			return 18;
		}
		if (language.Equals(RecordTableEnumerator.b("", 18)))
		{
			return 87;
		}
		if (language.Equals(RecordTableEnumerator.b("", 18)))
		{
			return 64;
		}
		if (language.Equals("lv"))
		{
			return 38;
		}
		if (language.Equals(RecordTableEnumerator.b("", 18)))
		{
			return 39;
		}
		if (language.Equals("mk"))
		{
			return 47;
		}
		if (language.Equals(RecordTableEnumerator.b("", 18)))
		{
			return 62;
		}
		if (language.Equals(RecordTableEnumerator.b("", 18)))
		{
			return 78;
		}
		if (language.Equals(RecordTableEnumerator.b("", 18)))
		{
			return 80;
		}
		if (language.Equals(RecordTableEnumerator.b("", 18)))
		{
			return 20;
		}
		// A few language matches return a full id instead of a bare one: "no" gives 1044 here, and
		// further down "sr" gives 3098, "zh" 2052 and "zu" 1077. Such results already carry a
		// region, so FromLcid turns 1044 into Norway and 2052 into China.
		if (language.Equals("no"))
		{
			return 1044;
		}
		if (language.Equals("nl"))
		{
			return 19;
		}
		if (language.Equals(RecordTableEnumerator.b("", 18)))
		{
			return 2068;
		}
		if (language.Equals(RecordTableEnumerator.b("", 18)))
		{
			return 70;
		}
		if (language.Equals("pl"))
		{
			return 21;
		}
		if (language.Equals("pt"))
		{
			return 22;
		}
		if (language.Equals("ro"))
		{
			return 24;
		}
		if (language.Equals("ru"))
		{
			return 25;
		}
		if (language.Equals(RecordTableEnumerator.b("", 18)))
		{
			return 79;
		}
		if (language.Equals("sk"))
		{
			return 27;
		}
		if (language.Equals("sl"))
		{
			return 36;
		}
		if (language.Equals("sq"))
		{
			return 28;
		}
		if (language.Equals("sr"))
		{
			return 3098;
		}
		if (language.Equals("sv"))
		{
			return 29;
		}
		if (language.Equals(RecordTableEnumerator.b("", 18)))
		{
			return 65;
		}
		if (language.Equals(RecordTableEnumerator.b("", 18)))
		{
			return 90;
		}
		if (language.Equals(RecordTableEnumerator.b("", 18)))
		{
			return 73;
		}
		if (language.Equals(RecordTableEnumerator.b("", 18)))
		{
			return 74;
		}
		if (language.Equals("th"))
		{
			return 30;
		}
		if (language.Equals("tr"))
		{
			return 31;
		}
		if (language.Equals(RecordTableEnumerator.b("", 18)))
		{
			return 68;
		}
		if (language.Equals("uk"))
		{
			return 34;
		}
		if (language.Equals("ur"))
		{
			return 32;
		}
		if (language.Equals(RecordTableEnumerator.b("", 18)))
		{
			return 67;
		}
		if (language.Equals("vi"))
		{
			return 42;
		}
		if (language.Equals("zh"))
		{
			return 2052;
		}
		if (language.Equals("zu"))
		{
			return 1077;
		}
		// Unknown languages end here with 0. CreateCulture would pass that on unchanged,
		// GetCultureName turns it into null, and FromLcid turns it into LocaleCode.None.
		return 0;
	}
}
