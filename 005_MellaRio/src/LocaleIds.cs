/*
 * Maps between 16-bit locale codes, locale name strings, SymbolCode values and .NET CultureInfo
 * objects. The short constants name the codes. IsValidLcid, IsSupportedLcid and SameLowByte
 * classify a code either by exact value or by its low 8 bits. GetLocaleName takes its names from
 * FilePassRecord.b, and ParseLcid compares its input against strings from the same helper.
 * CultureToLcid splits a culture name on hyphens and passes the parts to ParseLcid, while
 * LcidToCulture builds a culture from a code; SymbolToLcid and LcidToSymbol are paired lookup
 * tables. Every member is constant or static, so there is no shared state and no required call
 * order; unmatched input gives 0, null or SymbolCode 0.
 */
using System;
using System.Globalization;
using MellaRio.Core.Parser.Biff_Records;

/// <summary>
/// Has no instance members, so nothing needs to be created before calling it. Each constant's name
/// simply repeats its value.
/// </summary>
internal class LocaleIds
{
	/// <summary>
	/// Zero is also what ParseLcid and SymbolToLcid return when nothing matches, and GetLocaleName
	/// has no case for it, so its name is null.
	/// </summary>
	public const short Code0 = 0;

	/// <summary>
	/// As 16-bit patterns, -2048 is 0xF800 and -3072 is 0xF400. Both have a low byte of 0, so
	/// SameLowByte treats them as matching Code0, and LcidToCulture masks them to 63488 and 62464.
	/// </summary>
	public const short CodeMinus2048 = -2048;

	public const short CodeMinus3072 = -3072;

	/// <summary>
	/// Most constants come in groups: a value below 256 followed by larger values that share its
	/// low byte. For example, 1078 = 1024 + 54, which is the relation SameLowByte tests.
	/// </summary>
	public const short Code54 = 54;

	public const short Code1078 = 1078;

	/// <summary>
	/// Each of the sixteen values from Code14337 to Code9217 has low byte 1; for example, 14337 =
	/// 14 * 1024 + 1 and 10241 = 10 * 1024 + 1.
	/// </summary>
	public const short Code1 = 1;

	public const short Code14337 = 14337;

	public const short Code15361 = 15361;

	public const short Code5121 = 5121;

	public const short Code3073 = 3073;

	public const short Code2049 = 2049;

	public const short Code11265 = 11265;

	public const short Code13313 = 13313;

	public const short Code12289 = 12289;

	public const short Code4097 = 4097;

	public const short Code6145 = 6145;

	public const short Code8193 = 8193;

	public const short Code16385 = 16385;

	public const short Code1025 = 1025;

	public const short Code10241 = 10241;

	public const short Code7169 = 7169;

	public const short Code9217 = 9217;

	/// <summary>
	/// 2092 = 2 * 1024 + 44 and 1068 = 1024 + 44. One region branch of ParseLcid picks between
	/// these two by script.
	/// </summary>
	public const short Code44 = 44;

	public const short Code2092 = 2092;

	public const short Code1068 = 1068;

	public const short Code35 = 35;

	public const short Code1059 = 1059;

	public const short Code2 = 2;

	public const short Code1026 = 1026;

	public const short Code3 = 3;

	public const short Code1027 = 1027;

	public const short Code5 = 5;

	public const short Code1029 = 1029;

	public const short Code6 = 6;

	public const short Code1030 = 1030;

	public const short Code7 = 7;

	public const short Code3079 = 3079;

	public const short Code2055 = 2055;

	public const short Code1031 = 1031;

	public const short Code5127 = 5127;

	public const short Code4103 = 4103;

	public const short Code101 = 101;

	public const short Code1125 = 1125;

	public const short Code8 = 8;

	public const short Code1032 = 1032;

	/// <summary>
	/// Code9 and the values after it up to Code12297 all have low byte 9. IsValidLcid accepts all
	/// of them except 16393 = 16 * 1024 + 9.
	/// </summary>
	public const short Code9 = 9;

	public const short Code3081 = 3081;

	public const short Code10249 = 10249;

	public const short Code4105 = 4105;

	public const short Code9225 = 9225;

	public const short Code2057 = 2057;

	public const short Code6153 = 6153;

	public const short Code16393 = 16393;

	public const short Code8201 = 8201;

	public const short Code5129 = 5129;

	public const short Code13321 = 13321;

	public const short Code11273 = 11273;

	public const short Code1033 = 1033;

	public const short Code7177 = 7177;

	public const short Code12297 = 12297;

	/// <summary>
	/// Code10 is followed by nineteen values with low byte 10. They reach 20490 = 20 * 1024 + 10,
	/// the largest constant apart from 31748.
	/// </summary>
	public const short Code10 = 10;

	public const short Code11274 = 11274;

	public const short Code16394 = 16394;

	public const short Code13322 = 13322;

	public const short Code9226 = 9226;

	public const short Code5130 = 5130;

	public const short Code7178 = 7178;

	public const short Code12298 = 12298;

	public const short Code3082 = 3082;

	public const short Code4106 = 4106;

	public const short Code18442 = 18442;

	public const short Code2058 = 2058;

	public const short Code19466 = 19466;

	public const short Code6154 = 6154;

	public const short Code10250 = 10250;

	public const short Code20490 = 20490;

	public const short Code15370 = 15370;

	public const short Code17418 = 17418;

	public const short Code14346 = 14346;

	public const short Code8202 = 8202;

	public const short Code37 = 37;

	public const short Code1061 = 1061;

	public const short Code45 = 45;

	public const short Code1069 = 1069;

	public const short Code56 = 56;

	public const short Code1080 = 1080;

	public const short Code41 = 41;

	public const short Code1065 = 1065;

	public const short Code11 = 11;

	public const short Code1035 = 1035;

	public const short Code12 = 12;

	public const short Code2060 = 2060;

	public const short Code3084 = 3084;

	public const short Code1036 = 1036;

	public const short Code5132 = 5132;

	public const short Code6156 = 6156;

	public const short Code4108 = 4108;

	public const short Code86 = 86;

	public const short Code1110 = 1110;

	public const short Code71 = 71;

	public const short Code1095 = 1095;

	public const short Code13 = 13;

	public const short Code1037 = 1037;

	public const short Code57 = 57;

	public const short Code1081 = 1081;

	public const short Code26 = 26;

	public const short Code1050 = 1050;

	public const short Code14 = 14;

	public const short Code1038 = 1038;

	public const short Code43 = 43;

	public const short Code1067 = 1067;

	public const short Code33 = 33;

	public const short Code1057 = 1057;

	public const short Code15 = 15;

	public const short Code1039 = 1039;

	public const short Code16 = 16;

	public const short Code2064 = 2064;

	public const short Code1040 = 1040;

	public const short Code17 = 17;

	public const short Code1041 = 1041;

	public const short Code55 = 55;

	public const short Code1079 = 1079;

	public const short Code63 = 63;

	public const short Code1087 = 1087;

	public const short Code75 = 75;

	public const short Code1099 = 1099;

	public const short Code18 = 18;

	public const short Code1042 = 1042;

	public const short Code87 = 87;

	public const short Code1111 = 1111;

	public const short Code64 = 64;

	public const short Code1088 = 1088;

	public const short Code38 = 38;

	public const short Code1062 = 1062;

	public const short Code39 = 39;

	public const short Code1063 = 1063;

	public const short Code47 = 47;

	public const short Code1071 = 1071;

	public const short Code62 = 62;

	public const short Code2110 = 2110;

	public const short Code1086 = 1086;

	public const short Code78 = 78;

	public const short Code1102 = 1102;

	public const short Code80 = 80;

	public const short Code1104 = 1104;

	public const short Code20 = 20;

	public const short Code1044 = 1044;

	public const short Code19 = 19;

	public const short Code2067 = 2067;

	public const short Code1043 = 1043;

	public const short Code2068 = 2068;

	public const short Code70 = 70;

	public const short Code1094 = 1094;

	public const short Code21 = 21;

	public const short Code1045 = 1045;

	public const short Code22 = 22;

	public const short Code1046 = 1046;

	public const short Code2070 = 2070;

	public const short Code24 = 24;

	public const short Code1048 = 1048;

	public const short Code25 = 25;

	public const short Code1049 = 1049;

	public const short Code79 = 79;

	public const short Code1103 = 1103;

	public const short Code27 = 27;

	public const short Code1051 = 1051;

	public const short Code36 = 36;

	public const short Code1060 = 1060;

	public const short Code28 = 28;

	public const short Code1052 = 1052;

	public const short Code3098 = 3098;

	public const short Code2074 = 2074;

	public const short Code29 = 29;

	public const short Code2077 = 2077;

	public const short Code1053 = 1053;

	public const short Code65 = 65;

	public const short Code1089 = 1089;

	public const short Code90 = 90;

	public const short Code1114 = 1114;

	public const short Code73 = 73;

	public const short Code1097 = 1097;

	public const short Code74 = 74;

	public const short Code1098 = 1098;

	public const short Code30 = 30;

	public const short Code1054 = 1054;

	public const short Code31 = 31;

	public const short Code1055 = 1055;

	public const short Code68 = 68;

	public const short Code1092 = 1092;

	public const short Code34 = 34;

	public const short Code1058 = 1058;

	public const short Code32 = 32;

	public const short Code1056 = 1056;

	public const short Code67 = 67;

	public const short Code2115 = 2115;

	public const short Code1091 = 1091;

	public const short Code42 = 42;

	public const short Code1066 = 1066;

	/// <summary>
	/// 2052 = 2 * 1024 + 4 belongs with the Code4 group that follows. IsSupportedLcid accepts every
	/// value in that group; for example, 31748 = 31 * 1024 + 4.
	/// </summary>
	public const short Code2052 = 2052;

	public const short Code4 = 4;

	public const short Code31748 = 31748;

	public const short Code3076 = 3076;

	public const short Code5124 = 5124;

	public const short Code4100 = 4100;

	public const short Code1028 = 1028;

	/// <summary>
	/// 1077 = 1024 + 53. ParseLcid returns it only from its language-only stage, and GetLocaleName
	/// has a case for it.
	/// </summary>
	public const short Code1077 = 1077;

	/// <summary>
	/// Returns true for exactly fourteen values, 9 + 1024 * k with k from 0 to 13. Any other int
	/// gives false, including negatives and 16393 (k = 16).
	/// </summary>
	public static bool IsValidLcid(int lcid)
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
		}
		// Reached for every value not listed, so this is an exact-value check rather than a
		// low-byte test. For example, 17417 = 17 * 1024 + 9 has low byte 9 but is rejected.
		return false;
	}

	/// <summary>
	/// Accepts eleven exact values. Seven are the low-byte-4 codes 4, 1028, 2052, 3076, 4100, 5124
	/// and 31748. The other four are 17 and 18 and their counterparts 1041 = 1024 + 17 and 1042 =
	/// 1024 + 18.
	/// </summary>
	public static bool IsSupportedLcid(int lcid)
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
		}
		// Any other value returns false even when its low byte matches. For example, 6148 = 6 *
		// 1024 + 4 is rejected.
		return false;
	}

	/// <summary>
	/// Looks only at bits 0 to 7 of each code and ignores the upper bits that tell related codes
	/// apart.
	/// </summary>
	public static bool SameLowByte(short A_0, short A_1)
	{
		// Both shorts widen to int before masking, so a negative code keeps its low byte. -2048 &
		// 255 is 0, so it matches 0. 1033 & 255 and 2057 & 255 are both 9, giving true, while 1033
		// against 1041 compares 9 with 17 and gives false.
		return (A_0 & 255) == (A_1 & 255);
	}

	/// <summary>
	/// Each listed code returns whatever FilePassRecord.b("", 2) yields for that case. The switch
	/// only selects the case, so the text that comes back is decided by that helper.
	/// </summary>
	public static string GetLocaleName(short lcid)
	{
		// The switch tests the short value itself. As a result, 0 and the negative constants -2048
		// and -3072 match no case.
		switch (lcid)
		{
		case 1:
			return FilePassRecord.b("", 2);
		case 2:
			return FilePassRecord.b("", 2);
		case 3:
			return FilePassRecord.b("", 2);
		case 4:
			return FilePassRecord.b("", 2);
		case 5:
			return FilePassRecord.b("", 2);
		case 6:
			return FilePassRecord.b("", 2);
		case 7:
			return FilePassRecord.b("", 2);
		case 8:
			return FilePassRecord.b("", 2);
		case 9:
			return FilePassRecord.b("", 2);
		case 10:
			return FilePassRecord.b("", 2);
		case 11:
			return FilePassRecord.b("", 2);
		case 12:
			return FilePassRecord.b("", 2);
		case 13:
			return FilePassRecord.b("", 2);
		case 14:
			return FilePassRecord.b("", 2);
		case 15:
			return FilePassRecord.b("", 2);
		case 16:
			return FilePassRecord.b("", 2);
		case 17:
			return FilePassRecord.b("", 2);
		case 18:
			return FilePassRecord.b("", 2);
		case 19:
			return FilePassRecord.b("", 2);
		case 20:
			return FilePassRecord.b("", 2);
		case 21:
			return FilePassRecord.b("", 2);
		case 22:
			return FilePassRecord.b("", 2);
		case 24:
			return FilePassRecord.b("", 2);
		case 25:
			return FilePassRecord.b("", 2);
		case 26:
			return FilePassRecord.b("", 2);
		case 27:
			return FilePassRecord.b("", 2);
		case 28:
			return FilePassRecord.b("", 2);
		case 29:
			return FilePassRecord.b("", 2);
		case 30:
			return FilePassRecord.b("", 2);
		case 31:
			return FilePassRecord.b("", 2);
		case 32:
			return FilePassRecord.b("", 2);
		case 33:
			return FilePassRecord.b("", 2);
		case 34:
			return FilePassRecord.b("", 2);
		case 35:
			return FilePassRecord.b("", 2);
		case 36:
			return FilePassRecord.b("", 2);
		case 37:
			return FilePassRecord.b("", 2);
		case 38:
			return FilePassRecord.b("", 2);
		case 39:
			return FilePassRecord.b("", 2);
		case 41:
			return FilePassRecord.b("", 2);
		case 42:
			return FilePassRecord.b("", 2);
		case 43:
			return FilePassRecord.b("", 2);
		case 44:
			return FilePassRecord.b("", 2);
		case 45:
			return FilePassRecord.b("", 2);
		case 47:
			return FilePassRecord.b("", 2);
		case 54:
			return FilePassRecord.b("", 2);
		case 55:
			return FilePassRecord.b("", 2);
		case 56:
			return FilePassRecord.b("", 2);
		case 57:
			return FilePassRecord.b("", 2);
		case 62:
			return FilePassRecord.b("", 2);
		case 63:
			return FilePassRecord.b("", 2);
		case 64:
			return FilePassRecord.b("", 2);
		case 65:
			return FilePassRecord.b("", 2);
		case 67:
			return FilePassRecord.b("", 2);
		case 68:
			return FilePassRecord.b("", 2);
		case 70:
			return FilePassRecord.b("", 2);
		case 71:
			return FilePassRecord.b("", 2);
		case 73:
			return FilePassRecord.b("", 2);
		case 74:
			return FilePassRecord.b("", 2);
		case 75:
			return FilePassRecord.b("", 2);
		case 78:
			return FilePassRecord.b("", 2);
		case 79:
			return FilePassRecord.b("", 2);
		case 80:
			return FilePassRecord.b("", 2);
		case 86:
			return FilePassRecord.b("", 2);
		case 87:
			return FilePassRecord.b("", 2);
		case 90:
			return FilePassRecord.b("", 2);
		case 101:
			return FilePassRecord.b("", 2);
		case 1025:
			return FilePassRecord.b("", 2);
		case 1026:
			return FilePassRecord.b("", 2);
		case 1027:
			return FilePassRecord.b("", 2);
		case 1028:
			return FilePassRecord.b("", 2);
		case 1029:
			return FilePassRecord.b("", 2);
		case 1030:
			return FilePassRecord.b("", 2);
		case 1031:
			return FilePassRecord.b("", 2);
		case 1032:
			return FilePassRecord.b("", 2);
		case 1033:
			return FilePassRecord.b("", 2);
		case 1035:
			return FilePassRecord.b("", 2);
		case 1036:
			return FilePassRecord.b("", 2);
		case 1037:
			return FilePassRecord.b("", 2);
		case 1038:
			return FilePassRecord.b("", 2);
		case 1039:
			return FilePassRecord.b("", 2);
		case 1040:
			return FilePassRecord.b("", 2);
		case 1041:
			return FilePassRecord.b("", 2);
		case 1042:
			return FilePassRecord.b("", 2);
		case 1043:
			return FilePassRecord.b("", 2);
		case 1044:
			return FilePassRecord.b("", 2);
		case 1045:
			return FilePassRecord.b("", 2);
		case 1046:
			return FilePassRecord.b("", 2);
		case 1048:
			return FilePassRecord.b("", 2);
		case 1049:
			return FilePassRecord.b("", 2);
		case 1050:
			return FilePassRecord.b("", 2);
		case 1051:
			return FilePassRecord.b("", 2);
		case 1052:
			return FilePassRecord.b("", 2);
		case 1053:
			return FilePassRecord.b("", 2);
		case 1054:
			return FilePassRecord.b("", 2);
		case 1055:
			return FilePassRecord.b("", 2);
		case 1056:
			return FilePassRecord.b("", 2);
		case 1057:
			return FilePassRecord.b("", 2);
		case 1058:
			return FilePassRecord.b("", 2);
		case 1059:
			return FilePassRecord.b("", 2);
		case 1060:
			return FilePassRecord.b("", 2);
		case 1061:
			return FilePassRecord.b("", 2);
		case 1062:
			return FilePassRecord.b("", 2);
		case 1063:
			return FilePassRecord.b("", 2);
		case 1065:
			return FilePassRecord.b("", 2);
		case 1066:
			return FilePassRecord.b("", 2);
		case 1067:
			return FilePassRecord.b("", 2);
		case 1068:
			return FilePassRecord.b("", 2);
		case 1069:
			return FilePassRecord.b("", 2);
		case 1071:
			return FilePassRecord.b("", 2);
		case 1077:
			return FilePassRecord.b("", 2);
		case 1078:
			return FilePassRecord.b("", 2);
		case 1079:
			return FilePassRecord.b("", 2);
		case 1080:
			return FilePassRecord.b("", 2);
		case 1081:
			return FilePassRecord.b("", 2);
		case 1086:
			return FilePassRecord.b("", 2);
		case 1087:
			return FilePassRecord.b("", 2);
		case 1088:
			return FilePassRecord.b("", 2);
		case 1089:
			return FilePassRecord.b("", 2);
		case 1091:
			return FilePassRecord.b("", 2);
		case 1092:
			return FilePassRecord.b("", 2);
		case 1094:
			return FilePassRecord.b("", 2);
		case 1095:
			return FilePassRecord.b("", 2);
		case 1097:
			return FilePassRecord.b("", 2);
		case 1098:
			return FilePassRecord.b("", 2);
		case 1099:
			return FilePassRecord.b("", 2);
		case 1102:
			return FilePassRecord.b("", 2);
		case 1103:
			return FilePassRecord.b("", 2);
		case 1104:
			return FilePassRecord.b("", 2);
		case 1110:
			return FilePassRecord.b("", 2);
		case 1111:
			return FilePassRecord.b("", 2);
		case 1114:
			return FilePassRecord.b("", 2);
		case 1125:
			return FilePassRecord.b("", 2);
		case 2049:
			return FilePassRecord.b("", 2);
		case 2052:
			return FilePassRecord.b("", 2);
		case 2055:
			return FilePassRecord.b("", 2);
		case 2057:
			return FilePassRecord.b("", 2);
		case 2058:
			return FilePassRecord.b("", 2);
		case 2060:
			return FilePassRecord.b("", 2);
		case 2064:
			return FilePassRecord.b("", 2);
		case 2067:
			return FilePassRecord.b("", 2);
		case 2068:
			return FilePassRecord.b("", 2);
		case 2070:
			return FilePassRecord.b("", 2);
		case 2074:
			return FilePassRecord.b("", 2);
		case 2077:
			return FilePassRecord.b("", 2);
		case 2092:
			return FilePassRecord.b("", 2);
		case 2110:
			return FilePassRecord.b("", 2);
		case 2115:
			return FilePassRecord.b("", 2);
		case 3073:
			return FilePassRecord.b("", 2);
		case 3076:
			return FilePassRecord.b("", 2);
		case 3079:
			return FilePassRecord.b("", 2);
		case 3081:
			return FilePassRecord.b("", 2);
		case 3082:
			return FilePassRecord.b("", 2);
		case 3084:
			return FilePassRecord.b("", 2);
		case 3098:
			return FilePassRecord.b("", 2);
		case 4097:
			return FilePassRecord.b("", 2);
		case 4100:
			return FilePassRecord.b("", 2);
		case 4103:
			return FilePassRecord.b("", 2);
		case 4105:
			return FilePassRecord.b("", 2);
		case 4106:
			return FilePassRecord.b("", 2);
		case 4108:
			return FilePassRecord.b("", 2);
		case 5121:
			return FilePassRecord.b("", 2);
		case 5124:
			return FilePassRecord.b("", 2);
		case 5127:
			return FilePassRecord.b("", 2);
		case 5129:
			return FilePassRecord.b("", 2);
		case 5130:
			return FilePassRecord.b("", 2);
		case 5132:
			return FilePassRecord.b("", 2);
		case 6145:
			return FilePassRecord.b("", 2);
		case 6153:
			return FilePassRecord.b("", 2);
		case 6154:
			return FilePassRecord.b("", 2);
		case 6156:
			return FilePassRecord.b("", 2);
		case 7169:
			return FilePassRecord.b("", 2);
		case 7177:
			return FilePassRecord.b("", 2);
		case 7178:
			return FilePassRecord.b("", 2);
		case 8193:
			return FilePassRecord.b("", 2);
		case 8201:
			return FilePassRecord.b("", 2);
		case 8202:
			return FilePassRecord.b("", 2);
		case 9217:
			return FilePassRecord.b("", 2);
		case 9225:
			return FilePassRecord.b("", 2);
		case 9226:
			return FilePassRecord.b("", 2);
		case 10241:
			return FilePassRecord.b("", 2);
		case 10249:
			return FilePassRecord.b("", 2);
		case 10250:
			return FilePassRecord.b("", 2);
		case 11265:
			return FilePassRecord.b("", 2);
		case 11273:
			return FilePassRecord.b("", 2);
		case 11274:
			return FilePassRecord.b("", 2);
		case 12289:
			return FilePassRecord.b("", 2);
		case 12297:
			return FilePassRecord.b("", 2);
		case 12298:
			return FilePassRecord.b("", 2);
		case 13313:
			return FilePassRecord.b("", 2);
		case 13321:
			return FilePassRecord.b("", 2);
		case 13322:
			return FilePassRecord.b("", 2);
		case 14337:
			return FilePassRecord.b("", 2);
		case 14346:
			return FilePassRecord.b("", 2);
		case 15361:
			return FilePassRecord.b("", 2);
		case 15370:
			return FilePassRecord.b("", 2);
		case 16385:
			return FilePassRecord.b("", 2);
		case 16393:
			return FilePassRecord.b("", 2);
		case 16394:
			return FilePassRecord.b("", 2);
		case 17418:
			return FilePassRecord.b("", 2);
		case 18442:
			return FilePassRecord.b("", 2);
		case 19466:
			return FilePassRecord.b("", 2);
		case 20490:
			return FilePassRecord.b("", 2);
		case 31748:
			return FilePassRecord.b("", 2);
		}
		// Codes with no case return null. These include 0, the two negative constants and any
		// value in a gap between cases, such as 23 or 40, so callers must check the result before
		// using it as a name.
		return null;
	}

	/// <summary>
	/// Converts a SymbolCode to a locale code through a fixed table. LcidToSymbol holds the same
	/// pairs in reverse.
	/// </summary>
	public static short SymbolToLcid(SymbolCode symbol)
	{
		// Casting to int means the cases match on the symbol's numeric value alone.
		switch ((int)symbol)
		{
		// Symbols 1 and 3 both map to 1033, and LcidToSymbol(1033) returns 1. So symbol 3 does not
		// survive a round trip, while every other symbol listed here maps back to itself.
		case 1:
			return 1033;
		case 2:
			return 4105;
		case 3:
			return 1033;
		case 7:
			return 1049;
		case 20:
			return 3073;
		case 30:
			return 1032;
		case 31:
			return 1043;
		case 32:
			return 2067;
		case 33:
			return 1036;
		case 34:
			return 3082;
		case 36:
			return 1038;
		case 39:
			return 1040;
		case 41:
			return 2055;
		case 43:
			return 3079;
		case 44:
			return 2057;
		case 45:
			return 1030;
		case 46:
			return 1053;
		case 47:
			return 1044;
		case 48:
			return 1045;
		case 49:
			return 1031;
		case 52:
			return 2058;
		case 55:
			return 1046;
		case 61:
			return 3081;
		case 64:
			return 5129;
		case 66:
			return 1054;
		case 81:
			return 1041;
		case 82:
			return 1042;
		case 84:
			return 1066;
		case 86:
			return 2052;
		case 90:
			return 1055;
		case 91:
			return 16393;
		case 213:
			return 5121;
		case 216:
			return 6145;
		case 218:
			return 4097;
		case 351:
			return 2070;
		case 354:
			return 1039;
		case 358:
			return 1035;
		case 420:
			return 1029;
		case 886:
			return 1028;
		case 961:
			return 12289;
		case 962:
			return 11265;
		case 963:
			return 10241;
		case 964:
			return 2049;
		case 965:
			return 13313;
		case 966:
			return 1025;
		case 971:
			return 14337;
		case 972:
			return 1037;
		case 974:
			return 16385;
		case 981:
			return 1065;
		}
		// Unlisted symbols, including 0, return 0. LcidToSymbol in turn maps 0 to SymbolCode 0.
		return 0;
	}

	/// <summary>
	/// Each listed code returns the symbol whose SymbolToLcid result is that code. Apart from 1033,
	/// each pair is the exact inverse of one in SymbolToLcid.
	/// </summary>
	public static SymbolCode LcidToSymbol(short lcid)
	{
		// Only codes of 1025 and above have cases. A code below 256, such as the 9 that ParseLcid
		// can return, falls to the default.
		switch (lcid)
		{
		case 1025:
			return (SymbolCode)966;
		case 1028:
			return (SymbolCode)886;
		case 1029:
			return (SymbolCode)420;
		case 1030:
			return (SymbolCode)45;
		case 1031:
			return (SymbolCode)49;
		case 1032:
			return (SymbolCode)30;
		case 1033:
			return (SymbolCode)1;
		case 1035:
			return (SymbolCode)358;
		case 1036:
			return (SymbolCode)33;
		case 1037:
			return (SymbolCode)972;
		case 1038:
			return (SymbolCode)36;
		case 1039:
			return (SymbolCode)354;
		case 1040:
			return (SymbolCode)39;
		case 1041:
			return (SymbolCode)81;
		case 1042:
			return (SymbolCode)82;
		case 1043:
			return (SymbolCode)31;
		case 1044:
			return (SymbolCode)47;
		case 1045:
			return (SymbolCode)48;
		case 1046:
			return (SymbolCode)55;
		case 1049:
			return (SymbolCode)7;
		case 1053:
			return (SymbolCode)46;
		case 1054:
			return (SymbolCode)66;
		case 1055:
			return (SymbolCode)90;
		case 1065:
			return (SymbolCode)981;
		case 1066:
			return (SymbolCode)84;
		case 2049:
			return (SymbolCode)964;
		case 2052:
			return (SymbolCode)86;
		case 2055:
			return (SymbolCode)41;
		case 2057:
			return (SymbolCode)44;
		case 2058:
			return (SymbolCode)52;
		case 2067:
			return (SymbolCode)32;
		case 2070:
			return (SymbolCode)351;
		case 3073:
			return (SymbolCode)20;
		case 3079:
			return (SymbolCode)43;
		case 3081:
			return (SymbolCode)61;
		case 3082:
			return (SymbolCode)34;
		case 4097:
			return (SymbolCode)218;
		case 4105:
			return (SymbolCode)2;
		case 5121:
			return (SymbolCode)213;
		case 5129:
			return (SymbolCode)64;
		case 6145:
			return (SymbolCode)216;
		case 10241:
			return (SymbolCode)963;
		case 11265:
			return (SymbolCode)962;
		case 12289:
			return (SymbolCode)961;
		case 13313:
			return (SymbolCode)965;
		case 14337:
			return (SymbolCode)971;
		case 16385:
			return (SymbolCode)974;
		case 16393:
			return (SymbolCode)91;
		}
		// Unlisted codes return the value 0 cast to SymbolCode instead of throwing.
		return (SymbolCode)0;
	}

	/// <summary>
	/// Passing true for useUserOverride lets the user's own regional settings replace the culture's
	/// defaults when this is the user's current culture.
	/// </summary>
	public static CultureInfo LcidToCulture(short A_0)
	{
		// The & 65535 reads the short as unsigned, so -2048 becomes 63488 rather than a negative
		// int, which the constructor would reject. A code the runtime does not recognise makes the
		// constructor throw CultureNotFoundException, which is not caught here.
		return new CultureInfo((int)(A_0 & 65535), true);
	}

	/// <summary>
	/// Gets the result from ParseLcid's tables by taking the culture's name apart. A_0 must not be
	/// null, because Name is read immediately.
	/// </summary>
	public static short CultureToLcid(CultureInfo A_0)
	{
		// For a two-part name, the first part becomes the language and the second the region. The
		// invariant culture's empty Name splits into a single empty string, which ParseLcid turns
		// into 0.
		string[] array = A_0.Name.Split(new char[]
		{
			'-'
		});
		// Missing parts are passed as null. A third part, when present, goes to the script
		// parameter, and any fourth or later part is ignored.
		return LocaleIds.ParseLcid(array[0], (array.Length > 1) ? array[1] : null, (array.Length > 2) ? array[2] : null);
	}

	/// <summary>
	/// Works in two stages. First it tries the region; a match returns a code at once, and some
	/// region branches refine that code by language or script. If the region is null, empty or
	/// unmatched, it falls back to the language alone, which mostly yields codes below 256.
	/// </summary>
	public static short ParseLcid(string language, string region, string script)
	{
		// An empty region is treated like a missing one and goes straight to the language stage.
		if (region != null && !region.Equals(""))
		{
			// Region is upper-cased here, and language and script are lower-cased where they are
			// tested. This puts the input in one case before each ordinal, case-sensitive string
			// Equals.
			region = region.ToUpper();
			// Tests run in order and the first match returns. A region string that satisfies an
			// earlier test therefore never reaches a later one.
			if (region.Equals(FilePassRecord.b("", 8)))
			{
				return 14337;
			}
			if (region.Equals(FilePassRecord.b("", 8)))
			{
				return 1052;
			}
			if (region.Equals(FilePassRecord.b("", 8)))
			{
				return 1067;
			}
			if (region.Equals(FilePassRecord.b("", 8)))
			{
				return 11274;
			}
			if (region.Equals(FilePassRecord.b("", 8)))
			{
				return 3079;
			}
			if (region.Equals(FilePassRecord.b("", 8)))
			{
				return 3081;
			}
			if (region.Equals(FilePassRecord.b("", 8)))
			{
				// This branch and two later ones choose between a pair of codes by script. Here a
				// matching script gives 2092; a null or other script gives 1068.
				if (script != null && script.ToLower().Equals(FilePassRecord.b("", 8)))
				{
					return 2092;
				}
				return 1068;
			}
			if (region.Equals(FilePassRecord.b("", 8)))
			{
				// Language selects the alternative only on an exact lower-cased match. A null
				// language, or any other language, gives this branch's default of 2067, and
				// several later branches follow the same pattern.
				if (language != null && language.ToLower().Equals(FilePassRecord.b("", 8)))
				{
					return 2060;
				}
				return 2067;
			}
			if (region.Equals(FilePassRecord.b("", 8)))
			{
				return 1026;
			}
			if (region.Equals(FilePassRecord.b("", 8)))
			{
				return 15361;
			}
			if (region.Equals(FilePassRecord.b("", 8)))
			{
				return 2110;
			}
			if (region.Equals(FilePassRecord.b("", 8)))
			{
				return 16394;
			}
			if (region.Equals(FilePassRecord.b("", 8)))
			{
				return 1046;
			}
			if (region.Equals(FilePassRecord.b("", 8)))
			{
				return 1059;
			}
			if (region.Equals(FilePassRecord.b("", 8)))
			{
				return 10249;
			}
			if (region.Equals(FilePassRecord.b("", 8)))
			{
				// The two results lie in different low-byte groups: 3084 & 255 = 12, while 4105 &
				// 255 = 9.
				if (language != null && language.ToLower().Equals(FilePassRecord.b("", 8)))
				{
					return 3084;
				}
				return 4105;
			}
			if (region.Equals(FilePassRecord.b("", 8)))
			{
				return 9225;
			}
			if (region.Equals(FilePassRecord.b("", 8)))
			{
				// Language is checked for null before it is lower-cased, because ToLower on null
				// would throw. The reassignment changes only the local parameter, and this branch
				// returns before the language stage could see it.
				if (language == null)
				{
					return 2055;
				}
				language = language.ToLower();
				if (language.Equals(FilePassRecord.b("", 8)))
				{
					return 4108;
				}
				if (language.Equals(FilePassRecord.b("", 8)))
				{
					return 2064;
				}
				return 2055;
			}
			if (region.Equals(FilePassRecord.b("", 8)))
			{
				// This region returns 4, which has no upper bits, instead of a region-specific
				// code. The next region returns 31748, and IsSupportedLcid accepts both.
				return 4;
			}
			if (region.Equals(FilePassRecord.b("", 8)))
			{
				return 31748;
			}
			if (region.Equals(FilePassRecord.b("", 8)))
			{
				return 13322;
			}
			if (region.Equals(FilePassRecord.b("", 8)))
			{
				return 2052;
			}
			if (region.Equals(FilePassRecord.b("", 8)))
			{
				return 9226;
			}
			if (region.Equals(FilePassRecord.b("", 8)))
			{
				return 5130;
			}
			if (region.Equals(FilePassRecord.b("", 8)))
			{
				return 1029;
			}
			if (region.Equals(FilePassRecord.b("", 8)))
			{
				return 1031;
			}
			if (region.Equals(FilePassRecord.b("", 8)))
			{
				return 1030;
			}
			if (region.Equals(FilePassRecord.b("", 8)))
			{
				return 7178;
			}
			if (region.Equals(FilePassRecord.b("", 8)))
			{
				return 5121;
			}
			if (region.Equals(FilePassRecord.b("", 8)))
			{
				return 12298;
			}
			if (region.Equals(FilePassRecord.b("", 8)))
			{
				return 1061;
			}
			if (region.Equals(FilePassRecord.b("", 8)))
			{
				return 3073;
			}
			if (region.Equals(FilePassRecord.b("", 8)))
			{
				// Three language alternatives follow: 1027, 1069 and 1110. A null or unmatched
				// language keeps 3082.
				if (language == null)
				{
					return 3082;
				}
				language = language.ToLower();
				if (language.Equals(FilePassRecord.b("", 8)))
				{
					return 1027;
				}
				if (language.Equals(FilePassRecord.b("", 8)))
				{
					return 1069;
				}
				if (language.Equals(FilePassRecord.b("", 8)))
				{
					return 1110;
				}
				return 3082;
			}
			if (region.Equals(FilePassRecord.b("", 8)))
			{
				if (language != null && language.ToLower().Equals(FilePassRecord.b("", 8)))
				{
					return 2077;
				}
				return 1035;
			}
			if (region.Equals(FilePassRecord.b("", 8)))
			{
				return 1080;
			}
			if (region.Equals(FilePassRecord.b("", 8)))
			{
				return 1036;
			}
			if (region.Equals(FilePassRecord.b("", 8)))
			{
				return 2057;
			}
			if (region.Equals(FilePassRecord.b("", 8)))
			{
				return 1079;
			}
			if (region.Equals(FilePassRecord.b("", 8)))
			{
				return 1032;
			}
			if (region.Equals(FilePassRecord.b("", 8)))
			{
				return 4106;
			}
			if (region.Equals(FilePassRecord.b("", 8)))
			{
				return 3076;
			}
			if (region.Equals(FilePassRecord.b("", 8)))
			{
				return 18442;
			}
			if (region.Equals(FilePassRecord.b("", 8)))
			{
				return 1050;
			}
			if (region.Equals(FilePassRecord.b("", 8)))
			{
				return 1038;
			}
			if (region.Equals(FilePassRecord.b("", 8)))
			{
				return 1057;
			}
			if (region.Equals(FilePassRecord.b("", 8)))
			{
				return 6153;
			}
			if (region.Equals(FilePassRecord.b("", 8)))
			{
				return 1037;
			}
			if (region.Equals(FilePassRecord.b("", 8)))
			{
				// This branch has the most alternatives, nine language candidates. It returns
				// 16393 when language is null or matches none of them.
				if (language == null)
				{
					return 16393;
				}
				language = language.ToLower();
				if (language.Equals(FilePassRecord.b("", 8)))
				{
					return 1095;
				}
				if (language.Equals(FilePassRecord.b("", 8)))
				{
					return 1081;
				}
				if (language.Equals(FilePassRecord.b("", 8)))
				{
					return 1099;
				}
				if (language.Equals(FilePassRecord.b("", 8)))
				{
					return 1111;
				}
				if (language.Equals(FilePassRecord.b("", 8)))
				{
					return 1102;
				}
				if (language.Equals(FilePassRecord.b("", 8)))
				{
					return 1094;
				}
				if (language.Equals(FilePassRecord.b("", 8)))
				{
					return 1103;
				}
				if (language.Equals(FilePassRecord.b("", 8)))
				{
					return 1097;
				}
				if (language.Equals(FilePassRecord.b("", 8)))
				{
					return 1098;
				}
				return 16393;
			}
			// The nine codes just offered as language alternatives are also returned directly by
			// the next nine region tests. Each of them can therefore be reached by region alone.
			if (region.Equals(FilePassRecord.b("", 8)))
			{
				return 1095;
			}
			if (region.Equals(FilePassRecord.b("", 8)))
			{
				return 1081;
			}
			if (region.Equals(FilePassRecord.b("", 8)))
			{
				return 1099;
			}
			if (region.Equals(FilePassRecord.b("", 8)))
			{
				return 1111;
			}
			if (region.Equals(FilePassRecord.b("", 8)))
			{
				return 1102;
			}
			if (region.Equals(FilePassRecord.b("", 8)))
			{
				return 1094;
			}
			if (region.Equals(FilePassRecord.b("", 8)))
			{
				return 1103;
			}
			if (region.Equals(FilePassRecord.b("", 8)))
			{
				return 1097;
			}
			if (region.Equals(FilePassRecord.b("", 8)))
			{
				return 1098;
			}
			if (region.Equals(FilePassRecord.b("", 8)))
			{
				return 2049;
			}
			if (region.Equals(FilePassRecord.b("", 8)))
			{
				return 1065;
			}
			if (region.Equals(FilePassRecord.b("", 8)))
			{
				return 1039;
			}
			if (region.Equals(FilePassRecord.b("", 8)))
			{
				return 1040;
			}
			if (region.Equals(FilePassRecord.b("", 8)))
			{
				return 8201;
			}
			if (region.Equals(FilePassRecord.b("", 8)))
			{
				return 11265;
			}
			if (region.Equals(FilePassRecord.b("", 8)))
			{
				return 1041;
			}
			if (region.Equals(FilePassRecord.b("", 8)))
			{
				return 1089;
			}
			if (region.Equals(FilePassRecord.b("", 8)))
			{
				return 1088;
			}
			if (region.Equals(FilePassRecord.b("", 8)))
			{
				return 1042;
			}
			if (region.Equals(FilePassRecord.b("", 8)))
			{
				return 13313;
			}
			if (region.Equals(FilePassRecord.b("", 8)))
			{
				return 1087;
			}
			if (region.Equals(FilePassRecord.b("", 8)))
			{
				return 12289;
			}
			if (region.Equals(FilePassRecord.b("", 8)))
			{
				return 5127;
			}
			if (region.Equals(FilePassRecord.b("", 8)))
			{
				return 1063;
			}
			if (region.Equals(FilePassRecord.b("", 8)))
			{
				// Here the language test moves the result between groups: 5132 & 255 = 12, while
				// 4103 & 255 = 7.
				if (language != null && language.ToLower().Equals(FilePassRecord.b("", 8)))
				{
					return 5132;
				}
				return 4103;
			}
			if (region.Equals(FilePassRecord.b("", 8)))
			{
				return 1062;
			}
			if (region.Equals(FilePassRecord.b("", 8)))
			{
				return 4097;
			}
			if (region.Equals(FilePassRecord.b("", 8)))
			{
				return 6145;
			}
			if (region.Equals(FilePassRecord.b("", 8)))
			{
				return 6156;
			}
			if (region.Equals(FilePassRecord.b("", 8)))
			{
				return 1071;
			}
			if (region.Equals(FilePassRecord.b("", 8)))
			{
				return 1104;
			}
			if (region.Equals(FilePassRecord.b("", 8)))
			{
				return 5124;
			}
			if (region.Equals(FilePassRecord.b("", 8)))
			{
				return 1125;
			}
			if (region.Equals(FilePassRecord.b("", 8)))
			{
				return 2058;
			}
			if (region.Equals(FilePassRecord.b("", 8)))
			{
				return 1086;
			}
			if (region.Equals(FilePassRecord.b("", 8)))
			{
				return 19466;
			}
			if (region.Equals(FilePassRecord.b("", 8)))
			{
				return 1043;
			}
			if (region.Equals(FilePassRecord.b("", 8)))
			{
				// Both candidates share low byte 20: 2068 = 2 * 1024 + 20 and 1044 = 1024 + 20.
				// SameLowByte therefore treats either result as equal to the other.
				if (language != null && language.ToLower().Equals(FilePassRecord.b("", 8)))
				{
					return 2068;
				}
				return 1044;
			}
			if (region.Equals(FilePassRecord.b("", 8)))
			{
				return 5129;
			}
			if (region.Equals(FilePassRecord.b("", 8)))
			{
				return 8193;
			}
			if (region.Equals(FilePassRecord.b("", 8)))
			{
				return 6154;
			}
			if (region.Equals(FilePassRecord.b("", 8)))
			{
				return 10250;
			}
			if (region.Equals(FilePassRecord.b("", 8)))
			{
				return 13321;
			}
			if (region.Equals(FilePassRecord.b("", 8)))
			{
				return 1056;
			}
			if (region.Equals(FilePassRecord.b("", 8)))
			{
				return 1045;
			}
			if (region.Equals(FilePassRecord.b("", 8)))
			{
				return 20490;
			}
			if (region.Equals(FilePassRecord.b("", 8)))
			{
				return 2070;
			}
			if (region.Equals(FilePassRecord.b("", 8)))
			{
				return 15370;
			}
			if (region.Equals(FilePassRecord.b("", 8)))
			{
				return 16385;
			}
			if (region.Equals(FilePassRecord.b("", 8)))
			{
				return 1048;
			}
			if (region.Equals(FilePassRecord.b("", 8)))
			{
				// The two results differ in their low bytes: 1092 = 1024 + 68 and 1049 = 1024 +
				// 25.
				if (language != null && language.ToLower().Equals(FilePassRecord.b("", 8)))
				{
					return 1092;
				}
				return 1049;
			}
			if (region.Equals(FilePassRecord.b("", 8)))
			{
				return 1025;
			}
			if (region.Equals(FilePassRecord.b("", 8)))
			{
				return 1053;
			}
			if (region.Equals(FilePassRecord.b("", 8)))
			{
				return 4100;
			}
			if (region.Equals(FilePassRecord.b("", 8)))
			{
				return 1060;
			}
			if (region.Equals(FilePassRecord.b("", 8)))
			{
				return 1051;
			}
			if (region.Equals(FilePassRecord.b("", 8)))
			{
				// Script chooses 3098 over 2074. The language-only stage can also return 3098, so
				// that code is reachable with or without a region.
				if (script != null && script.ToLower().Equals(FilePassRecord.b("", 8)))
				{
					return 3098;
				}
				return 2074;
			}
			if (region.Equals(FilePassRecord.b("", 8)))
			{
				return 17418;
			}
			if (region.Equals(FilePassRecord.b("", 8)))
			{
				// 10241 has low byte 1 and 1114 = 1024 + 90 has low byte 90, so this test also
				// crosses groups.
				if (language != null && language.ToLower().Equals(FilePassRecord.b("", 8)))
				{
					return 10241;
				}
				return 1114;
			}
			if (region.Equals(FilePassRecord.b("", 8)))
			{
				return 1054;
			}
			if (region.Equals(FilePassRecord.b("", 8)))
			{
				return 7169;
			}
			if (region.Equals(FilePassRecord.b("", 8)))
			{
				return 1055;
			}
			if (region.Equals(FilePassRecord.b("", 8)))
			{
				return 11273;
			}
			if (region.Equals(FilePassRecord.b("", 8)))
			{
				return 1028;
			}
			if (region.Equals(FilePassRecord.b("", 8)))
			{
				return 1058;
			}
			if (region.Equals(FilePassRecord.b("", 8)))
			{
				return 1033;
			}
			if (region.Equals(FilePassRecord.b("", 8)))
			{
				return 14346;
			}
			if (region.Equals(FilePassRecord.b("", 8)))
			{
				// Both candidates share low byte 67: 2115 = 2 * 1024 + 67 and 1091 = 1024 + 67.
				if (script != null && script.ToLower().Equals(FilePassRecord.b("", 8)))
				{
					return 2115;
				}
				return 1091;
			}
			if (region.Equals(FilePassRecord.b("", 8)))
			{
				return 8202;
			}
			if (region.Equals(FilePassRecord.b("", 8)))
			{
				return 1066;
			}
			if (region.Equals(FilePassRecord.b("", 8)))
			{
				return 9217;
			}
			if (region.Equals(FilePassRecord.b("", 8)))
			{
				// A language match gives 1078 = 1024 + 54 instead of 7177. This is the only path
				// through the region stage that yields a code in the low-byte-54 group.
				if (language != null && language.ToLower().Equals(FilePassRecord.b("", 8)))
				{
					return 1078;
				}
				return 7177;
			}
			if (region.Equals(FilePassRecord.b("", 8)))
			{
				// If even this last region test fails, control leaves the block and continues to
				// the language stage. An unknown region therefore does not by itself produce 0.
				return 12297;
			}
		}
		// Reached when region is null, empty or matched none of the tests above. A null or empty
		// language then leaves nothing to match.
		if (language == null || language.Equals(""))
		{
			return 0;
		}
		// Language is lower-cased once here and reused by every test below. The region branches,
		// by contrast, lower-case it separately at each test.
		language = language.ToLower();
		// Most results in this stage are below 256 and carry only the low byte that a
		// region-specific code would have. For example, the 9 returned further down is treated by
		// SameLowByte as equal to 1033.
		if (language.Equals(FilePassRecord.b("", 8)))
		{
			return 54;
		}
		if (language.Equals(FilePassRecord.b("", 8)))
		{
			return 1;
		}
		if (language.Equals(FilePassRecord.b("", 8)))
		{
			return 44;
		}
		if (language.Equals(FilePassRecord.b("", 8)))
		{
			return 35;
		}
		if (language.Equals(FilePassRecord.b("", 8)))
		{
			return 2;
		}
		if (language.Equals(FilePassRecord.b("", 8)))
		{
			return 3;
		}
		if (language.Equals(FilePassRecord.b("", 8)))
		{
			return 5;
		}
		if (language.Equals(FilePassRecord.b("", 8)))
		{
			return 6;
		}
		if (language.Equals(FilePassRecord.b("", 8)))
		{
			return 7;
		}
		if (language.Equals(FilePassRecord.b("", 8)))
		{
			return 101;
		}
		if (language.Equals(FilePassRecord.b("", 8)))
		{
			return 8;
		}
		if (language.Equals(FilePassRecord.b("", 8)))
		{
			return 9;
		}
		if (language.Equals(FilePassRecord.b("", 8)))
		{
			return 10;
		}
		if (language.Equals(FilePassRecord.b("", 8)))
		{
			return 37;
		}
		if (language.Equals(FilePassRecord.b("", 8)))
		{
			return 45;
		}
		if (language.Equals(FilePassRecord.b("", 8)))
		{
			return 56;
		}
		if (language.Equals(FilePassRecord.b("", 8)))
		{
			return 41;
		}
		if (language.Equals(FilePassRecord.b("", 8)))
		{
			return 11;
		}
		if (language.Equals(FilePassRecord.b("", 8)))
		{
			return 12;
		}
		if (language.Equals(FilePassRecord.b("", 8)))
		{
			return 86;
		}
		if (language.Equals(FilePassRecord.b("", 8)))
		{
			return 71;
		}
		if (language.Equals(FilePassRecord.b("", 8)))
		{
			return 13;
		}
		if (language.Equals(FilePassRecord.b("", 8)))
		{
			return 57;
		}
		if (language.Equals(FilePassRecord.b("", 8)))
		{
			return 26;
		}
		if (language.Equals(FilePassRecord.b("", 8)))
		{
			return 14;
		}
		if (language.Equals(FilePassRecord.b("", 8)))
		{
			return 43;
		}
		if (language.Equals(FilePassRecord.b("", 8)))
		{
			return 33;
		}
		if (language.Equals(FilePassRecord.b("", 8)))
		{
			return 15;
		}
		if (language.Equals(FilePassRecord.b("", 8)))
		{
			return 16;
		}
		if (language.Equals(FilePassRecord.b("", 8)))
		{
			return 17;
		}
		if (language.Equals(FilePassRecord.b("", 8)))
		{
			return 55;
		}
		if (language.Equals(FilePassRecord.b("", 8)))
		{
			return 63;
		}
		if (language.Equals(FilePassRecord.b("", 8)))
		{
			return 75;
		}
		if (language.Equals(FilePassRecord.b("", 8)))
		{
			return 18;
		}
		if (language.Equals(FilePassRecord.b("", 8)))
		{
			return 87;
		}
		if (language.Equals(FilePassRecord.b("", 8)))
		{
			return 64;
		}
		if (language.Equals(FilePassRecord.b("", 8)))
		{
			return 38;
		}
		if (language.Equals(FilePassRecord.b("", 8)))
		{
			return 39;
		}
		if (language.Equals(FilePassRecord.b("", 8)))
		{
			return 47;
		}
		if (language.Equals(FilePassRecord.b("", 8)))
		{
			return 62;
		}
		if (language.Equals(FilePassRecord.b("", 8)))
		{
			return 78;
		}
		if (language.Equals(FilePassRecord.b("", 8)))
		{
			return 80;
		}
		if (language.Equals(FilePassRecord.b("", 8)))
		{
			return 20;
		}
		// A few language matches return full codes instead: 1044 here, then 2068, 3098, 2052 and
		// 1077 further down. GetLocaleName has a case for each of them.
		if (language.Equals(FilePassRecord.b("", 8)))
		{
			return 1044;
		}
		if (language.Equals(FilePassRecord.b("", 8)))
		{
			return 19;
		}
		if (language.Equals(FilePassRecord.b("", 8)))
		{
			return 2068;
		}
		if (language.Equals(FilePassRecord.b("", 8)))
		{
			return 70;
		}
		if (language.Equals(FilePassRecord.b("", 8)))
		{
			return 21;
		}
		if (language.Equals(FilePassRecord.b("", 8)))
		{
			return 22;
		}
		if (language.Equals(FilePassRecord.b("", 8)))
		{
			return 24;
		}
		if (language.Equals(FilePassRecord.b("", 8)))
		{
			return 25;
		}
		if (language.Equals(FilePassRecord.b("", 8)))
		{
			return 79;
		}
		if (language.Equals(FilePassRecord.b("", 8)))
		{
			return 27;
		}
		if (language.Equals(FilePassRecord.b("", 8)))
		{
			return 36;
		}
		if (language.Equals(FilePassRecord.b("", 8)))
		{
			return 28;
		}
		if (language.Equals(FilePassRecord.b("", 8)))
		{
			return 3098;
		}
		if (language.Equals(FilePassRecord.b("", 8)))
		{
			return 29;
		}
		if (language.Equals(FilePassRecord.b("", 8)))
		{
			return 65;
		}
		if (language.Equals(FilePassRecord.b("", 8)))
		{
			return 90;
		}
		if (language.Equals(FilePassRecord.b("", 8)))
		{
			return 73;
		}
		if (language.Equals(FilePassRecord.b("", 8)))
		{
			return 74;
		}
		if (language.Equals(FilePassRecord.b("", 8)))
		{
			return 30;
		}
		if (language.Equals(FilePassRecord.b("", 8)))
		{
			return 31;
		}
		if (language.Equals(FilePassRecord.b("", 8)))
		{
			return 68;
		}
		if (language.Equals(FilePassRecord.b("", 8)))
		{
			return 34;
		}
		if (language.Equals(FilePassRecord.b("", 8)))
		{
			return 32;
		}
		if (language.Equals(FilePassRecord.b("", 8)))
		{
			return 67;
		}
		if (language.Equals(FilePassRecord.b("", 8)))
		{
			return 42;
		}
		if (language.Equals(FilePassRecord.b("", 8)))
		{
			return 2052;
		}
		if (language.Equals(FilePassRecord.b("", 8)))
		{
			return 1077;
		}
		// An unmatched language also returns 0, so callers see the same 0 for missing input and
		// for unrecognised input.
		return 0;
	}
}
